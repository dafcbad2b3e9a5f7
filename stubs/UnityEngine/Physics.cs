// Stand-in for Unity's Camera, Ray and Physics.Raycast: rays against BoxColliders as boxes in world space.
using System;
using System.Linq;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        /// <summary>
        /// Only the collider is filled in; Unity's RaycastHit also gives point, normal and
        /// distance.
        /// </summary>
        public Collider collider { get; internal set; }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        // Distance along the ray to the box, or -1: the ray is taken into the box's local space.
        internal float Hit(Ray ray)
        {
            var t = transform;
            Vector3 o = t.InverseTransformPoint(ray.origin) - center;
            Vector3 d = t.InverseTransformPoint(ray.origin + ray.direction) - center - o;
            float near = 0, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float half = Math.Abs(size[i]) / 2;
                if (Math.Abs(d[i]) < 1e-8f) { if (Math.Abs(o[i]) > half) return -1; continue; }
                float a = (-half - o[i]) / d[i], b = (half - o[i]) / d[i];
                near = Math.Max(near, Math.Min(a, b));
                far = Math.Min(far, Math.Max(a, b));
                if (near > far) return -1;
            }
            // A ray that starts inside a box hits it at distance 0 here, whereas Unity's Raycast
            // does not detect a collider its ray starts in.
            return near;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hit = default;
            float best = maxDistance;
            // Only BoxColliders are tested; Unity's Raycast also hits other collider types.
            foreach (var b in Engine.Find(typeof(BoxCollider)).Cast<BoxCollider>())
            {
                if (!b.enabled || (layerMask & (1 << b.gameObject.layer)) == 0) continue;
                float d = b.Hit(ray);
                if (d >= 0 && d <= best) { best = d; hit = new RaycastHit { collider = b }; }
            }
            return hit.collider != null;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
            => Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask);
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60, orthographicSize = 5, nearClipPlane = 0.3f;
        public bool orthographic;
        public Rect rect = new Rect(0, 0, 1, 1);

        public static Camera main => Engine.Find(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");
        public Rect pixelRect => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);
        public float aspect => pixelRect.width / pixelRect.height;
        float HalfHeight(float dist) => orthographic ? orthographicSize : dist * Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2);

        public Ray ScreenPointToRay(Vector3 p)
        {
            var r = pixelRect;
            float nx = (p.x - r.x) / r.width * 2 - 1, ny = (p.y - r.y) / r.height * 2 - 1;
            var t = transform;
            if (orthographic)
                return new Ray(t.position + t.rotation * new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, nearClipPlane), t.forward);
            var local = new Vector3(nx * HalfHeight(1) * aspect, ny * HalfHeight(1), 1);
            return new Ray(t.position + t.rotation * (local * nearClipPlane), t.rotation * local);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            var r = pixelRect;
            Vector3 l = transform.InverseTransformPoint(w);
            l = Vector3.Scale(l, transform.lossyScale);
            float h = HalfHeight(l.z);
            return new Vector3(r.x + (l.x / (h * aspect) + 1) / 2 * r.width, r.y + (l.y / h + 1) / 2 * r.height, l.z);
        }
    }
}
