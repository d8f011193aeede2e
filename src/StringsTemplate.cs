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
}
