/*
 * Holds a fixed, lazily built table of roller templates, each pairing a category key with an icon
 * name and a comma-separated list of item names. Dic fills the shared static dictionary on its
 * first call and returns it. Lis and Tem both call Dic first, so either can be used without setup.
 * Lis gathers entries by a colon-delimited key prefix, while Tem looks up one entry by its exact
 * colon-joined key.
 */
using System.Collections.Generic;
using System;
using System.Text;


public class RollerTemplate
{

	public string key;
	public string Icon;
	/// <summary>
	/// Kept as one comma-separated string; nothing in this class splits it into separate item
	/// names.
	/// </summary>
	public string Items;

	public RollerTemplate()
	{

	}
	
	/// <summary>
	/// Appends ':' after each argument, then returns every entry whose key plus ':' starts with
	/// that text. Lis("hair") builds "hair:", which matches "hair" but would not match a key such
	/// as "hairs". Lis() builds an empty prefix and so returns all entries.
	/// </summary>
	public static List<RollerTemplate> Lis(params object[] keys)
	{
		Dic();
		string key = string.Empty;
		foreach (var k in keys)
			key += k.ToString() + ":";

		List<RollerTemplate> lis = new List<RollerTemplate>();
		foreach (var kv in msData)
		{
			if ((kv.Key + ":").StartsWith(key))
			{
				lis.Add(kv.Value);
				continue;
			}
		}
		return lis;
	}

	/// <summary>
	/// Shared by all callers and filled once, by the first call to Dic.
	/// </summary>
	protected static Dictionary<string, RollerTemplate> msData = new Dictionary<string, RollerTemplate>();

	protected static bool msIsInit = false;

	public static Dictionary<string, RollerTemplate> Dic()
	{
		// The flag is set before filling and the ten keys are distinct, so each Add meets a new
		// key.
		if (!msIsInit)
		{
			msIsInit = true;
			{
				var temp = new RollerTemplate();
				temp.key = "hair";
				temp.Icon = "icon_toufa";
				temp.Items = "hair_01,hair_02,hair_03,hair_04,hair_05,hair_06,hair_07,hair_08,hair_09,hair_10,hair_11";
				msData.Add(temp.key, temp);
			}
			{
				var temp = new RollerTemplate();
				temp.key = "cloth";
				temp.Icon = "icon_fuzhuang";
				temp.Items = "cloth_01,cloth_02,cloth_03,cloth_04,cloth_05,cloth_06,cloth_07,cloth_08,cloth_09,cloth_10,cloth_11";
				msData.Add(temp.key, temp);
			}
			{
				var temp = new RollerTemplate();
				temp.key = "shoes";
				temp.Icon = "icon_xiezi";
				temp.Items = "shoes_01,shoes_02,shoes_03,shoes_04,shoes_05,shoes_06,shoes_07,shoes_08,shoes_09,shoes_10,shoes_11";
				msData.Add(temp.key, temp);
			}
			{
				var temp = new RollerTemplate();
				temp.key = "curtain";
				temp.Icon = "icon_chuanglian";
				temp.Items = "curtain_01,curtain_02,curtain_03,curtain_04,curtain_05";
				msData.Add(temp.key, temp);
			}
			{
				var temp = new RollerTemplate();
				temp.key = "wall";
				temp.Icon = "icon_qiangzhi";
				temp.Items = "wall_01,wall_02,wall_03,wall_04,wall_05";
				msData.Add(temp.key, temp);
			}
			{
				var temp = new RollerTemplate();
				temp.key = "ground";
				temp.Icon = "icon_diban";
				temp.Items = "ground_01,ground_02,ground_03,ground_04,ground_05";
				msData.Add(temp.key, temp);
			}
			{
				var temp = new RollerTemplate();
				temp.key = "sofa";
				temp.Icon = "icon_shafa";
				temp.Items = "sofa_01,sofa_02,sofa_03,sofa_04,sofa_05";
				msData.Add(temp.key, temp);
			}
			{
				var temp = new RollerTemplate();
				temp.key = "light";
				temp.Icon = "icon_deng";
				temp.Items = "light_01,light_02,light_03,light_04,light_05";
				msData.Add(temp.key, temp);
			}
			{
				var temp = new RollerTemplate();
				temp.key = "table";
				temp.Icon = "icon_zhuozi";
				temp.Items = "table_01,table_02,table_03,table_04,table_05";
				msData.Add(temp.key, temp);
			}
			{
				var temp = new RollerTemplate();
				temp.key = "carpet";
				temp.Icon = "icon_ditan";
				temp.Items = "carpet_01,carpet_02,carpet_03,carpet_04,carpet_05";
				msData.Add(temp.key, temp);
			}
		}
		return msData;
	}

	/// <summary>
	/// Needs at least one key. Parts are joined with ':', so Tem("sofa") looks up "sofa"; a key
	/// with no entry yields null.
	/// </summary>
	public static RollerTemplate Tem(params object[] keys)
	{
		Dic();
		StringBuilder sb = new StringBuilder(keys[0].ToString());
		if (keys.Length > 1)
		{
			for (int i = 1; i < keys.Length; i++)
			{
				sb.Append(':').Append(keys[i].ToString());
			}
		}
		RollerTemplate temp;
		if (msData.TryGetValue(sb.ToString(), out temp))
		{
			return temp;
		}
		return null;
	}


}
