/*
 * Holds a fixed table of reward entries, each pairing a string key with an item id, kept in a
 * static dictionary that is filled on first use. Dic fills the shared table once and returns it,
 * and both lookup methods call it first, so callers never have to set it up themselves. Tem finds
 * one entry by an exact key built from its arguments, while Lis collects every entry whose key
 * begins with the given parts.
 */
using System.Collections.Generic;
using System.Text;

public class RewardsTemplate
{
	protected static Dictionary<string, RewardsTemplate> msData = new Dictionary<string, RewardsTemplate>();
	/// <summary>
	/// Guards the one-time fill so that later calls to Dic skip the adds; without it a second pass
	/// would throw, because Dictionary.Add rejects a key that is already present.
	/// </summary>
	protected static bool msIsInit = false;

	public string key;
	public string itemId;

	public RewardsTemplate()
	{
	}
	
	public static List<RewardsTemplate> Lis(params object[] keys)
	{
		Dic();
		string key = string.Empty;
		foreach(var s in keys)
		{
			// Each part gets a trailing colon, so Lis(1) builds the prefix "1:".
			key = key + s.ToString() + ":";
		}
		List<RewardsTemplate> values = new List<RewardsTemplate>();
		foreach(var kvp in msData)
		{
			// A colon is added to the stored key as well, so the prefix "1:" matches "1:" but not
			// "10:" or "11:", which a plain StartsWith("1") would wrongly include.
			if((kvp.Key.ToString() + ":").StartsWith(key))
			{
				values.Add(kvp.Value);
			}
		}
		return values;
	}

	public static Dictionary<string, RewardsTemplate> Dic()
	{
		if(!msIsInit)
		{
			// The flag is set before the table is filled, so no second fill starts even if an Add
			// fails partway.
			msIsInit = true;
			RewardsTemplate st = null;
		st = new RewardsTemplate();
			st.key = "1";
			st.itemId = "cloth_04";
			msData.Add(st.key, st);
		st = new RewardsTemplate();
			st.key = "2";
			st.itemId = "hair_04";
			msData.Add(st.key, st);
		st = new RewardsTemplate();
			st.key = "3";
			st.itemId = "shoes_04";
			msData.Add(st.key, st);
		st = new RewardsTemplate();
			st.key = "4";
			st.itemId = "cloth_05";
			msData.Add(st.key, st);
		st = new RewardsTemplate();
			st.key = "5";
			st.itemId = "hair_05";
			msData.Add(st.key, st);
		st = new RewardsTemplate();
			st.key = "6";
			st.itemId = "shoes_05";
			msData.Add(st.key, st);
		st = new RewardsTemplate();
			st.key = "7";
			st.itemId = "cloth_06";
			msData.Add(st.key, st);
		st = new RewardsTemplate();
			st.key = "8";
			st.itemId = "hair_06";
			msData.Add(st.key, st);
		st = new RewardsTemplate();
			st.key = "9";
			st.itemId = "shoes_06";
			msData.Add(st.key, st);
		st = new RewardsTemplate();
			st.key = "10";
			st.itemId = "cloth_07";
			msData.Add(st.key, st);
		st = new RewardsTemplate();
			st.key = "11";
			st.itemId = "hair_07";
			msData.Add(st.key, st);
		st = new RewardsTemplate();
			st.key = "12";
			st.itemId = "shoes_07";
			msData.Add(st.key, st);
		st = new RewardsTemplate();
			st.key = "13";
			st.itemId = "cloth_08";
			msData.Add(st.key, st);
		st = new RewardsTemplate();
			st.key = "14";
			st.itemId = "hair_08";
			msData.Add(st.key, st);
		st = new RewardsTemplate();
			st.key = "15";
			st.itemId = "shoes_08";
			msData.Add(st.key, st);
		st = new RewardsTemplate();
			st.key = "16";
			st.itemId = "curtain_04";
			msData.Add(st.key, st);
		st = new RewardsTemplate();
			st.key = "17";
			st.itemId = "wall_04";
			msData.Add(st.key, st);
		st = new RewardsTemplate();
			st.key = "18";
			st.itemId = "ground_04";
			msData.Add(st.key, st);
		st = new RewardsTemplate();
			st.key = "19";
			st.itemId = "sofa_04";
			msData.Add(st.key, st);
		st = new RewardsTemplate();
			st.key = "20";
			st.itemId = "light_04";
			msData.Add(st.key, st);
		st = new RewardsTemplate();
			st.key = "21";
			st.itemId = "table_04";
			msData.Add(st.key, st);
		st = new RewardsTemplate();
			st.key = "22";
			st.itemId = "carpet_04";
			msData.Add(st.key, st);
		st = new RewardsTemplate();
			st.key = "23";
			st.itemId = "cloth_09";
			msData.Add(st.key, st);
		st = new RewardsTemplate();
			st.key = "24";
			st.itemId = "cloth_10";
			msData.Add(st.key, st);
		}
		return msData;
	}

	public static RewardsTemplate Tem(params object[] keys)
	{
		Dic();
		// Needs at least one key, since keys[0] is read directly. Parts are joined with ":" and no
		// trailing colon, so Tem(7) looks up "7".
		StringBuilder key = new StringBuilder(keys[0].ToString());
		if(keys.Length > 1)
		{
			for(int i = 1; i < keys.Length; i++)
				key.Append(":").Append(keys[i].ToString());
		}
		RewardsTemplate result;
		if(msData.TryGetValue(key.ToString(), out result))
		{
			return result;
		}
		// A key that is not in the table gives null rather than an exception, so callers must
		// check the result.
		return null;
	}
}
