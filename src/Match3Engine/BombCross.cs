/*
 * Settings for a cross-shaped bomb: an explode order over four directions and a radius that the
 * Inspector limits to 1–3.
 */
using UnityEngine;

namespace Match3Engine
{
    public class BombCross : BombBase
    {
        public enum Directions
        {
            Right,
            Up,
            Left,
            Down
        }

        public Directions[] prioritySideExplode =
            {Directions.Right, Directions.Up, Directions.Left, Directions.Down};

        [Range(1, 3)] public int Radius = 1;
    }
}
