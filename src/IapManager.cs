/*
 * Keeps a static table of product (SKU) info and routes purchase and restore results from native
 * code back to game callbacks. Init creates one persistent object and fills skuInfoDict from a
 * bundled plist. When native code later sends a sync-finished message through Iap_Native_Callback,
 * ReadRemoteIapInfo overlays store prices from a cached plist and marks SKUs missing from it
 * invalid. InAppPurchase and InAppRestore set restoreAction and pass the request to native code.
 * Results come back either as native messages or as receipt-verification callbacks, and each of
 * these paths ends in OnPurchaseResult, which reads the shared curSkuId and restoreAction.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class IapManager : MonoBehaviour
{
    /// <summary>
    /// Iap_Native_Callback compares the first field of each native message with these codes, and
    /// InAppPurchase and InAppRestore pass them to WJUtils.CallAction_Void as action ids.
    /// </summary>
    public enum IapCallbackAction
    {
        // Calling Native SDKs.
        SyncFinished = 12100,
        PurchaseFinished = 12110,
        RestoreFinished = 12900,
    }

    // Unity 和 Native 都要同步这个结果码.
    public enum IapResult
    {
        Success = 0,
        RepeatedPurchase = 1,
        IOSSandboxSuccess = 2,
        UserCancelled = 100,
        InvalidReceipt = 200,
        InvalidSku = 300,
        Other = 400,
    }

    /// <summary>
    /// The sku argument is whatever curSkuId holds when OnPurchaseResult runs.
    /// </summary>
    public delegate void PurchaseFinishDelegate(string sku, IapResult result);

    /// <summary>
    /// The purchase delegate fires once: OnPurchaseResult clears it after calling it, so it must be
    /// set again before each purchase. The restore delegate stays set and fires for every restore
    /// result.
    /// </summary>
    public static PurchaseFinishDelegate purchaseFinishDelegate = null;
    public static PurchaseFinishDelegate restoreFinishDelegate = null;

    /// <summary>
    /// Set by the first Init only; the Adjust verification callback needs it to start its
    /// coroutine.
    /// </summary>
    public static IapManager instance = null;
    /// <summary>
    /// Recorded only when Init creates the instance; later Init calls with another type leave it
    /// unchanged.
    /// </summary>
    public static SDKType employedSdkType = SDKType.Adjust;

    // Static Data Member for Native Callback
    public static Dictionary<string, SkuInfo> skuInfoDict = new Dictionary<string, SkuInfo>();
    /// <summary>
    /// Shared between the native message handler and the verification callbacks: it names the SKU
    /// whose result is being reported and must be a key of skuInfoDict for success handling.
    /// </summary>
    public static string curSkuId = null;
    public static string curTransactionId = null;
    /// <summary>
    /// Selects which delegate OnPurchaseResult calls: false for purchases, true for restores.
    /// </summary>
    public static bool restoreAction = false;

    /// <summary>
    /// Path relative to StreamingAssets, read through WJUtils.
    /// </summary>
    private static readonly string localIapFile = "store/productInfo.plist";
    /// <summary>
    /// Filled in Awake, which Unity runs inside AddComponent during Init, with the same relative
    /// path under the caches folder.
    /// </summary>
    private static string remoteIapFile = string.Empty;
    private static readonly string iapKeyPrefix = "iap_";
    /// <summary>
    /// The two messages below are compared by exact string equality with the verification failure
    /// text.
    /// </summary>
    private static readonly string emptyReceiptErrorMsg = "Error code = in_app_arr_empty";
    private static readonly string iosSandboxReceiptErrorMsg = "Error code = 21007";
    /// <summary>
    /// Native messages have the form action##@##result##@##sku.
    /// </summary>
    private static string[] IAP_ACTION_MESSAGE_SEPARATOR = new string[] { "##@##" };

    /// <summary>
    /// One product entry. The local read fills it from the bundled plist, and the remote read
    /// overwrites its price fields.
    /// </summary>
    public class SkuInfo
    {
        // information from native with explicit field members.
        public string identifier;
        public bool valid;  // if this identifier is acceptable
        public SkuType skuType;
        public string numericPrice; // fetch this value, for example "0.99"
        public string currency;     // fetch this value, for exaple "USD"
        public string fullPrice;    // fetch this value, for example "￥ 6,98"
        public string name;         // fetch this value, for example "金币礼包"
        public string description;  // fetch this value, for example "购买后可获得**
    }

    public enum SkuType
    {
        Consumable = 100,
        NonConsumable = 200,
        Subscription = 300,
    }

    public enum SDKType
    {
        AppsFlyer = 1,
        Adjust = 2,
    }

    void Awake()
    {
        // An empty argument yields the caches folder root, to which the plist path is appended.
        remoteIapFile = WJUtils.GetCachesFolderPath(string.Empty) + "store/productInfo.plist";
    }

    /// <summary>
    /// Only the first call creates the object, but every call runs SyncIapInfo. That clears the
    /// table and re-reads the bundled data, dropping remote prices until the next sync message
    /// arrives.
    /// </summary>
    public static void Init(SDKType sdkType = SDKType.Adjust)
    {
        if (!instance)
        {
            employedSdkType = sdkType;
            GameObject go = new GameObject("__IAP_MANAGER__");
            instance = go.AddComponent<IapManager>();
            DontDestroyOnLoad(instance.gameObject);
        }
        Debug.Log("IapManager Init - Instance Creation Finished.");

        SyncIapInfo();

        Debug.Log("IapManager Init - All Finished.");
    }

    // Callback Function Iap_Native_Callback(param)
    public void Iap_Native_Callback(string param)
    {
        // Example: "12110##@##0##@##gold" splits into action 12110, result 0 and sku "gold".
        // Messages with fewer than two fields are dropped, and int.Parse throws on a non-numeric
        // field.
        string[] param_list = param.Split(IAP_ACTION_MESSAGE_SEPARATOR, System.StringSplitOptions.None);
        if (param_list.Length < 2)
            return;
        Debug.Log("IAP_NATIVE_CALLBACK : PARAM : " + param);
        int action_type = int.Parse(param_list[0]);
        // A sync message needs only its action field; the data itself is read from remoteIapFile.
        if (action_type == (int)IapCallbackAction.SyncFinished)
        {
            /////////////////////////获取Native侧商品信息完毕
            ReadRemoteIapInfo();
        }
        else if (action_type == (int)IapCallbackAction.PurchaseFinished)
        {
            // Only Success, UserCancelled and Other are reported from a purchase message; any
            // other result code produces no callback here.
            int result = int.Parse(param_list[1]);
            curSkuId = param_list[2];
            if (result == (int)IapResult.Success)
            {
                OnPurchaseResult(IapResult.Success);
            }
            else if (result == (int)IapResult.UserCancelled ||
                result == (int)IapResult.Other)
            {
                OnPurchaseResult((IapResult)result);
            }
        }
        else if (action_type == (int)IapCallbackAction.RestoreFinished)
        {
            // A restore message forwards its result code unchanged, cast to IapResult even when
            // the number matches no named member.
            int result = int.Parse(param_list[1]);
            curSkuId = param_list[2];
            OnPurchaseResult((IapResult)result);
        }
    }

    public static void SyncIapInfo()
    {
        // Only the bundled data is read here; the remote overlay waits for the native SyncFinished
        // message.
        ReadLocalIapInfo();     // Read from Built-In productInfo.plist for initial syncing.
    }

    private static void ReadLocalIapInfo()
    {
        // Clearing first lets repeated Init calls rebuild the table, but a productID repeated
        // within the file still makes Add throw.
        skuInfoDict.Clear();
        string str = WJUtils.ReadStreamingAssetsFileAllText(localIapFile);
        List<object> obj = (List<object>)PlistCS.Plist.readPlist(System.Text.Encoding.UTF8.GetBytes(str));
        for (int l = 0; l < obj.Count; l++)
        {
            Dictionary<string, object> tmp = (Dictionary<string, object>)obj[l];
            SkuInfo skuInfo = new SkuInfo();
            skuInfo.identifier = (string)tmp["productID"];
            skuInfo.valid = true;
            skuInfo.name = string.Empty;
            skuInfo.description = string.Empty;
            // productType "1" becomes Consumable, "3" becomes Subscription, and any other value
            // becomes NonConsumable.
            string currentSkuTypeStr = (string)tmp["productType"];
            if (currentSkuTypeStr == "1") skuInfo.skuType = SkuType.Consumable;//购买后可再次购买
            else if (currentSkuTypeStr == "3") skuInfo.skuType = SkuType.Subscription;//限时购买
            else skuInfo.skuType = SkuType.NonConsumable;//购买后不可再次购买

            skuInfo.fullPrice = (string)tmp["productPrice"];//原价
            // The currency is inferred only from a leading ￥; every other price string is treated
            // as USD.
            if (skuInfo.fullPrice.StartsWith("￥"))
            {
                skuInfo.currency = "CNY";
            }
            else
            {
                skuInfo.currency = "USD";
            }
            // Finds the first digit. For "￥ 6,98" the index stops at 2, giving numericPrice
            // "6,98". A price with no digit gives index = length and an empty string.
            int numericStartIdx = 0;
            foreach (char ch in skuInfo.fullPrice)
            {
                if (ch >= '0' && ch <= '9') break;
                ++numericStartIdx;
            }
            skuInfo.numericPrice = skuInfo.fullPrice.Substring(numericStartIdx);
            skuInfoDict.Add(skuInfo.identifier, skuInfo);
        }
    }

    private static void ReadRemoteIapInfo()
    {
        // If the native side wrote no file, the local data and its valid flags are left as they
        // were.
        if (!File.Exists(remoteIapFile))
        {
            Debug.LogError("Native Side Failed to Sync Iap Info from Server.");
            return;
        }
        Debug.Log("IapManager Read Remote Iap Info");
        // Everything is invalidated first, so only SKUs listed in the remote file end up valid.
        foreach (var item in skuInfoDict)
        {
            item.Value.valid = false;
        }

        List<object> obj = (List<object>)PlistCS.Plist.readPlist(remoteIapFile);
        for (int l = 0; l < obj.Count; l++)
        {
            Dictionary<string, object> tmp = (Dictionary<string, object>)obj[l];
            string sku = (string)tmp["productID"];
            if (skuInfoDict.ContainsKey(sku))
            {
                skuInfoDict[sku].valid = true;
                // productPriceNumber may be stored as a number, so it is converted with ToString
                // rather than cast.
                skuInfoDict[sku].numericPrice = tmp["productPriceNumber"].ToString();
                skuInfoDict[sku].currency = (string)tmp["productCurrencyCode"];
                skuInfoDict[sku].fullPrice = (string)tmp["productPrice"];
                Debug.Log("Remote SKU Info : " + sku + ", Price : " + skuInfoDict[sku].numericPrice + ", Currency : " + skuInfoDict[sku].currency);
                // Name and description are optional; if they are absent, the previous values
                // (empty from the local read) remain.
                if (tmp.ContainsKey("productName"))
                {
                    skuInfoDict[sku].name = (string)tmp["productName"];
                }
                if (tmp.ContainsKey("productDescription"))
                {
                    skuInfoDict[sku].description = (string)tmp["productDescription"];
                }
            }
            else
            {
                Debug.LogError("SKU Found in Server but not in Local productInfo.plist");
                // A server-only SKU gets no skuType, so it keeps the default value 0, which is not
                // NonConsumable and is never recorded as purchased.
                SkuInfo skuInfo = new SkuInfo();
                skuInfo.identifier = sku;
                skuInfo.valid = true;
                skuInfo.numericPrice = tmp["productPriceNumber"].ToString();
                skuInfo.currency = (string)tmp["productCurrencyCode"];
                skuInfo.fullPrice = (string)tmp["productPrice"];
                if (tmp.ContainsKey("productName"))
                {
                    skuInfo.name = (string)tmp["productName"];
                }
                if (tmp.ContainsKey("productDescription"))
                {
                    skuInfo.description = (string)tmp["productDescription"];
                }
                skuInfoDict.Add(sku, skuInfo);
            }
        }
    }

    /// <summary>
    /// Logs and returns null for an unknown SKU, so callers must check the result.
    /// </summary>
    public static SkuInfo GetSkuInfo(string sku)
    {
        if (skuInfoDict.ContainsKey(sku))
        {
            return skuInfoDict[sku];
        }
        Debug.LogError("Sku " + sku + "is Not Found! Please Check Your productInfo.plist file!");
        return null;
    }

    public static void InAppPurchase(string sku)
    {
        restoreAction = false;
        // The SKU goes to native code. The result comes back through Iap_Native_Callback or a
        // verification callback.
        WJUtils.CallAction_Void((int)IapCallbackAction.PurchaseFinished, sku);
    }

    public static void InAppRestore()
    {
        restoreAction = true;
        // Restore sends an empty SKU; each restored item arrives later as its own RestoreFinished
        // message.
        WJUtils.CallAction_Void((int)IapCallbackAction.RestoreFinished, string.Empty);
    }

    /// <summary>
    /// Maps the verification outcome to a result by exact message match. Example: a failure whose
    /// param equals emptyReceiptErrorMsg becomes RepeatedPurchase, which still records a
    /// non-consumable as owned. Any unmatched failure text becomes InvalidReceipt.
    /// </summary>
    public static void OnAppsFlyerReceiptValidataionResult(bool result, string param)
    {
        Debug.Log("Receipt Validation Callback. Current SKU : " + curSkuId + ", Result : " + result + ", Msg : " + param);
        if (result == true)
        {
            OnPurchaseResult(IapResult.Success);
            Debug.Log("Receipt Validation Success : " + param);
        }
        else
        {
            if (param.Equals(emptyReceiptErrorMsg))
            {
                Debug.Log("Receipt Validation Failed : Empty Receipt - RepeatedPurchase.");
                OnPurchaseResult(IapResult.RepeatedPurchase);
            }
            else if (param.Equals(iosSandboxReceiptErrorMsg))
            {
                Debug.Log("Receipt Validation Faile : iOS Sandbox Purchase.");
                OnPurchaseResult(IapResult.IOSSandboxSuccess);
            }
            else
            {
                Debug.Log("Receipt Validation Failed. Invalid Receipt.");
                OnPurchaseResult(IapResult.InvalidReceipt);
            }
        }
        FinishTransaction();
    }

    public static void OnAdjustReceiptVerificationResult(com.adjust.sdk.purchase.ADJPVerificationInfo verificationInfo)
    {
        // Requires Init to have run, since the coroutine runs on instance.
        instance.StartCoroutine(instance.AdjustVerificationCallbackCoroutine(verificationInfo));
    }

    private System.Collections.IEnumerator AdjustVerificationCallbackCoroutine(com.adjust.sdk.purchase.ADJPVerificationInfo verificationInfo)
    {
        // Handling is deferred to the next frame on the instance's coroutine.
        yield return null;

        Debug.Log("Verification info arrived to unity callback!");
        Debug.Log("Message: " + verificationInfo.Message);
        Debug.Log("Status code: " + verificationInfo.StatusCode);
        Debug.Log("Verification state: " + verificationInfo.VerificationState);

        switch (verificationInfo.VerificationState)
        {
            case com.adjust.sdk.purchase.ADJPVerificationState.ADJPVerificationStatePassed:
                {
                    Debug.Log("Adjust Receipt Validataion Success.");
                    OnPurchaseResult(IapResult.Success);

                    // Parses the stored price string, for example "0.99" to 0.99, using the
                    // current culture. The purchase event is then sent with that SKU's currency
                    // and curTransactionId.
                    double iapNumericPrice = System.Convert.ToDouble(skuInfoDict[curSkuId].numericPrice);
                    AdjustEventHelper.TrackPurchaseEvent(iapNumericPrice, skuInfoDict[curSkuId].currency, curTransactionId);

                    FinishTransaction();
                    break;
                }
            case com.adjust.sdk.purchase.ADJPVerificationState.ADJPVerificationStateFailed:
                {
                    Debug.Log("Adjust Receipt Validation Failed. Invalid Receipt.");
                    OnPurchaseResult(IapResult.InvalidReceipt);
                    FinishTransaction();
                    break;
                }
            case com.adjust.sdk.purchase.ADJPVerificationState.ADJPVerificationStateUnknown:
            // Both states report Other and, unlike the passed and failed cases, do not call
            // FinishTransaction.
            case com.adjust.sdk.purchase.ADJPVerificationState.ADJPVerificationStateNotVerified:
                {
                    Debug.Log("Adjust Receipt Validation Failed. Unknown or Not Verified");
                    OnPurchaseResult(IapResult.Other);
                    break;
                }
        }
    }

    private static void OnPurchaseResult(IapResult result)
    {
        // Calls at most one delegate, and the purchase delegate is cleared after use.
        if ((restoreAction == false) && (purchaseFinishDelegate != null))
        {
            purchaseFinishDelegate(curSkuId, result);
            purchaseFinishDelegate = null;
        }
        else if ((restoreAction == true) && (restoreFinishDelegate != null))
        {
            restoreFinishDelegate(curSkuId, result);
        }
        // Success and RepeatedPurchase of a NonConsumable set PlayerPrefs "iap_"+sku to 1, for
        // example "iap_gold". IOSSandboxSuccess is not recorded.
        if ((result == IapResult.Success) ||
            (result == IapResult.RepeatedPurchase))
        {
            if (skuInfoDict[curSkuId].skuType == SkuType.NonConsumable)
            {
                Debug.Log("Record Non-Consumable Purchase Status.");
                string purchase_key = iapKeyPrefix + curSkuId;
                PlayerPrefs.SetInt(purchase_key, 1);
            }
        }
    }

    public static void FinishTransaction()
    {
    }

    public static bool IsSkuPuchased(string sku)
    {
        // Reads the flag written by OnPurchaseResult; a missing key defaults to 0, meaning not
        // purchased.
        string purchase_key = iapKeyPrefix + sku;
        return (PlayerPrefs.GetInt(purchase_key, 0) == 1);
    }
}
