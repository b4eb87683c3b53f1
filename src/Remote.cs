/*
 * Plays a click sound, then casts a ray up to 20 units from the centre of the main camera's view
 * against the "Television" layer. On a hit, it looks through the hit collider's behaviours for one
 * whose type name is "Television" and calls its public ChangeChannel with no arguments through
 * reflection. Start sets up the audio source; until that has run, the click is skipped.
 */
using UnityEngine;

public class Remote : MonoBehaviour
{
    [Header("3D Audio Settings")]
    [SerializeField] private AudioClip remoteClickSound;
    [SerializeField] private float audioMinDistance = 5f;
    [SerializeField] private float audioMaxDistance = 50f;
    
    private AudioSource remoteAudioSource;

    private void Start()
    {
        // Remote için AudioSource kurulumu
        SetupAudioSource();
    }

    public void changeChannel()
{
        // Ses çal (kanal değişmese bile)
        PlayRemoteClickSound();
        
        // "Television" layer'ında raycast at
        RaycastHit hit;
        // Viewport point (0.5, 0.5) is the screen centre, so the remote acts on whichever
        // television the player is looking straight at.
        if (Physics.Raycast(Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f)), out hit, 20f, LayerMask.GetMask("Television")))
    {
            // 3D Television scriptini al ve ChangeChannel metodunu çağır
            MonoBehaviour[] scripts = hit.collider.GetComponents<MonoBehaviour>();
            foreach (var script in scripts)
            {
                // Matching on the type name string avoids a compile-time reference to the
                // Television class, so a renamed class stops matching.
                if (script != null && script.GetType().Name == "Television")
                {
                    // Reflection ile ChangeChannel metodunu çağır
                    System.Reflection.MethodInfo method = script.GetType().GetMethod("ChangeChannel");
                    if (method != null)
                    {
                        // Passing null as the argument array only suits a ChangeChannel that takes
                        // no parameters.
                        method.Invoke(script, null);
                        // Returning after the first call means only one matching behaviour on the
                        // object is triggered.
                        return;
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Remote için AudioSource kurar.
    /// </summary>
    private void SetupAudioSource()
    {
        remoteAudioSource = GetComponent<AudioSource>();
        if (remoteAudioSource == null)
        {
            remoteAudioSource = gameObject.AddComponent<AudioSource>();
        }
        
        // 3D ses yapısı
        remoteAudioSource.spatialBlend = 1f;
        // With the default values, the click plays at full volume within 5 units and fades with
        // distance out to 50 units.
        remoteAudioSource.rolloffMode = AudioRolloffMode.Logarithmic;
        remoteAudioSource.minDistance = audioMinDistance;
        remoteAudioSource.maxDistance = audioMaxDistance;
        remoteAudioSource.playOnAwake = false;
    }
    
    /// <summary>
    /// Remote tıklama sesini çalar.
    /// </summary>
    private void PlayRemoteClickSound()
    {
        if (remoteAudioSource != null && remoteClickSound != null)
        {
            remoteAudioSource.PlayOneShot(remoteClickSound);
        }
    }
}
