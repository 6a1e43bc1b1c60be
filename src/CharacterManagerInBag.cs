/*
 * Bag-scene character preview, reachable through a static instance set in Awake and cleared in
 * OnDestroy; Start draws the equipped skin, armor and weapon taken from GameDataKit.
 */
using UnityEngine;
using ObveVo;

public class CharacterManagerInBag : MonoBehaviour {
    public static CharacterManagerInBag mInstance;
    public REPlayerRenderer    pRenderer;
    public REItemRenderer    iRenderer;
    void Awake()
	{
	    mInstance = this;
	}
	void OnDestroy()
	{
	    mInstance = null;
	}

	void Start () {
		RefreshCharacter(GameDataKit.GetCurEquipSkin(), GameDataKit.GetCurArmorName() , GameDataKit.GetCurWeaponName());
	}
	public void RefreshCharacter(string skin,string armor , string item)
	{
        // An empty skin skips the player re-init, but the held item is still rendered.
        if(skin != string.Empty)
        {
			pRenderer.InitStorePlayer(skin,armor);
        }
			
		iRenderer.RenderItemForStorePlayer(ToolClass.SantaItemName(item));
	}
}
