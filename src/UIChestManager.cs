/*
 * Shows an opened chest as a grid of item slots and lets the player take items one at a time.
 * RefreshChestNode stores a clone of the incoming ChestInfo, destroys the previous slots and
 * builds a new set. Clicking a filled slot reports the item to the prop bar and the message
 * pop-up, removes the entry from the stored copy and re-renders every slot. Closing hides the
 * panel and sends the edited copy through JBRPC.CloseChest.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIChestManager : MonoBehaviour {

    /// <summary>
    /// Minimum slot count: the grid always shows at least this many slots, even for a smaller
    /// chest.
    /// </summary>
    private const int itemTotalNum = 15;

    public static UIChestManager mInstance;
    public GameObject chestNode;
    public GameObject chestGrid;
    public GameObject itemPrefab;

    private int curChestIndex;
    private List<GameObject> chestItemObjectList = new List<GameObject>();
    /// <summary>
    /// Working copy of the open chest. Taking an item removes entries from its list, and
    /// OnCloseChestBtnPressed passes the copy to JBRPC.CloseChest.
    /// </summary>
    private ChestInfo curChestInfo = new ChestInfo();

    // Use this for initialization
    void Awake()
    {
        if (mInstance == null)
        {
            mInstance = this;
        }
    }

    void OnDestroy()
    {
        if (mInstance != null)
        {
            mInstance = null;
        }
    }

	// Use this for initialization
	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void OnCloseChestBtnPressed()
    {
        chestNode.SetActive(false);

        // The copy sent here reflects every item taken while the chest was open.
        JBRPC.mInstance.CloseChest(curChestInfo);

        JBRoomLogic.mInstance.localCharacter.audioManager.PlayOneShot(JBRoomLogic.mInstance.localCharacter.audioManager.openChest);
    }

    public void RefreshChestNode(ChestInfo info)
    {
        curChestInfo = info.Clone();

        chestNode.SetActive(true);

        curChestIndex = info.index;

        List<ChestItemInfo> tempInfoList = info.infoList;

        // Old slots are copied to a second list first, because removing from chestItemObjectList
        // while enumerating it would throw. DestroyImmediate removes them from the grid before the
        // new slots are parented.
        List<GameObject> tempObjectList = new List<GameObject>();
        foreach (GameObject obj in chestItemObjectList)
        {
            tempObjectList.Add(obj);
        }
        foreach (GameObject obj in tempObjectList)
        {
            chestItemObjectList.Remove(obj);
            DestroyImmediate(obj);
        }

        int totalNum = 0;

        // The slot count is the larger of 15 and the item count. Three items give 15 slots with 12
        // empty, 20 items give 20 slots, and a null list gives 15 empty slots.
        if (tempInfoList != null && itemTotalNum < tempInfoList.Count)
        {
            totalNum = tempInfoList.Count;
        }
        else
        {
            totalNum = itemTotalNum;
        }

        for (int i = 0; i < totalNum; i++)
        {
            GameObject item = (GameObject)Instantiate(itemPrefab);
            item.transform.SetParent(chestGrid.transform);
            item.transform.localScale = Vector3.one;
            chestItemObjectList.Add(item);

            if (tempInfoList != null && i < tempInfoList.Count)
            {
                ItemData tempData = new ItemData();
                tempData.tag = tempInfoList[i].tag;
                tempData.name = tempInfoList[i].name;
                tempData.num = tempInfoList[i].num;
                item.GetComponent<ItemPrefab>().ReadItemData(i, tempData, true);
                // Only slots filled at build time get a click listener, and the lambda captures
                // this iteration's item.
                item.GetComponent<ItemPrefab>().btn.onClick.AddListener(() => ItemBtnPressed(item));
            }
            else
            {
                item.GetComponent<ItemPrefab>().ReadItemData(i, null, true);
            }
        }
    }

    public void ItemBtnPressed(GameObject sender)
    {
        if (sender.GetComponent<ItemPrefab>().itemData != null)
        {
            //1 Change the prop of chest data and the chest view.
            //Add one chest item info.
            ChestItemInfo info = new ChestItemInfo();
            info.tag = sender.GetComponent<ItemPrefab>().itemData.tag;
            info.name = sender.GetComponent<ItemPrefab>().itemData.name;
            info.num = sender.GetComponent<ItemPrefab>().itemData.num;
            //First pop text message and update prop bar
            UIPropsBarDirector.mInstance.UpdatePropBarByGetChestItem(info);
            UIMessageManager.mInstance.PopOneMessage(info.name + " + " + info.num.ToString(), UIMessageManager.mInstance.popParentChest);

            // A slot's index matches its position in infoList, because every render passes the
            // loop index. tempList is curChestInfo's own list, so RemoveAt drops the clicked entry
            // from the working copy.
            int index = sender.GetComponent<ItemPrefab>().index;
            List<ChestItemInfo> tempList = curChestInfo.infoList;
            tempList.RemoveAt(index);
            int tempIndex;
            // Every slot is re-rendered so later entries shift left. Taking index 1 of [a,b,c]
            // leaves slot 0 = a, slot 1 = c and slot 2 onward empty.
            for (tempIndex = 0; tempIndex < chestItemObjectList.Count; tempIndex++)
            {
                if (tempIndex < tempList.Count)
                {
                    ItemData tempData = new ItemData();
                    tempData.tag = tempList[tempIndex].tag;
                    tempData.name = tempList[tempIndex].name;
                    tempData.num = tempList[tempIndex].num;
                    chestItemObjectList[tempIndex].GetComponent<ItemPrefab>().ReadItemData(tempIndex, tempData, true);
                }
                else
                {
                    chestItemObjectList[tempIndex].GetComponent<ItemPrefab>().ReadItemData(tempIndex, null, true);
                }
            }
        }
    }
}
