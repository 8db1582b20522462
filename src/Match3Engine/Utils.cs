using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    /// <summary>
    /// Helpers of the puzzle: sides and their offsets, neighbour bit masks of bordered tiles,
    /// chip id classes and waits for coroutines.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// Corners of a bordered tile; the value indexes its corner renderers.
        /// </summary>
        public enum TileBorder { LeftTop, RightTop, RightBottom, LeftBottom }

        public static readonly Side[] straightSides = { Side.Top, Side.Bottom, Side.Right, Side.Left };
        public static readonly Side[] allSides = { Side.Top, Side.Bottom, Side.Right, Side.Left, Side.TopRight, Side.TopLeft, Side.BottomRight, Side.BottomLeft };

        /// <summary>
        /// Neighbour bit (1 top, 2 right, 4 bottom, 8 left, 16 top-right, 32 bottom-right,
        /// 64 bottom-left, 128 top-left) to its x, y offset.
        /// </summary>
        public static readonly Dictionary<int, int[]> DirMap = new Dictionary<int, int[]>
        {
            { 1, new[] { 0, 1 } }, { 2, new[] { 1, 0 } }, { 4, new[] { 0, -1 } }, { 8, new[] { -1, 0 } },
            { 16, new[] { 1, 1 } }, { 32, new[] { 1, -1 } }, { 64, new[] { -1, -1 } }, { 128, new[] { -1, 1 } }
        };

        /// <summary>
        /// The neighbour bits that shape each corner: its two sides and its diagonal.
        /// </summary>
        public static readonly Dictionary<TileBorder, int[]> GroundBorderNears = new Dictionary<TileBorder, int[]>
        {
            { TileBorder.LeftTop, new[] { 8, 1, 128 } },
            { TileBorder.RightTop, new[] { 1, 2, 16 } },
            { TileBorder.RightBottom, new[] { 2, 4, 32 } },
            { TileBorder.LeftBottom, new[] { 4, 8, 64 } }
        };

        /// <summary>
        /// Per corner, the masks in the order of its border sprites: closed, one side open, the
        /// other side open, both sides open, both sides and the diagonal open.
        /// </summary>
        public static readonly Dictionary<TileBorder, int[]> GroundBorderMasks = new Dictionary<TileBorder, int[]>
        {
            { TileBorder.LeftTop, new[] { 0, 8, 1, 9, 137 } },
            { TileBorder.RightTop, new[] { 0, 1, 2, 3, 19 } },
            { TileBorder.RightBottom, new[] { 0, 2, 4, 6, 38 } },
            { TileBorder.LeftBottom, new[] { 0, 4, 8, 12, 76 } }
        };

        public static int SideOffsetX(Side s)
        {
            switch (s)
            {
                case Side.Right: case Side.TopRight: case Side.BottomRight: return 1;
                case Side.Left: case Side.TopLeft: case Side.BottomLeft: return -1;
                default: return 0;
            }
        }

        public static int SideOffsetY(Side s)
        {
            switch (s)
            {
                case Side.Top: case Side.TopRight: case Side.TopLeft: return 1;
                case Side.Bottom: case Side.BottomRight: case Side.BottomLeft: return -1;
                default: return 0;
            }
        }

        /// <summary>
        /// Plain colours (0-5) and the heart (10) match in groups.
        /// </summary>
        public static bool IsStandardTile(int id)
        {
            return (id >= 0 && id <= 5) || id == 10;
        }

        public static bool IsTimerTile(int id)
        {
            return id >= 60 && id <= 65;
        }

        public static bool IsSkyLantern(int id)
        {
            return id >= 200 && id <= 206;
        }

        public static bool IsSimpleChip(string chipType)
        {
            return chipType == "Berry";
        }

        /// <summary>
        /// The boosters placed on the field before the first move.
        /// </summary>
        public static bool IsPrelevelBooster(BoosterType type)
        {
            return type == BoosterType.Bomb_line || type == BoosterType.Bomb_Cross || type == BoosterType.Tornado;
        }

        public static Vector3 Rotate2DVec(Vector3 v, float degrees)
        {
            return Quaternion.Euler(0, 0, degrees) * v;
        }

        /// <summary>
        /// Puts the view in front by its height on the field, as gravity does: lower chips draw
        /// in front.
        /// </summary>
        public static void FixChipPositionZ(GameObject root, GameObject view)
        {
            if (!root || !view)
                return;
            var p = view.transform.position;
            view.transform.position = new Vector3(p.x, p.y, -0.01f * (root.transform.position.y + root.transform.position.x));
        }

        public static SpriteRenderer CreateChildSprite(Transform parent, string name, int sortingOrder)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            var sr = go.AddComponent<SpriteRenderer>();
            sr.sortingOrder = sortingOrder;
            return sr;
        }

        private static readonly string[] ChipAnimNames = { "FadeInAnim", "AppearAnim", "IdleAnim", "LockedAnim", "DestroyAnim" };

        /// <summary>
        /// The name of the chip clip that plays now, looked up among the clip names chips use.
        /// </summary>
        public static string GetCurrAnimationName(Animation anim)
        {
            foreach (var name in ChipAnimNames)
            {
                if (anim.IsPlaying(name))
                    return name;
            }
            return null;
        }

        /// <summary>
        /// Waits until the condition holds, then the given seconds more.
        /// </summary>
        public static IEnumerator WaitFor(Func<bool> condition, float delay = 0f)
        {
            while (!condition())
                yield return null;
            yield return new WaitForSeconds(delay);
        }

        public static IEnumerator WaitForAnimation(Animation anim)
        {
            while (anim && anim.isPlaying)
                yield return null;
        }
    }
}
