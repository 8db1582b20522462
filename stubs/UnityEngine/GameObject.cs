// Stand-in for UnityEngine.GameObject: components, active state (Awake/OnEnable/OnDisable as the
// object becomes active or inactive in the hierarchy), component lookup, Find, tag, layer, messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public partial class GameObject : Object
    {
        // Every GameObject of the running scenes (prefab assets are not in it), in creation order.
        internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true, inScene, dontDestroy;
        // The scene of a root object (a new one goes into the active scene); children are in their root's.
        internal int sceneHandle = SceneManagement.SceneManager.GetActiveScene().handle;
        Transform tr;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var t in components) AddComponent(t);
            InScene(true);
        }
        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            tr = new Transform { gameObject = this };
            components.Add(tr);
            if (inScene) InScene(true);
        }

        /// <summary>
        /// Any string is accepted as a tag here. Unity throws a UnityException when a tag that is
        /// not defined in the project is set.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is kept here. Unity logs an error and refuses a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public GameObject gameObject => this;
        public Transform transform => tr;
        public bool activeSelf => activeSelfFlag;
        [Obsolete("GameObject.active is obsolete. Use GameObject.SetActive(), GameObject.activeSelf or GameObject.activeInHierarchy.")]
        public bool active { get => activeInHierarchy; set => SetActive(value); }
        /// <summary>
        /// A destroyed object reads as inactive here. Unity throws MissingReferenceException on any
        /// access to a destroyed GameObject.
        /// </summary>
        public bool activeInHierarchy => !destroyed && activeSelfFlag && (tr.parent == null || tr.parent.gameObject.activeInHierarchy);
        public bool CompareTag(string t) => tag == t;
        public SceneManagement.Scene scene => SceneManagement.SceneManager.GetSceneByHandle(tr.root.gameObject.sceneHandle);

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            activeSelfFlag = value;
            Refresh();
        }

        internal RectTransform UseRectTransform()
        {
            if (tr is RectTransform rt) return rt;
            rt = new RectTransform { gameObject = this };
            rt.TakeOver(tr);
            components[components.IndexOf(tr)] = rt;
            tr = rt;
            return rt;
        }

        // Marks the hierarchy as part of the running scene and wakes what is active in it.
        internal void InScene(bool wake)
        {
            foreach (var go in Subtree()) if (!go.inScene) { go.inScene = true; sceneObjects.Add(go); }
            if (wake) Refresh();
        }
        internal IEnumerable<GameObject> Subtree()
        {
            yield return this;
            foreach (var c in tr.children.ToArray())
                foreach (var g in c.gameObject.Subtree()) yield return g;
        }
        // Calls Awake/OnEnable/OnDisable for every behaviour under this object whose state changed.
        internal void Refresh()
        {
            foreach (var go in Subtree().ToList())
                foreach (var c in go.components.ToArray())
                    if (c is MonoBehaviour mb) mb.Refresh();
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform)) return UseRectTransform();
            if (type == typeof(Transform)) return null;
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var need in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (need != null && GetComponent(need) == null) AddComponent(need);
            var c = (Component)Serializer.Create(type);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb) mb.Refresh();
            return c;
        }

        internal IEnumerable<Component> Live(Type type) => components.Where(c => !c.destroyed && type.IsInstanceOfType(c));
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => Live(type).FirstOrDefault();
        public T[] GetComponents<T>() => Live(typeof(T)).Cast<T>().ToArray();
        public Component[] GetComponents(Type type) => Live(type).ToArray();
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

        IEnumerable<Component> Below(Type type, bool includeInactive) =>
            Subtree().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.Live(type));
        IEnumerable<Component> Above(Type type, bool includeInactive)
        {
            for (var t = tr; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy)
                    foreach (var c in t.gameObject.Live(type)) yield return c;
        }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
        public Component GetComponentInChildren(Type type, bool includeInactive) => Below(type, includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Below(typeof(T), includeInactive).Cast<T>().ToArray();
        public void GetComponentsInChildren<T>(List<T> results) => GetComponentsInChildren(false, results);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => Below(type, includeInactive).ToArray();
        public T GetComponentInParent<T>() => (T)(object)Above(typeof(T), false).FirstOrDefault();
        public Component GetComponentInParent(Type type) => Above(type, false).FirstOrDefault();

        // ---- find ----
        public static GameObject Find(string name)
        {
            foreach (var go in sceneObjects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (!name.Contains("/")) { if (go.name == name) return go; continue; }
                var path = name.TrimStart('/');
                if (name.StartsWith("/") && go.tr.parent != null) continue;
                var first = path.Split('/')[0];
                if (go.name != first) continue;
                var t = path.Length == first.Length ? go.tr : go.tr.Find(path.Substring(first.Length + 1));
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        // ---- messages ----
        public void SendMessage(string method, object value, SendMessageOptions options)
        {
            bool found = false;
            foreach (var c in components.OfType<MonoBehaviour>().ToArray())
                found |= Messages.Send(c, method, value);
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + method + " has no receiver!");
        }
        public void BroadcastMessage(string method) => BroadcastMessage(method, null, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string method, SendMessageOptions options) => BroadcastMessage(method, null, options);
        public void BroadcastMessage(string method, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool found = false;
            foreach (var go in Subtree().Where(g => g.activeInHierarchy).ToList())
                foreach (var c in go.components.OfType<MonoBehaviour>().ToArray())
                    found |= Messages.Send(c, method, value);
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + method + " has no receiver!");
        }

        // ---- destruction (end of frame, or now) ----
        internal void DestroyNow()
        {
            if (destroyed) return;
            var all = Subtree().ToList();
            foreach (var go in all)
                foreach (var c in go.components.ToArray()) c.Teardown();
            foreach (var go in all) { go.destroyed = true; sceneObjects.Remove(go); }
            tr.SetParentRaw(null);
        }
    }
}
