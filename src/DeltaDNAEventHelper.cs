/*
 * Sends gameplay, ad, economy and attribution analytics to DeltaDNA, but only on the APP_STORE and
 * GOOGLE_PLAY channels. Init creates a persistent helper object, and its Start configures and
 * starts the SDK. Each Track method builds a parameter dictionary and sends it through one of the
 * TrackEvent overloads. Those overloads drop the event when the channel is not enabled or Init has
 * not run. Attribution events also wait one frame in a coroutine on the helper object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DeltaDNA;

public class DeltaDNAEventHelper : MonoBehaviour
{
    /// <summary>
    /// Set by Init; TrackEvent and TrackAdjustAttributionEvent test it to decide whether anything
    /// is sent.
    /// </summary>
    private static DeltaDNAEventHelper Instance = null;

    public const string DDNA_FTUE_FLOW_EVENT = "ftue_flow";
    public const string DDNA_LEVEL_START_EVENT = "level_start";
    public const string DDNA_LEVEL_FAIL_EVENT = "level_fail";
    public const string DDNA_LEVEL_REPLAY_EVENT = "level_replay";
    public const string DDNA_LEVEL_COMPLETE_EVENT = "level_complete";
    public const string DDNA_ABTEST_COHORT_EVENT = "ab_cohort";
    public const string DDNA_REWARD_VIDEO_EVENT = "rewarded_video";
    public const string DDNA_INTERSTITIAL_EVENT = "interstitial_video";
    public const string DDNA_ADJUST_ATTRIBUTION_EVENT = "adjustAttribution";
    public const string DDNA_GAME_OPEN_BALANCE_EVENT = "game_open_balance";
    public const string DDNA_GAME_ECONOMY_EVENT = "game_economy";

    /// <summary>
    /// The channel name is read twice per call; any channel other than these two turns off every
    /// DeltaDNA call in this class.
    /// </summary>
    public static bool IsDDNAEnabled() {
        return WJUtils.GetChannelName() == "APP_STORE" || WJUtils.GetChannelName() == "GOOGLE_PLAY";
    }

    public static void Init()
    {
        // On other channels no object is created, so Instance stays null.
        if(!IsDDNAEnabled()) {
            return;
        }
        if (!Instance)
        {
            GameObject gameObj = new GameObject("__DELTADNA_EVENT_HELPER__");
            Instance = gameObj.AddComponent<DeltaDNAEventHelper>();
            DontDestroyOnLoad(Instance.gameObject);
        }
    }

    void Start()
    {
        if(!IsDDNAEnabled()) {
            return;
        }
        // Runs once, when the helper object first updates, so the SDK is configured and started
        // after Init and not inside it.
        DDNA.Instance.SetLoggingLevel(DeltaDNA.Logger.Level.ERROR);
        DDNA.Instance.ClientVersion = Application.version;
        DDNA.Instance.StartSDK();
    }

    public static void TrackLevelStartEvent(int level)
    {
        DeltaDNAEventHelper.TrackEvent(DDNA_LEVEL_START_EVENT, "level_id", level);
    }

    /// <summary>
    /// A non-positive move count, including the default -1, leaves player_moves out rather than
    /// sending it.
    /// </summary>
    public static void TrackLevelFailEvent(int level, int playerMoves = -1)
    {
        Dictionary<string, object> paramList = new Dictionary<string, object>();
        paramList.Add("level_id", level);
        if(playerMoves > 0) {
            paramList.Add("player_moves", playerMoves);
        }
        DeltaDNAEventHelper.TrackEvent(DDNA_LEVEL_FAIL_EVENT, paramList);
    }

    public static void TrackLevelReplayEvent(int level)
    {
        DeltaDNAEventHelper.TrackEvent(DDNA_LEVEL_REPLAY_EVENT, "level_id", level);
    }

    /// <summary>
    /// Each optional value is sent only when greater than zero. For example,
    /// TrackLevelCompleteEvent(5, 120) sends level_id=5 and completion_duration=120 and leaves out
    /// player_moves and earned_stars.
    /// </summary>
    public static void TrackLevelCompleteEvent(int level, int duration = -1, int playerMoves = -1, int stars = -1)
    {
        Dictionary<string, object> paramList = new Dictionary<string, object>();
        paramList.Add("level_id", level);
        if(duration > 0) {
            paramList.Add("completion_duration", duration);
        }
        if(playerMoves > 0) {
            paramList.Add("player_moves", playerMoves);
        }
        if(stars > 0) {
            paramList.Add("earned_stars", stars);
        }
        DeltaDNAEventHelper.TrackEvent(DDNA_LEVEL_COMPLETE_EVENT, paramList);
    }

    public static void TrackABTestCohortEvent(string experimentGroup)
    {
        DeltaDNAEventHelper.TrackEvent(DDNA_ABTEST_COHORT_EVENT, "ab_experiment_name", experimentGroup);
    }

    /// <summary>
    /// is_ad_view_fail is always sent as false, here and in TrackRewardedVideoEvent.
    /// </summary>
    public static void TrackInterstitialEvent(int level, string reason)
    {
        Dictionary<string, object> paramList = new Dictionary<string, object>();
        paramList.Add("level_id", level);
        paramList.Add("is_ad_view_fail", false);
        paramList.Add("video_reason", reason);
        DeltaDNAEventHelper.TrackEvent(DDNA_INTERSTITIAL_EVENT, paramList);
    }

    public static void TrackRewardedVideoEvent(int level, string reason, string rewardName, int rewardCount)
    {
        Dictionary<string, object> paramList = new Dictionary<string, object>();
        paramList.Add("level_id", level);
        paramList.Add("is_ad_view_fail", false);
        paramList.Add("video_reason", reason);
        paramList.Add("resource_name", rewardName);
        paramList.Add("resource_quantity", rewardCount);
        DeltaDNAEventHelper.TrackEvent(DDNA_REWARD_VIDEO_EVENT, paramList);
    }

    public static void TrackAdjustAttributionEvent(string network, string adGroup, string campaign, string creative, string trackerName, string trackerToken)
    {
        // Checked here as well as in TrackEvent because the coroutine below needs Instance to run.
        if(!IsDDNAEnabled() || Instance == null) {
            return;
        }
        Dictionary<string, object> paramList = new Dictionary<string, object>();
        // The network is sent under two keys, acquisitionChannel and adjAttrNetwork. Empty strings
        // in the other fields are left out, which is why the Adjust side passes empty strings in
        // place of nulls.
        paramList.Add("acquisitionChannel", network);
        paramList.Add("adjAttrNetwork", network);
        if(adGroup.Length > 0) {
            paramList.Add("adjAttrAdgroup", adGroup);
        }
        if(campaign.Length > 0) {
            paramList.Add("adjAttrCampaign", campaign);
        }
        if(creative.Length > 0) {
            paramList.Add("adjAttrCreative", creative);
        }
        if(trackerName.Length > 0) {
            paramList.Add("adjAttrTrackerName", trackerName);
        }
        if(trackerToken.Length > 0) {
            paramList.Add("adjAttrTrackerToken", trackerToken);
        }
        // Recording is deferred through a coroutine on the persistent helper.
        Instance.StartCoroutine(Instance.TrackAjustEventCoroutine(paramList));
    }

    IEnumerator TrackAjustEventCoroutine(Dictionary<string, object> paramList)
    {
        // Waits one frame before recording; TrackEvent checks the enabled state and Instance again
        // after the wait.
        yield return null;
        DeltaDNAEventHelper.TrackEvent(DDNA_ADJUST_ATTRIBUTION_EVENT, paramList);

    }

    public static void TrackGameOpenBalanceEvent(int level, string balance)
    {
        Dictionary<string, object> paramList = new Dictionary<string, object>();
        paramList.Add("level_id", level);
        paramList.Add("balance_sc", balance);
        DeltaDNAEventHelper.TrackEvent(DDNA_GAME_OPEN_BALANCE_EVENT, paramList);
    }

    /// <summary>
    /// source_type becomes "earned" or "consumed" from the flag; source_context is sent only when
    /// non-empty.
    /// </summary>
    public static void TrackGameEconomyEvent(int level, string balance, string resName, int resCount, bool earned, string sourceContext = "")
    {
        Dictionary<string, object> paramList = new Dictionary<string, object>();
        paramList.Add("level_id", level);
        paramList.Add("balance_sc", balance);
        paramList.Add("resource_name", resName);
        paramList.Add("resource_quantity", resCount);
        paramList.Add("source_type", earned ? "earned" : "consumed");
        if(sourceContext.Length > 0) {
            paramList.Add("source_context", sourceContext);
        }
        DeltaDNAEventHelper.TrackEvent(DDNA_GAME_ECONOMY_EVENT, paramList);
    }

    public static void TrackEvent(string eventName)
    {
        if(!IsDDNAEnabled() || Instance == null) {
            return;
        }
        GameEvent myEvent = new GameEvent(eventName);
        DDNA.Instance.RecordEvent(myEvent);
    }

    public static void TrackEvent(string eventName, string paramName, object paramValue)
    {
        if(!IsDDNAEnabled() || Instance == null) {
            return;
        }
        // AddParam returns the event, so the single parameter is chained onto the new event.
        GameEvent myEvent = new GameEvent(eventName).AddParam(paramName, paramValue);
        DDNA.Instance.RecordEvent(myEvent);
    }

    public static void TrackEvent(string eventName, Dictionary<string, object> paramList)
    {
        if(!IsDDNAEnabled() || Instance == null) {
            return;
        }
        GameEvent myEvent = new GameEvent(eventName);
        // Each entry is added in the dictionary's enumeration order, with the event reassigned
        // from AddParam's return value; an empty dictionary records an event with no parameters.
        foreach (KeyValuePair<string, object> entry in paramList)
        {
            myEvent = myEvent.AddParam(entry.Key, entry.Value);
        }
        DDNA.Instance.RecordEvent(myEvent);
    }
}
