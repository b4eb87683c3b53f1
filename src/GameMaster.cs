using UnityEngine;

/// <summary>
/// Holds the current level for the bars, the music box and the power, and counts the game time of
/// each day.
/// </summary>
public class GameMaster : MonoBehaviour
{
    public static GameMaster Instance { get; private set; }

    [Header("Level")]
    public LevelData currentLevel;

    [Header("Day Settings")]
    public float dayDuration = 600f;
    public float timer;
    public int currentDay;

    private void Awake()
    {
        Instance = this;
    }

    private void Update()
    {
        timer += Time.deltaTime;

        // The day ends when the timer reaches dayDuration; the next one starts again from 0.
        if (timer >= dayDuration)
        {
            currentDay++;
            timer = 0f;
        }
    }
}
