// Stand-in for UnityEngine.UI.Toggle: isOn is kept; a change (set, or a pointer click on an active,
// interactable toggle) invokes onValueChanged, and turning it on turns the others of its group off.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] private bool m_IsOn;
        [SerializeField] private ToggleGroup m_Group;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public ToggleGroup group
        {
            get { return m_Group; }
            set { if (m_Group != null) m_Group.Unregister(this); m_Group = value; if (value != null) { value.Register(this); if (m_IsOn) value.NotifyToggleOn(this); } }
        }

        public bool isOn { get { return m_IsOn; } set { Set(value, true); } }

        internal void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value) return;
            // A group that does not allow every toggle off keeps its one toggle on.
            if (!value && m_Group != null && !m_Group.allowSwitchOff && m_Group.IsOnlyOn(this) && IsActive()) return;
            m_IsOn = value;
            if (value && m_Group != null) m_Group.NotifyToggleOn(this);
            if (sendCallback) onValueChanged.Invoke(value);
        }

        protected override void OnEnable() { base.OnEnable(); if (m_Group != null) m_Group.Register(this); }
        protected override void OnDisable() { if (m_Group != null) m_Group.Unregister(this); base.OnDisable(); }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }
    }
}
