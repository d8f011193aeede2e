using MiniFramework;

/// <summary>
/// The A/B test: the test group sent to the server, and Define's flags taken from RemoteConfig.
/// </summary>
public static class AbTest
{
    /// <summary>
    /// The player's test group; string.Empty when there is none.
    /// </summary>
    public static string confVersion = string.Empty;

    /// <summary>
    /// Sets each of Define's flags from the RemoteConfig value of its name (a flag without a value
    /// keeps its own), then sends ABTest_Init.
    /// </summary>
    public static void Init()
    {
        Define.level_adstart = GetFlag("level_adstart", Define.level_adstart);
        Define.interstitial_delay = GetFlag("interstitial_delay", Define.interstitial_delay);
        Define.Speed_x2 = GetFlag("Speed_x2", Define.Speed_x2);
        Define.CoinsRevive_noInterstitial = GetFlag("CoinsRevive_noInterstitial", Define.CoinsRevive_noInterstitial);
        Define.trirdrdOption = GetFlag("trirdrdOption", Define.trirdrdOption);
        Define.RVrevive_only = GetFlag("RVrevive_only", Define.RVrevive_only);
        Define.RVcoins_x2 = GetFlag("RVcoins_x2", Define.RVcoins_x2);
        Define.interstitial_newPlacement = GetFlag("interstitial_newPlacement", Define.interstitial_newPlacement);
        Define.giftUnlock_sequence = GetFlag("giftUnlock_sequence", Define.giftUnlock_sequence);
        Define.isPlot = GetFlag("isPlot", Define.isPlot);
        MsgHandle.Instance.Dispatcher(Define.Msg.ABTest_Init);
    }

    static int GetFlag(string name, int def)
    {
        string value = RemoteConfig.GetRemoteConfigValue(name);
        return value == null ? def : int.Parse(value);
    }
}
