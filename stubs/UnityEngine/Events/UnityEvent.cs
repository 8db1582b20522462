// Stand-in for UnityEngine.Events.UnityEventBase, UnityEvent and UnityEvent<...>: the persistent
// calls that the inspector wires (read from prefab and asset files, copied by Instantiate with their
// targets remapped), then the runtime listeners in the order they were added (listeners added or
// removed during Invoke take effect on the next Invoke). Invoke calls the persistent ones first.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    /// <summary>
    /// What a persistent call passes: the event's own arguments, nothing, or its one stored argument.
    /// </summary>
    public enum PersistentListenerMode { EventDefined, Void, Object, Int, Float, String, Bool }

    /// <summary>
    /// One inspector wiring: a public or private method of the target, by name, with at most one argument.
    /// </summary>
    [Serializable]
    internal class PersistentCall
    {
        private Object m_Target;
        private string m_MethodName;
        private PersistentListenerMode m_Mode;
        private Object m_ObjectArgument;
        private int m_IntArgument;
        private float m_FloatArgument;
        private string m_StringArgument;
        private bool m_BoolArgument;

        internal void Invoke(Type[] eventTypes, object[] eventArgs)
        {
            if (!m_Target || string.IsNullOrEmpty(m_MethodName)) return;
            Type[] types; object[] args;
            switch (m_Mode)
            {
                case PersistentListenerMode.Void: types = Type.EmptyTypes; args = new object[0]; break;
                case PersistentListenerMode.Int: types = new[] { typeof(int) }; args = new object[] { m_IntArgument }; break;
                case PersistentListenerMode.Float: types = new[] { typeof(float) }; args = new object[] { m_FloatArgument }; break;
                case PersistentListenerMode.String: types = new[] { typeof(string) }; args = new object[] { m_StringArgument }; break;
                case PersistentListenerMode.Bool: types = new[] { typeof(bool) }; args = new object[] { m_BoolArgument }; break;
                case PersistentListenerMode.Object: types = null; args = new object[] { m_ObjectArgument ? m_ObjectArgument : null }; break;
                default: types = eventTypes; args = eventArgs; break;
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            var method = types != null
                ? m_Target.GetType().GetMethod(m_MethodName, flags, null, types, null)
                : m_Target.GetType().GetMethods(flags).FirstOrDefault(m => m.Name == m_MethodName && m.GetParameters().Length == 1
                    && typeof(Object).IsAssignableFrom(m.GetParameters()[0].ParameterType) && (args[0] == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(args[0])));
            if (method == null) { Debug.LogError("Invalid method " + m_MethodName + " on " + m_Target); return; }
            try { method.Invoke(method.IsStatic ? null : m_Target, args); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> listeners = new List<Delegate>();
        private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        protected void Add(Delegate call) { if (call != null) listeners.Add(call); }
        /// <summary>
        /// Only the last matching entry is removed here, so a listener added twice stays once.
        /// Unity's RemoveListener drops every runtime call with that target and method.
        /// </summary>
        protected void Remove(Delegate call) { int i = listeners.LastIndexOf(call); if (i >= 0) listeners.RemoveAt(i); }
        protected Delegate[] Calls() { return listeners.ToArray(); }
        /// <summary>
        /// This stub keeps no call state, so every stored call runs. Unity skips persistent calls
        /// whose state is Off.
        /// </summary>
        protected void InvokePersistent(Type[] types, params object[] args) { foreach (var c in m_PersistentCalls.ToArray()) c.Invoke(types, args); }

        public void RemoveAllListeners() { listeners.Clear(); }
        public override string ToString() { return base.ToString() + " (" + listeners.Count + " listeners)"; }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        public void Invoke() { InvokePersistent(Type.EmptyTypes); foreach (UnityAction a in Calls()) a(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }
        public void Invoke(T0 arg0) { InvokePersistent(new[] { typeof(T0) }, arg0); foreach (UnityAction<T0> a in Calls()) a(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { Remove(call); }
        public void Invoke(T0 arg0, T1 arg1) { InvokePersistent(new[] { typeof(T0), typeof(T1) }, arg0, arg1); foreach (UnityAction<T0, T1> a in Calls()) a(arg0, arg1); }
    }
}
