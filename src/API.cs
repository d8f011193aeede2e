using MiniFramework;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The game's scene flow, consent callbacks, banner and cross promotion.
/// </summary>
public static class API
{
    public enum Scene
    {
        GAMESCENE,
        DRESSSCENE
    }

    /// <summary>
    /// Local root of the downloaded resources.
    /// </summary>
    public static string DataPath
    {
        get { return Application.persistentDataPath; }
    }

    /// <summary>
    /// What the first scene and its boot script did: the persistent object (Persistence, ads, the
    /// banner loop and back key, Facebook), the trackers, the level downloads, the store and the
    /// loading bar, which then opens the home screen. The consent page hands back here too, so it
    /// runs once.
    /// </summary>
    public static void StartGame()
    {
        if (Persistence.Ins)
        {
            return;
        }
        // The consent module's notice on the home screen, for a player in the EU.
        UserData.isSHowGdprTip = Gdpr.IsEu();
        new GameObject("Persistence", typeof(Persistence), typeof(AdsManager), typeof(PBase), typeof(FacebookEventHelper));
        if (Voice.GetMusic()) Voice.SetMusic(true, false);
        RenveVanHelper.Init();
        DeltaDNAEventHelper.Init();
        AdjustEventHelper.Init("YOUR_ADJUST_IOS_APP_TOKEN", "YOUR_ADJUST_GOOGLE_PLAY_APP_TOKEN");
        ResManager.Init(null,
            level => UserData.Single.SendDownloadMt(level, UserData.DownloadType.start),
            level => UserData.Single.SendDownloadMt(level, UserData.DownloadType.failed),
            level => UserData.Single.SendDownloadMt(level, UserData.DownloadType.success));
        IapManager.Init();
        CrossPromoView.Init();
        LoadView.Create(() => LoadSceneAnysc(Scene.DRESSSCENE, LoadDress));
        AbTest.Init();
    }

    /// <summary>
    /// The dress scene is loaded: the windows of the level close and the home screen opens, with
    /// the sign-in reward while today's is not taken and the consent notice while it is due.
    /// </summary>
    public static void LoadDress()
    {
        // The dress scene's camera and model, which the scene file held.
        new GameObject("DressCamera", typeof(Camera), typeof(CameraController));
        new GameObject("DressSceneController", typeof(DressSceneController));
        UIManager.CloseAllWindows();
        UIManager.OpenWindow<HomeView>();
        var signinAward = UserData.Single.signinAward;
        if (signinAward >= 0)
        {
            UIManager.OpenWindow<SigninView>(-1, signinAward);
        }
        if (UserData.isSHowGdprTip)
        {
            UIManager.OpenWindow<GDPRView>();
        }
    }

    /// <summary>
    /// The game scene is loaded: what it held is made (the map with its scene root, the action map,
    /// the game camera under MapCamera, which moves it by the roles' follow steps), the windows of
    /// the home screen close and the current level starts. In edit mode the level editor gave the
    /// action map its level and opened the level's window, and the map loads the stage by its id.
    /// </summary>
    public static void LoadNormalLevel()
    {
        MakeGameScene();
        EditLevel("Map/levels", UserData.Single.currLevel - 1001);
        Map.Ins.LoadRoom(ActionMap.isEdit ? UserData.Single.currLevel : -1, true);
        MsgHandle.Instance.Dispatcher(Define.Msg.GAME_START_MT_TAG, UserData.GameStartType.HOME_START);
        UserData.Single.SendGameStartMt(0);
    }

    /// <summary>
    /// As LoadNormalLevel, for the current level of the side story being played; without
    /// isPlayLogic the level is laid out but its script waits.
    /// </summary>
    public static void LoadBranchLevel(bool isPlayLogic)
    {
        MakeGameScene();
        var level = UserData.Single.GetBranchCurrLevel(UserData.currBranchTemplete);
        EditLevel("Map/branchLevels", level - 2001);
        Map.Ins.LoadRoom(level, isPlayLogic);
        MsgHandle.Instance.Dispatcher(Define.Msg.GAME_START_MT_TAG, UserData.GameStartType.HOME_START);
        UserData.Single.SendGameStartMt(0);
    }

    /// <summary>
    /// In edit mode, the level at index in the levels file goes to the action map and the level's window opens.
    /// </summary>
    static void EditLevel(string levels, int index)
    {
        if (!ActionMap.isEdit) return;
        ActionMap.Load(LitJson.JsonMapper.ToObject(Resources.Load<TextAsset>(levels).text)["levels"][index].ToJson());
        UIManager.OpenWindow<MainView>();
    }

    /// <summary>
    /// What the game scene held: the map with its scene root, the action map and the game camera
    /// under MapCamera. The windows of the scene left close.
    /// </summary>
    static void MakeGameScene()
    {
        var map = new GameObject("Map");
        new GameObject("SceneRoot") { tag = "SceneRoot" }.transform.SetParent(map.transform);
        map.AddComponent<Map>();
        new GameObject("ActionMap", typeof(ActionMap));
        new GameObject("Camera", typeof(Camera), typeof(CameraController)).transform.SetParent(new GameObject("MapCamera", typeof(MapCamera)).transform);
        UIManager.CloseAllWindows();
    }

    /// <summary>
    /// Loads the scene, then calls onLoaded.
    /// </summary>
    public static void LoadSceneAnysc(Scene scene, UnityAction onLoaded)
    {
        Persistence.LoadScene(scene, onLoaded);
    }

    /// <summary>
    /// The consent module's tracking callback: once the player has answered, the tracker may start.
    /// </summary>
    public static void GDPR_MT()
    {
        if (!RenveVanHelper.inited)
        {
            RenveVanHelper.Init();
        }
    }

    /// <summary>
    /// PBase's banner loop shows the banner again only while IsShowBanner is true.
    /// </summary>
    public static void ShowOrHideBanner(bool isShow)
    {
        PBase.IsShowBanner = isShow;
        if (!isShow)
        {
            WJUtils.HideAds();
        }
    }

    public static void HideNewCrossHop(bool isFeedList = false)
    {
        if (CrossPromoView._instance)
        {
            CrossPromoView._instance.Hide(isFeedList);
        }
    }

    /// <summary>
    /// Shows the cross promotion over the whole of root (its slots a, b and c lie inside it) and
    /// records the show at pos, which a click on it later reports.
    /// </summary>
    public static void ShowNewCrossForCenterBottomHop(int pos, RectTransform root, Transform a, Transform b, Transform c, bool isFeedList = false)
    {
        if (UserData.Single.isNoADS || !CrossPromoView._instance || !CrossPromoView._instance.IsReady())
        {
            return;
        }
        // Show takes the centre as screen fractions, y counted from the bottom, and the size in
        // pixels, here root's size on a canvas the size of the screen.
        Vector3 center = UIManager.UiCamera.WorldToScreenPoint(root.position);
        CrossPromoView._instance.Show(center.x / Screen.width, center.y / Screen.height, root.sizeDelta.x, root.sizeDelta.y, 0, isFeedList);
        UserData.SendCrossAdsMT(pos, 1);
    }
}
