/*
 * Keeps one audio manager alive across scene loads and plays music, one-shot effects, loops and
 * footsteps through separate AudioSources. Awake keeps the first instance as Instance and marks it
 * DontDestroyOnLoad. Only that first instance creates any missing sources as child objects and
 * applies the stored volumes; later copies are destroyed. Most effects share sfxSource through
 * PlayOneShot. The spray clip has its own source, and the music box rotate and ambient loops take
 * over the clip slots of sfxSource and ambientSource. The volume setters clamp to 0–1 and update
 * the matching source at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour
{
    [Header("Audio Sources")]
    [SerializeField] private AudioSource musicSource;
    [SerializeField] private AudioSource sfxSource;
    [SerializeField] private AudioSource footstepSource;
    [SerializeField] private AudioSource ambientSource;

    [Header("Main Menu Sounds")]
    [SerializeField] private AudioClip buttonClickSound;
    [SerializeField] private AudioClip mainMenuBackgroundMusic;

    [Header("Gameplay Sounds")]
    [SerializeField] private AudioClip remoteClickSound;
    [SerializeField] private AudioClip spraySound;
    [SerializeField] private bool spraySoundLoop = false;
    [SerializeField] private AudioClip insectSound;
    [SerializeField] private AudioClip powerOutageSound;
    [SerializeField] private AudioClip powerRestoreSound;
    [SerializeField] private AudioClip musicBoxRotateSound;
    [SerializeField] private AudioClip musicBoxAmbientSound;
    /// <summary>
    /// This field is not serialized, so InitializeAudioSources always creates it. Having its own
    /// source lets the spray be stopped without touching sfxSource.
    /// </summary>
    private AudioSource spraySource;

    [Header("Footstep Sounds")]
    [SerializeField] private AudioClip[] stoneFootsteps;
    [SerializeField] private AudioClip[] metalFootsteps;

    [Header("Settings")]
    [SerializeField] private float musicVolume = 0.5f;
    [SerializeField] private float sfxVolume = 1f;
    [SerializeField] private float footstepVolume = 0.7f;
    [SerializeField] private float ambientVolume = 0.5f;

    /// <summary>
    /// Filled once in Awake from the serialized clips, so a key can map to null when its clip is
    /// not assigned.
    /// </summary>
    private Dictionary<string, AudioClip> soundDictionary = new Dictionary<string, AudioClip>();

    public static SoundManager Instance { get; private set; }

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            InitializeAudioSources();
            BuildSoundDictionary();
        }
        else
        {
            // Destroy removes the duplicate's whole GameObject, so only the first manager's
            // sources and settings remain.
            Destroy(gameObject);
        }
    }

    private void InitializeAudioSources()
    {
        // Sources assigned in the inspector are kept as they are; loop and playOnAwake are set
        // only on sources created here. The created music and ambient sources loop, while the sfx
        // and footstep sources do not.
        if (musicSource == null)
        {
            GameObject musicObj = new GameObject("MusicSource");
            musicObj.transform.SetParent(transform);
            musicSource = musicObj.AddComponent<AudioSource>();
            musicSource.loop = true;
            musicSource.playOnAwake = false;
        }

        if (sfxSource == null)
        {
            GameObject sfxObj = new GameObject("SFXSource");
            sfxObj.transform.SetParent(transform);
            sfxSource = sfxObj.AddComponent<AudioSource>();
            sfxSource.playOnAwake = false;
        }

        if (footstepSource == null)
        {
            GameObject footstepObj = new GameObject("FootstepSource");
            footstepObj.transform.SetParent(transform);
            footstepSource = footstepObj.AddComponent<AudioSource>();
            footstepSource.playOnAwake = false;
        }

        if (ambientSource == null)
        {
            GameObject ambientObj = new GameObject("AmbientSource");
            ambientObj.transform.SetParent(transform);
            ambientSource = ambientObj.AddComponent<AudioSource>();
            ambientSource.loop = true;
            ambientSource.playOnAwake = false;
        }

        if (spraySource == null)
        {
            GameObject sprayObj = new GameObject("SpraySource");
            sprayObj.transform.SetParent(transform);
            spraySource = sprayObj.AddComponent<AudioSource>();
            spraySource.loop = false;
            spraySource.playOnAwake = false;
        }

        // UpdateVolumes does not touch spraySource, so the spray plays at the source's default
        // volume whatever sfxVolume is.
        UpdateVolumes();
    }

    private void BuildSoundDictionary()
    {
        soundDictionary["ButtonClick"] = buttonClickSound;
        soundDictionary["RemoteClick"] = remoteClickSound;
        soundDictionary["Spray"] = spraySound;
        soundDictionary["Insect"] = insectSound;
        soundDictionary["PowerOutage"] = powerOutageSound;
        soundDictionary["PowerRestore"] = powerRestoreSound;
        soundDictionary["MusicBoxRotate"] = musicBoxRotateSound;
        soundDictionary["MusicBoxAmbient"] = musicBoxAmbientSound;
    }

    private void UpdateVolumes()
    {
        if (musicSource != null)
            musicSource.volume = musicVolume;
        if (sfxSource != null)
            sfxSource.volume = sfxVolume;
        if (footstepSource != null)
            footstepSource.volume = footstepVolume;
        if (ambientSource != null)
            ambientSource.volume = ambientVolume;
    }

    public void PlayMainMenuMusic()
    {
        if (musicSource != null && mainMenuBackgroundMusic != null)
        {
            musicSource.clip = mainMenuBackgroundMusic;
            musicSource.Play();
        }
    }

    public void StopMainMenuMusic()
    {
        if (musicSource != null)
        {
            musicSource.Stop();
        }
    }

    public void PlayButtonClick()
    {
        PlaySFX(buttonClickSound);
    }

    public void PlayRemoteClick()
    {
        PlaySFX(remoteClickSound);
    }

    public void PlaySpraySound()
    {
        if (spraySound == null) return;

        // Because of the isPlaying check, calling this every frame does not restart the clip: it
        // plays through once, then starts again on the next call after it ends.
        if (spraySource != null && !spraySource.isPlaying)
        {
            spraySource.clip = spraySound;
            spraySource.loop = false;
            spraySource.Play();
        }
    }

    public bool IsSpraySoundPlaying()
    {
        return spraySource != null && spraySource.isPlaying;
    }

    public void StopSpraySound()
    {
        if (spraySource != null && spraySource.isPlaying)
        {
            spraySource.Stop();
        }
    }

    public void PlayInsectSound()
    {
        PlaySFX(insectSound);
    }

    public void PlayPowerOutageSound()
    {
        if (powerOutageSound != null && sfxSource != null)
        {
            sfxSource.PlayOneShot(powerOutageSound);
        }
    }

    public void PlayPowerRestoreSound()
    {
        if (powerRestoreSound != null && sfxSource != null)
        {
            sfxSource.PlayOneShot(powerRestoreSound);
        }
    }

    public void PlayMusicBoxRotateSound()
    {
        if (musicBoxRotateSound != null && sfxSource != null)
        {
            // The clip restarts only if the source is idle or holds a different clip, so calling
            // this every frame keeps one continuous loop. One-shots from PlaySFX still layer over
            // it on the same source.
            if (!sfxSource.isPlaying || sfxSource.clip != musicBoxRotateSound)
            {
                sfxSource.clip = musicBoxRotateSound;
                sfxSource.loop = true;
                sfxSource.Play();
            }
        }
    }

    public void StopMusicBoxRotateSound()
    {
        // The clip check means this stops sfxSource only while the rotate clip is still assigned.
        // Resetting loop keeps a later Play of another clip from looping.
        if (sfxSource != null && sfxSource.clip == musicBoxRotateSound)
        {
            sfxSource.Stop();
            sfxSource.loop = false;
        }
    }

    public void PlayMusicBoxAmbientSound()
    {
        if (ambientSource != null && musicBoxAmbientSound != null)
        {
            if (!ambientSource.isPlaying || ambientSource.clip != musicBoxAmbientSound)
            {
                ambientSource.clip = musicBoxAmbientSound;
                ambientSource.loop = true;
                ambientSource.Play();
            }
        }
    }

    public void StopMusicBoxAmbientSound()
    {
        // If ambientSource holds some other clip, this leaves it playing.
        if (ambientSource != null && ambientSource.clip == musicBoxAmbientSound)
        {
            ambientSource.Stop();
        }
    }

    public bool IsMusicBoxAmbientPlaying()
    {
        return ambientSource != null && ambientSource.isPlaying && ambientSource.clip == musicBoxAmbientSound;
    }

    public void PlayFootstepStone()
    {
        // Random.Range with int arguments excludes the maximum, so any index from 0 to Length − 1
        // can be picked.
        if (stoneFootsteps != null && stoneFootsteps.Length > 0 && footstepSource != null)
        {
            AudioClip clip = stoneFootsteps[Random.Range(0, stoneFootsteps.Length)];
            footstepSource.PlayOneShot(clip);
        }
    }

    public void PlayFootstepMetal()
    {
        if (metalFootsteps != null && metalFootsteps.Length > 0 && footstepSource != null)
        {
            AudioClip clip = metalFootsteps[Random.Range(0, metalFootsteps.Length)];
            footstepSource.PlayOneShot(clip);
        }
    }

    public void PlaySFX(AudioClip clip)
    {
        if (clip != null && sfxSource != null)
        {
            sfxSource.PlayOneShot(clip);
        }
    }

    public void PlaySFX(AudioClip clip, float volume)
    {
        if (clip != null && sfxSource != null)
        {
            // The volume here scales this one-shot relative to sfxSource.volume.
            sfxSource.PlayOneShot(clip, volume);
        }
    }

    public void SetMusicVolume(float volume)
    {
        // Example: 1.5 is stored as 1 and −0.2 as 0. The stored value is kept, so later calls to
        // UpdateVolumes use it too.
        musicVolume = Mathf.Clamp01(volume);
        if (musicSource != null)
            musicSource.volume = musicVolume;
    }

    public void SetSFXVolume(float volume)
    {
        sfxVolume = Mathf.Clamp01(volume);
        if (sfxSource != null)
            sfxSource.volume = sfxVolume;
    }

    public void SetFootstepVolume(float volume)
    {
        footstepVolume = Mathf.Clamp01(volume);
        if (footstepSource != null)
            footstepSource.volume = footstepVolume;
    }

    public void SetAmbientVolume(float volume)
    {
        ambientVolume = Mathf.Clamp01(volume);
        if (ambientSource != null)
            ambientSource.volume = ambientVolume;
    }
}
