/*
 * Downloads per-level asset bundles, caches each on disk under persistentDataPath/Res in a file
 * named by its md5, and passes loaded bundles to caller callbacks. LoadRes checks each level id:
 * if the md5 recorded by ResItem.SetMD5 matches the config and the file exists, it loads locally.
 * Otherwise the item joins ServerloadList, where the LoadWebRes coroutine downloads one item at a
 * time and then calls LoadNextRes for the next. Requests made before ConfigIsReady wait in
 * WaitLoadList and are replayed then. Init must run first, since it creates the singleton and a
 * WebApi object, the source of level configs and prefetch counts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

public class ResManager : MonoBehaviour
{
    public enum FailedType
    {
        NetNotReachable,//网络不可用
        LoadFailed,//加载失败
    }
    
    /// <summary>
    /// Number of retries after a failed download; with 2, an item gets up to three attempts.
    /// </summary>
    const int ReloadNum = 2;
    /// <summary>
    /// These three hooks receive the level name when a network download starts, fails or succeeds.
    /// </summary>
    static System.Action<string> MT_LoadStart;
    static System.Action<string> MT_LoadFaild;
    static System.Action<string> MT_LoadSuccess;
    static System.Action InitSuccessCall = null;
    static ResManager Inst;
    static bool IsInit;
    /// <summary>
    /// True while a download coroutine runs; it stops a second download from starting in parallel.
    /// </summary>
    bool IsLoading;
    /// <summary>
    /// Bundles kept in memory, keyed by level name. LoadLocalRes uses an entry once and FreeLoadRes
    /// removes it.
    /// </summary>
    Dictionary<string, AssetBundle> loadResList = new Dictionary<string, AssetBundle>();
    static bool IsReady;
    /// <summary>
    /// The first entry is the item currently downloading. Later requests for an id already in this
    /// list attach their callbacks to that entry.
    /// </summary>
    List<ResItem> ServerloadList = new List<ResItem>();
    List<ResItem> WaitLoadList = new List<ResItem>();

    //图包代码
    const int MaxBuiltInLevelID = 1005;
    /// <summary>
    /// Resources path prefix; level 1003 loads "Room/stage1003".
    /// </summary>
    const string BuiltInLevelName = "Room/stage";

    
    /// <summary>
    /// Only the first call has effect; callbacks passed to later calls are ignored.
    /// </summary>
    public static void Init(System.Action _InitSuccessCall = null, System.Action<string> _MT_LoadStart = null, System.Action<string> _MT_LoadFaild = null, System.Action<string> _MT_LoadSuccess = null)
    {
        if (IsInit) return;
        IsInit = true;
        new GameObject("ResManager").AddComponent<ResManager>();
        new GameObject("WebApi").AddComponent<WebApi>();
        InitSuccessCall = _InitSuccessCall;
        MT_LoadStart = _MT_LoadStart;
        MT_LoadFaild = _MT_LoadFaild;
        MT_LoadSuccess = _MT_LoadSuccess;
    }

    void Awake()
    {
        Inst = this;
        DontDestroyOnLoad(gameObject);
    }

    public static void ConfigIsReady()
    {
        Debug.Log("---------------读取服务器配置完毕!!");
        // Stops the network listener, which repeats its config request only when opened again.
        NetWorkListen.Close();
        IsReady = true;

        if (Inst == null)
        {
            return;
        }
        foreach (var item in Inst.WaitLoadList)
        {
            // Each waiting item is replayed through LoadRes with only the first callback of each
            // kind.
            LoadRes(int.Parse(item.name), item.CheakLoadNext, item.SuccessCall.Count > 0 ? item.SuccessCall[0] : null, item.LoadingCall.Count > 0 ? item.LoadingCall[0] : null, item.FailedCall.Count > 0 ? item.FailedCall[0] : null);
        }
        Inst.WaitLoadList.Clear();
        if (InitSuccessCall != null)
        {
            // Runs on every ConfigIsReady call, not only the first.
            InitSuccessCall();
        }
    }

    public static void LoadRes(int id, bool CheakLoadNext, System.Action<int, AssetBundle> SuccessCall = null, System.Action<float> LoadingCall = null, System.Action<FailedType> FailedCall = null)
    {
        string intName = id.ToString();
        // If the id is already queued for download, the new callbacks join that entry, and
        // progress 0.01 is reported at once.
        foreach (var item in Inst != null ? Inst.ServerloadList : new List<ResItem>())
        {
            if (item.name == intName)
            {
                if (SuccessCall != null)
                {
                    item.SuccessCall.Add(SuccessCall);
                }
                if (FailedCall != null)
                {
                    item.FailedCall.Add(FailedCall);
                }
                if (LoadingCall != null)
                {
                    item.LoadingCall.Add(LoadingCall);
                    LoadingCall(0.01f);
                }
                return;
            }
        }
        ResItem itemLoad = new ResItem();
        itemLoad.name = id.ToString();
        if (SuccessCall != null)
        {
            itemLoad.SuccessCall.Add(SuccessCall);
        }
        if (FailedCall != null)
        {
            itemLoad.FailedCall.Add(FailedCall);
        }
        if (LoadingCall != null)
        {
            itemLoad.LoadingCall.Add(LoadingCall);
        }
        itemLoad.CheakLoadNext = CheakLoadNext;
        bool loadFromServer = true;
        itemLoad.config = WebApi.GetLevelConfig(id);
        // With no config, no resources or an md5 that is not a plain file name, the request fails
        // with LoadFailed and is not queued.
        if (itemLoad.config == null || itemLoad.config.resources.Count == 0 || !IsResFileName(itemLoad.config.resources[0].md5))
        {
            foreach (var a in itemLoad.FailedCall)
            {
                a(FailedType.LoadFailed);
            }
            Debug.Log("获取不到下载配置:" + itemLoad.name);
            return;
        }
        string loadMd5 = itemLoad.config.resources[0].md5;
        // The md5 recorded after this level's last download, or empty if there was none.
        string currentMd5 = ResItem.GetMD5(itemLoad.config.id);

        // Example: if both the stored and config md5 are "abc" and the file exists, the level
        // loads locally. If the stored md5 is "abc" and the config md5 is "def", the old file is
        // deleted and the level downloads. An empty stored md5 always downloads.
        if (IsLoaded(currentMd5))
        {
            if (currentMd5 == loadMd5)
            {
                loadFromServer = false;
            }
            else
            {
                loadFromServer = true;
                File.Delete(GetResPath(currentMd5));
            }
        }
        else
        {
            loadFromServer = true;
        }
        if (!loadFromServer)
        {
            LoadLocalRes(itemLoad);
            if (CheakLoadNext)
            {
                // Also queues the next ids for prefetch.
                LoadNextIDRes(id);
            }
            return;
        }
        // Before the config is ready, the caller hears LoadFailed now, yet the item is still
        // replayed later by ConfigIsReady, so the same caller can later see success.
        if (!IsReady)//配置还未准备
        {
            Debug.Log("------配置还未读取成功!放入等待队列");
            if (FailedCall != null)
            {
                FailedCall(FailedType.LoadFailed);
            }
            if (Inst != null) Inst.WaitLoadList.Add(itemLoad);
            return;
        }
        if (MT_LoadStart != null)
        {
            MT_LoadStart(itemLoad.name);
        }

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Debug.Log("<color=red>未连接网络</color>");
            if (FailedCall != null)
            {
                FailedCall(FailedType.NetNotReachable);
            }
            if (MT_LoadFaild != null)
            {
                MT_LoadFaild(itemLoad.name);
            }
            return;
        }
        if (Inst == null)
        {
            Debug.Log("<color=red>资源下载器未初始化</color>");
            if (FailedCall != null)
            {
                FailedCall(FailedType.LoadFailed);
            }
            if (MT_LoadFaild != null)
            {
                MT_LoadFaild(itemLoad.name);
            }
            return;
        }
        // Queued before the IsLoading check, so LoadNextRes reaches the item after the current
        // download ends.
        Inst.ServerloadList.Add(itemLoad);

        if (Inst.IsLoading)
        {
            if (LoadingCall != null)
            {
                // Progress 0 means the item is waiting behind the current download.
                LoadingCall(0);
            }
            return;
        }
        Inst.StartCoroutine(Inst.LoadWebRes(itemLoad));
        if (CheakLoadNext)
        {
            LoadNextIDRes(id);
        }
    }

    #region 内置关卡资源

    /// <summary>
    /// Ids above 1005 are not built in and return null. Prefetch starts near the end of the
    /// built-in range: with a reserve of 2 and id 1004, 1005-1004=1 is at most 2, so 1006 onward
    /// are queued.
    /// </summary>
    public static GameObject LoadBuiltInLevel(int id)
    {
        if (id > MaxBuiltInLevelID)
        {
            return null;
        }
        if ((MaxBuiltInLevelID - id) <= WebApi.GetMinStageReserver())
        {
            LoadNextIDRes(MaxBuiltInLevelID);
        }
        return Resources.Load<GameObject>(BuiltInLevelName + id);
    }

    public static bool IsBuiltInLevel(int id)
    {
        return id <= MaxBuiltInLevelID;
    }

    #endregion

    static void LoadNextIDRes(int id)
    {
        // Example: with stageCount 3, starting at id 1005 queues 1006, 1007 and 1008, each with no
        // callbacks and no further chaining.
        int stageCount = WebApi.GetDownloadStageCount();
        for (int i = 0; i < stageCount; i++)
        {
            id++;
            LoadRes(id, false);
        }
    }

    static void LoadLocalRes(ResItem item)
    {
        // A bundle held in memory is given to the callbacks and then freed, so the next request
        // loads from disk.
        if (Inst != null && Inst.loadResList.ContainsKey(item.name))
        {
            if (item.SuccessCall.Count > 0)
            {
                foreach (var a in item.SuccessCall)
                {
                    a(int.Parse(item.name), Inst.loadResList[item.name]);
                }
                FreeLoadRes(int.Parse(item.name));
            }
            Debug.Log("LoadRes...........................读取内存中资源成功:" + item.name);
        }
        else
        {
            if (item.SuccessCall.Count > 0)
            {
                // The disk is read only when a callback wants the bundle. Unload(false) runs right
                // after the callbacks, so they must take what they need from it synchronously.
                var bundle = AssetBundle.LoadFromFile(GetResPath(item.config.resources[0].md5));
                foreach (var a in item.SuccessCall)
                {
                    a(int.Parse(item.name), bundle);
                }
                bundle.Unload(false);
            }
            Debug.Log("LoadRes...........................读取本地资源成功:" + item.name);
        }
        // Progress 1 tells listeners the load is complete.
        foreach (var a in item.LoadingCall)
        {
            a(1);
        }
    }

    IEnumerator LoadWebRes(ResItem item)
    {
        IsLoading = true;
        string path = item.config.resources[0].url;
        Debug.Log("LoadRes...........................下载！！:" + path);
        using (UnityWebRequest unityWeb = UnityWebRequest.Get(path))
        {
            UnityWebRequestAsyncOperation operation = unityWeb.SendWebRequest();
            // Progress is reported once per frame until the request ends.
            while (!operation.isDone)
            {
                if (item.LoadingCall.Count > 0)
                {
                    foreach (var a in item.LoadingCall)
                    {
                        a(unityWeb.downloadProgress);
                    }
                }
                yield return null;
            }
            // Cleared before either branch so that a retry or LoadNextRes can start a new
            // coroutine.
            IsLoading = false;
            if (!string.IsNullOrEmpty(unityWeb.error) || !unityWeb.isDone)
            {
                Debug.Log("LoadRes...........................下载错误" + unityWeb.error);
                // loadNum counts retries. After the last retry, the failure is reported and the
                // queue moves on.
                if (item.loadNum < ReloadNum)
                {
                    StartCoroutine(LoadWebRes(item));
                    item.loadNum++;
                }
                else
                {
                    if (MT_LoadFaild != null)
                    {
                        MT_LoadFaild(item.name);
                    }
                    foreach (var a in item.FailedCall)
                    {
                        a(FailedType.LoadFailed);
                    }
                    LoadNextRes();
                }
            }
            else
            {
                if (MT_LoadSuccess != null)
                {
                    MT_LoadSuccess(item.name);
                }
                string dir = GetResPath();
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                // The file name is the config md5. SetMD5 runs only after the write, and that
                // recorded md5 is what LoadRes compares on the next request.
                FileStream fileStream = new FileStream(GetResPath(item.config.resources[0].md5), FileMode.Create);
                BinaryWriter binaryWriter = new BinaryWriter(fileStream);
                binaryWriter.Write(unityWeb.downloadHandler.data);
                binaryWriter.Close();
                fileStream.Close();
                fileStream.Dispose();
                Debug.Log("LoadRes..........................写入成功:" + item.name);
                ResItem.SetMD5(item.config);
                Debug.Log("LoadRes...........................设置版本成功！！");
                if (item.SuccessCall.Count > 0)
                {
                    // The callbacks get a bundle built from the downloaded bytes, not from the
                    // file just written.
                    var bundle = AssetBundle.LoadFromMemory(unityWeb.downloadHandler.data);
                    for (int i = 0; i < item.SuccessCall.Count; i++)
                    {
                        item.SuccessCall[i](int.Parse(item.name), bundle);
                    }
                    bundle.Unload(false);
                }
                Debug.Log("LoadRes...........................返回数据成功！！");
                LoadNextRes();
            }
            unityWeb.downloadHandler.Dispose();
        }
    }

    public static void FreeLoadRes(int id)
    {
        if (Inst == null)
        {
            return;
        }
        var name = id.ToString();
        if (Inst.loadResList.ContainsKey(name))
        {
            Inst.loadResList[name].Unload(false);
            Inst.loadResList.Remove(name);
        }
    }

    void LoadNextRes()
    {
        // The first entry is the item just finished, so a count of 1 or less means nothing else
        // waits.
        if (ServerloadList.Count <= 1)
        {
            IsLoading = false;
            ServerloadList.Clear();
        }
        else
        {
            ServerloadList.RemoveAt(0);
            ResItem loadItem = ServerloadList[0];
            string loadMd5 = loadItem.config.resources[0].md5;
            // Only the file's presence is checked here, not the stored md5, so a file already on
            // disk is loaded without downloading again.
            if (IsLoaded(loadMd5))
            {
                LoadLocalRes(loadItem);
                LoadNextRes();
            }
            else
            {
                if (IsLoading)
                {
                    return;
                }
                StartCoroutine(LoadWebRes(loadItem));
            }
        }
    }

    public static bool IsLoaded(string md5)
    {
        Debug.Log("检测资源是否下载:" + GetResPath() + "/" + md5);
        return IsResFileName(md5) && File.Exists(GetResPath(md5));
    }

    /// <summary>
    /// Returns true if the file for the config md5 is on disk, without loading it or checking the
    /// stored md5. Otherwise it starts LoadRes and returns false.
    /// </summary>
    public static bool CheakAndLoad(int id, bool CheakLoadNext, System.Action<int, AssetBundle> SuccessCall = null, System.Action<float> LoadingCall = null, System.Action<FailedType> FailedCall = null)
    {
        bool result = false;
        LevelConfig config = WebApi.GetLevelConfig(id);
        if (config == null || config.resources.Count == 0 || !IsResFileName(config.resources[0].md5))
        {
            if (FailedCall != null)
            {
                FailedCall(FailedType.LoadFailed);
            }
            Debug.Log("CheakAndLoad--------------没有关卡配置!");
            return false;
        }
        result = File.Exists(GetResPath(config.resources[0].md5));
        if (result == false)
        {
            LoadRes(id, CheakLoadNext, SuccessCall, LoadingCall, FailedCall);
        }
        return result;
    }

    #region path

    /// <summary>
    /// Throws ArgumentException for any name IsResFileName rejects, so the result is always a
    /// direct child of the Res folder.
    /// </summary>
    static string GetResPath(string md5)
    {
        if (!IsResFileName(md5))
        {
            throw new ArgumentException("Invalid resource file name: " + md5);
        }
        return GetResPath() + "/" + md5;
    }

    /// <summary>
    /// Accepts only a non-empty single file name: no "." or "..", no directory part, no slash or
    /// backslash and no invalid file-name characters. For example, "../x" is rejected.
    /// </summary>
    static bool IsResFileName(string md5)
    {
        return !string.IsNullOrEmpty(md5)
            && md5 != "." && md5 != ".."
            && md5 == Path.GetFileName(md5)
            && md5.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
            && md5.IndexOf('/') < 0 && md5.IndexOf('\\') < 0;
    }

    static string GetResPath()
    {
        return Application.persistentDataPath + "/Res";
    }

    #endregion
}

/// <summary>
/// One load request: the level id as a string, its config, the retry count and the callbacks
/// gathered from every request for that id.
/// </summary>
public class ResItem
{
    public string name = string.Empty;
    public LevelConfig config;
    public int loadNum;
    public bool CheakLoadNext;
    public List<System.Action<int, AssetBundle>> SuccessCall = new List<System.Action<int, AssetBundle>>();
    public List<System.Action<float>> LoadingCall = new List<System.Action<float>>();
    public List<System.Action<ResManager.FailedType>> FailedCall = new List<System.Action<ResManager.FailedType>>();

    public  static void SetMD5(LevelConfig config )
    {
        // Records the first resource's md5 under "LevelMD5_"+id. GetMD5 reads it back, with empty
        // meaning never downloaded.
        GameSetting.SetConfig("LevelMD5_" + config.id, config.resources[0].md5);
    }

    public static string GetMD5(int id)
    {
        return GameSetting.GetConfig("LevelMD5_" + id, string.Empty);
    }
}
