// Stand-in for the Unity engine (no renderer, physics, sound or scene files): the HTTP exchange behind WWW.
// It runs on a worker task over one shared HttpClient, whose default proxy follows the http_proxy environment
// variable; the main thread only polls isDone and reads the result once it is set.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    internal sealed class WebRequestWorker
    {
        static readonly object s_Lock = new object();
        static HttpClient s_Client;

        volatile bool m_Done;
        byte[] m_Data = new byte[0];
        string m_Error;
        string m_Charset;
        long m_ResponseCode;
        readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Made on first use, so that the proxy settings of the environment are read then.</summary>
        static HttpClient Client
        {
            get
            {
                lock (s_Lock)
                {
                    if (s_Client == null)
                        s_Client = new HttpClient(new HttpClientHandler { UseProxy = true });
                    return s_Client;
                }
            }
        }

        /// <summary>Set last, after the result: the other members are safe to read once it is true.</summary>
        public bool isDone { get { return m_Done; } }
        public byte[] data { get { return m_Data; } }
        public string error { get { return m_Error; } }
        public string charset { get { return m_Charset; } }
        public long responseCode { get { return m_ResponseCode; } }
        public Dictionary<string, string> headers { get { return m_Headers; } }

        public static WebRequestWorker Get(string url)
        {
            WebRequestWorker w = new WebRequestWorker();
            Task.Run(() => w.Run(url));
            return w;
        }

        async Task Run(string url)
        {
            try
            {
                Uri uri;
                if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
                    throw new ArgumentException("<url> malformed");
                if (uri.IsFile)
                    m_Data = File.ReadAllBytes(uri.LocalPath);
                else
                    await Fetch(uri);
            }
            catch (HttpRequestException e)
            {
                m_Error = e.HttpRequestError == HttpRequestError.NameResolutionError ? "Cannot resolve destination host"
                    : e.HttpRequestError == HttpRequestError.ConnectionError ? "Cannot connect to destination host"
                    : e.Message;
            }
            catch (TaskCanceledException)
            {
                m_Error = "Request timeout";
            }
            catch (Exception e)
            {
                m_Error = e.Message;
            }
            m_Done = true;
        }

        async Task Fetch(Uri uri)
        {
            using (HttpResponseMessage response = await Client.GetAsync(uri))
            {
                m_ResponseCode = (long)response.StatusCode;
                foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers)
                    m_Headers[h.Key] = string.Join(", ", h.Value);
                foreach (KeyValuePair<string, IEnumerable<string>> h in response.Content.Headers)
                    m_Headers[h.Key] = string.Join(", ", h.Value);
                m_Charset = response.Content.Headers.ContentType?.CharSet;
                m_Data = await response.Content.ReadAsByteArrayAsync();
                if (m_ResponseCode >= 400)
                    m_Error = m_ResponseCode + " " + response.ReasonPhrase;
            }
        }
    }
}
