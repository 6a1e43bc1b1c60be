/*
 * Shows one prop bar slot. RefreshInfo stores the slot index and shows the item's sprite and
 * count, or hides both when the slot's data is null. The bar director sets isEnter from the
 * pointer enter and exit events.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPropBarItem : MonoBehaviour
{
    public Image itemLogo;
    public Text itemNumText;
    public int index;
    public bool isEnter;

    void Start()
    {
    }
	
	void Update()
    {
    }

    public void RefreshInfo(int indexArg, ItemData data)
    {
        index = indexArg;

        if (data != null)
        {
            itemLogo.gameObject.SetActive(true);
            // The sprite comes from Resources under "Images/Item/" using SantaItemName of the item
            // name. A missing asset leaves the sprite null.
            itemLogo.sprite = Resources.Load("Images/Item/" + ToolClass.SantaItemName(data.name), typeof(Sprite)) as Sprite;

            if (!itemNumText.gameObject.activeSelf)
            {
                itemNumText.gameObject.SetActive(true);
            }
            itemNumText.text = data.num.ToString();
        }
        else
        {
            itemLogo.gameObject.SetActive(false);

            if(itemNumText.gameObject.activeSelf)
            {
                itemNumText.gameObject.SetActive(false);
                itemNumText.text = string.Empty;
            }
        }
    }
}
