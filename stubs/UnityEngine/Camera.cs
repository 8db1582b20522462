// Stand-in for UnityEngine.Camera: draws nothing; screen/viewport/world conversions are worked out
// as for an orthographic camera from its transform, orthographicSize, rect and the Screen size.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public RenderTexture targetTexture { get; set; }
        public RenderTexture activeTexture => targetTexture;
        public int pixelWidth => (int)(rect.width * Screen.width);
        public int pixelHeight => (int)(rect.height * Screen.height);
        public float aspect => pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight;
        /// <summary>
        /// Render does nothing in this stub, unlike Unity, where it renders the camera once.
        /// </summary>
        public void Render() { }

        // Camera space: x right, y up, z forward from the camera, in world units.
        Vector3 ToCamera(Vector3 world) => Transform.Rot(Transform.Inv(transform.rotation), world - transform.position);
        Vector3 FromCamera(Vector3 local) => transform.position + Transform.Rot(transform.rotation, local);

        /// <summary>
        /// This stub treats every camera as orthographic, whatever its settings; in Unity these
        /// conversions follow the camera's projection, which is perspective by default.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var c = ToCamera(position);
            return new Vector3(c.x / (2 * orthographicSize * aspect) + 0.5f, c.y / (2 * orthographicSize) + 0.5f, c.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position) =>
            FromCamera(new Vector3((position.x - 0.5f) * 2 * orthographicSize * aspect, (position.y - 0.5f) * 2 * orthographicSize, position.z));
        public Vector3 ViewportToScreenPoint(Vector3 v) => new Vector3(rect.x * Screen.width + v.x * pixelWidth, rect.y * Screen.height + v.y * pixelHeight, v.z);
        public Vector3 ScreenToViewportPoint(Vector3 s) => new Vector3((s.x - rect.x * Screen.width) / pixelWidth, (s.y - rect.y * Screen.height) / pixelHeight, s.z);
        public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));
        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));
        public Ray ScreenPointToRay(Vector3 position)
        {
            var origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(origin, Transform.Rot(transform.rotation, new Vector3(0, 0, 1)));
        }
    }
}
