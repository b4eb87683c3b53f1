/*
 * Holds the sad bar's value between zero and maxHealth and draws its fraction into an Image every
 * frame. The value changes only when other components call its step or per-second methods. Each of
 * those first reloads the current LevelData from GameMaster, then lowers the value by
 * emotionBarsFall or raises it by emotionBarsUp. SetPaused blocks every change while leaving the
 * display running.
 */
using UnityEngine;
using UnityEngine.UI;

public class SadHealth : MonoBehaviour
{
    [Header("Health Settings")]
    [SerializeField] private float maxHealth = 100f;
    /// <summary>
    /// Serialized, but Start replaces it with maxHealth.
    /// </summary>
    [SerializeField] private float currentHealth;
    [SerializeField] private LevelData levelData;
    
    [Header("Reference")]
    [SerializeField] private Image healthBar;
    
    private bool isPaused;

    void Start()
    {
        currentHealth = maxHealth;
        LoadLevelData();
    }

    void Update()
    {
        if (healthBar != null)
        {
            // This runs even while paused, so the bar keeps showing the frozen value.
            healthBar.fillAmount = currentHealth / maxHealth;
        }
    }
    
    private void LoadLevelData()
    {
        if (GameMaster.Instance != null)
        {
            levelData = GameMaster.Instance.currentLevel;
        }
    }
    
    public void DecreaseHealth()
    {
        if (isPaused)
        {
            return;
        }
        
        // Reloading on each call lets a level change made through GameMaster take effect at once;
        // with no GameMaster, the last levelData stays.
        LoadLevelData();
        
        if (levelData == null)
        {
            return;
        }
        
        if (levelData.emotionBarsFall <= 0f)
        {
            return;
        }
        
        currentHealth -= levelData.emotionBarsFall;
        // With max 100, health 3 and fall 5 the result is −2, which clamps to 0 and calls
        // OnHealthDepleted.
        currentHealth = Mathf.Clamp(currentHealth, 0f, maxHealth);
        
        if (currentHealth <= 0f)
        {
            OnHealthDepleted();
        }
    }
    
    public void DecreaseHealthPerSecond(float deltaTime)
    {
        if (isPaused)
        {
            return;
        }
        
        LoadLevelData();
        
        if (levelData == null)
        {
            return;
        }
        
        if (levelData.emotionBarsFall <= 0f)
        {
            return;
        }
        
        // The fall value acts as a per-second rate here; fall 5 at deltaTime 0.1 removes 0.5.
        float decreaseAmount = levelData.emotionBarsFall * deltaTime;
        currentHealth -= decreaseAmount;
        currentHealth = Mathf.Clamp(currentHealth, 0f, maxHealth);
        
        if (currentHealth <= 0f)
        {
            OnHealthDepleted();
        }
    }
    
    public void IncreaseHealth()
    {
        if (isPaused)
        {
            return;
        }
        
        LoadLevelData();
        
        if (levelData == null)
        {
            return;
        }
        
        // A zero or negative emotionBarsUp turns gains off instead of turning them into losses.
        if (levelData.emotionBarsUp <= 0f)
        {
            return;
        }
        
        currentHealth += levelData.emotionBarsUp;
        currentHealth = Mathf.Clamp(currentHealth, 0f, maxHealth);
    }
    
    public void IncreaseHealthPerSecond(float deltaTime)
    {
        if (isPaused)
        {
            return;
        }
        
        LoadLevelData();
        
        if (levelData == null)
        {
            return;
        }
        
        if (levelData.emotionBarsUp <= 0f)
        {
            return;
        }
        
        // Up 4 at deltaTime 0.25 adds 1, and the clamp caps the result at maxHealth.
        float increaseAmount = levelData.emotionBarsUp * deltaTime;
        currentHealth += increaseAmount;
        currentHealth = Mathf.Clamp(currentHealth, 0f, maxHealth);
    }
    
    private void OnHealthDepleted()
    {
    }

    public float GetCurrentHealth()
    {
        return currentHealth;
    }
    
    public float GetMaxHealth()
    {
        return maxHealth;
    }
    
    public float GetHealthPercentage()
    {
        return currentHealth / maxHealth;
    }
    
    public void SetPaused(bool paused)
    {
        isPaused = paused;
    }
}
