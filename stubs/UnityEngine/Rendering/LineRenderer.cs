// Stand-in for UnityEngine.LineRenderer: keeps its points and colours; draws nothing.
namespace UnityEngine
{
    public class LineRenderer : Renderer
    {
        private Vector3[] points = new Vector3[0];

        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;

        public int positionCount { get { return points.Length; } set { System.Array.Resize(ref points, value); } }
        public void SetVertexCount(int count) { positionCount = count; }
        public void SetPosition(int index, Vector3 position) { points[index] = position; }
        public Vector3 GetPosition(int index) { return points[index]; }
        public void SetPositions(Vector3[] positions) { System.Array.Copy(positions, points, System.Math.Min(positions.Length, points.Length)); }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
    }
}
