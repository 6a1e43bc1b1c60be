// Prefab builders for the templates the match UI and effects clone: item cell, card-use cell, prize cell,
// pop-up message, effects and the sun flare. Each is a template (EngineHost.NewPrefab) held in a serialized field.
using UnityEngine;
using UnityEngine.UI;

public static class MatchUIPrefabs
{
    static GameObject Root(string name)
    {
        GameObject root = EngineHost.NewPrefab(name);
        root.SetActive(false);
        return root;
    }

    static GameObject Done(GameObject root)
    {
        root.SetActive(true);
        return root;
    }

    // ItemPrefab: btn, logoImage, pieceBg, numText (chest, bag, warehouse and handbook cells).
    public static GameObject ItemCell()
    {
        GameObject root = Root("ItemPrefab");
        Host.Wire(root.AddComponent<ItemPrefab>());
        return Done(root);
    }

    // CardUseItemPrefab on a Toggle (the code sets its group and listener).
    public static GameObject CardUseCell()
    {
        GameObject root = Root("CardUseItemPrefab");
        root.AddComponent<Image>();
        root.AddComponent<Toggle>();
        Host.Wire(root.AddComponent<CardUseItemPrefab>());
        return Done(root);
    }

    public static GameObject PrizeCell()
    {
        GameObject root = Root("PrizeItemPrefab");
        Host.Wire(root.AddComponent<PrizeItemPrefab>());
        return Done(root);
    }

    public static GameObject PopMsg()
    {
        GameObject root = Root("UIPopMsgPrefab");
        Host.Wire(root.AddComponent<UIPopMsgPrefab>());
        return Done(root);
    }

    // Effects and the sun flare: blank objects.
    public static GameObject Blank(string name)
    {
        return Done(Root(name));
    }
}
