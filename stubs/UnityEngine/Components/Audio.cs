// Stand-in for UnityEngine.AudioSource, AudioClip and AudioListener: play state and settings are kept, nothing sounds.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float maxDistance { get; set; } = 500f;
        public float time { get; set; }
        public bool isPlaying { get; private set; }
        public AudioClip LastOneShot { get; private set; }

        bool paused;

        public void Play() { time = 0f; isPlaying = true; paused = false; }
        public void Stop() { isPlaying = paused = false; time = 0f; }
        public void Pause() { paused |= isPlaying; isPlaying = false; }
        public void UnPause() { isPlaying |= paused; paused = false; }
        /// <summary>
        /// PlayOneShot only records the clip, and volumeScale is ignored. Unity plays the clip over
        /// whatever the source is already playing.
        /// </summary>
        public void PlayOneShot(AudioClip clip) => LastOneShot = clip;
        public void PlayOneShot(AudioClip clip, float volumeScale) => LastOneShot = clip;
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
