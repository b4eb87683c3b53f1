/*
 * Plays a looping, non-spatial ambient clip while the music box reports empty and stops it once it
 * reports non-empty. Start finds a MusicBox if none is assigned and prepares the AudioSource.
 * Update compares the current emptiness with the previous frame's, so playing and stopping happen
 * only on a change of state.
 */
using UnityEngine;

public class AmbientSound : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private MusicBox musicBox;
    
    [Header("Audio Settings")]
    [SerializeField] private AudioClip ambientSound;

    private AudioSource ambientAudioSource;

    /// <summary>
    /// Previous frame's state. Starting at false means a box that is already empty on the first
    /// Update counts as a change and starts playback.
    /// </summary>
    private bool wasMusicBoxEmpty = false;

    private void Start()
    {
        if (musicBox == null)
        {
            musicBox = FindFirstObjectByType<MusicBox>();
        }

        SetupAudioSource();
    }

    private void Update()
    {
        if (musicBox == null)
            return;

        bool isMusicBoxEmpty = musicBox.IsMusicBoxEmpty();

        if (isMusicBoxEmpty && !wasMusicBoxEmpty)
        {
            PlayAmbientSound();
        }
        else if (!isMusicBoxEmpty && wasMusicBoxEmpty)
        {
            StopAmbientSound();
        }

        // Stored after the comparison so the next frame sees only real changes; an unchanged state
        // calls neither method.
        wasMusicBoxEmpty = isMusicBoxEmpty;
    }

    private void SetupAudioSource()
    {
        ambientAudioSource = GetComponent<AudioSource>();
        if (ambientAudioSource == null)
        {
            ambientAudioSource = gameObject.AddComponent<AudioSource>();
        }

        // A spatial blend of 0 makes the source fully 2D, so its volume does not depend on where
        // the listener is; with playOnAwake off, nothing sounds until PlayAmbientSound runs.
        ambientAudioSource.spatialBlend = 0f;
        ambientAudioSource.loop = true;
        ambientAudioSource.playOnAwake = false;
    }

    private void PlayAmbientSound()
    {
        if (ambientAudioSource != null && ambientSound != null)
        {
            // Restarts only when idle or when a different clip is loaded, so a repeated call does
            // not jump the clip back to its beginning.
            if (!ambientAudioSource.isPlaying || ambientAudioSource.clip != ambientSound)
            {
                ambientAudioSource.clip = ambientSound;
                ambientAudioSource.Play();
            }
        }
    }

    private void StopAmbientSound()
    {
        if (ambientAudioSource != null && ambientAudioSource.isPlaying)
        {
            ambientAudioSource.Stop();
        }
    }
}
