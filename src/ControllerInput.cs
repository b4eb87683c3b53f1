/*
 * Drives a first-person player from input callbacks and per-frame polling. Movement and run input
 * arrive through Input System callbacks or a touch run button. Update turns them into
 * CharacterController motion, a run and stamina cycle, body rotation toward the camera's heading,
 * and an interact prompt. The run flag, currentSpeed and currentStamina are shared by these steps,
 * so Update's order matters. Interact callbacks raycast from the view either to toggle one active
 * music box, with the cursor unlocked while it plays, or to start a coroutine that moves the
 * player through an ordered list of vent points, alternating direction on each use.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using System.Collections;
using System.Collections.Generic;
using Unity.Cinemachine;

public class ControllerInput : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private GameObject cameraFL;
    [SerializeField] private GameObject player;
    [SerializeField] private CharacterController cc;
    [SerializeField] private FixedButton runButton;
    
    [Header("Movement Settings")]
    [SerializeField] private float walkSpeed = 5f;
    [SerializeField] private float runSpeed = 5f;
    /// <summary>
    /// Set to walkSpeed at start and changed only by StartRunning and StopRunning; HandleMovement
    /// multiplies it by deltaTime each frame.
    /// </summary>
    private float currentSpeed;
    
    [Header("Run Settings")]
    private Vector2 moveInput;
    private bool isRun;
    /// <summary>
    /// Cleared when stamina runs out, so a held key must be released and pressed again, because
    /// only the started phase sets it back to true.
    /// </summary>
    private bool isRunPressed;
    
    [Header("Stamina Settings")]
    public float maxStamina = 100f;
    public float staminaRegenRate = 5f;
    public float currentStamina;
    
    [Header("Vent Interaction Settings")]
    [SerializeField] private LayerMask ventLayerMask;
    [SerializeField] private Transform[] ventTeleportPoints;
    [SerializeField] private float ventRaycastDistance = 5f;
    [SerializeField] private float teleportDelay = 0.1f;
    /// <summary>
    /// Blocks overlapping vent sequences; it is set once a sequence begins moving the player and
    /// cleared after its last point.
    /// </summary>
    private bool isTeleporting = false;
    
    /// <summary>
    /// Direction for the next vent sequence; it is flipped after each finished one.
    /// </summary>
    private bool isForward = true;
    [Header("Interact UI Settings")]
    [SerializeField] private GameObject interactUI;
    [SerializeField] private TMPro.TextMeshProUGUI interactText;
    [SerializeField] private float interactRaycastDistance = 5f;
    
    /// <summary>
    /// The one music box started here, or null; it is used to toggle that box off or to switch to
    /// another.
    /// </summary>
    private MusicBox currentActiveMusicBox;

    void Awake()
    {
        InitializeComponents();
    }

    /// <summary>
    /// Run input sets currentSpeed before movement uses it in the same frame, and stamina is
    /// drained or regenerated once this frame's run state is known.
    /// </summary>
    void Update()
    {
        HandleRunInput();
        HandleMovement();
        HandleRunStamina();
        HandlePlayerRotation();
        HandleInteractUI();
    }

    private void InitializeComponents()
    {
        currentSpeed = walkSpeed;
        currentStamina = maxStamina;

        // A mask of 0 means none was set in the Inspector, so the layer named Vent is used: layer
        // index 8 gives mask 1 << 8 = 256. If no such layer exists, the mask stays 0 and the vent
        // raycast hits nothing.
        if (ventLayerMask.value == 0)
        {
            int layerIndex = LayerMask.NameToLayer("Vent");
            if (layerIndex != -1)
            {
                ventLayerMask = 1 << layerIndex;
            }
        }
    }

    public void OnMove(InputAction.CallbackContext context)
    {
        moveInput = context.ReadValue<Vector2>();
    }

    public void OnRun(InputAction.CallbackContext context)
    {
        // Only the started and canceled phases change the flag, so the performed phase leaves the
        // run state alone.
        if (context.started)
        {
            isRunPressed = true;
        }
        else if (context.canceled)
        {
            isRunPressed = false;
        }
    }

    public void OnInteractVent(InputAction.CallbackContext context)
    {
        if (context.started)
        {
            TryInteractVent();
        }
    }

    public void OnInteractMusicBox(InputAction.CallbackContext context)
    {
        if (context.started)
        {
            TryInteractMusicBox();
        }
    }

    // Method untuk dipanggil dari UI button (kompatibel dengan FixedButton)
    public void SetRunPressed(bool pressed)
    {
        // Writes the same flag as OnRun, so either source can start or stop running;
        // HandleRunInput also reads runButton.Pressed on its own.
        isRunPressed = pressed;
    }

    private void TryInteractMusicBox()
    {
        // Casts through the centre of the main camera's view with a fixed reach of 5 units.
        Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
        if(Physics.Raycast(ray, out RaycastHit hit, 5f))
        {
            MusicBox musicBox = hit.collider.GetComponent<MusicBox>();
            if (musicBox != null)
            {
                
                // Jika music box yang sama sudah aktif, matikan
                if (currentActiveMusicBox == musicBox)
                {
                    musicBox.DeactivateMusicBox();
                    currentActiveMusicBox = null;
                    LockCursor();
                }
                // Jika ada music box lain yang aktif, matikan yang lama dan aktifkan yang baru
                else
                {
                    // When switching boxes, the cursor is locked for the old one and then unlocked
                    // for the new one, so it ends unlocked while any box is active.
                    if (currentActiveMusicBox != null)
                    {
                        currentActiveMusicBox.DeactivateMusicBox();
                        LockCursor();
                    }
                    musicBox.ActivateMusicBox();
                    currentActiveMusicBox = musicBox;
                    UnlockCursor();
                }
            }
        }
        else
        {
            // A ray that hits nothing stops the active box, while a hit on an object without a
            // MusicBox leaves it playing.
            if (currentActiveMusicBox != null)
            {
                currentActiveMusicBox.DeactivateMusicBox();
                currentActiveMusicBox = null;
                LockCursor();
            }
        }
    }

    private void LockCursor()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    private void UnlockCursor()
    {
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }

    private void HandleRunInput()
    {
        // Matikan semua input run jika stamina habis (stamina = 0)
        if (currentStamina <= 0)
        {
            // Clears both run sources, so running cannot resume from a held input.
            isRunPressed = false;
            if (runButton != null)
            {
                runButton.Pressed = false;
            }

            if (isRun)
            {
                StopRunning();
            }
            return;
        }

        // Baik pakai new Input System atau UI button
        bool shouldRun = isRunPressed || (runButton != null && runButton.Pressed);

        // StartRunning and StopRunning run only when the run flag flips, so currentSpeed is
        // rewritten only on a change.
        if (shouldRun && currentStamina > 0 && !isRun)
        {
            StartRunning();
        }
        else if (!shouldRun && isRun)
        {
            StopRunning();
        }
    }

    private void HandleMovement()
    {
        if (cameraFL == null || cc == null)
            return;

        // Only the camera's horizontal heading steers movement: with the camera pitched 45° down,
        // forward (0, -0.71, 0.71) flattens to (0, 0, 0.71).
        Vector3 camForward = cameraFL.transform.forward;
        Vector3 camRight = cameraFL.transform.right;
        camForward.y = 0;
        camRight.y = 0;

        // Normalising gives every non-zero input full speed, so a diagonal (1, 1) is no faster
        // than (0, 1) and a half-tilted stick moves as fast as a full one; zero input stays zero.
        Vector3 moveDirection = (camForward * moveInput.y + camRight * moveInput.x).normalized;
        cc.Move(moveDirection * currentSpeed * Time.deltaTime);
    }

    private void HandlePlayerRotation()
    {
        if (cameraFL == null || player == null)
            return;

        Vector3 camForward = cameraFL.transform.forward;
        camForward.y = 0;
        camForward.Normalize();

        // Looking straight up or down flattens the forward vector to zero, and the rotation is
        // then skipped rather than passed to LookRotation.
        if (camForward != Vector3.zero)
        {
            Quaternion targetRotation = Quaternion.LookRotation(camForward);
            // With t = deltaTime * 10, each frame at 60 fps closes about a sixth of the remaining
            // angle.
            player.transform.rotation = Quaternion.Slerp(player.transform.rotation, targetRotation, Time.deltaTime * 10f);
        }
    }

    private void StartRunning()
    {
        isRun = true;
        currentSpeed = runSpeed;
    }

    private void StopRunning()
    {
        isRun = false;
        currentSpeed = walkSpeed;
    }

    private void HandleRunStamina()
    {
        // Stamina drains only while running; every other frame, including one at zero stamina,
        // regenerates it.
        if (isRun && currentStamina > 0)
        {
            DrainStamina();
        }
        else
        {
            RegenerateStamina();
        }
    }

    private void DrainStamina()
    {
        // Fixed drain of 10 per second, so a full 100 lasts 10 seconds of running.
        float dashUsage = 10f;
        currentStamina -= dashUsage * Time.deltaTime;

        // Reaching zero ends running and clears both run inputs, so HandleRunInput takes its early
        // return on the next frame instead of restarting the run.
        if (currentStamina <= 0)
        {
            currentStamina = 0;
            StopRunning();
            isRunPressed = false;
            // Reset button state juga
            if (runButton != null)
            {
                runButton.Pressed = false;
            }
        }
    }

    private void RegenerateStamina()
    {
        if (currentStamina < maxStamina)
        {
            // At the default 5 per second, refilling from 0 to 100 takes 20 seconds; the clamp
            // stops the last frame from overshooting.
            currentStamina += staminaRegenRate * Time.deltaTime;
            currentStamina = Mathf.Clamp(currentStamina, 0, maxStamina);
        }
    }

    private void TryInteractVent()
    {
        if (isTeleporting)
            return;

        if (cameraFL == null)
            return;

        Ray ray = new Ray(cameraFL.transform.position, cameraFL.transform.forward);
        
        // Any collider on the vent mask within range starts the whole sequence; which vent was hit
        // does not choose the points.
        if (Physics.Raycast(ray, out RaycastHit hit, ventRaycastDistance, ventLayerMask))
        {
            StartCoroutine(TeleportSequence());
        }
    }

    private IEnumerator TeleportSequence()
    {
        if (isTeleporting)
            yield break;

        // Missing points, a missing controller or a missing player end the coroutine before
        // isTeleporting is set, so the flag is never left on.
        if (ventTeleportPoints == null || ventTeleportPoints.Length == 0)
        {
            yield break;
        }

        if (cc == null)
        {
            yield break;
            
        }

        if (player == null)
        {
            yield break;
        }

        isTeleporting = true;

        // Tentukan arah iterasi berdasarkan isForward
        int startIndex = isForward ? 0 : ventTeleportPoints.Length - 1;
        // Forward runs indices 0 to Length-1 and backward runs Length-1 down to 0: with three
        // points, one use visits 0, 1, 2 and the next visits 2, 1, 0.
        int endIndex = isForward ? ventTeleportPoints.Length - 1 : 0;
        int step = isForward ? 1 : -1;

        // Teleport berdasarkan urutan array
        for (int i = startIndex; isForward ? i <= endIndex : i >= endIndex; i += step)
        {
            Transform targetPoint = ventTeleportPoints[i];
            if (targetPoint == null)
            {
                // Null entries are skipped without a wait.
                continue;
            }

            Vector3 targetPosition = targetPoint.position;

            // Nonaktifkan CharacterController sementara untuk teleport
            cc.enabled = false;
            
            // Teleport langsung ke posisi
            player.transform.position = targetPosition;
            
            // Aktifkan kembali CharacterController
            cc.enabled = true;
            // The controller is disabled so the transform can be set directly. SyncTransforms then
            // pushes the new position to physics, and a zero Move refreshes the controller there.
            Physics.SyncTransforms();
            cc.Move(Vector3.zero);

            // Tunggu sebelum teleport berikutnya
            if (!(isForward && i >= endIndex || !isForward && i <= endIndex))
            {
                // The delay falls only between points, not after the last one, so three points
                // give two waits.
                yield return new WaitForSeconds(teleportDelay);
            }
        }

        // Toggle arah untuk pemakaian berikutnya
        isForward = !isForward;

        isTeleporting = false;
    }

    private void HandleInteractUI()
    {
        if (cameraFL == null)
        {
            HideInteractUI();
            return;
        }

        // This ray has no layer mask, so the first collider on any layer decides whether the
        // prompt shows.
        Ray ray = new Ray(cameraFL.transform.position, cameraFL.transform.forward);
        
        // Raycast dengan jarak custom untuk kontrol area deteksi
        bool hitDetected = Physics.Raycast(ray, out RaycastHit hit, interactRaycastDistance);
        
        // The hit collider, its direct parent and then the hierarchy root are checked for the
        // Interact tag, so a tagged root shows the prompt for any child collider.
        if (hitDetected)
        {
            // Cek apakah objek atau salah satu parent punya tag "Interact"
            GameObject interactableObject = null;
            
            // Cek collider object itu sendiri
            if (hit.collider.CompareTag("Interact"))
            {
                interactableObject = hit.collider.gameObject;
            }
            // Atau cek parent
            else if (hit.collider.transform.parent != null && hit.collider.transform.parent.CompareTag("Interact"))
            {
                interactableObject = hit.collider.transform.parent.gameObject;
            }
            // Atau cek root parent
            else if (hit.collider.transform.root != null && hit.collider.transform.root.CompareTag("Interact"))
            {
                interactableObject = hit.collider.transform.root.gameObject;
            }
            
            // Jika objek memiliki tag "Interact", tampilkan UI
            if (interactableObject != null)
            {
                ShowInteractUI();
            }
            else
            {
                HideInteractUI();
            }
        }
        else
        {
            HideInteractUI();
        }
    }

    private void ShowInteractUI()
    {
        if (interactUI != null)
        {
            interactUI.SetActive(true);
        }

        // Atur teks interact ke E
        if (interactText != null)
        {
            // The text is set on every show; hiding only deactivates the object.
            interactText.text = "E";
        }
    }

    private void HideInteractUI()
    {
        if (interactUI != null)
        {
            interactUI.SetActive(false);
        }
    }
}
