// Stand-in for TextMesh Pro's TMP_Dropdown (TMPro): the index of the chosen option, kept; no list is shown.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Dropdown : Selectable
    {
        [SerializeField] private int m_Value;

        public int value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }
    }
}
