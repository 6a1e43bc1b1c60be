/*
 * Loads the game's XML tables into lists and dictionaries and re-reads some of them on demand. The
 * constructor goes through Items, Handbooks, Players, Mystery, Shop and Tasks. It turns each
 * element into a data object through Parse and files it under its tag or team. The Read methods
 * call Load again on every call and return new lists of new objects. Every table goes through
 * Load, and all but Tips and Tasks also go through Parse.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Xml.Linq;
using UnityEngine;

// The game data, read from the XML files under Resources/Data. Each XML attribute fills the data-class field of the
// same name. A plain class: nothing adds it to a scene, and it must be ready before the first scene's Awake reads it,
// so the instance is made (and the data read) the first time anything touches JBXmlReader.
public class JBXmlReader
{
    /// <summary>
    /// The static initializer runs the constructor, so a missing file or a malformed value throws a
    /// TypeInitializationException on first use of the class.
    /// </summary>
    public static JBXmlReader mInstance = new JBXmlReader();

    /// <summary>
    /// Keeps bag items in file order; a repeated tag appears twice here but only once in
    /// allBagItemData, where the later entry wins.
    /// </summary>
    public List<string> allBagItemTagList = new List<string>();
    public Dictionary<string, string> allBagItemNameTagDic = new Dictionary<string, string>();
    public Dictionary<string, ItemData> allBagItemData = new Dictionary<string, ItemData>();
    public Dictionary<string, ItemData> allWarehouseItemData = new Dictionary<string, ItemData>();
    public Dictionary<string, WeaponData> allWeaponDataDic = new Dictionary<string, WeaponData>();
    public Dictionary<string, ArmorData> allArmorDic = new Dictionary<string, ArmorData>();

    public BasePlayerAttributesData copBaseData;
    public BasePlayerAttributesData robberBaseData;
    public BasePlayerAttributesData spyBaseData;
    public BasePlayerAttributesData noneBaseData;

    public List<MysteryItemData> mysteryItemDataList = new List<MysteryItemData>();
    public List<ShopSkinData> shopSkinDataList = new List<ShopSkinData>();
    public List<string> spyTaskList = new List<string>();
    public List<string> robberTaskList = new List<string>();
    public List<int> taskTimeList = new List<int>();

    public JBXmlReader()
    {
        XElement items = Load("Items");
        foreach (XElement e in items.Element("bag").Elements())
        {
            ItemData item = Parse<ItemData>(e);
            allBagItemTagList.Add(item.tag);
            // Maps display name to tag; if two items share a name, the last one read wins.
            allBagItemNameTagDic[item.name] = item.tag;
            allBagItemData[item.tag] = item;
        }
        foreach (XElement e in items.Element("warehouse").Elements())
        {
            ItemData item = Parse<ItemData>(e);
            allWarehouseItemData[item.tag] = item;
        }

        foreach (XElement handbook in Load("Handbooks").Elements())
        {
            string tag = handbook.Attribute("tag").Value;
            foreach (XElement e in handbook.Elements("weapon"))
            {
                WeaponData weapon = Parse<WeaponData>(e);
                // Weapon keys combine the handbook tag and rank: a handbook tagged "A" with ranks
                // 1 and 2 gives "A_1" and "A_2". Any tag attribute on the weapon element is
                // overwritten.
                weapon.tag = tag + "_" + weapon.rank;
                allWeaponDataDic[weapon.tag] = weapon;
            }
            foreach (XElement e in handbook.Elements("armor"))
            {
                ArmorData armor = Parse<ArmorData>(e);
                armor.tag = tag + "_" + armor.rank;
                allArmorDic[armor.tag] = armor;
            }
        }

        foreach (XElement e in Load("Players").Elements())
        {
            BasePlayerAttributesData data = Parse<BasePlayerAttributesData>(e);
            // Each team keeps only the last Players entry for it; any team other than cop, robber
            // or spy fills noneBaseData.
            switch (data.team)
            {
                case PunTeams.Team.cop: copBaseData = data; break;
                case PunTeams.Team.robber: robberBaseData = data; break;
                case PunTeams.Team.spy: spyBaseData = data; break;
                default: noneBaseData = data; break;
            }
        }

        foreach (XElement e in Load("Mystery").Elements())
        {
            mysteryItemDataList.Add(Parse<MysteryItemData>(e));
        }
        foreach (XElement e in Load("Shop").Elements("skin"))
        {
            shopSkinDataList.Add(Parse<ShopSkinData>(e));
        }
        // The three task lists grow together, so one index picks a matching spy text, robber text
        // and duration; a missing attribute throws.
        foreach (XElement e in Load("Tasks").Elements())
        {
            spyTaskList.Add(e.Attribute("spy").Value);
            robberTaskList.Add(e.Attribute("robber").Value);
            taskTimeList.Add(int.Parse(e.Attribute("time").Value, CultureInfo.InvariantCulture));
        }
    }

    // The handbooks of one type (Nil: all), with the player's piece count and enabled state.
    public List<HandbookData> ReadHandbook(HandbookType type)
    {
        List<HandbookData> result = new List<HandbookData>();
        foreach (XElement e in Load("Handbooks").Elements())
        {
            HandbookData data = Parse<HandbookData>(e);
            // Matches the enum's name against the type attribute text, case-sensitively.
            if (type == HandbookType.Nil || data.type == type.ToString())
            {
                data.isHandbook = true;
                // Counts and enabled flags come from saved user data at call time, so each call
                // reflects current progress.
                data.num = UserdataController.GetHandbookNum(data.tag);
                data.isEnabled = UserdataController.GetHandbookEnabled(data.tag);
                result.Add(data);
            }
        }
        return result;
    }

    public List<ChestItemData> ReadChestItem()
    {
        List<ChestItemData> result = new List<ChestItemData>();
        foreach (XElement e in Load("Chest").Elements())
        {
            result.Add(Parse<ChestItemData>(e));
        }
        return result;
    }

    public List<ShopGearData> ReadShopGear()
    {
        List<ShopGearData> result = new List<ShopGearData>();
        foreach (XElement e in Load("Shop").Elements("gear"))
        {
            result.Add(Parse<ShopGearData>(e));
        }
        return result;
    }

    public List<string> ReadTipList()
    {
        List<string> result = new List<string>();
        foreach (XElement e in Load("Tips").Elements())
        {
            result.Add(e.Value);
        }
        return result;
    }

    private static XElement Load(string name)
    {
        // The path is relative to a Resources folder and has no extension; for a missing asset the
        // cast gives null and reading text throws.
        TextAsset asset = (TextAsset)Resources.Load("Data/" + name);
        return XDocument.Parse(asset.text).Root;
    }

    private static T Parse<T>(XElement e) where T : new()
    {
        T result = new T();
        foreach (XAttribute a in e.Attributes())
        {
            // GetField(string) finds only public fields; attributes with no such field, or with
            // different casing, are skipped silently.
            FieldInfo field = typeof(T).GetField(a.Name.LocalName);
            if (field != null)
            {
                // Enums are parsed by member name; other values go through the invariant culture,
                // so "1.5" reads the same on any device locale, and unparsable text throws.
                field.SetValue(result, field.FieldType.IsEnum ? Enum.Parse(field.FieldType, a.Value)
                    : Convert.ChangeType(a.Value, field.FieldType, CultureInfo.InvariantCulture));
            }
        }
        return result;
    }
}
