using UnityEngine;
using UnityEngine.InputSystem;
using System.Collections;

/// <summary>
/// Holds at most one PickupItem: picks it up into handPoint, returns it to where it was taken, and
/// forwards use, spray and power-repair input.
/// </summary>
public class InteractHandle : MonoBehaviour
{
    [Header("Animation Settings")]
    [SerializeField] private float pickupAnimationDuration = 0.5f;
    [SerializeField] private AnimationCurve pickupAnimationCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

    [Header("Distance Settings")]
    [SerializeField] private float maxDistanceFromOrigin = 10f;
    [SerializeField] private bool enableAutoReturn = true;

    [SerializeField] GameObject player;
    public Transform handPoint;
    
    public PickupItem currentItem;
    
    [Header("Electricity System")]
    [SerializeField] private ElectricitySystem electricitySystem;

    private Vector3 originalPosition;
    private Quaternion originalRotation;
    private Transform originalParent;
    /// <summary>
    /// True while a return animation runs; blocks a second unequip and the distance check until it
    /// finishes.
    /// </summary>
    private bool isDropping = false;

    public void InteractablePickup(InputAction.CallbackContext context)
    {
        if(context.started)
        {
            TryPickup();
        }
    }

    public void UseItem(InputAction.CallbackContext context)
    {
        if(context.started && currentItem != null)
        {
            currentItem.Use();
        }
    }

    public void HoldRepairElectricity(InputAction.CallbackContext context)
    {
        // Cari ElectricitySystem jika belum ada
        if (electricitySystem == null)
        {
            electricitySystem = FindFirstObjectByType<ElectricitySystem>();
        }

        if (electricitySystem == null)
        {
            return;
        }

        // Cek apakah PLN dan Generator OFF
        if (!electricitySystem.IsPowerOn())
        {
            if (context.started)
            {
                electricitySystem.OnHoldStarted();
            }
            else if (context.canceled)
            {
                electricitySystem.OnHoldCanceled();
            }
        }
    }

    public void HoldSpray(InputAction.CallbackContext context)
    {
        if (currentItem == null || currentItem.itemType != PickupItem.ItemType.Spray)
            return;

        Spray spray = currentItem.GetSpray();
        if (spray != null)
        {
            spray.OnSprayHold(context);
        }
    }

    

    private void Update()
    {
        // Fitur otomatis kembali jika terlalu jauh dari posisi awal
        if (enableAutoReturn && currentItem != null && !isDropping)
        {
            CheckDistanceFromOrigin();
        }
    }

    private void TryPickup()
    {
        // Jika sudah memegang item, drop/kembalikan ke posisi awal
        if (currentItem != null)
        {
            UnequipItem(currentItem);
            return;
        }

        Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f,0.5f,0));
        
        // Gunakan RaycastAll untuk cek semua hit, bukan hanya yang pertama
        RaycastHit[] hits = Physics.RaycastAll(ray, 3f);
        
        if (hits.Length == 0)
        {
            return;
        }

        PickupItem item = null;
        Collider itemHit = null;

        // Cari PickupItem di semua hit
        foreach (RaycastHit hit in hits)
        {
            // Coba dapatkan dari hit object itu sendiri
            item = hit.collider.GetComponent<PickupItem>();
            
            // Jika tidak ada, coba dari parent
            if (item == null)
            {
                item = hit.collider.GetComponentInParent<PickupItem>();
            }

            // Jika tidak ada juga, coba dari children
            if (item == null)
            {
                item = hit.collider.GetComponentInChildren<PickupItem>();
            }

            if (item != null)
            {
                itemHit = hit.collider;
                    break;
            }
        }

        if (item == null)
        {
            return;
        }

        // CEK: Apakah item sudah di-equip (sedang dipegang)
        if (item.isEquipped)
        {
            return;
        }

        // Pastikan collider aktif sebelum berinteraksi
        Collider itemCollider = item.GetComponent<Collider>();
        if (itemCollider == null && itemHit != null)
        {
            itemCollider = itemHit;
        }
        
        if (itemCollider != null && !itemCollider.enabled)
        {
            itemCollider.enabled = true;
        }

        // Simpan posisi dan parent original
        originalPosition = item.transform.position;
        originalRotation = item.transform.rotation;
        originalParent = item.transform.parent;

        currentItem = item;
        EquipItem(item);
    }

    private void EquipItem(PickupItem item)
    {
        // Set item agar tidak bisa di-pickup lagi saat dipegang
        item.isEquipped = true;

        // Nonaktifkan Rigidbody physics
        if (item.TryGetComponent<Rigidbody>(out var itemRB))
        {
            // Kinematic so physics does not pull the item out of the hand during the animation.
            itemRB.isKinematic = true;
        }

        // Disable collider
        if (item.TryGetComponent<Collider>(out var itemCollider))
        {
            itemCollider.enabled = false;
        }

        // Animasi pickup: perpindahan posisi ke tangan
        StartCoroutine(AnimatePickup(item));
    }

    private void UnequipItem(PickupItem item)
    {
        if (isDropping)
            return;

        isDropping = true;

        // Kembalikan item ke status tidak di-equip (bisa di-pickup lagi)
        item.isEquipped = false;

        // Aktifkan kembali Rigidbody physics
        if (item.TryGetComponent<Rigidbody>(out var itemRB))
        {
            itemRB.isKinematic = false;
        }

        // Enable collider kembali
        if (item.TryGetComponent<Collider>(out var itemCollider))
        {
            itemCollider.enabled = true;
        }

        // Animasi kembali ke posisi original dengan rotasi
        StartCoroutine(AnimateDrop(item));
    }

    /// <summary>
    /// Same as UnequipItem but without animation, for returns forced by distance.
    /// </summary>
    private void UnequipItemImmediate(PickupItem item)
    {
        if (isDropping)
            return;

        isDropping = true;

        // Kembalikan item ke status tidak di-equip (bisa di-pickup lagi)
        item.isEquipped = false;

        // Aktifkan kembali Rigidbody physics
        if (item.TryGetComponent<Rigidbody>(out var itemRB))
        {
            itemRB.isKinematic = false;
        }

        // Enable collider kembali
        if (item.TryGetComponent<Collider>(out var itemCollider))
        {
            itemCollider.enabled = true;
        }

        // Instant kembali ke posisi awal - UI langsung hilang
        item.transform.SetParent(originalParent);
        item.transform.position = originalPosition;
        item.transform.rotation = originalRotation;
        
        currentItem = null;
        isDropping = false;
    }

    private void CheckDistanceFromOrigin()
    {
        if (currentItem == null || player == null)
            return;

        // Measures the player's distance from where the item was picked up, not the item's own
        // position.
        float distanceFromOrigin = Vector3.Distance(originalPosition, player.transform.position);
        
        if (distanceFromOrigin > maxDistanceFromOrigin)
        {
            UnequipItemImmediate(currentItem);
        }
    }

    private IEnumerator AnimatePickup(PickupItem item)
    {
        Vector3 startPos = originalPosition;
        Quaternion startRot = originalRotation;
        // The hand target is sampled once, so the item flies to where handPoint was at the start;
        // the final parenting snaps it to the current hand.
        Vector3 targetPos = handPoint.position;
        Quaternion targetRot = handPoint.rotation;

        float elapsedTime = 0f;

        // Animasi perpindahan posisi dan rotasi
        while (elapsedTime < pickupAnimationDuration)
        {
            elapsedTime += Time.deltaTime;
            // Progress may pass 1 on the last frame; the curve is evaluated there and the snap
            // after the loop fixes the final pose.
            float progress = elapsedTime / pickupAnimationDuration;
            
            // Lerp posisi menggunakan animation curve untuk smoothness
            float curveMultiplier = pickupAnimationCurve.Evaluate(progress);
            item.transform.position = Vector3.Lerp(startPos, targetPos, curveMultiplier);
            item.transform.rotation = Quaternion.Lerp(startRot, targetRot, curveMultiplier);

            yield return null;
        }

        // Parent ke handPoint di akhir animasi
        item.transform.SetParent(handPoint);
        item.transform.localPosition = Vector3.zero;
        item.transform.localRotation = Quaternion.identity;
    }

    private IEnumerator AnimateDrop(PickupItem item)
    {
        // Unparent dulu agar controller bisa move sendiri
        item.transform.SetParent(null);

        Vector3 startPos = item.transform.position;
        Quaternion startRot = item.transform.rotation;
        Vector3 targetPos = originalPosition;
        Quaternion targetRot = originalRotation;

        float elapsedTime = 0f;

        while (elapsedTime < pickupAnimationDuration)
        {
            elapsedTime += Time.deltaTime;
            float progress = elapsedTime / pickupAnimationDuration;

            float curveMultiplier = pickupAnimationCurve.Evaluate(progress);
            item.transform.position = Vector3.Lerp(startPos, targetPos, curveMultiplier);
            item.transform.rotation = Quaternion.Lerp(startRot, targetRot, curveMultiplier);

            yield return null;
        }

        item.transform.SetParent(originalParent);
        item.transform.position = originalPosition;
        item.transform.rotation = originalRotation;

        if (item.TryGetComponent<Collider>(out var ItemCollider))
        {
            ItemCollider.enabled = true;
        }

        currentItem = null;
        isDropping = false;
        
        item.isEquipped = false;
    }
}
