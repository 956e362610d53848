/*
 * Downloads one file over HTTP into a local folder, resuming from whatever part of it is already
 * on disk. AsynDownload gets the size with a HEAD request, has WebReqState open or create the file
 * positioned at its end, sends a ranged request and blocks on allDone. ResponseCallback then runs
 * on a thread-pool thread and copies the response into the file in 1 KB chunks while updating
 * Progress. It releases allDone and sets IsDone when the byte count reaches the expected length,
 * or IsTimeOut otherwise. The caller polls these properties from another thread and calls Dispose
 * after a timeout.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Threading;
using UnityEngine;
public class HttpDownLoad
{
    /// <summary>
    /// Fraction of _totalFileLength now on disk; written by the download thread and read by the
    /// poller.
    /// </summary>
    private float _progress;
    private long _totalFileLength;
    /// <summary>
    /// Bytes already on disk when the response arrived.
    /// </summary>
    private long _fileLengthBeforeDownload;
    /// <summary>
    /// Running byte count, which starts from the resumed length.
    /// </summary>
    private long _currentFileLength;
    private bool _isDone;
    private bool _isTimeOut;
    private string _savePath;
    private string _fileName;
    /// <summary>
    /// Milliseconds the registered wait gives the response before RequestTimeoutCallback treats the
    /// request as timed out.
    /// </summary>
    private const int DefaultTimeout = 2000; // timeout for HttpWebRequest.
    /// <summary>
    /// Shared by every instance and only ever set to true, by CloseAll. Once it is set, each read
    /// loop stops before writing its next chunk.
    /// </summary>
    private static bool _isClose = false;
    /// <summary>
    /// State of the last request, kept so Dispose and the catch blocks can close its file and
    /// streams.
    /// </summary>
    private WebReqState thisWebReqState;
    /// <summary>
    /// Starts unsignalled; AsynDownload waits on it and the response handler sets it.
    /// </summary>
    private ManualResetEvent allDone = new ManualResetEvent(false);


    /// <summary>
    /// 进度度
    /// </summary>
    public float Progress { get { return _progress; } }

    /// <summary>
    /// 下载文件总长度
    /// </summary>
    public long TotalFileLength { get { return _totalFileLength; } }

    /// <summary>
    /// 是否下载完毕
    /// </summary>
    public bool IsDone { get { return _isDone; } }

    /// <summary>
    /// 是否连接超时
    /// </summary>
    public bool IsTimeOut { get { return _isTimeOut; } }

    /// <summary>
    /// Runs on a thread-pool thread once the response handle signals or DefaultTimeout passes. It
    /// acts only in the timed-out case: it closes whatever the request has opened and flags
    /// IsTimeOut so the caller retries.
    /// </summary>
    private void RequestTimeoutCallback(object state, bool timedOut)
    {
        try
        {
            UnityEngine.Debug.Log("RequestTimeOut" + (timedOut ? "<color=red>" + timedOut + "</color>" : timedOut.ToString()));
            if (timedOut)
            {
                WebReqState ctx = state as WebReqState;
                if (ctx.fs != null)
                {
                    ctx.fs.Close();
                }
                if (ctx.OrginalStream != null)
                {
                    ctx.OrginalStream.Close();
                }
                if (ctx.WebResponse != null)
                {
                    ctx.WebResponse.Close();
                }
                _isTimeOut = true;
                UnityEngine.Debug.Log(this._fileName + "下载失败准备重新下载");
            }
        }catch(Exception ex)
        {
            UnityEngine.Debug.Log(ex);
        }
    }

    // Abort the request if the timer fires.
    private void StreamTimeoutCallback(object state, bool timedOut)
    {
        try
        {
            UnityEngine.Debug.Log("StreamTimeOut" + (timedOut ? "<color=red>" + timedOut + "</color>" : timedOut.ToString()));
            if (timedOut)
            {
                WebReqState ctx = state as WebReqState;
                ctx.OrginalStream.Close();

                ctx.OrginalStream.Dispose();
                ctx.WebRequest.Abort();
                ctx.WebResponse.Close();

                _isTimeOut = true;
            }
        }catch(Exception e)
        {
            UnityEngine.Debug.Log(e);
        }
    }


    /// <summary>
    /// Blocks the calling thread until the response has been handled, so it must not run on the
    /// main thread.
    /// </summary>
    public void AsynDownload(string url,string savePath,string fileName)
    {
        try
        {
            _savePath = savePath;
            _fileName = fileName;
            // A size of 0 means GetLength failed, so the attempt is marked timed out without
            // sending a request. On success the size is fetched a second time.
            long length = GetLength(url);
            if (length != 0)
            {
                _totalFileLength = GetLength(url);
            }
            else
            {
                _isTimeOut = true;
                return;
            }
            // Creating the state opens the file, and an existing partial file is appended to. For
            // example, 300000 bytes on disk of a 1000000-byte file leaves 700000 to fetch.
            WebReqState state = new WebReqState(_savePath, _fileName);
            thisWebReqState = state;

            UnityEngine.Debug.LogFormat("<color=red>文件:{0} 已下载{1}M，剩余{2}M</color>", fileName, state.FileLength / 1024 / 1024, (_totalFileLength - state.FileLength) / 1024 / 1024);

            HttpWebRequest webrequest = WebRequest.Create(url) as HttpWebRequest;
            if (webrequest == null)
            {
                return;
            }
            state.WebRequest = webrequest;

            webrequest.AddRange((int)state.FileLength);
            // Really important part, if file exists, set download seek position to the end of file.
            IAsyncResult result = webrequest.BeginGetResponse(new AsyncCallback(ResponseCallback), state);

            // Send the request to the Internet resource and wait for
            // the response. Note: you can't use a simple Get method,
            // you need an asynchronous request.

            allDone.Reset();
            // The wait fires once, when the response arrives or after 2000 ms.
            ThreadPool.RegisterWaitForSingleObject(result.AsyncWaitHandle, new WaitOrTimerCallback(RequestTimeoutCallback), state, DefaultTimeout,true);
         
            // Released by ResponseCallback; the thread running this method ends soon after.
            allDone.WaitOne();
            UnityEngine.Debug.LogError("waitOneEnd");
        }
        catch (WebException e)
        {
            // On failure the file is closed so the next attempt can reopen it, and IsTimeOut tells
            // the caller to retry.
            if (thisWebReqState != null)
            {
                if (thisWebReqState.fs != null)
                {
                    thisWebReqState.fs.Close();
                    thisWebReqState.fs.Dispose();
                }
            }
            _isTimeOut = true;
            UnityEngine.Debug.Log(e);
            UnityEngine.Debug.Log("\nMain Exception raised!");
            UnityEngine.Debug.LogFormat("\nMessage:{0}", e.Message);
            UnityEngine.Debug.LogFormat("\nStatus:{0}", e.Status);
        }
        catch (Exception ex)
        {
            if (thisWebReqState != null)
            {
                if (thisWebReqState.fs != null)
                {
                    thisWebReqState.fs.Close();
                    thisWebReqState.fs.Dispose();
                }
            }
            _isTimeOut = true;
            UnityEngine.Debug.Log(ex);
            UnityEngine.Debug.Log("\nMain Exception raised!");
            UnityEngine.Debug.LogFormat("Source :{0} ", ex.Source);
            UnityEngine.Debug.LogFormat("Message :{0} ", ex.Message);
        }
    }
    /// <summary>
    /// Thread-pool callback for the ranged request; it reads the whole body synchronously rather
    /// than chaining async reads.
    /// </summary>
    private void ResponseCallback(IAsyncResult ar)
    {
        try
        {
            WebReqState state = (WebReqState)ar.AsyncState;
            HttpWebRequest request = state.WebRequest;
            if (request == null)
            {
                return;
            }
            HttpWebResponse response = (HttpWebResponse)request.EndGetResponse(ar);
            if (!Directory.Exists(_savePath))
            {
                Directory.CreateDirectory(_savePath);
            }
            state.WebResponse = response;
            Stream stream = response.GetResponseStream();
            state.OrginalStream = stream;
            // Counting starts from the bytes already on disk, so a resumed file's Progress begins
            // above zero, for example at 0.3.
            _fileLengthBeforeDownload = state.FileLength;
            _currentFileLength = _fileLengthBeforeDownload;
            if (stream != null)
            {
                int size = stream.Read(state.Buffer, 0, WebReqState.BufferSize);
                while (size > 0)
                {
                    // CloseAll stops the copy before this chunk is written, and the shortfall then
                    // flags IsTimeOut below.
                    if (_isClose)
                        break;
                    _currentFileLength += size;
                    _progress = _currentFileLength * 1f / _totalFileLength;
                    state.fs.Write(state.Buffer, 0, size);
                    size = stream.Read(state.Buffer, 0, WebReqState.BufferSize);
                }

                // allDone is released before the outcome flags are set, so AsynDownload can return
                // while IsDone is still false; the poller keeps waiting on the flags.
                allDone.Set();
                // The download is complete only when resumed bytes plus read bytes equal the HEAD
                // length, for example 300000 + 700000 = 1000000. Any shortfall closes everything
                // and flags IsTimeOut, so the next attempt resumes from the new end of file.
                if (_currentFileLength == _totalFileLength)
                {
                    _progress = 1;
                    if (state.fs != null)
                    {
                        state.fs.Close();
                    }
                    if (state.OrginalStream != null)
                    {
                        state.OrginalStream.Close();
                    }
                    if (state.WebResponse != null)
                    {
                        state.WebResponse.Close();
                    }
                    _isDone = true;
                    UnityEngine.Debug.Log(this._fileName + "下载完成");
                }
                else
                {
                    if (state.fs != null)
                    {
                        state.fs.Close();
                    }
                    if (state.OrginalStream != null)
                    {
                        state.OrginalStream.Close();
                    }
                    if (state.WebResponse != null)
                    {
                        state.WebResponse.Close();
                    }
                    _isTimeOut = true;
                    UnityEngine.Debug.Log(this._fileName + "下载失败准备重新下载");


                }
                UnityEngine.Debug.Log("end");

            }
            return;
        }
        catch (WebException e)
        {
            _isTimeOut = true;
            // A failed connection releases the waiting thread, closes what is open and returns.
            // Other web errors are logged and fall through to the final allDone.Set.
            if (e.Status == (WebExceptionStatus.ConnectFailure))
            {
                try
                {

                    allDone.Set();
                    UnityEngine.Debug.Log("连接失败，重新尝试");

                    WebReqState state = (WebReqState)ar.AsyncState;
                    if (state.fs != null)
                    {
                        state.fs.Close();
                    }
                    if (state.OrginalStream != null)
                    {
                        state.OrginalStream.Close();
                    }
                    if (state.WebResponse != null)
                    {
                        state.WebResponse.Close();
                    }
                    return;
                }
                catch (Exception ex)
                {
                    UnityEngine.Debug.LogError(ex);
                }
            }
            UnityEngine.Debug.Log(e);
            UnityEngine.Debug.Log("\nRespCallback Exception raised!");
            UnityEngine.Debug.LogFormat("\nMessage:{0}", e.Message);
            UnityEngine.Debug.LogFormat("\nStatus:{0}", e.Status);
        }
        catch (Exception e)
        {
            _isTimeOut = true;
            UnityEngine.Debug.Log(e);
        }
        // Reached after the logged WebException and general-exception paths, so AsynDownload does
        // not stay blocked on those.
        allDone.Set();
    }

    private void ReadDataCallback(IAsyncResult ar)
    {
        try
        {
            if (_isClose)
            {
                return;
            }
            WebReqState state = (WebReqState)ar.AsyncState;
            if (state != null)
            {
                int size = state.OrginalStream.EndRead(ar);
                if (size > 0)
                {
                    _currentFileLength += size;
                    _progress = _currentFileLength * 1f / _totalFileLength;
                    state.fs.Write(state.Buffer, 0, size);
                    state.fs.Flush();
                    state.OrginalStream.ReadTimeout = 1000;
                    state.OrginalStream.BeginRead(state.Buffer, 0, WebReqState.BufferSize, new AsyncCallback(ReadDataCallback), state);
                    return;
                }
                else
                {
                    _progress = 1;
                    state.fs.Close();
                    state.OrginalStream.Close();
                    state.WebResponse.Close();
                    _isDone = true;
                    UnityEngine.Debug.Log(_fileName + "下载完成");
                }
            }
        }
        catch (WebException e)
        {
            UnityEngine.Debug.Log("\nReadCallBack Exception raised!");
            UnityEngine.Debug.LogFormat("\nMessage:{0}", e.Message);
            UnityEngine.Debug.LogFormat("\nStatus:{0}", e.Status);
        }
        allDone.Set();
    }


    #region "如果在全部结束下载时调用这个函数强制结束线程可有效降低下次下载时第一次异常的几率"

    /// <summary>
    /// Sets the shared flag read by every instance's read loop; nothing here clears it.
    /// </summary>
    public static void CloseAll()
    {
        _isClose = true;
    }

    #endregion

    /// <summary>
    /// Sends a synchronous HEAD request and returns its ContentLength, which the library reports as
    /// -1 when no length header is sent. Any exception or a null response gives 0.
    /// </summary>
    public static long GetLength(string url)
    {
        try
        {
            //建立http连接(关键)
            HttpWebRequest webRequest = WebRequest.Create(url) as HttpWebRequest;
            //必须设置为“HEAD”，同服务器建立连接时不返回数据（关键）
            if (webRequest != null)
            {
                webRequest.Method = "HEAD";
                using (HttpWebResponse webResponse = webRequest.GetResponse() as HttpWebResponse)
                {
                    if (webResponse != null)
                    {
                        return webResponse.ContentLength;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            UnityEngine.Debug.Log(ex);
        }
        return 0;
    }
    /// <summary>
    /// Closes the file, the response stream and the response of the last attempt and aborts its
    /// request, releasing the file so a retry can reopen it.
    /// </summary>
    public void Dispose()
    {
        if (thisWebReqState != null)
        {
            if (thisWebReqState.fs != null)
            {
                thisWebReqState.fs.Close();
                thisWebReqState.fs.Dispose();
            }
            if (thisWebReqState.OrginalStream != null)
            {
                thisWebReqState.OrginalStream.Close();
                thisWebReqState.OrginalStream.Dispose();
            }
            if (thisWebReqState.WebResponse != null)
            {
                thisWebReqState.WebResponse.Close();
            }
            if (thisWebReqState.WebRequest != null)
            {
                thisWebReqState.WebRequest.Abort();
            }
        }
    }
}
/// <summary>
/// Per-request state passed as the async state object: buffer, local file stream, response stream,
/// request, response and resume offset.
/// </summary>
class WebReqState
{
    public byte[] Buffer;

    public FileStream fs;

    /// <summary>
    /// Each read copies at most 1024 bytes.
    /// </summary>
    public const int BufferSize = 1024;

    public Stream OrginalStream;

    public HttpWebRequest WebRequest;

    public HttpWebResponse WebResponse;

    /// <summary>
    /// Bytes on disk when the state was created; used as the Range start and as the resume offset.
    /// </summary>
    public long FileLength;

    public long index;

    public WebReqState(string directory, string fileName)
    {
        if (fs != null)
        {
            fs.Dispose();
        }
        UnityEngine.Debug.Log("本地文件位置" + directory + fileName);
        // fileName carries its leading "/", so plain concatenation forms the path.
        var filePath = directory + fileName;
        Buffer = new byte[BufferSize];

        // An existing file is opened for writing without truncation and positioned at its end, so
        // new bytes are appended.
        if (File.Exists(filePath))
        {
            fs = File.OpenWrite(filePath);
            FileLength = fs.Length;
            fs.Seek(FileLength, System.IO.SeekOrigin.Begin);
        }
        else
        {
            // A new file gets its folder created first, and FileMode.Create starts the file empty.
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            fs = new FileStream(filePath, FileMode.Create);
            FileLength = 0;
        }
    }
}
