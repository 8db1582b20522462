// Stand-in for UnityEngine.LineRenderer: keeps its points and colours; draws nothing.
namespace UnityEngine
{
    public class LineRenderer : Renderer
    {
        private Vector3[] points = new Vector3[0];

        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;

        public void SetVertexCount(int count) { System.Array.Resize(ref points, count); }
        public void SetPositions(Vector3[] positions) { System.Array.Copy(positions, points, System.Math.Min(positions.Length, points.Length)); }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
    }
}
