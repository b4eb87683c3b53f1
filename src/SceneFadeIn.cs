/*
 * Starts each scene with a fade-in. It uses the assigned FadeController, or the first one found,
 * or a newly created one. It then sets the fade to 1 and calls FadeIn with no callback.
 */
using UnityEngine;

/// <summary>
/// Otomatik olarak fade efektini gösterir.
/// </summary>
public class SceneFadeIn : MonoBehaviour
{
    [Header("Fade Settings")]
    [SerializeField] private FadeController fadeController;
    
    private void Start()
    {
        // FadeController'ı bul
        if (fadeController == null)
        {
            fadeController = FindFirstObjectByType<FadeController>();
            
            if (fadeController == null)
            {
                // FadeController yoksa oluştur
                GameObject fadeObj = new GameObject("FadeController");
                fadeController = fadeObj.AddComponent<FadeController>();
            }
        }
        
        // Fade'i göster
        if (fadeController != null)
        {
            // Forcing 1 first makes the fade start fully covered, even when a found controller was
            // left at another value.
            fadeController.SetFade(1f); // Başlangıçta siyah
            fadeController.FadeIn(null);
        }
    }
}
