// Stand-in for UnityEngine.Events.UnityEventBase, UnityEvent and UnityEvent<...>: a list of listeners
// that Invoke calls in the order they were added (listeners added or removed during Invoke take
// effect on the next Invoke). Persistent (inspector) listeners are not kept: scenes are not written.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> listeners = new List<Delegate>();

        protected void Add(Delegate call) { if (call != null) listeners.Add(call); }
        protected void Remove(Delegate call) { int i = listeners.LastIndexOf(call); if (i >= 0) listeners.RemoveAt(i); }
        protected Delegate[] Calls() { return listeners.ToArray(); }

        public void RemoveAllListeners() { listeners.Clear(); }
        public override string ToString() { return base.ToString() + " (" + listeners.Count + " listeners)"; }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        public void Invoke() { foreach (UnityAction a in Calls()) a(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Calls()) a(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { Remove(call); }
        public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> a in Calls()) a(arg0, arg1); }
    }
}
