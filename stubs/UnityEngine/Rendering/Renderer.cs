// Stand-in for UnityEngine.Renderer: the base of renderers; keeps materials, property block,
// sorting layer and order; draws nothing.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] m_Materials = new Material[0];
        private readonly MaterialPropertyBlock block = new MaterialPropertyBlock();

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }

        public Material sharedMaterial { get { return m_Materials.Length > 0 ? m_Materials[0] : null; } set { sharedMaterials = new[] { value }; } }
        public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; } }

        // As in Unity, the first read gives the renderer its own copies of the shared materials.
        private bool instanced;
        public Material material { get { return materials.Length > 0 ? m_Materials[0] : null; } set { sharedMaterial = value; instanced = true; } }
        public Material[] materials
        {
            get
            {
                if (!instanced) { for (int i = 0; i < m_Materials.Length; i++) if (m_Materials[i] != null) m_Materials[i] = new Material(m_Materials[i]); instanced = true; }
                return (Material[])m_Materials.Clone();
            }
            set { sharedMaterials = value; instanced = true; }
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties) { block.Clear(); if (properties != null) block.properties.CopyFrom(properties.properties); }
        public void GetPropertyBlock(MaterialPropertyBlock dest) { dest.Clear(); dest.properties.CopyFrom(block.properties); }
    }
}
