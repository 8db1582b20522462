using UnityEngine;

namespace Match3Engine
{
    /// <summary>
    /// Input of the field: each press of the pointer is a tap at its world point (through the field
    /// camera), which the slot under it gets (SlotForChip.OnClick); LockInput/UnlockInput nest (each lock needs its unlock), and while locked
    /// no move starts. LockSwap/UnlockSwap hold chips in place while transporters move them.
    /// </summary>
    public class ControlAssistant : MonoBehaviour
    {
        public static ControlAssistant main;

        private static int _inputLocks;
        private static int _swapLocks;

        /// <summary>
        /// True while input is locked (read by the UI to keep windows from opening mid-move).
        /// </summary>
        public bool _locked { get { return _inputLocks > 0; } }

        public static bool IsInputLocked { get { return _inputLocks > 0; } }
        public static bool IsSwapLocked { get { return _swapLocks > 0; } }

        private void Awake()
        {
            main = this;
            _inputLocks = 0;
            _swapLocks = 0;
        }

        private void OnDestroy()
        {
            if (main == this)
                main = null;
        }

        private void Update()
        {
            if (Input.GetMouseButtonDown(0))
                Tap(FieldCamera.ScreenToWorldPoint(Input.mousePosition));
        }

        public static void LockInput() { _inputLocks++; }
        /// <summary>
        /// Takes back one lock; force takes back every lock at once.
        /// </summary>
        public static void UnlockInput(bool force = false) { _inputLocks = force ? 0 : Mathf.Max(0, _inputLocks - 1); }
        public static void LockSwap() { _swapLocks++; }
        public static void UnlockSwap() { _swapLocks = Mathf.Max(0, _swapLocks - 1); }

        /// <summary>
        /// A tap on the field at a world point: the slot under it gets the click, unless its
        /// collider is off (a tutorial step leaves on only the slots it asks for).
        /// </summary>
        public static bool Tap(Vector2 worldPoint)
        {
            if (IsInputLocked || FieldAssistant.main == null)
                return false;
            foreach (var s in FieldAssistant.main.allSlotsForChip)
            {
                var hit = s ? s.GetComponent<Collider2D>() : null;
                if (hit && hit.enabled && Vector2.Distance(s.transform.position, worldPoint) < 0.4f)
                {
                    s.OnClick();
                    return true;
                }
            }
            return false;
        }
    }
}
