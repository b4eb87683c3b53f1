using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

/// <summary>
/// Game Over ekranını yönetir.
/// </summary>
public class GameOverUI : MonoBehaviour
{
    [Header("UI References")]
    [SerializeField] private GameObject gameOverPanel;
    
    [Header("Audio Settings")]
    [SerializeField] private AudioClip gameOverSound;
    [SerializeField] private float delayBeforeMenu = 5f; // Game Over sesinden sonra menüye geçme süresi
    
    private AudioSource audioSource;
    private bool hasShown = false;

    private void Start()
    {
        // UI'yi başlangıçta gizle
        if (gameOverPanel != null)
        {
            // Hidden at Start so the panel only appears through ShowGameOver.
            gameOverPanel.SetActive(false);
        }
        
        // Ses kaynağını hazırla
        SetupAudioSource();
    }
    
    /// <summary>
    /// Ses kaynağını düzgün şekilde ayarlar.
    /// </summary>
    private void SetupAudioSource()
    {
        audioSource = GetComponent<AudioSource>();
        if (audioSource == null)
        {
            audioSource = gameObject.AddComponent<AudioSource>();
        }
        
        // 2D ses olarak ayarla (kulaklıktan duyulsun)
        audioSource.spatialBlend = 0f;
        // spatialBlend 0 keeps the sound at full volume wherever the listener is, and playOnAwake
        // off stops a reused source from playing on load.
        audioSource.playOnAwake = false;
    }

    /// <summary>
    /// Game Over ekranını gösterir ve ses çalar.
    /// </summary>
    public void ShowGameOver()
    {
        if (hasShown)
            return;
        
        // Latched so repeated calls neither replay the sound nor start a second scene load.
        hasShown = true;

        // UI paneli göster
        if (gameOverPanel != null)
        {
            gameOverPanel.SetActive(true);
        }
        
        // Ses çal
        PlayGameOverSound();
        
        // Delay sonrasında menüye geçiş yap
        StartCoroutine(LoadMenuAfterDelay());
    }
    
    /// <summary>
    /// Game Over sesini çalar.
    /// </summary>
    private void PlayGameOverSound()
    {
        if (audioSource != null && gameOverSound != null)
        {
            audioSource.PlayOneShot(gameOverSound);
        }
    }
    
    /// <summary>
    /// Belirlenen süre sonrası menüye yükler.
    /// </summary>
    private IEnumerator LoadMenuAfterDelay()
    {
        // WaitForSeconds uses scaled time, so with Time.timeScale at 0 the menu never loads.
        yield return new WaitForSeconds(delayBeforeMenu);
        // MainMenu must be in the build's scene list for LoadScene to find it.
        LoadMainMenu();
    }

    /// <summary>
    /// Ana menüye döner.
    /// </summary>
    private void LoadMainMenu()
    {
        // MainMenu scene'ine git (doğrudan scene yükle)
        SceneManager.LoadScene("MainMenu");
    }
}
