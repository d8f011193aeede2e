/*
 * Holds a fixed table of RewardsTemplate1134 records, written out in code and keyed by the strings
 * "1" through "58", where each key maps to one itemId string. It follows the same pattern as
 * LevelTemplate: the static msData dictionary is filled once, on the first call to Dic(), and Lis
 * and Tem call Dic() before reading it. Tem joins its arguments with ":" for a single exact lookup
 * that returns null on a miss. Lis returns every record whose key starts with its arguments as
 * whole colon-separated segments.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

[System.Serializable]
public class RewardsTemplate1134
{
	/// <summary>
	/// One table shared by the whole process; Dic() hands out this same instance, so changes made
	/// through it are seen by Lis and Tem.
	/// </summary>
	static protected Dictionary<string, RewardsTemplate1134> msData = new Dictionary<string, RewardsTemplate1134>();

	/// <summary>
	/// Set once the fill in Dic() has started, so the entries are added only on the first call.
	/// </summary>
	static protected bool msIsInit = false;

	/// <summary>
	/// Matches the dictionary key the record is stored under: decimal numbers without leading
	/// zeros, compared as text.
	/// </summary>
	public string key;

	/// <summary>
	/// Text id, returned exactly as stored; this class does not check or interpret it.
	/// </summary>
	public string itemId;

	/// <summary>
	/// Returns every record whose key begins with the arguments as whole colon-separated segments;
	/// it returns an empty list, never null, when nothing matches.
	/// </summary>
	static public List<RewardsTemplate1134> Lis(params object[] keys)
	{
		Dic();
		var key = string.Empty;
		
		// Each argument is turned to text and followed by ":"; with no arguments the prefix stays
		// empty and every entry matches. A null argument throws NullReferenceException.
		foreach( var k in keys )
		{
			key += k.ToString() + ":";
		}
		var result = new List<RewardsTemplate1134>();
		foreach( var kv in msData )
		{
			// Lis(1) builds prefix "1:", which matches key "1" but not "10" to "19", because "10:"
			// does not start with "1:". A plain string prefix would have returned eleven records.
			if( (kv.Key.ToString() + ":").StartsWith(key))
			{
				result.Add(kv.Value);
			}
		}
		// Order follows the dictionary's enumeration, not numeric key order.
		return result;
	}

	/// <summary>
	/// Fills the table on first use and returns the same live dictionary on every call.
	/// </summary>
	static public Dictionary<string, RewardsTemplate1134> Dic()
	{
		if(!msIsInit)
		{
			// The flag is set before the entries are added, so this block runs at most once. A
			// repeated key would make Dictionary.Add throw ArgumentException, so each new entry
			// needs a key that is not already used.
			msIsInit = true;
			// Each entry creates a record, sets key and itemId, then adds it under its own key.
			var nRewards1 = new RewardsTemplate1134();
			nRewards1.key = "1";
			nRewards1.itemId = "curtain_03";
			msData.Add(nRewards1.key, nRewards1);

			var nRewards2 = new RewardsTemplate1134();
			nRewards2.key = "2";
			nRewards2.itemId = "wall_03";
			msData.Add(nRewards2.key, nRewards2);

			var nRewards3 = new RewardsTemplate1134();
			nRewards3.key = "3";
			nRewards3.itemId = "ground_03";
			msData.Add(nRewards3.key, nRewards3);

			var nRewards4 = new RewardsTemplate1134();
			nRewards4.key = "4";
			nRewards4.itemId = "cloth_03";
			msData.Add(nRewards4.key, nRewards4);

			var nRewards5 = new RewardsTemplate1134();
			nRewards5.key = "5";
			nRewards5.itemId = "hair_03";
			msData.Add(nRewards5.key, nRewards5);

			var nRewards6 = new RewardsTemplate1134();
			nRewards6.key = "6";
			nRewards6.itemId = "shoes_03";
			msData.Add(nRewards6.key, nRewards6);

			var nRewards7 = new RewardsTemplate1134();
			nRewards7.key = "7";
			nRewards7.itemId = "sofa_03";
			msData.Add(nRewards7.key, nRewards7);

			var nRewards8 = new RewardsTemplate1134();
			nRewards8.key = "8";
			nRewards8.itemId = "light_03";
			msData.Add(nRewards8.key, nRewards8);

			var nRewards9 = new RewardsTemplate1134();
			nRewards9.key = "9";
			nRewards9.itemId = "table_03";
			msData.Add(nRewards9.key, nRewards9);

			// Key "10" is a separate entry from "1"; Tem(1) and Lis(1) both return only the record
			// for "1", never this one.
			var nRewards10 = new RewardsTemplate1134();
			nRewards10.key = "10";
			nRewards10.itemId = "carpet_03";
			msData.Add(nRewards10.key, nRewards10);

			var nRewards11 = new RewardsTemplate1134();
			nRewards11.key = "11";
			nRewards11.itemId = "cloth_04";
			msData.Add(nRewards11.key, nRewards11);

			var nRewards12 = new RewardsTemplate1134();
			nRewards12.key = "12";
			nRewards12.itemId = "hair_04";
			msData.Add(nRewards12.key, nRewards12);

			var nRewards13 = new RewardsTemplate1134();
			nRewards13.key = "13";
			nRewards13.itemId = "shoes_04";
			msData.Add(nRewards13.key, nRewards13);

			var nRewards14 = new RewardsTemplate1134();
			nRewards14.key = "14";
			nRewards14.itemId = "curtain_04";
			msData.Add(nRewards14.key, nRewards14);

			var nRewards15 = new RewardsTemplate1134();
			nRewards15.key = "15";
			nRewards15.itemId = "wall_04";
			msData.Add(nRewards15.key, nRewards15);

			var nRewards16 = new RewardsTemplate1134();
			nRewards16.key = "16";
			nRewards16.itemId = "ground_04";
			msData.Add(nRewards16.key, nRewards16);

			var nRewards17 = new RewardsTemplate1134();
			nRewards17.key = "17";
			nRewards17.itemId = "cloth_05";
			msData.Add(nRewards17.key, nRewards17);

			var nRewards18 = new RewardsTemplate1134();
			nRewards18.key = "18";
			nRewards18.itemId = "hair_05";
			msData.Add(nRewards18.key, nRewards18);

			var nRewards19 = new RewardsTemplate1134();
			nRewards19.key = "19";
			nRewards19.itemId = "shoes_05";
			msData.Add(nRewards19.key, nRewards19);

			var nRewards20 = new RewardsTemplate1134();
			nRewards20.key = "20";
			nRewards20.itemId = "sofa_04";
			msData.Add(nRewards20.key, nRewards20);

			var nRewards21 = new RewardsTemplate1134();
			nRewards21.key = "21";
			nRewards21.itemId = "light_04";
			msData.Add(nRewards21.key, nRewards21);

			var nRewards22 = new RewardsTemplate1134();
			nRewards22.key = "22";
			nRewards22.itemId = "table_04";
			msData.Add(nRewards22.key, nRewards22);

			var nRewards23 = new RewardsTemplate1134();
			nRewards23.key = "23";
			nRewards23.itemId = "carpet_04";
			msData.Add(nRewards23.key, nRewards23);

			var nRewards24 = new RewardsTemplate1134();
			nRewards24.key = "24";
			nRewards24.itemId = "cloth_06";
			msData.Add(nRewards24.key, nRewards24);

			var nRewards25 = new RewardsTemplate1134();
			nRewards25.key = "25";
			nRewards25.itemId = "hair_06";
			msData.Add(nRewards25.key, nRewards25);

			var nRewards26 = new RewardsTemplate1134();
			nRewards26.key = "26";
			nRewards26.itemId = "shoes_06";
			msData.Add(nRewards26.key, nRewards26);

			var nRewards27 = new RewardsTemplate1134();
			nRewards27.key = "27";
			nRewards27.itemId = "curtain_05";
			msData.Add(nRewards27.key, nRewards27);

			var nRewards28 = new RewardsTemplate1134();
			nRewards28.key = "28";
			nRewards28.itemId = "wall_05";
			msData.Add(nRewards28.key, nRewards28);

			var nRewards29 = new RewardsTemplate1134();
			nRewards29.key = "29";
			nRewards29.itemId = "ground_05";
			msData.Add(nRewards29.key, nRewards29);

			var nRewards30 = new RewardsTemplate1134();
			nRewards30.key = "30";
			nRewards30.itemId = "cloth_07";
			msData.Add(nRewards30.key, nRewards30);

			var nRewards31 = new RewardsTemplate1134();
			nRewards31.key = "31";
			nRewards31.itemId = "hair_07";
			msData.Add(nRewards31.key, nRewards31);

			var nRewards32 = new RewardsTemplate1134();
			nRewards32.key = "32";
			nRewards32.itemId = "shoes_07";
			msData.Add(nRewards32.key, nRewards32);

			var nRewards33 = new RewardsTemplate1134();
			nRewards33.key = "33";
			nRewards33.itemId = "sofa_05";
			msData.Add(nRewards33.key, nRewards33);

			var nRewards34 = new RewardsTemplate1134();
			nRewards34.key = "34";
			nRewards34.itemId = "light_05";
			msData.Add(nRewards34.key, nRewards34);

			var nRewards35 = new RewardsTemplate1134();
			nRewards35.key = "35";
			nRewards35.itemId = "table_05";
			msData.Add(nRewards35.key, nRewards35);

			var nRewards36 = new RewardsTemplate1134();
			nRewards36.key = "36";
			nRewards36.itemId = "carpet_05";
			msData.Add(nRewards36.key, nRewards36);

			var nRewards37 = new RewardsTemplate1134();
			nRewards37.key = "37";
			nRewards37.itemId = "cloth_08";
			msData.Add(nRewards37.key, nRewards37);

			var nRewards38 = new RewardsTemplate1134();
			nRewards38.key = "38";
			nRewards38.itemId = "hair_08";
			msData.Add(nRewards38.key, nRewards38);

			var nRewards39 = new RewardsTemplate1134();
			nRewards39.key = "39";
			nRewards39.itemId = "shoes_08";
			msData.Add(nRewards39.key, nRewards39);

			// Ids do not follow key order: key "40" maps to a "_02" suffix while earlier keys use
			// "_03" and above, so callers cannot work out an id from its key.
			var nRewards40 = new RewardsTemplate1134();
			nRewards40.key = "40";
			nRewards40.itemId = "curtain_02";
			msData.Add(nRewards40.key, nRewards40);

			var nRewards41 = new RewardsTemplate1134();
			nRewards41.key = "41";
			nRewards41.itemId = "wall_02";
			msData.Add(nRewards41.key, nRewards41);

			var nRewards42 = new RewardsTemplate1134();
			nRewards42.key = "42";
			nRewards42.itemId = "ground_02";
			msData.Add(nRewards42.key, nRewards42);

			var nRewards43 = new RewardsTemplate1134();
			nRewards43.key = "43";
			nRewards43.itemId = "cloth_09";
			msData.Add(nRewards43.key, nRewards43);

			var nRewards44 = new RewardsTemplate1134();
			nRewards44.key = "44";
			nRewards44.itemId = "hair_09";
			msData.Add(nRewards44.key, nRewards44);

			var nRewards45 = new RewardsTemplate1134();
			nRewards45.key = "45";
			nRewards45.itemId = "shoes_09";
			msData.Add(nRewards45.key, nRewards45);

			var nRewards46 = new RewardsTemplate1134();
			nRewards46.key = "46";
			nRewards46.itemId = "sofa_02";
			msData.Add(nRewards46.key, nRewards46);

			var nRewards47 = new RewardsTemplate1134();
			nRewards47.key = "47";
			nRewards47.itemId = "light_02";
			msData.Add(nRewards47.key, nRewards47);

			var nRewards48 = new RewardsTemplate1134();
			nRewards48.key = "48";
			nRewards48.itemId = "table_02";
			msData.Add(nRewards48.key, nRewards48);

			var nRewards49 = new RewardsTemplate1134();
			nRewards49.key = "49";
			nRewards49.itemId = "carpet_02";
			msData.Add(nRewards49.key, nRewards49);

			var nRewards50 = new RewardsTemplate1134();
			nRewards50.key = "50";
			nRewards50.itemId = "cloth_10";
			msData.Add(nRewards50.key, nRewards50);

			var nRewards51 = new RewardsTemplate1134();
			nRewards51.key = "51";
			nRewards51.itemId = "hair_10";
			msData.Add(nRewards51.key, nRewards51);

			var nRewards52 = new RewardsTemplate1134();
			nRewards52.key = "52";
			nRewards52.itemId = "shoes_10";
			msData.Add(nRewards52.key, nRewards52);

			var nRewards53 = new RewardsTemplate1134();
			nRewards53.key = "53";
			nRewards53.itemId = "cloth_11";
			msData.Add(nRewards53.key, nRewards53);

			var nRewards54 = new RewardsTemplate1134();
			nRewards54.key = "54";
			nRewards54.itemId = "hair_11";
			msData.Add(nRewards54.key, nRewards54);

			var nRewards55 = new RewardsTemplate1134();
			nRewards55.key = "55";
			nRewards55.itemId = "shoes_11";
			msData.Add(nRewards55.key, nRewards55);

			var nRewards56 = new RewardsTemplate1134();
			nRewards56.key = "56";
			nRewards56.itemId = "cloth_02";
			msData.Add(nRewards56.key, nRewards56);

			var nRewards57 = new RewardsTemplate1134();
			nRewards57.key = "57";
			nRewards57.itemId = "hair_02";
			msData.Add(nRewards57.key, nRewards57);

			// Last entry; the table holds 58 records with keys "1" to "58" and no gaps.
			var nRewards58 = new RewardsTemplate1134();
			nRewards58.key = "58";
			nRewards58.itemId = "shoes_02";
			msData.Add(nRewards58.key, nRewards58);

		}
		// The same instance is returned on every call, whether it was just filled or filled
		// earlier.
		return msData;
	}

	/// <summary>
	/// Exact-key lookup: the arguments are joined with ":" and a missing key returns null.
	/// </summary>
	static public RewardsTemplate1134 Tem(params object[] keys)
	{
		Dic();
		// Needs at least one argument, or keys[0] throws IndexOutOfRangeException. Tem(5) builds
		// "5" and returns the record with itemId "hair_03"; Tem("05") builds "05", which is not a
		// key, so it returns null.
		StringBuilder key = new StringBuilder(keys[0].ToString());
		if (keys.Length > 1)
		{
			for (int i = 1; i < keys.Length; i++)
			{
				key.Append(":").Append(keys[i].ToString());
			}
		}

		RewardsTemplate1134 result;
		// One exact, case-sensitive dictionary lookup; unlike Lis, no prefix matching is done.
		if (msData.TryGetValue(key.ToString(), out result))
		{
			return result;
		}
		// Callers must check for null before reading itemId.
		return null;
	}
		
}
