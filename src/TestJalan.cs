/*
 * Moves this object across the XZ plane from the latest move input at five units per second,
 * logging each input reading.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class TestJalan : MonoBehaviour
{
    private Vector2 moveInput;

    public void OnMove(InputAction.CallbackContext context)
    {
        moveInput = context.ReadValue<Vector2>();

        Debug.Log(moveInput);
    }

    void Update()
    {
        MoveFunc();
    }

    private void MoveFunc()
    {
        transform.position += new Vector3(moveInput.x, 0, moveInput.y) * Time.deltaTime * 5;
    }
}
