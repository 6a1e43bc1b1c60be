using UnityEngine;
using UnityEngine.UI;

// A prize cell on the game-over screen: the item's picture and how many were won.
public class PrizeItemPrefab : MonoBehaviour
{
    public Image logoImage;
    public Text numText;

    public void ReadItemData(string name, int num)
    {
        logoImage.sprite = Resources.Load("Images/Item/" + ToolClass.SantaItemName(name), typeof(Sprite)) as Sprite;
        numText.text = "x" + num.ToString();
    }
}
