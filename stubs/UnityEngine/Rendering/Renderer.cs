// Stand-in for UnityEngine.Renderer: the base of renderers; keeps its material, property block,
// sorting layer and order; draws nothing.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material m_Material;
        private bool instanced;
        private readonly MaterialPropertyBlock block = new MaterialPropertyBlock();

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";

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
