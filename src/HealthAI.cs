/*
 * Steers the object toward a target on the horizontal plane, turning to face it and moving until
 * it is within stoppingDistance. The target comes from the inspector or SetTarget, or is searched
 * for in Start and again on every Update while it is null. Movement goes through a
 * CharacterController when one is present and otherwise writes the transform directly. Any
 * Rigidbody is made kinematic with gravity off, so physics does not fight this positioning.
 */
using UnityEngine;

public class HealthAI : MonoBehaviour
{
    [Header("Target Settings")]
    [SerializeField] private Transform target;
    
    [Header("Movement Settings")]
    [SerializeField] private float moveSpeed = 3f;
    [SerializeField] private float rotationSpeed = 5f;
    [SerializeField] private float stoppingDistance = 2f;
    
    [Header("Look Settings")]
    [SerializeField] private bool lookAtTarget = true;
    [SerializeField] private bool moveTowardsTarget = true;
    
    private Vector3 velocity;
    private CharacterController characterController;
    private Rigidbody rb;

    private void Start()
    {
        characterController = GetComponent<CharacterController>();
        rb = GetComponent<Rigidbody>();
        
        if (rb != null)
        {
            rb.isKinematic = true;
            rb.useGravity = false;
        }
        
        if (target == null)
        {
            FindPlayerTarget();
        }
    }

    /// <summary>
    /// Tries each source in turn and stops at the first hit: the Player tag, an object named
    /// "Player", the non-public instance field player of the first InteractHandle read by
    /// reflection, then the first ControllerInput's transform. If all fail, target stays null.
    /// </summary>
    private void FindPlayerTarget()
    {
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player != null)
        {
            target = player.transform;
            return;
        }
        
        player = GameObject.Find("Player");
        if (player != null)
        {
            target = player.transform;
            return;
        }
        
        InteractHandle interactHandle = FindFirstObjectByType<InteractHandle>();
        if (interactHandle != null)
        {
            System.Reflection.FieldInfo playerField = typeof(InteractHandle).GetField("player", 
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            if (playerField != null)
            {
                GameObject handlePlayer = playerField.GetValue(interactHandle) as GameObject;
                if (handlePlayer != null)
                {
                    target = handlePlayer.transform;
                    return;
                }
            }
        }
        
        ControllerInput controllerInput = FindFirstObjectByType<ControllerInput>();
        if (controllerInput != null)
        {
            target = controllerInput.transform;
            return;
        }
    }

    void Update()
    {
        // Retried every frame so a player that appears later is picked up; the frame is skipped
        // while none is found.
        if (target == null) 
        {
            FindPlayerTarget();
            if (target == null)
            {
                return;
            }
        }
        
        // This is a full 3D distance that includes height, while turning and moving below use only
        // the horizontal part.
        float distance = Vector3.Distance(transform.position, target.position);
        
        if (lookAtTarget)
        {
            Vector3 directionToTarget = (target.position - transform.position).normalized;
            // Zeroing Y lets the object only turn around the vertical axis. The zero check skips a
            // target straight above or below, which would leave LookRotation a zero vector.
            directionToTarget.y = 0; 
            
            if (directionToTarget != Vector3.zero)
            {
                Quaternion targetRotation = Quaternion.LookRotation(directionToTarget);
                // Slerp clamps t to 0..1 and closes that fraction of the remaining angle each
                // frame. For example, 5 × 0.02 s gives 0.1, so a tenth of the gap closes per
                // frame; a t of 1 or more snaps at once.
                transform.rotation = Quaternion.Slerp(
                    transform.rotation, 
                    targetRotation, 
                    rotationSpeed * Time.deltaTime
                );
            }
        }
        
        if (moveTowardsTarget && distance > stoppingDistance)
        {
            Vector3 moveDirection = target.position - transform.position;
            moveDirection.y = 0; 
            
            // Under a 0.1 horizontal gap, for example a target almost overhead whose 3D distance
            // still exceeds stoppingDistance, movement is skipped for the frame.
            if (moveDirection.magnitude > 0.1f)
            {
                moveDirection.Normalize();
            }
            else
            {
                return;
            }
            
            // Scaling by deltaTime keeps speed frame-rate independent: moveSpeed 3 at 0.02 s moves
            // 0.06 units per frame.
            Vector3 movement = moveDirection * moveSpeed * Time.deltaTime;
            
            if (characterController != null)
            {
                // No vertical component is added here, so the object keeps its height either way.
                characterController.Move(movement);
            }
            else
            {
                transform.position += movement;
            }
        }
    }

    public void SetTarget(Transform newTarget)
    {
        target = newTarget;
    }

    public void SetMoveSpeed(float speed)
    {
        moveSpeed = speed;
    }

    public void SetStoppingDistance(float distance)
    {
        stoppingDistance = distance;
    }
}
