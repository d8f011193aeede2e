// Stand-in for the publisher's native bridge WJUtils (not the real SDK, which can't be had): device checks, files,
// native calls, the ads and the store's native side. Each reports what it was asked through UnityStub.Engine.Report.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityStub;

public static class WJUtils
{
    public enum ChartboostLocation { LevelComplete }

    // ---- device and files ----

    public static bool IsIPad() { return false; }
    public static bool IsIphoneXSeries() { return false; }
    public static bool IsAndroidNotchSupport() { return false; }

    /// <summary>The store channel the build was made for: setting "channel", default GOOGLE_PLAY.</summary>
    public static string GetChannelName()
    {
        return Engine.Setting("channel", "GOOGLE_PLAY");
    }

    /// <summary>The device's caches folder (under persistentDataPath), ending with '/'.</summary>
    public static string GetCachesFolderPath(string sub)
    {
        return Path.Combine(Application.persistentDataPath, "Caches", sub).TrimEnd('/') + "/";
    }

    /// <summary>A StreamingAssets text file; empty when there is no such file.</summary>
    public static string ReadStreamingAssetsFileAllText(string relativePath)
    {
        string path = Path.Combine(Application.streamingAssetsPath, relativePath);
        return File.Exists(path) ? File.ReadAllText(path) : string.Empty;
    }

    public static void SharePhoto(string imagePath, string text, string url)
    {
        Engine.Report("WJUtils", "SharePhoto " + imagePath + " \"" + text + "\" " + url);
    }

    public static void ShowRate() { Engine.Report("WJUtils", "ShowRate"); }
    public static void ShowNotification() { Engine.Report("WJUtils", "ShowNotification"); }
    public static void PlayUIImpactFeedback(int style) { Engine.Report("WJUtils", "PlayUIImpactFeedback " + style); }

    public static void OpenURL(string url, bool b)
    {
        Engine.Report("WJUtils", "OpenURL " + url + " " + b);
    }

    /// <summary>A call to the native side. The store's requests (IapManager's action codes) are answered here.</summary>
    public static void CallAction_Void(int action, string param)
    {
        Engine.Report("WJUtils", "CallAction_Void " + action + " \"" + param + "\"");
        if (action == PurchaseAction || action == RestoreAction)
            StoreRequest(action, param);
    }

    // ---- the store's native side ----
    // It answers as a native plugin does, with "action##@##result##@##sku" sent to IapManager.Iap_Native_Callback.
    // There is no store here: a purchase ends as UserCancelled, a restore finds nothing.

    const int PurchaseAction = 12110, RestoreAction = 12900;
    const int Success = 0, UserCancelled = 100, Other = 400;

    /// <summary>Only a test sets this: purchases then succeed.</summary>
    internal static bool storePays;
    /// <summary>What the store account owns, so what a restore finds: filled by paid purchases or by a test.</summary>
    internal static List<string> storeOwned = new List<string>();

    static void StoreRequest(int action, string sku)
    {
        if (action == PurchaseAction)
        {
            if (storePays && !storeOwned.Contains(sku)) storeOwned.Add(sku);
            Engine.Report("store", "purchase " + sku + ": " + (storePays ? "paid" : "cancelled"));
            StoreAnswer(action, storePays ? Success : UserCancelled, sku);
        }
        else
        {
            Engine.Report("store", "restore: " + (storeOwned.Count == 0 ? "nothing to restore" : string.Join(", ", storeOwned)));
            if (storeOwned.Count == 0)
                StoreAnswer(action, Other, string.Empty);
            foreach (var owned in storeOwned.ToArray())
                StoreAnswer(action, Success, owned);
        }
    }

    static void StoreAnswer(int action, int result, string sku)
    {
        var go = GameObject.Find("__IAP_MANAGER__");
        if (go == null)
        {
            Engine.Report("store", "no __IAP_MANAGER__ to answer");
            return;
        }
        go.SendMessage("Iap_Native_Callback", action + "##@##" + result + "##@##" + sku);
    }

    // ---- ads ----
    // Nothing is shown, so a full-screen ad starts and closes at once, raising both events in order.

    public static event Action onInterstitialStart;
    public static event Action onInterstitialStop;
    public static event Action<string, int> OnGetFreeRewardVideoStart;
    public static event Action<string, int> OnGetFreeRewardVideoClose;
    /// <summary>A click on an ad (1 banner, 2 interstitial, 3 rewarded, 4 cross-promotion): nobody clicks here.</summary>
    public static event Action<int> onAdsClick;

    static bool bannerVisible, fullScreenVisible, adsRemoved;
    static HashSet<string> freeUnlocked = new HashSet<string>();
    /// <summary>Whether an interstitial and a rewarded video are loaded: only a test clears it.</summary>
    internal static bool adsReady = true;

    public static bool IsInterstitialReady() { return adsReady; }

    public static void ShowInterstitial(ChartboostLocation location)
    {
        if (adsRemoved)
        {
            Engine.Report("ads", "interstitial (" + location + ") not shown: ads removed");
            return;
        }
        Engine.Report("ads", "interstitial (" + location + ") shown");
        fullScreenVisible = true;
        onInterstitialStart?.Invoke();
        fullScreenVisible = false;
        Engine.Report("ads", "interstitial (" + location + ") closed");
        onInterstitialStop?.Invoke();
    }

    public static bool IsGetFreeRewardVideoReady(bool b, string key) { return adsReady; }

    /// <summary>Plays the rewarded video for key to the end: key is then unlocked.</summary>
    public static void PlayGetFreeRewardVideo(string key, bool b)
    {
        Engine.Report("ads", "rewarded video " + key + " shown");
        fullScreenVisible = true;
        OnGetFreeRewardVideoStart?.Invoke(key, 0);
        freeUnlocked.Add(key);
        fullScreenVisible = false;
        Engine.Report("ads", "rewarded video " + key + " completed");
        OnGetFreeRewardVideoClose?.Invoke(key, 1);
    }

    public static bool IsGetFreeUnlocked(string key)
    {
        return freeUnlocked.Contains(key);
    }

    /// <summary>Shows the banner, unless ads were removed (then nothing is shown, as the SDK serves none).</summary>
    public static void ShowBanner(string position)
    {
        if (adsRemoved) return;
        bannerVisible = true;
        Engine.Report("ads", "banner shown (" + position + ")");
    }

    public static bool IsAdsVisible()
    {
        return bannerVisible || fullScreenVisible;
    }

    public static void HideAds()
    {
        bannerVisible = false;
        Engine.Report("ads", "ads hidden");
    }

    public static void RemoveAds()
    {
        bannerVisible = false;
        Engine.Report("ads", "banner removed");
    }

    public static void SetAdsRemoved(bool removed)
    {
        adsRemoved = removed;
        Engine.Report("ads", "ads removed: " + removed);
    }
}
