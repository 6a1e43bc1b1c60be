using UnityEngine;
using UnityEngine.UI;

// A slot of the synthesis table: the item put in it (tag "" when empty) and its picture.
public class SynthesizeItemPrefab : MonoBehaviour
{
    public Image logoImage;
    public string itemTag = string.Empty;
    public string itemName = string.Empty;

    public void ReadItemData(string tag, string name)
    {
        itemTag = tag;
        itemName = name;
        if (tag == string.Empty)
        {
            logoImage.gameObject.SetActive(false);
        }
        else
        {
            logoImage.gameObject.SetActive(true);
            logoImage.sprite = Resources.Load("Images/Item/" + ToolClass.SantaItemName(name), typeof(Sprite)) as Sprite;
        }
    }
}
