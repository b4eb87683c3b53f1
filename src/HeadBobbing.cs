/*
 * Sways the camera's local position while the player moves horizontally and eases it back when
 * they stop. Each Update first classifies movement as still, walking or running and picks a speed
 * and amplitude. It then either advances a sine-based offset from a stored base position or lerps
 * back to that base. Running is read from ControllerInput's private isRun field by reflection,
 * with a speed threshold between its walk and run speeds as a fallback. Without a
 * CharacterController, the position change per frame decides movement instead.
 */
using UnityEngine;

public class HeadBobbing : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private Transform cameraTransform;
    [SerializeField] private CharacterController characterController;
    [SerializeField] private ControllerInput controllerInput;

    [Header("Bobbing Settings")]
    [SerializeField] private float walkBobbingSpeed = 14f;
    [SerializeField] private float runBobbingSpeed = 18f;
    [SerializeField] private float walkBobbingAmount = 0.05f;
    [SerializeField] private float runBobbingAmount = 0.08f;
    
    [Header("Smooth Settings")]
    [SerializeField] private float smoothSpeed = 10f;

    [Header("Axis Settings")]
    [SerializeField] private bool bobVertical = true;
    [SerializeField] private bool bobHorizontal = true;

    /// <summary>
    /// Captured in Start; both the bobbing and the return are measured from it, and
    /// SetOriginalPosition replaces it.
    /// </summary>
    private Vector3 originalCameraPosition;
    /// <summary>
    /// Phase in radians, advanced by currentBobbingSpeed per second and reset to 0 whenever
    /// movement stops.
    /// </summary>
    private float bobbingTimer = 0f;
    private float currentBobbingSpeed;
    private float currentBobbingAmount;
    private bool isMoving;
    private Vector3 lastPosition;

    void Start()
    {
        // Auto-find references jika belum diassign
        if (cameraTransform == null)
        {
            // Falls back to the main camera, then to this object's own transform.
            if (Camera.main != null)
                cameraTransform = Camera.main.transform;
            else
                cameraTransform = transform;
        }

        if (characterController == null)
        {
            characterController = GetComponent<CharacterController>();
            if (characterController == null)
            {
                characterController = GetComponentInParent<CharacterController>();
            }
        }

        if (controllerInput == null)
        {
            controllerInput = GetComponent<ControllerInput>();
            if (controllerInput == null)
            {
                controllerInput = GetComponentInParent<ControllerInput>();
            }
        }

        if (cameraTransform != null)
        {
            originalCameraPosition = cameraTransform.localPosition;
        }

        if (characterController != null)
        {
            lastPosition = characterController.transform.position;
        }
        else
        {
            lastPosition = transform.position;
        }
    }

    void Update()
    {
        if (cameraTransform == null)
            return;

        CheckMovement();

        if (isMoving)
        {
            ApplyHeadBobbing();
        }
        else
        {
            ReturnToOriginalPosition();
        }
    }

    private void CheckMovement()
    {
        if (characterController != null)
        {
            // Gunakan CharacterController untuk cek movement
            Vector3 velocity = characterController.velocity;
            velocity.y = 0; // Ignore vertical velocity
            // Horizontal speed above 0.1 units per second counts as moving, so falling alone does
            // not bob.
            isMoving = velocity.magnitude > 0.1f;

            // Update bobbing speed berdasarkan kecepatan
            float speed = velocity.magnitude;
            bool isRunning = false;

            // Cek apakah sedang running dari ControllerInput
            if (controllerInput != null)
            {
                // Karena isRun adalah private, baca nilainya lewat reflection
                System.Reflection.FieldInfo isRunField = typeof(ControllerInput).GetField("isRun", 
                    System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                // GetField returns null if ControllerInput has no private instance field with this
                // exact name, and running then comes only from the speed fallback.
                if (isRunField != null)
                {
                    isRunning = (bool)isRunField.GetValue(controllerInput);
                }
            }

            if (!isRunning && controllerInput != null)
            {
                // Fallback: gunakan kecepatan untuk mendeteksi running
                System.Reflection.FieldInfo walkSpeedField = typeof(ControllerInput).GetField("walkSpeed", 
                    System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                System.Reflection.FieldInfo runSpeedField = typeof(ControllerInput).GetField("runSpeed", 
                    System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                
                if (walkSpeedField != null && runSpeedField != null)
                {
                    float walkSpeed = (float)walkSpeedField.GetValue(controllerInput);
                    float runSpeed = (float)runSpeedField.GetValue(controllerInput);
                    // The threshold is the midpoint of the two speeds: walk 5 and run 8 give 6.5,
                    // so horizontal speed above 6.5 counts as running.
                    float threshold = (walkSpeed + runSpeed) * 0.5f;
                    isRunning = speed > threshold;
                }
            }

            // Set bobbing parameters
            if (isRunning)
            {
                currentBobbingSpeed = runBobbingSpeed;
                currentBobbingAmount = runBobbingAmount;
            }
            else
            {
                currentBobbingSpeed = walkBobbingSpeed;
                currentBobbingAmount = walkBobbingAmount;
            }
        }
        else
        {
            // Fallback: cek movement dari perubahan posisi
            Vector3 currentPosition = transform.position;
            float distance = Vector3.Distance(currentPosition, lastPosition);
            // Moving more than 0.01 units since the last frame counts as moving, about 0.6 units
            // per second at 60 fps; walking values are used here.
            isMoving = distance > 0.01f;
            lastPosition = currentPosition;

            currentBobbingSpeed = walkBobbingSpeed;
            currentBobbingAmount = walkBobbingAmount;
        }
    }

    /// <summary>
    /// The lerp with t = smoothSpeed * deltaTime, about 0.17 at 10 and 60 fps, makes the camera
    /// trail the target offset rather than match it exactly.
    /// </summary>
    private void ApplyHeadBobbing()
    {
        bobbingTimer += Time.deltaTime * currentBobbingSpeed;

        float vertical = 0f;
        float horizontal = 0f;

        if (bobVertical)
        {
            // With walk values this gives amplitude 0.05 and a period of 2π/14, about 0.45
            // seconds.
            vertical = Mathf.Sin(bobbingTimer) * currentBobbingAmount;
        }

        if (bobHorizontal)
        {
            // Half the frequency and half the amplitude give one side-to-side sway per two
            // vertical bobs, 0.025 to either side at walk settings.
            horizontal = Mathf.Cos(bobbingTimer * 0.5f) * currentBobbingAmount * 0.5f;
        }

        // Hitung posisi target berdasarkan original position + bobbing offset
        Vector3 targetPosition = originalCameraPosition + new Vector3(horizontal, vertical, 0f);

        // Smooth transition menuju target position
        cameraTransform.localPosition = Vector3.Lerp(cameraTransform.localPosition, targetPosition, smoothSpeed * Time.deltaTime);
    }

    /// <summary>
    /// With the timer reset, the next bob starts at rest height vertically but at the full
    /// horizontal offset, since cos(0) is 1; the lerp softens that step.
    /// </summary>
    private void ReturnToOriginalPosition()
    {
        // Reset timer saat berhenti bergerak
        bobbingTimer = 0f;

        // Smooth kembali ke posisi original
        cameraTransform.localPosition = Vector3.Lerp(cameraTransform.localPosition, originalCameraPosition, smoothSpeed * Time.deltaTime);
    }

    // Method public untuk mengatur camera position base (optional)
    public void SetOriginalPosition(Vector3 position)
    {
        originalCameraPosition = position;
    }
}
