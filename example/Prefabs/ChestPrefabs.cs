// Prefab builders: "ChestPrefab1"/"ChestPrefab2", the chests the master lays out (a "Chest" collider the attack
// raycast hits, and the lid's Animator).
using UnityEngine;

public static class ChestPrefabs
{
    public static GameObject Build(string name)
    {
        GameObject root = EngineHost.NewPrefab(name);
        root.SetActive(false);
        root.tag = "Chest";
        // Up to a standing player's eye line: no script turns the camera down to the chest.
        BoxCollider box = root.AddComponent<BoxCollider>();
        box.size = new Vector3(1.2f, 2, 0.8f);
        box.center = new Vector3(0, 0.5f, 0);
        ChestPrefab chest = root.AddComponent<ChestPrefab>();
        MatchRegistry.View(root, 0);
        chest.chestLid = MatchRegistry.Go("chestLid", root.transform, new Vector3(0, 0.5f, 0), typeof(Animator));
        root.SetActive(true);
        return root;
    }
}
