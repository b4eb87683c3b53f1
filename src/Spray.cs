using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// While the spray is held down it plays the spray sound and kills the insect at the screen centre
/// within sprayRange. It stops, as on a release, once its PickupItem is no longer in the hand.
/// </summary>
public class Spray : MonoBehaviour
{
    [Header("Spray Settings")]
    [SerializeField] private float sprayRange = 5f;
    [SerializeField] private LayerMask insectLayer;

    private bool isSpraying;
    private PickupItem pickupItem;

    private void Start()
    {
        pickupItem = GetComponent<PickupItem>();

        if (insectLayer == 0)
        {
            insectLayer = LayerMask.GetMask("Insect");
        }
    }

    public void OnSprayHold(InputAction.CallbackContext context)
    {
        if (context.started)
        {
            isSpraying = true;
        }
        else if (context.canceled)
        {
            StopSpraying();
        }
    }

    private void StopSpraying()
    {
        isSpraying = false;

        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.StopSpraySound();
        }
    }

    private void Update()
    {
        if (isSpraying && pickupItem != null && !pickupItem.isEquipped)
            StopSpraying();

        if (!isSpraying)
            return;

        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlaySpraySound();
        }

        RaycastHit hit;
        if (Physics.Raycast(Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f)), out hit, sprayRange, insectLayer))
        {
            Destroy(hit.collider.gameObject);
        }
    }
}
