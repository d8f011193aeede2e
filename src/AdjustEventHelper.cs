/*
 * Starts the Adjust attribution and purchase SDKs with a token chosen per platform, records
 * purchase revenue events, and forwards attribution changes to DeltaDNAEventHelper. Init must run
 * before TrackPurchaseEvent; attribution data reaches OnAdjustAttributionChanged only through the
 * delegate that Init registers.
 */
using UnityEngine;
using System;
using com.adjust.sdk;
using com.adjust.sdk.purchase;

class AdjustEventHelper
{
    private static string PURCHASE_EVENT_TOKEN = "YOUR_ADJUST_PURCHASE_EVENT_TOKEN";

    public AdjustEventHelper()
    {
    }

    public static void Init(string iOSAppToken, string googlePlayAppToken)
    {
        // Only iOS gets iOSAppToken; every other platform, including the editor, gets
        // googlePlayAppToken.
        string appToken = Application.platform == RuntimePlatform.IPhonePlayer ? iOSAppToken : googlePlayAppToken;
        AdjustEnvironment environment = AdjustEnvironment.Production;
        AdjustLogLevel logLevel = AdjustLogLevel.Suppress;

        ADJPEnvironment purchaseEnvironment = ADJPEnvironment.Production;
        ADJPLogLevel purchaseLogLevel = ADJPLogLevel.Error;

        // An empty token skips all setup, so neither SDK starts and no attribution callback is
        // ever registered.
        if(appToken.Length > 0) {
            AdjustConfig config = new AdjustConfig(appToken, environment, true);
            config.setLogLevel(logLevel);
            config.setSendInBackground(true);
            // The second argument is the same name as the GameObject created on the next line.
            config.setAttributionChangedDelegate(OnAdjustAttributionChanged, "Adjust");
            new GameObject("Adjust").AddComponent<Adjust>();
            Adjust.start(config);

            ADJPConfig purchaseConfig = new ADJPConfig(appToken, purchaseEnvironment);
            purchaseConfig.SetLogLevel(purchaseLogLevel);
            new GameObject("AdjustPurchase").AddComponent<AdjustPurchase>();
            AdjustPurchase.Init(purchaseConfig);
        }
    }

    public static void TrackPurchaseEvent(double revenue, string currencyCode, string transactionId="")
    {
        Debug.Log("Adjust Track Purchase Event. Revenue : " + revenue + ", Currency : " + currencyCode + ", Transaction ID : " + transactionId);
        // Every purchase is recorded under the single fixed event token held in
        // PURCHASE_EVENT_TOKEN.
        AdjustEvent adjEvent = new AdjustEvent(PURCHASE_EVENT_TOKEN);
        adjEvent.setRevenue(revenue, currencyCode);
        // The transaction id is attached only when non-empty, so the default "" sends revenue
        // alone.
        if(transactionId!=null && transactionId.Length > 0) 
        {
            adjEvent.setTransactionId(transactionId);
        }
        Adjust.trackEvent(adjEvent);
    }

    public static void OnAdjustAttributionChanged(AdjustAttribution attribution)
    {
        // Attributions without a network are dropped, so DeltaDNA never gets an attribution event
        // with an empty acquisitionChannel.
        if(attribution.network == null || attribution.network.Length == 0) {
            return;
        }
        // Null fields become empty strings because TrackAdjustAttributionEvent reads Length on
        // each one and leaves out the empty ones.
        DeltaDNAEventHelper.TrackAdjustAttributionEvent(attribution.network, attribution.adgroup == null ? string.Empty : attribution.adgroup, attribution.campaign == null ? string.Empty : attribution.campaign,
            attribution.creative == null ? string.Empty : attribution.creative, attribution.trackerName == null ? string.Empty : attribution.trackerName, attribution.trackerToken == null ? string.Empty : attribution.trackerToken);
    }
}
