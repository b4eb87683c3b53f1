using UnityEngine;

/// <summary>
/// Shows one of its channels at a time; the remote moves it to the next one and cheers the Smile
/// bar. During a power outage the screen is dark and the channel can't change.
/// </summary>
public class Television : MonoBehaviour
{
    [Header("Channels")]
    [SerializeField] private GameObject[] channels;

    [Header("Health Reference")]
    [SerializeField] private SmileHealth smileHealth;

    private int currentChannel;
    private bool isPowerOutage;

    private void Start()
    {
        if (smileHealth == null)
        {
            smileHealth = FindFirstObjectByType<SmileHealth>();
        }

        ShowChannel();
    }

    public void ChangeChannel()
    {
        if (isPowerOutage || channels == null || channels.Length == 0)
            return;

        currentChannel = (currentChannel + 1) % channels.Length;
        ShowChannel();

        if (smileHealth != null)
        {
            smileHealth.IncreaseHealth();
        }
    }

    public void SetPowerOutage()
    {
        isPowerOutage = true;
        ShowChannel();
    }

    public void RestorePower()
    {
        isPowerOutage = false;
        ShowChannel();
    }

    private void ShowChannel()
    {
        if (channels == null)
            return;

        for (int i = 0; i < channels.Length; i++)
        {
            if (channels[i] != null)
            {
                channels[i].SetActive(!isPowerOutage && i == currentChannel);
            }
        }
    }
}
