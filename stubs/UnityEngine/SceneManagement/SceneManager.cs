// Stand-in for UnityEngine.SceneManagement: scenes hold nothing (they are not written); loading a
// scene by name happens at the start of the next frame: a single-mode load destroys every root object
// not marked DontDestroyOnLoad, then sceneLoaded fires; an additive load leaves the active scene as it
// is, and unloading a scene destroys its root objects. A new object goes into the active scene;
// MoveGameObjectToScene moves a root. The first scene is "Main" unless Host's start loads another.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal int handle;
        public string name { get; internal set; }
        public bool IsValid() => handle != 0;
        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
        public override bool Equals(object o) => o is Scene s && s.handle == handle;
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        internal static readonly List<Scene> loaded = new List<Scene> { new Scene { handle = 1, name = "Main" } };
        static readonly List<(string name, LoadSceneMode mode, AsyncOperation op, bool unload)> pending = new List<(string, LoadSceneMode, AsyncOperation, bool)>();
        static int lastHandle = 1;
        static Scene active = loaded[0];

        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;
        public static Scene GetSceneByName(string name) => loaded.FirstOrDefault(s => s.name == name);
        internal static Scene GetSceneByHandle(int handle) => loaded.FirstOrDefault(s => s.handle == handle);
        public static void MoveGameObjectToScene(GameObject go, Scene scene) => go.sceneHandle = scene.handle;

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => pending.Add((sceneName, mode, null, false));
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation { progressValue = 0.9f };
            pending.Add((sceneName, mode, op, false));
            return op;
        }
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            pending.Add((sceneName, LoadSceneMode.Additive, op, true));
            return op;
        }

        // Host: carries out the loads asked for before this frame (an async load waits while
        // allowSceneActivation is false, and so do the loads after it).
        internal static void RunPending()
        {
            while (pending.Count > 0)
            {
                var (name, mode, op, unload) = pending[0];
                if (op != null && !op.allowSceneActivation) return;
                pending.RemoveAt(0);
                if (unload)
                {
                    var s = GetSceneByName(name);
                    if (s.IsValid()) loaded.Remove(s);
                    foreach (var go in GameObject.sceneObjects.Where(g => g.transform.parent == null && !g.dontDestroy && g.sceneHandle == s.handle).ToList()) go.DestroyNow();
                }
                else
                {
                    var scene = new Scene { handle = ++lastHandle, name = name };
                    if (mode == LoadSceneMode.Single)
                    {
                        foreach (var go in GameObject.sceneObjects.Where(g => g.transform.parent == null && !g.dontDestroy).ToList()) go.DestroyNow();
                        loaded.Clear();
                        loaded.Add(scene);
                        active = scene;
                    }
                    else loaded.Add(scene);
                    sceneLoaded?.Invoke(scene, mode);
                }
                op?.Finish();
            }
        }

        internal static void Clear()
        {
            pending.Clear();
            loaded.Clear();
            loaded.Add(active = new Scene { handle = lastHandle = 1, name = "Main" });
        }
    }
}
