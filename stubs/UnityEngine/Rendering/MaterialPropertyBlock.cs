// Stand-in for UnityEngine.MaterialPropertyBlock: per-renderer property values, kept and read back.
namespace UnityEngine
{
    public class MaterialPropertyBlock
    {
        internal readonly MaterialProperties properties = new MaterialProperties();

        public void SetTexture(string name, Texture value) { properties.Set(Shader.PropertyToID(name), value); }
        public void SetTexture(int nameID, Texture value) { properties.Set(nameID, value); }
        public Texture GetTexture(string name) { return properties.Get<Texture>(Shader.PropertyToID(name)); }
        public void SetFloat(string name, float value) { properties.Set(Shader.PropertyToID(name), value); }
        public float GetFloat(string name) { return properties.Get<float>(Shader.PropertyToID(name)); }
        public void Clear() { properties.Clear(); }
    }
}
