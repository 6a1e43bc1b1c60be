// Prefab builders: "Chicken", "Pig", "Wolf", the animals NetWorkAIGenerate spawns (NetWorkAIControl reads the kind from
// the object's name).
using UnityEngine;

public static class AnimalPrefabs
{
    public static GameObject Build(string name)
    {
        GameObject root = EngineHost.NewPrefab(name);
        // The animal stays inactive while parts are added and fields set, and it is switched on
        // only at the end, once all of them are in place.
        root.SetActive(false);
        CharacterController cc = root.AddComponent<CharacterController>();
        cc.height = 1;
        cc.radius = 0.5f;
        NavMeshAgent agent = root.AddComponent<NavMeshAgent>();
        // Wolves move at speed 4, every other kind at 2.
        agent.speed = name == "Wolf" ? 4 : 2;
        agent.stoppingDistance = 0.5f;
        root.AddComponent<AudioSource>();
        root.AddComponent<NetWorkAISeeker>();
        root.AddComponent<NetWorkAIProperty>();
        MatchRegistry.View(root, 0);
        NetWorkAIControl control = root.AddComponent<NetWorkAIControl>();
        MatchRegistry.Go("Model", root.transform, typeof(Animator), typeof(SkinnedMeshRenderer), typeof(NetWorkAnimationEvent));
        // The fire point sits half a unit up and half a unit ahead of the animal's origin.
        control.FirePoint = MatchRegistry.Go("FirePoint", root.transform, new Vector3(0, 0.5f, 0.5f)).transform;
        // mAnimator is named in skip, so Wire gives it no child of its own and leaves it as it is.
        Host.Wire(control, "mAnimator");
        root.SetActive(true);
        return root;
    }
}
