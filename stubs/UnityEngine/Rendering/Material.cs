// Stand-in for UnityEngine.Material: a shader and the property values set on it (kept and read
// back); renders nothing.
namespace UnityEngine
{
    public class Material : Object
    {
        internal readonly MaterialProperties properties = new MaterialProperties();

        public Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; name = source.name; properties.CopyFrom(source.properties); }

        public Shader shader { get; set; }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public void SetFloat(string name, float value) { properties.Set(name, value); }
        public float GetFloat(string name) { return properties.Get<float>(name); }
        public void SetTexture(string name, Texture value) { properties.Set(name, value); }
        public Texture GetTexture(string name) { return properties.Get<Texture>(name); }
    }
}
