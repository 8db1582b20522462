// Stand-in for UnityEngine.Material: a shader and the property values set on it (kept and read
// back); renders nothing.
namespace UnityEngine
{
    public class Material : Object
    {
        internal readonly MaterialProperties properties = new MaterialProperties();

        [SerializeField] private Shader m_Shader;

        public Material() { }
        public Material(Shader shader) { m_Shader = shader; }
        public Material(Material source) { m_Shader = source.m_Shader; name = source.name; properties.CopyFrom(source.properties); }

        public Shader shader { get { return m_Shader; } set { m_Shader = value; } }
        /// <summary>
        /// Always "_MainTex"; Unity prefers a shader property marked [MainTexture].
        /// </summary>
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public void SetFloat(string name, float value) { properties.Set(name, value); }
        public float GetFloat(string name) { return properties.Get<float>(name); }
        public void SetTexture(string name, Texture value) { properties.Set(name, value); }
        public Texture GetTexture(string name) { return properties.Get<Texture>(name); }
    }
}
