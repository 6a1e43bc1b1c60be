// Stand-in for UnityEngine.Component, Behaviour, MonoBehaviour (lifecycle, coroutines, Invoke) and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public bool CompareTag(string tag) { return go.tag == tag; }

        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component[] GetComponents(Type type) { return go.GetComponents(type); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public Component GetComponentInChildren(Type t) { return go.GetComponentInChildren(t); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public Component[] GetComponentsInChildren(Type t, bool includeInactive = false) { return go.GetComponentsInChildren(t, includeInactive); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }

        public void SendMessage(string methodName) { go.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
        public void SendMessage(string methodName, SendMessageOptions options) { go.SendMessage(methodName, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }
        public void BroadcastMessage(string methodName) { go.BroadcastMessage(methodName); }
        public void BroadcastMessage(string methodName, object value) { go.BroadcastMessage(methodName, value); }
        public void BroadcastMessage(string methodName, object value, SendMessageOptions options) { go.BroadcastMessage(methodName, value, options); }

        internal void Kill()
        {
            (this as MonoBehaviour)?.Teardown();
            go.comps.Remove(this);
            destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true;
        public bool enabled
        {
            get { return isEnabled; }
            set { if (isEnabled == value) return; isEnabled = value; (this as MonoBehaviour)?.Sync(); }
        }
        public bool isActiveAndEnabled { get { return isEnabled && go.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, onEnabled, torn;

        internal bool Live { get { return !destroyed && !torn && go.activeInHierarchy; } }

        internal void Sync()
        {
            if (destroyed || torn) return;
            bool live = go.activeInHierarchy;
            if (live && !awoken)
            {
                awoken = true;
                EngineHost.CallMethod(this, "Awake");
                live = Live;
            }
            bool want = live && isEnabled;
            if (want != onEnabled && !torn)
            {
                onEnabled = want;
                EngineHost.CallMethod(this, want ? "OnEnable" : "OnDisable");
            }
            if (!Live) StopAllCoroutines();
        }

        internal void Teardown()
        {
            if (torn) return;
            if (onEnabled) { onEnabled = false; EngineHost.CallMethod(this, "OnDisable"); }
            torn = true;
            if (awoken) EngineHost.CallMethod(this, "OnDestroy");
            StopAllCoroutines();
            CancelInvoke();
        }

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine) { return Begin(routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = (value != null ? EngineHost.FindMethod(GetType(), methodName, 1) : null)
                ?? EngineHost.FindMethod(GetType(), methodName, 0) ?? EngineHost.FindMethod(GetType(), methodName, 1);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
            return Begin(e, methodName);
        }

        Coroutine Begin(IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!Live)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = this, method = methodName, routine = routine };
            c.stack.Push(routine);
            EngineHost.coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(string methodName) { Stop(c => c.method == methodName); }
        public void StopCoroutine(IEnumerator routine) { Stop(c => c.routine == routine); }
        public void StopCoroutine(Coroutine routine) { Stop(c => c == routine); }
        public void StopAllCoroutines() { Stop(c => true); }
        void Stop(Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in EngineHost.coroutines) if (c.owner == (object)this && which(c)) c.done = true;
        }

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0f); }
        /// <summary>
        /// Any repeatRate is accepted here, including the 0 that Invoke passes. Unity's
        /// InvokeRepeating throws for a rate not above 0.00001.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineHost.invokes.Add(new EngineHost.Invoker { owner = this, method = methodName, due = EngineHost.now + time, rate = repeatRate });
        }
        public void CancelInvoke() { EngineHost.invokes.RemoveAll(i => i.owner == (object)this); }
        public void CancelInvoke(string methodName) { EngineHost.invokes.RemoveAll(i => i.owner == (object)this && i.method == methodName); }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string method;
        internal IEnumerator routine;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal double wake;
        internal Coroutine waitFor;
        internal int stepFrame = -1;
        internal bool done;

        internal bool Ready { get { return !done && stepFrame != Time.frameCount && EngineHost.now >= wake && (waitFor == null || waitFor.done); } }

        internal void Step()
        {
            stepFrame = Time.frameCount;
            waitFor = null;
            while (!done && stack.Count > 0)
            {
                IEnumerator e = stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); break; }
                if (done) return;
                if (!more) { stack.Pop(); continue; }
                object y = e.Current;
                if (y is IEnumerator n) { stack.Push(n); continue; }
                if (y is WaitForSeconds w) wake = EngineHost.now + w.seconds;
                else if (y is Coroutine c) waitFor = c;
                return;
            }
            done = true;
        }
    }
}
