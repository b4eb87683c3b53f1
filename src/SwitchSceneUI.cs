/*
 * Shows a "Day N" panel for displayDuration seconds once GameMaster's timer reaches triggerTime,
 * and plays a sound when it appears and when it disappears. Update fires the trigger once per
 * cycle. It re-arms the trigger when the timer falls below the previous frame's value, which it
 * treats as the day wrapping. A coroutine hides the panel after the delay and clears isDisplaying,
 * which blocks a new trigger while the panel is up.
 */
using UnityEngine;
using TMPro;

public class SwitchSceneUI : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private GameObject switchSceneUI;
    [SerializeField] private TextMeshProUGUI dayText;
    [SerializeField] private GameMaster gameMaster;

    [Header("Settings")]
    [SerializeField] private float displayDuration = 5f;
    [SerializeField] private float triggerTime = 300f;

    [Header("Audio Settings")]
    [SerializeField] private AudioClip uiAppearSound;
    [SerializeField] private AudioClip uiDisappearSound;
    private AudioSource audioSource;

    private bool hasTriggered = false;
    private bool isDisplaying = false;
    private float lastTimer = 0f;

    private void Start()
    {
        if (gameMaster == null)
        {
            gameMaster = GameMaster.Instance;
        }

        if (switchSceneUI != null)
        {
            switchSceneUI.SetActive(false);
        }

        if (dayText == null)
        {
            dayText = GetComponentInChildren<TextMeshProUGUI>();
        }

        if (gameMaster != null)
        {
            // Seeding lastTimer with the current value keeps the first Update from reading a drop
            // and re-arming.
            lastTimer = gameMaster.timer;
        }

        SetupAudioSource();
    }

    private void SetupAudioSource()
    {
        audioSource = GetComponent<AudioSource>();
        if (audioSource == null)
        {
            audioSource = gameObject.AddComponent<AudioSource>();
        }

        // A spatialBlend of 0 plays the UI sounds in 2D, so the listener's position does not
        // matter.
        audioSource.spatialBlend = 0f;
        audioSource.playOnAwake = false;
    }

    private void Update()
    {
        if (gameMaster == null || switchSceneUI == null)
            return;

        float currentTimer = gameMaster.timer;

        // Example with triggerTime 300: the panel shows when the timer passes 300. When the next
        // day's timer restarts below the last value, the trigger re-arms, and the panel shows
        // again at 300. If the timer never reaches triggerTime during a cycle, the panel does not
        // show that cycle.
        if (!hasTriggered && currentTimer >= triggerTime)
        {
            TriggerSwitchSceneUI();
        }

        if (hasTriggered && currentTimer < lastTimer)
        {
            hasTriggered = false;
        }

        lastTimer = currentTimer;
    }

    private void TriggerSwitchSceneUI()
    {
        // Returning before hasTriggered is set means Update keeps retrying each frame. It shows
        // the panel again once the current one hides, if the timer is still at or above
        // triggerTime.
        if (isDisplaying)
            return;

        hasTriggered = true;
        isDisplaying = true;

        UpdateDayText();

        if (switchSceneUI != null)
        {
            switchSceneUI.SetActive(true);
        }

        PlayAppearSound();

        StartCoroutine(HideUIAfterDelay());
    }

    private System.Collections.IEnumerator HideUIAfterDelay()
    {
        // WaitForSeconds counts scaled time, so a Time.timeScale of zero keeps the panel open.
        yield return new WaitForSeconds(displayDuration);

        PlayDisappearSound();

        if (switchSceneUI != null)
        {
            switchSceneUI.SetActive(false);
        }

        isDisplaying = false;
    }

    private void PlayAppearSound()
    {
        if (audioSource != null && uiAppearSound != null)
        {
            audioSource.PlayOneShot(uiAppearSound);
        }
    }

    private void PlayDisappearSound()
    {
        if (audioSource != null && uiDisappearSound != null)
        {
            audioSource.PlayOneShot(uiDisappearSound);
        }
    }

    private void UpdateDayText()
    {
        if (dayText != null && gameMaster != null)
        {
            // currentDay is shown one higher, so a value of 0 displays as "Day 1".
            int currentDay = gameMaster.currentDay + 1; 
            dayText.text = "Day " + currentDay.ToString();
        }
    }
}
