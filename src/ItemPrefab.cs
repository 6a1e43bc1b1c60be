/*
 * A grid slot filled by either ReadHandbookData or ReadItemData; each stores its data and index,
 * toggles the logo, count text and piece background, and records intro text for the selected slot.
 */
using UnityEngine;
using UnityEngine.UI;
public class ItemPrefab : MonoBehaviour {
	public Button btn;
	public Image logoImage;
	public Image pieceBg;
	public Text numText;
	public int index;
	public ItemData itemData;
    public HandbookData handBookData;
	
	public string              intro  =  string.Empty;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
    public void ReadHandbookData(int indexArg,HandbookData data, bool isPiece)
    {
        handBookData = data;
        index = indexArg;
		// A null entry leaves an empty slot with the logo, count and piece background hidden.
		if(data == null)
		{
			logoImage.gameObject.SetActive(false);
			numText.text = string.Empty;
			numText.gameObject.SetActive(false);
            pieceBg.gameObject.SetActive(false);
		}
		else
		{
			logoImage.gameObject.SetActive(true);
			logoImage.sprite   = Resources.Load("Images/Item/"+ToolClass.SantaItemName(data.name), typeof(Sprite)) as Sprite;
			// Entries that are not yet enabled are tinted gray.
			logoImage.color    = (data.isEnabled == false) ? Color.gray : Color.white ;
			
			intro              = data.intro;
			
			if(numText.gameObject.activeSelf == false)
			{
				numText.gameObject.SetActive(true);
			}
            if(isPiece)
            {
                pieceBg.gameObject.SetActive(true);
                // Counts come from the saved handbook numbers by tag, not from data.
                numText.text = UserdataController.GetHandbookNum(data.tag).ToString();
            }
            else
            {
                pieceBg.gameObject.SetActive(false);
                // Shows progress toward synthesizeNum, e.g. 3 owned of 10 shows "3 / 10".
                numText.text = UserdataController.GetHandbookNum(data.tag).ToString() +" / "+ data.synthesizeNum.ToString();
            }   
		}
    }
    public void ReadItemData(int indexArg,ItemData data, bool isEnabled)
	{
		itemData 			        = data;
		index 						= indexArg;
		// Null entries and non-positive counts both empty the slot; on those paths intro keeps its
		// previous value.
		if(data == null)
		{
			logoImage.gameObject.SetActive(false);
			numText.gameObject.SetActive(false);
            numText.text = string.Empty;
		}
		else if(data.num > 0)
		{
			logoImage.gameObject.SetActive(true);
			logoImage.sprite   = Resources.Load("Images/Item/" + ToolClass.SantaItemName(data.name), typeof(Sprite)) as Sprite;
			logoImage.color    = (isEnabled == false) ? Color.gray : Color.white ;
			if(numText.gameObject.activeSelf == false)
			{
				numText.gameObject.SetActive(true);
			}
			// Handbook-type items hide the number even when num is positive.
			if(data.isHandbook)
			{
				numText.text = string.Empty;
			}
			else
			{
				numText.text 			    = data.num.ToString();
			}
			intro 						= data.intro;
		}
		else
		{
			logoImage.gameObject.SetActive(false);
			numText.gameObject.SetActive(false);
            numText.text = string.Empty;
		}
        // Item slots never show the piece background, whichever branch ran.
        pieceBg.gameObject.SetActive(false);
	}
}
