// Stand-in for UnityEngine.MaterialPropertyBlock: per-renderer property values, kept and read back.
namespace UnityEngine
{
    public class MaterialPropertyBlock
    {
        internal readonly MaterialProperties properties = new MaterialProperties();

        public void SetTexture(string name, Texture value) { properties.Set(name, value); }
        public Texture GetTexture(string name) { return properties.Get<Texture>(name); }
    }
}
