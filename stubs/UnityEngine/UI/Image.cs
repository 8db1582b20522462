// Stand-in for UnityEngine.UI.Image: a sprite graphic. Keeps sprite, type, fill and aspect settings;
// SetNativeSize sizes the rectangle from the sprite; its mesh (built on Rebuild) is a quad, or the
// nine quads of a sliced sprite.
using UnityEngine.Sprites;

namespace UnityEngine.UI
{
    public class Image : MaskableGraphic, ICanvasRaycastFilter
    {
        public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }

        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Type m_Type = Type.Simple;
        [SerializeField] private float m_FillAmount = 1f;
        [SerializeField] private bool m_FillCenter = true;
        [SerializeField] private bool m_PreserveAspect;

        public Sprite sprite { get { return m_Sprite; } set { if (m_Sprite == value) return; m_Sprite = value; SetAllDirty(); } }
        public Type type { get { return m_Type; } set { m_Type = value; SetVerticesDirty(); } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); SetVerticesDirty(); } }
        public bool fillCenter { get { return m_FillCenter; } set { m_FillCenter = value; SetVerticesDirty(); } }
        public bool preserveAspect { get { return m_PreserveAspect; } set { m_PreserveAspect = value; SetVerticesDirty(); } }
        public float pixelsPerUnit { get { var s = sprite; return s != null ? s.pixelsPerUnit / 100f : 1f; } }

        public override Texture mainTexture { get { return sprite != null ? sprite.texture : null; } }

        // The rectangle takes the sprite's size in pixels (at the canvas' 100 pixels per unit).
        public void SetNativeSize()
        {
            if (sprite == null || rectTransform == null) return;
            var size = sprite.rect.size / pixelsPerUnit;
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = size;
            SetAllDirty();
        }

        // Every point of the rectangle hits (no alpha test).
        public virtual bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera) { return true; }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            if (sprite == null) { base.OnPopulateMesh(vh); return; }
            vh.Clear();
            var r = rectTransform != null ? rectTransform.rect : new Rect(0, 0, 0, 0);
            var outer = DataUtility.GetOuterUV(sprite);
            var border = sprite.border;
            if (type != Type.Sliced || (border.x == 0 && border.y == 0 && border.z == 0 && border.w == 0))
            {
                vh.AddUIVertexQuad(Quad(r.min, r.max, new Vector2(outer.x, outer.y), new Vector2(outer.z, outer.w), color));
                return;
            }
            // Sliced: a 3x3 grid of quads whose corner cells keep the sprite's borders.
            var sr = sprite.rect;
            float ppu = pixelsPerUnit;
            float[] xs = { r.xMin, r.xMin + border.x / ppu, r.xMax - border.z / ppu, r.xMax };
            float[] ys = { r.yMin, r.yMin + border.y / ppu, r.yMax - border.w / ppu, r.yMax };
            float du = outer.z - outer.x, dv = outer.w - outer.y;
            float[] us = { outer.x, outer.x + border.x / sr.width * du, outer.z - border.z / sr.width * du, outer.z };
            float[] vs = { outer.y, outer.y + border.y / sr.height * dv, outer.w - border.w / sr.height * dv, outer.w };
            for (int x = 0; x < 3; x++)
                for (int y = 0; y < 3; y++)
                {
                    if (!fillCenter && x == 1 && y == 1) continue;
                    vh.AddUIVertexQuad(Quad(new Vector2(xs[x], ys[y]), new Vector2(xs[x + 1], ys[y + 1]), new Vector2(us[x], vs[y]), new Vector2(us[x + 1], vs[y + 1]), color));
                }
        }
    }
}
