// Prefab builder: the lobby's room cell (a Toggle with UIRoomInfoPrefab and its four labels).
using UnityEngine;
using UnityEngine.UI;

public static class RoomCellPrefab
{
    public static GameObject Build()
    {
        GameObject root = EngineHost.NewPrefab("UIRoomInfoPrefab");
        root.SetActive(false);
        root.AddComponent<Image>();
        root.AddComponent<Toggle>();
        Host.Wire(root.AddComponent<UIRoomInfoPrefab>());
        root.SetActive(true);
        return root;
    }
}
