// Stand-in for UnityEngine.UI.ToggleGroup: at most one of its toggles on; SetAllTogglesOff turns
// them all off (each invoking its onValueChanged).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] private bool m_AllowSwitchOff;
        private readonly List<Toggle> toggles = new List<Toggle>();

        public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }

        internal void Register(Toggle toggle) { if (!toggles.Contains(toggle)) toggles.Add(toggle); }
        internal void Unregister(Toggle toggle) { toggles.Remove(toggle); }
        internal bool IsOnlyOn(Toggle toggle) { foreach (var t in toggles) if (t != toggle && t.isOn) return false; return true; }

        internal void NotifyToggleOn(Toggle toggle)
        {
            // Unity's NotifyToggleOn throws when the toggle is not in the group; this stub does
            // not check.
            foreach (var t in toggles.ToArray()) if (t != toggle) t.Set(false, true);
        }

        public void SetAllTogglesOff()
        {
            bool old = m_AllowSwitchOff;
            m_AllowSwitchOff = true;
            foreach (var t in toggles.ToArray()) t.Set(false, true);
            m_AllowSwitchOff = old;
        }
    }
}
