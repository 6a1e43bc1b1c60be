// Stand-in for UnityEngine.Object: names, the Unity null rule, Instantiate (deep copy with remapping), Destroy, Find.
#pragma warning disable SYSLIB0050
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        internal string objName;

        public string name
        {
            get { return this is Component c ? c.gameObject.objName : objName; }
            set { if (this is Component c) c.gameObject.objName = value; else objName = value; }
        }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
        public static implicit operator bool(Object exists) { return !IsNull(exists); }
        public static bool operator ==(Object x, Object y)
        {
            bool nx = IsNull(x), ny = IsNull(y);
            return nx || ny ? nx && ny : ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (!IsNull(obj)) EngineHost.destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }
        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj)) return;
            if (obj is GameObject g) g.Kill();
            else if (obj is Transform) Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
            else if (obj is Component c) c.Kill();
            else obj.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject ?? (target as Component)?.gameObject;
            if (g) g.transform.root.gameObject.keep = true;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            var r = new List<Object>();
            foreach (GameObject g in EngineHost.objects.ToArray())
                if (g.activeInHierarchy)
                {
                    if (type.IsInstanceOfType(g)) r.Add(g);
                    foreach (Component c in g.comps) if (type.IsInstanceOfType(c)) r.Add(c);
                }
            return r.ToArray();
        }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

        public static Object Instantiate(Object original) { return Instantiate(original, null); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate(original, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Instantiate(original, (Transform t) => { t.position = position; t.rotation = rotation; });
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation);
        }

        static Object Instantiate(Object original, Action<Transform> place)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                Object copy = (Object)original.MemberwiseClone();
                CopyFields(original, copy, o => o, true);
                copy.objName = original.objName + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var root = new GameObject(src.objName + "(Clone)", true);
            CloneTree(src, root, map);
            Transform st = src.transform, rt = root.transform;
            rt.localPosition = st.position; rt.localRotation = st.rotation;
            place?.Invoke(rt);
            Func<object, object> remap = o => o is Object u && map.TryGetValue(u, out Object m) ? m : o;
            foreach (var kv in map)
                if (kv.Key is Component c && !(c is Transform)) CopyFields(c, kv.Value, remap, c.GetType().Assembly == typeof(Object).Assembly);
            foreach (GameObject g in map.Values.OfType<GameObject>()) g.template = false;
            root.SyncTree();
            return map[original];
        }

        static void CloneTree(GameObject src, GameObject dst, Dictionary<Object, Object> map)
        {
            map[src] = dst; map[src.transform] = dst.transform;
            dst.tag = src.tag; dst.layer = src.layer; dst.active = src.active;
            Transform s = src.transform, d = dst.transform;
            d.localPosition = s.localPosition; d.localRotation = s.localRotation; d.localScale = s.localScale;
            foreach (Component c in src.comps)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = dst;
                if (c is Behaviour b) ((Behaviour)n).isEnabled = b.isEnabled;
                dst.comps.Add(n);
                map[c] = n;
            }
            foreach (Transform ch in s.children)
            {
                var g = new GameObject(ch.gameObject.objName, true);
                g.transform.SetParentRaw(d);
                CloneTree(ch.gameObject, g, map);
            }
        }

        static readonly Dictionary<(Type, bool), FieldInfo[]> fieldCache = new Dictionary<(Type, bool), FieldInfo[]>();
        static FieldInfo[] CopiedFields(Type t, bool all)
        {
            if (fieldCache.TryGetValue((t, all), out FieldInfo[] r)) return r;
            var list = new List<FieldInfo>();
            for (Type x = t; x != null && x != typeof(MonoBehaviour) && x != typeof(Behaviour) && x != typeof(Component) && x != typeof(Object) && x != typeof(object); x = x.BaseType)
                foreach (FieldInfo f in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (all || f.IsPublic || f.IsDefined(typeof(SerializeField), false))) list.Add(f);
            return fieldCache[(t, all)] = list.ToArray();
        }

        static void CopyFields(object from, object to, Func<object, object> remap, bool all, int depth = 0)
        {
            foreach (FieldInfo f in CopiedFields(from.GetType(), all))
            {
                object v = f.GetValue(from);
                if (all || Serializable(f.FieldType)) f.SetValue(to, CopyValue(v, remap, all, depth));
            }
        }

        static bool IsSer(Type t) { return (t.Attributes & TypeAttributes.Serializable) != 0; }

        static bool Serializable(Type t)
        {
            // Any struct counts as copied here, whether or not it is marked Serializable, while
            // Unity serializes a custom struct only when it carries that attribute.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Events.UnityEventBase).IsAssignableFrom(t)) return true;
            // Arrays and Lists recurse on their element type, so jagged arrays and nested lists
            // count as copied here, while Unity does not serialize such nested containers.
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsClass && IsSer(t) && !typeof(Delegate).IsAssignableFrom(t) && !typeof(IDictionary).IsAssignableFrom(t);
        }

        static object CopyValue(object v, Func<object, object> remap, bool all, int depth)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object) return remap(v);
            if (v is Events.UnityEventBase e) return Events.UnityEventBase.InstantiateCopy(e, remap);
            if (v is Array a)
            {
                var n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), remap, all, depth + 1), i);
                return n;
            }
            Type t = v.GetType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (object x in (IList)v) n.Add(CopyValue(x, remap, all, depth + 1));
                return n;
            }
            if (depth > 7 || v is Delegate || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return v;
            if (v is IDictionary d)
            {
                var n = (IDictionary)Activator.CreateInstance(t, true);
                foreach (DictionaryEntry x in d) n[x.Key] = CopyValue(x.Value, remap, all, depth + 1);
                return n;
            }
            if (IsSer(t) && t.Assembly != typeof(object).Assembly)
            {
                object n = Activator.CreateInstance(t, true);
                CopyFields(v, n, remap, all, depth + 1);
                return n;
            }
            return v;
        }
    }
}
