// Plain stand-in for the Unity engine, not Unity's code: layer masks, box colliders, a character
// controller that lands on what is below it, and raycasts; nothing is simulated.
using System;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
        public static int NameToLayer(string layerName) => layerName == null ? -1 : Array.IndexOf(ProjectSettings.Layers, layerName);
        public static int GetMask(params string[] layerNames) =>
            layerNames.Select(NameToLayer).Where(i => i >= 0).Aggregate(0, (mask, i) => mask | 1 << i);
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public class Collider : Component
    {
        public bool enabled = true;

        /// <summary>An axis-aligned box on the transform's position; rotation and scale are ignored.</summary>
        internal virtual (Vector3 min, Vector3 max) Box() => (transform.position, transform.position);

        /// <summary>Distance along the ray to the box, or infinity; a ray starting inside does not hit.</summary>
        internal float Cast(Ray ray)
        {
            var (min, max) = Box();
            float near = 0, far = float.PositiveInfinity;
            bool inside = true;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i], d = ray.direction[i];
                inside &= o >= min[i] && o <= max[i];
                if (Math.Abs(d) < 1e-9f)
                {
                    if (o < min[i] || o > max[i]) return float.PositiveInfinity;
                    continue;
                }
                float t1 = (min[i] - o) / d, t2 = (max[i] - o) / d;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return inside || near > far ? float.PositiveInfinity : near;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);
        internal override (Vector3, Vector3) Box() => (transform.position + center - size / 2, transform.position + center + size / 2);
    }

    public class CharacterController : Collider
    {
        public Vector3 center;
        public float height = 2f;
        public float radius = 0.5f;
        Vector3 frameMotion;
        int moveFrame;
        float moveTime;

        public bool isGrounded { get; private set; }

        /// <summary>What the Move calls of the latest frame that moved moved together, over that frame's time.</summary>
        public Vector3 velocity => moveTime > 0 ? frameMotion / moveTime : Vector3.zero;

        /// <summary>
        /// The controller's capsule is treated as a box of radius by height, so its corners reach
        /// further than Unity's capsule, whose ends are rounded.
        /// </summary>
        internal override (Vector3, Vector3) Box()
        {
            var half = new Vector3(radius, height / 2, radius);
            return (transform.position + center - half, transform.position + center + half);
        }

        /// <summary>Moves freely across; a downward move stops on the top of a collider below.</summary>
        public void Move(Vector3 motion)
        {
            if (moveFrame != Host.frame)
            {
                moveFrame = Host.frame;
                frameMotion = Vector3.zero;
                moveTime = Time.deltaTime;
            }
            Vector3 start = transform.position, end = start + motion;
            // Only a downward move looks for ground, and a level move leaves isGrounded as it was;
            // in Unity isGrounded follows what the latest Move touched, so a level move with
            // nothing below clears it.
            if (motion.y < 0)
            {
                float bottom = start.y + center.y - height / 2;
                float? ground = null;
                foreach (Collider c in Object.FindObjectsByType<Collider>(FindObjectsSortMode.None))
                {
                    var (min, max) = c.Box();
                    if (c != this && c.enabled && max.y <= bottom + 1e-4f && max.y >= bottom + motion.y &&
                        end.x + radius > min.x && end.x - radius < max.x && end.z + radius > min.z && end.z - radius < max.z)
                        ground = Math.Max(ground ?? max.y, max.y);
                }
                isGrounded = ground != null;
                if (isGrounded) end.y = ground.Value + height / 2 - center.y;
            }
            else if (motion.y > 0) isGrounded = false;
            transform.position = end;
            frameMotion += end - start;
        }
    }

    /// <summary>
    /// Neither field changes any motion in this stub, so no body falls or is pushed, whereas in
    /// Unity a non-kinematic body using gravity falls.
    /// </summary>
    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        /// <summary>Every enabled collider of an active object on the mask that the ray meets within reach.</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Object.FindObjectsByType<Collider>(FindObjectsSortMode.None)
                .Where(c => c.enabled && (layerMask & 1 << c.gameObject.layer) != 0)
                .Select(c => new RaycastHit { collider = c, distance = c.Cast(ray) })
                .Where(h => h.distance <= maxDistance && !float.IsInfinity(h.distance))
                .Select(h => new RaycastHit { collider = h.collider, distance = h.distance, point = ray.origin + ray.direction * h.distance })
                .ToArray();

        /// <summary>The nearest hit.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = hits.OrderBy(h => h.distance).FirstOrDefault();
            return hits.Length > 0;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);

        /// <summary>Transforms are read directly, so there is nothing to push.</summary>
        public static void SyncTransforms() { }
    }
}
