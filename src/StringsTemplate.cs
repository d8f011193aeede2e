using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Strings Template
/// </summary>
public partial class StringsTemplate
{
    public string key;
    public string text_zh;
    public string text_en;
    public string text_jp;
    public string text_kr;
    public string text_fr;
    public string text_de;
    public string text_ru;
    public string text_cht;
    public string text_vi;
    public string text_it;
    public string text_br;


    public static List<StringsTemplate> Lis(params object[] keys)
    {
        // Called first so msData is populated before the scan.
        StringsTemplate.Dic();
        // With no keys the prefix stays empty, so every entry is returned.
        string warefareKey = string.Empty;
        foreach (var subKey in keys)
        {
            warefareKey += subKey.ToString() + ":";
        }

        List<StringsTemplate> list = new List<StringsTemplate>();
        foreach (var item in StringsTemplate.msData)
        {
            // Appending ":" to each stored key lets a prefix match only whole key parts: keys
            // ("a") give "a:", which matches "a:b:" but not "ab:".
            var keyStr = item.Key.ToString() + ":";
            if (keyStr.StartsWith(warefareKey))
            {
                list.Add(item.Value);
            }
        }

        return list;
    }

    public static Dictionary<string, StringsTemplate> Dic()
    {
        // Only text_en is filled; the other language columns stay null.
        if (!msIsInit)
        {
            msIsInit = true;
            {
                var temp = new StringsTemplate();
                temp.key = "10000";
                temp.text_en = "Please wait.";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "10013";
                temp.text_en = "No network connection.";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "10014";
                temp.text_en = "The video is not ready yet. Please try again later.";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "10016";
                temp.text_en = "This level is locked.";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "10025";
                temp.text_en = "Come and play this game with me!";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "10026";
                temp.text_en = "The video failed. Please try again.";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "10028";
                temp.text_en = "Day {0}";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "10029";
                temp.text_en = "https://example.com/privacy";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "10037";
                temp.text_en = "Level {0}";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "10040";
                temp.text_en = "Loading failed. Please try again.";
                msData.Add(temp.key, temp);
            }
        }
        return msData;
    }
}
