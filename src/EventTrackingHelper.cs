/*
 * A static facade that forwards every tracking call unchanged to FacebookEventHelper, so callers
 * do not depend on the Facebook types directly.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventTrackingHelper
{
    public EventTrackingHelper()
    {
    }

    public static void TrackEvent(string eventName)
    {
        FacebookEventHelper.TrackEvent(eventName);
    }

    /// <summary>
    /// Copies the string values into an object-valued dictionary because FacebookEventHelper's
    /// overload takes Dictionary&lt;string, object&gt;; an empty input sends an event with no
    /// parameters.
    /// </summary>
    public static void TrackEvent(string eventName, Dictionary<string, string> parameters)
    {
        Dictionary<string, object> paramList = new Dictionary<string, object>();
        foreach (KeyValuePair<string, string> entry in parameters)
        {
            paramList.Add(entry.Key, entry.Value);
        }
        FacebookEventHelper.TrackEvent(eventName, paramList);
    }

    public static void TrackLevelAchievedEvent(int level)
    {
        FacebookEventHelper.TrackLevelAchievedEvent(level);
    }

    public static void TrackTutorialCompleteEvent(string tutorialId, string tutorialName)
    {
        FacebookEventHelper.TrackTutorialCompleteEvent(tutorialId, tutorialName);
    }

    /// <summary>
    /// Revenue passes through as a float with no conversion.
    /// </summary>
    public static void TrackPuchaseEvent(float revenue, string currency, string skuId, string skuName)
    {
        FacebookEventHelper.TrackPurchaseEvent(revenue, currency, skuId, skuName);
    }
}
