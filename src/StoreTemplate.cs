/*
 * Keeps a static table of in-app products that Dic fills once, on first use, with a single entry;
 * Lis and Tem both call Dic first. Tem finds the keys joined with ':' exactly, while Lis matches
 * whole leading segments of a key.
 */
using System.Collections.Generic;
using System;
using System.Text;


/// <summary>
/// One in-app product: key is the game's product key, IapId the store SKU.
/// </summary>
public class StoreTemplate
{

	public string key;
	public string IapId;

	public StoreTemplate()
	{

	}
	
	public static List<StoreTemplate> Lis(params object[] keys)
	{
		Dic();
		// For example, Lis("NoAds") builds "NoAds:", which matches "NoAds" plus ':' but would not
		// match a key "NoAdsX"; no keys build "" and return every entry.
		string key = string.Empty;
		foreach (var k in keys)
			key += k.ToString() + ":";

		List<StoreTemplate> lis = new List<StoreTemplate>();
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

	protected static Dictionary<string, StoreTemplate> msData = new Dictionary<string, StoreTemplate>();

	protected static bool msIsInit = false;

	public static Dictionary<string, StoreTemplate> Dic()
	{
		if (!msIsInit)
		{
			msIsInit = true;
			{
				var temp = new StoreTemplate();
				temp.key = "NoAds";
				temp.IapId = "st20200318stgnoads";
				msData.Add(temp.key, temp);
			}
		}
		return msData;
	}

	public static StoreTemplate Tem(params object[] keys)
	{
		Dic();
		// keys[0] is read without a length check, so Tem with no arguments throws.
		StringBuilder sb = new StringBuilder(keys[0].ToString());
		if (keys.Length > 1)
		{
			for (int i = 1; i < keys.Length; i++)
			{
				sb.Append(':').Append(keys[i].ToString());
			}
		}
		StoreTemplate temp;
		if (msData.TryGetValue(sb.ToString(), out temp))
		{
			return temp;
		}
		return null;
	}


}
