using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Electronic Gagang objesini mouse hareketiyle döndürür (Resident Evil loading wheel gibi).
/// Sadece saat yönünde döner.
/// </summary>
public class RotateBox : MonoBehaviour
{
    [Header("Rotation Settings")]
    [SerializeField] private Transform gagangTransform; // Döndürülecek obje (Electronic Gagang)
    [SerializeField] private float rotationSensitivity = 1f; // Mouse hassasiyeti
    [SerializeField] private float musicBoxIncreaseRate = 0.1f; // Müzik kutusu artış oranı (360 derece başına)
    [SerializeField] private bool clockwiseOnly = true; // Sadece saat yönünde dön
    [SerializeField] private Camera targetCamera; // Ana kamera referansı
    
    private MusicBox musicBox;
    private bool isRotating = false;
    private bool isFirstFrame = true;
    private Vector2 lastMousePosition;
    private float totalRotation = 0f; // Toplam dönüş açısı

    private void Start()
    {
        if (gagangTransform == null)
        {
            gagangTransform = transform;
        }
        
        // Ana kamerayı bul
        if (targetCamera == null)
        {
            targetCamera = Camera.main;
        }
        
        // Stays off until MusicBox.ActivateMusicBox enables it.
        enabled = false;
    }

    private void Update()
    {
        if (!isRotating)
        {
            return;
        }

        if (Mouse.current == null)
        {
            return;
        }
        
        if (targetCamera == null)
        {
            return;
        }
        
        if (gagangTransform == null)
        {
            return;
        }

        Vector2 currentMousePosition = Mouse.current.position.ReadValue();

        if (isFirstFrame)
        {
            lastMousePosition = currentMousePosition;
            isFirstFrame = false;
            // The first frame after enabling only records the cursor, so a stale position does not
            // count as a turn.
            return;
        }

        // Gagang'ın world pozisyonunu screen pozisyonuna çevir (ana kameradan)
        Vector3 gagangWorldPos = targetCamera.WorldToScreenPoint(gagangTransform.position);
        // Angles are taken around the handle's on-screen position, so the cursor must circle it
        // rather than just move.
        Vector2 gagangScreenPos = new Vector2(gagangWorldPos.x, gagangWorldPos.y);

        // Mouse pozisyonundan gagang pozisyonuna vektörler
        Vector2 fromGagangToLast = lastMousePosition - gagangScreenPos;
        Vector2 fromGagangToCurrent = currentMousePosition - gagangScreenPos;

        // Açı hesaplama
        float lastAngle = Mathf.Atan2(fromGagangToLast.y, fromGagangToLast.x) * Mathf.Rad2Deg;
        float currentAngle = Mathf.Atan2(fromGagangToCurrent.y, fromGagangToCurrent.x) * Mathf.Rad2Deg;

        // Açı farkı
        float angleDifference = Mathf.DeltaAngle(currentAngle, lastAngle);

        // Sadece saat yönünde (pozitif değerler)
        if (clockwiseOnly && angleDifference < 0)
        {
            // Screen y points up, so only a fall in the Atan2 angle (clockwise) counts. DeltaAngle
            // wraps into -180 to 180, so crossing the ±180 line is no jump. Reverse motion is
            // dropped and the reference moves on.
            lastMousePosition = currentMousePosition;
            return; // Saatin tersine dönüşü görmezden gel
        }

        // Rotasyon uygula (saat yönünde)
        if (Mathf.Abs(angleDifference) > 0.1f) // Küçük threshold
        {
            // Changes of 0.1 degrees or less are skipped, yet the reference still moves on at the
            // end, so very slow circling adds nothing.
            float rotationAmount = angleDifference * rotationSensitivity;
            
            // Saat yönünde olmayan değerleri sıfırla
            if (clockwiseOnly && rotationAmount < 0)
            {
                rotationAmount = 0f;
            }
            
            if (rotationAmount > 0) // Sadece pozitif değerleri uygula
            {
                // Z ekseni etrafında döndür
                gagangTransform.Rotate(0f, 0f, rotationAmount);

                // Toplam dönüşü güncelle (pozitif olarak, sadece saat yönü)
                totalRotation += rotationAmount;

                // Music box seviyesini artır (saat yönünde dönüş miktarına göre)
                if (musicBox != null)
                {
                    // One full turn adds musicBoxIncreaseRate, so 90 degrees at rate 0.1 and
                    // sensitivity 1 adds 0.025. Sensitivity scales both the visual turn and the
                    // gain.
                    float musicBoxIncrease = (rotationAmount / 360f) * musicBoxIncreaseRate;
                    // Sadece saat yönündeki artışı uygula
                    if (musicBoxIncrease > 0)
                    {
                        musicBox.IncreaseMusicBoxLevel(musicBoxIncrease);
                    }
                }
            }
        }

        lastMousePosition = currentMousePosition;
    }

    private void OnEnable()
    {
        // Re-enabling resets first-frame handling, so cursor movement made while disabled is
        // ignored.
        isRotating = true;
        isFirstFrame = true;
        totalRotation = 0f;
    }

    private void OnDisable()
    {
        isRotating = false;
        isFirstFrame = true;
        totalRotation = 0f;
    }

    /// <summary>
    /// MusicBox referansını ayarlar. MusicBox.cs tarafından çağrılır.
    /// </summary>
    public void SetMusicBox(MusicBox box)
    {
        musicBox = box;
    }
}
