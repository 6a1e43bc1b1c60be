// Stand-in for UnityEngine.GameObject: components, activation (drives Awake/OnEnable/OnDisable), Find, messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool active = true, keep, template, dying;
        readonly Transform tr;

        internal GameObject(string name, bool template)
        {
            objName = name;
            this.template = template;
            tr = new Transform();
            tr.go = this;
            comps.Add(tr);
            EngineHost.objects.Add(this);
        }
        public GameObject() : this("New Game Object", false) { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return tr; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is accepted as a tag and any int as a layer here. Unity throws when a tag is
        /// not defined in the tag manager, and it logs an error for a layer outside 0 to 31.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return active && !destroyed && (tr.parentT == null ? !template : tr.parentT.go.activeInHierarchy); }
        }
        public bool CompareTag(string tag) { return this.tag == tag; }

        public void SetActive(bool value)
        {
            // A destroyed object silently ignores SetActive in this stub, whereas Unity throws a
            // MissingReferenceException when a destroyed GameObject is used.
            if (active == value || destroyed) return;
            active = value;
            SyncTree();
        }

        internal void SyncTree()
        {
            foreach (Component c in comps.ToArray()) (c as MonoBehaviour)?.Sync();
            foreach (Transform ch in tr.children.ToArray()) ch.go.SyncTree();
        }

        internal void Kill()
        {
            if (dying) return;
            dying = true;
            foreach (Transform ch in tr.children.ToArray()) ch.go.Kill();
            Component[] cs = comps.ToArray();
            foreach (Component c in cs) (c as MonoBehaviour)?.Teardown();
            foreach (Component c in cs) c.destroyed = true;
            tr.SetParentRaw(null);
            destroyed = true;
            EngineHost.objects.Remove(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType)
        {
            if (destroyed) throw new InvalidOperationException("The object of type 'GameObject' has been destroyed.");
            if (componentType == typeof(Transform)) return tr;
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.go = this;
            comps.Add(c);
            (c as MonoBehaviour)?.Sync();
            return c;
        }

        public Component GetComponent(Type type) { return comps.FirstOrDefault(c => type.IsInstanceOfType(c)); }
        public T GetComponent<T>() { return GetComponent(typeof(T)) is T t ? t : default(T); }
        public Component[] GetComponents(Type type) { return comps.Where(c => type.IsInstanceOfType(c)).ToArray(); }
        public T[] GetComponents<T>() { return comps.OfType<T>().ToArray(); }

        public Component GetComponentInChildren(Type type) { return GetComponentsInChildren(type, false).FirstOrDefault(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>(false).FirstOrDefault(); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var r = new List<Component>();
            Collect(type, includeInactive, r);
            return r.ToArray();
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        }
        void Collect(Type type, bool inactive, List<Component> r)
        {
            if (!inactive && !activeInHierarchy) return;
            r.AddRange(comps.Where(c => type.IsInstanceOfType(c)));
            foreach (Transform ch in tr.children) ch.go.Collect(type, inactive, r);
        }

        public static GameObject Find(string name)
        {
            string first = name, rest = null;
            bool rooted = name.StartsWith("/");
            int slash = name.IndexOf('/', rooted ? 1 : 0);
            if (slash >= 0 || rooted)
            {
                first = slash >= 0 ? name.Substring(rooted ? 1 : 0, slash - (rooted ? 1 : 0)) : name.Substring(1);
                rest = slash >= 0 ? name.Substring(slash + 1) : null;
            }
            foreach (GameObject g in EngineHost.objects.ToArray())
            {
                if (g.objName != first || !g.activeInHierarchy || rooted && g.tr.parentT != null) continue;
                if (rest == null) return g;
                Transform t = g.tr.Find(rest);
                if (t != null && t.go.activeInHierarchy) return t.go;
            }
            return null;
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object value) { BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
        public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Broadcast(methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }
        bool Broadcast(string methodName, object value)
        {
            bool any = Deliver(methodName, value);
            foreach (Transform ch in tr.children.ToArray()) any |= ch.go.Broadcast(methodName, value);
            return any;
        }
        bool Deliver(string methodName, object value)
        {
            bool any = false;
            if (!activeInHierarchy) return false;
            foreach (Component c in comps.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed)
                    any |= EngineHost.CallMethod(mb, methodName, value) || EngineHost.CallMethod(mb, methodName);
            return any;
        }
    }
}
