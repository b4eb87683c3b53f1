/*
 * Turns this object each frame to face away from a camera, so a world-space canvas reads the right
 * way round from the camera's side. The camera comes from the inspector, or else Camera.main, or
 * else the first Camera found. The rotation either snaps to the target or Slerps toward it.
 * lockYAxis keeps the object upright by flattening the direction.
 */
using UnityEngine;

public class UI360 : MonoBehaviour
{
    [Header("Camera Settings")]
    [SerializeField] private Camera targetCamera;
    [SerializeField] private bool useMainCamera = true;

    [Header("Rotation Settings")]
    [SerializeField] private bool lockYAxis = false;
    [SerializeField] private float rotationSpeed = 10f;
    [SerializeField] private bool useSmoothRotation = true;

    private Transform canvasTransform;

    void Start()
    {
        canvasTransform = transform;

        if (targetCamera == null)
        {
            if (useMainCamera && Camera.main != null)
            {
                targetCamera = Camera.main;
            }
            else
            {
                // When useMainCamera is false, the first Camera found is used even if Camera.main
                // exists.
                targetCamera = FindFirstObjectByType<Camera>();
            }
        }
    }

    void Update()
    {
        if (targetCamera == null) return;

        Vector3 directionToCamera = targetCamera.transform.position - canvasTransform.position;

        if (lockYAxis)
        {
            // Zeroing y turns the canvas only around the vertical axis, so it never tilts up or
            // down.
            directionToCamera.y = 0;
        }

        // Negating the direction points the forward axis away from the camera, which makes the
        // canvas's readable side face the viewer.
        Quaternion lookRotation = Quaternion.LookRotation(-directionToCamera);

        if (useSmoothRotation)
        {
            // With t = rotationSpeed × deltaTime, each frame closes part of the gap. At 10 and 60
            // fps, t is about 0.167, so about a sixth of the remaining angle is closed per frame.
            // Slerp clamps t above 1, so low frame rates snap the canvas to the target.
            canvasTransform.rotation = Quaternion.Slerp(
                canvasTransform.rotation,
                lookRotation,
                rotationSpeed * Time.deltaTime
            );
        }
        else
        {
            canvasTransform.rotation = lookRotation;
        }
    }
}
