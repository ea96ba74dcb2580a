// Stand-in for Unity's AudioSource, AudioClip and AudioListener, with the members the game calls: they keep their
// values and whether they are playing, and make no sound.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; }
        public int samples { get; set; }
        public int channels { get; set; } = 2;
        public int frequency { get; set; } = 44100;
    }

    public class AudioSource : Behaviour
    {
        bool playing;
        bool paused;
        float playedAt;

        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public float spatialBlend;
        public int priority = 128;
        public float panStereo;
        public float time;

        // A clip that is not looping stops once its length has passed (in game time).
        public bool isPlaying
        {
            get
            {
                if (playing && !loop && clip != null && clip.length > 0f && Time.time - playedAt >= clip.length)
                {
                    playing = false;
                }
                return playing && !paused;
            }
        }

        internal override void ResetClone(GameObject copy)
        {
            base.ResetClone(copy);
            playing = false;
            paused = false;
        }

        // Unity starts a source that plays on awake when it becomes enabled.
        void OnEnable()
        {
            if (playOnAwake && clip != null)
            {
                Play();
            }
        }

        void OnDisable()
        {
            Stop();
        }

        public void Play()
        {
            playing = true;
            paused = false;
            playedAt = Time.time;
        }

        public void Play(ulong delay)
        {
            Play();
        }

        public void PlayDelayed(float delay)
        {
            Play();
        }

        public void PlayOneShot(AudioClip clip)
        {
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }

        public void Stop()
        {
            playing = false;
            paused = false;
        }

        public void Pause()
        {
            paused = true;
        }

        public void UnPause()
        {
            paused = false;
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
        public static bool pause;
    }
}
