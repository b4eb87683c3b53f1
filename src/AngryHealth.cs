/*
 * Tracks the angry bar. Once per updateInterval it changes the value according to how many insects
 * InsectSpawn reports as active, and every frame it draws current over max into the health bar
 * image. Amounts come from the current LevelData, which is reloaded from GameMaster before each
 * use. ElectricitySystem also lowers this bar during outages, through DecreaseHealthPerSecond and,
 * by reflection, the private DecreaseHealth. SetPaused stops the whole Update, including the bar
 * display.
 */
using UnityEngine;
using UnityEngine.UI;

public class AngryHealth : MonoBehaviour
{
    [Header("Health Settings")]
    [SerializeField] private float maxHealth = 100f;
    /// <summary>
    /// Serialized, but Start overwrites it with maxHealth.
    /// </summary>
    [SerializeField] private float currentHealth;
    [SerializeField] private LevelData levelData;
    
    [Header("Insect Spawn Reference")]
    [SerializeField] private InsectSpawn insectSpawn;
    
    [Header("Update Settings")]
    [SerializeField] private float updateInterval = 1f;
    
    [Header("Reference")]
    [SerializeField] private Image healthBar;
    
    private float updateTimer;
    private bool isPaused;
    
    void Start()
    {
        currentHealth = maxHealth;
        LoadLevelData();
        
        if (insectSpawn == null)
        {
            insectSpawn = FindFirstObjectByType<InsectSpawn>();
        }
    }
    
    void Update()
    {
        if (isPaused)
        {
            return;
        }
        
        updateTimer += Time.deltaTime;
        
        if (updateTimer >= updateInterval)
        {
            // The timer is reset to zero rather than reduced by the interval, so any overshoot is
            // dropped; with interval 1 and frames of 0.6, ticks land at 1.2 and 2.4 seconds.
            updateTimer = 0f;
            UpdateHealthBasedOnInsects();
        }
        
        if (healthBar != null)
        {
            healthBar.fillAmount = currentHealth / maxHealth;
        }
    }
    
    private void LoadLevelData()
    {
        if (GameMaster.Instance != null)
        {
            // When no GameMaster exists, the previous levelData stays in place.
            levelData = GameMaster.Instance.currentLevel;
        }
    }
    
    private void UpdateHealthBasedOnInsects()
    {
        if (insectSpawn == null)
        {
            return;
        }
        
        LoadLevelData();
        
        if (levelData == null)
        {
            return;
        }
        
        int activeInsectCount = insectSpawn.GetActiveInsectCount();
        
        // Over 10 insects costs a full fall, 6 to 10 costs half, and under 5 restores
        // emotionBarsUp; exactly 5 changes nothing. With fall 4, 12 insects gives −4 and 8 insects
        // gives −2.
        if (activeInsectCount > 10)
        {
            DecreaseHealth(levelData.emotionBarsFall);
        }
        else if (activeInsectCount > 5)
        {
            float halfFallAmount = levelData.emotionBarsFall * 0.5f;
            DecreaseHealth(halfFallAmount);
        }
        else if (activeInsectCount < 5 && levelData.emotionBarsUp > 0f)
        {
            IncreaseHealth(levelData.emotionBarsUp);
        }
    }
    
    private void DecreaseHealth(float amount)
    {
        // ElectricitySystem reaches this method by reflection, which does not pass through
        // Update's pause check, so this check is what blocks that call.
        if (isPaused)
        {
            return;
        }
        
        if (amount <= 0f)
        {
            return;
        }
        
        currentHealth -= amount;
        // The value is clamped to 0..maxHealth, and OnHealthDepleted runs on every further hit
        // that ends at 0.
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
        
        // With fall 3 and deltaTime 0.02, this frame removes 0.06.
        float decreaseAmount = levelData.emotionBarsFall * deltaTime;
        DecreaseHealth(decreaseAmount);
    }
    
    private void IncreaseHealth(float amount)
    {
        if (amount <= 0f)
        {
            return;
        }
        
        currentHealth += amount;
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
