using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InsectSpawn : MonoBehaviour
{
    public Transform[] spawnPoints;
    public GameObject insectPrefab;
    public int maxInsects = 10;
    [SerializeField] private float spawnInterval = 3f;

    private List<GameObject> spawnedInsects = new List<GameObject>();
    private Coroutine spawnCoroutine;

    private void Start()
    {
        // Spawn noktaları kontrolü
        if (spawnPoints == null || spawnPoints.Length == 0)
        {
            // Without spawn points or a prefab, spawning never starts.
            return;
        }
        
        // Böcek prefabı kontrolü
        if (insectPrefab == null)
        {
            return;
        }
        
        // Spawn işlemini başlat
        spawnCoroutine = StartCoroutine(SpawnInsects());
    }

    /// <summary>
    /// Belirli aralıklarla böcekleri spawn eder.
    /// </summary>
    private IEnumerator SpawnInsects()
    {
        while (true)
        {
            // Waits first, so the first insect appears one spawnInterval after Start.
            yield return new WaitForSeconds(spawnInterval);
            
            // Maksimum sayıya ulaşılmadıysa spawn et
            if (spawnedInsects.Count < maxInsects)
            {
                // The cap counts list entries, so a destroyed insect holds its slot until one of
                // the removal paths drops it.
                SpawnInsect();
            }
        }
    }

    /// <summary>
    /// Rastgele bir spawn noktasında böcek oluşturur ve hareket sistemi ekler.
    /// </summary>
    private void SpawnInsect()
    {
        // Guards the index pick, and since Random.Range on ints excludes the upper end every point
        // is a valid pick.
        if (spawnPoints.Length == 0)
            return;

        // Rastgele bir spawn noktası seç
        Transform randomSpawnPoint = spawnPoints[Random.Range(0, spawnPoints.Length)];
        
        // Böceği oluştur
        GameObject newInsect = Instantiate(insectPrefab, randomSpawnPoint.position, randomSpawnPoint.rotation);
        spawnedInsects.Add(newInsect);
        
        // Böcek ses efektini çal
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlayInsectSound();
        }
        
        // Hareket sistemi ekle
        InsectMovement movement = newInsect.GetComponent<InsectMovement>();
        if (movement == null)
        {
            movement = newInsect.AddComponent<InsectMovement>();
        }
        // Passes the spawner's own array, so the insect moves among the same points and a later
        // change to spawnPoints reaches it too.
        movement.Initialize(spawnPoints, this);
        
        // Böcek yok edildiğinde listeden çıkar
        StartCoroutine(RemoveDestroyedInsect(newInsect));
    }

    /// <summary>
    /// Yok edilen böceği listeden çıkarır.
    /// </summary>
    private IEnumerator RemoveDestroyedInsect(GameObject insect)
    {
        // A destroyed GameObject compares equal to null in Unity, so this polls once per frame
        // until the insect is gone.
        while (insect != null)
        {
            yield return null;
        }
        
        if (spawnedInsects.Contains(insect))
        {
            spawnedInsects.Remove(insect);
        }
    }

    /// <summary>
    /// Dışarıdan böcek yok edildiğinde çağrılabilir.
    /// </summary>
    public void RemoveInsect(GameObject insect)
    {
        // A null argument prunes every destroyed entry instead of removing one.
        if (insect != null && spawnedInsects.Contains(insect))
        {
            spawnedInsects.Remove(insect);
        }
        else if (insect == null)
        {
            // Null olanları temizle
            spawnedInsects.RemoveAll(item => item == null);
        }
    }

    /// <summary>
    /// Aktif böcek sayısını döndürür.
    /// </summary>
    public int GetActiveInsectCount()
    {
        // Null olanları temizle
        spawnedInsects.RemoveAll(item => item == null);
        return spawnedInsects.Count;
    }

    private void OnDestroy()
    {
        if (spawnCoroutine != null)
        {
            StopCoroutine(spawnCoroutine);
        }
    }
}
