/*
 * Runs a repeating power-outage cycle. While power is on, a timer counts up; at the threshold the
 * lights go off, the lift, gamma and gain overrides and the flashlight switch on, the television
 * and music box get SetPowerOutage, and all three emotion bars lose one fall step. While dark,
 * every frame drains each bar at the level's fall rate. Power comes back only after a hold started
 * by OnHoldStarted runs unbroken for a random duration; OnHoldCanceled discards that progress.
 * RestorePower undoes each step and starts a fresh random countdown.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;
using TMPro;

public class ElectricitySystem : MonoBehaviour
{
    [Header("Timing Settings")]
    [SerializeField] private float firstPowerOutageTime = 60f;
    [SerializeField] private float minRandomTime = 30f;
    [SerializeField] private float maxRandomTime = 60f;
    
    [Header("Hold Settings")]
    [SerializeField] private float minHoldDuration = 2f;
    [SerializeField] private float maxHoldDuration = 5f;
    
    [Header("Light Settings")]
    [SerializeField] private Light[] lightSpots;
    
    [Header("Post Processing")]
    [SerializeField] private Volume globalVolume;
    
    [Header("Health References")]
    [SerializeField] private AngryHealth angryHealth;
    [SerializeField] private SmileHealth smileHealth;
    [SerializeField] private SadHealth sadHealth;
    
    [Header("Device References")]
    [SerializeField] private Television television;
    [SerializeField] private MusicBox musicBox;
    
    [Header("Flashlight Settings")]
    [SerializeField] private GameObject flashlight;
    
    [Header("Hold UI Settings")]
    [SerializeField] private GameObject holdUI;
    [SerializeField] private TextMeshProUGUI holdTimeText;
    
    [Header("3D Audio Settings")]
    [SerializeField] private AudioClip powerOutageSound;
    [SerializeField] private AudioClip powerRestoreSound;
    [SerializeField] private float audioMinDistance = 5f;
    [SerializeField] private float audioMaxDistance = 50f;
    
    private AudioSource audioSource;
    
    private bool isPowerOn = true;
    /// <summary>
    /// Counts seconds since the last outage or restore; both reset it, and it is compared only
    /// while power is on.
    /// </summary>
    private float timer = 0f;
    private float nextPowerOutageTime;
    private bool hasPowerOutageOccurred = false;
    /// <summary>
    /// Outages change only this override's parameter flags, so the dark look uses whatever values
    /// are set on it.
    /// </summary>
    private LiftGammaGain liftGammaGain;
    
    private float holdDuration;
    /// <summary>
    /// Seconds of the current unbroken hold, measured against holdDuration; both matter only while
    /// power is off.
    /// </summary>
    private float holdProgress;
    private bool isHolding;
    
    void Start()
    {
        flashlight.SetActive(false);
        nextPowerOutageTime = firstPowerOutageTime;
        
        if (holdUI != null)
        {
            holdUI.SetActive(false);
        }
        
        SetupAudioSource();
        
        if (lightSpots == null || lightSpots.Length == 0)
        {
            lightSpots = FindObjectsByType<Light>(FindObjectsSortMode.None);
        }
        
        if (globalVolume == null)
        {
            globalVolume = FindFirstObjectByType<Volume>();
        }
        
        SetupPostProcessing();
        
        if (angryHealth == null)
        {
            angryHealth = FindFirstObjectByType<AngryHealth>();
        }
        
        if (smileHealth == null)
        {
            smileHealth = FindFirstObjectByType<SmileHealth>();
        }
        
        if (sadHealth == null)
        {
            sadHealth = FindFirstObjectByType<SadHealth>();
        }
        
        if (television == null)
        {
            television = FindFirstObjectByType<Television>();
        }
        
        if (musicBox == null)
        {
            musicBox = FindFirstObjectByType<MusicBox>();
        }
        
        SetLightsState(true);
    }
    
    private void SetupAudioSource()
    {
        audioSource = GetComponent<AudioSource>();
        if (audioSource == null)
        {
            audioSource = gameObject.AddComponent<AudioSource>();
        }
        
        // Fully 3D sound that fades logarithmically between the min and max distances, so both
        // clips are heard from this object's position.
        audioSource.spatialBlend = 1f;
        audioSource.rolloffMode = AudioRolloffMode.Logarithmic;
        audioSource.minDistance = audioMinDistance;
        audioSource.maxDistance = audioMaxDistance;
        audioSource.playOnAwake = false;
        audioSource.loop = false;
    }
    
    void Update()
    {
        timer += Time.deltaTime;
        
        if (isPowerOn)
        {
            if (timer >= nextPowerOutageTime)
            {
                PowerOutage();
            }
        }
        else
        {
            // The drain runs before the hold is tested, so even the frame that restores power
            // still drains.
            DrainAllHealth();
            
            if (isHolding)
            {
                // Progress grows only on frames spent holding; a 3.2-second duration needs 3.2
                // seconds of unbroken holding.
                holdProgress += Time.deltaTime;
                UpdateHoldUI();
                
                if (holdProgress >= holdDuration)
                {
                    RestorePower();
                }
            }
            else
            {
                HideHoldUI();
            }
        }
    }
    
    public void OnHoldStarted()
    {
        // Ignored while power is on or a hold is already running, so a repeated start cannot reset
        // progress partway through.
        if (!isPowerOn && !isHolding)
        {
            isHolding = true;
            holdProgress = 0f;
            ShowHoldUI();
        }
    }
    
    public void OnHoldCanceled()
    {
        if (isHolding)
        {
            isHolding = false;
            holdProgress = 0f;
            HideHoldUI();
        }
    }
    
    private void SetupPostProcessing()
    {
        if (globalVolume == null)
        {
            return;
        }
        
        // TryGet reuses an existing LiftGammaGain and adds one only when the profile lacks it;
        // with a null profile the field stays null and SetPostProcessingState does nothing.
        if (globalVolume.profile != null && !globalVolume.profile.TryGet(out liftGammaGain))
        {
            liftGammaGain = globalVolume.profile.Add<LiftGammaGain>(false);
        }
    }
    
    private void PowerOutage()
    {
        if (!isPowerOn)
        {
            return;
        }
        
        isPowerOn = false;
        timer = 0f;
        
        isHolding = false;
        holdProgress = 0f;
        // Drawn once per outage; the defaults 2 and 5 give any duration from 2 to 5 seconds.
        holdDuration = Random.Range(minHoldDuration, maxHoldDuration);
        
        PlayPowerOutageSound();
        SetLightsState(false);
        SetPostProcessingState(true);
        DecreaseAllHealth();
        PauseDevices();
        HideHoldUI();
        
        if (!hasPowerOutageOccurred)
        {
            hasPowerOutageOccurred = true;
        }
        
        nextPowerOutageTime = Random.Range(minRandomTime, maxRandomTime);
    }
    
    public void RestorePower()
    {
        // The early return while lit lets outside callers invoke this at any time without
        // replaying the sound or the device resumes.
        if (isPowerOn)
        {
            return;
        }
        
        isPowerOn = true;
        // Resetting here means time spent in the dark does not count toward the next outage.
        timer = 0f;
        
        isHolding = false;
        holdProgress = 0f;
        
        PlayPowerRestoreSound();
        SetLightsState(true);
        SetPostProcessingState(false);
        ResumeDevices();
        HideHoldUI();
        
        nextPowerOutageTime = Random.Range(minRandomTime, maxRandomTime);
    }
    
    private void PlayPowerOutageSound()
    {
        if (audioSource != null && powerOutageSound != null)
        {
            audioSource.PlayOneShot(powerOutageSound);
        }
    }
    
    private void PlayPowerRestoreSound()
    {
        if (audioSource != null && powerRestoreSound != null)
        {
            audioSource.PlayOneShot(powerRestoreSound);
        }
    }
    
    private void SetLightsState(bool enabled)
    {
        if (lightSpots == null)
        {
            return;
        }
        
        foreach (Light light in lightSpots)
        {
            if (light != null)
            {
                light.enabled = enabled;
            }
        }
    }
    
    private void SetPostProcessingState(bool powerOutage)
    {
        if (liftGammaGain == null)
        {
            return;
        }
        
        if (powerOutage)
        {
            // Only the override flags change, so the outage look comes from the values stored on
            // the override.
            liftGammaGain.lift.overrideState = true;
            liftGammaGain.gamma.overrideState = true;
            liftGammaGain.gain.overrideState = true;
            flashlight.SetActive(true);
        }
        else
        {
            liftGammaGain.lift.overrideState = false;
            liftGammaGain.gamma.overrideState = false;
            liftGammaGain.gain.overrideState = false;
            flashlight.SetActive(false);
        }
    }
    
    private void DecreaseAllHealth()
    {
        // Reads the level straight from GameMaster; with no current level, no bar is touched.
        LevelData currentLevelData = null;
        if (GameMaster.Instance != null)
        {
            currentLevelData = GameMaster.Instance.currentLevel;
        }
        
        if (currentLevelData == null)
        {
            return;
        }
        
        float fallAmount = currentLevelData.emotionBarsFall;
        
        if (angryHealth != null)
        {
            // AngryHealth.DecreaseHealth(float) is private, so it is found by a non-public
            // instance lookup. Renaming it or changing its parameter makes the lookup return null,
            // and the angry bar then skips the hit without any error.
            var decreaseMethod = typeof(AngryHealth).GetMethod("DecreaseHealth", 
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic,
                null, new System.Type[] { typeof(float) }, null);
            if (decreaseMethod != null)
            {
                decreaseMethod.Invoke(angryHealth, new object[] { fallAmount });
            }
        }
        
        if (smileHealth != null)
        {
            // Smile and Sad read emotionBarsFall themselves, so all three bars lose the same
            // amount; fall 5 takes each from 100 to 95.
            smileHealth.DecreaseHealth();
        }
        
        if (sadHealth != null)
        {
            sadHealth.DecreaseHealth();
        }
    }
    
    private void DrainAllHealth()
    {
        // With no current level, nothing drains.
        LevelData currentLevelData = null;
        if (GameMaster.Instance != null)
        {
            currentLevelData = GameMaster.Instance.currentLevel;
        }
        
        if (currentLevelData == null)
        {
            return;
        }
        
        if (angryHealth != null)
        {
            // Each component subtracts emotionBarsFall times deltaTime; fall 2 over 3 dark seconds
            // costs 6 on top of the outage hit.
            angryHealth.DecreaseHealthPerSecond(Time.deltaTime);
        }
        
        if (smileHealth != null)
        {
            smileHealth.DecreaseHealthPerSecond(Time.deltaTime);
        }
        
        if (sadHealth != null)
        {
            sadHealth.DecreaseHealthPerSecond(Time.deltaTime);
        }
    }
    
    private void PauseDevices()
    {
        if (television != null)
        {
            television.SetPowerOutage();
        }
        
        if (musicBox != null)
        {
            musicBox.SetPowerOutage();
        }
    }
    
    private void ResumeDevices()
    {
        if (television != null)
        {
            television.RestorePower();
        }
        
        if (musicBox != null)
        {
            musicBox.RestorePower();
        }
    }
    
    public bool IsPowerOn()
    {
        return isPowerOn;
    }
    
    public float GetTimeUntilPowerOutage()
    {
        if (!isPowerOn)
        {
            return 0f;
        }
        
        // With threshold 45 and timer 30 this returns 15; the clamp keeps a frame that overshoots
        // from reporting a negative value.
        return Mathf.Max(0f, nextPowerOutageTime - timer);
    }
    
    public float GetHoldProgress()
    {
        if (isPowerOn || holdDuration <= 0f)
        {
            return 0f;
        }
        
        // Holding 1.5 seconds of a 3-second duration returns 0.5, and the result never exceeds 1.
        return Mathf.Clamp01(holdProgress / holdDuration);
    }
    
    public float GetRequiredHoldDuration()
    {
        return holdDuration;
    }
    
    public bool IsHolding()
    {
        return isHolding;
    }
    
    private void UpdateHoldUI()
    {
        if (holdTimeText == null)
        {
            return;
        }
        
        float timeRemaining = holdDuration - holdProgress;
        timeRemaining = Mathf.Max(0f, timeRemaining);
        
        // Rounds up, so the display reads 3 with 2.1 seconds left and reaches 0 only when the hold
        // is done; duration 3.4 with progress 0.5 leaves 2.9, shown as 3.
        int seconds = Mathf.CeilToInt(timeRemaining);
        holdTimeText.text = seconds.ToString();
    }
    
    private void ShowHoldUI()
    {
        if (holdUI != null)
        {
            holdUI.SetActive(true);
        }
    }
    
    private void HideHoldUI()
    {
        if (holdUI != null)
        {
            holdUI.SetActive(false);
        }
        
        if (holdTimeText != null)
        {
            holdTimeText.text = "";
        }
    }
}
