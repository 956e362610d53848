/*
 * Keeps the local resource folder in step with a server manifest of file names and MD5 hashes,
 * then downloads whatever differs. OnEnable builds the server URLs and local paths in static
 * fields. Start launches DownLoadMD5Check, which fetches the manifest, hashes local files, deletes
 * stale or unlisted ones and builds the download list. StartUpdate runs UpdateAssest, which
 * downloads that list one file at a time on background threads through HttpDownLoad while a frame
 * loop drives the progress bar, and then reruns the check. The cycle ends when a check finds
 * nothing to download: that sets the static State to UpdateComplete and disables the object.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

public class HotFix : MonoBehaviour
{
    private Action UpdateAssestCallBack;
    public Text Info;
    /// <summary>
    /// Progress bar whose width SetUpdateProgressPercentage stretches; it and its parent stay
    /// hidden until a download needs them.
    /// </summary>
    public GameObject UpdateProgress;
    /// <summary>
    /// Prompt shown on mobile data; its child PromptText receives the size message.
    /// </summary>
    public GameObject RequestWindows;

    /// <summary>
    /// 文件夹服务器URL
    /// </summary>
    private static string _serverDataUrl;
    /// <summary>
    /// md5文件的地址
    /// </summary>
    private static string _serverMD5Url;
    /// <summary>
    /// 资源列表url位置
    /// </summary>
    private static string _serverResUrl;
    /// <summary>
    /// 本地文件
    /// </summary>
    public static string LocalDataPath;
    /// <summary>
    /// 本地资源文件
    /// </summary>
    public static string LocalResPath;

    /// <summary>
    /// 下载的资源总大小
    /// </summary>
    private long _downloadTotalSize;


    /// <summary>
    /// 已下载大小
    /// </summary>
    private long _alreadyDownloadTotalSize;

    public enum HotFixState
    {
        UnCheck,
        Updating,
        UpdateComplete,
    }

    /// <summary>
    /// Static so other code can read it. OnEnable resets it to UnCheck, UpdateAssest sets Updating,
    /// and a check that finds nothing to download sets UpdateComplete.
    /// </summary>
    public static HotFixState State = HotFixState.UnCheck;

	// 服务器文件名和MD5值
	private Dictionary<string, string> serverFileMD5Dictionary = new Dictionary<string, string>();
	// 本地文件名和MD5值
	private Dictionary<string, string> localFileMD5Dictionary = new Dictionary<string, string>();
    // 需要更新的文件列表
    private List<string> needDownLoadFileList = new List<string>();

    /// <summary>
    /// Total download size in megabytes, derived from _downloadTotalSize and used for the
    /// percentage math and the displayed sizes.
    /// </summary>
    private double MByte;

	// 下载大文件线程
	Thread thread = null;

	private void OnEnable()
    {

        
        // Hide the bar and its parent up front; DownLoadMD5Check shows them only when files are
        // queued and the quick JSON path does not apply.
        if (UpdateProgress)
        {
            UpdateProgress.gameObject.SetActive(false);
            if (UpdateProgress.transform.parent)
            {
                UpdateProgress.transform.parent.gameObject.SetActive(false);
            }
        }
        
        // The platform segment comes from AppConst.AppRuntimePlatform, so each platform reads its
        // own server folder. Manifest keys begin with "/", so appending a key to the Res URL or
        // the Res path gives the full location.
        _serverDataUrl = string.Format("{0}/{1}/{2}", AppConst.WebUrl, AppConst.AppName, AppConst.AppRuntimePlatform);

        LocalDataPath = string.Format("{0}/{1}", Application.persistentDataPath, AppConst.AppName);

        _serverMD5Url = _serverDataUrl + "/MD5.txt";

        _serverResUrl = string.Format("{0}/{1}",_serverDataUrl,"Res");
        LocalResPath = string.Format("{0}/{1}",LocalDataPath,"Res");

        State = HotFixState.UnCheck;
    }

    void Start()
    {

		StartCoroutine (DownLoadMD5Check());
        UpdateAssestCallBack = () =>{
            Debug.Log("download success");
        };
    }

    /// <summary>
    /// Runs once from Start and again after each UpdateAssest pass, which is why the collections it
    /// fills are cleared before reuse.
    /// </summary>
    private IEnumerator DownLoadMD5Check()
    {
        WWW www;

		// Requests the manifest again after any error, with no limit on attempts, so without a
		// network the coroutine stays in this loop.
		while (true) {
			www = new WWW (_serverMD5Url);
			while (!www.isDone) {
				yield return www;
			}
			if (www.error == null) {
				break;
			}
		}

		if (!Directory.Exists (LocalDataPath)) {
			Directory.CreateDirectory (LocalDataPath);
		}

		// An empty body counts as failure: the player is told to restart, and nothing is compared
		// or deleted.
		if (www.bytesDownloaded == 0) {
            GameSceneUIHandler.ShowLog("文件下载失败，请重新启动", 3);
			yield break;
		}
		File.WriteAllBytes (LocalDataPath + "/MD5.txt", www.bytes);

        serverFileMD5Dictionary.Clear();
        localFileMD5Dictionary.Clear();
        needDownLoadFileList.Clear();

		string filesText = www.text;
		// Each line is "name|md5". A trailing "\r" from CRLF line ends is stripped from the hash
		// so it compares equal to md5file's output. Names must be unique, because Dictionary.Add
		// throws on a repeat.
		var files = filesText.Split (new char[]{ '\n' });

		for (int i = 0; i < files.Length; i++) {
			var file = files [i];
			if (string.IsNullOrEmpty (file)) {
				continue;
			}
			string[] keyValue = file.Split (new char[]{ '|' });
			// Entries whose path would resolve outside LocalResPath, such as "/../x", are dropped
			// before any delete or download uses them.
			if (!IsInsideResPath (keyValue [0])) {
				Debug.Log("跳过文件" + keyValue [0]);
				continue;
			}
			serverFileMD5Dictionary.Add (keyValue [0], keyValue [1].Replace ("\r", string.Empty));
		}

		if (Directory.Exists (LocalResPath)) {
			var dir = new DirectoryInfo (LocalResPath);
            var localFiles = dir.GetFiles ("*", SearchOption.AllDirectories);
            Debug.Log(localFiles.Length);
			for (int i = 0; i < localFiles.Length; i++) {
				// Keys are "/" plus the bare file name, to match the manifest's form; the folder
				// part of FullName is not in the key.
				localFileMD5Dictionary.Add ("/" + localFiles [i].Name, md5file (localFiles [i].FullName));
			}
			
			// Same hash: keep. Different hash: delete the local copy and queue it. Absent locally:
			// queue it. Matched entries leave the local dictionary, so whatever remains is not in
			// the manifest. Example: server {/a:h1,/b:h2} and local {/a:h1,/c:h3} queue /b and
			// leave /c for deletion.
			for (int i = 0; i < serverFileMD5Dictionary.Count; i++) {
				var item = serverFileMD5Dictionary.ElementAt (i);
				var key = item.Key;
				var value = item.Value;
				string md5;
				if (localFileMD5Dictionary.TryGetValue (key, out md5)) {
					if (!md5.Equals (value)) {
                        System.IO.File.Delete(LocalResPath + key);
						needDownLoadFileList.Add(key);
					}
					localFileMD5Dictionary.Remove (key);
				}else{
					needDownLoadFileList.Add(key);
				}
			}

			// Removes local files that the manifest does not list, or lists under a rejected path.
			for (int i = 0; i < localFileMD5Dictionary.Count; i++) {
				var item = localFileMD5Dictionary.ElementAt(i);
                Debug.Log("删除文件" + item.Key);
                File.Delete (LocalResPath + item.Key);
			}
		} else {
			// With no local folder yet, every accepted manifest entry is queued.
			Directory.CreateDirectory(LocalResPath);
			for (int i = 0; i < serverFileMD5Dictionary.Count; i++) {
				var item = serverFileMD5Dictionary.ElementAt(i);
				
				needDownLoadFileList.Add(item.Key);
			}
		}


        // Sizes come from one synchronous HEAD request per file on the main thread. GetLength
        // yields 0 on failure, so an unreachable file adds nothing to the total.
        _downloadTotalSize = 0;
        for (int i = 0; i < needDownLoadFileList.Count; i++)
        {
            _downloadTotalSize += HttpDownLoad.GetLength(_serverResUrl+needDownLoadFileList[i]);
        }

        UnityEngine.Debug.Log("需要下载的文件数量：" + needDownLoadFileList.Count);

        // Converts bytes to megabytes; for example, 1572864 bytes gives 1.5.
        MByte = _downloadTotalSize / 1024d / 1024d;

        if (needDownLoadFileList.Count > 0)
        {

            // If either JSON file is queued and the whole batch is under 0.5 MB, the download
            // starts at once, with no progress bar and no mobile-data prompt.
            if (needDownLoadFileList.Any(f => f.Equals("/higherfrequencyjsonfile")) ||
                needDownLoadFileList.Any(f => f.Equals("/jsonfile")))
            {
                if (MByte < 0.5f)
                {
                    Debug.Log("json文件");
                    StartUpdate();
                    yield break;
                }
            }
            UpdateProgress.gameObject.SetActive(true);

            UpdateProgress.transform.parent.gameObject.SetActive(true);

            // On mobile data the prompt shows the size and the coroutine ends without downloading;
            // StartUpdate is public so the download can be begun from outside.
            if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
            {
                RequestWindows.transform.Find("PromptText").GetComponent<UnityEngine.UI.Text>().text = string.Format("检测到新版本，总大小{0}M，当前网络处于非wifi状态，是否更新？", MByte.ToString("0.00"));
                RequestWindows.SetActive(true);
            }else
            {
                StartUpdate();
            }
        }
        else
        {
            // Nothing is queued. This is also the normal exit after UpdateAssest's recheck finds
            // every hash matching.
            State = HotFixState.UpdateComplete;
            gameObject.SetActive(false);
            yield break;
        }
        
    }

    public void StartUpdate()
    {
        StartCoroutine(UpdateAssest());
    }

    /// <summary>
    /// Resolves LocalResPath + key and requires the result to start with the resolved base plus a
    /// separator. The separator stops a sibling folder like Res2 from passing as inside Res. Keys
    /// that make GetFullPath throw count as outside.
    /// </summary>
    private static bool IsInsideResPath(string key)
    {
        try
        {
            string basePath = Path.GetFullPath(LocalResPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(LocalResPath + key);
            return fullPath.StartsWith(basePath, StringComparison.Ordinal);
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Downloads needDownLoadFileList in order, one background thread per file, then reruns
    /// DownLoadMD5Check so the new files are hashed again.
    /// </summary>
    IEnumerator UpdateAssest()
    {
        State = HotFixState.Updating;

        Debug.Log("<color=blue>总共要下载：" + MByte.ToString("0.00") +"M</color>");
        // A zero total means every size lookup failed, so nothing is attempted.
        if (_downloadTotalSize == 0)
        {
            GameSceneUIHandler.ShowLog("文件下载失败，请重新启动", 3);
            yield break;
        }
        _alreadyDownloadTotalSize = 0;

        for (int i = 0; i < needDownLoadFileList.Count; i++)
        {
            var fileName = needDownLoadFileList[i];
            var http = new HttpDownLoad();
            // wait until current thread to complete
            if (thread != null)
            {
                // Each file waits for the previous download thread to stop, so only one file
                // downloads at a time.
                while ((thread.ThreadState&ThreadState.Stopped)==0)
                {
                    yield return new WaitForEndOfFrame();
                }
            }
            // AsynDownload blocks until its response is handled, so it runs off the main thread
            // while this coroutine polls http each frame.
            thread = new Thread(()=> 
            {
                try
                {
                    http.AsynDownload(_serverResUrl + fileName, LocalResPath, fileName);
                }
                catch (Exception ex)
                {
                    Debug.Log(ex);
                }
            });
            thread.IsBackground = true;
            thread.Priority = System.Threading.ThreadPriority.Highest;
            thread.Start();
            double thisFrameTotalSize = 0;
            double lastFrameTotalSize = 0;
            double downloadSpeed = 0;
            double lastDownloadSpeed = 0;
            double time = 0;
            while (!http.IsDone)
            {
                double totalprogress = 0;
                // Bytes of this file so far, since Progress is a fraction of TotalFileLength; for
                // a resumed file this includes the bytes already on disk.
                double thisFileProgress = http.TotalFileLength * http.Progress;
                if (Math.Abs(thisFileProgress) > 1)
                {
                    // Fraction of the whole batch. For example, 2 MB finished plus 1 MB of this
                    // file over a 4 MB total gives 0.75.
                    totalprogress = ((_alreadyDownloadTotalSize + thisFileProgress) / 1024f / 1024f / MByte);
                    time += Time.unscaledDeltaTime;
                    // Speed is recomputed about once a second from the byte change over the
                    // elapsed time, then blended 70/30 with the last value. For example, 300 KB in
                    // 1.2 s gives 250 KB/s, and with a previous 100 KB/s the display shows 205
                    // KB/s.
                    if (time > 1)
                    {
                        thisFrameTotalSize = _alreadyDownloadTotalSize + thisFileProgress;
                        downloadSpeed = (thisFrameTotalSize - lastFrameTotalSize) / time;
                        downloadSpeed = (downloadSpeed * 0.7f) + (lastDownloadSpeed * 0.3f);
                        lastDownloadSpeed = downloadSpeed;
                        lastFrameTotalSize = thisFrameTotalSize;
                        time = 0;
                    }
                    SetUpdateProgressPercentage(totalprogress);
                    if (http.TotalFileLength != 0)
                        Info.text = string.Format("文件总大小:{0:0.00}M,已下载:{1:0.00}M,下载速度:{2:0.00}KB/s", MByte, MByte * totalprogress, (downloadSpeed / 1024));
                }
                // On timeout the download's streams are released and the poll loop ends.
                if (http.IsTimeOut)
                {
                    Info.text = string.Format("文件总大小:{0:0.00}M,已下载:{1:0.00}M,下载速度:{2:0.00}KB/s", MByte, MByte * totalprogress,  0);
                    http.Dispose();
                    break;
                }
                yield return new WaitForEndOfFrame();
            }

            if (http.IsTimeOut)
            {
                // Retries the same file; the next HttpDownLoad resumes from the bytes already
                // written. There is no retry limit.
                i--;
            }
            else
            {
                // Counts the file's full length, including any bytes resumed from disk.
                _alreadyDownloadTotalSize += http.TotalFileLength;
            }
            
        }
        // Verifies by rechecking: if all hashes now match, the check marks the update complete.
        StartCoroutine(DownLoadMD5Check());
    }

    public void SetUpdateProgressPercentage(double progress)
    {
        // Maps progress 0..1 to a width of 80..470; for example, 0.5 gives 275.
        float width = (float)(80f + (390f*progress));
        UpdateProgress.transform.rectTransform().sizeDelta = new Vector2(width, UpdateProgress.transform.rectTransform().sizeDelta.y);
    }

    void Update()
    {

    }

    /// <summary>
    /// 返回md5
    /// </summary>
    /// <param name="file"></param>
    /// <returns></returns>
    public static string md5file(string file)
    {
        try
        {
            // Hashes the whole file read-only and returns 32 lowercase hex characters, the form
            // that is compared with manifest hashes.
            FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read);
            System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            byte[] retVal = md5.ComputeHash(fs);
            fs.Close();

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < retVal.Length; i++)
            {
                sb.Append(retVal[i].ToString("x2"));
            }
            return sb.ToString();
        }
        catch (Exception ex)
        {
            // Any failure, such as a missing file, is rethrown as a plain Exception that carries
            // only the message.
            throw new Exception("md5file() fail, error:" + ex.Message);
        }
    }

}
