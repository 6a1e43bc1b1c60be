using UnityEngine;

// The loading screen: a tip and a background, then the scene SceneNameToGo names.
public static class UILoadingScene
{
    public static void Build()
    {
        var root = Host.Obj("Canvas(Loading)", null);
        Host.Wire(root.AddComponent<UILoadingDirector>());
        root.SetActive(true);
    }
}
