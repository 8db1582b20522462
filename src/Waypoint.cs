using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A point of the farm's walking graph (the children of the "Navigations/Waypoints" prefab):
/// characters walk from point to point along links; building names the building whose ground the
/// point is on, so characters keep off a building while it is customized.
/// </summary>
public class Waypoint : MonoBehaviour
{
    public static readonly List<Waypoint> All = new List<Waypoint>();

    public string building;
    public Waypoint[] links = new Waypoint[0];

    public Vector3 position
    {
        get { return transform.position; }
    }

    void OnEnable()
    {
        All.Add(this);
    }

    void OnDisable()
    {
        All.Remove(this);
    }

    public static Waypoint GetNearest(Vector3 point)
    {
        Waypoint nearest = null;
        float min = float.PositiveInfinity;
        foreach (var wp in All)
        {
            float d = (wp.position - point).sqrMagnitude;
            if (d < min)
            {
                min = d;
                nearest = wp;
            }
        }
        return nearest;
    }

    /// <summary>
    /// Shortest chain of linked points from one to the other (both included), or null when they
    /// are not joined.
    /// </summary>
    public static List<Waypoint> FindPath(Waypoint from, Waypoint to)
    {
        var dist = new Dictionary<Waypoint, float> { { from, 0 } };
        var prev = new Dictionary<Waypoint, Waypoint>();
        var open = new List<Waypoint> { from };
        while (open.Count > 0)
        {
            open.Sort((a, b) => dist[a].CompareTo(dist[b]));
            var current = open[0];
            open.RemoveAt(0);
            if (current == to)
            {
                var path = new List<Waypoint> { to };
                while (prev.ContainsKey(path[0]))
                    path.Insert(0, prev[path[0]]);
                return path;
            }
            foreach (var next in current.links)
            {
                if (next == null)
                    continue;
                float d = dist[current] + (next.position - current.position).magnitude;
                float known;
                if (!dist.TryGetValue(next, out known) || d < known)
                {
                    dist[next] = d;
                    prev[next] = current;
                    if (!open.Contains(next))
                        open.Add(next);
                }
            }
        }
        return null;
    }
}
