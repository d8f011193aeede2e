/*
 * Starts the Facebook SDK and logs app-activation, custom, level, tutorial and purchase events,
 * doing nothing at all unless AppsFlyerEventHelper.IsLionsVersion() returns true. Start on a
 * helper instance runs the first initialization, and InitCallback activates the app once it
 * succeeds. Events sent before initialization finishes are logged to the console and dropped.
 */
using UnityEngine;
using Facebook.Unity;
using System.Collections.Generic;

public class FacebookEventHelper : MonoBehaviour
{
    /// <summary>
    /// Static, so only the first instance whose Start finds the SDK not yet initialized calls
    /// FB.Init.
    /// </summary>
    static bool facebookInitCalled = false;

    public FacebookEventHelper()
    {
    }

    void Start()
    {
        if(AppsFlyerEventHelper.IsLionsVersion()) {
            if(facebookInitCalled) { return; }
            // If the SDK is already initialized, the app is activated directly and the flag stays
            // false.
            if(FB.IsInitialized) {
                FB.ActivateApp();
            } else {
                FB.Init(InitCallback, null);
                facebookInitCalled = true;
            }
        }
    }

    public static void TrackAppActivateEvent()
    {
        if(AppsFlyerEventHelper.IsLionsVersion()) {
            if(FB.IsInitialized) {
                FB.ActivateApp();
            }
        }
    }

    private void InitCallback()
    {
        if (FB.IsInitialized)
        {
            Debug.Log("Success to Initialize the Facebook SDK");
            FB.ActivateApp();
        }
        else
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }

    public static void TrackEvent(string eventName)
    {
        // Passes an empty dictionary so both overloads share one path.
        FacebookEventHelper.TrackEvent(eventName, new Dictionary<string, object>());
    }

    public static void TrackEvent(string eventName, Dictionary<string, object> parameters)
    {
        if(AppsFlyerEventHelper.IsLionsVersion()) {
            // Dropped rather than queued when the SDK is not initialized.
            if (!FB.IsInitialized)
            {
                Debug.Log("Facebook SDK Has Not Initialize!");
                return;
            }
            FB.LogAppEvent(eventName, null, parameters);
        }
    }

    public static void TrackLevelAchievedEvent(int level)
    {
        if(AppsFlyerEventHelper.IsLionsVersion()) {
            Dictionary<string, object> parametersDictionary = new Dictionary<string, object>();
            // The level is sent as a string, for example 12 becomes "12".
            parametersDictionary.Add(AppEventParameterName.Level, level.ToString());
            FacebookEventHelper.TrackEvent(AppEventName.AchievedLevel, parametersDictionary);
        }
    }

    public static void TrackTutorialCompleteEvent(string tutorialId, string tutorialName)
    {
        if(AppsFlyerEventHelper.IsLionsVersion()) {
            Dictionary<string, object> parametersDictionary = new Dictionary<string, object>();
            // Success is always 1, and the tutorial id and name fill the ContentID and ContentType
            // fields.
            parametersDictionary.Add(AppEventParameterName.Success, 1);
            parametersDictionary.Add(AppEventParameterName.ContentID, tutorialId);
            parametersDictionary.Add(AppEventParameterName.ContentType, tutorialName);
            FacebookEventHelper.TrackEvent(AppEventName.CompletedTutorial, parametersDictionary);
        }
    }

    public static void TrackPurchaseEvent(float revenue, string currency, string skuId, string skuName)
    {
        if(AppsFlyerEventHelper.IsLionsVersion()) {
            Dictionary<string, object> purchaseParameters = new Dictionary<string, object>();
            purchaseParameters.Add(AppEventParameterName.ContentID, skuId);
            purchaseParameters.Add(AppEventParameterName.ContentType, skuName);
            // Logged through FB.LogPurchase directly, not through TrackEvent.
            FB.LogPurchase(revenue, currency, purchaseParameters);
        }
    }

}
