// Stand-in for the Facebook SDK's Facebook.Unity (not the real SDK): Init succeeds at once; app events and purchases
// are reported.
using System.Collections.Generic;
using System.Linq;
using UnityStub;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);

    public static class AppEventName
    {
        public const string AchievedLevel = "fb_mobile_level_achieved";
        public const string CompletedTutorial = "fb_mobile_tutorial_completion";
    }

    public static class AppEventParameterName
    {
        public const string ContentID = "fb_content_id";
        public const string ContentType = "fb_content_type";
        public const string Level = "fb_level";
        public const string Success = "fb_success";
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// In this stub onHideUnity is never called and authResponse is ignored, while the real SDK
        /// calls onHideUnity when its own views cover or uncover the game.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            Engine.Report("Facebook", "init");
            onInitComplete?.Invoke();
        }

        public static void ActivateApp()
        {
            Engine.Report("Facebook", "activate app");
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            Engine.Report("Facebook", "event " + logEvent + (valueToSum.HasValue ? " " + valueToSum.Value : "") + Params(parameters));
        }

        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
        {
            Engine.Report("Facebook", "purchase " + logPurchase + " " + currency + Params(parameters));
        }

        static string Params(Dictionary<string, object> parameters)
        {
            return parameters == null ? "" : " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}";
        }
    }
}
