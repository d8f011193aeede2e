// Stand-in for the Adjust purchase SDK's com.adjust.sdk.purchase (not the real SDK): Init is reported; no receipt is
// ever verified here, the verification result type is plain data.
using UnityEngine;
using UnityStub;

namespace com.adjust.sdk.purchase
{
    public enum ADJPEnvironment { Production }
    public enum ADJPLogLevel { Error }

    public enum ADJPVerificationState
    {
        ADJPVerificationStatePassed,
        ADJPVerificationStateFailed,
        ADJPVerificationStateUnknown,
        ADJPVerificationStateNotVerified,
    }

    public class ADJPConfig
    {
        internal readonly string appToken;
        internal readonly ADJPEnvironment environment;
        internal ADJPLogLevel logLevel;

        public ADJPConfig(string appToken, ADJPEnvironment environment)
        {
            this.appToken = appToken;
            this.environment = environment;
        }

        public void SetLogLevel(ADJPLogLevel logLevel) { this.logLevel = logLevel; }
    }

    public class ADJPVerificationInfo
    {
        public ADJPVerificationState? VerificationState { get; set; }
        public int? StatusCode { get; set; }
        public string Message { get; set; }
    }

    public class AdjustPurchase : MonoBehaviour
    {
        public static void Init(ADJPConfig config)
        {
            Engine.Report("AdjustPurchase", "init " + config.appToken + " " + config.environment);
        }
    }
}
