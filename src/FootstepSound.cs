/*
 * Plays 3D footstep clips while a CharacterController moves horizontally. Each Update reads the
 * controller's velocity to decide whether it is moving. It reads ControllerInput's private isRun
 * field through reflection to choose the walk or run interval. A step plays only when that
 * interval has passed and the object has also moved stepDistance since the last step. A downward
 * raycast checks the tag of the ground below to pick stone or metal clips, with stone as the
 * fallback.
 */
using UnityEngine;

public class FootstepSound : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private CharacterController characterController;
    [SerializeField] private ControllerInput controllerInput;

    [Header("Footstep Settings")]
    [SerializeField] private float walkStepInterval = 0.5f;
    [SerializeField] private float runStepInterval = 0.3f;
    [SerializeField] private float stepDistance = 0.5f;

    [Header("3D Audio Settings")]
    [SerializeField] private AudioClip[] stoneFootsteps;
    [SerializeField] private AudioClip[] metalFootsteps;

    [Header("Material Detection")]
    [SerializeField] private LayerMask groundLayer = -1;
    [SerializeField] private float raycastDistance = 1.5f;
    [SerializeField] private string stoneTag = "Stone";
    [SerializeField] private string metalTag = "Metal";

    [SerializeField] private float audioMinDistance = 5f;
    [SerializeField] private float audioMaxDistance = 50f;

    private AudioSource footstepAudioSource;
    private float stepTimer = 0f;
    private float currentStepInterval;
    private Vector3 lastStepPosition;
    private bool isMoving = false;
    private bool isRunning = false;

    void Start()
    {
        if (characterController == null)
        {
            // Searches this object first, then its parents, so the script can sit on a child of
            // the player.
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

        // Starting from the current position stops the first step from being measured from the
        // world origin.
        lastStepPosition = transform.position;
        SetupAudioSource();
    }

    private void SetupAudioSource()
    {
        footstepAudioSource = GetComponent<AudioSource>();
        if (footstepAudioSource == null)
        {
            footstepAudioSource = gameObject.AddComponent<AudioSource>();
        }

        // A spatialBlend of 1 makes the source fully 3D, so its loudness falls off logarithmically
        // between audioMinDistance and audioMaxDistance.
        footstepAudioSource.spatialBlend = 1f;
        footstepAudioSource.rolloffMode = AudioRolloffMode.Logarithmic;
        footstepAudioSource.minDistance = audioMinDistance;
        footstepAudioSource.maxDistance = audioMaxDistance;
        footstepAudioSource.playOnAwake = false;
    }

    void Update()
    {
        if (characterController == null) return;

        CheckMovement();
        CheckRunning();

        if (isMoving)
        {
            UpdateFootsteps();
        }
        else
        {
            // Resetting the timer while standing still means a new walk waits a full interval
            // before its first step.
            stepTimer = 0f;
        }
    }

    private void CheckMovement()
    {
        Vector3 moveDirection = characterController.velocity;
        // Dropping y ignores vertical speed, so falling or jumping in place does not count as
        // walking. The 0.1 threshold filters out tiny drift.
        moveDirection.y = 0f;
        isMoving = moveDirection.magnitude > 0.1f;
    }

    private void CheckRunning()
    {
        if (controllerInput != null)
        {
            var isRunField = typeof(ControllerInput).GetField("isRun",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            // If the field is not found, isRunning keeps its previous value, which starts as
            // false.
            if (isRunField != null)
            {
                isRunning = (bool)isRunField.GetValue(controllerInput);
            }
        }

        currentStepInterval = isRunning ? runStepInterval : walkStepInterval;
    }

    private void UpdateFootsteps()
    {
        stepTimer += Time.deltaTime;

        float distanceMoved = Vector3.Distance(transform.position, lastStepPosition);

        // Both limits apply, and the slower one sets the pace. Example with a 0.5 s walk interval
        // and a 0.5 stepDistance: at 2 units/s, the distance is reached after 0.25 s, but the step
        // waits for the timer at 0.5 s. At 0.5 units/s, the timer is reached first, and the step
        // waits until 1 s, when 0.5 units have been covered.
        if (distanceMoved >= stepDistance && stepTimer >= currentStepInterval)
        {
            PlayFootstep();
            stepTimer = 0f;
            lastStepPosition = transform.position;
        }
    }

    private void PlayFootstep()
    {
        if (footstepAudioSource == null) return;

        string material = DetectGroundMaterial();

        AudioClip clipToPlay = null;
        if (material == "Stone")
        {
            if (stoneFootsteps != null && stoneFootsteps.Length > 0)
            {
                clipToPlay = stoneFootsteps[Random.Range(0, stoneFootsteps.Length)];
            }
        }
        else if (material == "Metal")
        {
            // If the ground is metal but the metal array is empty, nothing plays; this branch does
            // not fall back to stone clips.
            if (metalFootsteps != null && metalFootsteps.Length > 0)
            {
                clipToPlay = metalFootsteps[Random.Range(0, metalFootsteps.Length)];
            }
        }
        else
        {
            if (stoneFootsteps != null && stoneFootsteps.Length > 0)
            {
                clipToPlay = stoneFootsteps[Random.Range(0, stoneFootsteps.Length)];
            }
        }

        if (clipToPlay != null)
        {
            footstepAudioSource.PlayOneShot(clipToPlay);
        }
    }

    private string DetectGroundMaterial()
    {
        // The ray starts 0.1 above the pivot so it does not begin inside the floor. With the
        // default raycastDistance of 1.5, it reaches 1.4 below the pivot.
        Vector3 rayStart = transform.position + Vector3.up * 0.1f;
        RaycastHit hit;
        Vector3 rayDirection = Vector3.down;

        if (Physics.Raycast(rayStart, rayDirection, out hit, raycastDistance, groundLayer))
        {
            GameObject hitObject = hit.collider.gameObject;

            if (hitObject.CompareTag(stoneTag))
            {
                return "Stone";
            }
            else if (hitObject.CompareTag(metalTag))
            {
                return "Metal";
            }
            else
            {
                // Untagged ground and a missed raycast are both treated as stone.
                return "Stone";
            }
        }

        return "Stone";
    }
}
