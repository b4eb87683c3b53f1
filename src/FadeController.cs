using UnityEngine;
using System.Collections;

/// <summary>
/// Holds the screen fade, 1 black to 0 clear, and shows it on the CanvasGroup when one is set.
/// </summary>
public class FadeController : MonoBehaviour
{
    [SerializeField] private CanvasGroup canvasGroup;
    [SerializeField] private float fadeDuration = 1f;
    [SerializeField] private float fadeAmount = 1f;

    public void SetFade(float amount)
    {
        fadeAmount = Mathf.Clamp01(amount);

        if (canvasGroup != null)
        {
            canvasGroup.alpha = fadeAmount;
        }
    }

    /// <summary>
    /// Fades to clear over fadeDuration, then calls onComplete if given.
    /// </summary>
    public void FadeIn(System.Action onComplete)
    {
        StartCoroutine(FadeRoutine(onComplete));
    }

    private IEnumerator FadeRoutine(System.Action onComplete)
    {
        float startAmount = fadeAmount;
        float elapsedTime = 0f;

        while (elapsedTime < fadeDuration)
        {
            elapsedTime += Time.deltaTime;
            SetFade(Mathf.Lerp(startAmount, 0f, elapsedTime / fadeDuration));
            yield return null;
        }

        SetFade(0f);
        onComplete?.Invoke();
    }
}
