// Stand-in for DOTween's Path (DG.Tweening.Plugins.Core.PathCore): the way a DOPath tween follows. It
// starts at the target's position when the tween starts, goes through the waypoints (straight, or on a
// Catmull-Rom curve sampled `resolution` times a segment) and is walked at constant speed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Plugins.Core.PathCore
{
    public class Path
    {
        private readonly PathType type;
        private readonly Vector3[] waypoints;
        private readonly int resolution;
        private Vector3[] points;
        private float[] lengths;

        internal Path(PathType type, Vector3[] waypoints, int resolution)
        {
            this.type = type;
            this.waypoints = (Vector3[])waypoints.Clone();
            this.resolution = Math.Max(1, resolution);
        }

        internal void Build(Vector3 start)
        {
            var wp = new List<Vector3> { start };
            wp.AddRange(waypoints);
            var pts = new List<Vector3> { start };
            for (int i = 0; i + 1 < wp.Count; i++)
            {
                if (type == PathType.Linear) { pts.Add(wp[i + 1]); continue; }
                Vector3 p0 = wp[i > 0 ? i - 1 : i], p1 = wp[i], p2 = wp[i + 1], p3 = wp[i + 2 < wp.Count ? i + 2 : i + 1];
                for (int s = 1; s <= resolution; s++) pts.Add(CatmullRom(p0, p1, p2, p3, (float)s / resolution));
            }
            points = pts.ToArray();
            lengths = new float[points.Length];
            for (int i = 1; i < points.Length; i++)
            {
                Vector3 d = points[i] - points[i - 1];
                lengths[i] = lengths[i - 1] + MathF.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
            }
        }

        private static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            float t2 = t * t, t3 = t2 * t;
            return (p1 * 2f + (p2 - p0) * t + (p0 * 2f - p1 * 5f + p2 * 4f - p3) * t2 + (p3 - p0 + (p1 - p2) * 3f) * t3) * 0.5f;
        }

        // The point at `perc` (0..1) of the path's length.
        internal Vector3 GetPoint(float perc)
        {
            int last = points.Length - 1;
            if (last == 0 || perc <= 0) return points[0];
            if (perc >= 1f || lengths[last] <= 0) return points[last];
            float at = perc * lengths[last];
            int i = 1;
            while (i < last && lengths[i] < at) i++;
            float seg = lengths[i] - lengths[i - 1];
            float k = seg > 0 ? (at - lengths[i - 1]) / seg : 1f;
            return points[i - 1] + (points[i] - points[i - 1]) * k;
        }
    }
}
