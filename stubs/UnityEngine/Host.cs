// The frame driver that stands in for the Unity player's loop (not an engine type). The start and
// the tests call RunFrames; input is fed through SetMouse/SetMouseButton/Touch/ReleaseTouch/SetKey/
// SetAxis/SetButton and takes effect at the next frame.
// Order of one frame: Time advances; input; pending scene loads; Start (not for what is to be
// destroyed); FixedUpdate; Update;
// Invoke; coroutines (null, WaitForSeconds, WaitUntil/While, nested ones, AsyncOperation);
// LateUpdate; WaitForEndOfFrame; objects destroyed during the frame go.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Host
    {
        internal sealed class Invocation { public MonoBehaviour Owner; public string Method; public float At, Repeat; }

        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<(float at, Action action)> timed = new List<(float, Action)>();
        static readonly List<Object> toDestroy = new List<Object>();
        static string assetsPath, persistentPath;

        /// <summary>Seconds of game time per frame (Time.deltaTime at timeScale 1).</summary>
        public static float FrameStep { get; set; } = 1f / 60f;
        public static bool QuitRequested { get; internal set; }
        /// <summary>Application.platform; LinuxPlayer unless set.</summary>
        public static RuntimePlatform Platform { get; set; } = RuntimePlatform.LinuxPlayer;
        /// <summary>Application.version.</summary>
        public static string Version { get; set; } = "1.0";
        /// <summary>URLs passed to Application.OpenURL, in order.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();

        /// <summary>Folder that holds Resources/, AssetBundles/ and StreamingAssets/: the repository's src folder unless set.</summary>
        public static string AssetsPath
        {
            get
            {
                if (assetsPath != null) return assetsPath;
                for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
                    if (File.Exists(Path.Combine(d.FullName, "Assembly-CSharp.csproj")) && Directory.Exists(Path.Combine(d.FullName, "src")))
                        return assetsPath = Path.Combine(d.FullName, "src");
                return assetsPath = Path.Combine(AppContext.BaseDirectory, "src");
            }
            set => assetsPath = value;
        }
        /// <summary>Application.persistentDataPath: a folder of the program's (created when asked for).</summary>
        public static string PersistentPath
        {
            get { Directory.CreateDirectory(persistentPath ??= Path.Combine(AppContext.BaseDirectory, "persistent")); return persistentPath; }
            set => persistentPath = value;
        }

        // ---- input feeding ----
        public static void SetMouse(Vector2 position) => Input.fedMouse = new Vector3(position.x, position.y, 0);
        public static void SetMouseButton(int button, bool down) { if (down) Input.fedButtons.Add(button); else Input.fedButtons.Remove(button); }
        public static void SetKey(KeyCode key, bool down) { if (down) Input.fedKeys.Add(key); else Input.fedKeys.Remove(key); }
        public static void SetAxis(string axis, float value) => Input.fedAxes[axis] = value;
        public static void SetButton(string button, bool down) { if (down) Input.fedNamedButtons.Add(button); else Input.fedNamedButtons.Remove(button); }
        /// <summary>Puts finger fingerId down at (or moves it to) position; its phase (Began, Moved, Stationary) follows from the previous frame.</summary>
        public static void Touch(int fingerId, Vector2 position) => Input.fedTouches[fingerId] = position;
        /// <summary>Lifts a finger: it shows as Ended for one frame.</summary>
        public static void ReleaseTouch(int fingerId) => Input.fedTouches.Remove(fingerId);
        /// <summary>The app goes to the background (true) or comes back (false): every behaviour gets OnApplicationPause, as Unity sends it.</summary>
        public static void Pause(bool paused) { foreach (var b in behaviours.ToArray()) if (!b.destroyed) Messages.Call(b, "OnApplicationPause", paused); }

        /// <summary>Runs up to count frames, fewer if Application.Quit is called; returns the frames run.</summary>
        public static int RunFrames(int count)
        {
            int run = 0;
            while (run < count && !QuitRequested)
            {
                Frame();
                run++;
            }
            return run;
        }

        static void Frame()
        {
            Time.Advance(FrameStep);
            Input.NextFrame();
            SceneManagement.SceneManager.RunPending();
            var list = behaviours.ToArray();
            foreach (var b in list)
                // One destroyed before its first frame (a second singleton in its Awake) never starts.
                if (!b.started && b.onEnabled && !b.destroyed && !toDestroy.Contains(b) && !toDestroy.Contains(b.go))
                {
                    b.started = true;
                    if (Messages.Call(b, "Start") is IEnumerator e && b.go.activeInHierarchy) b.StartCoroutine(e);
                }
            Each("FixedUpdate");
            Each("Update");
            foreach (var i in invokes.Where(i => i.At <= Time.time).ToList())
            {
                if (i.Repeat >= 0) i.At += Math.Max(i.Repeat, 1e-4f); else invokes.Remove(i);
                if (!i.Owner.destroyed) Messages.Call(i.Owner, i.Method);
            }
            foreach (var t in timed.Where(t => t.at <= Time.time).ToList()) { timed.Remove(t); t.action(); }
            Resume(false);
            Each("LateUpdate");
            Resume(true);
            foreach (var o in toDestroy.ToArray()) DestroyQueued(o);
            toDestroy.Clear();
        }

        static void Each(string message)
        {
            foreach (var b in behaviours.ToArray())
                if (b.started && b.onEnabled && !b.destroyed) Messages.Call(b, message);
        }

        static void Resume(bool endOfFrame)
        {
            foreach (var co in coroutines.ToArray())
                if (!co.Done && (co.Wait is WaitForEndOfFrame) == endOfFrame && Ready(co)) Step(co);
        }

        static bool Ready(Coroutine co)
        {
            if (co.Wait is WaitForEndOfFrame) return true;
            if (Time.frameCount <= co.YieldFrame) return false;
            switch (co.Wait)
            {
                case WaitForSeconds _: return Time.time >= co.ResumeAt;
                case CustomYieldInstruction c: return !c.keepWaiting;
                case Coroutine c: return c.Done;
                case AsyncOperation a: return a.isDone;
                case IEnumerator e: return !e.MoveNext();
                default: return true;
            }
        }

        // Runs a coroutine to its next yield.
        internal static void Step(Coroutine co)
        {
            try
            {
                if (co.Owner.destroyed || !co.Routine.MoveNext()) { co.Stop(); return; }
            }
            catch (Exception e) { co.Stop(); Debug.LogException(e); return; }
            var wait = co.Routine.Current;
            co.YieldFrame = Time.frameCount;
            if (wait is IEnumerator nested && !(wait is CustomYieldInstruction)) wait = co.Owner.StartCoroutine(nested);
            if (wait is WaitForSeconds w) co.ResumeAt = Time.time + w.seconds;
            co.Wait = wait;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var co in coroutines.Where(c => c.Owner == owner && (which == null || which(c))).ToList()) co.Stop();
        }

        internal static void After(float seconds, Action action) => timed.Add((Time.time + seconds, action));
        internal static void QueueDestroy(Object o) { if (!toDestroy.Contains(o)) toDestroy.Add(o); }
        static void DestroyQueued(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go) go.DestroyNow();
            else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted.");
            else if (o is Component c) c.DestroyNow();
            else Object.DestroyImmediate(o);
        }

        internal static void Quit()
        {
            if (QuitRequested) return;
            QuitRequested = true;
            foreach (var b in behaviours.ToArray()) if (!b.destroyed) Messages.Call(b, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        /// <summary>Destroys every object and clears Time, PlayerPrefs in memory (the file stays), Input, the log filter and the quit flag.</summary>
        public static void Reset()
        {
            foreach (var go in GameObject.sceneObjects.Where(g => g.transform.parent == null).ToList()) go.DestroyNow();
            GameObject.sceneObjects.Clear();
            foreach (var so in ScriptableObject.live.ToList()) Object.DestroyImmediate(so);
            ScriptableObject.live.Clear();
            behaviours.Clear(); coroutines.Clear(); invokes.Clear(); timed.Clear(); toDestroy.Clear(); OpenedUrls.Clear();
            AssetFiles.cache.Clear();
            AssetBundle.Clear();
            Time.Clear();
            Input.Clear();
            Debug.unityLogger.logEnabled = true;
            Debug.unityLogger.filterLogType = LogType.Log;
            PlayerPrefs.Forget();
            SceneManagement.SceneManager.Clear();
            QuitRequested = false;
        }
    }
}
