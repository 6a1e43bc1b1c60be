/*
 * Keeps a static handle to the shop's character preview and passes skin and item choices to its
 * two renderers.
 */
using UnityEngine;
using ObveVo;

public class UIShopCharacter : MonoBehaviour {

    public REPlayerRenderer pRenderer;
    public REItemRenderer iRenderer;
    public static UIShopCharacter mInstance;

	// Use this for initialization
	void Awake () {
        mInstance = this;
	}
    
	void OnDestroy() {
        mInstance = null;
    }

    public void ReflashCharacterSkin(string name) {
        // The second argument is always empty here.
        pRenderer.InitStorePlayer(name, string.Empty);
    }

    public void ReflashCharacterItem(string item,bool firstPerson) {
        // An empty item name leaves the current item render unchanged.
        if (item != string.Empty) {
            iRenderer.RenderItemForLocalPlayer(item, firstPerson);
        }
    }
}
