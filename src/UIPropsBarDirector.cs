/*
 * Manages a five-slot in-game prop bar fed by pickups, chests, the bag, the warehouse and weapon
 * handbooks. propBarDataArray holds each slot's item, with null meaning empty. RefreshPropBarUI
 * pushes the array into the slot components. curSelectIndex tracks the toggled slot, -1 meaning
 * none, and JBRoomLogic is told about the selected item when it changes. Items whose tag is not
 * already on the bar go to stored coins or the bag through UserdataController, and displaced
 * stacks are passed to AddItemNum. A discard dialog drops part or all of a slot's stack as a
 * networked drop in front of the player.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPropsBarDirector : MonoBehaviour
{
    /// <summary>
    /// Both arrays are sized from this, and every loop indexes propItemObj up to it, so all five
    /// slot objects must be assigned.
    /// </summary>
    private const int propTotalNum = 5;

    public static UIPropsBarDirector mInstance;

    public ItemData[] propBarDataArray = new ItemData[propTotalNum];
    public GameObject[] propItemObj = new GameObject[propTotalNum];

    public GameObject discardTipNode;
    public Text discardNumText;
    public Text discardContentText;
    private int curDiscardNum;
    private int curDiscardMaxNum;
    private int discardIndex;

    /// <summary>
    /// -1 means no slot is selected. Methods that index with it check for -1 first.
    /// </summary>
    public int curSelectIndex = -1;

    private void Awake()
    {
        if (mInstance == null)
        {
            mInstance = this;
        }
    }

    private void OnDestroy()
    {
        if (mInstance != null)
        {
            mInstance = null;
        }
    }

    // Use this for initialization
    void Start()
    {
        // Each slot ends up null, which means empty; the new ItemData is replaced straight away.
        for (int i = 0; i < propTotalNum; i++)
        {
            propBarDataArray[i] = new ItemData();
            propBarDataArray[i] = null;
        }

        RefreshPropBarUI();
    }

    // Update is called once per frame
    private void Update()
    {
    }

    //-------------------------------리프레쉬公用函数-----------------------------------
    private void RefreshPropBarUI()
    {
        for (int i = 0; i < propTotalNum; i++)
        {
            // Each slot component is handed its index, which the toggle and pointer handlers read
            // back.
            propItemObj[i].GetComponent<UIPropBarItem>().RefreshInfo(i, propBarDataArray[i]);
        }
    }

    //-----------------------------------拉起物--------------------------------------
    public void UpdatePropBarByGetDropPropItem(DropPropItemInfo info)
    {
        // A null info is ignored. The pickup sound plays even when the item goes to storage rather
        // than to the bar.
        if (info != null)
        {
            UIAudioManager.mInstance.PlayOneShot(UIAudioManager.mInstance.getProp);
            AddItemByInfo(info.tag, info.num);
        }
    }
    //-----------------------------------箱子--------------------------------------
    public void UpdatePropBarByGetChestItem(ChestItemInfo info)
    {
        // Handbook chests never touch the bar. One tag is picked at random with Unity's integer
        // Random.Range, which excludes the upper bound, so a 4-entry array gives index 0 to 3.
        if (info.tag == "Weapon Handbook")
        {
            int index = Random.Range(0, GameDataKit.weaponHandbookTagArray.Length);
            UserdataController.AddHandbookNum(GameDataKit.weaponHandbookTagArray[index], info.num);
        }
        else if (info.tag == "Armor Handbook")
        {
            int index = Random.Range(0, GameDataKit.armorHandbookTagArray.Length);
            UserdataController.AddHandbookNum(GameDataKit.armorHandbookTagArray[index], info.num);
        }
        else
        {
            AddItemByInfo(info.tag, info.num);
        }
    }
    //------------------------------增减propItem数量公用函数-------------------------------
    private void AddItemByInfo(string tag, int num)
    {
        // Stacks onto the first slot with the same tag and stops there. For example, 2 "Rage
        // Potion" onto a slot holding 1 gives 3. Nothing here fills an empty slot: an unmatched
        // "Coin" adds to the coin balance and any other tag goes to the bag.
        for(int i = 0; i < propTotalNum; i ++)
        {
            if(propBarDataArray[i] != null && tag == propBarDataArray[i].tag)
            {
                propBarDataArray[i].num += num;
                RefreshPropBarUI();
                return;
            }
        }

        if (tag == "Coin")
        {
            UserdataController.AddCoin(num);
        }
        else
        {
            UserdataController.AddBagItemNum(tag, num);
        }
    }
    //-----------------------------------------------------------
    public void SubItemByInfo(string tag, int num)
    {
        // Subtracts from the first matching slot. At zero or below the slot is cleared: 3 minus 5
        // gives -2, so it empties. If it was selected, the attributes are reset with null while
        // curSelectIndex stays put. With no match, the stored item count is reduced instead.
        for(int i = 0; i < propTotalNum; i ++)
        {
            if(propBarDataArray[i] != null && tag == propBarDataArray[i].tag)
            {
                propBarDataArray[i].num -= num;
                if(propBarDataArray[i].num <= 0)
                {
                    propBarDataArray[i] = null;
                    if (i == curSelectIndex)
                    {
                        JBRoomLogic.mInstance.UpdatePlayerAttributesAfterWeaponChanged(null);
                    }
                }
                RefreshPropBarUI();
                return;
            }
        }

        UserdataController.SubItemNum(tag, num);
    }
    //-----------------------------------背包-------------------------------------
    public bool UpdatePropBarByEquipBagItem(ItemData data)
    {
        // Returns false only when the selected slot holds a handbook item. A matching tag adds to
        // the count. A different tag sends the old stack to AddItemNum and puts a new ItemData
        // built from tag, name, num, needBg and intro in the slot; isHandbook is not copied. With
        // no selection nothing changes, and it still returns true.
        if (curSelectIndex != -1)
        {
            if (propBarDataArray[curSelectIndex] != null)
            {
                if(!propBarDataArray[curSelectIndex].isHandbook)
                {
                    if (data.tag == propBarDataArray[curSelectIndex].tag)
                    {
                        propBarDataArray[curSelectIndex].num += data.num;
                    }
                    else
                    {
                        UserdataController.AddItemNum(propBarDataArray[curSelectIndex].tag, propBarDataArray[curSelectIndex].num);
                        propBarDataArray[curSelectIndex] = new ItemData { tag = data.tag, name = data.name, num = data.num, needBg = data.needBg, intro = data.intro };
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                propBarDataArray[curSelectIndex] = new ItemData { tag = data.tag, name = data.name, num = data.num, needBg = data.needBg, intro = data.intro };
            }
        }
        RefreshPropBarUI();

        if (curSelectIndex != -1)
        {
            // The attributes are reported even when only the stack count changed.
            JBRoomLogic.mInstance.UpdatePlayerAttributesAfterWeaponChanged(propBarDataArray[curSelectIndex]);
        }

        return true;
    }
    //-----------------------------------手册-------------------------------------
    public void UpdatePropBarByEquipWeapon(ItemData data)
    {
        // Picks slot 0 unless it holds a handbook, then slot 1 unless that one does too. If both
        // hold handbooks, curSelectIndex keeps its old value, and the check below then finds a
        // handbook or a slot other than 0 or 1, so nothing changes.
        if (propBarDataArray[0] == null)
        {
            curSelectIndex = 0;
        }
        else if (!propBarDataArray[0].isHandbook)
        {
            curSelectIndex = 0;
        }
        else if (propBarDataArray[1] == null || !propBarDataArray[1].isHandbook)
        {
            curSelectIndex = 1;
        }

        if(curSelectIndex == 0 || curSelectIndex == 1)
        {
            if (propBarDataArray[curSelectIndex] != null)
            {
                if (!propBarDataArray[curSelectIndex].isHandbook)
                {
                    UserdataController.AddItemNum(propBarDataArray[curSelectIndex].tag, propBarDataArray[curSelectIndex].num);

                    // Stores the given data object itself, not a copy.
                    propBarDataArray[curSelectIndex] = data;

                    // Setting isOn to a value it already has raises no change event, so the
                    // handler is called directly when the toggle is already on.
                    if (!propItemObj[curSelectIndex].GetComponent<Toggle>().isOn)
                    {
                        propItemObj[curSelectIndex].GetComponent<Toggle>().isOn = true;
                    }
                    else
                    {
                        PropBarToggleValueChanged(propItemObj[curSelectIndex].GetComponent<Toggle>());
                    }
                }
            }
            else
            {
                propBarDataArray[curSelectIndex] = data;

                if (!propItemObj[curSelectIndex].GetComponent<Toggle>().isOn)
                {
                    propItemObj[curSelectIndex].GetComponent<Toggle>().isOn = true;
                }
                else
                {
                    PropBarToggleValueChanged(propItemObj[curSelectIndex].GetComponent<Toggle>());
                }
            }
        }
    }
    //-------------------update the propItem which has be upgraded-------------------
    public void UpdatePropBarAfterWeaponUpgrade(HandbookData data)
    {
        for(int i = 0; i < propTotalNum; i ++)
        {
            // Matches on the tag part before the first underscore, so "Sword_4" replaces a slot
            // holding "Sword_3". Every matching slot is replaced.
            if (propBarDataArray[i] != null && data.tag.Split('_')[0] == propBarDataArray[i].tag.Split('_')[0])
            {
                propBarDataArray[i] = data;

                if (curSelectIndex == i)
                {
                    JBRoomLogic.mInstance.UpdatePlayerAttributesAfterWeaponChanged(data);
                }

                RefreshPropBarUI();
            }
        }
    }
    //-----------------------------------仓库-------------------------------------
    public bool UpdatePropBarByEquipWarehouseItem(ItemData data)
    {
        // Works like the bag version, but it stores the given object itself, and it reports
        // attributes only when a slot is selected.
        if (curSelectIndex != -1)
        {
            if (propBarDataArray[curSelectIndex] != null)
            {
                if (!propBarDataArray[curSelectIndex].isHandbook)
                {
                    if (data.tag == propBarDataArray[curSelectIndex].tag)
                    {
                        propBarDataArray[curSelectIndex].num += data.num;
                    }
                    else
                    {
                        UserdataController.AddItemNum(propBarDataArray[curSelectIndex].tag, propBarDataArray[curSelectIndex].num);
                        propBarDataArray[curSelectIndex] = data;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                propBarDataArray[curSelectIndex] = data;
            }
            JBRoomLogic.mInstance.UpdatePlayerAttributesAfterWeaponChanged(propBarDataArray[curSelectIndex]);
        }
        RefreshPropBarUI();
        return true;
    }
    //----------------------------------玩家选择效果------------------------------------
    public void PropBarToggleValueChanged(Toggle toggle)
    {
        // The index is read from the UIPropBarItem on the same object as the toggle.
        int tmpIndex = toggle.GetComponent<UIPropBarItem>().index;
        if (toggle.isOn)
        {
            curSelectIndex = tmpIndex;
            if (propBarDataArray[curSelectIndex] == null)
            {
                ItemData tmpItemData = new ItemData();
                tmpItemData = null;
                JBRoomLogic.mInstance.UpdatePlayerAttributesAfterWeaponChanged(tmpItemData);
            }
            else
            {
                switch (propBarDataArray[curSelectIndex].tag)
                {
                    // Each selection of a potion slot uses one potion and applies its effect. A
                    // slot holding 2 has 1 left after the first selection and is cleared after the
                    // second. The slot stays selected, and the attributes are not updated.
                    case "Sprint Potion":
                        propBarDataArray[curSelectIndex].num--;
                        if (propBarDataArray[curSelectIndex].num <= 0)
                        {
                            propBarDataArray[curSelectIndex] = null;
                        }
                        JBRoomLogic.mInstance.localCharacter.playerLogic.UsingSprintPotion();
                        break;
                    case "Rage Potion":
                        propBarDataArray[curSelectIndex].num--;
                        if (propBarDataArray[curSelectIndex].num <= 0)
                        {
                            propBarDataArray[curSelectIndex] = null;
                        }
                        JBRoomLogic.mInstance.localCharacter.playerLogic.UsingRagePotion();
                        break;
                    case "Recovery Potion":
                        propBarDataArray[curSelectIndex].num--;
                        if (propBarDataArray[curSelectIndex].num <= 0)
                        {
                            propBarDataArray[curSelectIndex] = null;
                        }
                        JBRoomLogic.mInstance.localCharacter.playerLogic.UsingRecoveryPotion();
                        break;
                    default:
                        // JBRoomLogic gets a fresh copy of name, tag, intro, num and isHandbook
                        // rather than the slot's own object.
                        ItemData tmpItemData = new ItemData();
                        tmpItemData.name = propBarDataArray[curSelectIndex].name;
                        tmpItemData.tag = propBarDataArray[curSelectIndex].tag;
                        tmpItemData.intro = propBarDataArray[curSelectIndex].intro;
                        tmpItemData.num = propBarDataArray[curSelectIndex].num;
                        tmpItemData.isHandbook = propBarDataArray[curSelectIndex].isHandbook;
                        JBRoomLogic.mInstance.UpdatePlayerAttributesAfterWeaponChanged(tmpItemData);
                        break;
                }
            }
        }
        else if (curSelectIndex == tmpIndex)
        {
            curSelectIndex = -1;
            JBRoomLogic.mInstance.UpdatePlayerAttributesAfterWeaponChanged(null);
        }
        RefreshPropBarUI();
    }
    public void PropBarItemPointUp(UIPropBarItem item)
    {
        // The discard dialog opens only when the pointer is released after leaving the slot, and
        // only for an item that is not a handbook.
        if(!item.isEnter)
        {
            discardIndex = item.index;
            
            if (propBarDataArray[discardIndex] != null && !propBarDataArray[discardIndex].isHandbook)
            {
                ShowDiscardTipNode();
            }
        }
    }
    public void PropBarItemEnter(UIPropBarItem item)
    {
        item.isEnter = true;
    }
    public void PropBarItemExit(UIPropBarItem item)
    {
        item.isEnter = false;
    }
    public void ShowDiscardTipNode()
    {
        discardTipNode.SetActive(true);
        // The dialog starts at the full stack. The add and subtract buttons keep the count between
        // 1 and this maximum.
        curDiscardMaxNum = propBarDataArray[discardIndex].num;
        curDiscardNum = curDiscardMaxNum;
        discardNumText.text = curDiscardNum.ToString();
        discardContentText.text = "Discard " + curDiscardNum.ToString() + " " + propBarDataArray[discardIndex].name;
    }
    public void CloseDiscardTipNode()
    {
        discardTipNode.SetActive(false);
    }
    public void DiscardBtnPressed()
    {
        if(curDiscardNum <= curDiscardMaxNum)
        {
            discardTipNode.SetActive(false);

            DropPropItemInfo info = new DropPropItemInfo();
            info.tag = propBarDataArray[discardIndex].tag;
            info.name = propBarDataArray[discardIndex].name;
            info.num = curDiscardNum;
            info.isAi = false;
            // The drop spawns one unit along the player's forward direction, and position and
            // rotation are sent as "x_y_z" strings. A player at (2,0,5) facing +Z gives "2_0_6".
            Vector3 propPos = JBRoomLogic.mInstance.localPlayer.transform.position + JBRoomLogic.mInstance.localPlayer.transform.TransformDirection(Vector3.forward).normalized * 1;
            Vector3 propRotation = JBRoomLogic.mInstance.localPlayer.transform.localEulerAngles;
            info.pos = propPos.x + "_" + propPos.y + "_" + propPos.z;
            info.rotation = propRotation.x + "_" + propRotation.y + "_" + propRotation.z;

            JBRPC.mInstance.CreatDropProp(info);

            // Dropping the whole stack clears the slot, and if it was selected, null is reported.
            // A partial drop leaves maximum minus discarded, for example 5 minus 2 leaves 3.
            if(curDiscardNum == curDiscardMaxNum)
            {
                propBarDataArray[discardIndex] = null;
                if (discardIndex == curSelectIndex)
                {
                    JBRoomLogic.mInstance.UpdatePlayerAttributesAfterWeaponChanged(propBarDataArray[curSelectIndex]);
                }
            }
            else
            {
                propBarDataArray[discardIndex].num = curDiscardMaxNum - curDiscardNum;
            }
            RefreshPropBarUI();
        }
    }
    public void AddNumToDiscardBtnPressed()
    {
        // Stops at the stack size, so the dialog cannot drop more than the slot holds.
        if(curDiscardNum < curDiscardMaxNum)
        {
            curDiscardNum ++;

            discardNumText.text = curDiscardNum.ToString();
            discardContentText.text = "Discard " + curDiscardNum.ToString() + " " + propBarDataArray[discardIndex].name;
        }
    }
    public void SubNumToDiscardBtnPressed()
    {
        // Stops at 1, so a discard always drops at least one item.
        if(curDiscardNum > 1)
        {
            curDiscardNum --;

            discardNumText.text = curDiscardNum.ToString();
            discardContentText.text = "Discard " + curDiscardNum.ToString() + " " + propBarDataArray[discardIndex].name;
        }
    }

    //------------------------------其他-------------------------------
    public void InitCopWeapon()
    {
        // Fills slots 0 and 1 with two handbook weapons, overwriting whatever was there. Because
        // they are handbooks, they cannot be discarded and bag or warehouse items cannot replace
        // them.
        HandbookData tmpEquip1 = new HandbookData();
        tmpEquip1.tag = "Sword_3";
        tmpEquip1.name = "Great Sword";
        tmpEquip1.num = 1;
        tmpEquip1.isHandbook = true;
        propBarDataArray[0] = tmpEquip1;

        HandbookData tmpEquip2 = new HandbookData();
        tmpEquip2.tag = "Bow_3";
        tmpEquip2.name = "Bow of Odysseus";
        tmpEquip2.num = 1;
        tmpEquip2.isHandbook = true;
        propBarDataArray[1] = tmpEquip2;

        // Turning slot 0's toggle on selects it through the toggle handler, but only if the toggle
        // was off; if it is already on, no event is raised.
        propItemObj[0].GetComponent<Toggle>().isOn = true;
    }
}
