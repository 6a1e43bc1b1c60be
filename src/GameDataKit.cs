/*
 * Holds the game's fixed tuning data as static members: text color codes, chest and spawn
 * coordinates with matching rotations, and handbook and skin name tables. It also provides static
 * helpers that read or reset the player's saved state. Most helpers pull static tables from
 * JBXmlReader.mInstance and per-player values from UserdataController, so that reader instance
 * must be set up before any helper runs. Player stats are built by adding the current weapon's
 * damage and distance and the current armor's defense to the team's base values; the two update
 * methods first save the new equipment tag and then rebuild the stats from that saved tag. Other
 * helpers hand out bag, warehouse, chest, shop, task and tip lists, draw a random set of four
 * mystery items, and map skin names to material names.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameDataKit : MonoBehaviour
{
	#region define and static variable

	//------------------ define and static variable -------------//
	public const string copColor = @"#4876FF";
	/// <summary>
	/// Along with copColor, these are HTML-style hex color codes stored as strings, one for each
	/// role text plus a few plain colors.
	/// </summary>
	public const string robberColor = @"#FF7F00";
	public const string spyColor = @"#458B00";
	public const string systemColor = @"#FF0000";
	public const string greenColor = @"#66CD00";
	public const string purpleColor = @"#EE00EE";

	/// <summary>
	/// Number of chest item slots. GetChestItemInfoListByIndex and SetChestItemInfoListByIndex
	/// accept only the indices 0 to chestNum - 1, that is 0 to 19.
	/// </summary>
	public const int chestNum = 20;
	public const int chestPrisonNum = 4;

	//skin editor
	public static Color32[] savedColorForSkinEditor =
		new Color32[8]{
			Color.blue,
			Color.green,
			Color.magenta,
			Color.red,
			Color.yellow,
			Color.black,
			Color.white,
			Color.white
		};

	//chest pos at hell prison
	public static Vector3[] chestPrisonPos =
		new Vector3[]{
			new Vector3( 17, 6.5f,  23),//c1-1
			new Vector3( 17, 0.5f,  23),//c1-2
			new Vector3( 17, 0.5f,  11),//c2-1
			new Vector3( 17, 6.5f,  11),//c2-2
			new Vector3( 17, 0.5f, -1.2f),//c3-1
			new Vector3( 17, 6.5f, -1.2f),//c3-2
			new Vector3( 17, 0.5f, -13),//c4-1
			new Vector3( 17, 6.5f, -13),//c4-2
			new Vector3(-18, 0.5f,  -23),//c5-1
			new Vector3(-18, 6.5f,  -23),//c5-2
			new Vector3(-18, 0.5f,  -11),//c6-1
			new Vector3(-18, 6.5f,  -11),//c6-2
			new Vector3(-18, 0.5f,    1),//c7-1
			new Vector3(-18, 6.5f,    1),//c7-2
			new Vector3(-18, 0.5f,   13),//c8-1
			new Vector3(-18, 6.5f,   13)//c8-2
		};
	//chest rotation at hell prison
	public static Vector3[] chestPrisonRotation =
		new Vector3[]{
			new Vector3(0, 180, 0),//c1-1
			new Vector3(0, 180, 0),//c1-2
			new Vector3(0, 180, 0),//c2-1
			new Vector3(0, 180, 0),//c2-2
			new Vector3(0, 180, 0),//c3-1
			new Vector3(0, 180, 0),//c3-2
			new Vector3(0, 180, 0),//c4-1
			new Vector3(0, 180, 0),//c4-2
			new Vector3(0, 0, 0),//c5-1
			new Vector3(0, 0, 0),//c5-2
			new Vector3(0, 0, 0),//c6-1
			new Vector3(0, 0, 0),//c6-2
			new Vector3(0, 0, 0),//c7-1
			new Vector3(0, 0, 0),//c7-2
			new Vector3(0, 0, 0),//c8-1
			new Vector3(0, 0,0)//c8-2
		};

	//chest pos and rotation at other map
	public static Vector3[] chestOtherPos = 
		new Vector3[]{
			//castle
			new Vector3(-8, 0.5f,-49),//c1
			new Vector3(1.5f, 0.5f,-62),//c2
			new Vector3(9.5f, 0.5f,-62),//c3
			new Vector3(20, -1.5f, 35),//c4
			new Vector3(-15, 0.5f,-63.5f),//c5
			new Vector3(-23, 0.5f,-63.5f),//c6
			new Vector3(-33, 1.5f, -63),//c7
			new Vector3(-37, 1.5f, -59),//c8
			new Vector3(-42, 0.5f, -48),//c9
			new Vector3(-38, 0.5f, -48),//c10
			new Vector3(-66, 0.5f, -45),//c11
			new Vector3(-55, 5.5f, -63),//c12
			new Vector3(-59, 10.5f, -45),//c13
			new Vector3(-47, 10.5f, -56),//c14
			new Vector3(-47.5f, 5.5f, -50),//c15
			new Vector3(-38, 6.5f, -55.5f),//c16
			new Vector3(5, 7.5f, -41),//c17
			new Vector3(-8, 13.5f, -28),//c18
			new Vector3(-44, 0, 4),//c19
			new Vector3(-39, 13.5f, -65),//c20
			//ship
			new Vector3(6, 0.5f, -35),//c21
			new Vector3(-21, 18.6f, -54),//c22
			new Vector3(-14, 18.57f, -43),//c23
			new Vector3(-3, 15.5f, -33),//c24
			new Vector3(-34, 0.5f, -48),//c25
			//island
			new Vector3(-25, -0.5f, 13),//c26
			//big map
			new Vector3(91, 2.5f, 93),//c27
			new Vector3(-88, 1.5f, 127),//c28
			new Vector3(-26, 6.5f, 185),//c29
			new Vector3(4f, 2f, -50),//c30
			//outer field
			new Vector3(1448, -16.7f, 26),//c31
			new Vector3(1447, -27, -40),//c32
			new Vector3(1447, -27, -68)//c33
		};
	/// <summary>
	/// Paired by index with chestOtherPos; both hold 33 entries, so entry i here is the Euler
	/// rotation for the chest at chestOtherPos[i]. chestPrisonPos and chestPrisonRotation are
	/// paired the same way with 16 entries each. Adding a chest to one array of a pair without the
	/// other shifts every later pairing.
	/// </summary>
	public static Vector3[] chestOtherRotation =
		new Vector3[]{
			//castle
			new Vector3(0, 0, 0),//c1
			new Vector3(0, 0, 0),//c2
			new Vector3(0, 0, 0),//c3
			new Vector3(0, 90, 0),//c4
			new Vector3(0, 0, 0),//c5
			new Vector3(0, 0, 0),//c6
			new Vector3(0, 0, 0),//c7
			new Vector3(0, 90, 0),//c8
			new Vector3(0, 270, 0),//c9
			new Vector3(0, 270, 0),//c10
			new Vector3(0, 180, 0),//c11
			new Vector3(0, 0, 0),//c12
			new Vector3(0, 180, 0),//c13
			new Vector3(0, 270, 0),//c14
			new Vector3(0, 270, 0),//c15
			new Vector3(0, 0, 0),//c16
			new Vector3(0, 90, 0),//c17
			new Vector3(0, 0, 0),//c18
			new Vector3(0, 180, 0),//c19
			new Vector3(0, 180, 0),//c20
			//ship
			new Vector3(0, 180, 0),//c21
			new Vector3(0, 0, 0),//c22
			new Vector3(0, 270, 0),//c23
			new Vector3(0, 270, 0),//c24
			new Vector3(0, 270, 0),//c25
			//island
			new Vector3(0, 0, 0),//c26
			//big map
			new Vector3(0, 0, 0),//c27
			new Vector3(0, 0, 0),//c28
			new Vector3(0, 270, 0),//c29
			new Vector3(0, 90, 0),//c30
			//outer field
			new Vector3(0, 270, 0),//c31
			new Vector3(0, 90, 0),//c32
			new Vector3(0, 90, 0)//c33
		};
	//chest gloves in carlerCave
	public static	Vector3 chestGlovesPos = new Vector3(1491, -12.5f, 45.5f);
	//generate chest helicopterkey in castle
	public static	Vector3 chestHelicopterKeyPos = new Vector3(-19.5f, 6.5f, -64);
	/// <summary>
	/// Euler rotations for the single gloves chest and the helicopter key chest whose positions are
	/// declared just above; both use zero rotation.
	/// </summary>
	public static	Vector3 chestGlovesRotation = new Vector3(0, 0, 0);
	public static	Vector3 chestHelicopterKeyRotation = new Vector3(0, 0, 0);


	public static Vector3 waitingBornPos = new Vector3(0, 1.1f, 25);
	public static Vector3 copBornPos = new Vector3(0, 1.1f, -2);
	public static Vector3 copRoomPos = new Vector3(1529, -15.4f, 0);

	//start born pos in field
	public static Vector3[] bornPosStartRoom =
		new Vector3[5*2]{
			new Vector3(1431, -8.2f, 111),
			new Vector3(1431, -8.2f, 116),
			new Vector3(1431, -8.2f, 120),
			new Vector3(1431, -8.2f, 123),
			new Vector3(1448, -8.2f, 127),
			
			new Vector3(1448, -8.2f, 123),
			new Vector3(1448, -8.2f, 120),
			new Vector3(1431, -8.2f, 127),
			new Vector3(1448, -8.2f, 116),
			new Vector3(1448, -8.2f, 111)
		};
	/// <summary>
	/// Sixteen prison spawn points in two columns at x = -17 and x = 17, with a ground entry (y
	/// 1.08) and an upper entry (y 7.08) for each z. bornPosStartRoom above declares its size as
	/// 5*2, and the compiler checks that size against its ten initializers.
	/// </summary>
	public static Vector3[] bornPos =
		new Vector3[]{
			//prison
			new Vector3(-17,  1.08f,  17),//b1
			new Vector3(-17,  7.08f,  17),//b2
			new Vector3(-17,  1.08f,   5),//b3
			new Vector3(-17,  7.08f,   5),//b4
			new Vector3(-17,  1.08f,  -7),//b5
			new Vector3(-17,  7.08f,  -7),//b6
			new Vector3(-17,  1.08f, -19),//b7
			new Vector3(-17,  7.08f, -19),//b8
			new Vector3(17,   1.08f, -17),//b9
			new Vector3(17,   7.08f, -17),//b10
			new Vector3(17,   1.08f,  -7),//b11
			new Vector3(17,   7.08f,  -7),//b12
			new Vector3(17,   1.08f,   7),//b13
			new Vector3(17,   7.08f,   7),//b14
			new Vector3(17,   1.08f,  17),//b15
			new Vector3(17,   7.08f,  17)//b16
		};

	//passage houseitem note
	public static string passageBookContent =
		"Hey guy, so lucky you are to find here. " +
			"This damned jail has imprisoned me for exactly twenty years. Fortunately," +
			"the jail guards have been bribed by me so that " +
			"I have chance to dig this passage. But I've never thought that my weakened body " +
			"can't sustain me to the outside world. Whatever, if you can escape from the jail...";

	//handbook
	public static string[] weaponHandbookTagArray =
		new string[]{
		"Sword",
		"Knife",
		"Hammer",
		"Axe",
		"Dagger",
		"Bow"
	};
	/// <summary>
	/// Parallel to weaponHandbookTagArray: index i in both arrays refers to the same weapon, so
	/// reordering one array needs the same change in the other.
	/// </summary>
	public static string[] weaponHandbookNameArray =
		new string[]{
			"Sword",
			"Knife",
			"Hammer",
			"Axe",
			"Dagger",
			"Bow"
	};
	/// <summary>
	/// Armor tags, paired by index with armorHandbookNameArray, where Armor1 shows as Cloth Tunic
	/// and Armor3 as Plate Mail.
	/// </summary>
	public static string[] armorHandbookTagArray =
		new string[]{
			"Armor1",
			"Armor3"
	};
	public static string[] armorHandbookNameArray =
		new string[]{
			"Cloth Tunic",
			"Plate Mail"
	};
	/// <summary>
	/// Weapon tags followed by armor tags, in the same order as the arrays above;
	/// allHandbookNameArray keeps the matching display names at the same indices.
	/// </summary>
	public static string[] allHandbookTagArray =
		new string[]{
			"Sword",
			"Knife",
			"Hammer",
			"Axe",
			"Dagger",
			"Bow",
			"Armor1",
			"Armor3"
	};
	public static string[] allHandbookNameArray =
		new string[]{
			"Sword",
			"Knife",
			"Hammer",
			"Axe",
			"Dagger",
			"Bow",
			"Cloth Tunic",
			"Plate Mail"
	};

	//tip by play press x
	public static string[] phraseStr =
		new string[]{
			"Free me Plz!",
			"I will do anything you say.",
			"Don't kill me plz!",
			"Have a shower."
		};
	//skin list
	public static readonly string[] allSystemSkinNameList = new string[]
	{
			"Skin_1",
			"Skin_2",
			"Skin_3",
			"Skin_4",
			"Skin_5",
			"Skin_6",
			"Skin_7",
			"Skin_8",
			"Skin_9",
			"Skin_10",
			"Skin_11",
			"Skin_12",
			"Skin_13",
			"Skin_14",
			"Skin_15",
			"Skin_16",
			"Skin_17",
			"Skin_18",
			"Skin_19",
			"Skin_20",
			"Skin_21",
			"Skin_22",
			"Skin_23"
	};
	#endregion

	#region region private method

	//------------------ region private method -------------//

	public static int taskTotalNum = 9;
	#endregion

	#region region public interface

	//------------------ region public interface -------------//

	/// <summary>
	/// clear all user data
	/// </summary>
	public static void ClearAllUserData(){
		// Sets the current weapon and armor tags to string.Empty, then zeroes every bag item count
		// and clears the gloves flag. Warehouse counts and the current skin are not touched here.
		UserdataController.SetCurWeaponTag(string.Empty);
		UserdataController.SetCurArmorTag(string.Empty);
		ClearAllBagItemData();
		UserdataController.SetHasEquipGloves(false);
	}
	/// <summary>
	/// clear all the bag item data
	/// </summary>
	private static void ClearAllBagItemData(){
		// Walks every tag the reader lists for bag items and stores a count of 0 for each;
		// GetCurBagItemDataList keeps only items whose count is above zero.
		for(int i=0;i<JBXmlReader.mInstance.allBagItemTagList.Count;i++){
			UserdataController.SetBagItemNum(JBXmlReader.mInstance.allBagItemTagList[i],0);
		}
	}
	/// <summary>
    /// get all the weapon data
	/// </summary>
	public static Dictionary<string, WeaponData> GetAllWeaponDataDictionary(){
		// Returns the reader's own dictionary, keyed by weapon tag, not a new one, so any change a
		// caller makes shows up in every later lookup.
		return JBXmlReader.mInstance.allWeaponDataDic;
	}

	/// <summary>
	/// get the base player attributes by the team.
	/// </summary>
	/// <returns>The base player attributes.</returns>
	/// <param name="team">Team.</param>
	public static BasePlayerAttributesData GetBasePlayerAttributes(PunTeams.Team team){
		// Every branch of the switch overwrites this new instance, so the result is always one of
		// the four base data objects held by the reader.
		BasePlayerAttributesData result = new BasePlayerAttributesData();

		// cop, robber and spy each have their own base values; any other team value falls back to
		// noneBaseData.
		switch(team)
		{
		case PunTeams.Team.cop: result = JBXmlReader.mInstance.copBaseData;break;
		case PunTeams.Team.robber: result = JBXmlReader.mInstance.robberBaseData;break;
		case PunTeams.Team.spy: result = JBXmlReader.mInstance.spyBaseData;break;
		default: result = JBXmlReader.mInstance.noneBaseData;break;
		}

		return result;
	}

	/// <summary>
	/// gets the network player attributes.
	/// </summary>
	/// <param name="team">cop, robber or spy</param>
	public static NetworkPlayerAttributes GetPlayerAttributes(PunTeams.Team team)
	{
		// Builds a complete attributes object from the team's base data plus whatever weapon and
		// armor tags are currently saved in user data.
		NetworkPlayerAttributes playerAttributes = new NetworkPlayerAttributes();
		BasePlayerAttributesData basePlayerAttributesData = GetBasePlayerAttributes(team);

		// If the saved weapon tag is not a key in the weapon dictionary, a default-constructed
		// WeaponData is used, and whatever damage and distance it holds by default are added to
		// the base.
		WeaponData curWeaponData = new WeaponData();
		if(GetAllWeaponDataDictionary().ContainsKey(UserdataController.GetCurWeaponTag())){
			curWeaponData = GetAllWeaponDataDictionary()[UserdataController.GetCurWeaponTag()];
		}

		// Same fallback for armor: an unknown armor tag contributes the defense of a
		// default-constructed ArmorData.
		ArmorData curArmorData = new ArmorData();
		if(GetAllArmorDataDictionary().ContainsKey(UserdataController.GetCurArmorTag())){
			curArmorData = GetAllArmorDataDictionary()[UserdataController.GetCurArmorTag()];
		}

		// Damage and distance are base plus weapon, defense is base plus armor, and hp, hunger and
		// speed come from the base unchanged. Example: base damage 10 with a weapon of damage 5
		// gives 15.
		playerAttributes.inited = true;
		playerAttributes.hp = basePlayerAttributesData.hp;
		playerAttributes.hunger = basePlayerAttributesData.hunger;
		playerAttributes.damage = basePlayerAttributesData.damage + curWeaponData.damage;
		playerAttributes.defense = basePlayerAttributesData.defense + curArmorData.defense;
		playerAttributes.distance = basePlayerAttributesData.distance + curWeaponData.distance;
		playerAttributes.speed = basePlayerAttributesData.speed;
		playerAttributes.team = team;
		playerAttributes.armor = GetCurArmorName();
		playerAttributes.name = UserdataController.GetUsername();
		// Cops always get the fixed skin name Skin_Cop; every other team gets the skin name saved
		// in user data.
		if (team == PunTeams.Team.cop)
		{
			playerAttributes.skin = "Skin_Cop";
		}
		else
		{
			playerAttributes.skin = GetCurEquipSkin();
		}
		playerAttributes.weapon = GetCurWeaponName();

		return playerAttributes;
	}
	/// <summary>
	/// this method called when change the weapon
	/// </summary>
	/// <returns>The player attributes after weapon changed.</returns>
	/// <param name="playerAttributes">Player attributes.</param>
	/// <param name="weaponTag">Weapon tag.</param>
	public static NetworkPlayerAttributes UpdatePlayerAttributesAfterWeaponChanged(NetworkPlayerAttributes playerAttributes, string weaponTag)
	{
		// Fills a fresh attributes object instead of editing the one passed in, so the caller must
		// use the return value.
		NetworkPlayerAttributes result = new NetworkPlayerAttributes();

		// The tag is saved before anything else because GetCurWeaponName and the weapon lookup
		// below both read it back from UserdataController.
		UserdataController.SetCurWeaponTag(weaponTag);

		BasePlayerAttributesData basePlayerAttributesData = GetBasePlayerAttributes(playerAttributes.team);
		result.inited = true;
		// id, hp, defense and skin carry over from the old attributes, so current health and the
		// armor bonus survive a weapon swap. Hunger and speed are reset to the team base.
		result.id = playerAttributes.id;
		result.hp = playerAttributes.hp;
		result.hunger = basePlayerAttributesData.hunger;
		// Damage and distance start at the bare base values and are raised below only when the new
		// tag is found, so an unknown tag leaves the player with no weapon bonus.
		result.damage = basePlayerAttributesData.damage;
		result.defense = playerAttributes.defense;
		result.distance = basePlayerAttributesData.distance;
		result.speed = basePlayerAttributesData.speed;
		result.team = playerAttributes.team;
		result.armor = GetCurArmorName();
		result.skin = playerAttributes.skin;
		result.weapon = GetCurWeaponName();
		result.name = UserdataController.GetUsername();

		WeaponData curWeaponData = new WeaponData();
		if(GetAllWeaponDataDictionary().ContainsKey(UserdataController.GetCurWeaponTag())){
			curWeaponData = GetAllWeaponDataDictionary()[UserdataController.GetCurWeaponTag()];
			// Example: base damage 10 with a weapon damage of 7 gives 17, and base distance 2 with
			// weapon distance 3 gives 5.
			result.damage = basePlayerAttributesData.damage + curWeaponData.damage;
			result.distance = basePlayerAttributesData.distance + curWeaponData.distance;
		}

		return result;
	}
	/// <summary>
	/// this method called when change the armor
	/// </summary>
	/// <returns>The player attributes after armor changed.</returns>
	/// <param name="playerAttributes">Player attributes.</param>
	/// <param name="armorTag">Armor tag.</param>
	public static NetworkPlayerAttributes UpdatePlayerAttributesAfterArmorChanged(NetworkPlayerAttributes playerAttributes, string armorTag)
	{
		// Mirrors the weapon update, but here it is the armor-dependent value, defense, that gets
		// recomputed.
		NetworkPlayerAttributes result = new NetworkPlayerAttributes();

		// Saved first so that GetCurArmorName and the lookup below see the new tag.
		UserdataController.SetCurArmorTag(armorTag);

		BasePlayerAttributesData basePlayerAttributesData = GetBasePlayerAttributes(playerAttributes.team);
		result.inited = true;
		result.id = playerAttributes.id;
		result.hp = playerAttributes.hp;
		result.hunger = basePlayerAttributesData.hunger;
		// Damage and distance carry over from the old attributes, which keeps any weapon bonus,
		// while defense restarts from the base value.
		result.damage = playerAttributes.damage;
		result.defense = basePlayerAttributesData.defense;
		result.distance = playerAttributes.distance;
		result.speed = basePlayerAttributesData.speed;
		result.team = playerAttributes.team;
		result.armor = GetCurArmorName();
		result.skin = playerAttributes.skin;
		result.weapon = GetCurWeaponName();
		result.name = UserdataController.GetUsername();

		ArmorData curArmorData = new ArmorData();
		if(GetAllArmorDataDictionary().ContainsKey(UserdataController.GetCurArmorTag())){
			curArmorData = GetAllArmorDataDictionary()[UserdataController.GetCurArmorTag()];
			// Only a known armor tag adds its defense. With base defense 4 and armor defense 6 the
			// result is 10; an unknown tag leaves it at 4.
			result.defense = basePlayerAttributesData.defense + curArmorData.defense;
		}

		return result;
	}

	/// <summary>
	/// gets the current equip skin
	/// </summary>
	/// <returns>The current equip skin.</returns>
	public static string GetCurEquipSkin()
	{
		// Reads the saved skin name directly, with no check against allSystemSkinNameList.
		return UserdataController.GetCurSkinName();
	}

	/// <summary>
	/// gets the name of the current weapon
	/// </summary>
	/// <returns>The current weapon name.</returns>
	public static string GetCurWeaponName()
	{
		string weaponName = string.Empty;
		// A known tag gives the weapon's display name. An unknown tag is returned unchanged as the
		// name, unlike GetCurArmorName, which returns string.Empty in that case.
		if(GetAllWeaponDataDictionary().ContainsKey(UserdataController.GetCurWeaponTag())){
			weaponName = GetAllWeaponDataDictionary()[UserdataController.GetCurWeaponTag()].name;
		}else{
			weaponName = UserdataController.GetCurWeaponTag();
		}


		return weaponName;
	}

	/// <summary>
	/// gets the weapon tag by the weapon name
	/// </summary>
	/// <returns>The weapon tag by name.</returns>
	/// <param name="weaponName">Weapon name.</param>
	public static string GetWeaponTagByName(string weaponName)
	{
		// Stays string.Empty when no weapon has the given name.
		string weaponTag = string.Empty;

		Dictionary<string, WeaponData> allWeaponDataDictionary = GetAllWeaponDataDictionary();
		// Scans every entry without stopping at the first match, so if two weapons share a name,
		// the tag that comes last in the dictionary's enumeration order wins.
		foreach (KeyValuePair<string, WeaponData> kvp in allWeaponDataDictionary)
		{
			if (kvp.Value.name == weaponName)
			{
				weaponTag = kvp.Key;
			}
		}

		return weaponTag;
	}


	/// <summary>
	/// get all the armor data
	/// </summary>
	public static Dictionary<string,ArmorData> GetAllArmorDataDictionary(){
		// Like the weapon dictionary, this returns the reader's own armor dictionary, keyed by
		// armor tag.
		return JBXmlReader.mInstance.allArmorDic;
	}

	/// <summary>
	/// gets the name of the current armor
	/// </summary>
	/// <returns>The current armor name.</returns>
	public static string GetCurArmorName()
	{
		string armorName = string.Empty;
		// An unknown armor tag gives string.Empty rather than the raw tag.
		if(GetAllArmorDataDictionary().ContainsKey(UserdataController.GetCurArmorTag())){
			armorName = GetAllArmorDataDictionary()[UserdataController.GetCurArmorTag()].name;
		}
		return armorName;
	}

	/// <summary>
	/// gets the handbook data list by the handbook type
	/// </summary>
	/// <returns>The handbook data list by type.</returns>
	/// <param name="type">Type.</param>
	public static List<HandbookData> GetHandbookDataListByType(HandbookType type){
		// Asks the reader on every call; GetAllHandbookTagNameDictionary calls this twice each
		// time it runs.
		return JBXmlReader.mInstance.ReadHandbook(type);
	}

	/// <summary>
	/// gets all handbook tag name dictionary
	/// </summary>
	/// <returns>The all handbook tag name dictionary.</returns>
	public static Dictionary<string,string> GetAllHandbookTagNameDictionary(){
		// Merges weapon entries, then armor entries, into a map from tag to name. Dictionary.Add
		// throws ArgumentException if a tag appears twice, either within one list or across both,
		// so handbook tags must be unique over weapons and armor together.
		Dictionary<string,string> result = new Dictionary<string, string>();
		List<HandbookData> weaponHandbookDataList = GetHandbookDataListByType(HandbookType.Weapon);
		List<HandbookData> armorHandbookDataList = GetHandbookDataListByType(HandbookType.Armor);
		for(int i=0;i<weaponHandbookDataList.Count;i++){
			result.Add(weaponHandbookDataList[i].tag,weaponHandbookDataList[i].name);
		}
		for(int i=0;i<armorHandbookDataList.Count;i++){
			result.Add(armorHandbookDataList[i].tag,armorHandbookDataList[i].name);
		}
		return result;
	}

	/// <summary>
	/// gets all enabled handbook tag list
	/// </summary>
	/// <returns>The all enabled handbook tag list.</returns>
	public static List<string> GetAllEnabledHandbookTagList()
	{
		List<string> result = new List<string>();
		// Keeps only tags whose enabled flag is set in user data; the list follows the
		// dictionary's enumeration order and is not sorted.
		Dictionary<string,string> allTagDict = GetAllHandbookTagNameDictionary();
		foreach(KeyValuePair<string,string> kvp in allTagDict){
			if(UserdataController.GetHandbookEnabled(kvp.Key)){
				result.Add(kvp.Key);
			}
		}
		return result;
	}



	/// <summary>
	/// gets the current bag item data list
	/// </summary>
	/// <returns>The current bag item data list.</returns>
	public static List<ItemData> GetCurBagItemDataList(){
		// Builds the bag list from the reader's catalogue of bag items, keeping only items whose
		// saved count is above zero.
		List<ItemData> result = new List<ItemData>();

		foreach(KeyValuePair<string,ItemData> kvp in JBXmlReader.mInstance.allBagItemData){
			int curBagItemNum = UserdataController.GetBagItemNum(kvp.Key);
			if(curBagItemNum > 0){
				// ItemData must be a reference type for this assignment to compile, so the count
				// is written onto the reader's shared catalogue object, and the returned list
				// holds those same objects. An item whose count later drops to zero keeps its old
				// num on that object.
				kvp.Value.num = curBagItemNum;
				result.Add(kvp.Value);
			}
		}

		return result;
	}

	/// <summary>
	/// Works like GetCurBagItemDataList, but over the warehouse catalogue and warehouse counts;
	/// these counts are likewise written onto the shared catalogue objects.
	/// </summary>
	public static List<ItemData> GetCurWarehouseItemDataList(){
		List<ItemData> result = new List<ItemData>();
		
		foreach(KeyValuePair<string,ItemData> kvp in JBXmlReader.mInstance.allWarehouseItemData){
			int curWarehouseItemNum = UserdataController.GetWarehouseItemNum(kvp.Key);
			if(curWarehouseItemNum > 0){
				kvp.Value.num = curWarehouseItemNum;
				result.Add(kvp.Value);
			}
		}
		
		return result;
	}

	/// <summary>
	/// gets the all chest item list
	/// </summary>
	/// <returns>The all chest item list.</returns>
	public static List<ChestItemData> GetAllChestItemList(){
		return JBXmlReader.mInstance.ReadChestItem();
	}

	/// <summary>
	/// Both task lists are returned as the reader's own List instances, so changes by a caller
	/// affect later callers.
	/// </summary>
	public static List<string> GetSpyTaskList(){
		return JBXmlReader.mInstance.spyTaskList;
	}
	public static List<string> GetRobberTaskList(){
		return JBXmlReader.mInstance.robberTaskList;
	}
	/// <summary>
	/// gets the task time list
	/// </summary>
	/// <returns>The task time list.</returns>
	public static List<int> GetTaskTimeList(){
		// Also returns the reader's own list, not a new one.
		return JBXmlReader.mInstance.taskTimeList;
	}
	/// <summary>
	/// gets the shop gear list
	/// </summary>
	/// <returns>The shop gear list.</returns>
	public static List<ShopGearData> GetShopGearList(){
		return JBXmlReader.mInstance.ReadShopGear();
	}

	/// <summary>
	/// GetShopGearList asks the reader to read the data on each call, whereas this returns a list
	/// the reader already holds.
	/// </summary>
	public static List<ShopSkinData> GetShopSkinList(){
		return JBXmlReader.mInstance.shopSkinDataList;
	}

	/// <summary>
	/// gets the mystery item list.
	/// </summary>
	/// <returns>The mystery item list.</returns>
	public static List<MysteryItemData> GetMysteryItemList(){
		// Draws four mystery items with distinct names, weighted by each item's probability, and
		// gives each one a random count and discount.
		List<MysteryItemData> allItemList = JBXmlReader.mInstance.mysteryItemDataList;
		List<MysteryItemData> pickedItemList = new List<MysteryItemData>();
		
		// probabilitySums[i] is the running total of probabilities up to item i. Example:
		// probabilities 500, 300 and 200 give sums 500, 800 and 1000.
		int[] probabilitySums = new int[allItemList.Count];
		int temSum = 0;
		for(int i=0;i<allItemList.Count;i++){
			temSum = temSum + allItemList[i].probability;
			probabilitySums[i] = temSum;
		}
		// Keeps drawing until four distinct names are picked. The source list therefore needs at
		// least four items with different names for the loop to finish, and an empty list makes
		// the indexing on the next lines throw.
		while(pickedItemList.Count < 4){
			// Random.Range with int arguments excludes the upper bound, so roll runs from 1 to
			// 999.
			int roll = UnityEngine.Random.Range(1, 1000);
			// The last item is the fallback when no running total is greater than roll, which
			// happens when the probabilities sum to roll or less.
			MysteryItemData pickedItem = allItemList[allItemList.Count - 1];
			bool isEquals = false;
				for(int j=0;j< probabilitySums.Length;j++){
					// Takes the first item whose running total is greater than roll. With sums
					// 500, 800 and 1000, a roll of 650 picks the second item, and so does a roll
					// of 500, since 500 is not greater than 500.
					if(probabilitySums[j] > roll){
						pickedItem = allItemList[j];
						break;
					}
				}
				
				// If the drawn name was already picked, isEquals is set and the draw is discarded
				// without using up a slot.
				foreach(MysteryItemData ms in pickedItemList){
					if(pickedItem.name == ms.name){
						isEquals = true;
						break;
					}
					else{
						isEquals = false;
					}
				}
				if(!isEquals){
					// curnum is drawn from minnum up to maxnum - 1, because the int overload
					// excludes its upper bound.
					pickedItem.curnum = UnityEngine.Random.Range(pickedItem.minnum, pickedItem.maxnum);
					// discountRoll runs from 1 to 999. The discount stays at 10 when the roll is
					// at or below discount10, becomes 50 above it, and becomes 100 above
					// discount10 + discount50. Example: with discount10 300 and discount50 200, a
					// roll of 250 gives 10, 400 gives 50 and 600 gives 100.
					int discountRoll = UnityEngine.Random.Range(1, 1000);
					int curdiscount = 10;
					if(discountRoll > pickedItem.discount10){
						curdiscount = 50;
					}
					if(discountRoll > pickedItem.discount10 + pickedItem.discount50){
						curdiscount = 100;
					}
					pickedItem.curdiscount = curdiscount;
					// The price is scaled by curdiscount percent and rounded up: a price of 15 at
					// 10 is 1.5, which becomes 2, and at 100 the full price is kept.
					pickedItem.curprice = Mathf.CeilToInt(curdiscount*1.0f/100*pickedItem.price);
					pickedItemList.Add(pickedItem);
				}
		}
		return pickedItemList;
	}

	/// <summary>
	/// gets the chest item info list by index
	/// </summary>
	/// <returns>The chest item info list by index.</returns>
	/// <param name="chestDataArg">Chest data argument.</param>
	/// <param name="indexArg">Index argument.</param>
	public static List<ChestItemInfo> GetChestItemInfoListByIndex(ChestData chestDataArg,int indexArg){
		// Maps index 0 to 19 onto the twenty numbered list fields, with index i giving list i + 1.
		// Any other index returns the empty list created here, which is not attached to
		// chestDataArg, so filling it changes nothing in the chest.
		List<ChestItemInfo> result = new List<ChestItemInfo>();
		switch(indexArg){
		case 0:result = chestDataArg.chestItemInfoList1;break;case 11:result = chestDataArg.chestItemInfoList12;break;
		case 1:result = chestDataArg.chestItemInfoList2;break;case 12:result = chestDataArg.chestItemInfoList13;break;
		case 2:result = chestDataArg.chestItemInfoList3;break;case 13:result = chestDataArg.chestItemInfoList14;break;
		case 3:result = chestDataArg.chestItemInfoList4;break;case 14:result = chestDataArg.chestItemInfoList15;break;
		case 4:result = chestDataArg.chestItemInfoList5;break;case 15:result = chestDataArg.chestItemInfoList16;break;
		case 5:result = chestDataArg.chestItemInfoList6;break;case 16:result = chestDataArg.chestItemInfoList17;break;
		case 6:result = chestDataArg.chestItemInfoList7;break;case 17:result = chestDataArg.chestItemInfoList18;break;
		case 7:result = chestDataArg.chestItemInfoList8;break;case 18:result = chestDataArg.chestItemInfoList19;break;
		case 8:result = chestDataArg.chestItemInfoList9;break;case 19:result = chestDataArg.chestItemInfoList20;break;
		case 9:result = chestDataArg.chestItemInfoList10;break;
		case 10:result = chestDataArg.chestItemInfoList11;break;
		}
		return result;
	}

	/// <summary>
	/// Sets the chest item info list by index.
	/// </summary>
	/// <param name="chestDataArg">Chest data argument.</param>
	/// <param name="indexArg">Index argument.</param>
	/// <param name="itemInfoListArg">Item info list argument.</param>
	public static void SetChestItemInfoListByIndex(ChestData chestDataArg,int indexArg,List<ChestItemInfo> itemInfoListArg){
		
		// Stores the given list reference in the field for index i + 1; an index outside 0 to 19
		// matches no case, and the call does nothing.
		switch(indexArg){
		case 0:chestDataArg.chestItemInfoList1 = itemInfoListArg;break;
		case 1:chestDataArg.chestItemInfoList2 = itemInfoListArg;break;
		case 2:chestDataArg.chestItemInfoList3 = itemInfoListArg;break;
		case 3:chestDataArg.chestItemInfoList4 = itemInfoListArg;break;
		case 4:chestDataArg.chestItemInfoList5 = itemInfoListArg;break;
		case 5:chestDataArg.chestItemInfoList6 = itemInfoListArg;break;
		case 6:chestDataArg.chestItemInfoList7 = itemInfoListArg;break;
		case 7:chestDataArg.chestItemInfoList8 = itemInfoListArg;break;
		case 8:chestDataArg.chestItemInfoList9 = itemInfoListArg;break;
		case 9:chestDataArg.chestItemInfoList10 = itemInfoListArg;break;
		case 10:chestDataArg.chestItemInfoList11 = itemInfoListArg;break;
		case 11:chestDataArg.chestItemInfoList12 = itemInfoListArg;break;
		case 12:chestDataArg.chestItemInfoList13 = itemInfoListArg;break;
		case 13:chestDataArg.chestItemInfoList14 = itemInfoListArg;break;
		case 14:chestDataArg.chestItemInfoList15 = itemInfoListArg;break;
		case 15:chestDataArg.chestItemInfoList16 = itemInfoListArg;break;
		case 16:chestDataArg.chestItemInfoList17 = itemInfoListArg;break;
		case 17:chestDataArg.chestItemInfoList18 = itemInfoListArg;break;
		case 18:chestDataArg.chestItemInfoList19 = itemInfoListArg;break;
		case 19:chestDataArg.chestItemInfoList20 = itemInfoListArg;break;
		}
	}

	/// <summary>
	/// gets the tip list
	/// </summary>
	/// <returns>The tip list.</returns>
	public static List<string> GetTipList(){
		return JBXmlReader.mInstance.ReadTipList();
	}

	/// <summary>
	/// gets the current setted skin info
	/// </summary>
	/// <returns>The current setted skin info.</returns>
	public static GSkinItemInfo GetCurSettedSkinInfo()
	{
		// Resolves the saved skin name through GetSkinItemInfoByName, so the saved name must have
		// an integer after its first underscore.
		return GetSkinItemInfoByName(UserdataController.GetCurSkinName());
	}

	/// <summary>
	/// Turns a skin name into its GSkinItemInfo by deriving a numeric id from the name and passing
	/// both to GetSkinItemInfo.
	/// </summary>
	public static GSkinItemInfo GetSkinItemInfoByName(string name)
	{
		bool isCustomSkin = true;
		int skinId = 0;
		for (int i=0;i<allSystemSkinNameList.Length;i++)
		{
			if (allSystemSkinNameList[i] == name)
			{
				isCustomSkin = false;
				break;
			}
		}
		// Splits the name at underscores and parses the second piece, so Skin_12 gives 12. A name
		// with no underscore makes the index lookup throw IndexOutOfRangeException, and a
		// non-integer second piece, as in Skin_Cop, makes int.Parse throw FormatException.
		skinId = int.Parse(name.Split(new char[1] {'_'})[1]);

		return GetSkinItemInfo(name,skinId);
	}
	
	/// <summary>
	/// The enabled flag comes from the ObscuredPrefs key SkinEnabled_ followed by the name; a
	/// missing key reads as 0, which means disabled.
	/// </summary>
	public static GSkinItemInfo GetSkinItemInfo(string name, int id)
	{
		GSkinItemInfo result = new GSkinItemInfo ();
		result.mName = name;
		if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(@"SkinEnabled_" + name.ToString (), 0) == 0) {
			result.mIsEnabled = false;
		} else {
			result.mIsEnabled = true;
		}
		// The 23 named cases match allSystemSkinNameList. Each uses material <name>_1 for the head
		// and <name>_2 for both body and hand, and only Skin_5 has a display name other than its
		// own name.
		switch (name) {
		case @"Skin_1":
			result.mId = id;
			result.mNameDisplay = name;
			result.mHeadMaterialName = "Skin_1_1";
			result.mBodyMaterialName = "Skin_1_2";
			result.mHandMaterialName = "Skin_1_2";
			break;
		case @"Skin_2":
			result.mId = id;
			result.mNameDisplay = name;
			result.mHeadMaterialName = "Skin_2_1";
			result.mBodyMaterialName = "Skin_2_2";
			result.mHandMaterialName = "Skin_2_2";
			break;
		case @"Skin_3":
			result.mId = id;
			result.mNameDisplay = name;
			result.mHeadMaterialName = "Skin_3_1";
			result.mBodyMaterialName = "Skin_3_2";
			result.mHandMaterialName = "Skin_3_2";
			break;
		case @"Skin_4":
			result.mId = id;
			result.mNameDisplay = name;
			result.mHeadMaterialName = "Skin_4_1";
			result.mBodyMaterialName = "Skin_4_2";
			result.mHandMaterialName = "Skin_4_2";
			break;
		case @"Skin_5":
			result.mId = id;
			result.mNameDisplay = "Special Forces";
			result.mHeadMaterialName = "Skin_5_1";
			result.mBodyMaterialName = "Skin_5_2";
			result.mHandMaterialName = "Skin_5_2";
			break;
		case @"Skin_6":
			result.mId = id;
			result.mNameDisplay = name;
			result.mHeadMaterialName = "Skin_6_1";
			result.mBodyMaterialName = "Skin_6_2";
			result.mHandMaterialName = "Skin_6_2";
			break;
		case @"Skin_7":
			result.mId = id;
			result.mNameDisplay = name;
			result.mHeadMaterialName = "Skin_7_1";
			result.mBodyMaterialName = "Skin_7_2";
			result.mHandMaterialName = "Skin_7_2";
			break;
		case @"Skin_8":
			result.mId = id;
			result.mNameDisplay = name;
			result.mHeadMaterialName = "Skin_8_1";
			result.mBodyMaterialName = "Skin_8_2";
			result.mHandMaterialName = "Skin_8_2";
			break;
		case @"Skin_9":
			result.mId = id;
			result.mNameDisplay = name;
			result.mHeadMaterialName = "Skin_9_1";
			result.mBodyMaterialName = "Skin_9_2";
			result.mHandMaterialName = "Skin_9_2";
			break;
		case @"Skin_10":
			result.mId = id;
			result.mNameDisplay = name;
			result.mHeadMaterialName = "Skin_10_1";
			result.mBodyMaterialName = "Skin_10_2";
			result.mHandMaterialName = "Skin_10_2";
			break;
		case @"Skin_11":
			result.mId = id;
			result.mNameDisplay = name;
			result.mHeadMaterialName = "Skin_11_1";
			result.mBodyMaterialName = "Skin_11_2";
			result.mHandMaterialName = "Skin_11_2";
			break;
		case @"Skin_12":
			result.mId = id;
			result.mNameDisplay = name;
			result.mHeadMaterialName = "Skin_12_1";
			result.mBodyMaterialName = "Skin_12_2";
			result.mHandMaterialName = "Skin_12_2";
			break;
		case @"Skin_13":
			result.mId = id;
			result.mNameDisplay = name;
			result.mHeadMaterialName = "Skin_13_1";
			result.mBodyMaterialName = "Skin_13_2";
			result.mHandMaterialName = "Skin_13_2";
			break;
		case @"Skin_14":
			result.mId = id;
			result.mNameDisplay = name;
			result.mHeadMaterialName = "Skin_14_1";
			result.mBodyMaterialName = "Skin_14_2";
			result.mHandMaterialName = "Skin_14_2";
			break;
		case @"Skin_15":
			result.mId = id;
			result.mNameDisplay = name;
			result.mHeadMaterialName = "Skin_15_1";
			result.mBodyMaterialName = "Skin_15_2";
			result.mHandMaterialName = "Skin_15_2";
			break;
		case @"Skin_16":
			result.mId = id;
			result.mNameDisplay = name;
			result.mHeadMaterialName = "Skin_16_1";
			result.mBodyMaterialName = "Skin_16_2";
			result.mHandMaterialName = "Skin_16_2";
			break;
		case @"Skin_17":
			result.mId = id;
			result.mNameDisplay = name;
			result.mHeadMaterialName = "Skin_17_1";
			result.mBodyMaterialName = "Skin_17_2";
			result.mHandMaterialName = "Skin_17_2";
			break;
		case @"Skin_18":
			result.mId = id;
			result.mNameDisplay = name;
			result.mHeadMaterialName = "Skin_18_1";
			result.mBodyMaterialName = "Skin_18_2";
			result.mHandMaterialName = "Skin_18_2";
			break;
		case @"Skin_19":
			result.mId = id;
			result.mNameDisplay = name;
			result.mHeadMaterialName = "Skin_19_1";
			result.mBodyMaterialName = "Skin_19_2";
			result.mHandMaterialName = "Skin_19_2";
			break;
		case @"Skin_20":
			result.mId = id;
			result.mNameDisplay = name;
			result.mHeadMaterialName = "Skin_20_1";
			result.mBodyMaterialName = "Skin_20_2";
			result.mHandMaterialName = "Skin_20_2";
			break;
		case @"Skin_21":
			result.mId = id;
			result.mNameDisplay = name;
			result.mHeadMaterialName = "Skin_21_1";
			result.mBodyMaterialName = "Skin_21_2";
			result.mHandMaterialName = "Skin_21_2";
			break;
		case @"Skin_22":
			result.mId = id;
			result.mNameDisplay = name;
			result.mHeadMaterialName = "Skin_22_1";
			result.mBodyMaterialName = "Skin_22_2";
			result.mHandMaterialName = "Skin_22_2";
			break;
		case @"Skin_23":
			result.mId = id;
			result.mNameDisplay = name;
			result.mHeadMaterialName = "Skin_23_1";
			result.mBodyMaterialName = "Skin_23_2";
			result.mHandMaterialName = "Skin_23_2";
			break;
		// Any other name gets only an id and a display name; its material name fields keep
		// whatever values GSkinItemInfo starts with.
		default:
			result.mId = id;
			result.mNameDisplay = name;
			break;
		}
		return result;
	}
	#endregion

}
