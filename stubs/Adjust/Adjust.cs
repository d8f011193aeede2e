// Stand-in for the Adjust SDK's com.adjust.sdk (not the real SDK): start and tracked events are reported; no
// attribution ever arrives, as there is no Adjust server here.
using System;
using UnityEngine;
using UnityStub;

namespace com.adjust.sdk
{
    /// <summary>
    /// Only Production and Suppress exist in this stub, while the SDK's enums also have Sandbox and
    /// further log levels.
    /// </summary>
    public enum AdjustEnvironment { Production }
    public enum AdjustLogLevel { Suppress }

    public class AdjustConfig
    {
        internal readonly string appToken;
        internal readonly AdjustEnvironment environment;
        internal AdjustLogLevel logLevel;
        internal bool sendInBackground;
        internal Action<AdjustAttribution> attributionChanged;

        /// <summary>
        /// allowSuppressLogLevel is ignored in this stub, while in the SDK it decides whether the
        /// Suppress level takes effect.
        /// </summary>
        public AdjustConfig(string appToken, AdjustEnvironment environment, bool allowSuppressLogLevel)
        {
            this.appToken = appToken;
            this.environment = environment;
        }

        public void setLogLevel(AdjustLogLevel logLevel) { this.logLevel = logLevel; }
        public void setSendInBackground(bool sendInBackground) { this.sendInBackground = sendInBackground; }

        public void setAttributionChangedDelegate(Action<AdjustAttribution> attributionChangedDelegate, string sceneName = "Adjust")
        {
            attributionChanged = attributionChangedDelegate;
        }
    }

    public class AdjustAttribution
    {
        public string network { get; set; }
        public string adgroup { get; set; }
        public string campaign { get; set; }
        public string creative { get; set; }
        public string trackerName { get; set; }
        public string trackerToken { get; set; }
    }

    public class AdjustEvent
    {
        internal readonly string eventToken;
        internal double? revenue;
        internal string currency, transactionId;

        public AdjustEvent(string eventToken) { this.eventToken = eventToken; }

        public void setRevenue(double amount, string currency)
        {
            revenue = amount;
            this.currency = currency;
        }

        public void setTransactionId(string transactionId) { this.transactionId = transactionId; }
    }

    public class Adjust : MonoBehaviour
    {
        public static void start(AdjustConfig adjustConfig)
        {
            Engine.Report("Adjust", "start " + adjustConfig.appToken + " " + adjustConfig.environment);
        }

        public static void trackEvent(AdjustEvent adjustEvent)
        {
            Engine.Report("Adjust", "event " + adjustEvent.eventToken
                + (adjustEvent.revenue.HasValue ? " revenue " + adjustEvent.revenue.Value + " " + adjustEvent.currency : "")
                + (adjustEvent.transactionId != null ? " transaction " + adjustEvent.transactionId : ""));
        }
    }
}
