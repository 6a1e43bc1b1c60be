/*
 * Shop or mystery cell: InitGearInfo fills it from one of two data types, OnGearToggleChoose tells
 * the matching director when the toggle turns on, and SubMysteryCurItemNum lowers the mystery
 * count shown in the name.
 */
using UnityEngine;
using UnityEngine.UI;
public class GearPrefab : MonoBehaviour {
	public Image logoImg;
	public Text nameT;
	public Text costT;

	public Text shopGear_discountT;
	public GameObject shopGear_discountObj;

	public Text mysteryGear_discountT;
	public GameObject mysteryGear_discountObj;

	public ShopGearData	gearData;
	public MysteryItemData mysteryItemData;
	/// <summary>
	/// Local copy of the mystery item's count; after init only SubMysteryCurItemNum changes it, and
	/// the change is not saved.
	/// </summary>
	public int mystertItem_num = 0;

   	public void OnGearToggleChoose(Toggle toggle)
    {
        if(toggle.isOn)
        {
            // The director is chosen by the clone's GameObject name, so renaming a cell prefab
            // stops this routing.
            if(this.gameObject.name == "Toggle(MysteryGearCell)(Clone)")
		    {
                UIMysteryDirector.mInstance.GearUpdate(this.gameObject);
		    }
		    if(this.gameObject.name == "Toggle(ShopGearCell)(Clone)")
		    {
                UIShopDirector.mInstance.GearUpdate(this.gameObject);
		    }
        }
    }

	public Image bellLogo;
	public void InitGearInfo(ShopGearData data)
	{
		gearData = data;
		string path     = "Images/ShopGear/" + data.name;
		logoImg.sprite   = Resources.Load(path, typeof(Sprite)) as Sprite;
		nameT.text         = data.name;
		costT.text         = "$ " + data.cost;
		//discount
		shopGear_discountObj.SetActive(false);
		if(data.discount != "0")
		{
			shopGear_discountObj.SetActive(true);
			// discount is a fraction string parsed with the invariant culture: "0.25" shows "25%",
			// and exactly "0" keeps the badge hidden.
			shopGear_discountT.text = (float.Parse(data.discount, System.Globalization.CultureInfo.InvariantCulture) * 100).ToString()+"%";
		}

		

		bellLogo.gameObject.SetActive(false);

		//not disposable and bought
		if(data.disposable == "0" && UserdataController.GetShopItemEnableStaus(data.warehouseTag))
		{
			// When disposable is "0" and the warehouseTag shop-enabled flag is set, the flag is
			// cleared.
			UserdataController.DisableShopItem(data.warehouseTag);
		}
	}

	public void InitGearInfo(MysteryItemData data)
	{
		mysteryItemData = data;
		mystertItem_num = data.curnum;
		string path     = "Images/Item/" + ToolClass.SantaItemName(data.name);
		logoImg.sprite  = Resources.Load(path, typeof(Sprite)) as Sprite;
		RefreshMysteryNameText();
		costT.text 		= data.curprice.ToString();
		mysteryGear_discountObj.SetActive(false);
		// curdiscount is a percent of full price: 80 shows "20%", and 100 keeps the badge hidden.
		if(data.curdiscount != 100)
		{
			mysteryGear_discountObj.SetActive(true);
			mysteryGear_discountT.text = (100 - data.curdiscount).ToString() + "%";
		}
	}
	private void RefreshMysteryNameText()
	{
		if(mystertItem_num == 0)
		{
			nameT.text = mysteryItemData.name + " -none";
		}
		else
		{
			nameT.text = mysteryItemData.name + " x " + mystertItem_num;
		}
	}
	public void SubMysteryCurItemNum()
	{
		// Floors at zero; once the count reaches 0 the name renders with " -none".
		if(mystertItem_num <= 0)
		{
			return;
		}
		mystertItem_num -= 1;
		RefreshMysteryNameText();
	}
}
