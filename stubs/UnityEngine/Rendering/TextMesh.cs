// Stand-in for UnityEngine.TextMesh: keeps its text; draws nothing.
namespace UnityEngine
{
    public class TextMesh : Component
    {
        public string text { get; set; }
    }
}
