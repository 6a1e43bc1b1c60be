// Prefab builder: "NetworkPlayer(Clone)", the player JBRoomLogic spawns through PhotonNetwork.Instantiate.
using UnityEngine;
using ObveVo;

public static class NetworkPlayerPrefab
{
    public static GameObject Build()
    {
        GameObject root = EngineHost.NewPrefab("NetworkPlayer(Clone)");
        root.SetActive(false);
        root.tag = "NetworkPlayer";
        CharacterController cc = root.AddComponent<CharacterController>();
        // A capsule 2 units tall with radius 0.5, twice the height of the animals' controllers.
        cc.height = 2;
        cc.radius = 0.5f;
        root.AddComponent<AudioSource>();
        RENetworkCharacter character = root.AddComponent<RENetworkCharacter>();
        MatchRegistry.View(root, 0);
        root.AddComponent<CharacterMotorCS>();
        root.AddComponent<MobileFPSInputController>(); // finds the scene's joystick itself
        root.AddComponent<REPlayerRenderer>();
        root.AddComponent<JBPlayerLogic>();
        root.AddComponent<LadderPlayer>();

        // JBPlayerLogic.Awake finds "MainCamera"; the held item renders on the camera's "Weapon" child.
        GameObject cam = MatchRegistry.Go("MainCamera", root.transform, new Vector3(0, 0.8f, 0), typeof(Camera));
        // The held item sits to the right of, below and ahead of the camera, at (0.3, -0.3, 0.5)
        // in the camera's local space.
        REItemRenderer weapon = MatchRegistry.Go("Weapon", cam.transform, new Vector3(0.3f, -0.3f, 0.5f), typeof(REItemRenderer)).GetComponent<REItemRenderer>();
        weapon.itemObj = weapon.transform;
        MatchRegistry.Go("Model", root.transform, typeof(Animator), typeof(SkinnedMeshRenderer), typeof(NetWorkAnimationEvent));

        // The character is linked with true. Then every other component from the game's own
        // assembly, the one holding JBRoomLogic, is linked with false, so engine parts such as the
        // CharacterController and the AudioSource are not linked.
        MatchRegistry.Link(character, true);
        foreach (Component c in root.GetComponents<Component>())
            if (c.GetType().Assembly == typeof(JBRoomLogic).Assembly && c != character) MatchRegistry.Link(c, false);
        root.SetActive(true);
        return root;
    }
}
