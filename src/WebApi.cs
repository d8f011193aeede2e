/*
 * Requests server configuration when the component wakes, retries a limited number of times, and
 * saves the reply through GameSetting so the static getters can read it later. Awake records the
 * single instance and the server address from Constant, then GetConfig builds a JSON body and
 * starts the Post coroutine on that instance. Post parses the reply, stores counters, version data
 * and per-stage JSON under fixed keys, may show an upgrade dialog, and signals
 * ResManager.ConfigIsReady. GetLevelConfig turns a stored stage entry back into a LevelConfig with
 * its resource list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using LitJson;

/*webapi
 * 获取服务器参数（控制地图显示个数和解锁条件）
 */



public class WebApi : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. Until then GetConfig returns without sending anything.
    /// </summary>
    private static WebApi Inst;

    //类似 http://127.0.0.1:8080

    private const string getconfig = "/getconf";   //获取服务器配置


    /// <summary>
    /// LoadNum is incremented after each failed attempt and compared before it. The first failure
    /// sees 0 and retries, the second sees 1 and retries, and the third sees 2 and stops. That
    /// gives the initial request plus up to two retries.
    /// </summary>
    private const int MaxLoadNum = 2;              // 最多请求2次

    private int LoadNum = 0;                       // 记录请求次数


    #region Json解析
    /// <summary>
    /// Key names used both for reading the server JSON and for storing values in GameSetting.
    /// </summary>
    private const string cversion = "cversion";
    #region general
    private const string download_stage_count = "download_stage_count";
    private const string min_stage_reserve = "min_stage_reserve";
    #endregion

    private const string versionType = "versionType";
    private const string forced = "forced";
    private const string downUrl = "downUrl"; //安装包下载路径


    /// <summary>
    /// Prefix combined with a stage id, so stage 7 is stored under "level_config_7".
    /// </summary>
    private const string level_config = "level_config_";
    private const string max_level = "max_level";
    #endregion


    /// <summary>
    /// Inst and url must be set before GetConfig, because GetConfig needs the instance to start the
    /// coroutine and Post needs the address. DontDestroyOnLoad keeps the object alive across scene
    /// loads.
    /// </summary>
    private void Awake()
    {
        Inst = this;
        url = Constant.Get().serverUrl;
        DontDestroyOnLoad(gameObject);
        GetConfig();
    }

    public static void GetConfig()
    {

        // When offline, control is handed to NetWorkListen.Open and no request is made; LoadNum is
        // not touched on this path.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Debug.Log("<color=red>未连接网络</color>"); //退出 开启网络监测协程
            NetWorkListen.Open();
            return;
        }

        if (Inst == null)
        {
            return;
        }

        // Body built by string concatenation. ugroup and cversion are written without quotes, so
        // they must be numeric text for the JSON to parse. cversion is sent as -999 when no value
        // has been stored yet.
        string PostData = "{";
        PostData += "\"appid\":\"" + GetPackageName() + "\",";
        PostData += "\"channel\":\"" + WJUtils.GetChannelName() + "\",";
        PostData += "\"vname\":\"" + Application.version + "\",";
        PostData += "\"ugroup\":" + GetConfVersion() + ",";

        PostData += "\"cversion\":" + GameSetting.GetConfig_Int(cversion, -999);
        PostData += "}";

        Inst.StartCoroutine(Inst.Post(url + getconfig, System.Text.Encoding.UTF8.GetBytes(PostData)));
    }

    /// <summary>
    /// Maps an empty confVersion to "0" so the unquoted ugroup field is never blank.
    /// </summary>
    public static string GetConfVersion()
    {
        return AbTest.confVersion == string.Empty ? "0" : AbTest.confVersion;
    }

    /// <summary>
    /// Keeps at most the first three dot-separated parts: "a.b.c.d" becomes "a.b.c", and a name
    /// with fewer parts comes back whole.
    /// </summary>
    public static string GetPackageName()
    {
        string[] parts = "com.example.savethegirl.cn".Split('.');
        string packageName = string.Empty;
        for (int i = 0; i < parts.Length; i++)
        {
            if (i == 0)
            {
                packageName += parts[i];
            }
            else if (i <= 2)
            {
                packageName += "." + parts[i];
            }
            else
            {
                break;
            }
        }

        return packageName;
    }

    IEnumerator Post(string url, byte[] data)
    {
        Debug.Log("访问服务器 " + url);
        using (UnityWebRequest unityWeb = new UnityWebRequest(url, "POST"))
        {
            unityWeb.SetRequestHeader("Content-Type", "application/json");

            unityWeb.uploadHandler = new UploadHandlerRaw(data);
            unityWeb.downloadHandler = new DownloadHandlerBuffer();
            yield return unityWeb.SendWebRequest();

            // Transport errors and unfinished requests are both treated as failures.
            if (!string.IsNullOrEmpty(unityWeb.error) || !unityWeb.isDone)
            {
                Debug.LogError("url : " + url + " ------------Post error is :" + unityWeb.error);
                if (LoadNum < MaxLoadNum)
                {
                    GetConfig();
                }
                else
                {
                    // Once retries are used up, readiness is signalled only if an earlier reply
                    // stored a cversion. Otherwise ConfigIsReady is not called from here.
                    if (GameSetting.GetConfig_Int(cversion, -999) != -999)
                    {
                        ResManager.ConfigIsReady();

                    }
                }
                LoadNum++;
            }
            else
            {
                Debug.Log("---------Post request successed:" + unityWeb.downloadHandler.text);
                JsonData ServerData = JsonMapper.ToObject(unityWeb.downloadHandler.text);

                // rt 9 is handled exactly like a transport failure. rt 0 stores the new
                // configuration. Any other value stores nothing but still runs the upgrade check
                // and ConfigIsReady with previously saved values.
                int rt = int.Parse(ServerData["rt"].ToString());
                if (rt == 9)
                {
                    if (LoadNum < MaxLoadNum)
                    {
                        GetConfig();
                    }
                    else
                    {
                        if (GameSetting.GetConfig_Int(cversion, -999) != -999)
                        {
                            ResManager.ConfigIsReady();
                        }
                    }
                    LoadNum++;

                }
                else
                {
                    if (rt == 0)
                    {
                        GameSetting.SetConfig(cversion, int.Parse(ServerData[cversion].ToString()));
                        ServerData = ServerData["conf"];

                        // cversion is written twice, first from the top level and then from conf,
                        // so the value inside conf wins.
                        GameSetting.SetConfig(cversion, int.Parse(ServerData[cversion].ToString()));
                        JsonData General = ServerData["general"];

                        GameSetting.SetConfig(download_stage_count, int.Parse(General[download_stage_count].ToString()));
                        GameSetting.SetConfig(min_stage_reserve, int.Parse(General[min_stage_reserve].ToString()));
                        JsonData Version = ServerData["version"];
                        int type = int.Parse(Version["type"].ToString());
                        GameSetting.SetConfig(versionType, type);
                        // forced and downUrl are updated only when type is 1, so older stored
                        // values remain for other types.
                        if (type == 1)
                        {
                            GameSetting.SetConfig(forced, int.Parse(Version["forced"].ToString()));
                            GameSetting.SetConfig(downUrl, Version["url"].ToString());
                        }


                        JsonData Stages = ServerData["stages"];


                        JsonData mainstages = Stages["main"];
                        // max_level becomes the number of main stages. Entries saved by earlier
                        // replies for ids missing from this one are not removed.
                        GameSetting.SetConfig(max_level, mainstages.Count);
                        foreach (JsonData mstage in mainstages)
                        {
                            GameSetting.SetConfig(level_config + mstage["id"], mstage.ToJson());
                        }
                    }

                    //需要强制升级或者升级
                    if (GetVersionType() == 1)
                    {
                        // Both cases open the download URL on confirm; they differ only in the
                        // second callback, which is an empty action for 0 and null for 1. Other
                        // values show no dialog.
                        switch (GetVersionUpType())
                        {
                            case 0:
                                DialogBox.Create("你的版本过低，请前往升级！", () =>
                                {
                                    Application.OpenURL(GetDownAppURL());
                                }, () =>
                                {
                                });
                                break;
                            case 1:
                                DialogBox.Create("你的版本过低，请前往升级！", () =>
                                {
                                    Application.OpenURL(GetDownAppURL());
                                }, null);
                                break;
                        }

                    }

                    ResManager.ConfigIsReady();

                }
            }
            unityWeb.downloadHandler.Dispose();
        }
    }


    //下载关卡数
    public static int GetDownloadStageCount()
    {
        // Falls back to 3 when the server has not supplied a value.
        return GameSetting.GetConfig_Int(download_stage_count, 3);
    }
    //最小可以下载的关卡数
    public static int GetMinStageReserver()
    {
        return GameSetting.GetConfig_Int(min_stage_reserve, 3);
    }

    public static int GetVersionType()
    {
        return GameSetting.GetConfig_Int(versionType, 0);
    }

    public static int GetVersionUpType()
    {
        return GameSetting.GetConfig_Int(forced, 0);
    }

    //安装包下载路径
    public static string GetDownAppURL()
    {
        // Returns "0" when no address has been stored.
        return GameSetting.GetConfig(downUrl, "0");
    }

    /// <summary>
    /// Returns null when no entry is stored for the id. Otherwise it rebuilds the id and maps each
    /// resources element onto LevelResources by its field names.
    /// </summary>
    public static LevelConfig GetLevelConfig(int id)
    {
        string json = GameSetting.GetConfig(level_config + id, string.Empty);
        if (json == string.Empty)
            return null;

        JsonData mstage = JsonMapper.ToObject(json);
        LevelConfig Lc = new LevelConfig();
        Lc.id = int.Parse(mstage["id"].ToString());
        JsonData res = mstage["resources"];
        foreach (JsonData r in res)
        {
            LevelResources lr = JsonUtility.FromJson<LevelResources>(r.ToJson());
            Lc.resources.Add(lr);
        }
        return Lc;
    }
    public static int GetMaxLevel()
    {
        return GameSetting.GetConfig_Int(max_level, 0);
    }

    #region 获取服务器地址
    /// <summary>
    /// Static address read by Post, filled from Constant in Awake.
    /// </summary>
    static string url = string.Empty;
    #endregion

}

#region 服务器关卡数据
/// <summary>
/// Plain data holder; resources starts as an empty list, so Add works without further setup.
/// </summary>
public class LevelConfig
{
    public int id;
    public List<LevelResources> resources = new List<LevelResources>();
}
public class LevelResources
{
    public string url;
    public int compressed;
    public string md5;
}
#endregion
