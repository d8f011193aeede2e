/*
 * Holds the fixed catalogue of dress-up and room items in one static table that is built on first
 * use. Dic fills the table once, guarded by a static flag, and both lookups call it first, so any
 * of the three may be the first call into the class. Tem joins its keys with ':' and returns the
 * exact match or null; Lis joins them into a prefix and returns every entry whose key starts with
 * it. The table holds 68 entries: hair, cloth and shoes outfits numbered 01 to 11, and seven
 * decoration types numbered 01 to 05. Prices and unlock kinds follow one pattern by Index across
 * every type.
 */
using System.Collections.Generic;
using System;
using System.Text;


/// <summary>
/// One dress-up or decoration item, keyed "type_NN" (the type is a UserData.DressType name and NN
/// is Index). Item 01 of each type is the one every player starts with.
/// </summary>
public class ItemTemplate
{

	/// <summary>
	/// Unique lookup key for Tem and the dictionary. No stored key contains ':', so only a
	/// single-part key passed to Tem or Lis can ever match an entry.
	/// </summary>
	public string key;
	/// <summary>
	/// Sprite name under Resources UI/Texture/.
	/// </summary>
	public string Icon;
	/// <summary>
	/// Outfits (DressType 1): the Spine slots the item replaces, comma-separated. Decorations: the
	/// decoration's name.
	/// </summary>
	public string ContainsParts;
	/// <summary>
	/// 1 outfit, 2 decoration.
	/// </summary>
	public int DressType;
	/// <summary>
	/// 1 bought with coins (productPrice), 2 unlocked by a rewarded video.
	/// </summary>
	public int BuyType;
	/// <summary>
	/// Coins charged when BuyType is 1. Across the table it is 100 times Index for the even indices
	/// (hair_04 costs 400), and 0 for index 01 and for every BuyType 2 item.
	/// </summary>
	public int productPrice;
	/// <summary>
	/// The number in the key read as an integer (hair_07 has Index 7), so 1 marks the starting item
	/// of its type. Entries of different types share the same Index values.
	/// </summary>
	public int Index;

	/// <summary>
	/// Fields stay at their defaults (null strings, zero numbers) until Dic sets them; every table
	/// entry sets all seven.
	/// </summary>
	public ItemTemplate()
	{

	}
	
	/// <summary>
	/// Returns a new list of the entries whose key, with ':' appended, starts with the keys joined
	/// as 'k1:k2:'. With no keys the prefix is empty and every entry is returned. Lis("hair_01")
	/// builds 'hair_01:' and returns that one item, while Lis("hair") builds 'hair:', which no
	/// stored key matches, so it returns an empty list.
	/// </summary>
	public static List<ItemTemplate> Lis(params object[] keys)
	{
		// Fills the table before the loop, since Lis may be the first call into this class.
		Dic();
		// Each key is turned into text with ToString and followed by ':', so a null key throws,
		// and the number 2 and the string "2" give the same prefix.
		string key = string.Empty;
		foreach (var k in keys)
			key += k.ToString() + ":";

		List<ItemTemplate> lis = new List<ItemTemplate>();
		foreach (var kv in msData)
		{
			// The built prefix always ends with ':', so the stored key gets one too; without it
			// 'hair_01' could never match 'hair_01:'. Matching therefore ends on a ':' boundary,
			// so 'hair_1:' does not match 'hair_10:'.
			if ((kv.Key + ":").StartsWith(key))
			{
				lis.Add(kv.Value);
				continue;
			}
		}
		return lis;
	}

	/// <summary>
	/// The one table that Lis, Tem and Dic all read, keyed by key. Dic hands out this same
	/// instance, so a change made through its result is seen by later lookups.
	/// </summary>
	protected static Dictionary<string, ItemTemplate> msData = new Dictionary<string, ItemTemplate>();

	/// <summary>
	/// Set at the start of the first Dic call, so the entries are added only once.
	/// </summary>
	protected static bool msIsInit = false;

	/// <summary>
	/// Fills msData on the first call and returns it on every call. Dictionary.Add throws on a
	/// repeated key; because msIsInit is already true by then, a later call would return only the
	/// entries added before the throw, without trying again.
	/// </summary>
	public static Dictionary<string, ItemTemplate> Dic()
	{
		if (!msIsInit)
		{
			msIsInit = true;
			{
				// Each block builds one entry, sets all its fields and adds it under its key.
				// Index 01 of each type costs 0 coins with BuyType 1, making it the item every
				// player starts with.
				var temp = new ItemTemplate();
				temp.key = "hair_01";
				temp.Icon = "hair_01";
				temp.ContainsParts = "hair";
				temp.DressType = 1;
				temp.BuyType = 1;
				temp.productPrice = 0;
				temp.Index = 1;
				msData.Add(temp.key, temp);
			}
			{
				// Even indices are bought with coins at 100 per Index step: hair_02 costs 200,
				// hair_10 costs 1000.
				var temp = new ItemTemplate();
				temp.key = "hair_02";
				temp.Icon = "hair_02";
				temp.ContainsParts = "hair";
				temp.DressType = 1;
				temp.BuyType = 1;
				temp.productPrice = 200;
				temp.Index = 2;
				msData.Add(temp.key, temp);
			}
			{
				// Odd indices above 01 have BuyType 2 and productPrice 0, so they are unlocked by
				// a rewarded video rather than with coins.
				var temp = new ItemTemplate();
				temp.key = "hair_03";
				temp.Icon = "hair_03";
				temp.ContainsParts = "hair";
				temp.DressType = 1;
				temp.BuyType = 2;
				temp.productPrice = 0;
				temp.Index = 3;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "hair_04";
				temp.Icon = "hair_04";
				temp.ContainsParts = "hair";
				temp.DressType = 1;
				temp.BuyType = 1;
				temp.productPrice = 400;
				temp.Index = 4;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "hair_05";
				temp.Icon = "hair_05";
				temp.ContainsParts = "hair";
				temp.DressType = 1;
				temp.BuyType = 2;
				temp.productPrice = 0;
				temp.Index = 5;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "hair_06";
				temp.Icon = "hair_06";
				temp.ContainsParts = "hair";
				temp.DressType = 1;
				temp.BuyType = 1;
				temp.productPrice = 600;
				temp.Index = 6;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "hair_07";
				temp.Icon = "hair_07";
				temp.ContainsParts = "hair";
				temp.DressType = 1;
				temp.BuyType = 2;
				temp.productPrice = 0;
				temp.Index = 7;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "hair_08";
				temp.Icon = "hair_08";
				temp.ContainsParts = "hair";
				temp.DressType = 1;
				temp.BuyType = 1;
				temp.productPrice = 800;
				temp.Index = 8;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "hair_09";
				temp.Icon = "hair_09";
				temp.ContainsParts = "hair";
				temp.DressType = 1;
				temp.BuyType = 2;
				temp.productPrice = 0;
				temp.Index = 9;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "hair_10";
				temp.Icon = "hair_10";
				temp.ContainsParts = "hair";
				temp.DressType = 1;
				temp.BuyType = 1;
				temp.productPrice = 1000;
				temp.Index = 10;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "hair_11";
				temp.Icon = "hair_11";
				temp.ContainsParts = "hair";
				temp.DressType = 1;
				temp.BuyType = 2;
				temp.productPrice = 0;
				temp.Index = 11;
				msData.Add(temp.key, temp);
			}
			{
				// Cloth entries name six Spine slots, both arms and four body parts, so one outfit
				// swaps all of them together; all eleven cloth entries give this same list.
				var temp = new ItemTemplate();
				temp.key = "cloth_01";
				temp.Icon = "cloth_01";
				temp.ContainsParts = "arml01,armr01,body01,body02,body03,body04";
				temp.DressType = 1;
				temp.BuyType = 1;
				temp.productPrice = 0;
				temp.Index = 1;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "cloth_02";
				temp.Icon = "cloth_02";
				temp.ContainsParts = "arml01,armr01,body01,body02,body03,body04";
				temp.DressType = 1;
				temp.BuyType = 1;
				temp.productPrice = 200;
				temp.Index = 2;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "cloth_03";
				temp.Icon = "cloth_03";
				temp.ContainsParts = "arml01,armr01,body01,body02,body03,body04";
				temp.DressType = 1;
				temp.BuyType = 2;
				temp.productPrice = 0;
				temp.Index = 3;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "cloth_04";
				temp.Icon = "cloth_04";
				temp.ContainsParts = "arml01,armr01,body01,body02,body03,body04";
				temp.DressType = 1;
				temp.BuyType = 1;
				temp.productPrice = 400;
				temp.Index = 4;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "cloth_05";
				temp.Icon = "cloth_05";
				temp.ContainsParts = "arml01,armr01,body01,body02,body03,body04";
				temp.DressType = 1;
				temp.BuyType = 2;
				temp.productPrice = 0;
				temp.Index = 5;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "cloth_06";
				temp.Icon = "cloth_06";
				temp.ContainsParts = "arml01,armr01,body01,body02,body03,body04";
				temp.DressType = 1;
				temp.BuyType = 1;
				temp.productPrice = 600;
				temp.Index = 6;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "cloth_07";
				temp.Icon = "cloth_07";
				temp.ContainsParts = "arml01,armr01,body01,body02,body03,body04";
				temp.DressType = 1;
				temp.BuyType = 2;
				temp.productPrice = 0;
				temp.Index = 7;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "cloth_08";
				temp.Icon = "cloth_08";
				temp.ContainsParts = "arml01,armr01,body01,body02,body03,body04";
				temp.DressType = 1;
				temp.BuyType = 1;
				temp.productPrice = 800;
				temp.Index = 8;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "cloth_09";
				temp.Icon = "cloth_09";
				temp.ContainsParts = "arml01,armr01,body01,body02,body03,body04";
				temp.DressType = 1;
				temp.BuyType = 2;
				temp.productPrice = 0;
				temp.Index = 9;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "cloth_10";
				temp.Icon = "cloth_10";
				temp.ContainsParts = "arml01,armr01,body01,body02,body03,body04";
				temp.DressType = 1;
				temp.BuyType = 1;
				temp.productPrice = 1000;
				temp.Index = 10;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "cloth_11";
				temp.Icon = "cloth_11";
				temp.ContainsParts = "arml01,armr01,body01,body02,body03,body04";
				temp.DressType = 1;
				temp.BuyType = 2;
				temp.productPrice = 0;
				temp.Index = 11;
				msData.Add(temp.key, temp);
			}
			{
				// Shoes cover the left and right shoe slots together; their prices and unlock
				// kinds follow the same pattern as hair and cloth.
				var temp = new ItemTemplate();
				temp.key = "shoes_01";
				temp.Icon = "shoes_01";
				temp.ContainsParts = "shoel,shoer";
				temp.DressType = 1;
				temp.BuyType = 1;
				temp.productPrice = 0;
				temp.Index = 1;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "shoes_02";
				temp.Icon = "shoes_02";
				temp.ContainsParts = "shoel,shoer";
				temp.DressType = 1;
				temp.BuyType = 1;
				temp.productPrice = 200;
				temp.Index = 2;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "shoes_03";
				temp.Icon = "shoes_03";
				temp.ContainsParts = "shoel,shoer";
				temp.DressType = 1;
				temp.BuyType = 2;
				temp.productPrice = 0;
				temp.Index = 3;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "shoes_04";
				temp.Icon = "shoes_04";
				temp.ContainsParts = "shoel,shoer";
				temp.DressType = 1;
				temp.BuyType = 1;
				temp.productPrice = 400;
				temp.Index = 4;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "shoes_05";
				temp.Icon = "shoes_05";
				temp.ContainsParts = "shoel,shoer";
				temp.DressType = 1;
				temp.BuyType = 2;
				temp.productPrice = 0;
				temp.Index = 5;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "shoes_06";
				temp.Icon = "shoes_06";
				temp.ContainsParts = "shoel,shoer";
				temp.DressType = 1;
				temp.BuyType = 1;
				temp.productPrice = 600;
				temp.Index = 6;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "shoes_07";
				temp.Icon = "shoes_07";
				temp.ContainsParts = "shoel,shoer";
				temp.DressType = 1;
				temp.BuyType = 2;
				temp.productPrice = 0;
				temp.Index = 7;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "shoes_08";
				temp.Icon = "shoes_08";
				temp.ContainsParts = "shoel,shoer";
				temp.DressType = 1;
				temp.BuyType = 1;
				temp.productPrice = 800;
				temp.Index = 8;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "shoes_09";
				temp.Icon = "shoes_09";
				temp.ContainsParts = "shoel,shoer";
				temp.DressType = 1;
				temp.BuyType = 2;
				temp.productPrice = 0;
				temp.Index = 9;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "shoes_10";
				temp.Icon = "shoes_10";
				temp.ContainsParts = "shoel,shoer";
				temp.DressType = 1;
				temp.BuyType = 1;
				temp.productPrice = 1000;
				temp.Index = 10;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "shoes_11";
				temp.Icon = "shoes_11";
				temp.ContainsParts = "shoel,shoer";
				temp.DressType = 1;
				temp.BuyType = 2;
				temp.productPrice = 0;
				temp.Index = 11;
				msData.Add(temp.key, temp);
			}
			{
				// Decorations start here with DressType 2. ContainsParts is the decoration's name,
				// the same for every entry of a type, and each type has five entries on the same
				// price pattern, topping out at 400 for index 04.
				var temp = new ItemTemplate();
				temp.key = "curtain_01";
				temp.Icon = "curtain_01";
				temp.ContainsParts = "curtain";
				temp.DressType = 2;
				temp.BuyType = 1;
				temp.productPrice = 0;
				temp.Index = 1;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "curtain_02";
				temp.Icon = "curtain_02";
				temp.ContainsParts = "curtain";
				temp.DressType = 2;
				temp.BuyType = 1;
				temp.productPrice = 200;
				temp.Index = 2;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "curtain_03";
				temp.Icon = "curtain_03";
				temp.ContainsParts = "curtain";
				temp.DressType = 2;
				temp.BuyType = 2;
				temp.productPrice = 0;
				temp.Index = 3;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "curtain_04";
				temp.Icon = "curtain_04";
				temp.ContainsParts = "curtain";
				temp.DressType = 2;
				temp.BuyType = 1;
				temp.productPrice = 400;
				temp.Index = 4;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "curtain_05";
				temp.Icon = "curtain_05";
				temp.ContainsParts = "curtain";
				temp.DressType = 2;
				temp.BuyType = 2;
				temp.productPrice = 0;
				temp.Index = 5;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				// Walls, grounds, sofas, lights, tables and carpets repeat the curtain layout
				// entry for entry, differing only in key, Icon and ContainsParts.
				temp.key = "wall_01";
				temp.Icon = "wall_01";
				temp.ContainsParts = "wall";
				temp.DressType = 2;
				temp.BuyType = 1;
				temp.productPrice = 0;
				temp.Index = 1;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "wall_02";
				temp.Icon = "wall_02";
				temp.ContainsParts = "wall";
				temp.DressType = 2;
				temp.BuyType = 1;
				temp.productPrice = 200;
				temp.Index = 2;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "wall_03";
				temp.Icon = "wall_03";
				temp.ContainsParts = "wall";
				temp.DressType = 2;
				temp.BuyType = 2;
				temp.productPrice = 0;
				temp.Index = 3;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "wall_04";
				temp.Icon = "wall_04";
				temp.ContainsParts = "wall";
				temp.DressType = 2;
				temp.BuyType = 1;
				temp.productPrice = 400;
				temp.Index = 4;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "wall_05";
				temp.Icon = "wall_05";
				temp.ContainsParts = "wall";
				temp.DressType = 2;
				temp.BuyType = 2;
				temp.productPrice = 0;
				temp.Index = 5;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "ground_01";
				temp.Icon = "ground_01";
				temp.ContainsParts = "ground";
				temp.DressType = 2;
				temp.BuyType = 1;
				temp.productPrice = 0;
				temp.Index = 1;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "ground_02";
				temp.Icon = "ground_02";
				temp.ContainsParts = "ground";
				temp.DressType = 2;
				temp.BuyType = 1;
				temp.productPrice = 200;
				temp.Index = 2;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "ground_03";
				temp.Icon = "ground_03";
				temp.ContainsParts = "ground";
				temp.DressType = 2;
				temp.BuyType = 2;
				temp.productPrice = 0;
				temp.Index = 3;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "ground_04";
				temp.Icon = "ground_04";
				temp.ContainsParts = "ground";
				temp.DressType = 2;
				temp.BuyType = 1;
				temp.productPrice = 400;
				temp.Index = 4;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "ground_05";
				temp.Icon = "ground_05";
				temp.ContainsParts = "ground";
				temp.DressType = 2;
				temp.BuyType = 2;
				temp.productPrice = 0;
				temp.Index = 5;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "sofa_01";
				temp.Icon = "sofa_01";
				temp.ContainsParts = "sofa";
				temp.DressType = 2;
				temp.BuyType = 1;
				temp.productPrice = 0;
				temp.Index = 1;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "sofa_02";
				temp.Icon = "sofa_02";
				temp.ContainsParts = "sofa";
				temp.DressType = 2;
				temp.BuyType = 1;
				temp.productPrice = 200;
				temp.Index = 2;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "sofa_03";
				temp.Icon = "sofa_03";
				temp.ContainsParts = "sofa";
				temp.DressType = 2;
				temp.BuyType = 2;
				temp.productPrice = 0;
				temp.Index = 3;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "sofa_04";
				temp.Icon = "sofa_04";
				temp.ContainsParts = "sofa";
				temp.DressType = 2;
				temp.BuyType = 1;
				temp.productPrice = 400;
				temp.Index = 4;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "sofa_05";
				temp.Icon = "sofa_05";
				temp.ContainsParts = "sofa";
				temp.DressType = 2;
				temp.BuyType = 2;
				temp.productPrice = 0;
				temp.Index = 5;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "light_01";
				temp.Icon = "light_01";
				temp.ContainsParts = "light";
				temp.DressType = 2;
				temp.BuyType = 1;
				temp.productPrice = 0;
				temp.Index = 1;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "light_02";
				temp.Icon = "light_02";
				temp.ContainsParts = "light";
				temp.DressType = 2;
				temp.BuyType = 1;
				temp.productPrice = 200;
				temp.Index = 2;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "light_03";
				temp.Icon = "light_03";
				temp.ContainsParts = "light";
				temp.DressType = 2;
				temp.BuyType = 2;
				temp.productPrice = 0;
				temp.Index = 3;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "light_04";
				temp.Icon = "light_04";
				temp.ContainsParts = "light";
				temp.DressType = 2;
				temp.BuyType = 1;
				temp.productPrice = 400;
				temp.Index = 4;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "light_05";
				temp.Icon = "light_05";
				temp.ContainsParts = "light";
				temp.DressType = 2;
				temp.BuyType = 2;
				temp.productPrice = 0;
				temp.Index = 5;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "table_01";
				temp.Icon = "table_01";
				temp.ContainsParts = "table";
				temp.DressType = 2;
				temp.BuyType = 1;
				temp.productPrice = 0;
				temp.Index = 1;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "table_02";
				temp.Icon = "table_02";
				temp.ContainsParts = "table";
				temp.DressType = 2;
				temp.BuyType = 1;
				temp.productPrice = 200;
				temp.Index = 2;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "table_03";
				temp.Icon = "table_03";
				temp.ContainsParts = "table";
				temp.DressType = 2;
				temp.BuyType = 2;
				temp.productPrice = 0;
				temp.Index = 3;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "table_04";
				temp.Icon = "table_04";
				temp.ContainsParts = "table";
				temp.DressType = 2;
				temp.BuyType = 1;
				temp.productPrice = 400;
				temp.Index = 4;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "table_05";
				temp.Icon = "table_05";
				temp.ContainsParts = "table";
				temp.DressType = 2;
				temp.BuyType = 2;
				temp.productPrice = 0;
				temp.Index = 5;
				msData.Add(temp.key, temp);
			}
			{
				// Carpet is the last type. A new item needs a key not used above, since a repeated
				// key makes Add throw and ends the fill at that point.
				var temp = new ItemTemplate();
				temp.key = "carpet_01";
				temp.Icon = "carpet_01";
				temp.ContainsParts = "carpet";
				temp.DressType = 2;
				temp.BuyType = 1;
				temp.productPrice = 0;
				temp.Index = 1;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "carpet_02";
				temp.Icon = "carpet_02";
				temp.ContainsParts = "carpet";
				temp.DressType = 2;
				temp.BuyType = 1;
				temp.productPrice = 200;
				temp.Index = 2;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "carpet_03";
				temp.Icon = "carpet_03";
				temp.ContainsParts = "carpet";
				temp.DressType = 2;
				temp.BuyType = 2;
				temp.productPrice = 0;
				temp.Index = 3;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "carpet_04";
				temp.Icon = "carpet_04";
				temp.ContainsParts = "carpet";
				temp.DressType = 2;
				temp.BuyType = 1;
				temp.productPrice = 400;
				temp.Index = 4;
				msData.Add(temp.key, temp);
			}
			{
				var temp = new ItemTemplate();
				temp.key = "carpet_05";
				temp.Icon = "carpet_05";
				temp.ContainsParts = "carpet";
				temp.DressType = 2;
				temp.BuyType = 2;
				temp.productPrice = 0;
				temp.Index = 5;
				msData.Add(temp.key, temp);
			}
		}
		// The live dictionary is returned, not a copy.
		return msData;
	}

	/// <summary>
	/// Looks up one entry by its keys joined with ':' and returns null when nothing matches.
	/// Tem("sofa_03") finds that sofa, while Tem("sofa", 3) builds 'sofa:3' and returns null, since
	/// stored keys hold no ':'. A call with no keys has no keys[0] and throws.
	/// </summary>
	public static ItemTemplate Tem(params object[] keys)
	{
		Dic();
		// keys[0] seeds the builder, so a null first key throws before any lookup.
		StringBuilder sb = new StringBuilder(keys[0].ToString());
		if (keys.Length > 1)
		{
			for (int i = 1; i < keys.Length; i++)
			{
				// Each later key follows a ':' separator, so the keys a, b and c give 'a:b:c'.
				sb.Append(':').Append(keys[i].ToString());
			}
		}
		ItemTemplate temp;
		// TryGetValue needs an exact match under the dictionary's default string comparer, which
		// is case-sensitive, so 'Hair_01' is not found.
		if (msData.TryGetValue(sb.ToString(), out temp))
		{
			return temp;
		}
		// An unknown key gives null, which callers must check before reading fields such as Icon.
		return null;
	}


}
