/*
 * Spawns an emotion-specific AI prefab at that emotion's spawn point when EmotionHealthManager
 * reports its health depleted. Start finds the manager and player if they are unassigned and
 * subscribes OnHealthDepleted; OnDestroy unsubscribes with the same method. OnHealthDepleted can
 * drop repeats per emotion, and SpawnAI picks the point and prefab, places the instance
 * spawnOffset ahead and gives its HealthAI the player as target. ResetSpawnStatus clears the three
 * flags so each emotion can spawn again.
 */
using UnityEngine;

public class HealthAISpawner : MonoBehaviour
{
    [Header("Spawn Points")]
    [SerializeField] private Transform smileHealthSpawnPoint;
    [SerializeField] private Transform angryHealthSpawnPoint;
    [SerializeField] private Transform sadHealthSpawnPoint;
    
    [Header("AI Prefabs")]
    [SerializeField] private GameObject smileHealthAIPrefab;
    [SerializeField] private GameObject angryHealthAIPrefab;
    [SerializeField] private GameObject sadHealthAIPrefab;
    
    [Header("Spawn Settings")]
    [SerializeField] private float spawnOffset = 2f;
    /// <summary>
    /// When true, each emotion spawns at most once until ResetSpawnStatus; when false, every
    /// depletion event adds another instance.
    /// </summary>
    [SerializeField] private bool spawnOnlyOnce = true;
    
    [Header("References")]
    [SerializeField] private EmotionHealthManager emotionHealthManager;
    [SerializeField] private Transform playerTransform;
    
    /// <summary>
    /// SpawnAI sets these before checking the spawn point and prefab, so an emotion with either one
    /// missing still counts as spawned and is then ignored while spawnOnlyOnce is true.
    /// </summary>
    private bool smileHealthAISpawned = false;
    private bool angryHealthAISpawned = false;
    private bool sadHealthAISpawned = false;

    private void Start()
    {
        if (emotionHealthManager == null)
        {
            emotionHealthManager = FindFirstObjectByType<EmotionHealthManager>();
        }
        
        if (playerTransform == null)
        {
            FindPlayerTransform();
        }
        
        // Subscribes only if a manager exists at Start; one that appears later is never
        // subscribed.
        if (emotionHealthManager != null)
        {
            emotionHealthManager.SubscribeToHealthDepleted(OnHealthDepleted);
        }
    }

    /// <summary>
    /// Uses the same search order as HealthAI: tag, name, InteractHandle's non-public player field,
    /// then ControllerInput. It runs only once from Start, so playerTransform stays null if nothing
    /// is found then.
    /// </summary>
    private void FindPlayerTransform()
    {
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player != null)
        {
            playerTransform = player.transform;
            return;
        }
        
        player = GameObject.Find("Player");
        if (player != null)
        {
            playerTransform = player.transform;
            return;
        }
        
        InteractHandle interactHandle = FindFirstObjectByType<InteractHandle>();
        if (interactHandle != null)
        {
            System.Reflection.FieldInfo playerField = typeof(InteractHandle).GetField("player", 
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            if (playerField != null)
            {
                GameObject handlePlayer = playerField.GetValue(interactHandle) as GameObject;
                if (handlePlayer != null)
                {
                    playerTransform = handlePlayer.transform;
                    return;
                }
            }
        }
        
        ControllerInput controllerInput = FindFirstObjectByType<ControllerInput>();
        if (controllerInput != null)
        {
            playerTransform = controllerInput.transform;
            return;
        }
    }

    private void OnDestroy()
    {
        if (emotionHealthManager != null)
        {
            emotionHealthManager.UnsubscribeFromHealthDepleted(OnHealthDepleted);
        }
    }

    private void OnHealthDepleted(EmotionHealthManager.EmotionType emotionType)
    {
        if (spawnOnlyOnce)
        {
            // An emotion value with no case here falls through to SpawnAI, where no case matches
            // either and the null spawn point ends it.
            switch (emotionType)
            {
                case EmotionHealthManager.EmotionType.Smile:
                    if (smileHealthAISpawned) return;
                    break;
                case EmotionHealthManager.EmotionType.Angry:
                    if (angryHealthAISpawned) return;
                    break;
                case EmotionHealthManager.EmotionType.Sad:
                    if (sadHealthAISpawned) return;
                    break;
            }
        }
        
        SpawnAI(emotionType);
    }

    private void SpawnAI(EmotionHealthManager.EmotionType emotionType)
    {
        Transform spawnPoint = null;
        GameObject prefab = null;
        
        switch (emotionType)
        {
            case EmotionHealthManager.EmotionType.Smile:
                spawnPoint = smileHealthSpawnPoint;
                prefab = smileHealthAIPrefab;
                smileHealthAISpawned = true;
                break;
                
            case EmotionHealthManager.EmotionType.Angry:
                spawnPoint = angryHealthSpawnPoint;
                prefab = angryHealthAIPrefab;
                angryHealthAISpawned = true;
                break;
                
            case EmotionHealthManager.EmotionType.Sad:
                spawnPoint = sadHealthSpawnPoint;
                prefab = sadHealthAIPrefab;
                sadHealthAISpawned = true;
                break;
        }
        
        if (spawnPoint == null)
        {
            return;
        }
        
        if (prefab == null)
        {
            return;
        }
        
        // Offsets along the spawn point's forward axis: a point at the origin facing +Z with
        // offset 2 gives (0, 0, 2).
        Vector3 spawnPosition = spawnPoint.position + spawnPoint.forward * spawnOffset;
        
        GameObject ai = Instantiate(prefab, spawnPosition, spawnPoint.rotation);
        
        // The target is set only if the prefab's root has a HealthAI and a player was found. It is
        // set before the new instance's Start runs, so that instance skips its own search;
        // otherwise it searches for itself.
        HealthAI healthAI = ai.GetComponent<HealthAI>();
        if (healthAI != null && playerTransform != null)
        {
            healthAI.SetTarget(playerTransform);
        }
    }

    /// <summary>
    /// Only clears the flags; instances already spawned stay in the scene.
    /// </summary>
    public void ResetSpawnStatus()
    {
        smileHealthAISpawned = false;
        angryHealthAISpawned = false;
        sadHealthAISpawned = false;
    }
}
