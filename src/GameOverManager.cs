using UnityEngine;

public class GameOverManager : MonoBehaviour
{
    [Header("Settings")]
    [SerializeField] private float gameOverRadius = 2f;
    
    [Header("References")]
    [SerializeField] private Transform playerTransform;

    private bool isGameOver = false;
    private GameOverUI gameOverUI;

    private void Start()
    {
        // Player'ı bul (otomatik veya atanmış)
        if (playerTransform == null)
        {
            FindPlayerTransform();
        }
        
        // GameOverUI'yi bul
        gameOverUI = FindFirstObjectByType<GameOverUI>();
    }

    private void Update()
    {
        // Once game over is latched, no more player lookups or radius scans happen.
        if (isGameOver)
            return;

        // Player yoksa tekrar bulmayı dene
        if (playerTransform == null)
        {
            // Retries the lookup every frame until a player is found, and no scan runs before
            // that.
            FindPlayerTransform();
            if (playerTransform == null)
                return;
        }

        CheckAIInRadius();
    }
    
    /// <summary>
    /// Scene'deki Player'ı otomatik olarak bulur
    /// </summary>
    private void FindPlayerTransform()
    {
        // Önce Player tag'i ile dene
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        // Lookup order is the Player tag, then an object named Player, then any ControllerInput,
        // and the first hit wins.
        if (player != null)
        {
            playerTransform = player.transform;
            return;
        }
        
        // Player tag'i yoksa, "Player" isimli objeyi bul
        player = GameObject.Find("Player");
        if (player != null)
        {
            playerTransform = player.transform;
            return;
        }
        
        // Hala bulunamadıysa, ControllerInput scriptini olan objeyi bul
        ControllerInput fpController = FindFirstObjectByType<ControllerInput>();
        if (fpController != null)
        {
            playerTransform = fpController.transform;
        }
    }

    /// <summary>
    /// Scans every HealthAI in the scene each frame, and the first one within gameOverRadius,
    /// inclusive, ends the game.
    /// </summary>
    private void CheckAIInRadius()
    {
        HealthAI[] allAIs = FindObjectsByType<HealthAI>(FindObjectsSortMode.None);
        
        foreach (HealthAI ai in allAIs)
        {
            if (ai == null)
                continue;

            float distance = Vector3.Distance(playerTransform.position, ai.transform.position);
            
            if (distance <= gameOverRadius)
            {
                // Yakın AI varsa GameOver tetikle
                TriggerGameOver();
                return;
            }
        }
    }

    private void TriggerGameOver()
    {
        if (isGameOver)
            return;
        
        // The flag is set even when no GameOverUI exists, so checking stops without anything being
        // shown.
        isGameOver = true;
        
        // GameOverUI'yi tetikle (ses ve menüye dönüş zaten orada)
        if (gameOverUI != null)
        {
            gameOverUI.ShowGameOver();
        }
    }

    /// <summary>
    /// Game Over için kullanılan radius'u ayarlar.
    /// </summary>
    public void SetGameOverRadius(float radius)
    {
        // Used unchecked from the next scan on, and since distances are never negative a negative
        // radius never triggers.
        gameOverRadius = radius;
    }
}
