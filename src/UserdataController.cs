/*
 * Reads and writes all persisted player state as static key/value accessors, mostly through
 * ObscuredPrefs; only the skin-editor palette colors use plain PlayerPrefs. Each Get supplies a
 * default for a missing key, and flags are stored as 1/0 ints where 1 means true. Keys ending in
 * GameVersionController.gameVersion reset per version, because a new version string yields new
 * keys that fall back to their defaults. Bag and shop counts forward to the same "_ItemNum"
 * entries, so both read and write one shared count per tag.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class UserdataController: MonoBehaviour
{
	//first play all version
    public static bool GetFirstPlay()
    {
        // A missing key defaults to 1, so a fresh install reads true until SetFirstPlay(false) is
        // called.
        return ObscuredPrefs.GetInt("FirstPlayAllVersion", 1)==1?true:false;
    }
    public static void SetFirstPlay(bool isFirst)
    {
        ObscuredPrefs.SetInt("FirstPlayAllVersion", isFirst?1:0);
    }
    public static bool GetFirstPlayCurVersion()
    {
        // The key is, for example, "FirstPlay_2_1_4", so a new gameVersion makes this read true
        // again.
        return ObscuredPrefs.GetInt("FirstPlay_"+GameVersionController.gameVersion, 1)==1?true:false;
    }
    public static void SetFirstPlayCurVersion(bool isFirst)
    {
        ObscuredPrefs.SetInt("FirstPlay_"+GameVersionController.gameVersion, isFirst?1:0);
    }
    public static bool GetNeedRateCurVersionTip()
    {
        return ObscuredPrefs.GetInt("NeedRateCurVersionTip_"+GameVersionController.gameVersion, 1)==1?true:false;
    }
    public static void SetNeedRateCurVersionTip(bool isNeed)//默认需要评分
    {
        ObscuredPrefs.SetInt("NeedRateCurVersionTip_"+GameVersionController.gameVersion, isNeed?1:0);
    }
	public static void SetEnterHomeTimesCurVersion(int num)
	{
		ObscuredPrefs.SetInt("EnterHomeTimesCurVersion_" + GameVersionController.gameVersion, num);
	}
	public static int GetEnterHomeTimesCurVersion()
	{
        // There is no increment helper here; the count changes only through
        // SetEnterHomeTimesCurVersion.
        return ObscuredPrefs.GetInt("EnterHomeTimesCurVersion_" + GameVersionController.gameVersion, 0);
    }
	public static bool GetLatestVersionTag()
    {
        // One-way flag: only a setter to 1 exists, so once set it stays true for this version.
        return ObscuredPrefs.GetInt("LatestVersionTag_"+GameVersionController.gameVersion, 0)==1?true:false;
    }
    public static void SetLatestVersionTag()
    {
        ObscuredPrefs.SetInt("LatestVersionTag_"+GameVersionController.gameVersion, 1);
    }
    
    public static bool HasRecommendAppTag()
    {
    	// Same one-way, per-version pattern as LatestVersionTag.
    	return ObscuredPrefs.GetInt("RecommendAppTag_"+GameVersionController.gameVersion, 0).Equals(1)?true:false;
    }
    public static void SetRecommendAppTag()
    {
    	ObscuredPrefs.SetInt("RecommendAppTag_"+GameVersionController.gameVersion, 1);
    }
    
//Lobby username
    public static void SetUsername(string name)
    {
        ObscuredPrefs.SetString("Username", name);
    }
    public static string GetUsername()
    {
        // Returns the literal "empty" when no name was ever saved, not an empty string.
        return ObscuredPrefs.GetString("Username", "empty");
    }
//Coin
    public static void SetCoin(int num)
    {
        // Negative values are ignored and leave the stored coin count unchanged.
        if(num>=0)
        {
            ObscuredPrefs.SetInt("Coin", num);
        }
    }
    public static int GetCoin()
    {
        return ObscuredPrefs.GetInt("Coin", 0);
    }
    public static void AddCoin(int num)
    {
        if(num>=0)
        {
            // Read-then-write with no upper bound; a negative num is ignored.
            ObscuredPrefs.SetInt("Coin", GetCoin()+num);
        }
    }
    public static void SubCoin(int num)
    {
        if(num>=0)
        {
            // Clamps at zero: with 30 coins, SubCoin(50) stores 0 and SubCoin(20) stores 10.
            if(num<=GetCoin())
            {
                ObscuredPrefs.SetInt("Coin", GetCoin()-num);
            }
            else
            {
                ObscuredPrefs.SetInt("Coin", 0);
            }
        }
    }
//Skin info
	public static void SetCurSkinName(string name)
	{
		ObscuredPrefs.SetString("CurUsingSkinName", name);
	}
	public static string GetCurSkinName()
	{
		string curSkin = ObscuredPrefs.GetString("CurUsingSkinName", string.Empty);
		//     default value
		if(curSkin == string.Empty){
			// Random.Range with ints excludes 1000, giving 1..999, and 500 of those 999 values
			// pick Skin_2. The pick is saved, so later calls return the same skin.
			curSkin = Random.Range(1, 1000) <= 500 ? "Skin_2" : "Skin_1";
			SetCurSkinName(curSkin);
		}
		return curSkin;
	}
//handbook 
    public static void SetHandbookEnabled(string key, bool isEnabled)
    {
        // Handbook keys put the key first, e.g. key "abc" is stored under "abc_HandbookIsEnabled".
        ObscuredPrefs.SetInt(key + "_HandbookIsEnabled", isEnabled?1:0);
    }
    public static bool GetHandbookEnabled(string key)
    {
        return ObscuredPrefs.GetInt(key + "_HandbookIsEnabled", 0).Equals(1)?true:false;
    }
    public static void SetHandbookNum(string key, int num)
    {
        ObscuredPrefs.SetInt(key + "_HandbookNum", num);
    }
    public static int GetHandbookNum(string key)
    {
        return ObscuredPrefs.GetInt(key + "_HandbookNum", 0);
    }
    public static void AddHandbookNum(string key, int num)
    {
        // Unlike AddItemNum and SubItemNum, these apply num as given, with no sign check or zero
        // floor.
        ObscuredPrefs.SetInt(key + "_HandbookNum", num + GetHandbookNum(key));
    }
    public static void SubHandbookNum(string key, int num)
    {
        ObscuredPrefs.SetInt(key + "_HandbookNum", GetHandbookNum(key) - num);
    }
//Weapon info 
	public static void SetCurWeaponTag(string tag)
	{
		ObscuredPrefs.SetString("CurUsingWeaponTag", tag);
	}
	public static string GetCurWeaponTag()
	{
		// A tag that was never saved reads as string.Empty.
		return ObscuredPrefs.GetString("CurUsingWeaponTag", string.Empty);
	}
	
	public static bool GetHasEquipGloves()
	{
		return ObscuredPrefs.GetInt("HasEquipGloves", 0)==1?true:false;
	}
	public static void SetHasEquipGloves(bool hasEquip)
	{
		ObscuredPrefs.SetInt("HasEquipGloves", hasEquip?1:0);
	}
//Armor info
	public static void SetCurArmorTag(string tag)
	{
		ObscuredPrefs.SetString("CurEquipArmorTag", tag);
	}
	public static string GetCurArmorTag()
	{
		return ObscuredPrefs.GetString("CurEquipArmorTag", string.Empty);
	}
//normal item info
    public static void SetItemEnableStaus(string tag, bool isEnable)
    {
        ObscuredPrefs.SetInt("ItemEnableStaus_" + tag, isEnable?1:0);
    }
    public static bool GetItemEnableStaus(string tag)
    {
        // Uses the prefix form "ItemEnableStaus_" + tag, while counts use the suffix form tag +
        // "_ItemNum".
        return ObscuredPrefs.GetInt("ItemEnableStaus_" + tag, 0)==1?true:false;
    }
    public static void SetItemNum(string tag, int num)
    {
        ObscuredPrefs.SetInt(tag+"_ItemNum", num);
    }
    public static int GetItemNum(string tag)
    {
        return ObscuredPrefs.GetInt(tag+"_ItemNum", 0);
    }
    public static void AddItemNum(string itemTag, int num)
    {
        // Negative amounts are ignored, and no upper bound is applied.
        if(num>=0)
        {
            SetItemNum(itemTag, GetItemNum(itemTag)+num);
        }
    }
    public static void SubItemNum(string itemTag, int num)
    {
        if(num>=0)
        {
            // Clamps at zero: with 3 stored, SubItemNum(tag, 5) stores 0; with 5 stored,
            // SubItemNum(tag, 3) stores 2.
            if(num<=GetItemNum(itemTag))
            {
                SetItemNum(itemTag, GetItemNum(itemTag)-num);
            }
            else
            {
                SetItemNum(itemTag, 0);
            }
        }
    }
//Bag item info
    public static void SetBagItemNum(string tag, int num)
    {
        // Bag accessors are thin aliases, so the bag count and the item count for a tag are the
        // same stored value.
        SetItemNum(tag, num);
    }
    public static int GetBagItemNum(string tag)
    {
        return GetItemNum(tag);
    }
    public static void AddBagItemNum(string tag, int num)
    {
        AddItemNum(tag, num);
    }
    public static void SubBagItemNum(string tag, int num)
    {
        SubItemNum(tag, num);
    }
//Warehouse item info
    public static void SetWarehouseItemNum(string key, int num)
    {
        // Warehouse counts live under a separate "_WarehouseNum" suffix, independent of item
        // counts, and Add and Sub apply num unchecked.
        ObscuredPrefs.SetInt(key + "_WarehouseNum", num);
    }
    public static void AddWarehouseItemNum(string key, int num)
    {
        ObscuredPrefs.SetInt(key + "_WarehouseNum", GetWarehouseItemNum(key) + num);
    }
    public static void SubWarehouseItemNum(string key, int num)
    {
        ObscuredPrefs.SetInt(key + "_WarehouseNum", GetWarehouseItemNum(key) - num);
    }
	public static int GetWarehouseItemNum(string key)
    {
        return ObscuredPrefs.GetInt(key + "_WarehouseNum", 0);
    }
//Shop item info
    public static int GetShopItemNum(string tag)
    {
        // Shop counts alias the same item count as the bag accessors.
        return GetItemNum(tag);
    }
    public static void SetShopItemNum(string tag, int num)
    {
        SetItemNum(tag, num);
    }
    public static void AddShopItemNum(string tag, int num)
    {
        AddItemNum(tag, num);
    }
    public static void SubShopItemNum(string tag, int num)
    {
        SubItemNum(tag, num);
    }

    public static void DisableShopItem(string key)
    {
        // The shop-enabled flag defaults to 0, so an item that was never enabled reads as
        // disabled.
        ObscuredPrefs.SetInt(key + "_ShopItemEnabled", 0);
    }
    public static void EnableShopItem(string key)
    {
        ObscuredPrefs.SetInt(key + "_ShopItemEnabled", 1);
    }
    public static bool GetShopItemEnableStaus(string key)
    {
        return ObscuredPrefs.GetInt(key + "_ShopItemEnabled", 0).Equals(1)?true:false;
    }
    
    
//All Skin
    public static void SetUserALLSkin(string key)
    {
        // Appends with a trailing ';': the default "Skin_1;Skin_2;" plus "Skin_3" becomes
        // "Skin_1;Skin_2;Skin_3;". The first call also persists the two default skins. A key that
        // is already present is appended again.
        string value = GetUserAllSkin() + key + ";";
        ObscuredPrefs.SetString("AllSkin", value);
    }
    public static string GetUserAllSkin()
    {
        return ObscuredPrefs.GetString("AllSkin", "Skin_1;Skin_2;");
    }
    
 //weapon and armor master
    public static bool GetRuneWeaponMasterEnabled()
        {
            // The rune master flags are one-way: only setters to 1 exist here.
            return ObscuredPrefs.GetInt("RuneWeaponMasterEnabled", 0).Equals(1)?true:false;
        }
        public static void SetRuneWeaponMasterEnabled()
        {
            ObscuredPrefs.SetInt("RuneWeaponMasterEnabled", 1);
        }
        
        public static bool GetRuneArmorMasterEnabled()
        {
            return ObscuredPrefs.GetInt("RuneArmorMasterEnabled", 0).Equals(1)?true:false;
        }
        public static void SetRuneArmorMasterEnabled()
        {
            ObscuredPrefs.SetInt("RuneArmorMasterEnabled", 1);
        }

    //setting
      public static void SetDefaultServer(int sever)
    {
        ObscuredPrefs.SetInt("Lobby_DefaultSever", sever);
    }
    public static JBServerRegion GetDefaultServer()
    {
        // The stored int is cast straight to JBServerRegion; with no saved value the cast uses
        // 255.
        return (JBServerRegion)ObscuredPrefs.GetInt("Lobby_DefaultSever", 255);
    }
    public static void SetRoomPlayerNum(int playerNum)
    {
        ObscuredPrefs.SetInt("Lobby_RoomPlayerNum", playerNum);
    }
    public static int GetRoomPlayerNum()
    {
        return ObscuredPrefs.GetInt("Lobby_RoomPlayerNum", 10);
    }
    public static void SetDefaultRoomTime(int time)
    {
        ObscuredPrefs.SetInt("Lobby_DefaultRoomTime", time);
    }
    public static int GetDefaultRoomTime()
    {
        return ObscuredPrefs.GetInt("Lobby_DefaultRoomTime", 1800);
    }
    public static void SetDefaultRoomName(string roomname)
    {
        ObscuredPrefs.SetString("Lobby_DefaultRoomName", roomname);
    }
    public static string GetDefaultRoomName()
    {
        // The default name is generated on every call until one is saved: Random.Range(1000,
        // 100000) yields 1000..99999, e.g. "Room4821", so two unsaved reads can differ.
        return ObscuredPrefs.GetString("Lobby_DefaultRoomName", "Room" + Random.Range(1000, (int)1e5));
    }
    
	public static void SetMusic(bool isOn)
    {
        ObscuredPrefs.SetInt("Setting_Music", isOn?1:0);
    }
    public static bool GetMusic()
    {
        // Music, SoundFx and FirstView all default to on (1).
        return ObscuredPrefs.GetInt("Setting_Music", 1)==1?true:false;
    }

    public static void SetSoundFx(bool isOn)
    {
        ObscuredPrefs.SetInt("Setting_SoundFx", isOn?1:0);
    }
    public static bool GetSoundFx()
    {
        return ObscuredPrefs.GetInt("Setting_SoundFx", 1)==1?true:false;
    }
    
    public static void SetFirstView(bool isFirst)
    {
        ObscuredPrefs.SetInt("Setting_FirstView", isFirst?1:0);
    }
    public static bool GetFirstView()
    {
        return ObscuredPrefs.GetInt("Setting_FirstView", 1)==1?true:false;
    }
    
    	//mystery & free coins
    public static void SetIsFreeCoins(bool isfreecoins)
    {
        // Stored with ObscuredPrefs bool accessors rather than the 1/0 int pattern used elsewhere,
        // and it defaults to false.
        ObscuredPrefs.SetBool("Home_IsFreeCoins", isfreecoins);
    }
    public static bool GetIsFreeCoins()
    {
        return ObscuredPrefs.GetBool("Home_IsFreeCoins", false);
    }

    public static void SetMysteryRefreshIndex(int index)
    {
        ObscuredPrefs.SetInt("Mystery_Refresh_Index", index);
    }
    public static int GetMysteryRefreshIndex()
    {
        // Defaults to 0 when no refresh index has been recorded.
        return ObscuredPrefs.GetInt("Mystery_Refresh_Index", 0);
    }
    public static void SetMysteryRefreshLastResult(string resultStr)
    {
        ObscuredPrefs.SetString("MysteryRefreshLastResult", resultStr);
    }
    public static string GetMysteryRefreshLastResult()
    {
        return ObscuredPrefs.GetString("MysteryRefreshLastResult", string.Empty);
    }
    
   
    
  //scene
    public static void SetSceneNameToGo(string sceneName)
    {
       ObscuredPrefs.SetString("SceneNameToGo", sceneName);
    }
    public static string GetSceneNameToGo()
    {
        // Falls back to "UIHome" when no target scene is saved.
        return ObscuredPrefs.GetString("SceneNameToGo", "UIHome");
    }
    
//quick chat
    public static void SetQuickPhrase(string content, int index)
    {
        ObscuredPrefs.SetString("QuickPhrase_"+index.ToString(), content);
    }
    public static string GetQuickPhrase(int index)
    {
        // The default argument GameDataKit.phraseStr[index] is evaluated on every call, even when
        // a saved phrase exists, so index must be within that array.
        return ObscuredPrefs.GetString("QuickPhrase_"+index.ToString(), GameDataKit.phraseStr[index]);
    }
    
//Kamcord
    public static void SetKamcordUsable(bool isUsable)
    {
        ObscuredPrefs.SetInt("KamcordUsable", isUsable ? 1 : 0);
    }
    public static bool GetKamcordUsable()
    {
        // Defaults to usable (1) when unset.
        return ObscuredPrefs.GetInt("KamcordUsable", 1).Equals(1);
    }
//skin

    public static bool EnableSkin(string name)
    {
        // Always returns true after writing the flag.
        ObscuredPrefs.SetInt("SkinEnabled_" + name.ToString(), 1);
        return true;
    }
    public static void DisableSkin(string name)
    {
        ObscuredPrefs.SetInt("SkinEnabled_" + name.ToString(), 0);
    }
//skin editor
     public static void SetCurPaletteColor(Color32 color)//CurPaletteColor
    {
        // Palette colors go through plain PlayerPrefs, not ObscuredPrefs, serialized as "r_g_b_a"
        // byte values.
        PlayerPrefs.SetString("UICurPaletteColor", ColorToString(color));
    }
    public static Color32 GetCurPaletteColor()
    {
        // The default "0_0_255_255" parses to r 0, g 0, b 255, a 255.
        return StringToColor(PlayerPrefs.GetString("UICurPaletteColor", "0_0_255_255"));
    }
    
    public static void SetSavedColor(Color32 color, int index)//saved color
    {
        PlayerPrefs.SetString("UISavedColor_" + index.ToString(), ColorToString(color));
    }
    public static Color32 GetSavedColor(int index)
    {
        return StringToColor(PlayerPrefs.GetString("UISavedColor_" + index.ToString(), "251_249_249_255"));//default value : white smoke
    }

    private static string ColorToString(Color32 color)
    {
        // Color32 channels are bytes, so each part is 0..255; for example (251,249,249,255)
        // becomes "251_249_249_255".
        return (color.r.ToString() + "_" + color.g.ToString() + "_" + color.b.ToString() + "_" + color.a.ToString());
    }
    public static Color32 StringToColor(string colorString)
    {
        Color32 color = new Color32();
        // Expects the ColorToString layout. Fewer than four parts throws IndexOutOfRangeException,
        // a non-numeric part or a value outside 0..255 makes byte.Parse throw, and any parts past
        // the fourth are ignored.
        string[] colorComponents = colorString.Split('_');

        color.r = byte.Parse(colorComponents[0]);
        color.g = byte.Parse(colorComponents[1]);
        color.b = byte.Parse(colorComponents[2]);
        color.a = byte.Parse(colorComponents[3]);

        return color;
    }
	public static bool GetFromSkinEditorSceneToHome()
	{
		return ObscuredPrefs.GetInt("FromSkinEditorSceneToHome", 0).Equals(1)?true:false;
	}
	public static void SetFromSkinEditorSceneToHome(bool isFromSkinEditor)
	{
		ObscuredPrefs.SetInt("FromSkinEditorSceneToHome", isFromSkinEditor?1:0);
	}
	public static bool GetFirstPlaySkinEditorScene()
    {
        // Unlike the FirstPlay_ keys, this one is not versioned, so once cleared it stays false
        // across updates.
        return ObscuredPrefs.GetInt("FirstPlaySkinEditorSceneAllVersion", 1)==1?true:false;
    }
    public static void SetFirstPlaySkinEditorScene(bool isFirst)
    {
        ObscuredPrefs.SetInt("FirstPlaySkinEditorSceneAllVersion", isFirst?1:0);
    }
    
    public static void SetAdMob(bool needWork)
    {
        ObscuredPrefs.SetInt("AaddMmoobb", needWork?1:0);
    }
    public static bool GetAdMob()
    {
        // Defaults to 1, meaning enabled, when never set.
        return ObscuredPrefs.GetInt("AaddMmoobb", 1).Equals(1);
    }
	
	public static void SetSkinMasterEnableStaus(bool needWork)
    {
        ObscuredPrefs.SetInt("SkinMasterEnableStaus", needWork?1:0);
    }
    public static bool GetSkinMasterEnableStaus()
    {
        // This flag and the two below default to 0 (false).
        return ObscuredPrefs.GetInt("SkinMasterEnableStaus", 0).Equals(1);
    }
	
	public static void SetEveryplaySupport(bool isSupport)
    {
        ObscuredPrefs.SetInt("EveryplaySupport", isSupport?1:0);
    }
    public static bool GetEveryplaySupport()
    {
        return ObscuredPrefs.GetInt("EveryplaySupport", 0).Equals(1);
    }
    
    public static void SetFaceCamera(bool needOpen)
    {
        ObscuredPrefs.SetInt("FaceCamera", needOpen?1:0);
    }
    public static bool GetFaceCamera()
    {
        return ObscuredPrefs.GetInt("FaceCamera", 0).Equals(1);
    }
    
    public static string GetFirstUseVersion()
    {
        // Empty until SetFirstUseVersion runs, and that setter records appStoreGameVersion rather
        // than gameVersion.
        return ObscuredPrefs.GetString("FirstUseVersion", string.Empty);
    }
    public static void SetFirstUseVersion()
    {
       ObscuredPrefs.SetString("FirstUseVersion", GameVersionController.appStoreGameVersion);
    }


}
