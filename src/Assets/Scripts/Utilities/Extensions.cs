/*
 * Shared extension helpers. One converts an object dictionary into DevToDev event parameters. List
 * helpers pick a random item, chunk, swap and rotate. Value helpers work on colors, vectors,
 * rich-text strings, floats and digits. Curve helpers change inner keyframes. SetPivot moves a
 * pivot while keeping the RectTransform in place on screen. The coroutine helpers run delayed,
 * conditional, next-frame or repeated actions on the MonoBehaviour passed in.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using DevToDev;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Utilities {
    //=========================================================================================//
    public static class Extensions {

        //=========================================================================================//

        public static CustomEventParams ToDev2DevParams(this Dictionary<string, object> dictionary) {
            // Builds a new params object. Entries with null values are skipped. Values whose type
            // code has no case below, such as float or decimal, are dropped without error.
            CustomEventParams eventParams = new CustomEventParams();
            foreach (var item in dictionary) {
                if (item.Value == null) continue;
                Type objectType = item.Value.GetType();
                switch (Type.GetTypeCode(objectType)) {
                    // Int16 and Int32 both become int. Convert is used because unboxing a boxed
                    // short directly as int would throw InvalidCastException.
                    case TypeCode.Int16:
                    case TypeCode.Int32:
                        eventParams.AddParam(item.Key, Convert.ToInt32(item.Value));
                        break;
                    // Booleans are sent as 1 for true and 0 for false.
                    case TypeCode.Boolean:
                        int value = 0;
                        bool res = (bool)item.Value;
                        if (res == true) value = 1;
                        eventParams.AddParam(item.Key, value);
                        break;
                    case TypeCode.Int64:
                        // Direct unboxing is safe here because the type code has confirmed a boxed
                        // long.
                        eventParams.AddParam(item.Key, (long)item.Value);
                        break;
                    case TypeCode.Double:
                        eventParams.AddParam(item.Key, (double)item.Value);
                        break;
                    case TypeCode.String:
                        eventParams.AddParam(item.Key, item.Value.ToString());
                        break;

                }
            }
            return eventParams;
        }

        public static T GetRandom<T>(this IList<T> list) {
            // Random.Range with int bounds excludes the maximum, so the index is always between 0
            // and Count-1. An empty list throws instead.
            if (list.Count == 0)
                throw new IndexOutOfRangeException("Cannot select a random item from an empty list");
            return list[UnityEngine.Random.Range(0, list.Count)];
        }

        public static List<List<T>> ChunkBy<T>(this List<T> source, int chunkSize) {
            // Items are grouped by index divided by chunkSize. Example: five items with chunkSize
            // 2 give [a,b], [c,d], [e]. A chunkSize of 0 throws DivideByZeroException when the
            // query runs.
            return source
            .Select((x, i) => new { Index = i, Value = x })
            .GroupBy(x => x.Index / chunkSize)
            .Select(x => x.Select(v => v.Value).ToList())
            .ToList();
        }

        /// <summary>
        /// Swaps in place and returns the same list, so calls can be chained.
        /// </summary>
        public static IList<T> Swap<T>(this IList<T> list, int indexA, int indexB) {
            var tmp = list[indexA];
            list[indexA] = list[indexB];
            list[indexB] = tmp;
            return list;
        }

        /// <summary>
        /// Returns new list shifted by N values. If shiftBy is positive, then shifting is being done in the right direction. Otherwise in the left.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <param name="shiftBy"></param>
        public static List<T> Shift<T>(this List<T> list, int shiftBy) {
            if (shiftBy > 0) {
                return list.ShiftRight(shiftBy);
            }
            if (shiftBy < 0) {
                return list.ShiftLeft(-shiftBy);
            }
            // A shift of 0 returns the same list instance, not a copy.
            return list;
        }

        private static List<T> ShiftLeft<T>(this List<T> list, int shiftBy) {
            // No wrap-around: a shift equal to or larger than Count returns the original list
            // unchanged. Example: [1,2,3,4] shifted left by 1 gives [2,3,4,1].
            if (list.Count <= shiftBy) return list;

            List<T> newList = list.GetRange(shiftBy, list.Count - shiftBy);
            newList.AddRange(list.GetRange(0, shiftBy));

            return newList;
        }

        private static List<T> ShiftRight<T>(this List<T> list, int shiftBy) {
            if (list.Count <= shiftBy) return list;

            // Example: [1,2,3,4] shifted right by 1 takes the last item first and gives [4,1,2,3].
            List<T> newList = list.GetRange(list.Count - shiftBy, shiftBy);
            newList.AddRange(list.GetRange(0, list.Count - shiftBy));

            return newList;
        }
        /// <summary>
        /// Color is a struct, so the caller's variable keeps its old alpha unless the returned
        /// value is assigned back.
        /// </summary>
        public static Color SetAlpha(this Color c, float a) {
            c.a = a;
            return c;
        }

        public static Vector3 SetZ(this Vector3 v, float z) {
            v.z = z;
            return v;
        }

        public static string SetColorTag(this string s, string color) {
            if (string.IsNullOrEmpty(s)) return s;
            return string.Format("<color={0}>{1}</color>", color, s);
        }

        /// <summary>
        /// If min is greater than max, the second check wins and max is returned.
        /// </summary>
        public static float Clamp(this float f, float min, float max) {
            if (f < min) f = min;
            if (f > max) f = max;
            return f;
        }

        public static List<int> GetDigits(this int num) {
            List<int> digits = new List<int>();
            // Zero gives [0]. Negative numbers skip the loop and give an empty list. Example: 305
            // collects 5, 0, 3 and is reversed to [3,0,5].
            if (num == 0) digits.Add(0);
            while (num > 0) {
                digits.Add(num % 10);
                num /= 10;
            }
            digits.Reverse();
            return digits;
        }

        /// <summary>
        /// Adds a random value (in [0-factor] range) to the inner keys of the curve.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="factor"></param>
        /// <returns></returns>
        public static AnimationCurve RandomizeInnerKeys(this AnimationCurve source, float factor) {
            // Works on a copy, so the source curve is not changed. The first and last keys are
            // kept as they are. Each inner value is multiplied by 1 plus a random fraction of
            // factor. Example: value 2 with factor 0.5 ends up between 2 and 3.
            AnimationCurve curve = new AnimationCurve(source.keys);
            for (int i = 1; i < curve.keys.Length - 1; i++) {
                Keyframe frame = curve.keys[i];
                frame.value *= 1f + UnityEngine.Random.value * factor;
                // curve.keys returns a copy of the array, so the edited keyframe has to be written
                // back with MoveKey.
                curve.MoveKey(i, frame);
            }
            return curve;
        }

        public static AnimationCurve OffsetInnerKeys(this AnimationCurve source, float offset) {
            AnimationCurve curve = new AnimationCurve(source.keys);
            for (int i = 1; i < curve.keys.Length - 1; i++) {
                Keyframe frame = curve.keys[i];
                // Adds the same offset to every inner key; the end keys keep their values.
                frame.value += offset;
                curve.MoveKey(i, frame);
            }
            return curve;
        }

        public static void SetPivot(this RectTransform rectTransform, Vector2 pivot) {
            if (rectTransform == null)
                return;

            Vector2 size = rectTransform.rect.size;
            Vector2 deltaPivot = rectTransform.pivot - pivot;
            // The pivot change, in local units, is the pivot difference times the rect size.
            // Example: size 100x50 with the pivot moved from (0.5,0.5) to (0,0) lowers
            // localPosition by (50,25), so the rect stays in place.
            Vector3 deltaPosition = new Vector3(deltaPivot.x * size.x, deltaPivot.y * size.y);
            rectTransform.pivot = pivot;
            rectTransform.localPosition -= deltaPosition;
        }

        /// <summary>
        /// Stops, then plays particle system. Resets all particles if they were present before
        /// </summary>
        /// <param name="ps"></param>
        public static void Replay(this ParticleSystem ps, bool withChildren = true) {
            if (ps.isPlaying) {
                ps.Stop();
            }
            ps.Play(withChildren);
        }

        public static Coroutine After(this MonoBehaviour beh, float seconds, Action action) {
            // The coroutine runs on beh, so it stops if that object is deactivated or destroyed.
            // The returned Coroutine can be passed to StopCoroutine.
            return beh.StartCoroutine(DelayedActionRoutine(seconds, action));
        }

        public static Coroutine AfterCondition(this MonoBehaviour beh, Func<bool> condition, Action action) {
            return beh.StartCoroutine(PostConditionActionRoutine(condition, action));
        }

        public static Coroutine AfterUpdate(this MonoBehaviour beh, Action action) {
            return beh.StartCoroutine(NextUpdateRoutine(action));
        }

        public static Coroutine LoopRoutine(this MonoBehaviour beh, Action action, float interval, int n, float delay = 0f) {
            return beh.StartCoroutine(LoopRoutine(action, interval, n, delay));
        }

        private static IEnumerator DelayedActionRoutine(float seconds, Action action) {
            yield return new WaitForSeconds(seconds);
            // A null action is allowed; the wait still happens.
            action?.Invoke();
        }

        private static IEnumerator PostConditionActionRoutine(Func<bool> condition, Action action) {
            // WaitUntil checks the condition once per frame.
            yield return new WaitUntil(condition);
            action?.Invoke();
        }

        private static IEnumerator NextUpdateRoutine(Action action) {
            // Yielding null waits exactly one frame.
            yield return null;
            action?.Invoke();
        }

        private static IEnumerator LoopRoutine(Action action, float interval, int n, float delay) {
            // The delay comes first, then each pass waits interval before acting. Example: delay
            // 1, interval 0.5 and n 3 act at 1.5, 2.0 and 2.5 seconds. An n of 0 or less only
            // waits the delay.
            yield return new WaitForSeconds(delay);
            for (int i = 0; i < n; i++) {
                yield return new WaitForSeconds(interval);
                action?.Invoke();
            }
        }
    }
}
