/*
 * Mirrors the sad bar for the smile emotion: a value clamped between zero and maxHealth, drawn as
 * a fill fraction each frame, and moved only by outside calls to its single-step or per-second
 * methods. Each of those methods refreshes LevelData from GameMaster, skips non-positive amounts
 * and does nothing while paused.
 */
using UnityEngine;
using UnityEngine.UI;

public class SmileHealth : MonoBehaviour
{
    [Header("Health Settings")]
    [SerializeField] private float maxHealth = 100f;
    /// <summary>
    /// Serialized, but Start resets it to maxHealth.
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
            // Not gated by isPaused, so the display keeps tracking the frozen value.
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
        
        LoadLevelData();
        
        if (levelData == null)
        {
            return;
        }
        
        if (levelData.emotionBarsFall <= 0f)
        {
            return;
        }
        
        // One full fall step, which ElectricitySystem applies when power fails; fall 10 takes 100
        // to 90.
        currentHealth -= levelData.emotionBarsFall;
        currentHealth = Mathf.Clamp(currentHealth, 0f, maxHealth);
        
        if (currentHealth <= 0f)
        {
            OnHealthDepleted();
        }
    }
    
    public void DecreaseHealthPerSecond(float deltaTime)
    {
        if (isPaused) return;
        
        LoadLevelData();
        
        if (levelData == null)
        {
            return;
        }
        
        if (levelData.emotionBarsFall <= 0f)
        {
            return;
        }
        
        // ElectricitySystem calls this on every dark frame; fall 10 at deltaTime 0.05 removes 0.5
        // per frame, or 10 per second.
        float decreaseAmount = levelData.emotionBarsFall * deltaTime;
        currentHealth -= decreaseAmount;
        currentHealth = Mathf.Clamp(currentHealth, 0f, maxHealth);
        
        // Fires on every call that ends at zero, not only the first.
        if (currentHealth <= 0f)
        {
            OnHealthDepleted();
        }
    }
    
    public void IncreaseHealth()
    {
        if (isPaused) return;
        
        LoadLevelData();
        
        if (levelData == null)
        {
            return;
        }
        
        if (levelData.emotionBarsUp <= 0f)
        {
            return;
        }
        
        currentHealth += levelData.emotionBarsUp;
        // The clamp stops repeated gains at maxHealth; 98 plus 5 ends at 100.
        currentHealth = Mathf.Clamp(currentHealth, 0f, maxHealth);
    }
    
    public void IncreaseHealthPerSecond(float deltaTime)
    {
        if (isPaused) return;
        
        LoadLevelData();
        
        if (levelData == null)
        {
            return;
        }
        
        if (levelData.emotionBarsUp <= 0f)
        {
            return;
        }
        
        float increaseAmount = levelData.emotionBarsUp * deltaTime;
        // Up 2 at deltaTime 0.5 adds 1.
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
