using UnityEngine;

/// <summary>
/// Turns the view by the touch drag in LockAxis: x turns left and right, y tilts up and down within
/// -90..90 degrees.
/// </summary>
public class CameraLooks : MonoBehaviour
{
    [HideInInspector] public Vector2 LockAxis;

    [Header("Look Settings")]
    [SerializeField] private float sensitivity = 0.1f;

    private float yaw;
    private float pitch;

    void Start()
    {
        Vector3 forward = transform.forward;
        yaw = Mathf.Atan2(forward.x, forward.z) * Mathf.Rad2Deg;
        pitch = -Mathf.Asin(forward.y) * Mathf.Rad2Deg;
    }

    void Update()
    {
        yaw += LockAxis.x * sensitivity;
        pitch = Mathf.Clamp(pitch - LockAxis.y * sensitivity, -90f, 90f);

        // Set in world space, so the body turning under the camera does not turn the view with it.
        transform.rotation = Quaternion.Euler(pitch, yaw, 0f);
    }
}
