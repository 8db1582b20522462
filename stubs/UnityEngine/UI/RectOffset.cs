// Stand-in for UnityEngine.RectOffset: the padding of a layout (left, right, top, bottom).
namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's RectOffset, it has no constructor that takes the four sides.
    /// </summary>
    [System.Serializable]
    public class RectOffset
    {
        [SerializeField] private int m_Left, m_Right, m_Top, m_Bottom;
        public int left { get { return m_Left; } set { m_Left = value; } }
        public int right { get { return m_Right; } set { m_Right = value; } }
        public int top { get { return m_Top; } set { m_Top = value; } }
        public int bottom { get { return m_Bottom; } set { m_Bottom = value; } }
        public int horizontal { get { return m_Left + m_Right; } }
        public int vertical { get { return m_Top + m_Bottom; } }
    }
}
