// The stand-in engine's player loop and host hooks (what the Unity player does around the scripts): frames, scene loads,
// prefab templates, message dispatch by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static Action<string> SceneBuilder;
        public static event Action<string> SceneLoaded;
        public static string PendingScene { get; internal set; }
        public static Func<string, GameObject> PrefabBuilder;
        public static event Action BeforeUpdate;
        public static List<string> OpenedUrls = new List<string>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invoker> invokes = new List<Invoker>();
        internal static double now;

        internal sealed class Invoker { public MonoBehaviour owner; public string method; public double due; public float rate; }

        public static GameObject NewPrefab(string name) { return new GameObject(name, true); }

        public static bool IsTemplate(GameObject g) { return g.transform.root.gameObject.template; }

        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            if (methods.TryGetValue((type, name, argCount), out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(Object); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argCount);
            return methods[(type, name, argCount)] = m;
        }

        public static bool CallMethod(object target, string method, params object[] args)
        {
            MethodInfo m = FindMethod(target.GetType(), method, args.Length);
            if (m == null) return false;
            try
            {
                if (m.Invoke(target, args.Length == 0 ? null : args) is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
            catch (ArgumentException ex) { Debug.LogException(ex); }
            return true;
        }

        static List<MonoBehaviour> Behaviours()
        {
            var r = new List<MonoBehaviour>();
            foreach (GameObject g in objects.ToArray())
                if (g.activeInHierarchy) foreach (Component c in g.comps) if (c is MonoBehaviour mb) r.Add(mb);
            return r;
        }

        static void Each(string message, bool startedOnly)
        {
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.Live && mb.isEnabled && (mb.started || !startedOnly)) CallMethod(mb, message);
        }

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            now += Time.deltaTime;
            Time.frameCount++;
            // Objects made by a Start get their Start in the same frame, before any Update (network messages included).
            for (bool any = true; any; )
            {
                any = false;
                foreach (MonoBehaviour mb in Behaviours())
                    if (!mb.started && mb.Live && mb.isEnabled) { mb.started = any = true; CallMethod(mb, "Start"); }
            }
            BeforeUpdate?.Invoke();
            // FixedUpdate runs exactly once per frame, with that frame's delta, where Unity runs
            // it zero or more times per frame at the fixed step.
            Each("FixedUpdate", true);
            Physics.Simulate(Time.deltaTime);
            Each("Update", true);
            foreach (Coroutine c in coroutines.ToArray())
                if (c.Ready) { if (c.owner.Live) c.Step(); else c.done = true; }
            coroutines.RemoveAll(c => c.done);
            foreach (Invoker i in invokes.ToArray())
            {
                if (!i.owner || i.owner.torn) { invokes.Remove(i); continue; }
                if (now < i.due) continue;
                if (i.rate > 0) i.due += i.rate; else invokes.Remove(i);
                CallMethod(i.owner, i.method);
            }
            Each("LateUpdate", true);
            GUI.shown.Clear();
            // OnGUI is called once per frame here, while Unity calls it once per GUI event, often
            // several times in a frame.
            Each("OnGUI", true);
            GUI.pressed = null;
            foreach (var d in destroyQueue.ToArray())
                if (d.Value <= Time.time) { destroyQueue.Remove(d); Object.DestroyImmediate(d.Key); }
            if (PendingScene != null) LoadScene(PendingScene);
        }

        static void LoadScene(string name)
        {
            PendingScene = null;
            foreach (GameObject g in objects.ToArray())
                if (g.transform.parent == null && !g.keep && !g.template) Object.DestroyImmediate(g);
            Application.loadedLevelName = name;
            SceneBuilder?.Invoke(name);
            SceneLoaded?.Invoke(name);
        }

        public static void Reset()
        {
            foreach (GameObject g in objects.ToArray()) if (g.transform.parent == null) Object.DestroyImmediate(g);
            objects.Clear(); destroyQueue.Clear(); coroutines.Clear(); invokes.Clear(); OpenedUrls.Clear();
            Resources.cache.Clear(); Resources.prefabs.Clear();
            PlayerPrefs.Forget();
            Input.Clear();
            now = 0; Time.deltaTime = 0; Time.frameCount = 0;
            PendingScene = null;
            Application.loadedLevelName = "";
        }
    }
}
