using UnityEngine;
using System.Collections;

/// <summary>
/// Böceğin spawn noktaları arasında hareket etmesini sağlar.
/// </summary>
public class InsectMovement : MonoBehaviour
{
    private float minMoveInterval = 2f;
    private float maxMoveInterval = 5f;
    private float moveSpeed = 2f;
    
    private Transform[] spawnPoints;
    private InsectSpawn spawner;
    private Coroutine movementCoroutine;
    private bool isMoving = false;

    /// <summary>
    /// InsectMovement'ı başlatır.
    /// </summary>
    public void Initialize(Transform[] points, InsectSpawn parentSpawner)
    {
        spawnPoints = points;
        spawner = parentSpawner;
        
        // Mevcut coroutine varsa durdur
        if (movementCoroutine != null)
        {
            // Stops the previous loop so a second Initialize does not leave two movement loops
            // running.
            StopCoroutine(movementCoroutine);
        }
        
        // Yeni hareket coroutine'ini başlat
        movementCoroutine = StartCoroutine(MoveRandomly());
    }

    /// <summary>
    /// Belirli aralıklarla rastgele spawn noktaları arasında hareket eder.
    /// </summary>
    private IEnumerator MoveRandomly()
    {
        // Loops until the point array is null or empty, and the array is the spawner's own, shared
        // by reference.
        while (spawnPoints != null && spawnPoints.Length > 0)
        {
            // Hareket aralığını rastgele belirle
            float moveInterval = Random.Range(minMoveInterval, maxMoveInterval);
            // Random.Range on floats includes both ends, so waits span 2 to 5 seconds.
            yield return new WaitForSeconds(moveInterval);
            
            // Rastgele bir spawn noktası seç (ama mevcut noktadan farklı olsun)
            Transform targetPoint = GetRandomSpawnPoint();
            if (targetPoint != null && !isMoving)
            {
                // Waits for the move to finish before the next wait starts, so moves run one at a
                // time.
                yield return StartCoroutine(MoveToTarget(targetPoint.position));
            }
        }
    }

    /// <summary>
    /// Böceği hedef pozisyona hareket ettirir.
    /// </summary>
    private IEnumerator MoveToTarget(Vector3 targetPosition)
    {
        isMoving = true;
        
        Vector3 startPosition = transform.position;
        float distance = Vector3.Distance(startPosition, targetPosition);
        // Constant speed, so 6 units at moveSpeed 2 takes 3 seconds. A zero distance gives
        // duration 0 and goes straight to the final snap.
        float duration = distance / moveSpeed;
        
        float elapsedTime = 0f;
        while (elapsedTime < duration)
        {
            elapsedTime += Time.deltaTime;
            float t = elapsedTime / duration;
            transform.position = Vector3.Lerp(startPosition, targetPosition, t);
            yield return null;
        }
        
        // The last frame's t can pass 1, which Lerp clamps, so this snap puts the insect exactly
        // on the target.
        transform.position = targetPosition;
        isMoving = false;
    }

    /// <summary>
    /// Rastgele bir spawn noktası döndürür.
    /// </summary>
    private Transform GetRandomSpawnPoint()
    {
        if (spawnPoints == null || spawnPoints.Length == 0)
            return null;
        
        // Tek nokta varsa onu döndür
        if (spawnPoints.Length == 1)
            return spawnPoints[0];
        
        // Rastgele bir nokta seç
        Transform randomPoint = spawnPoints[Random.Range(0, spawnPoints.Length)];
        
        // Eğer seçilen nokta mevcut konumla aynıysa, başka bir tane seç
        if (Vector3.Distance(transform.position, randomPoint.position) < 0.1f)
        {
            // En fazla 10 deneme yap
            Transform newPoint = null;
            // Retries up to 10 times for a point at least 0.1 units away, then falls back to the
            // first pick, which may be the current spot.
            for (int i = 0; i < 10 && newPoint == null; i++)
            {
                newPoint = spawnPoints[Random.Range(0, spawnPoints.Length)];
                if (Vector3.Distance(transform.position, newPoint.position) < 0.1f)
                {
                    newPoint = null;
                }
            }
            return newPoint != null ? newPoint : randomPoint;
        }
        
        return randomPoint;
    }

    /// <summary>
    /// Böcek yok edildiğinde spawner'dan kaldır.
    /// </summary>
    private void OnDestroy()
    {
        if (movementCoroutine != null)
        {
            StopCoroutine(movementCoroutine);
        }
        
        // Lets the spawner drop this insect from its count when it is destroyed, for example by
        // the Pistol.
        if (spawner != null)
        {
            spawner.RemoveInsect(gameObject);
        }
    }
}
