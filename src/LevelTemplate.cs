/*
 * Holds a fixed table of LevelTemplate records, written out in code and keyed by the strings
 * "1001" through "1114", where each record carries a Bar value and a coins value, both as text.
 * The table lives in the static msData dictionary and is filled only once, on the first call to
 * Dic(). Lis and Tem both call Dic() before reading, so callers never need to set the table up
 * themselves. Tem joins its arguments with ":" and does one exact lookup, returning null on a
 * miss. Lis scans every entry and returns those whose key matches its arguments as whole
 * colon-separated leading segments. Every key here is a single segment, so Tem with one argument
 * is the plain lookup, and Lis with one argument returns at most one record.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Unity serializes only the public instance fields key, Bar and coins; the static table and the
/// init flag are not part of any serialized instance.
/// </summary>
[System.Serializable]
public class LevelTemplate
{
	/// <summary>
	/// One table shared by the whole process, keyed by the same string that is stored in each
	/// record's key field. Dic() returns this very instance, so anything a caller adds or removes
	/// through that reference is seen by later Lis and Tem calls.
	/// </summary>
	static protected Dictionary<string, LevelTemplate> msData = new Dictionary<string, LevelTemplate>();

	/// <summary>
	/// Guards the one-time fill in Dic(); once this is true the fill block is skipped, so the table
	/// is built at most once.
	/// </summary>
	static protected bool msIsInit = false;

	/// <summary>
	/// Lookup key, identical to the dictionary key the record is stored under. The values are
	/// four-digit numbers written as text and are compared as text, so Tem(1001) finds "1001" but
	/// Tem("01001") does not.
	/// </summary>
	public string key;

	/// <summary>
	/// Stored as text and is either "30" or "40" in this table; callers must parse it themselves if
	/// they need a number.
	/// </summary>
	public string Bar;

	/// <summary>
	/// Also stored as text: "10" for keys 1001 to 1003, "20" for 1004 and "30" from 1005 onward.
	/// </summary>
	public string coins;

	/// <summary>
	/// Returns every record whose key begins with the given arguments as whole segments. Each
	/// argument is turned to text with ToString() and followed by ":", so the arguments act as a
	/// prefix path rather than a plain string prefix.
	/// </summary>
	static public List<LevelTemplate> Lis(params object[] keys)
	{
		// Fills the table before it is scanned; without this call, a first call to Lis would see
		// an empty dictionary and return an empty list.
		Dic();
		var key = string.Empty;
		
		// Builds the prefix with a colon after every part: Lis(1001) gives "1001:", while Lis()
		// with no arguments leaves it empty. A null argument throws NullReferenceException at
		// ToString().
		foreach( var k in keys )
		{
			key += k.ToString() + ":";
		}
		var result = new List<LevelTemplate>();
		// A full linear scan over all 114 entries; the result follows the dictionary's enumeration
		// order, which is not guaranteed to be key order.
		foreach( var kv in msData )
		{
			// Appending ":" to the stored key makes the test match on segment boundaries. For
			// prefix "100:", key "1001" becomes "1001:" and does not match, while prefix "1001:"
			// matches it exactly. An empty prefix matches every entry, so Lis() returns the whole
			// table.
			if( (kv.Key.ToString() + ":").StartsWith(key))
			{
				result.Add(kv.Value);
			}
		}
		// Never null: a prefix that matches nothing yields an empty list. Passing a second
		// argument, as in Lis(1001, 1), always yields an empty list here because no key contains a
		// colon.
		return result;
	}

	/// <summary>
	/// Fills the table on first use and returns the live dictionary on every call, so callers
	/// reading it directly see the same records that Lis and Tem use.
	/// </summary>
	static public Dictionary<string, LevelTemplate> Dic()
	{
		if(!msIsInit)
		{
			// The flag is raised before any entry is added, so the block runs at most once.
			// Dictionary.Add throws ArgumentException on a repeated key, so each new entry below
			// needs a key that is not already used.
			msIsInit = true;
			// Each entry follows the same three steps: create a record, set key, Bar and coins,
			// then add it under its own key.
			var nMain1001 = new LevelTemplate();
			nMain1001.key = "1001";
			nMain1001.Bar = "30";
			nMain1001.coins = "10";
			msData.Add(nMain1001.key, nMain1001);

			var nMain1002 = new LevelTemplate();
			nMain1002.key = "1002";
			nMain1002.Bar = "30";
			nMain1002.coins = "10";
			msData.Add(nMain1002.key, nMain1002);

			// First entry with Bar "40". From here every third key (1003, 1006, 1009 and so on up
			// to 1114) has "40", and the others have "30".
			var nMain1003 = new LevelTemplate();
			nMain1003.key = "1003";
			nMain1003.Bar = "40";
			nMain1003.coins = "10";
			msData.Add(nMain1003.key, nMain1003);

			// The only entry with coins "20".
			var nMain1004 = new LevelTemplate();
			nMain1004.key = "1004";
			nMain1004.Bar = "30";
			nMain1004.coins = "20";
			msData.Add(nMain1004.key, nMain1004);

			// From 1005 onward every entry has coins "30".
			var nMain1005 = new LevelTemplate();
			nMain1005.key = "1005";
			nMain1005.Bar = "30";
			nMain1005.coins = "30";
			msData.Add(nMain1005.key, nMain1005);

			var nMain1006 = new LevelTemplate();
			nMain1006.key = "1006";
			nMain1006.Bar = "40";
			nMain1006.coins = "30";
			msData.Add(nMain1006.key, nMain1006);

			var nMain1007 = new LevelTemplate();
			nMain1007.key = "1007";
			nMain1007.Bar = "30";
			nMain1007.coins = "30";
			msData.Add(nMain1007.key, nMain1007);

			var nMain1008 = new LevelTemplate();
			nMain1008.key = "1008";
			nMain1008.Bar = "30";
			nMain1008.coins = "30";
			msData.Add(nMain1008.key, nMain1008);

			var nMain1009 = new LevelTemplate();
			nMain1009.key = "1009";
			nMain1009.Bar = "40";
			nMain1009.coins = "30";
			msData.Add(nMain1009.key, nMain1009);

			var nMain1010 = new LevelTemplate();
			nMain1010.key = "1010";
			nMain1010.Bar = "30";
			nMain1010.coins = "30";
			msData.Add(nMain1010.key, nMain1010);

			var nMain1011 = new LevelTemplate();
			nMain1011.key = "1011";
			nMain1011.Bar = "30";
			nMain1011.coins = "30";
			msData.Add(nMain1011.key, nMain1011);

			var nMain1012 = new LevelTemplate();
			nMain1012.key = "1012";
			nMain1012.Bar = "40";
			nMain1012.coins = "30";
			msData.Add(nMain1012.key, nMain1012);

			var nMain1013 = new LevelTemplate();
			nMain1013.key = "1013";
			nMain1013.Bar = "30";
			nMain1013.coins = "30";
			msData.Add(nMain1013.key, nMain1013);

			var nMain1014 = new LevelTemplate();
			nMain1014.key = "1014";
			nMain1014.Bar = "30";
			nMain1014.coins = "30";
			msData.Add(nMain1014.key, nMain1014);

			var nMain1015 = new LevelTemplate();
			nMain1015.key = "1015";
			nMain1015.Bar = "40";
			nMain1015.coins = "30";
			msData.Add(nMain1015.key, nMain1015);

			var nMain1016 = new LevelTemplate();
			nMain1016.key = "1016";
			nMain1016.Bar = "30";
			nMain1016.coins = "30";
			msData.Add(nMain1016.key, nMain1016);

			var nMain1017 = new LevelTemplate();
			nMain1017.key = "1017";
			nMain1017.Bar = "30";
			nMain1017.coins = "30";
			msData.Add(nMain1017.key, nMain1017);

			var nMain1018 = new LevelTemplate();
			nMain1018.key = "1018";
			nMain1018.Bar = "40";
			nMain1018.coins = "30";
			msData.Add(nMain1018.key, nMain1018);

			var nMain1019 = new LevelTemplate();
			nMain1019.key = "1019";
			nMain1019.Bar = "30";
			nMain1019.coins = "30";
			msData.Add(nMain1019.key, nMain1019);

			var nMain1020 = new LevelTemplate();
			nMain1020.key = "1020";
			nMain1020.Bar = "30";
			nMain1020.coins = "30";
			msData.Add(nMain1020.key, nMain1020);

			var nMain1021 = new LevelTemplate();
			nMain1021.key = "1021";
			nMain1021.Bar = "40";
			nMain1021.coins = "30";
			msData.Add(nMain1021.key, nMain1021);

			var nMain1022 = new LevelTemplate();
			nMain1022.key = "1022";
			nMain1022.Bar = "30";
			nMain1022.coins = "30";
			msData.Add(nMain1022.key, nMain1022);

			var nMain1023 = new LevelTemplate();
			nMain1023.key = "1023";
			nMain1023.Bar = "30";
			nMain1023.coins = "30";
			msData.Add(nMain1023.key, nMain1023);

			var nMain1024 = new LevelTemplate();
			nMain1024.key = "1024";
			nMain1024.Bar = "40";
			nMain1024.coins = "30";
			msData.Add(nMain1024.key, nMain1024);

			var nMain1025 = new LevelTemplate();
			nMain1025.key = "1025";
			nMain1025.Bar = "30";
			nMain1025.coins = "30";
			msData.Add(nMain1025.key, nMain1025);

			var nMain1026 = new LevelTemplate();
			nMain1026.key = "1026";
			nMain1026.Bar = "30";
			nMain1026.coins = "30";
			msData.Add(nMain1026.key, nMain1026);

			var nMain1027 = new LevelTemplate();
			nMain1027.key = "1027";
			nMain1027.Bar = "40";
			nMain1027.coins = "30";
			msData.Add(nMain1027.key, nMain1027);

			var nMain1028 = new LevelTemplate();
			nMain1028.key = "1028";
			nMain1028.Bar = "30";
			nMain1028.coins = "30";
			msData.Add(nMain1028.key, nMain1028);

			var nMain1029 = new LevelTemplate();
			nMain1029.key = "1029";
			nMain1029.Bar = "30";
			nMain1029.coins = "30";
			msData.Add(nMain1029.key, nMain1029);

			var nMain1030 = new LevelTemplate();
			nMain1030.key = "1030";
			nMain1030.Bar = "40";
			nMain1030.coins = "30";
			msData.Add(nMain1030.key, nMain1030);

			var nMain1031 = new LevelTemplate();
			nMain1031.key = "1031";
			nMain1031.Bar = "30";
			nMain1031.coins = "30";
			msData.Add(nMain1031.key, nMain1031);

			var nMain1032 = new LevelTemplate();
			nMain1032.key = "1032";
			nMain1032.Bar = "30";
			nMain1032.coins = "30";
			msData.Add(nMain1032.key, nMain1032);

			var nMain1033 = new LevelTemplate();
			nMain1033.key = "1033";
			nMain1033.Bar = "40";
			nMain1033.coins = "30";
			msData.Add(nMain1033.key, nMain1033);

			var nMain1034 = new LevelTemplate();
			nMain1034.key = "1034";
			nMain1034.Bar = "30";
			nMain1034.coins = "30";
			msData.Add(nMain1034.key, nMain1034);

			var nMain1035 = new LevelTemplate();
			nMain1035.key = "1035";
			nMain1035.Bar = "30";
			nMain1035.coins = "30";
			msData.Add(nMain1035.key, nMain1035);

			var nMain1036 = new LevelTemplate();
			nMain1036.key = "1036";
			nMain1036.Bar = "40";
			nMain1036.coins = "30";
			msData.Add(nMain1036.key, nMain1036);

			var nMain1037 = new LevelTemplate();
			nMain1037.key = "1037";
			nMain1037.Bar = "30";
			nMain1037.coins = "30";
			msData.Add(nMain1037.key, nMain1037);

			var nMain1038 = new LevelTemplate();
			nMain1038.key = "1038";
			nMain1038.Bar = "30";
			nMain1038.coins = "30";
			msData.Add(nMain1038.key, nMain1038);

			var nMain1039 = new LevelTemplate();
			nMain1039.key = "1039";
			nMain1039.Bar = "40";
			nMain1039.coins = "30";
			msData.Add(nMain1039.key, nMain1039);

			var nMain1040 = new LevelTemplate();
			nMain1040.key = "1040";
			nMain1040.Bar = "30";
			nMain1040.coins = "30";
			msData.Add(nMain1040.key, nMain1040);

			var nMain1041 = new LevelTemplate();
			nMain1041.key = "1041";
			nMain1041.Bar = "30";
			nMain1041.coins = "30";
			msData.Add(nMain1041.key, nMain1041);

			var nMain1042 = new LevelTemplate();
			nMain1042.key = "1042";
			nMain1042.Bar = "40";
			nMain1042.coins = "30";
			msData.Add(nMain1042.key, nMain1042);

			var nMain1043 = new LevelTemplate();
			nMain1043.key = "1043";
			nMain1043.Bar = "30";
			nMain1043.coins = "30";
			msData.Add(nMain1043.key, nMain1043);

			var nMain1044 = new LevelTemplate();
			nMain1044.key = "1044";
			nMain1044.Bar = "30";
			nMain1044.coins = "30";
			msData.Add(nMain1044.key, nMain1044);

			var nMain1045 = new LevelTemplate();
			nMain1045.key = "1045";
			nMain1045.Bar = "40";
			nMain1045.coins = "30";
			msData.Add(nMain1045.key, nMain1045);

			var nMain1046 = new LevelTemplate();
			nMain1046.key = "1046";
			nMain1046.Bar = "30";
			nMain1046.coins = "30";
			msData.Add(nMain1046.key, nMain1046);

			var nMain1047 = new LevelTemplate();
			nMain1047.key = "1047";
			nMain1047.Bar = "30";
			nMain1047.coins = "30";
			msData.Add(nMain1047.key, nMain1047);

			var nMain1048 = new LevelTemplate();
			nMain1048.key = "1048";
			nMain1048.Bar = "40";
			nMain1048.coins = "30";
			msData.Add(nMain1048.key, nMain1048);

			var nMain1049 = new LevelTemplate();
			nMain1049.key = "1049";
			nMain1049.Bar = "30";
			nMain1049.coins = "30";
			msData.Add(nMain1049.key, nMain1049);

			var nMain1050 = new LevelTemplate();
			nMain1050.key = "1050";
			nMain1050.Bar = "30";
			nMain1050.coins = "30";
			msData.Add(nMain1050.key, nMain1050);

			var nMain1051 = new LevelTemplate();
			nMain1051.key = "1051";
			nMain1051.Bar = "40";
			nMain1051.coins = "30";
			msData.Add(nMain1051.key, nMain1051);

			var nMain1052 = new LevelTemplate();
			nMain1052.key = "1052";
			nMain1052.Bar = "30";
			nMain1052.coins = "30";
			msData.Add(nMain1052.key, nMain1052);

			var nMain1053 = new LevelTemplate();
			nMain1053.key = "1053";
			nMain1053.Bar = "30";
			nMain1053.coins = "30";
			msData.Add(nMain1053.key, nMain1053);

			var nMain1054 = new LevelTemplate();
			nMain1054.key = "1054";
			nMain1054.Bar = "40";
			nMain1054.coins = "30";
			msData.Add(nMain1054.key, nMain1054);

			var nMain1055 = new LevelTemplate();
			nMain1055.key = "1055";
			nMain1055.Bar = "30";
			nMain1055.coins = "30";
			msData.Add(nMain1055.key, nMain1055);

			var nMain1056 = new LevelTemplate();
			nMain1056.key = "1056";
			nMain1056.Bar = "30";
			nMain1056.coins = "30";
			msData.Add(nMain1056.key, nMain1056);

			var nMain1057 = new LevelTemplate();
			nMain1057.key = "1057";
			nMain1057.Bar = "40";
			nMain1057.coins = "30";
			msData.Add(nMain1057.key, nMain1057);

			var nMain1058 = new LevelTemplate();
			nMain1058.key = "1058";
			nMain1058.Bar = "30";
			nMain1058.coins = "30";
			msData.Add(nMain1058.key, nMain1058);

			var nMain1059 = new LevelTemplate();
			nMain1059.key = "1059";
			nMain1059.Bar = "30";
			nMain1059.coins = "30";
			msData.Add(nMain1059.key, nMain1059);

			// 1060 falls in the every-third pattern: 1060 - 1003 = 57, which is a multiple of 3,
			// hence Bar "40".
			var nMain1060 = new LevelTemplate();
			nMain1060.key = "1060";
			nMain1060.Bar = "40";
			nMain1060.coins = "30";
			msData.Add(nMain1060.key, nMain1060);

			var nMain1061 = new LevelTemplate();
			nMain1061.key = "1061";
			nMain1061.Bar = "30";
			nMain1061.coins = "30";
			msData.Add(nMain1061.key, nMain1061);

			var nMain1062 = new LevelTemplate();
			nMain1062.key = "1062";
			nMain1062.Bar = "30";
			nMain1062.coins = "30";
			msData.Add(nMain1062.key, nMain1062);

			var nMain1063 = new LevelTemplate();
			nMain1063.key = "1063";
			nMain1063.Bar = "40";
			nMain1063.coins = "30";
			msData.Add(nMain1063.key, nMain1063);

			var nMain1064 = new LevelTemplate();
			nMain1064.key = "1064";
			nMain1064.Bar = "30";
			nMain1064.coins = "30";
			msData.Add(nMain1064.key, nMain1064);

			var nMain1065 = new LevelTemplate();
			nMain1065.key = "1065";
			nMain1065.Bar = "30";
			nMain1065.coins = "30";
			msData.Add(nMain1065.key, nMain1065);

			var nMain1066 = new LevelTemplate();
			nMain1066.key = "1066";
			nMain1066.Bar = "40";
			nMain1066.coins = "30";
			msData.Add(nMain1066.key, nMain1066);

			var nMain1067 = new LevelTemplate();
			nMain1067.key = "1067";
			nMain1067.Bar = "30";
			nMain1067.coins = "30";
			msData.Add(nMain1067.key, nMain1067);

			var nMain1068 = new LevelTemplate();
			nMain1068.key = "1068";
			nMain1068.Bar = "30";
			nMain1068.coins = "30";
			msData.Add(nMain1068.key, nMain1068);

			var nMain1069 = new LevelTemplate();
			nMain1069.key = "1069";
			nMain1069.Bar = "40";
			nMain1069.coins = "30";
			msData.Add(nMain1069.key, nMain1069);

			var nMain1070 = new LevelTemplate();
			nMain1070.key = "1070";
			nMain1070.Bar = "30";
			nMain1070.coins = "30";
			msData.Add(nMain1070.key, nMain1070);

			var nMain1071 = new LevelTemplate();
			nMain1071.key = "1071";
			nMain1071.Bar = "30";
			nMain1071.coins = "30";
			msData.Add(nMain1071.key, nMain1071);

			var nMain1072 = new LevelTemplate();
			nMain1072.key = "1072";
			nMain1072.Bar = "40";
			nMain1072.coins = "30";
			msData.Add(nMain1072.key, nMain1072);

			var nMain1073 = new LevelTemplate();
			nMain1073.key = "1073";
			nMain1073.Bar = "30";
			nMain1073.coins = "30";
			msData.Add(nMain1073.key, nMain1073);

			var nMain1074 = new LevelTemplate();
			nMain1074.key = "1074";
			nMain1074.Bar = "30";
			nMain1074.coins = "30";
			msData.Add(nMain1074.key, nMain1074);

			var nMain1075 = new LevelTemplate();
			nMain1075.key = "1075";
			nMain1075.Bar = "40";
			nMain1075.coins = "30";
			msData.Add(nMain1075.key, nMain1075);

			var nMain1076 = new LevelTemplate();
			nMain1076.key = "1076";
			nMain1076.Bar = "30";
			nMain1076.coins = "30";
			msData.Add(nMain1076.key, nMain1076);

			var nMain1077 = new LevelTemplate();
			nMain1077.key = "1077";
			nMain1077.Bar = "30";
			nMain1077.coins = "30";
			msData.Add(nMain1077.key, nMain1077);

			var nMain1078 = new LevelTemplate();
			nMain1078.key = "1078";
			nMain1078.Bar = "40";
			nMain1078.coins = "30";
			msData.Add(nMain1078.key, nMain1078);

			var nMain1079 = new LevelTemplate();
			nMain1079.key = "1079";
			nMain1079.Bar = "30";
			nMain1079.coins = "30";
			msData.Add(nMain1079.key, nMain1079);

			var nMain1080 = new LevelTemplate();
			nMain1080.key = "1080";
			nMain1080.Bar = "30";
			nMain1080.coins = "30";
			msData.Add(nMain1080.key, nMain1080);

			var nMain1081 = new LevelTemplate();
			nMain1081.key = "1081";
			nMain1081.Bar = "40";
			nMain1081.coins = "30";
			msData.Add(nMain1081.key, nMain1081);

			var nMain1082 = new LevelTemplate();
			nMain1082.key = "1082";
			nMain1082.Bar = "30";
			nMain1082.coins = "30";
			msData.Add(nMain1082.key, nMain1082);

			var nMain1083 = new LevelTemplate();
			nMain1083.key = "1083";
			nMain1083.Bar = "30";
			nMain1083.coins = "30";
			msData.Add(nMain1083.key, nMain1083);

			var nMain1084 = new LevelTemplate();
			nMain1084.key = "1084";
			nMain1084.Bar = "40";
			nMain1084.coins = "30";
			msData.Add(nMain1084.key, nMain1084);

			var nMain1085 = new LevelTemplate();
			nMain1085.key = "1085";
			nMain1085.Bar = "30";
			nMain1085.coins = "30";
			msData.Add(nMain1085.key, nMain1085);

			var nMain1086 = new LevelTemplate();
			nMain1086.key = "1086";
			nMain1086.Bar = "30";
			nMain1086.coins = "30";
			msData.Add(nMain1086.key, nMain1086);

			var nMain1087 = new LevelTemplate();
			nMain1087.key = "1087";
			nMain1087.Bar = "40";
			nMain1087.coins = "30";
			msData.Add(nMain1087.key, nMain1087);

			var nMain1088 = new LevelTemplate();
			nMain1088.key = "1088";
			nMain1088.Bar = "30";
			nMain1088.coins = "30";
			msData.Add(nMain1088.key, nMain1088);

			var nMain1089 = new LevelTemplate();
			nMain1089.key = "1089";
			nMain1089.Bar = "30";
			nMain1089.coins = "30";
			msData.Add(nMain1089.key, nMain1089);

			var nMain1090 = new LevelTemplate();
			nMain1090.key = "1090";
			nMain1090.Bar = "40";
			nMain1090.coins = "30";
			msData.Add(nMain1090.key, nMain1090);

			var nMain1091 = new LevelTemplate();
			nMain1091.key = "1091";
			nMain1091.Bar = "30";
			nMain1091.coins = "30";
			msData.Add(nMain1091.key, nMain1091);

			var nMain1092 = new LevelTemplate();
			nMain1092.key = "1092";
			nMain1092.Bar = "30";
			nMain1092.coins = "30";
			msData.Add(nMain1092.key, nMain1092);

			var nMain1093 = new LevelTemplate();
			nMain1093.key = "1093";
			nMain1093.Bar = "40";
			nMain1093.coins = "30";
			msData.Add(nMain1093.key, nMain1093);

			var nMain1094 = new LevelTemplate();
			nMain1094.key = "1094";
			nMain1094.Bar = "30";
			nMain1094.coins = "30";
			msData.Add(nMain1094.key, nMain1094);

			var nMain1095 = new LevelTemplate();
			nMain1095.key = "1095";
			nMain1095.Bar = "30";
			nMain1095.coins = "30";
			msData.Add(nMain1095.key, nMain1095);

			var nMain1096 = new LevelTemplate();
			nMain1096.key = "1096";
			nMain1096.Bar = "40";
			nMain1096.coins = "30";
			msData.Add(nMain1096.key, nMain1096);

			var nMain1097 = new LevelTemplate();
			nMain1097.key = "1097";
			nMain1097.Bar = "30";
			nMain1097.coins = "30";
			msData.Add(nMain1097.key, nMain1097);

			var nMain1098 = new LevelTemplate();
			nMain1098.key = "1098";
			nMain1098.Bar = "30";
			nMain1098.coins = "30";
			msData.Add(nMain1098.key, nMain1098);

			var nMain1099 = new LevelTemplate();
			nMain1099.key = "1099";
			nMain1099.Bar = "40";
			nMain1099.coins = "30";
			msData.Add(nMain1099.key, nMain1099);

			var nMain1100 = new LevelTemplate();
			nMain1100.key = "1100";
			nMain1100.Bar = "30";
			nMain1100.coins = "30";
			msData.Add(nMain1100.key, nMain1100);

			var nMain1101 = new LevelTemplate();
			nMain1101.key = "1101";
			nMain1101.Bar = "30";
			nMain1101.coins = "30";
			msData.Add(nMain1101.key, nMain1101);

			var nMain1102 = new LevelTemplate();
			nMain1102.key = "1102";
			nMain1102.Bar = "40";
			nMain1102.coins = "30";
			msData.Add(nMain1102.key, nMain1102);

			var nMain1103 = new LevelTemplate();
			nMain1103.key = "1103";
			nMain1103.Bar = "30";
			nMain1103.coins = "30";
			msData.Add(nMain1103.key, nMain1103);

			var nMain1104 = new LevelTemplate();
			nMain1104.key = "1104";
			nMain1104.Bar = "30";
			nMain1104.coins = "30";
			msData.Add(nMain1104.key, nMain1104);

			var nMain1105 = new LevelTemplate();
			nMain1105.key = "1105";
			nMain1105.Bar = "40";
			nMain1105.coins = "30";
			msData.Add(nMain1105.key, nMain1105);

			var nMain1106 = new LevelTemplate();
			nMain1106.key = "1106";
			nMain1106.Bar = "30";
			nMain1106.coins = "30";
			msData.Add(nMain1106.key, nMain1106);

			var nMain1107 = new LevelTemplate();
			nMain1107.key = "1107";
			nMain1107.Bar = "30";
			nMain1107.coins = "30";
			msData.Add(nMain1107.key, nMain1107);

			var nMain1108 = new LevelTemplate();
			nMain1108.key = "1108";
			nMain1108.Bar = "40";
			nMain1108.coins = "30";
			msData.Add(nMain1108.key, nMain1108);

			var nMain1109 = new LevelTemplate();
			nMain1109.key = "1109";
			nMain1109.Bar = "30";
			nMain1109.coins = "30";
			msData.Add(nMain1109.key, nMain1109);

			var nMain1110 = new LevelTemplate();
			nMain1110.key = "1110";
			nMain1110.Bar = "30";
			nMain1110.coins = "30";
			msData.Add(nMain1110.key, nMain1110);

			var nMain1111 = new LevelTemplate();
			nMain1111.key = "1111";
			nMain1111.Bar = "40";
			nMain1111.coins = "30";
			msData.Add(nMain1111.key, nMain1111);

			var nMain1112 = new LevelTemplate();
			nMain1112.key = "1112";
			nMain1112.Bar = "30";
			nMain1112.coins = "30";
			msData.Add(nMain1112.key, nMain1112);

			var nMain1113 = new LevelTemplate();
			nMain1113.key = "1113";
			nMain1113.Bar = "30";
			nMain1113.coins = "30";
			msData.Add(nMain1113.key, nMain1113);

			// Last entry; the table holds 114 records, keys 1001 through 1114, with no gaps.
			var nMain1114 = new LevelTemplate();
			nMain1114.key = "1114";
			nMain1114.Bar = "40";
			nMain1114.coins = "30";
			msData.Add(nMain1114.key, nMain1114);

		}
		// The same dictionary instance is returned whether it was just filled or filled earlier,
		// so the reference stays the same across calls.
		return msData;
	}

	/// <summary>
	/// Looks up one record by exact key, joining the arguments with ":" without a trailing colon,
	/// and returns null when nothing matches.
	/// </summary>
	static public LevelTemplate Tem(params object[] keys)
	{
		Dic();
		// Needs at least one argument: Tem() throws IndexOutOfRangeException at keys[0], and a
		// null first argument throws NullReferenceException.
		StringBuilder key = new StringBuilder(keys[0].ToString());
		if (keys.Length > 1)
		{
			// Tem(1001) gives "1001". Tem(1001, 2) gives "1001:2", which no key in this table has,
			// so it returns null.
			for (int i = 1; i < keys.Length; i++)
			{
				key.Append(":").Append(keys[i].ToString());
			}
		}

		LevelTemplate result;
		// Exact, case-sensitive match using the dictionary's default string comparer; unlike Lis,
		// there is no prefix matching.
		if (msData.TryGetValue(key.ToString(), out result))
		{
			return result;
		}
		// A miss is reported as null rather than an exception, so callers must check the result
		// before reading Bar or coins.
		return null;
	}
		
}
