using UnityEngine;

/// <summary>
/// Texts, sounds, haptics, ads and the build's channel.
/// </summary>
public static class Common
{
    public enum AdsPosition
    {
        Bottom
    }

    /// <summary>
    /// The text of the id in the language of Define.Nationa; string.Empty when the id is missing.
    /// </summary>
    public static string GetString(string key)
    {
        StringsTemplate tem = StringsTemplate.Tem(key);
        if (tem == null)
        {
            return string.Empty;
        }

        string text;
        switch (Define.Nationa)
        {
            case "chinese":
            case "chinesesimplified":
                text = tem.text_zh;
                break;
            case "chinesetraditional":
                text = tem.text_cht;
                break;
            case "japanese":
                text = tem.text_jp;
                break;
            case "korean":
                text = tem.text_kr;
                break;
            case "french":
                text = tem.text_fr;
                break;
            case "german":
                text = tem.text_de;
                break;
            case "russian":
                text = tem.text_ru;
                break;
            case "vietnamese":
                text = tem.text_vi;
                break;
            case "italian":
                text = tem.text_it;
                break;
            case "portuguese":
                text = tem.text_br;
                break;
            default:
                text = tem.text_en;
                break;
        }
        return text ?? string.Empty;
    }

    /// <summary>
    /// Plays the SoundTemplate entry and returns its sound id, or -1 when sound is off or the key
    /// is unknown.
    /// </summary>
    public static int PlaySoundEffect(string key)
    {
        SoundTemplate tem = SoundTemplate.Tem(key);
        if (tem == null || !Voice.GetVoice())
        {
            return -1;
        }
        return WJSound2D.Play(tem.Name, tem.IsLoop, tem.Volume);
    }

    public static void StopSoundEffect(int soundId)
    {
        WJSound2D.Stop(soundId);
    }

    public static void SetSoundEffectVolume(int soundId, float volume)
    {
        WJSound2D.SetVolume(soundId, volume);
    }

    /// <summary>
    /// A haptic tap, only while vibration is on.
    /// </summary>
    public static void PlayUIImpactFeedback(int style)
    {
        if (UserData.Single.isShake)
        {
            WJUtils.PlayUIImpactFeedback(style);
        }
    }

    public static void ShowBanner(AdsPosition pos)
    {
        WJUtils.ShowBanner(pos.ToString());
    }

    /// <summary>
    /// Shows an interstitial at the location. isCheckNoAds skips it for a player who removed ads,
    /// isCheckReady skips it when none is loaded.
    /// </summary>
    public static void ShowChartBoost(bool isCheckNoAds, bool isCheckReady, WJUtils.ChartboostLocation location)
    {
        if ((isCheckNoAds && UserData.Single.isNoADS) || (isCheckReady && !WJUtils.IsInterstitialReady()))
        {
            return;
        }
        WJUtils.ShowInterstitial(location);
    }

    /// <summary>
    /// The rate prompt, the first time only.
    /// </summary>
    public static void ShowFirstTimeRate()
    {
        if (PlayerPrefs.GetInt("FIRST_TIME_RATE", 0) == 0)
        {
            PlayerPrefs.SetInt("FIRST_TIME_RATE", 1);
            WJUtils.ShowRate();
        }
    }

    /// <summary>
    /// Asks the player to allow notifications.
    /// </summary>
    public static void ShowNotification()
    {
        WJUtils.ShowNotification();
    }

    /// <summary>
    /// A build for the domestic stores, paid by ads: any channel other than the App Store and
    /// Google Play.
    /// </summary>
    public static bool IsDomesticAdPackage()
    {
        string channel = WJUtils.GetChannelName();
        return channel != "APP_STORE" && channel != "GOOGLE_PLAY";
    }

    /// <summary>
    /// The domestic ad builds sell nothing.
    /// </summary>
    public static bool IsIapDisabled()
    {
        return IsDomesticAdPackage();
    }

    public static string GetShareIconPath()
    {
        return Application.persistentDataPath + "/ShareIcon.png";
    }
}
