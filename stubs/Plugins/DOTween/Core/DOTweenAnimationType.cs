// Stand-in for DOTween Pro's DOTweenAnimationType (DG.Tweening.Core): the kinds of DOTweenAnimation, in
// DOTween Pro's order so that serialized values keep their meaning.
namespace DG.Tweening.Core
{
    public enum DOTweenAnimationType
    {
        None, Move, LocalMove, Rotate, LocalRotate, Scale, Color, Fade, Text, PunchPosition, PunchRotation, PunchScale,
        ShakePosition, ShakeRotation, ShakeScale, CameraAspect, CameraBackgroundColor, CameraFieldOfView,
        CameraOrthoSize, CameraPixelRect, CameraRect, UIWidthHeight
    }
}
