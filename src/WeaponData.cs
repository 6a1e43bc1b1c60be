/*
 * Plain data records for weapons, armor, bag items, handbook entries, chest loot, shop gear, skins
 * and mystery items, holding values with no behaviour of their own.
 */
using UnityEngine;

public class WeaponData
{
    public string tag=string.Empty;
    public string name=string.Empty;
    public int damage;
    public int defense;
    /// <summary>
    /// Unless set otherwise, a weapon has rate 0.4 and distance 5.
    /// </summary>
    public float rate=0.4f;
    public int rank;
    public float distance=5f;
    public int clips=-1;//add for loading weapon
}

public class ArmorData
{
    public string tag = string.Empty;
    public string name = string.Empty;
    public int defense;
    public int rank;
}
public class ItemData
{
    public string tag=string.Empty;
    public string name=string.Empty;
    public int num;
    public bool needBg;
    public string intro = string.Empty;
    public bool isHandbook;
}

/// <summary>
/// A handbook entry is an ItemData plus a type that defaults to "Weapon", a synthesizeNum and an
/// enabled flag.
/// </summary>
public class HandbookData :ItemData
{

    public string type = "Weapon";
    public int synthesizeNum;
    public bool isEnabled;

}

public class ChestItemData
{
    public string tag=string.Empty;
    public string name=string.Empty;
    public int min;
    public int max;
    public int perMin;
    public int perMax;
}

public class ShopGearData
{
    public string warehouseTag;
    public string tag;
    public string name;
    public string type;
    /// <summary>
    /// Every field here is a string, including price, cost and discount.
    /// </summary>
    public string price;
    public string cost;
    public string intro;
    public string discount;
    public string disposable;
    public string iapbundleid;
}
public class ShopSkinData
{
    public int id;
    public string name;
    public string price;
    public string intro;
    public bool isCustom;
}
public class MysteryItemData
{

    public string tag;
    public string name;
    public int probability;
    public int minnum;
    public int maxnum;

    public int price;
    public int discount10;
    public int discount50;
    public int discount100;

    public string intro;

    /// <summary>
    /// curnum, curprice and curdiscount are held apart from minnum, maxnum, price and the three
    /// discount tiers.
    /// </summary>
    public int curnum;
    public int curprice;
    public int curdiscount;
}
