/*
 * Plays interstitial and rewarded video ads through WJUtils and reports each outcome with
 * RenveVanHelper.TrackADS, adding Facebook and DeltaDNA events for some of them. The static Show
 * methods store the placement type, the level and the close callback in static fields. WJUtils
 * events then call the instance handlers that Awake subscribed, and those handlers read the same
 * fields. An AdsManager component must therefore have awoken before any start, close or click is
 * tracked. Only the latest request is held, so a second Show call before the first ad closes makes
 * the close report and call back with the second request's type and callback.
 */
using DeltaDNA;
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdsManager : MonoBehaviour
{
    /// <summary>
    /// Each value is cast to int and sent as the placement id in tracking. ShowRewardAds also
    /// passes the value's name to PlayGetFreeRewardVideo.
    /// </summary>
    public enum ERewardVideoType
    {
        LevelWin = 1,                // 通关每10关奖励视频
        Revive = 2,                 // 复活(金币购买复活统计总的体验付费道具数量)
        SIGN_DOUBLE = 3,            // 每日签到双倍奖励 
        SIGN_NEXT_AWARD = 4,        // 每日签到明天奖励，奖励视频
        SKIP_REWARD = 5,            // 关卡内，有时间限制的免费皮肤，观看视频每5分钟可以跳过任意皮肤解锁
        GetSkin_levelEnd = 6,       // 关卡完成时解锁皮肤
        GetSkin_shop = 7,           // 商店界面点击获取皮肤
        GetFurniture_shop = 8,      // 商店界面点击获取家具
        GetEnoughCoins = 9,         // 通知中心领取视频金币奖励至1000
        ThirdOption = 10            // 抽皮肤活动	
    }
    public enum EInserType
    {
        LevelFail = 1,              // 关卡失败
        LevelWin,                   // 通关
        CoinsRevive_accept,         // 金币复活
        CoinsRevive_reject,         // 拒绝金币复活
        NextLevel,                  // 下一关
        LevelReplay,                // 关卡内重开游戏             
    }
    public enum EActionType
    {
        Play = 1,
        Finish,
        Fail,
        Click
    }
    public enum EAdsType
    {
        interstitial = 0,
        rewardedVideo,
        banner
    }

    /// <summary>
    /// The field starts at the moment the class is first used, so the cooldown check applies even
    /// to the first interstitial after launch.
    /// </summary>
    public static DateTime Time_Last_InsertAds = System.DateTime.Now;
    public static int rewardVideoId = 0;   // 因为播放广告之后updateEvent可能会一瞬间达到马上拿到结果的情况，所以先缓存关卡id
    /// <summary>
    /// Holds the type of the most recent interstitial request; the start, close and click handlers
    /// report under this type.
    /// </summary>
    static AdsManager.EInserType m_InsertType;
    static AdsManager.ERewardVideoType m_RewardVideoType; 

    static Action<bool> RewardCloseHandle;
    static Action InsertCloseHandle;
    /// <summary>
    /// Compared against TotalSeconds in ShowInterstitialAds, so the value is a cooldown in seconds.
    /// </summary>
    static float ADS_CD_INSERT
    {
        get { return Define.interstitial_delay; }
    }
    public static bool IsPlayingInterstitialVideo { get; private set; }
    public static bool IsPlayingFreeRewardVideo { get; private set; }
    /// <summary>
    /// The WJUtils events are static but the handlers are instance methods, so ad callbacks are
    /// tracked only through this component.
    /// </summary>
    private void Awake()
    {
        WJUtils.onInterstitialStart += OnInserAdsStart;
        WJUtils.onInterstitialStop += OnInserAdsClose;
        WJUtils.OnGetFreeRewardVideoStart += OnRewardAdsStart;
        WJUtils.OnGetFreeRewardVideoClose += OnRewardAdsClose;
        WJUtils.onAdsClick += OnAdsClick;

    }

    /// <summary>
    /// 插屏广告
    /// </summary>
    /// <param name="type">埋点记录</param>
    /// <param name="onInsertClose"></param>
    public static void ShowInterstitialAds(AdsManager.EInserType type, Action onInsertClose = null)
    {
        // No-ads users get an immediate return: nothing is tracked and onInsertClose is never
        // called.
        if (UserData.Single.isNoADS)
            return;
        m_InsertType = type;
        InsertCloseHandle = onInsertClose;
        RenveVanHelper.Level = UserData.Single.maxUnlockLevel;       // 脚本必须在埋点前获取到数据          
        // Offline, cooldown and not-ready each record a Fail with their own reason and return;
        // onInsertClose is not called in any of these cases.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            RenveVanHelper.TrackADS(AdsManager.EAdsType.interstitial.ToString(),
              (int)AdsManager.EActionType.Fail, (int)m_InsertType, RenveVanHelper.ADS_FAILED.NetworkNotReachable);
            return;
        }

        // If interstitial_delay were 30 and the last interstitial closed 20 seconds ago, 20 < 30
        // and the request is refused as Cooldown.
        if ((DateTime.Now - Time_Last_InsertAds).TotalSeconds < ADS_CD_INSERT)
        {
            RenveVanHelper.TrackADS(AdsManager.EAdsType.interstitial.ToString(),
              (int)AdsManager.EActionType.Fail, (int)m_InsertType, RenveVanHelper.ADS_FAILED.Cooldown);
            return;
        }
        if (WJUtils.IsInterstitialReady())
        {
            // This only asks for the ad. The Play tracking, the pause and the timestamp happen
            // later in OnInserAdsStart when WJUtils raises its start event.
            Common.ShowChartBoost(true, true,WJUtils.ChartboostLocation.LevelComplete);
        }
        else 
        {
            RenveVanHelper.TrackADS(AdsManager.EAdsType.interstitial.ToString(),
              (int)AdsManager.EActionType.Fail, (int)m_InsertType, RenveVanHelper.ADS_FAILED.NotReady);
        }
    }

    /// <summary>
    /// 奖励广告
    /// </summary>
    /// <param name="type">埋点记录</param>
    /// <param name="onRewardClose"></param>
    /// <returns></returns>
    public static bool ShowRewardAds(AdsManager.ERewardVideoType type,Action<bool> onRewardClose, Action onOpenMsg, Action onCloseMsg, bool isMaxUnlockID=true)
    {
        // isMaxUnlockID picks the highest unlocked level (the default) or the level being played;
        // the handlers below reuse this cached value.
        rewardVideoId = isMaxUnlockID? UserData.Single.maxUnlockLevel : UserData.Single.currLevel;
        RenveVanHelper.Level = rewardVideoId;
        m_RewardVideoType = type;
        RewardCloseHandle = onRewardClose;
        // Offline or not ready: onOpenMsg runs, a message box appears, a Fail is tracked and false
        // is returned; onRewardClose is not invoked on these paths.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            if (onOpenMsg != null)
                onOpenMsg();
            MessageBox.Create(Common.GetString("10013"));
            RenveVanHelper.TrackADS(AdsManager.EAdsType.rewardedVideo.ToString(),
                (int)AdsManager.EActionType.Fail, (int)m_RewardVideoType, RenveVanHelper.ADS_FAILED.NetworkNotReachable);
            return false;
        }
        if (WJUtils.IsGetFreeRewardVideoReady(false, string.Empty))
        {
            // True means playback was requested; the result arrives later through OnRewardAdsClose
            // and the stored callback.
            WJUtils.PlayGetFreeRewardVideo(type.ToString(), true);
            return true;
        }
        if (onOpenMsg != null)
            onOpenMsg();
        MessageBox.Create(Common.GetString("10014"));
        RenveVanHelper.TrackADS(AdsManager.EAdsType.rewardedVideo.ToString(),
            (int)AdsManager.EActionType.Fail, (int)m_RewardVideoType, RenveVanHelper.ADS_FAILED.NotReady);
        return false;
    }

    /// <summary>
    /// Any drag on the first touch resets Time.timeScale to Define.timeScale, including the zero
    /// set while an interstitial plays.
    /// </summary>
    private void Update()
    {
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Moved)
            {
                Time.timeScale = Define.timeScale;
            }
        }
    }

    // Inser
    private void OnInserAdsStart()
    {
        // Freezes the game while the interstitial is on screen; OnInserAdsClose sets the scale
        // back.
        Time.timeScale = 0;
        RenveVanHelper.Level = UserData.Single.maxUnlockLevel;                                   // 脚本必须在埋点前获取到数据 
        RenveVanHelper.TrackADS(AdsManager.EAdsType.interstitial.ToString(),
           (int)AdsManager.EActionType.Play, (int)m_InsertType, RenveVanHelper.ADS_FAILED.None);
        // The timestamp is taken at start and again at close, so after a normal close the cooldown
        // counts from the close.
        Time_Last_InsertAds = System.DateTime.Now;
        IsPlayingInterstitialVideo = true;
    }

    private void OnInserAdsClose()
    {
        Time.timeScale = Define.timeScale;
        RenveVanHelper.Level = UserData.Single.maxUnlockLevel;
        RenveVanHelper.TrackADS(AdsManager.EAdsType.interstitial.ToString(),
           (int)AdsManager.EActionType.Finish, (int)m_InsertType, RenveVanHelper.ADS_FAILED.None);
        DeltaDNAEventHelper.TrackInterstitialEvent(RenveVanHelper.Level, m_InsertType.ToString());
        // Counts interstitials that closed, not ones that were requested.
        UserData.Single.watchInter++;
        if (InsertCloseHandle != null)
            InsertCloseHandle();

        Time_Last_InsertAds = System.DateTime.Now;
        IsPlayingInterstitialVideo = false;
    }

    // 观看视频
    private void OnRewardAdsStart(string getFreeLockKey, int rewarded)
    {
        RenveVanHelper.Level = rewardVideoId;        // 视频可能回调方法与埋点换算坐标的数值取到不一致 
        RenveVanHelper.TrackADS(AdsManager.EAdsType.rewardedVideo.ToString(), 
            (int)AdsManager.EActionType.Play, (int)m_RewardVideoType, RenveVanHelper.ADS_FAILED.None);

        Dictionary<string, object> eventParams = new Dictionary<string, object>();
        eventParams.Add("level ID", rewardVideoId);
        eventParams.Add("Placement ID", (int)m_RewardVideoType);
        FacebookEventHelper.TrackEvent("rv_start", eventParams);

        // Real time is used because Time.time does not advance while timeScale is zero.
        rewardAdsStartTime = Time.realtimeSinceStartup;
        IsPlayingFreeRewardVideo = true;
    }
    float rewardAdsStartTime;
    private void OnRewardAdsClose(string getFreeLockKey, int rewarded)
    {
        // The time spent watching is measured in real seconds, e.g. start at 100.0 and close at
        // 130.5 passes 30.5 to UserData.
        UserData.Single.LevelTimeAdsHandle(Time.realtimeSinceStartup - rewardAdsStartTime);

        RenveVanHelper.Level = rewardVideoId;        // 视频可能回调方法与埋点换算坐标的数值取到不一致 
        // Success is decided by WJUtils.IsGetFreeUnlocked on the lock key, not by the rewarded
        // argument.
        bool success = WJUtils.IsGetFreeUnlocked(getFreeLockKey);
        if (success)
        {
            RenveVanHelper.TrackADS(AdsManager.EAdsType.rewardedVideo.ToString(),
                (int)AdsManager.EActionType.Finish, (int)m_RewardVideoType, RenveVanHelper.ADS_FAILED.None);
            UserData.Single.watchReward++;

            Dictionary<string, object> eventParams = new Dictionary<string, object>();
            eventParams.Add("level ID", rewardVideoId);
            eventParams.Add("Placement ID", (int)m_RewardVideoType);
            FacebookEventHelper.TrackEvent("rv_complete", eventParams);
        }
        else
        {
            RenveVanHelper.TrackADS(AdsManager.EAdsType.rewardedVideo.ToString(), 
                (int)AdsManager.EActionType.Fail, (int)m_RewardVideoType, RenveVanHelper.ADS_FAILED.UserCancel);
        }
        // The callback gets the success flag and is then cleared, so a later close with no new
        // ShowRewardAds does not call it again.
        if (RewardCloseHandle != null)
            RewardCloseHandle(success);
        RewardCloseHandle = null;
        IsPlayingFreeRewardVideo = false;
    }
    
    /// <summary>
    /// Action codes: 1 banner, 2 interstitial, 3 rewarded video, 4 cross promotion after the close
    /// button. Banner clicks always report placement 1.
    /// </summary>
    private void OnAdsClick(int action)
    {
        Debug.Log("Click Ad call back, action = " + action + "Level = " + RenveVanHelper.Level);
        if (action == 1)
        {
            UserData userData = UserData.Single;
            // During play the current level is reported; outside play the highest unlocked level
            // is reported.
            RenveVanHelper.Level = userData.isOnGame? userData.currLevel : userData.maxUnlockLevel;       // 脚本必须在埋点前获取到数据 
            RenveVanHelper.TrackADS(AdsManager.EAdsType.banner.ToString(), 
                (int)AdsManager.EActionType.Click, 1, RenveVanHelper.ADS_FAILED.None);
        }
        else if (action == 2) 
        {
            RenveVanHelper.Level = UserData.Single.maxUnlockLevel;       // 脚本必须在埋点前获取到数据 
            RenveVanHelper.TrackADS(AdsManager.EAdsType.interstitial.ToString(), 
                (int)AdsManager.EActionType.Click, (int)m_InsertType, RenveVanHelper.ADS_FAILED.None);
            UserData.Single.clickInter++;
        }
        else if (action == 3)
        {
            RenveVanHelper.Level = rewardVideoId;        // 视频可能回调方法与埋点换算坐标的数值取到不一致 
            RenveVanHelper.TrackADS(AdsManager.EAdsType.rewardedVideo.ToString(), 
                (int)AdsManager.EActionType.Click, (int)m_RewardVideoType, RenveVanHelper.ADS_FAILED.None);
            UserData.Single.clickReward++;

            Dictionary<string, object> eventParams = new Dictionary<string, object>();
            eventParams.Add("level ID", rewardVideoId);
            eventParams.Add("Placement ID", (int)m_RewardVideoType);
            FacebookEventHelper.TrackEvent("rv_click", eventParams);
        }
        else if (action == 4)
        {
            // 红叉关闭后发的交叉推广
            UserData.SendCrossAdsMT(UserData.CrossPos, 2);
        }
    }



}
