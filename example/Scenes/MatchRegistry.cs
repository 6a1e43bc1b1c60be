// Registers the lobby and match scene builders and the prefabs the match loads by name; small helpers they share.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class MatchRegistry
{
    public static void RegisterMatch()
    {
        Host.Scenes["UINewLobby"] = UINewLobby.Build;
        Host.Scenes["GameScene_1"] = GameScene_1.Build;
        Host.Prefabs["UIRoomInfoPrefab"] = RoomCellPrefab.Build;
        Host.Prefabs["NetworkPlayer(Clone)"] = NetworkPlayerPrefab.Build;
        Host.Prefabs["JBNetworkGlobalInfo"] = GlobalInfoPrefab.Build;
        Host.Prefabs["ChestPrefab1"] = () => ChestPrefabs.Build("ChestPrefab1");
        Host.Prefabs["ChestPrefab2"] = () => ChestPrefabs.Build("ChestPrefab2");
        Host.Prefabs["DropPropPrefab"] = () => DropPropPrefabs.Build("DropPropPrefab", typeof(PropDropControl));
        Host.Prefabs["AIDropPropPrefab"] = () => DropPropPrefabs.Build("AIDropPropPrefab", typeof(AIPropDropControl));
        Host.Prefabs["Chicken"] = () => AnimalPrefabs.Build("Chicken");
        Host.Prefabs["Pig"] = () => AnimalPrefabs.Build("Pig");
        Host.Prefabs["Wolf"] = () => AnimalPrefabs.Build("Wolf");
    }

    internal static GameObject Go(string name, Transform parent, params Type[] comps)
    {
        return Host.Obj(name, parent, comps);
    }

    internal static GameObject Go(string name, Transform parent, Vector3 localPos, params Type[] comps)
    {
        GameObject go = Host.Obj(name, parent, comps);
        go.transform.localPosition = localPos;
        return go;
    }

    internal static Button Btn(string name, Transform parent, UnityAction click)
    {
        Button b = Go(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
        if (click != null) b.onClick.AddListener(click);
        return b;
    }

    internal static Toggle Tog(string name, Transform parent, ToggleGroup group, bool on, Action<Toggle> changed)
    {
        return Hook(Go(name, parent, typeof(Image), typeof(Toggle)).GetComponent<Toggle>(), group, on, changed);
    }

    // Sets group and start state, then the listener, as a scene file would hold them.
    internal static Toggle Hook(Toggle t, ToggleGroup group, bool on, Action<Toggle> changed)
    {
        t.isOn = on;
        if (group != null) t.group = group;
        if (changed != null) t.onValueChanged.AddListener(v => changed(t));
        return t;
    }

    internal static Text Txt(string name, Transform parent)
    {
        return Go(name, parent, typeof(Text)).GetComponent<Text>();
    }

    // A collider with bounds where the code raycasts or waits for triggers.
    internal static GameObject Box(string name, Transform parent, Vector3 pos, Vector3 size, string tag, bool trigger, params Type[] comps)
    {
        GameObject go = Go(name, parent, comps);
        go.transform.position = pos;
        BoxCollider box = go.GetComponent<BoxCollider>() ?? go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        if (tag != null) go.tag = tag;
        return go;
    }

    // A PhotonView (it serializes every component defining OnPhotonSerializeView); viewId > 0 for scene views, the same
    // on every client.
    internal static PhotonView View(GameObject go, int viewId)
    {
        PhotonView pv = go.GetComponent<PhotonView>() ?? go.AddComponent<PhotonView>();
        if (viewId > 0) pv.viewID = viewId;
        return pv;
    }

    // Creates the named fields of owner (GameObject or component types) as children of the object held by
    // nodeField (created first when null), so a panel's texts and buttons hide with it.
    internal static GameObject Nest(Component owner, string nodeField, params string[] fields)
    {
        object node = Field(owner, nodeField, owner.transform);
        GameObject nodeGo = node as GameObject ?? ((Component)node).gameObject;
        foreach (string f in fields) Field(owner, f, nodeGo.transform);
        return nodeGo;
    }

    static object Field(Component owner, string name, Transform parent)
    {
        FieldInfo fi = owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        object v = fi.GetValue(owner);
        if (v is UnityEngine.Object o && o != null) return v;
        GameObject go = Go(name, parent);
        v = fi.FieldType == typeof(GameObject) ? go : (object)go.AddComponent(fi.FieldType);
        fi.SetValue(owner, v);
        return v;
    }

    static readonly Type[] Engine = { typeof(AudioSource), typeof(PhotonView), typeof(CharacterController), typeof(Animator), typeof(Camera) };

    // Fills the null component fields of game types (and a few engine ones) from the object's own hierarchy,
    // adding a missing game component to the root when add is set.
    internal static void Link(Component c, bool add)
    {
        foreach (FieldInfo fi in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            Type t = fi.FieldType;
            if (!typeof(Component).IsAssignableFrom(t) || typeof(Transform).IsAssignableFrom(t)) continue;
            if (t.Assembly != typeof(JBRoomLogic).Assembly && Array.IndexOf(Engine, t) < 0) continue;
            if (fi.GetValue(c) is UnityEngine.Object o && o != null) continue;
            Component v = c.GetComponentsInChildren(t, true).FirstOrDefault();
            if (v == null && add && t.Assembly == typeof(JBRoomLogic).Assembly && !t.IsAbstract) v = c.gameObject.AddComponent(t);
            if (v != null) fi.SetValue(c, v);
        }
    }

    internal static void Off(params GameObject[] gos)
    {
        foreach (GameObject go in gos) if (go != null) go.SetActive(false);
    }
}
