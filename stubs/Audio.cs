// Plain stand-in for the Unity engine's audio, a device that is not rebuilt: clips hold a name and a
// length, sources keep their play state, and every start of a sound is recorded in Host.Sounds.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        /// <summary>A blank clip of the given number of samples.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;
        public float volume = 1f;
        public float spatialBlend;
        public float minDistance = 1f;
        public float maxDistance = 500f;
        public AudioRolloffMode rolloffMode;
        bool playing;
        double startedAt;

        /// <summary>From Play until Stop or, when not looping, until the clip's length has passed.</summary>
        public bool isPlaying => playing && clip != null && (loop || Host.time - startedAt < clip.length);

        public void Play()
        {
            playing = true;
            startedAt = Host.time;
            Host.Record(clip, this);
        }

        public void Stop() => playing = false;

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) => Host.Record(clip, this);
    }
}
