// Stand-in for DOTween's TweenerCore<T1, T2, TPlugOptions> (DG.Tweening.Core): the type the To methods
// and the DO shortcuts return; all its work is done by Tweener.
namespace DG.Tweening.Core
{
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
    }
}
