// Stand-in for UnityEngine.UI.InputField: its text, kept; a change invokes onValueChanged. Nothing
// is typed: the start or a test sets text.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] private string m_Text = "";
        public OnChangeEvent onValueChanged = new OnChangeEvent();

        public string text
        {
            get { return m_Text; }
            set { var v = value ?? ""; if (v == m_Text) return; m_Text = v; onValueChanged.Invoke(v); }
        }
    }
}
