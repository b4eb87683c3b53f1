/*
 * Locks and hides the cursor when the left or right mouse button is clicked, and frees it when
 * Escape is pressed or while a ControllerInput reports an active music box. Update first re-reads
 * Cursor.lockState so that locks set by other code count. It then checks the music box through
 * reflection on a private field, and that check overrides the key and mouse checks. LockCursor and
 * UnlockCursor keep the lock mode, the visibility and the cached flag in step, and SetLockCursor
 * lets other scripts call them directly.
 */
using UnityEngine;

public class CameraToCursor : MonoBehaviour
{
    [Header("Cursor Settings")]
    [SerializeField] private bool lockCursorOnStart = true;

    /// <summary>
    /// Follows Cursor.lockState at the top of every Update, so a lock set elsewhere counts too.
    /// </summary>
    private bool isCursorLocked = false;

    void Start()
    {
        if (lockCursorOnStart)
        {
            LockCursor();
        }
    }

    void Update()
    {
        isCursorLocked = Cursor.lockState == CursorLockMode.Locked;

        // The scene search and the reflection lookup run every frame. If no ControllerInput
        // exists, or no field named "currentActiveMusicBox" is found, the music box counts as
        // inactive.
        ControllerInput controllerInput = FindFirstObjectByType<ControllerInput>();
        bool isMusicBoxActive = false;
        
        if (controllerInput != null)
        {
            var musicBoxField = typeof(ControllerInput).GetField("currentActiveMusicBox",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            if (musicBoxField != null)
            {
                isMusicBoxActive = musicBoxField.GetValue(controllerInput) != null;
            }
        }

        if (isMusicBoxActive)
        {
            if (isCursorLocked)
            {
                UnlockCursor();
            }
            // Returning here means a click cannot relock the cursor while a music box is active.
            return;
        }

        // Keyboard.current and Mouse.current are null when no such device is present, so each
        // device is checked before it is read.
        if (UnityEngine.InputSystem.Keyboard.current != null && 
            UnityEngine.InputSystem.Keyboard.current.escapeKey.wasPressedThisFrame)
        {
            if (isCursorLocked)
            {
                UnlockCursor();
            }
        }

        if (UnityEngine.InputSystem.Mouse.current != null)
        {
            if (UnityEngine.InputSystem.Mouse.current.leftButton.wasPressedThisFrame ||
                UnityEngine.InputSystem.Mouse.current.rightButton.wasPressedThisFrame)
            {
                if (!isCursorLocked)
                {
                    LockCursor();
                }
            }
        }
    }

    private void LockCursor()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        isCursorLocked = true;
    }

    private void UnlockCursor()
    {
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        isCursorLocked = false;
    }

    /// <summary>
    /// A lock set through this method is undone on the next frame if a music box is active.
    /// </summary>
    public void SetLockCursor(bool lockCursor)
    {
        if (lockCursor)
        {
            LockCursor();
        }
        else
        {
            UnlockCursor();
        }
    }
}
