// Stand-in for the Unity engine (no renderer, physics, sound or scene files): UnityEngine.WWW, a GET started by
// its constructor on a worker task. A coroutine that yields it waits until the download is done, as in Unity.
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, System.IDisposable
    {
        readonly WebRequestWorker m_Worker;

        public WWW(string url)
        {
            m_Worker = WebRequestWorker.Get(url);
        }

        public override bool keepWaiting { get { return !m_Worker.isDone; } }

        public bool isDone { get { return m_Worker.isDone; } }

        /// <summary>Ends the request; the stand-in holds nothing more to free.</summary>
        public void Dispose() { }

        /// <summary>Null while loading and on success; the failure (or "404 Not Found" for an HTTP error) otherwise.</summary>
        public string error { get { return m_Worker.isDone ? m_Worker.error : null; } }

        public byte[] bytes { get { return m_Worker.isDone ? m_Worker.data : new byte[0]; } }

        public int bytesDownloaded { get { return bytes.Length; } }

        /// <summary>The body decoded with the response's charset, UTF-8 if it names none (a UTF-8 BOM is dropped).</summary>
        public string text
        {
            get
            {
                byte[] data = bytes;
                Encoding encoding = Encoding.UTF8;
                if (!string.IsNullOrEmpty(m_Worker.charset))
                {
                    try
                    {
                        encoding = Encoding.GetEncoding(m_Worker.charset.Trim('"'));
                    }
                    catch (System.ArgumentException)
                    {
                    }
                }
                int skip = encoding is UTF8Encoding && data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return encoding.GetString(data, skip, data.Length - skip);
            }
        }

        /// <summary>A new texture made from the downloaded image each time it is read, as Unity's is.</summary>
        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(2, 2);
                t.LoadImage(bytes);
                return t;
            }
        }
    }
}
