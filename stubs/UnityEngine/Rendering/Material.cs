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
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public bool HasProperty(string name) { return properties.Has(Shader.PropertyToID(name)); }
        public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
        public void SetFloat(int nameID, float value) { properties.Set(nameID, value); }
        public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }
        public float GetFloat(int nameID) { return properties.Get<float>(nameID); }
        public void SetInt(string name, int value) { SetInt(Shader.PropertyToID(name), value); }
        public void SetInt(int nameID, int value) { properties.Set(nameID, (float)value); }
        public int GetInt(string name) { return (int)GetFloat(name); }
        public void SetColor(string name, Color value) { properties.Set(Shader.PropertyToID(name), value); }
        public Color GetColor(string name) { return properties.Get<Color>(Shader.PropertyToID(name)); }
        public void SetTexture(string name, Texture value) { SetTexture(Shader.PropertyToID(name), value); }
        public void SetTexture(int nameID, Texture value) { properties.Set(nameID, value); }
        public Texture GetTexture(string name) { return properties.Get<Texture>(Shader.PropertyToID(name)); }
    }
}
