/*
 * Pulls the assigned CharacterController down each frame with accumulated gravity, resetting
 * vertical velocity to -2 whenever it lands while falling.
 */
using UnityEngine;

public class Graviity : MonoBehaviour
{
    [SerializeField] private CharacterController controller;
    [SerializeField] private float gravity = -9.81f;
    private Vector3 velocity;

    void Update()
    {
        if (controller.isGrounded && velocity.y < 0)
        {
            velocity.y = -2f;
        }

        velocity.y += gravity * Time.deltaTime;
        controller.Move(velocity * Time.deltaTime);
    }
}
