// Stand-in for UnityEngine.UI.VertexHelper: the vertex and triangle lists a graphic's mesh is built
// in (kept in memory; nothing is uploaded).
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class VertexHelper : IDisposable
    {
        private readonly List<UIVertex> verts = new List<UIVertex>();
        private readonly List<int> indices = new List<int>();

        public void Clear() { verts.Clear(); indices.Clear(); }

        public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = verts[i]; }
        public void SetUIVertex(UIVertex vertex, int i) { verts[i] = vertex; }

        public void AddUIVertexQuad(UIVertex[] verts)
        {
            int start = this.verts.Count;
            this.verts.AddRange(verts);
            indices.AddRange(new[] { start, start + 1, start + 2, start + 2, start + 3, start });
        }

        // Every triangle's three vertices in turn.
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (var i in indices) stream.Add(verts[i]);
        }

        public void Dispose() { Clear(); }
    }
}
