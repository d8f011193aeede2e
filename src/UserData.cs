/*
 * Keeps the player's saved state in a lazily built singleton and reports game analytics. Most
 * values are properties that read or write PlayerPrefs on every access. Dress-up ownership is the
 * exception: it lives in a PlayerDressInfo object held in memory and is written back as one JSON
 * string only when SaveDressInfo runs. The level start, choice and end methods update per-level
 * counters, measure play time and send events through SendMtTaver. The purchase and restore
 * methods each install an IapManager callback before starting the platform call. The start type of
 * a game arrives by message into a static field and is read by the next SendGameStartMt.
 */
using LitJson;
using MiniFramework;
using System;
using System.Collections.Generic;
using UnityEngine;

public class UserData
{
    public static bool isSHowGdprTip = false;
    /// <summary>
    /// When true, SeneGameEndMt neither records a first pass nor raises maxUnlockLevel.
    /// </summary>
    public static bool isBranchMap;
    public static BranchTemplate currBranchTemplete;
    private static UserData _instanse;

    /// <summary>
    /// Filled from Constant when the singleton is built and compared with the stored LEVEL_MAX_CNT.
    /// </summary>
    public int maxLevelCnt = 0;
    /// <summary>
    /// Held in memory only, so it restarts at 0 each run; SendGameStartMt increments it.
    /// </summary>
    public int currGameCnt = 0;

    /// <summary>
    /// The choice step within the current level: SendGameStartMt sets it and SendChooseEndMT
    /// advances it.
    /// </summary>
    private int chooseId;

    /// <summary>
    /// Start timestamp of the running level. Pause and ad time are added to it, so the duration
    /// measured at the end leaves them out.
    /// </summary>
    private double _startGameSeconds;
    /// <summary>
    /// True from SendGameStartMt until SeneGameEndMt; outside that span, pause and ad time are not
    /// added.
    /// </summary>
    private bool _isOnGame = false;



    public enum CoinChange
    {
        None,
        DressSkin,
        DressFurniture,
        CoinRelive,
        CoinReward,
        GameSuccess,
        CoinDouble
    }

    /// <summary>
    /// Each member becomes a PlayerPrefs key through ToString, so renaming a member changes the key
    /// and loses the value stored under the old name.
    /// </summary>
    public enum KEY
    {
        SKIN_CNT,
        USED_SKIN,
        USED_SHOE,
        USED_HAIR,
        Gold,
        IS_SHAKE,
        MAX_UNLOCK_LEVEL,
        SIGN_YEAR,
        SIGN_MONTH,
        SIGN_DAY,
        SIGN_INDEX,
        NO_ADS,
        WATCH_INTER,
        WATCH_REWARD,
        CLICK_INTER,
        CLICK_REWARD,
        UNPASS_LEVEL_CHOOSE_ID,
        GUIDE_ACTIE
    }

    public enum DownloadType
    {
        start,
        success,
        failed,
    }

    public enum DressType
    {
        cloth,
        hair,
        shoes,
        curtain,
        wall,
        ground,
        sofa,
        light,
        table,
        carpet
    }

    /// <summary>
    /// Numbering starts at 1, and the int value is sent as a field of the levelStart event.
    /// </summary>
    public enum GameStartType
    {
        HOME_START = 1,
        SUCCESS_CONTINUE,
        FAILED_GOLD_RELIVE,
        FAILED_VEDIO_RELIVE,
        SUCCESS_RESET,
        LEVEL_SELECT,
        SKIP_LEVEL,
        FIRST_HOME_START
    }

    public enum GameEndType
    {
        FAIL,
        SUCCESS,
        SKIP_LEVEL
    }

    public enum IapAction
    {
        START,
        SUCCESS,
        FAIL
    }

    public enum IapType
    {
        None,
        NoAds,
        Coin
    }

    public enum LevelType
    {
        CURR_LEVEL,
        MAX_UNLOCK_LEVEL
    }

    public enum NetConnect
    {
        not_connect,
        load_failed,
    }

    public enum RewardType
    {
        Coins,
        Skin,
        Furniture,
        ThirdOption,
        Revive
    }

    public enum SkinSource
    {
        SETTLEMENT = 1,
        DRESSUP = 2,

    }

    public enum NewOutfif
    {
        Show,
        Reward,
        RewardSuccess,
        NoThanks
    }

    public enum getCoinType
    {
        GAME_SUCCESS,
        HOME_REWARD,
        COIN_NOTENOUGH,
        RREE_REWARD,
        COINS_AWARD,
        DOUBLE_COIN
    }

    public enum useCoinType
    {
        GAME,
        BUY_SKIN
    }

    public enum DailyReward
    {
        SHOW_VIEW,
        AWARD,
        CLICK_DOUBLE_AWARD,
        GET_DOUBLE_AWARD,
        CLICK_NEXT_AWARD,
        GET_NEXT_AWARD,
        NO_THANKS
    }

    /// <summary>
    /// In-memory flags for parts newly unlocked, keyed by "hair", "shoe", "role" or an item's
    /// ContainsParts. AddToShow sets them and they are not persisted.
    /// </summary>
    public Dictionary<string, int> unLockDress = new Dictionary<string, int>();

    /// <summary>
    /// First access on a fresh install (no "IsFirst" key) seeds gold, skin 1, level 1001, shake on
    /// and item 1 of every dress type. When the configured level count has grown, currLevel is sent
    /// back to maxUnlockLevel. Example: stored 50, now 60 gives currLevel = maxUnlockLevel and
    /// stores 60; stored 60, now 50 changes nothing.
    /// </summary>
    public static UserData Single
    {
        get
        {
            if (_instanse == null)
            {
                _instanse = new UserData();
                if (PlayerPrefs.GetString("IsFirst") == string.Empty)
                {

                    // Must be assigned before InitDressAndDecoration, which writes into it.
                    _instanse.DressInfo = new PlayerDressInfo();

                    _instanse.gold = Define.Player_init_gold;
                    _instanse.usedSkin = 1;
                    _instanse.UnLock(1);
                    _instanse.maxUnlockLevel = 1001;
                    _instanse.currLevel = 1001;
                    _instanse.isShake = true;
                    _instanse.InitDressAndDecoration();

                    PlayerPrefs.SetString("IsFirst", "1");
                }

                _instanse.maxLevelCnt = Constant.Get().MaxLevelCnt;

                int levelNumOld = PlayerPrefs.GetInt("LEVEL_MAX_CNT", 0);
                // True when no count has been stored yet, or the stored count is below the current
                // one.
                if ((levelNumOld != 0 && levelNumOld < _instanse.maxLevelCnt) || levelNumOld == 0)
                {
                    // Single re-enters this getter, but _instanse is already assigned, so it
                    // returns the object being built.
                    Single.currLevel = Single.maxUnlockLevel;
                    PlayerPrefs.SetInt("LEVEL_MAX_CNT", _instanse.maxLevelCnt);
                }

                // This runs each time a new instance is built, including after Reset.
                MsgHandle.Instance.Add<GameStartType>(Define.Msg.GAME_START_MT_TAG, GameStartTag);
                // On a first run this reads back the JSON that InitDressAndDecoration just saved.
                _instanse.LoadDressInfo();
            }
            return _instanse;
        }
    }

    /// <summary>
    /// DeleteAll clears every PlayerPrefs key, not only those of this class. The next Single access
    /// then rebuilds the state as a fresh install.
    /// </summary>
    public void Reset()
    {
        PlayerPrefs.DeleteAll();
        _instanse = null;
    }

    /// <summary>
    /// Set by GameStartTag and read by SendGameStartMt. Until a message arrives it holds 0, which
    /// no member names.
    /// </summary>
    static GameStartType currType;

    public void InitDressAndDecoration()
    {
        // i runs 0 to 9, which covers all ten DressType members. Item 1 of each is marked bought
        // and equipped, then saved.
        for (int i = 0; i <= 9; i++)
        {
            DressInfo.AddBoughtDress((DressType)i, 1);
            DressInfo.AddEquipDress((DressType)i, 1);
        }
        SaveDressInfo();
    }

    public void SaveDressInfo()
    {
        // The whole object is serialized with LitJson and stored through the DressInfoJson setter.
        var strJson = JsonMapper.ToJson(DressInfo);
        DressInfoJson = strJson;
    }
    private void LoadDressInfo()
    {
        // GetString returns an empty string for a missing key, so absent data is rebuilt from
        // defaults.
        if (DressInfoJson == string.Empty)
        {
            DressInfo = new PlayerDressInfo();
            InitDressAndDecoration();
        }
        else
        {
            DressInfo = JsonMapper.ToObject<PlayerDressInfo>(DressInfoJson);
        }
    }
    private PlayerDressInfo DressInfo;

    /// <summary>
    /// No cache: each read and write goes straight to PlayerPrefs.
    /// </summary>
    string DressInfoJson
    {
        get { return PlayerPrefs.GetString("DressInfoJson"); }
        set { PlayerPrefs.SetString("DressInfoJson", value); }
    }

    public void AddToShow(ItemTemplate it)
    {
        // DressType 1 items map to three slots: "hair", the "shoel,shoer" pair as "shoe", and
        // anything else as "role". Other types use ContainsParts directly.
        if (it.DressType == 1)
        {
            if (it.ContainsParts == "hair") unLockDress["hair"] = 1;
            else if (it.ContainsParts == "shoel,shoer") unLockDress["shoe"] = 1;
            else unLockDress["role"] = 1;
        }
        else
        {
            unLockDress[it.ContainsParts] = 1;
        }
    }

    /// <summary>
    /// Flags the item for display, buys and equips it, then saves, so the change persists at once.
    /// </summary>
    public void UnLock(ItemTemplate it)
    {
        AddToShow(it);
        DressInfo.AddBoughtDress(it.key);
        DressInfo.AddEquipDress(it.key);
        SaveDressInfo();
    }

    /// <summary>
    /// The wrappers below only change the in-memory object; the caller must run SaveDressInfo to
    /// persist.
    /// </summary>
    public void AddBoughtDress(string configName)
    {
        DressInfo.AddBoughtDress(configName);
    }
    public void AddBoughtDress(DressType type, int index)
    {
        DressInfo.AddBoughtDress(type, index);
    }

    public void AddEquipDress(string configName)
    {
        DressInfo.AddEquipDress(configName);
    }
    public void AddEquipDress(DressType type, int index)
    {
        DressInfo.AddEquipDress(type, index);
    }

    public bool CheckIsOwn(string name)
    {
        return DressInfo.CheckIsOwn(name);
    }

    public int GetEquipDressIndex(DressType type)
    {
        return DressInfo.GetEquipIndex(type);
    }
    public string GetEquipConfigName(DressType type)
    {
        return DressInfo.GetEquipConfigName(type);
    }
    public int GetEquipDressIndex(string typeName)
    {
        return DressInfo.GetEquipIndex(typeName);
    }

    public Dictionary<string, int> GetEquipDressDic()
    {
        return DressInfo.GetEquipDressDic();
    }


    /// <summary>
    /// Returns false once maxUnlockLevel passes Define.boxMaxLevel. Otherwise it returns true when
    /// any entry with id "1".."count" holds an item the player does not own.
    /// Define.giftUnlock_sequence picks the reward table.
    /// </summary>
    public bool CheckActiveItem()
    {
        if (Define.giftUnlock_sequence == 0)
        {
            if (maxUnlockLevel >= Define.boxMaxLevel + 1)
                return false;
            var count = RewardsTemplate.Lis().Count;
            RewardsTemplate temp = null;
            for (int i = 1; i <= count; i++)
            {
                temp = RewardsTemplate.Tem(i.ToString());
                if (!CheckIsOwn(temp.itemId))
                {
                    return true;
                }
            }
            return false;
        }
        else
        {
            if (maxUnlockLevel >= Define.boxMaxLevel + 1)
                return false;
            var count = RewardsTemplate1134.Lis().Count;
            RewardsTemplate1134 temp = null;
            for (int i = 1; i <= count; i++)
            {
                temp = RewardsTemplate1134.Tem(i.ToString());
                if (!CheckIsOwn(temp.itemId))
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Round-robin search that starts after the stored "skinIndex" and wraps from count to 1,
    /// testing each entry once. Example: count 5 and stored 4 tests 5, 1, 2, 3, 4. It stores the
    /// index it finds and returns null when every item is owned. Unlike CheckActiveItem, it does
    /// not check the level.
    /// </summary>
    public ItemTemplate GetActiveItem()
    {
        if (Define.giftUnlock_sequence == 0)
        {
            var count = RewardsTemplate.Lis().Count;
            RewardsTemplate temp = null;
            // The "skinIndex" key is shared with activeUseSkin.
            var skinIndex = PlayerPrefs.GetInt("skinIndex", 0);
            for (int i = 1; i <= count; i++)
            {
                skinIndex++;
                if (skinIndex > count)
                {
                    skinIndex = 1;
                }
                temp = RewardsTemplate.Tem(skinIndex.ToString());
                if (!CheckIsOwn(temp.itemId))
                {
                    PlayerPrefs.SetInt("skinIndex", skinIndex);
                    return ItemTemplate.Tem(temp.itemId);
                }
            }
            return null;
        }
        else
        {
            var count = RewardsTemplate1134.Lis().Count;
            RewardsTemplate1134 temp = null;
            var skinIndex = PlayerPrefs.GetInt("skinIndex", 0);
            for (int i = 1; i <= count; i++)
            {
                skinIndex++;
                if (skinIndex > count)
                {
                    skinIndex = 1;
                }
                temp = RewardsTemplate1134.Tem(skinIndex.ToString());
                if (!CheckIsOwn(temp.itemId))
                {
                    PlayerPrefs.SetInt("skinIndex", skinIndex);
                    return ItemTemplate.Tem(temp.itemId);
                }
            }
            return null;
        }
    }
    /// <summary>
    /// Begin plus the passed count, capped at end. Example: begin 2001, end 2005: pass 2 gives
    /// 2003, pass 7 gives 2005.
    /// </summary>
    public int GetBranchCurrLevel(BranchTemplate bt)
    {
        var pass = PlayerPrefs.GetInt("Brach_pass_" + bt.begin, 0);
        return bt.begin + pass > bt.end ? bt.end : (bt.begin + pass);
    }
    /// <summary>
    /// Levels are unlocked while their offset from begin is below the stored count. Example: begin
    /// 2001, unlock 3 opens 2001 to 2003.
    /// </summary>
    public bool CheckBranchLevelUnlokck(BranchTemplate bt, int currLevel)
    {
        var unlock = PlayerPrefs.GetInt("Brach_unlock_" + bt.begin, 0);
        return currLevel - bt.begin < unlock;
    }
    /// <summary>
    /// Stores offset plus one and overwrites the old value, so an earlier level lowers the count.
    /// </summary>
    public void UnlockBranch(BranchTemplate bt, int currLevel)
    {
        PlayerPrefs.SetInt("Brach_unlock_" + bt.begin, currLevel - bt.begin + 1);
    }
    public void PassBranch(BranchTemplate bt, int currLevel)
    {
        PlayerPrefs.SetInt("Brach_pass_" + bt.begin, currLevel - bt.begin + 1);
    }
    /// <summary>
    /// Fraction of the branch passed. Example: pass 2 over 2001 to 2005 (five levels) gives 0.4.
    /// </summary>
    public float GetBranchProcess(BranchTemplate bt)
    {
        var pass = PlayerPrefs.GetInt("Brach_pass_" + bt.begin, 0);
        return pass * 1f / (bt.end - bt.begin + 1);
    }
    public void ResetBranch(BranchTemplate bt)
    {
        // Type 1 clears both unlock and pass progress; other types clear only pass progress and
        // keep the unlocks.
        if (bt.type == 1)
        {
            PlayerPrefs.DeleteKey("Brach_unlock_" + bt.begin);
            PlayerPrefs.DeleteKey("Brach_pass_" + bt.begin);
        }
        else
        {
            PlayerPrefs.DeleteKey("Brach_pass_" + bt.begin);
        }
    }


    public bool CheckThirdOption(int level, int chooseId)
    {
        // One flag per level and choose id pair; 1 means unlocked.
        return PlayerPrefs.GetInt("L_TO_" + level + "_" + chooseId, 0) == 1;
    }

    public void UnLockThirdOption(int level, int chooseId)
    {
        PlayerPrefs.SetInt("L_TO_" + level + "_" + chooseId, 1);
    }



    public int usedSkin
    {
        get
        {
            // Returns 0 when the key was never written.
            return PlayerPrefs.GetInt(KEY.USED_SKIN.ToString());
        }
        set
        {
            PlayerPrefs.SetInt(KEY.USED_SKIN.ToString(), value);
        }
    }


    public bool CheckSkin(int key)
    {
        // Any non-empty string counts as unlocked.
        return PlayerPrefs.GetString("skin" + key) != string.Empty;
    }

    public void UnLock(int key)
    {
        PlayerPrefs.SetString("skin" + key, "1");
        // The count rises on every call, including calls that repeat a key.
        var cnt = PlayerPrefs.GetInt(KEY.SKIN_CNT.ToString());
        cnt++;
        PlayerPrefs.SetInt(KEY.SKIN_CNT.ToString(), cnt);
    }


    /// <summary>
    /// Returns 0 past Define.boxMaxLevel. Otherwise it cycles through skins 2 to 6 from the stored
    /// index and returns the first one not unlocked, storing it. Five tries cover all five skins.
    /// Example: stored 6 tests 2, 3, 4, 5, 6; the default 1 starts at 2. Returns 0 when all five
    /// are unlocked.
    /// </summary>
    public int activeUseSkin
    {
        get
        {
            if (currLevel > Define.boxMaxLevel)
            {
                return 0;
            }
            var skinIndex = PlayerPrefs.GetInt("skinIndex", 1);
            for (int i = 1; i <= 5; i++)
            {
                skinIndex++;
                if (skinIndex > 6)
                {
                    skinIndex = 2;
                }
                if (!CheckSkin(skinIndex))
                {
                    PlayerPrefs.SetInt("skinIndex", skinIndex);
                    return skinIndex;
                }
            }
            return 0;
        }
    }

    public bool GuideActive
    {
        get
        {
            // Stored inverted: 0 means active, so a missing key reads as active.
            return PlayerPrefs.GetInt(KEY.GUIDE_ACTIE.ToString()) == 0;
        }
        set
        {
            PlayerPrefs.SetInt(KEY.GUIDE_ACTIE.ToString(), value ? 0 : 1);
        }
    }

    public int ChooseId { get => chooseId; set { chooseId = value; } }

    public bool isOnGame { get => _isOnGame; }

    /// <summary>
    /// Returns SIGN_INDEX once maxUnlockLevel passes 1004, provided the player never signed (year
    /// 0, so index 0) or today is later than the stored date. Otherwise it returns -1. The date
    /// comparison runs year, then month, then day, all on local time.
    /// </summary>
    public int signinAward
    {
        get
        {

            if (maxUnlockLevel > 1004)
            {
                bool isUnlock = false;
                var year = PlayerPrefs.GetInt(KEY.SIGN_YEAR.ToString());
                var month = PlayerPrefs.GetInt(KEY.SIGN_MONTH.ToString());
                var day = PlayerPrefs.GetInt(KEY.SIGN_DAY.ToString());

                var currDay = DateTime.Now.Day;
                var currMonth = DateTime.Now.Month;
                var currYear = DateTime.Now.Year;
                int index = 0;
                if (year == 0)
                {
                    isUnlock = true;
                }
                else
                {
                    index = PlayerPrefs.GetInt(KEY.SIGN_INDEX.ToString());
                    if (currYear > year
                        || (currYear == year && currMonth > month)
                        || (currYear == year && currMonth == month && currDay > day))
                    {
                        isUnlock = true;
                    }
                }
                if (isUnlock)
                {
                    return index;
                }
            }
            return -1;
        }
    }



    /// <summary>
    /// The index cycles 0 to 6 and wraps after the seventh claim. Storing today's date makes
    /// signinAward return -1 until the next day.
    /// </summary>
    public void AwardSignin()
    {
        int index = PlayerPrefs.GetInt(KEY.SIGN_INDEX.ToString());
        index++;
        if (index == 7)
        {
            index = 0;
        }
        int day = DateTime.Now.Day;
        int month = DateTime.Now.Month;
        int year = DateTime.Now.Year;

        PlayerPrefs.SetInt(KEY.SIGN_YEAR.ToString(), year);
        PlayerPrefs.SetInt(KEY.SIGN_MONTH.ToString(), month);
        PlayerPrefs.SetInt(KEY.SIGN_DAY.ToString(), day);

        PlayerPrefs.SetInt(KEY.SIGN_INDEX.ToString(), index);
    }

    public int watchInter
    {
        get { return PlayerPrefs.GetInt(KEY.WATCH_INTER.ToString()); }
        // Each store fires an event only when the new value appears in
        // Define.watch_inter_or_reward. Example: with 5 listed, setting 5 sends "watch_inter_5",
        // and setting 5 again sends it again.
        set
        {
            PlayerPrefs.SetInt(KEY.WATCH_INTER.ToString(), value);
            if (Array.IndexOf(Define.watch_inter_or_reward, value) >= 0)
            {
                EventTrackingHelper.TrackEvent("watch_inter_" + value);
            }
        }
    }

    public int watchReward
    {
        get { return PlayerPrefs.GetInt(KEY.WATCH_REWARD.ToString()); }
        set
        {
            PlayerPrefs.SetInt(KEY.WATCH_REWARD.ToString(), value);
            if (Array.IndexOf(Define.watch_inter_or_reward, value) >= 0)
            {
                EventTrackingHelper.TrackEvent("watch_rewarded_" + value);
            }
        }
    }

    public int clickInter
    {
        get { return PlayerPrefs.GetInt(KEY.CLICK_INTER.ToString()); }
        set
        {
            PlayerPrefs.SetInt(KEY.CLICK_INTER.ToString(), value);
            if (Array.IndexOf(Define.click_inter_or_reward, value) >= 0)
            {
                EventTrackingHelper.TrackEvent("click_inter_" + value);
            }
        }
    }

    public int clickReward
    {
        get { return PlayerPrefs.GetInt(KEY.CLICK_REWARD.ToString()); }
        set
        {
            PlayerPrefs.SetInt(KEY.CLICK_REWARD.ToString(), value);
            if (Array.IndexOf(Define.click_inter_or_reward, value) >= 0)
            {
                EventTrackingHelper.TrackEvent("click_rewarded_" + value);
            }
        }
    }

    /// <summary>
    /// Stored exactly as given; this property applies no bounds.
    /// </summary>
    public int gold { get { return PlayerPrefs.GetInt(KEY.Gold.ToString()); }
        set
        {
            PlayerPrefs.SetInt(KEY.Gold.ToString(), value);

        }
    }


    public bool isShake { get { return PlayerPrefs.GetInt(KEY.IS_SHAKE.ToString()) == 1; } set { PlayerPrefs.SetInt(KEY.IS_SHAKE.ToString(), value ? 1 : 0); } }


    /// <summary>
    /// Levels below maxUnlockLevel always count as passed. Otherwise the pair is compared with the
    /// stored "level_choose" marker (default "1001_0"). Example with marker "1003_2": (1003,2) is
    /// true, while (1003,3) and (1004,0) are false.
    /// </summary>
    public bool CheckChooseIDIsPass(int level,int choose)
    {
        if(level < maxUnlockLevel)
        {
            return true;
        }
        string v = PlayerPrefs.GetString(KEY.UNPASS_LEVEL_CHOOSE_ID.ToString(), "1001_0");
        var subV = v.Split('_');
        if (level > int.Parse(subV[0]) || (level == int.Parse(subV[0]) && choose > int.Parse(subV[1])))
        {
            return false;
        }
        return true;
    }

    public bool isNoADS { get { return PlayerPrefs.GetInt(KEY.NO_ADS.ToString()) == 1; } set { PlayerPrefs.SetInt(KEY.NO_ADS.ToString(), value ? 1 : 0); } }

    /// <summary>
    /// True only while ads are not removed and the player is past Define.level_adstart.
    /// </summary>
    public bool isCheckIns { get { return !Single.isNoADS && maxUnlockLevel > Define.level_adstart; } }

    /// <summary>
    /// A first pass stores the start count at that moment, so the two counters are equal until the
    /// level is started again. Example: start gives 1/0, false; pass gives 1/1, true; next start
    /// gives 2/1, false. A level never started gives 0/0, true.
    /// </summary>
    public bool IsFirstPass(int levelId)
    {
        Debug.Log(PlayerPrefs.GetInt("MT_LevelCnt" + levelId, 0));
        Debug.Log(PlayerPrefs.GetInt("MT_LevelPass" + levelId, 0));
        return PlayerPrefs.GetInt("MT_LevelCnt" + levelId, 0) == PlayerPrefs.GetInt("MT_LevelPass" + levelId, 0);
    }

    /// <summary>
    /// Defaults to 0. Level ids start at 1001, and the shown level is the id minus 1000.
    /// </summary>
    public int maxUnlockLevel { get { return PlayerPrefs.GetInt(KEY.MAX_UNLOCK_LEVEL.ToString(), 0); }
        set {
            PlayerPrefs.SetInt(KEY.MAX_UNLOCK_LEVEL.ToString(), value);
        }
    }

    public int currLevel
    {
        get { return PlayerPrefs.GetInt("currlevelId"); }
        set { PlayerPrefs.SetInt("currlevelId", value); }
    }




    private static void GameStartTag(GameStartType type)
    {
        currType = type;
    }

    /// <summary>
    /// Marks the level as running, sets chooseId, raises the stored start count and both session
    /// counters, and stamps the start time. The dress field is "hair;cloth;shoes" config names.
    /// </summary>
    public void SendGameStartMt(int step)
    {
        _isOnGame = true;
        chooseId = step;
        var level = currLevel;
        var levelCnt = PlayerPrefs.GetInt("MT_LevelCnt" + level, 0);
        levelCnt++;
        PlayerPrefs.SetInt("MT_LevelCnt" + level, levelCnt);
        currGameCnt++;
        afterBackgroundGameCnt++;
        _startGameSeconds = Utils.GetCurrTimeStamp();
        var dress = string.Format("{0};{1};{2}", GetEquipConfigName(DressType.hair), GetEquipConfigName(DressType.cloth), GetEquipConfigName(DressType.shoes));
        SendMtTaver("levelStart", LevelType.CURR_LEVEL, (int)currType, step, dress);
        DeltaDNAEventHelper.TrackLevelStartEvent(level);
    }

    /// <summary>
    /// A first pass outside a branch map stores the current start count as the pass record. It also
    /// sends an achievement event when the shown level appears in Define.levelAchieveds.
    /// </summary>
    public void SeneGameEndMt(GameEndType endType, bool isPass, bool isSpeed, float speedTime)
    {
        _isOnGame = false;
        var level = currLevel;
        if (isPass)
        {
            EventTrackingHelper.TrackLevelAchievedEvent(level);
        }
        var levelCnt = PlayerPrefs.GetInt("MT_LevelCnt" + level, 0);
        var pass = PlayerPrefs.GetInt("MT_LevelPass" + level, 0);
        if (isPass && !isBranchMap && pass == 0)
        {
            pass = levelCnt;
            PlayerPrefs.SetInt("MT_LevelPass" + level, pass);
            int showLevel = level - 1000;
            if (Array.IndexOf(Define.levelAchieveds, showLevel) >= 0)
            {
                EventTrackingHelper.TrackEvent("level_achieved_" + showLevel);
            }
        }
        // Only ever raises the unlock level: replaying an older level leaves it unchanged.
        if (isPass && !isBranchMap && level + 1 > maxUnlockLevel) maxUnlockLevel = level + 1;
        // The duration is measured from the adjusted start time, so pauses and ads do not count.
        SendMtTaver("levelEnd", LevelType.CURR_LEVEL, Utils.GetCurrTimeStamp() - _startGameSeconds, (int)endType, isSpeed ? 1 : 0, speedTime);
        if (isPass)
            DeltaDNAEventHelper.TrackLevelCompleteEvent(level, (int)(Utils.GetCurrTimeStamp() - _startGameSeconds), chooseId, -1);
        else
            DeltaDNAEventHelper.TrackLevelFailEvent(level, -1);
    }

    public void SendChooseStartMT()
    {
        SendMtTaver("chooseStart", LevelType.CURR_LEVEL, chooseId);
    }

    public void SendGetSkin(string name, int getType, SkinSource source)
    {
        SendMtTaver("getSkin", LevelType.MAX_UNLOCK_LEVEL, name, getType,  (int)source);
    }
    public void SendGetFurniture(string name, int getType, SkinSource source)
    {
        SendMtTaver("getFurniture", LevelType.MAX_UNLOCK_LEVEL, name, getType, (int)source);
    }
    public void SendSaveFurniture(string name)
    {
        SendMtTaver("saveFurniture", LevelType.MAX_UNLOCK_LEVEL, name);
    }
    public void SendDownloadMt(string level, DownloadType type)
    {
        SendMtTaver("levelDownload", LevelType.MAX_UNLOCK_LEVEL, level, (int)type);
    }
    public void SendNetConnectMt(NetConnect type)
    {
        SendMtTaver("networkConnect", LevelType.MAX_UNLOCK_LEVEL, (int)type);
    }

    /// <summary>
    /// The event carries the old chooseId, and the increment follows it. When the new pair lies
    /// beyond the stored marker, the marker moves up to it.
    /// </summary>
    public void SendChooseEndMT(int itemId, bool isPass)
    {
        SendMtTaver("chooseEnd", LevelType.CURR_LEVEL, chooseId, itemId, isPass ? 1 : 0);
        chooseId++;
        if (!CheckChooseIDIsPass(currLevel, chooseId))
        {
            PlayerPrefs.SetString(KEY.UNPASS_LEVEL_CHOOSE_ID.ToString(), string.Format("{0}_{1}", currLevel, chooseId));
        }
    }


    public void SendDailyReward(DailyReward action)
    {
        SendMtTaver("dailyReward", LevelType.MAX_UNLOCK_LEVEL, (int)action);
    }

    public void SendIapMT(IapAction action, IapType type, string failReason, int from)
    {
        SendMtTaver("iap", LevelType.MAX_UNLOCK_LEVEL, (int)action, (int)type, failReason, from);
    }
    public void SendPayMT(int from,string key,string price)
    {
        SendMtTaver("pay", LevelType.MAX_UNLOCK_LEVEL,from, key, price);
    }

    public void SendNewOutfifMT(NewOutfif action)
    {
        SendMtTaver("newOutfif", LevelType.MAX_UNLOCK_LEVEL, (int)action);
    }

    public void SendNativeMT()
    {
        SendMtTaver("native", LevelType.MAX_UNLOCK_LEVEL, 1, 1);
       
    }

    /// <summary>
    /// Recorded before the no-ads check, so it updates even when nothing is tracked.
    /// </summary>
    public static int CrossPos = 0;

    public static void SendCrossAdsMT(int pos, int action)
    {
        CrossPos = pos;
        if (Single.isNoADS)
            return;
        RenveVanHelper.Level = Single.maxUnlockLevel;
        RenveVanHelper.Track("showCross", action, pos);
    }

    /// <summary>
    /// Incremented on each level start.
    /// </summary>
    public int afterBackgroundGameCnt = 0;

    /// <summary>
    /// Pushes the start time forward so ad time is left out of the level duration; outside a level
    /// the call does nothing.
    /// </summary>
    public void LevelTimeAdsHandle(float adsTime)
    {
        if (_isOnGame) _startGameSeconds += adsTime;
    }

    /// <summary>
    /// On pause it records the time. On resume it shifts the start time by the paused span and
    /// takes the same span off MainView.speedTime, but only while that is positive and isClickDown
    /// holds.
    /// </summary>
    public void OnApplicationPause(bool isPause)
    {
        if(isPause)
        {
            startPauseTime = DateTime.Now;
        }
        else
        {
            LoginTimeToInstall();
            if (_isOnGame)
            {
                _startGameSeconds += (DateTime.Now - startPauseTime).TotalSeconds;
                if (MainView.speedTime > 0 && MainView.isClickDown)
                {
                    MainView.speedTime -= (float)(DateTime.Now - startPauseTime).TotalSeconds;
                }
            }
        }
    }

    /// <summary>
    /// Set when the instance is constructed, so a resume with no earlier pause measures from
    /// construction.
    /// </summary>
    private DateTime startPauseTime = DateTime.Now;

    


    /// <summary>
    /// The static Level is set before Track, so the event carries either the max unlock level or
    /// the current level.
    /// </summary>
    public void SendMtTaver(string event_str, LevelType levelType, params object[] param)
    {
        RenveVanHelper.Level = levelType == LevelType.MAX_UNLOCK_LEVEL ? maxUnlockLevel : currLevel;
        RenveVanHelper.Track(event_str, param);
    }





    /// <summary>
    /// 购买
    /// </summary>
    /// <param name="IapId">支付的ID</param>
    public void Buy(string productKey, IapType type, string IapId,int from, ED_Void SuccessCall = null)
    {
        // Each call replaces purchaseFinishDelegate, so the result reaches only the latest
        // caller's callback.
        SendIapMT(IapAction.START, type, string.Empty,from);
        IapManager.purchaseFinishDelegate = (string sku, IapManager.IapResult result) =>
        {
            // RepeatedPurchase still grants the product and runs SuccessCall, but is reported as
            // FAIL with reason "3".
            if (result == IapManager.IapResult.Success || result == IapManager.IapResult.RepeatedPurchase || result == IapManager.IapResult.IOSSandboxSuccess)
            {
                Debug.Log("购买回调" + result);
                OnShopPurchaseSuccess(productKey, type);
                if (SuccessCall != null)
                {
                    SuccessCall();
                }
                if (result == IapManager.IapResult.Success || result == IapManager.IapResult.IOSSandboxSuccess)
                {
                    var skuInfo = IapManager.GetSkuInfo(IapId);
                    float arg1 = float.Parse(skuInfo.numericPrice);
                    string arg2 = skuInfo.currency;
                    string arg3 = skuInfo.identifier;
                    string arg4 = IapId;
                    EventTrackingHelper.TrackPuchaseEvent(arg1, arg2, arg3, arg4);
                    SendIapMT(IapAction.SUCCESS, type,string.Empty, from);
                    // Price in hundredths plus currency. Example: "1.99" in USD gives 199 and
                    // "199.USD".
                    var  price = Convert.ToInt32(Convert.ToSingle(skuInfo.numericPrice) * 100).ToString() + "." + arg2;
                    SendPayMT(from, productKey, price);
                }
                else
                {
                    SendIapMT(IapAction.FAIL, type, "3", from);
                }
            }
            else
            {
                Debug.Log("购买失败" + result);
                //1=选择取消，2=拉起购买界面失败，3=支付验证失败
                if (result == IapManager.IapResult.UserCancelled)
                {
                    SendIapMT(IapAction.FAIL, type, "1", from);
                }
                else
                {
                    SendIapMT(IapAction.FAIL, type, "2",from);
                }
            }
        };

        // Runs only after the delegate is in place, so the result callback is already set.
        IapManager.InAppPurchase(IapId);
    }

    /// <summary>
    /// Returns at once when the key is not in StoreTemplate. Only the NoAds type changes state: it
    /// sets the flag, hides ads and cross promotion, and broadcasts HIDE_ADS.
    /// </summary>
    void OnShopPurchaseSuccess(string key, IapType type)
    {
        var data = StoreTemplate.Tem(key);
        if (data == null)
            return;
        if (type == IapType.NoAds)
        {
            isNoADS = true;
            WJUtils.RemoveAds();
            WJUtils.SetAdsRemoved(true);
            WJUtils.HideAds();
            API.HideNewCrossHop(false);
            MsgHandle.Instance.Dispatcher(Define.Msg.HIDE_ADS);
        }

    }

    /// <summary>
    /// Only the one product id below turns on no-ads, and SuccessCall runs only for it; other
    /// restored ids are only logged.
    /// </summary>
    public void RestorePurchase(ED_Void SuccessCall = null)
    {
        IapManager.restoreFinishDelegate = (string sku, IapManager.IapResult result) =>
        {
            if (result == IapManager.IapResult.Success || result == IapManager.IapResult.RepeatedPurchase || result == IapManager.IapResult.IOSSandboxSuccess)
            {
                Debug.Log("恢复购买成功:" + sku);
                if (sku == "st20200318stgnoads")
                {
                    isNoADS = true;
                    WJUtils.RemoveAds();
                    WJUtils.SetAdsRemoved(true);
                    WJUtils.HideAds();
                    API.HideNewCrossHop(false);
                    MsgHandle.Instance.Dispatcher(Define.Msg.HIDE_ADS);
                    if (SuccessCall != null)
                    {
                        SuccessCall();
                    }
                }
            }
        };
        IapManager.InAppRestore();
    }

    public static void SetInstallDate()
    {
        // Stored as a local-time string in the current culture's format.
        PlayerPrefs.SetString(InstallDate, DateTime.Now.ToString());
    }

    const string InstallDate = "InstallDate";

    public static void LoginTimeToInstall()
    {
    }

    /// <summary>
    /// Save forces the flag to disk at once instead of waiting for a later write.
    /// </summary>
    public static void SetSendLoginLog(string name)
    {
        PlayerPrefs.SetInt(name, 1);
        PlayerPrefs.Save();
    }

    public static bool IsSendLoginLog(string name)
    {
        return PlayerPrefs.GetInt(name) == 1;
    }
}
