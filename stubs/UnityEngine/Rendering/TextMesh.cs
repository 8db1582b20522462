// Stand-in for UnityEngine.TextMesh: keeps its text; draws nothing.
namespace UnityEngine
{
    public class TextMesh : Component
    {
        [SerializeField] private string m_Text;
        public string text { get { return m_Text; } set { m_Text = value; } }
    }
}
