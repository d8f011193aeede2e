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
        new GameObject("Persistence", typeof(Persistence), typeof(AdsManager), typeof(PBase), typeof(FacebookEventHelper));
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
    /// The dress scene is loaded: the windows of the level close and the home screen opens.
    /// </summary>
    public static void LoadDress()
    {
        UIManager.CloseAllWindows();
        UIManager.OpenWindow<HomeView>();
    }

    public static void LoadNormalLevel()
    {
    }

    public static void LoadBranchLevel(bool isPlayLogic)
    {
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
