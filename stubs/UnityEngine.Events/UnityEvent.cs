// Stand-in for Unity's UnityEngine.Events.UnityEventBase, UnityEvent and UnityEvent<T0>: listeners added at run time,
// invoked in order; Instantiate copies an event with its listeners' targets remapped into the copied hierarchy.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        internal List<Delegate> listeners = new List<Delegate>();

        public void RemoveAllListeners() { listeners.Clear(); }

        internal void Add(Delegate call) { if (call != null) listeners.Add(call); }
        internal void Remove(Delegate call) { listeners.RemoveAll(d => d.Equals(call)); }

        /// <summary>
        /// Runtime listeners are copied too, and each one whose target the remap changes is rebound
        /// to the new target. Unity's Instantiate copies only persistent listeners, so listeners
        /// added with AddListener are lost on a copy.
        /// </summary>
        internal static UnityEventBase InstantiateCopy(UnityEventBase source, Func<object, object> remap)
        {
            if (source == null) return null;
            var copy = (UnityEventBase)Activator.CreateInstance(source.GetType(), true);
            foreach (var d in source.listeners)
            {
                object target = d.Target == null ? null : remap(d.Target);
                copy.listeners.Add(ReferenceEquals(target, d.Target) ? d : Delegate.CreateDelegate(d.GetType(), target, d.Method));
            }
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        public void Invoke() { foreach (var d in listeners.ToArray()) ((UnityAction)d)(); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }
        public void Invoke(T0 arg0) { foreach (var d in listeners.ToArray()) ((UnityAction<T0>)d)(arg0); }
    }
}
