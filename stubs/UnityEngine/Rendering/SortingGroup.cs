// Stand-in for UnityEngine.Rendering.SortingGroup: the sorting of a group of renderers, kept. (src/
// files import UnityEngine.Rendering.)
namespace UnityEngine.Rendering
{
    public class SortingGroup : Behaviour
    {
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
    }
}
