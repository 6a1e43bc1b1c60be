/*
 * Displays one handbook entry: ReadItemData stores it, loads its sprite from Images/Item via
 * ToolClass.SantaItemName, and shows its count.
 */
using UnityEngine;
using UnityEngine.UI;
public class CardUseItemPrefab : MonoBehaviour {
	public Image logoImage;
	public Text numText;
    public HandbookData dataInfo;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
    public void ReadItemData(HandbookData data)
    {
        dataInfo = data;

        logoImage.sprite = Resources.Load("Images/Item/"+ToolClass.SantaItemName(data.name), typeof(Sprite)) as Sprite;

        // A count of zero or less shows blank text, not 0.
        if(data.num <= 0)
        {
            numText.text = string.Empty;
        }
        else
        {
            numText.text = data.num.ToString();
        }
    }
}
