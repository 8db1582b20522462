// Stand-in for UnityEngine.Rendering.SortingGroup: the namespace's one component, which src/ files
// import; nothing calls it, so it holds nothing.
namespace UnityEngine.Rendering
{
    public class SortingGroup : Behaviour
    {
    }
}
