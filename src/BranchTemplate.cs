using System.Collections.Generic;
using System;
using System.Text;


/// <summary>
/// One side-story chapter, keyed "1", "2", ... in list order. Its levels are the room ids begin to
/// end.
/// </summary>
public class BranchTemplate
{

	public string key;
	/// <summary>
	/// Shown as it is in the chapter list.
	/// </summary>
	public string name;
	public int begin;
	public int end;
	/// <summary>
	/// 1 story, unlocked level by level with a rewarded video; any other value endless, unlocked by
	/// the NoAds purchase.
	/// </summary>
	public int type;
	/// <summary>
	/// Price shown on an endless chapter.
	/// </summary>
	public int value;
	/// <summary>
	/// Above 0 the shown price is value * discount.
	/// </summary>
	public float discount;

	public BranchTemplate()
	{

	}
	
	public static List<BranchTemplate> Lis(params object[] keys)
	{
		Dic();
		string key = string.Empty;
		foreach (var k in keys)
			key += k.ToString() + ":";

		List<BranchTemplate> lis = new List<BranchTemplate>();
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

	protected static Dictionary<string, BranchTemplate> msData = new Dictionary<string, BranchTemplate>();

	protected static bool msIsInit = false;

	public static Dictionary<string, BranchTemplate> Dic()
	{
		if (!msIsInit)
		{
			msIsInit = true;
			{
				var temp = new BranchTemplate();
				temp.key = "1";
				temp.name = "Story 1";
				temp.begin = 2001;
				temp.end = 2002;
				temp.type = 1;
				temp.value = 0;
				temp.discount = 0f;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new BranchTemplate();
				temp.key = "2";
				temp.name = "Story 2";
				temp.begin = 2003;
				temp.end = 2004;
				temp.type = 1;
				temp.value = 0;
				temp.discount = 0f;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new BranchTemplate();
				temp.key = "3";
				temp.name = "Endless";
				temp.begin = 2005;
				temp.end = 2006;
				temp.type = 2;
				temp.value = 500;
				temp.discount = 0f;
				msData.Add(temp.key, temp);
			}
		}
		return msData;
	}

	public static BranchTemplate Tem(params object[] keys)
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
		BranchTemplate temp;
		if (msData.TryGetValue(sb.ToString(), out temp))
		{
			return temp;
		}
		return null;
	}


}
