// Prefab builder: "JBNetworkGlobalInfo", the room-owned shared state the master instantiates as a scene object.
using UnityEngine;

public static class GlobalInfoPrefab
{
    public static GameObject Build()
    {
        GameObject root = EngineHost.NewPrefab("JBNetworkGlobalInfo");
        root.SetActive(false);
        MatchRegistry.View(root, 0);
        root.AddComponent<JBNetworkGlobalInfo>();
        root.SetActive(true);
        return root;
    }
}
