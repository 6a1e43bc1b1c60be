using ObveVo;
using UnityEngine;

// The skin editor's scene: the preview character (CharacterManagerSkinEditor). Its painting tools are not among the game's
// scripts; in their place a label names the skin being edited and a back button returns home (to the shop's skin tab,
// as SkinManager set FromSkinEditorSceneToHome when it opened the editor).
public static class SkinEditorScene
{
    public static void Build()
    {
        var root = Host.Obj("Canvas(SkinEditor)", null, typeof(CharacterManagerSkinEditor));
        var cm = root.GetComponent<CharacterManagerSkinEditor>();
        cm.pRenderer = UIHome.PreviewCharacter(root.transform);
        cm.iRenderer = UIHome.ItemRenderer(root.transform);
        Host.Obj("Camera", root.transform, typeof(Camera));
        root.AddComponent<AdMobAdsController>();
        var editing = SkinManager.mInstance != null ? SkinManager.mInstance.curEditSkinEntity : null;
        Host.Label("Text(SkinName)", root.transform, editing != null ? editing.name : "");
        Host.Btn("Button(Back)", root.transform, () => ToolClass.LoadLevel("UIHome"));
        root.SetActive(true);
    }
}
