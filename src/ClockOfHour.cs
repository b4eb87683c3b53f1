/*
 * Shows GameMaster's day timer as an HH:MM clock. Each frame it maps timer divided by dayDuration
 * onto 0 to 24 hours and floors the hours and minutes. Any result at or past 24 hours is clamped
 * to 23:59. GetCurrentGameHours and GetCurrentTimeString repeat the same math for other callers.
 */
using UnityEngine;
using TMPro;

public class ClockOfHour : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private TextMeshProUGUI timeText;
    [SerializeField] private GameMaster gameMaster;

    [Header("Settings")]
    [SerializeField] private bool use24HourFormat = true;

    private void Awake()
    {
        // Falls back to a TextMeshProUGUI on this object, then to one on its children.
        if (timeText == null)
        {
            timeText = GetComponent<TextMeshProUGUI>();
            if (timeText == null)
                timeText = GetComponentInChildren<TextMeshProUGUI>();
        }
    }

    private void Update()
    {
        // GameMaster.Instance is tried again every frame until it is set, so the clock still works
        // if GameMaster becomes available later.
        if (gameMaster == null)
        {
            gameMaster = GameMaster.Instance;
        }

        if (timeText == null || gameMaster == null)
            return;

        UpdateTimeDisplay();
    }

    private void UpdateTimeDisplay()
    {
        // Example: a timer of 131.25 with a dayDuration of 300 gives 0.4375, which is 10.5 game
        // hours. That floors to 10 hours and (0.5 × 60) 30 minutes, shown as "10:30".
        float normalizedTime = gameMaster.timer / gameMaster.dayDuration;

        float totalGameHours = normalizedTime * 24f;

        int hours = Mathf.FloorToInt(totalGameHours);
        int minutes = Mathf.FloorToInt((totalGameHours - hours) * 60f);

        // A timer equal to or beyond dayDuration gives 24 or more hours, and the clamp keeps the
        // display at 23:59 instead of 24:00.
        if (hours >= 24)
        {
            hours = 23;
            minutes = 59;
        }

        string timeString = string.Format("{0:00}:{1:00}", hours, minutes);
        timeText.text = timeString;
    }

    /// <summary>
    /// Returns the raw hour value, with no flooring and no clamp, so it can reach or pass 24. It
    /// returns 0 while gameMaster is still null.
    /// </summary>
    public float GetCurrentGameHours()
    {
        if (gameMaster == null)
            return 0f;

        float normalizedTime = gameMaster.timer / gameMaster.dayDuration;
        return normalizedTime * 24f;
    }

    public string GetCurrentTimeString()
    {
        if (gameMaster == null)
            return "00:00";

        float normalizedTime = gameMaster.timer / gameMaster.dayDuration;
        float totalGameHours = normalizedTime * 24f;

        int hours = Mathf.FloorToInt(totalGameHours);
        int minutes = Mathf.FloorToInt((totalGameHours - hours) * 60f);

        if (hours >= 24)
        {
            hours = 23;
            minutes = 59;
        }

        return string.Format("{0:00}:{1:00}", hours, minutes);
    }
}
