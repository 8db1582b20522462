// Stand-in for UnityEngine.LineRenderer: keeps its points and colours; draws nothing.
namespace UnityEngine
{
    public class LineRenderer : Renderer
    {
        [SerializeField] private Vector3[] m_Positions = new Vector3[0];
        [SerializeField] private Color m_StartColor = Color.white;
        [SerializeField] private Color m_EndColor = Color.white;

        public Color startColor { get { return m_StartColor; } set { m_StartColor = value; } }
        public Color endColor { get { return m_EndColor; } set { m_EndColor = value; } }

        public void SetVertexCount(int count) { System.Array.Resize(ref m_Positions, count); }
        public void SetPositions(Vector3[] positions) { System.Array.Copy(positions, m_Positions, System.Math.Min(positions.Length, m_Positions.Length)); }
        public void SetColors(Color start, Color end) { m_StartColor = start; m_EndColor = end; }
    }
}
