using UnityEngine;

/// <summary>
/// The configuration the server sends, kept in PlayerPrefs under its own keys.
/// </summary>
public static class GameSetting
{
    public static string GetConfig(string key, string def)
    {
        return PlayerPrefs.GetString(key, def);
    }

    public static int GetConfig_Int(string key, int def)
    {
        return PlayerPrefs.GetInt(key, def);
    }

    public static void SetConfig(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public static void SetConfig(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }
}
