/*
 * Skin-editor character preview, reachable through a static instance set in Awake and cleared in
 * OnDestroy; nothing renders until a caller invokes RefreshCharacter.
 */
using UnityEngine;
using ObveVo;

public class CharacterManagerSkinEditor : MonoBehaviour {
    public static CharacterManagerSkinEditor mInstance;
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
	}
	public void RefreshCharacter(string skin,string armor , string item)
	{
		// Unlike the bag-scene version, no empty-skin check guards this call.
		pRenderer.InitSkinEditorPlayer(skin,armor);
		iRenderer.RenderItemForStorePlayer(ToolClass.SantaItemName(item));
	}
}
