// Stand-in for UnityEngine.MonoBehaviour: the messages (Awake, OnEnable, Start, Update, LateUpdate,
// OnDisable, OnDestroy, ...) found by reflection, private ones too, called by Host in Unity's order;
// coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public partial class MonoBehaviour : Behaviour
    {
        internal bool awoken, onEnabled, started;

        public static void print(object message) => Debug.Log(message);

        // Brings the Awake/OnEnable/OnDisable state in line with the object's active state.
        internal void Refresh()
        {
            if (destroyed || go == null || !go.inScene) return;
            if (go.activeInHierarchy && !awoken)
            {
                awoken = true;
                Host.behaviours.Add(this);
                Messages.Call(this, "Awake");
                if (destroyed) return;
            }
            bool on = go.activeInHierarchy && enabledFlag && awoken;
            if (on && !onEnabled) { onEnabled = true; Messages.Call(this, "OnEnable"); }
            else if (!on && onEnabled) { onEnabled = false; Messages.Call(this, "OnDisable"); }
            if (!go.activeInHierarchy) Host.StopCoroutines(this, null);
        }
        internal override void Teardown()
        {
            if (destroyed) return;
            if (onEnabled) { onEnabled = false; Messages.Call(this, "OnDisable"); }
            if (awoken) Messages.Call(this, "OnDestroy");
            Host.StopCoroutines(this, null);
            Host.invokes.RemoveAll(i => i.Owner == this);
            Host.behaviours.Remove(this);
            destroyed = true;
        }

        // ---- coroutines ----
        public Coroutine StartCoroutine(IEnumerator routine) => StartCoroutine(routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Messages.Find(GetType(), methodName, true);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null), methodName);
        }
        Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (go == null || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { Owner = this, Routine = routine, Method = methodName };
            Host.coroutines.Add(co);
            Host.Step(co);
            return co;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
        public void StopCoroutine(IEnumerator routine) => Host.StopCoroutines(this, c => c.Routine == routine);
        public void StopCoroutine(string methodName) => Host.StopCoroutines(this, c => c.Method == methodName);
        public void StopAllCoroutines() => Host.StopCoroutines(this, null);

        // ---- Invoke ----
        public void Invoke(string methodName, float time) => Host.invokes.Add(new Host.Invocation { Owner = this, Method = methodName, At = Time.time + time, Repeat = -1 });
        /// <summary>
        /// Any repeatRate is accepted here. Unity throws a UnityException when the rate is above
        /// zero but no more than 0.00001.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Host.invokes.Add(new Host.Invocation { Owner = this, Method = methodName, At = Time.time + time, Repeat = repeatRate });
        public void CancelInvoke() => Host.invokes.RemoveAll(i => i.Owner == this);
        public void CancelInvoke(string methodName) => Host.invokes.RemoveAll(i => i.Owner == this && i.Method == methodName);
        public bool IsInvoking() => Host.invokes.Exists(i => i.Owner == this);
        public bool IsInvoking(string methodName) => Host.invokes.Exists(i => i.Owner == this && i.Method == methodName);
    }

    // Finds and calls messages by name on a script, private and inherited methods included.
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, bool), MethodInfo> cache = new Dictionary<(Type, string, bool), MethodInfo>();

        // The most derived method of that name with no parameter (or, when withArg, at most one).
        internal static MethodInfo Find(Type type, string name, bool withArg = false)
        {
            if (cache.TryGetValue((type, name, withArg), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(object); t = t.BaseType)
                foreach (var cand in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (cand.Name == name && cand.GetParameters().Length <= (withArg ? 1 : 0) && !cand.ContainsGenericParameters) { m = cand; if (cand.GetParameters().Length == 0) break; }
            return cache[(type, name, withArg)] = m;
        }

        // Calls a message if the script has it; logs what it throws, as Unity does. Returns its result.
        internal static object Call(object target, string name, object arg = null)
        {
            var m = Find(target.GetType(), name, arg != null);
            if (m == null) return null;
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return null;
        }
        internal static bool Send(MonoBehaviour target, string name, object arg)
        {
            if (target.destroyed || Find(target.GetType(), name, true) == null) return false;
            Call(target, name, arg);
            return true;
        }
    }
}
