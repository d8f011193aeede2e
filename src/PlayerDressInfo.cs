/*
 * Holds a player's owned dress items and the item equipped in each category. Categories are keyed
 * by a DressType name or by the part of a config name before its first '_', and items by the index
 * from ItemTemplate or one given directly; BoughtDressDic nests index strings, each with value 0,
 * under each category, while EquipDressDic maps a category to one index.
 */
using System;
using System.Collections.Generic;

public class PlayerDressInfo
{
    public Dictionary<string, Dictionary<string, int>> BoughtDressDic = new Dictionary<string, Dictionary<string, int>>();
    public Dictionary<string, int> EquipDressDic = new Dictionary<string, int>();

    public void AddBoughtDress(string configName)
    {
        var keyname = configName.Split('_')[0];
        int index = ItemTemplate.Tem(configName).Index;

        if (BoughtDressDic.ContainsKey(keyname))
        {
            // Dictionary.Add throws if this index is already recorded for the category.
            BoughtDressDic[keyname].Add(index.ToString(), 0);
        }
        else
        {
            Dictionary<string, int> dic = new Dictionary<string, int>();

            dic.Add(index.ToString(), 0);

            BoughtDressDic.Add(keyname, dic);
        }
    }

    public void AddBoughtDress(UserData.DressType type, int index)
    {
        string keyname = type.ToString();

        if (BoughtDressDic.ContainsKey(keyname))
        {
            BoughtDressDic[keyname].Add(index.ToString(), 0);
        }
        else
        {
            Dictionary<string, int> dic = new Dictionary<string, int>();

            dic.Add(index.ToString(), 0);

            BoughtDressDic.Add(keyname, dic);
        }
    }

    public Dictionary<string, int> GetEquipDressDic()
    {
        return EquipDressDic;
    }

    public string GetEquipConfigName(UserData.DressType type)
    {
        string keyname = type.ToString();
        int index = 0;

        // The index is zero-padded to two digits: index 3 gives the type name plus _03, index 12
        // gives _12; a category with no equipped entry gives an empty string.
        if (EquipDressDic.ContainsKey(keyname))
        {
            index = EquipDressDic[keyname];

            if (index >= 10)
            {
                return keyname + "_" + index;
            }
            else
            {
                return keyname + "_0" + index;
            }
        }

        return string.Empty;
    }

    public int GetEquipIndex(UserData.DressType type)
    {
        string keyname = type.ToString();

        if (EquipDressDic.ContainsKey(keyname))
        {
            return EquipDressDic[keyname];
        }

        // An unequipped category reads as 0, which cannot be told apart from an equipped index 0.
        return 0;
    }

    public int GetEquipIndex(string typeName)
    {
        if (EquipDressDic.ContainsKey(typeName))
        {
            return EquipDressDic[typeName];
        }

        return 0;
    }

    public void AddEquipDress(UserData.DressType type, int index)
    {
        string keyname = type.ToString();

        // Replaces any earlier equip for the category, so each category holds one index.
        if (EquipDressDic.ContainsKey(keyname))
        {
            EquipDressDic[keyname] = index;
        }
        else
        {
            EquipDressDic.Add(keyname, index);
        }
    }

    public void AddEquipDress(string configName)
    {
        var keyname = configName.Split('_')[0];
        int index = ItemTemplate.Tem(configName).Index;

        if (EquipDressDic.ContainsKey(keyname))
        {
            EquipDressDic[keyname] = index;
        }
        else
        {
            EquipDressDic.Add(keyname, index);
        }
    }

    public bool CheckIsOwn(string configName)
    {
        var keyname = configName.Split('_')[0];
        int index = ItemTemplate.Tem(configName).Index;

        // Ownership needs both the category and the index string under it.
        if (BoughtDressDic.ContainsKey(keyname) && BoughtDressDic[keyname].ContainsKey(index.ToString()))
        {
            return true;
        }

        return false;
    }
}
