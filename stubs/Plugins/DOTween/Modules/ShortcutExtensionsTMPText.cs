// Stand-in for DOTween Pro's TextMesh Pro shortcuts (DG.Tweening): the typewriter tween of
// TMP_Text.maxVisibleCharacters from its current count to endValue.
using TMPro;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    public static class ShortcutExtensionsTMPText
    {
        public static TweenerCore<int, int, NoOptions> DOMaxVisibleCharacters(this TMP_Text target, int endValue, float duration)
        {
            return DOTween.To(() => target.maxVisibleCharacters, x => target.maxVisibleCharacters = x, endValue, duration).SetTarget(target);
        }
    }
}
