/*
 * Downloads asset bundles from a server and loads assets from them, keeping a local copy under
 * API.DataPath. At start it fetches "files.txt", which lists a version for each bundle path. A
 * load reuses the local file when its md5 matches that version; otherwise it downloads the file,
 * checks it, and writes it to disk. Only one download runs at a time: other requests wait in
 * ServerloadList, and LoadNextRes moves the queue along after each load finishes. Loaded bundles
 * are cached by path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using MiniFramework;
using UnityEngine.Networking;

public class ResourceManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; until Init has created the manager, LoadResAsync does nothing.
    /// </summary>
    static ResourceManager Ins;

    static string url = string.Empty;
    static string platform = string.Empty;
    bool isVersionCheckOk = false;

    private bool isLoadine = false;
    private Dictionary<string, AssetBundle> loadedAssetBundle = new Dictionary<string, AssetBundle>();
    private Dictionary<string, string> bundlesVer = new Dictionary<string, string>();

    private Queue<ResLoad> ServerloadList = new Queue<ResLoad>();

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        Ins = this;
        platform = "/android";
        // With no network the list is not fetched and bundlesVer stays empty, so no local copy
        // matches and every load goes to the server.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Debug.Log("<color=red>未连接网络</color>");
            this.isVersionCheckOk = false;
            return;
        }

        StartCoroutine(LoadResFromServer("files.txt", (d) =>
        {
            // Each non-empty line is path|version. Keys must match the lowercased "/resources/..."
            // paths that LoadResAsy builds.
            string[] res = d.text.Split('\n');
            for (int i = 0; i < res.Length; i++)
            {
                if (!res[i].Equals(string.Empty))
                {
                    string[] strs = res[i].Split('|');
                    bundlesVer[strs[0]] = strs[1];
                }
            }
            isVersionCheckOk = true;
            // Starts any load that was queued while the list was downloading.
            LoadNextRes();
        }));
    }

    public static void Init(string serverUrl)
    {
        // url is set before AddComponent, whose Awake uses it right away to fetch files.txt.
        url = serverUrl;
        new GameObject("-ResManager-").AddComponent<ResourceManager>();
    }

    public static void LoadResAsync<T>(string path, UnityAction<T> succCall = null, bool checkMd5 = true, UnityAction<float> proCall = null, UnityAction<string> failCall = null) where T : UnityEngine.Object
    {
        if (null == Ins)
        {
            return;
        }
        if (null == succCall)
        {
            Ins.LoadResAsy(path, null, checkMd5, proCall, failCall);
        }
        else
        {
            // Wraps the typed callback and casts with as, so an asset of the wrong type arrives as
            // null.
            Ins.LoadResAsy(path, (r) => { succCall(r == null ? null : r as T); }, checkMd5, proCall, failCall);
        }
    }

    private void LoadResAsy(string path, UnityAction<UnityEngine.Object> call, bool checkMd5, UnityAction<float> proCall = null, UnityAction<string> failCall = null)
    {

        // The lowercased "/resources/..." path names the local file, the server file, the version
        // key and the cache key alike.
        string relativePath = string.Format("/resources/{0}", path.ToLower());
        string localPath = string.Format("{0}{1}", API.DataPath, relativePath);
        if (checkMd5)
        {
            string ver = string.Empty;
            // The local copy is used only when the list has a version for it and the file's md5
            // equals that version. The asset then loads from disk, progress reports 1, and the
            // queue moves on.
            if (bundlesVer.TryGetValue(relativePath, out ver) && File.Exists(localPath) && ver == Utils.md5file(localPath))
            {

                if (null != call)
                {
                    LoadLocalAssetBundle(relativePath, call);
                }
                if (null != proCall)
                {
                    proCall(1f);
                }
                LoadNextRes();
                return;
            }
        }


        // While a download runs, this request waits in the queue until LoadNextRes picks it up.
        if (isLoadine)
        {
            ServerloadList.Enqueue(new ResLoad(path, call, checkMd5, proCall, failCall));
        }
        else
        {
            StartCoroutine(LoadResFromServer(relativePath, (r) =>
            {
                if (checkMd5)
                {
                    string dir = API.DataPath + Path.GetDirectoryName(relativePath);
                    Debug.Log("loadResources........................ 写入本地！");
                    if (!Directory.Exists(dir))
                    {
                        Directory.CreateDirectory(dir);
                    }
                    // The file is written before the check, and a mismatch deletes it and reports
                    // a failure. A path absent from the list always passes.
                    File.WriteAllBytes(localPath, r.data);
                    string expectedVer = string.Empty;
                    if (bundlesVer.TryGetValue(relativePath, out expectedVer) && expectedVer != Utils.md5file(localPath))
                    {
                        File.Delete(localPath);
                        Debug.Log("=============md5 mismatch==============" + relativePath);
                        if (null != failCall)
                        {
                            failCall("md5 mismatch: " + relativePath);
                        }
                        LoadNextRes();
                        return;
                    }
                    AssetBundle tempAb = null;
                    // An already loaded bundle for this path is unloaded with its assets, so the
                    // next load reads the new file.
                    if (loadedAssetBundle.TryGetValue(relativePath, out tempAb))
                    {
                        tempAb.Unload(true);
                        loadedAssetBundle.Remove(relativePath);
                    }
                }

                if (null != call)
                {
                    LoadLocalAssetBundle(relativePath, call);
                  
                }
                LoadNextRes();
            }, proCall, failCall));
        }
    }

    private IEnumerator LoadResFromServer(string relativePath, UnityAction<DownloadHandler> call, UnityAction<float> proCall = null, UnityAction<string> failCall = null)
    {
        // "files.txt" becomes url + "/android/files.txt". isLoadine stays set for the whole
        // request, which has a 10-second timeout.
        string serverPath = string.Format("{0}{1}/{2}", url, platform, relativePath);
        string localPath = string.Format("{0}{1}", API.DataPath, relativePath);
        Debug.Log("loadResources........................ 开始下载！" + serverPath + ":::" + Time.realtimeSinceStartup);
        isLoadine = true;
        UnityWebRequest uwr = UnityWebRequest.Get(serverPath);
        uwr.timeout = 10;
        // With a progress callback, it polls downloadProgress each frame instead of simply
        // awaiting the request.
        if (null != proCall)
        {
            uwr.SendWebRequest();
            while (uwr.isDone != true)
            {
                proCall(uwr.downloadProgress);
                yield return null;
            }
        }
        else
        {
            yield return uwr.SendWebRequest();
        }
        // On error, it reports the failure, clears the flag, frees the request and moves the queue
        // on; the success callback is not called.
        if (uwr.isNetworkError || uwr.isHttpError)
        {
            if (null != failCall)
            {
                failCall(uwr.error);
            }

            Debug.Log("=============load error==============" + uwr.error);
            isLoadine = false;
            uwr.Dispose();
            LoadNextRes();
            yield break;
        }
        else
        {
            if (uwr.isDone && null != proCall)
            {
                proCall(1.0f);
            }
        }

        Debug.Log("loadResources........................ 下载完成！" + Time.realtimeSinceStartup);
        isLoadine = false;

        if (null != call)
        {
            call(uwr.downloadHandler);
        }
        uwr.Dispose();
    }

    /// <summary>
    /// Bundles are cached by relative path. The asset loaded is named after the file name, so
    /// "/resources/ui/icon" loads the asset "icon".
    /// </summary>
    private void LoadLocalAssetBundle(string relativePath, UnityAction<UnityEngine.Object> call)
    {
        AssetBundle ab = null;
        if (!loadedAssetBundle.TryGetValue(relativePath, out ab))
        {
            ab = AssetBundle.LoadFromFile(string.Format("{0}{1}", API.DataPath, relativePath));

            loadedAssetBundle[relativePath] = ab;
        }

        if (null != ab)
        {
            call(ab.LoadAsset<UnityEngine.Object>(Path.GetFileName(relativePath)));
        }
        else
        {
            call(null);
        }
    }

    /// <summary>
    /// Starts at most one queued request; whichever load finishes next calls this again.
    /// </summary>
    private void LoadNextRes()
    {
        if (ServerloadList.Count > 0)
        {
            ResLoad resLoad = ServerloadList.Dequeue();
            LoadResAsy(resLoad.path, resLoad.call, resLoad.checkMd5, resLoad.proCall, resLoad.failCall);
        }
    }

    /// <summary>
    /// Holds the arguments of a LoadResAsy call that waits for the current download.
    /// </summary>
    class ResLoad
    {
        public string path = string.Empty;
        public UnityAction<UnityEngine.Object> call;
        public bool checkMd5;
        public UnityAction<float> proCall;
        public UnityAction<string> failCall;
        public ResLoad(string path, UnityAction<UnityEngine.Object> call, bool checkMd5, UnityAction<float> proCall, UnityAction<string> failCall)
        {
            this.path = path;
            this.call = call;
            this.checkMd5 = checkMd5;
            this.proCall = proCall;
            this.failCall = failCall;
        }
    }
}
