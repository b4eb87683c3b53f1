// Plain stand-in for the Unity engine, not Unity's code: a perspective camera on a 1920x1080 screen,
// lights and the cursor. Nothing is rendered.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public const int Width = 1920, Height = 1080;
        public float fieldOfView = 60f;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main =>
            FindObjectsByType<Camera>(FindObjectsSortMode.None).FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        float TanY => (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
        float TanX => TanY * Width / Height;

        public Ray ViewportPointToRay(Vector3 pos) =>
            new Ray(transform.position, transform.rotation * new Vector3((2 * pos.x - 1) * TanX, (2 * pos.y - 1) * TanY, 1));

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3((p.x / (p.z * TanX) + 1) / 2 * Width, (p.y / (p.z * TanY) + 1) / 2 * Height, p.z);
        }
    }

    public class Light : Behaviour { }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }
}
