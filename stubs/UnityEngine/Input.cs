// Stand-in for UnityEngine.Input, Touch, TouchPhase and KeyCode: state fed by Host (SetMouse,
// SetMouseButton, Touch/ReleaseTouch, SetKey, SetAxis, SetButton), taken at the start of each frame;
// "...Down"/"...Up" compare with the previous frame. Touch 0 also moves the mouse and holds button 0.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public enum KeyCode { None = 0, Tab = 9, Escape = 27, A = 97, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static Vector3 fedMouse;
        internal static readonly HashSet<int> fedButtons = new HashSet<int>();
        internal static readonly HashSet<KeyCode> fedKeys = new HashSet<KeyCode>();
        internal static readonly HashSet<string> fedNamedButtons = new HashSet<string>();
        internal static readonly Dictionary<string, float> fedAxes = new Dictionary<string, float>();
        internal static readonly SortedDictionary<int, Vector2> fedTouches = new SortedDictionary<int, Vector2>();

        static HashSet<int> buttons = new HashSet<int>(), lastButtons = new HashSet<int>();
        static HashSet<KeyCode> keys = new HashSet<KeyCode>(), lastKeys = new HashSet<KeyCode>();
        static HashSet<string> named = new HashSet<string>(), lastNamed = new HashSet<string>();
        static Touch[] touches = new Touch[0];
        static Dictionary<int, Vector2> lastTouches = new Dictionary<int, Vector2>();

        internal static void NextFrame()
        {
            lastButtons = buttons; buttons = new HashSet<int>(fedButtons);
            lastKeys = keys; keys = new HashSet<KeyCode>(fedKeys);
            lastNamed = named; named = new HashSet<string>(fedNamedButtons);
            var list = new List<Touch>();
            foreach (var p in fedTouches)
            {
                bool had = lastTouches.TryGetValue(p.Key, out var before);
                var delta = had ? new Vector2(p.Value.x - before.x, p.Value.y - before.y) : new Vector2(0, 0);
                var phase = !had ? TouchPhase.Began : delta.x != 0 || delta.y != 0 ? TouchPhase.Moved : TouchPhase.Stationary;
                list.Add(new Touch { fingerId = p.Key, position = p.Value, deltaPosition = delta, deltaTime = Time.unscaledDeltaTime, phase = phase });
            }
            foreach (var p in lastTouches)
                if (!fedTouches.ContainsKey(p.Key)) list.Add(new Touch { fingerId = p.Key, position = p.Value, phase = TouchPhase.Ended });
            touches = list.ToArray();
            lastTouches = new Dictionary<int, Vector2>(fedTouches);
            if (touches.Length > 0)
            {
                var t = touches[0];
                mousePosition = new Vector3(t.position.x, t.position.y, 0);
                if (t.phase != TouchPhase.Ended) buttons.Add(0);
            }
            else mousePosition = fedMouse;
        }
        internal static void Clear()
        {
            fedMouse = default; fedButtons.Clear(); fedKeys.Clear(); fedNamedButtons.Clear(); fedAxes.Clear(); fedTouches.Clear();
            buttons.Clear(); lastButtons.Clear(); keys.Clear(); lastKeys.Clear(); named.Clear(); lastNamed.Clear();
            touches = new Touch[0]; lastTouches.Clear(); mousePosition = default;
        }

        public static Vector3 mousePosition { get; private set; }
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
        public static bool GetMouseButton(int button) => buttons.Contains(button);
        public static bool GetMouseButtonDown(int button) => buttons.Contains(button) && !lastButtons.Contains(button);
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key) && !lastKeys.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !keys.Contains(key) && lastKeys.Contains(key);
        /// <summary>
        /// An unknown button name just reads as not pressed here. Unity throws ArgumentException
        /// for a button that is not set up in the Input Manager.
        /// </summary>
        public static bool GetButtonDown(string buttonName) => named.Contains(buttonName) && !lastNamed.Contains(buttonName);
        /// <summary>
        /// An axis that was never fed gives 0 here, whatever its name. Unity throws
        /// ArgumentException for an axis name that is not set up in the Input Manager.
        /// </summary>
        public static float GetAxis(string axisName) => fedAxes.TryGetValue(axisName, out var v) ? v : 0f;
    }
}
