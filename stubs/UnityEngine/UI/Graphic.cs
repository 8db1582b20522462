// Stand-in for UnityEngine.UI.Graphic: the base of UI graphics. Keeps colour, material and raycast
// target; SetVerticesDirty calls the registered dirty-vertices callbacks; the mesh is built
// (OnPopulateMesh, then the object's mesh effects) only when Rebuild is called, and is kept in
// the graphic; nothing is drawn.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        private static Material s_DefaultUI;

        [SerializeField] protected Material m_Material;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;
        private bool verticesDirty = true;

        public virtual Color color { get { return m_Color; } set { m_Color = value; SetVerticesDirty(); } }
        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        // Unset, it is the shared default UI material.
        public virtual Material material
        {
            get { return m_Material != null ? m_Material : s_DefaultUI ?? (s_DefaultUI = new Material(Shader.Find("UI/Default"))); }
            set { m_Material = value; }
        }
        public virtual Texture mainTexture { get { return null; } }

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        // The mesh built by the last Rebuild.
        internal VertexHelper mesh { get; } = new VertexHelper();

        public virtual void SetAllDirty() { SetVerticesDirty(); }
        // Nothing caches a material, so a material change needs no rebuild.
        public virtual void SetMaterialDirty() { }
        public virtual void SetVerticesDirty() { verticesDirty = true; if (onDirtyVertices != null) onDirtyVertices(); }

        private UnityAction onDirtyVertices;
        public void RegisterDirtyVerticesCallback(UnityAction action) { onDirtyVertices += action; }
        public void UnregisterDirtyVerticesCallback(UnityAction action) { onDirtyVertices -= action; }

        protected override void OnEnable() { base.OnEnable(); SetAllDirty(); }

        public virtual void Rebuild(CanvasUpdate update)
        {
            if (update != CanvasUpdate.PreRender) return;
            if (verticesDirty)
            {
                OnPopulateMesh(mesh);
                foreach (var effect in GetComponents<BaseMeshEffect>())
                    if (effect.enabled) effect.ModifyMesh(mesh);
            }
            verticesDirty = false;
        }

        // A quad over the rectangle in the graphic's colour.
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            var r = rectTransform != null ? rectTransform.rect : new Rect(0, 0, 0, 0);
            vh.Clear();
            vh.AddUIVertexQuad(Quad(new Vector2(r.xMin, r.yMin), new Vector2(r.xMax, r.yMax), Vector2.zero, Vector2.one, color));
        }

        internal static UIVertex[] Quad(Vector2 min, Vector2 max, Vector2 uvMin, Vector2 uvMax, Color32 color)
        {
            var q = new UIVertex[4];
            q[0] = Vert(min.x, min.y, uvMin.x, uvMin.y, color);
            q[1] = Vert(min.x, max.y, uvMin.x, uvMax.y, color);
            q[2] = Vert(max.x, max.y, uvMax.x, uvMax.y, color);
            q[3] = Vert(max.x, min.y, uvMax.x, uvMin.y, color);
            return q;
        }

        private static UIVertex Vert(float x, float y, float u, float v, Color32 color)
        {
            var vert = UIVertex.simpleVert;
            vert.position = new Vector3(x, y, 0);
            vert.uv0 = new Vector2(u, v);
            vert.color = color;
            return vert;
        }
    }
}
