using UnityEngine;
using UnityEngine.UI;
using Unity.Cinemachine;

public class MusicBox : MonoBehaviour
{
    [SerializeField] private Image[] musicBoxImages; // Birden fazla image olabilir
    
    [Header("Music Box Settings")]
    [SerializeField] private float maxMusicBoxLevel = 10f; // Maksimum seviye (saniye cinsinden)
    
    [Header("References")]
    [SerializeField] private CinemachineCamera musicBoxCamera;
    [SerializeField] private RotateBox rotateBox;
    
    [Header("3D Audio Settings")]
    [SerializeField] private AudioClip rotateSound;
    [SerializeField] private float audioMinDistance = 5f;
    [SerializeField] private float audioMaxDistance = 50f;
    
    private AudioSource rotateAudioSource;
    /// <summary>
    /// Ranges from 0 to maxMusicBoxLevel. At drain rate 1 a full box of 10 empties in 10 seconds,
    /// and at 0.5 it takes 20.
    /// </summary>
    private float currentMusicBoxLevel;
    private bool isMusicBoxActive = false;
    private bool isMusicBoxEmpty = false;
    /// <summary>
    /// While set, Update skips draining and SadHealth changes, and the box can be neither wound nor
    /// activated.
    /// </summary>
    private bool isPowerOutage = false;
    
    [SerializeField] private SadHealth sadHealth;

    private void Start()
    {
        // Maksimum seviyeye hemen yüksel
        currentMusicBoxLevel = maxMusicBoxLevel;
        
        // Music Box audio sources'ı ayarla
        SetupAudioSources();

        // SadHealth'i otomatik bul (eğer atanmamışsa)
        if (sadHealth == null)
        {
            sadHealth = FindFirstObjectByType<SadHealth>();
        }

        // RotateBox'u otomatik bul (eğer atanmamışsa)
        if (rotateBox == null)
        {
            rotateBox = GetComponentInChildren<RotateBox>();
        }

        // Kamerayı otomatik bul (eğer atanmamışsa)
        if (musicBoxCamera == null)
        {
            musicBoxCamera = GetComponentInChildren<CinemachineCamera>();
        }

        UpdateMusicBoxImages();
    }
    
    private void SetupAudioSources()
    {
        // Rotate ses kaynağı
        rotateAudioSource = GetComponent<AudioSource>();
        if (rotateAudioSource == null)
        {
            rotateAudioSource = gameObject.AddComponent<AudioSource>();
        }
        
        Setup3DAudio(rotateAudioSource);
        // Loops so the rotate sound holds for as long as the level stays above zero.
        rotateAudioSource.loop = true;
        rotateAudioSource.playOnAwake = false;
        
    }
    
    /// <summary>
    /// Audio source'u 3D ses için ayarlar.
    /// </summary>
    private void Setup3DAudio(AudioSource source)
    {
        source.spatialBlend = 1f; // Tam 3D
        source.rolloffMode = AudioRolloffMode.Logarithmic; // Gerçekçi mesafe azalması
        source.minDistance = audioMinDistance; // Bu mesafede maksimum ses
        source.maxDistance = audioMaxDistance; // Bu mesafeden sonra ses kesilir
    }

    private void Update()
    {
        // Power outage durumunda
        if (isPowerOutage)
        {
            // During an outage the level stays at 0 and changes neither itself nor SadHealth.
            UpdateMusicBoxImages();
            StopRotateSound();
            return;
        }
        
        // Music box aktif değilken seviye düşer
        if (!isMusicBoxActive)
        {
            // Level'dan drain oranını al (varsayılan 1.0)
            float drainRate = 1f;
            // Without a GameMaster or a current level the drain falls back to 1 per second.
            if (GameMaster.Instance != null && GameMaster.Instance.currentLevel != null)
            {
                drainRate = GameMaster.Instance.currentLevel.levelDrainRate;
            }
            
            // Drains only while the box is not active, so the level never drops while RotateBox is
            // winding it.
            currentMusicBoxLevel -= drainRate * Time.deltaTime;
            currentMusicBoxLevel = Mathf.Clamp(currentMusicBoxLevel, 0f, maxMusicBoxLevel);
        }

        // Music box seviyesi 0'dan büyükse, rotate sesi çal
        if (currentMusicBoxLevel > 0f)
        {
            // The sound follows the level, not whether the box is active, so it also plays while
            // the box drains.
            PlayRotateSound();
        }
        else
        {
            StopRotateSound();
        }

        UpdateMusicBoxImages();

        // Music box boşaldıysa
        if (currentMusicBoxLevel <= 0f && !isMusicBoxEmpty)
        {
            // isMusicBoxEmpty only tracks the edge, so OnMusicBoxEmpty runs once each time the
            // level reaches 0.
            OnMusicBoxEmpty();
        }
        else if (currentMusicBoxLevel > 0f && isMusicBoxEmpty)
        {
            isMusicBoxEmpty = false;
        }

        // SadHealth artışı (music box doluyken)
        if (currentMusicBoxLevel > 0f && sadHealth != null)
        {
            // SadHealth rises every frame the box holds any level and falls every frame it is at
            // 0.
            sadHealth.IncreaseHealthPerSecond(Time.deltaTime);
        }
        else
        {
            // Music box boşsa sadHealth azaltır
            if (currentMusicBoxLevel <= 0f && sadHealth != null)
            {
                sadHealth.DecreaseHealthPerSecond(Time.deltaTime);
            }
        }
    }

    /// <summary>
    /// Music box'u aktif eder. Remote'da kullanılır.
    /// </summary>
    public void ActivateMusicBox()
    {
        // Power outage varsa aktif edilemez
        if (isPowerOutage)
            return;

        // Repeated activation is ignored. A box already active when an outage starts stays active.
        if (isMusicBoxActive)
            return;

        isMusicBoxActive = true;

        // Kamerayı aç
        if (musicBoxCamera != null)
        {
            // Priority 2, against the 0 set on deactivate, lets this camera win over live cameras
            // of lower priority.
            musicBoxCamera.Priority = 2;
        }

        // RotateBox'u aktif et
        if (rotateBox != null)
        {
            // Hands this box to RotateBox before enabling it, so the first wound frame already has
            // a target.
            rotateBox.SetMusicBox(this);
            rotateBox.enabled = true;
        }
    }

    /// <summary>
    /// Music box'u kapatır.
    /// </summary>
    public void DeactivateMusicBox()
    {
        if (!isMusicBoxActive)
            return;

        isMusicBoxActive = false;

        // Kamerayı kapat
        if (musicBoxCamera != null)
        {
            musicBoxCamera.Priority = 0;
        }

        // RotateBox'u kapat
        if (rotateBox != null)
        {
            rotateBox.enabled = false;
        }
    }

    /// <summary>
    /// Rotate sesini çalar (loop).
    /// </summary>
    private void PlayRotateSound()
    {
        if (rotateAudioSource != null && rotateSound != null)
        {
            // Restarts only when stopped or on a different clip, so calling this every frame does
            // not restart the loop.
            if (!rotateAudioSource.isPlaying || rotateAudioSource.clip != rotateSound)
            {
                rotateAudioSource.clip = rotateSound;
                rotateAudioSource.loop = true;
                rotateAudioSource.Play();
            }
        }
    }

    /// <summary>
    /// Rotate sesini durdurur.
    /// </summary>
    private void StopRotateSound()
    {
        if (rotateAudioSource != null && rotateAudioSource.isPlaying)
        {
            rotateAudioSource.Stop();
        }
    }

    /// <summary>
    /// Music box seviyesini artırır. RotateBox tarafından çağrılır.
    /// </summary>
    public void IncreaseMusicBoxLevel(float amount)
    {
        // Power outage varsa artmaz
        if (isPowerOutage)
            return;
        
        currentMusicBoxLevel += amount;
        // Clamped, so winding past the maximum is discarded.
        currentMusicBoxLevel = Mathf.Clamp(currentMusicBoxLevel, 0f, maxMusicBoxLevel);
    }

    /// <summary>
    /// Music box image'larının fill amount değerini günceller.
    /// </summary>
    private void UpdateMusicBoxImages()
    {
        if (musicBoxImages == null || musicBoxImages.Length == 0)
            return;

        // Seviyeyi 0-1 arası normalize et
        float normalizedLevel = currentMusicBoxLevel / maxMusicBoxLevel;
        // Keeps the fill within 0 to 1, so a level of 2.5 out of 10 fills a quarter.
        normalizedLevel = Mathf.Clamp01(normalizedLevel);

        // Tüm image'ları güncelle
        foreach (Image img in musicBoxImages)
        {
            if (img != null)
            {
                img.fillAmount = normalizedLevel;
            }
        }
    }

    /// <summary>
    /// Music box boşaldığında çağrılır.
    /// </summary>
    private void OnMusicBoxEmpty()
    {
        isMusicBoxEmpty = true;
    }

    /// <summary>
    /// Power outage olduğunda çağrılır - music box'u devre dışı bırakır.
    /// </summary>
    public void SetPowerOutage()
    {
        // Power outage aktif olduğu için music box'u sıfırla ve devre dışı bırak
        isPowerOutage = true;
        currentMusicBoxLevel = 0f;
        isMusicBoxEmpty = true;
        
        // UI'ı güncelle
        UpdateMusicBoxImages();
    }
    
    /// <summary>
    /// Gücü geri yükler - music box'u tekrar kullanılabilir hale getirir.
    /// </summary>
    public void RestorePower()
    {
        // Power outage kapatıldı - music box'u normal çalışmaya hazırla
        isPowerOutage = false;
        // Restoring power refills to the maximum rather than to the level held before the outage.
        currentMusicBoxLevel = maxMusicBoxLevel;
        isMusicBoxEmpty = false;
        
        // UI'ı güncelle
        UpdateMusicBoxImages();
    }

    /// <summary>
    /// Music box'un boş olup olmadığını kontrol eder. RotateBox tarafından çağrılbilir.
    /// </summary>
    public bool IsMusicBoxEmpty()
    {
        return currentMusicBoxLevel <= 0f;
    }

    /// <summary>
    /// Şu anki music box seviyesini döndürür.
    /// </summary>
    public float GetCurrentLevel()
    {
        return currentMusicBoxLevel;
    }
}
