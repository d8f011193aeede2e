/*
 * Holds game-wide static values: integer feature switches, text and numeric constants, message
 * identifiers and fixed number tables, which other code reads directly without creating an
 * instance. The switches are plain mutable statics, so any code can change them at run time. Most
 * constants are readonly and are set once during type initialization.
 */
using System.Collections.Generic;
using TORVILOR;
using UnityEngine;

public class Define
{
    #region Flag
    /// <summary>
    /// 激励视频解锁限制，通关1001关后显示激励视频
    /// </summary>
    public static int level_adstart = 1001;
    /// <summary>
    /// 插屏间隔时间限制
    /// </summary>
    public static int interstitial_delay = 15;
    /// <summary>
    /// 轻度关卡倍速开关限制
    /// </summary>
    public static int Speed_x2 = 0;
    /// <summary>
    /// 重度关卡插屏替换
    /// </summary>
    public static int CoinsRevive_noInterstitial = 1;
    /// <summary>
    /// 三方开关， 1 打开， 0 关闭
    /// </summary>
    public static int trirdrdOption = 1;
    /// <summary>
    /// 替代开关
    /// </summary>
    public static int RVrevive_only = 0;
    /// <summary>
    /// 金币翻倍开关
    /// </summary>
    public static int RVcoins_x2 = 0;
    /// <summary>
    /// 插屏展示广告位更换，区分前后缩放
    /// </summary>
    public static int interstitial_newPlacement = 0;
    /// <summary>
    /// 关卡收集礼物，观看广告领取礼物
    /// </summary>
    public static int giftUnlock_sequence = 0;
    /// <summary>
    /// Plain integer flag, like the switches above it.
    /// </summary>
    public static int isPlot = 0;
    #endregion
    #region Text
    /// <summary>
    /// Evaluated once during type initialization: reads the Language value from the SettingAsset
    /// behind the reader, converts it to text and lower-cases it. Changing the setting later does
    /// not update this field.
    /// </summary>
    public static readonly string Nationa = ( IScriptableObjectReader<SettingReader, SettingAsset>.ScriptableObject.Language ).ToString().ToLower();
    public static readonly string Level_Leaderboard = "SaveTheGirl_Leaderboard";
    /// <summary>
    /// Not readonly, unlike the neighbouring constants, so it holds the current run-time value and
    /// can be reassigned.
    /// </summary>
    public static float timeScale = 1;//当前倍速
    #endregion

    #region Constant
    //玩家初始化金币
    public static readonly int Player_init_gold = 0;

    //复活消耗的金币数
    public static readonly int Relive_cost = 200;

    //翻倍系数
    public static int Vedio_Double = 4;
    public static readonly int boxMaxLevel = 1109;
    #endregion

    /// <summary>
    /// Members take implicit values 0, 1, 2 and so on in declaration order, so inserting a member
    /// in the middle shifts the numeric value of every member after it.
    /// </summary>
    public enum Msg
    {
        SHOW_ACTION,
        SELECT_OK,
        SELECT_ERROR,
        RESET_MARK,
        LEVEL_END,
        Speed,
        REFRESH_GOLD,
        SHOW_OR_SHIDE_GOLD,
        GAME_START_MT_TAG,
        HIDE_ADS,
        CHANGE_SKIN,
        CHANGE_DECORATION,
        On_PAI_SUCCESS,
        ABTest_Init,
        GUIDE_SHOW,
        SHOW_DRESS_EFF,
        SHOW_RESULT_CROSS
    }

    /// <summary>
    /// Ascending table; readonly only fixes the array reference, so its elements can still be
    /// overwritten.
    /// </summary>
    public static readonly int[] levelAchieveds = new int[]{ 1, 5, 10, 15, 20, 25, 50, 75, 100 };

    public static readonly Dictionary<string, string> Url = new Dictionary<string, string>()
    {
        {"Facebook", "https://www.facebook.com/gamepublisher.example"},
        {"Instagram", "https://www.instagram.com/gamepublisherexample"},
        {"YouTube", "https://www.youtube.com/gamepublisherexample"},
        {"Twitter", "https://twitter.com/GamePublisherExample"},
        {"Website", "https://gamepublisher.example"}
    };
    /// <summary>
    /// Same as the next table: readonly protects the reference, not the contents.
    /// </summary>
    public static readonly int[] watch_inter_or_reward = new int[]{ 5, 10, 20, 25, 50 };
    public static readonly int[] click_inter_or_reward = new int[]{ 1, 3, 5, 10, 15, 20 };
}
