/*
 * Loads level scenes under the SceneRoot child. Outside edit mode, LoadRoom reads the level's JSON
 * entry from a main or branch level file cached in static fields, CheckAndLoadRes makes sure its
 * resources are present, LoadResour fetches the stage prefab, and Instanse replaces the scene,
 * loads the ActionMap and opens MainView, after which RreeAssetBundle frees far-off levels. In
 * edit mode a Resources stage prefab is instantiated directly. The static loadView tracks the open
 * ResLoadView progress window for both loaders.
 */
using System;
using MiniFramework;
using LitJson;
using UnityEngine;
using UnityEngine.Events;

public class Map : MonoBehaviour
{
    public static Map Ins;
    public static int currRoomId = 1001;
    private static JsonData mapJd, branchMapJD;
    private static ResLoadView loadView;
    private Transform sceneRoot;
    private JsonData tempJd;

    private void Awake()
    {
        sceneRoot = transform.Find("SceneRoot");
        Ins = this;
    }

    public void LoadRoom(int roomId = -1, bool isPlayLogic = false, UnityAction<Transform> callback = null)
    {
        if (!ActionMap.isEdit)
        {
            int tempLevel;
            var ud = UserData.Single;

            // Ids below 2000 are main levels stored from 1001 in levels; -1 means the current
            // level, and an id past maxLevelCnt wraps to 1001. E.g. with maxLevelCnt 50, roomId
            // 1051 gives index 50, which is at least 50, so 1001 is loaded, while 1005 reads
            // levels[4].
            if (roomId < 2000)
            {
                tempLevel = roomId == -1 ? ud.currLevel : roomId;
                if (tempLevel - 1001 >= ud.maxLevelCnt) { tempLevel = 1001; }

                if (mapJd == null)
                {
                    TextAsset ta = Resources.Load<TextAsset>("Map/levels");
                    JsonReader jr = new JsonReader(ta.text);
                    mapJd = JsonMapper.ToObject(jr);
                    Resources.UnloadAsset(ta);
                }
                tempJd = mapJd["levels"][tempLevel - 1001];
            }
            else
            {
                // Branch ids start at 2001, so 2003 reads branchMapJD levels[2].
                tempLevel = roomId;
                if (branchMapJD == null)
                {
                    TextAsset ta = Resources.Load<TextAsset>("Map/branchLevels");
                    JsonReader jr = new JsonReader(ta.text);
                    branchMapJD = JsonMapper.ToObject(jr);
                    Resources.UnloadAsset(ta);
                }
                tempJd = branchMapJD["levels"][tempLevel - 2001];
            }

            // Copied to a local so the callback keeps this call's entry if a later call replaces
            // tempJd.
            var jd = tempJd;
            CheckAndLoadRes(tempLevel, (bool succ) =>
            {
                if (succ)
                {
                    LoadResour(tempLevel, isPlayLogic, (Transform t) =>
                   {
                       Transform trans = Instanse(t.gameObject, jd, tempLevel, isPlayLogic);
                       if (callback != null) { callback(trans); }
                   });

                    RreeAssetBundle(tempLevel);
                }
            });
        }
        else
        {
            Role.ClearAll();
            Utils.RemoveAllChildren(sceneRoot);
            Transform t = GameObject.Instantiate<Transform>(Resources.Load<Transform>(string.Format("Room/Stage{0}", roomId)));
            t.parent = sceneRoot;
            currRoomId = roomId;
            if (isPlayLogic)
            {
                ActionMap.Ins.RunAction();
            }
            Resources.UnloadUnusedAssets();
            if (callback != null) { callback(t); }
        }
    }

    public void Reset()
    {
        Role.ResetAll();
        MapCamera.Ins.Reset();
    }

    public static void CheckAndLoadRes(int level, UnityAction<bool> success = null)
    {
        // When LoadBuiltInLevel returns an object, success is reported at once with no bundle
        // check.
        var ret = ResManager.LoadBuiltInLevel(level);
        if (ret != null)
        {
            success(true);
            return;
        }

        // CheakAndLoad reports through three callbacks, for loaded, progress value p and failure;
        // a true return also calls success(true) directly.
        var isSucc = ResManager.CheakAndLoad(level, true,
            (int id, AssetBundle ab) =>
            {
                loadView = null;
                success(true);
            }, (float p) =>
            {
                // The progress window is opened only once per load and only while p is below 1.
                if (loadView == null && p < 1)
                {
                    loadView = UIManager.OpenWindow<ResLoadView>();
                }

                if (loadView)
                {
                    loadView.SetVaule(p);
                }

            }, (ResManager.FailedType t) =>
            {
                // Failure closes the window, shows message 10013 and reports not_connect when the
                // network is unreachable, or message 10040 and load_failed otherwise, then passes
                // false to success.
                UIManager.CloseWindow<ResLoadView>();

                if (t == ResManager.FailedType.NetNotReachable)
                {
                    UserData.Single.SendNetConnectMt(UserData.NetConnect.not_connect);
                    MessageBox.Create(Common.GetString("10013"));
                }
                else
                {
                    MessageBox.Create(Common.GetString("10040"));
                    UserData.Single.SendNetConnectMt(UserData.NetConnect.load_failed);
                }

                success(false);
            });

        if (isSucc) { success(true); }
    }

    void LoadResour(int level, bool isPlayLogic, UnityAction<Transform> callback)
    {
        // Built-in levels skip the bundle: the callback gets that object's transform directly.
        var ret = ResManager.LoadBuiltInLevel(level);
        if (ret)
        {
            callback(ret.transform);
            Resources.UnloadUnusedAssets();
            return;
        }

        ResManager.LoadRes(level, true,
            (int id, AssetBundle ab) =>
            {
                loadView = null;
                // The stage asset is named after the level, e.g. Stage1003; if it is missing the
                // callback is not called, though the window still closes.
                var obj = ab.LoadAsset($"Stage{level}") as GameObject;
                if (null != obj)
                {
                    callback(obj.transform);
                }
                UIManager.CloseWindow<ResLoadView>();
            }, (float p) =>
            {
                if (loadView == null && p < 1f)
                {
                    loadView = UIManager.OpenWindow<ResLoadView>();
                }

                if (loadView)
                {
                    loadView.SetVaule(p);
                }

            }, (ResManager.FailedType t) =>
            {
                loadView = null;
                UIManager.CloseWindow<ResLoadView>();
                if (t == ResManager.FailedType.NetNotReachable)
                {
                    MessageBox.Create(Common.GetString("10013"));
                    UserData.Single.SendNetConnectMt(UserData.NetConnect.not_connect);
                }
                else
                {
                    MessageBox.Create(Common.GetString("10040"));
                    UserData.Single.SendNetConnectMt(UserData.NetConnect.load_failed);
                }
            });
    }

    private Transform Instanse(GameObject prefab, JsonData jd, int level, bool isPlayLogic)
    {
        // Clears all roles and every child of SceneRoot before instantiating, so only one stage is
        // present.
        Role.ClearAll();
        Utils.RemoveAllChildren(sceneRoot);
        GameObject go = GameObject.Instantiate<GameObject>(prefab, sceneRoot);
        // Branch maps change currRoomId but leave the saved currLevel alone.
        if (!UserData.isBranchMap)
        {
            UserData.Single.currLevel = level;
        }
        currRoomId = level;
        ActionMap.Load(jd.ToJson());

        if (isPlayLogic)
        {
            // The action run is deferred through DelayToDo with a delay of 0 rather than run
            // inline.
            StaticUtils.DelayToDo(this, 0, () =>
            {
                ActionMap.Ins.RunAction();
            });
        }

        UIManager.OpenWindow<MainView>();

        return go.transform;
    }

    /// <summary>
    /// 释放ab包关卡资源
    /// </summary>
    private void RreeAssetBundle(int currLevel)
    {
        // Keeps bundles within preLevel of currLevel and frees the rest among main levels from
        // 1006 and branch levels 2001 to 2012. E.g. currLevel 1010 and preLevel 2 keep 1008 to
        // 1012, and every branch level is freed since 2001 is above 1012.
        int preLevel = WebApi.GetMinStageReserver();

        for (int i = 1006; i <= (UserData.Single.maxLevelCnt + 1000); i++)
        {
            if (i < (currLevel - preLevel) || i > currLevel + preLevel)
            {
                ResManager.FreeLoadRes(i);
            }
        }

        for (int i = 2001; i <= 2012; i++)
        {
            if (i < (currLevel - preLevel) || i > currLevel + preLevel)
            {
                ResManager.FreeLoadRes(i);
            }
        }

        Resources.UnloadUnusedAssets();
    }
}
