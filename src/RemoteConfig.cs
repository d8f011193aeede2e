/*
 * Looks up configuration strings by key. A non-empty PlayerPrefs value stored under "rmtcfg_"+key
 * wins; otherwise the default from a bundled plist is used. The defaults are read once, on the
 * first lookup, and cached for the session. The int and float getters parse that string and return
 * zero when no value exists.
 */
using System.Collections.Generic;
using UnityEngine;


public class RemoteConfig
{
    private static readonly string localConfigFile = "store/remoteconfig.plist";
    private static readonly string prefPrefix = "rmtcfg_";
    private static readonly string remoteConfigInitKey = "rmtcfg_inited";

    private static Dictionary<string, string> defaultValueDict = null;

    public static bool IsInited()
    {
        // Reads only the flag; nothing in this class sets it.
        return (PlayerPrefs.GetInt(remoteConfigInitKey, 0) == 1);
    }

    private static void ReadLocalConfigInfo()
    {
        // Once the dictionary exists, the plist is never read again.
        if (defaultValueDict != null) return;
        defaultValueDict = new Dictionary<string, string>();

        string str = WJUtils.ReadStreamingAssetsFileAllText(localConfigFile);
        List<object> obj = (List<object>)PlistCS.Plist.readPlist(System.Text.Encoding.UTF8.GetBytes(str));
        for (int l = 0; l < obj.Count; l++)
        {
            Dictionary<string, object> tmp = (Dictionary<string, object>)obj[l];
            string configId = (string)tmp["ConfigId"];
            string defaultValue = (string)tmp["DefaultValue"];
            // A ConfigId repeated in the plist makes Add throw.
            defaultValueDict.Add(configId, defaultValue);
        }
    }

    public static string GetRemoteConfigValue(string key)
    {
        if (defaultValueDict == null) ReadLocalConfigInfo();
        string pref_key = prefPrefix + key;
        string value = PlayerPrefs.GetString(pref_key, string.Empty);
        // An empty stored string counts as missing, so an empty remote value cannot override a
        // default.
        if (value != string.Empty) //Find from PlayerPrefs, return.
        {
            Debug.Log("RemoteConfig Unity - Remote Value Found : [" + key + ", " + value + "]");
            return value;
        }
        else //Find from defaultValueDict.
        {
            if (defaultValueDict.ContainsKey(key))
            {
                Debug.Log("RemoteConfig Unity - Local Value Found : [" + key + ", " + defaultValueDict[key] + "]");
                return defaultValueDict[key];
            }
            else
            {
                Debug.Log("RemoteConfig Unity - Value Not Found : " + key);
                // Callers of this method get null; the typed getters below turn it into zero.
                return null;
            }   // return null if no value found.
        }
    }

    public static int GetRemoteConfigIntValue(string key)
    {
        Debug.Log("RemoteConfig Unity - Get Remote Config Int Value : " + key);
        string value = GetRemoteConfigValue(key);
        if (value == null) return 0;
        // Uses the current culture and throws on text that is not an integer.
        return int.Parse(value);
    }

    public static float GetRemoteConfigFloatValue(string key)
    {
        Debug.Log("RemoteConfig Unity - Get Remote Config Float Value + " + key);
        string value = GetRemoteConfigValue(key);
        if (value == null) return 0f;
        // The invariant culture means "1.5" parses as 1.5 whatever the device locale.
        return float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
    }

    public static string GetRemoteConfigFacebookExperimentGroup()
    {
        return GetRemoteConfigValue("experiment_group");
    }
}
