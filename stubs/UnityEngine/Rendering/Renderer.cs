// Stand-in for UnityEngine.Renderer: the base of renderers; keeps its material, property block,
// sorting layer and order; draws nothing.
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private int m_SortingOrder;
        [SerializeField] private string m_SortingLayerName = "Default";
        [SerializeField] private Material m_Material;
        private bool instanced;
        private readonly MaterialPropertyBlock block = new MaterialPropertyBlock();

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
        public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value; } }

        public Material sharedMaterial { get { return m_Material; } set { m_Material = value; instanced = false; } }

        // As in Unity, the first read gives the renderer its own copy of the shared material.
        public Material material
        {
            get { if (!instanced && m_Material != null) { m_Material = new Material(m_Material); instanced = true; } return m_Material; }
            set { m_Material = value; instanced = true; }
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties) { block.properties.Clear(); if (properties != null) block.properties.CopyFrom(properties.properties); }
        public void GetPropertyBlock(MaterialPropertyBlock dest) { dest.properties.Clear(); dest.properties.CopyFrom(block.properties); }
    }
}
