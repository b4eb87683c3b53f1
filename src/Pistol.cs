using UnityEngine;

/// <summary>
/// Pistol silah sistemi - Remote gibi mouse click ile ateş eder.
/// </summary>
public class Pistol : MonoBehaviour
{
    [Header("Shooting Settings")]
    [SerializeField] private float shootRange = 50f;
    [SerializeField] private LayerMask insectLayer;
    
    private Camera targetCamera;

    private void Start()
    {
        // Ana kamerayı bul
        if (targetCamera == null)
        {
            targetCamera = Camera.main;
        }
        
        // InsectLayer'ı otomatik belirle (eğer atanmamışsa)
        if (insectLayer == 0)
        {
            // A mask of 0 means none was set, so the Insect layer is looked up. If that layer is
            // missing the mask stays 0 and no shot hits.
            int insectLayerIndex = LayerMask.NameToLayer("Insect");
            if (insectLayerIndex != -1)
            {
                insectLayer = 1 << insectLayerIndex;
            }
        }
    }

    /// <summary>
    /// Ateş et - Player scriptinden çağrılabilir.
    /// </summary>
    public void Shoot()
    {
        // TargetCamera kontrolü
        if (targetCamera == null)
        {
            targetCamera = Camera.main;
            if (targetCamera == null)
            {
                return;
            }
        }

        // Raycast ile insect layer'da tara
        RaycastHit hit;
        // Casts from the screen centre up to shootRange against the insect layers only. It
        // destroys the collider's GameObject, which is the whole insect only when the collider
        // sits on its root.
        if (Physics.Raycast(targetCamera.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f)), out hit, shootRange, insectLayer))
        {
            // Insect'e çarpıldıysa onu yok et
            Destroy(hit.collider.gameObject);
        }
    }
}
