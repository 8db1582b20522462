// Stand-in for DOTween's ShortcutExtensions (DG.Tweening): the DO shortcuts on engine objects that the
// game calls (Transform move/scale/rotate/path and their blendable forms, Camera orthographic size) and
// DOKill/DOComplete by target. Each tween has the object as target.
using System;
using UnityEngine;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// The snapping argument is ignored in this stub, as in DOLocalMove and the two blendable
        /// moves. In DOTween, true rounds the tweened values to whole numbers.
        /// </summary>
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Tw.V3(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Tw.V3(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Tw.V3(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleX(this Transform target, float endValue, float duration)
        {
            return Tw.V3(target, () => target.localScale, v => target.localScale = new Vector3(v.x, target.localScale.y, target.localScale.z),
                new Vector3(endValue, 0, 0), duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleY(this Transform target, float endValue, float duration)
        {
            return Tw.V3(target, () => target.localScale, v => target.localScale = new Vector3(target.localScale.x, v.y, target.localScale.z),
                new Vector3(0, endValue, 0), duration);
        }

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration, mode);
        }

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration, mode);
        }

        // Euler angles; Fast turns each axis the short way round (as the quaternion would), the other modes
        // go the whole way given.
        private static TweenerCore<Quaternion, Vector3, QuaternionOptions> Rotate(Transform target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration, RotateMode mode)
        {
            var t = DOTween.Lerp<Quaternion, Vector3, QuaternionOptions, Vector3>(get, set, end, duration, (a, b, k) =>
            {
                if (mode == RotateMode.Fast) b = new Vector3(a.x + Short(b.x - a.x), a.y + Short(b.y - a.y), a.z + Short(b.z - a.z));
                return Tw.Lerp(a, b, k);
            }, (a, b) => a + b);
            // Both axis-add modes become the same relative tween on the Euler angles here. DOTween
            // turns about world axes for WorldAxisAdd and about local axes for LocalAxisAdd.
            if (mode == RotateMode.WorldAxisAdd || mode == RotateMode.LocalAxisAdd) t.isRelative = true;
            return t.SetTarget(target);
        }

        private static float Short(float angle)
        {
            angle %= 360f;
            if (angle > 180f) angle -= 360f;
            else if (angle < -180f) angle += 360f;
            return angle;
        }

        /// <summary>
        /// pathMode and gizmoColor are ignored in this stub, as in DOLocalPath. In DOTween,
        /// gizmoColor colours the path drawn in the editor, and pathMode affects how the target is
        /// oriented along the path.
        /// </summary>
        public static TweenerCore<Vector3, Path, PathOptions> DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            return PathTween(target, () => target.position, v => target.position = v, path, duration, pathType, resolution);
        }

        public static TweenerCore<Vector3, Path, PathOptions> DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            return PathTween(target, () => target.localPosition, v => target.localPosition = v, path, duration, pathType, resolution);
        }

        private static TweenerCore<Vector3, Path, PathOptions> PathTween(Transform target, Func<Vector3> get, Action<Vector3> set, Vector3[] waypoints,
            float duration, PathType pathType, int resolution)
        {
            var path = new Path(pathType, waypoints, resolution);
            var t = new TweenerCore<Vector3, Path, PathOptions> { duration = duration, target = target };
            t.startup = () => path.Build(get());
            t.apply = k => set(path.GetPoint(k));
            return TweenManager.Add(t);
        }

        public static Tweener DOBlendableMoveBy(this Transform target, Vector3 byValue, float duration, bool snapping = false)
        {
            return Tw.Blend(target, () => target.position, v => target.position = v, byValue, duration);
        }

        public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration, bool snapping = false)
        {
            return Tw.Blend(target, () => target.localPosition, v => target.localPosition = v, byValue, duration);
        }

        public static Tweener DOBlendableScaleBy(this Transform target, Vector3 byValue, float duration)
        {
            return Tw.Blend(target, () => target.localScale, v => target.localScale = v, byValue, duration);
        }

        /// <summary>
        /// The mode argument is ignored in this stub, as in DOBlendableLocalRotateBy.
        /// </summary>
        public static Tweener DOBlendableRotateBy(this Transform target, Vector3 byValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Tw.Blend(target, () => target.eulerAngles, v => target.eulerAngles = v, byValue, duration);
        }

        public static Tweener DOBlendableLocalRotateBy(this Transform target, Vector3 byValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Tw.Blend(target, () => target.localEulerAngles, v => target.localEulerAngles = v, byValue, duration);
        }

        public static TweenerCore<float, float, FloatOptions> DOOrthoSize(this Camera target, float endValue, float duration)
        {
            return Tw.F(target, () => target.orthographicSize, v => target.orthographicSize = v, endValue, duration);
        }

        public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }
        // As in DOTween, a null target completes nothing (not every tween).
        public static int DOComplete(this Component target, bool withCallbacks = false) { return target == null ? 0 : DOTween.Complete(target, withCallbacks); }
    }
}
