// Stand-in for UnityEngine.UI.LayoutRebuilder: marking a rectangle for rebuild runs, at once, the
// layout groups under it (parents first, as sizes flow down).
namespace UnityEngine.UI
{
    public class LayoutRebuilder
    {
        public static void MarkLayoutForRebuild(RectTransform rect)
        {
            if (rect == null) return;
            var groups = rect.GetComponentsInChildren<LayoutGroup>();
            foreach (var g in groups)
                if (g.isActiveAndEnabled) g.Rebuild();
        }
    }
}
