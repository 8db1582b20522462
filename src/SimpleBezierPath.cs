/*
 * Evaluates quadratic and cubic Bezier curves and lets an editor component preview them.
 * SimpleBezierPath fills a caller's array with evenly spaced samples from parameter 0 to 1.
 * SimpleBezierPathPreview draws the curves through its own position and the assigned points as
 * Scene view lines, and marks the point at range with a sphere.
 */
using UnityEngine;

public class SimpleBezierPathPreview : MonoBehaviour {
    public Transform point1;
    public Transform point2;
    public Transform point3;

    [Range(0f, 1f)]
    public float range;

    private void OnDrawGizmos() {
        var points = new Vector3[20];
        // CalculateBezierPoint only ever writes x and y, so z here and in points stays 0 and the
        // curves are drawn flat.
        var pos = default(Vector3);
        if(point1 && point2) {
            SimpleBezierPath.GetPath(transform.position, point1.position, point2.position, ref points);
            SimpleBezierPath.DebugDrawPath(points);

            SimpleBezierPath.CalculateBezierPoint(range, transform.position, point1.position, point2.position, ref pos);
            Gizmos.DrawSphere(pos, 1f);
        }

        // With all three points set, the cubic curve is drawn as well, reusing and overwriting the
        // quadratic's arrays.
        if(point1 && point2 && point3) {
            SimpleBezierPath.GetPath(transform.position, point1.position, point2.position, point3.position, ref points);
            SimpleBezierPath.DebugDrawPath(points);

            SimpleBezierPath.CalculateBezierPoint(range, transform.position, point1.position, point2.position, point3.position, ref pos);
            Gizmos.DrawSphere(pos, 1f);
        }
    }
}

public class SimpleBezierPath {
    public static void GetPath(Vector3 p0, Vector3 p1, Vector3 p2, ref Vector3[] points) {
        var total = points.Length;
        for(int i = 0; i < total; i++) {
            // Samples run from 0 to 1 inclusive; with 20 points, the last index gives 19/19 = 1.
            var r = (float) i / (total - 1);
            CalculateBezierPoint(r, p0, p1, p2, ref points[i]);
        }
    }

    public static void CalculateBezierPoint(float r, Vector3 p0, Vector3 p1, Vector3 p2, ref Vector3 point) {
        var rem = 1f - r;
        // Quadratic weights; at r = 0.5 they are 0.25, 0.5 and 0.25.
        point.x = rem * rem * p0.x
                + 2f * r * rem * p1.x
                + r * r * p2.x;
        point.y = rem * rem * p0.y
                + 2f * r * rem * p1.y
                + r * r * p2.y;
    }

    public static void GetPath(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, ref Vector3[] points) {
        var total = points.Length;
        for(int i = 0; i < total; i++) {
            var r = (float) i / (total - 1);
            CalculateBezierPoint(r, p0, p1, p2, p3, ref points[i]);
        }
    }

    public static void CalculateBezierPoint(float r, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, ref Vector3 point) {
        var rem = 1f - r;
        // Cubic weights; at r = 0.5 they are 0.125, 0.375, 0.375 and 0.125.
        point.x = rem * rem * rem * p0.x
                + 3f * r * rem * rem * p1.x
                + 3f * r * r * rem * p2.x
                + r * r * r * p3.x;
        point.y = rem * rem * rem * p0.y
                + 3f * r * rem * rem * p1.y
                + 3f * r * r * rem * p2.y
                + r * r * r * p3.y;
    }

    public static void DebugDrawPath(Vector3[] points) {
        for(int i = 0; i < points.Length - 1; i++) {
            // i % 2 is either 0 or 1, so the segments alternate red and green.
            Debug.DrawLine(points[i], points[i + 1], Color.Lerp(Color.red, Color.green, i % 2));
        }
    }
}
