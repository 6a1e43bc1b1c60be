using UnityEngine;

// The loading screen: a tip and a background, then the scene SceneNameToGo names; AdMob may show an interstitial.
public static class UILoadingScene
{
    public static void Build()
    {
        var root = Host.Obj("Canvas(Loading)", null);
        Host.Wire(root.AddComponent<UILoadingDirector>());
        root.AddComponent<AdMobAdsController>();
        root.SetActive(true);
    }
}
