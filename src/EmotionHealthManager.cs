/*
 * Watches the three emotion health components by polling their current values every checkInterval
 * seconds, and ends the game on the first one to reach zero. That first depletion pauses all three
 * components and fires the per-emotion event followed by the parameterless one. After that nothing
 * is checked until ResetStatus clears the flags and unpauses the components. Missing references
 * are looked up in the scene at Start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class EmotionHealthManager : MonoBehaviour
{
    [Header("Health References")]
    [SerializeField] private AngryHealth angryHealth;
    [SerializeField] private SmileHealth smileHealth;
    [SerializeField] private SadHealth sadHealth;
    
    [Header("Detection Settings")]
    [SerializeField] private float checkInterval = 0.5f;
    
    [Header("Events")]
    [SerializeField] private UnityEvent<EmotionType> OnEmotionHealthDepleted;
    [SerializeField] private UnityEvent OnAnyHealthDepleted;
    
    /// <summary>
    /// A per-emotion flag that keeps each depletion from firing more than once; Start fills it for
    /// all three emotions.
    /// </summary>
    private Dictionary<EmotionType, bool> healthDepletedStatus = new Dictionary<EmotionType, bool>();
    private float checkTimer;
    private bool gameOverTriggered = false;
    
    public enum EmotionType
    {
        Angry,
        Smile,
        Sad
    }
    
    void Start()
    {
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
        
        healthDepletedStatus[EmotionType.Angry] = false;
        healthDepletedStatus[EmotionType.Smile] = false;
        healthDepletedStatus[EmotionType.Sad] = false;
        
        ValidateReferences();
    }
    
    void Update()
    {
        checkTimer += Time.deltaTime;
        
        if (checkTimer >= checkInterval)
        {
            checkTimer = 0f;
            CheckAllHealth();
        }
    }
    
    private void ValidateReferences()
    {
    }
    
    private void CheckAllHealth()
    {
        if (gameOverTriggered)
        {
            return;
        }
        
        if (angryHealth != null)
        {
            // Order matters when several bars reach zero in the same poll: Angry is checked first
            // and wins the event, and the later ones are only flagged, because OnHealthDepleted
            // returns once gameOverTriggered is set.
            CheckHealth(EmotionType.Angry, angryHealth.GetCurrentHealth());
        }
        
        if (smileHealth != null)
        {
            CheckHealth(EmotionType.Smile, smileHealth.GetCurrentHealth());
        }
        
        if (sadHealth != null)
        {
            CheckHealth(EmotionType.Sad, sadHealth.GetCurrentHealth());
        }
    }
    
    private void CheckHealth(EmotionType emotionType, float currentHealth)
    {
        if (currentHealth <= 0f && !healthDepletedStatus[emotionType])
        {
            healthDepletedStatus[emotionType] = true;
            OnHealthDepleted(emotionType);
        }
    }
    
    private void OnHealthDepleted(EmotionType depletedEmotion)
    {
        if (gameOverTriggered)
        {
            return;
        }
        
        gameOverTriggered = true;
        // Pausing stops AngryHealth's Update and its decrease methods, and blocks every change on
        // Smile and Sad, so outage drains no longer move the bars.
        StopAllHealthUpdates();
        
        // Both events fire after the pause, so listeners see the final values.
        OnEmotionHealthDepleted?.Invoke(depletedEmotion);
        OnAnyHealthDepleted?.Invoke();
    }
    
    private void StopAllHealthUpdates()
    {
        if (angryHealth != null)
        {
            angryHealth.SetPaused(true);
        }
        
        if (smileHealth != null)
        {
            smileHealth.SetPaused(true);
        }
        
        if (sadHealth != null)
        {
            sadHealth.SetPaused(true);
        }
    }
    
    public void ResetStatus()
    {
        // Health values are not restored here, so a bar still at zero is flagged again on the next
        // poll and ends the game once more.
        gameOverTriggered = false;
        healthDepletedStatus[EmotionType.Angry] = false;
        healthDepletedStatus[EmotionType.Smile] = false;
        healthDepletedStatus[EmotionType.Sad] = false;
        
        if (angryHealth != null)
        {
            angryHealth.SetPaused(false);
        }
        
        if (smileHealth != null)
        {
            smileHealth.SetPaused(false);
        }
        
        if (sadHealth != null)
        {
            sadHealth.SetPaused(false);
        }
    }
    
    public bool IsHealthDepleted(EmotionType emotionType)
    {
        // ContainsKey covers calls made before Start fills the dictionary.
        return healthDepletedStatus.ContainsKey(emotionType) && healthDepletedStatus[emotionType];
    }
    
    public bool IsGameOver()
    {
        return gameOverTriggered;
    }
    
    public float GetAngryHealth()
    {
        // A missing reference reads as 0, the same value as a depleted bar.
        return angryHealth != null ? angryHealth.GetCurrentHealth() : 0f;
    }
    
    public float GetSmileHealth()
    {
        return smileHealth != null ? smileHealth.GetCurrentHealth() : 0f;
    }
    
    public float GetSadHealth()
    {
        return sadHealth != null ? sadHealth.GetCurrentHealth() : 0f;
    }
    
    public void SubscribeToHealthDepleted(UnityAction<EmotionType> callback)
    {
        // Adds a runtime listener to the serialized event, alongside any listeners set in the
        // Inspector.
        OnEmotionHealthDepleted.AddListener(callback);
    }
    
    public void UnsubscribeFromHealthDepleted(UnityAction<EmotionType> callback)
    {
        OnEmotionHealthDepleted.RemoveListener(callback);
    }
}
