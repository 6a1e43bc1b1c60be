// Prefab builders: "DropPropPrefab" and "AIDropPropPrefab", items on the ground (PhotonView observing DropPropPrefab,
// the drop control, child 0 rendering the item).
using System;
using UnityEngine;
using ObveVo;

public static class DropPropPrefabs
{
    public static GameObject Build(string name, Type control)
    {
        GameObject root = EngineHost.NewPrefab(name);
        root.SetActive(false);
        MatchRegistry.View(root, 0);
        root.AddComponent<DropPropPrefab>();
        REItemRenderer item = MatchRegistry.Go("Item", root.transform, typeof(REItemRenderer)).GetComponent<REItemRenderer>();
        item.itemObj = item.transform;
        root.AddComponent(control);
        root.SetActive(true);
        return root;
    }
}
