/*
 * Loads clips by Resources path into a cache and plays them through two sources: a looping one for
 * music and one for overlapping effects. Update reapplies the GameSettings volumes to both every
 * frame. The static methods reach the single instance through Create. Positional effects each get
 * a temporary object that destroys itself when the clip ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// The game's sound effects and background music. Effects are clips under Resources/Sounds, the music under
// Resources/Music; volumes follow GameSettings. The static calls use the persistent instance (created on first use
// when no scene holds one).
public class SoundManager : PersistentSingleton<SoundManager>
{
    /// <summary>
    /// Prefixes for Resources paths, e.g. playSound("click") loads "Sounds/click".
    /// </summary>
    public const string SoundsPath = "Sounds/";
    public const string MusicPath = "Music/";

    public AudioSource musicSource;
    public AudioSource effectsSource;
    /// <summary>
    /// Copied into currentMusic in OnAwake; playMusic plays currentMusic, so this is the music
    /// until setCurrentMusic changes it.
    /// </summary>
    public string defaultMusic = "main_theme";

    private string currentMusic;
    /// <summary>
    /// Keyed by full Resources path; a null result is stored too but is loaded again on the next
    /// call.
    /// </summary>
    private readonly Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

    public static SoundManager instance
    {
        // Create does not search the scene: if a static call comes before a scene's SoundManager
        // has woken, a new one is made and the scene's one later destroys itself.
        get { return Create(); }
    }

    protected override void OnAwake()
    {
        // Sources assigned in the inspector are kept and only missing ones are added; the flags
        // below apply to both either way.
        if (musicSource == null)
        {
            musicSource = gameObject.AddComponent<AudioSource>();
        }
        if (effectsSource == null)
        {
            effectsSource = gameObject.AddComponent<AudioSource>();
        }
        musicSource.loop = true;
        musicSource.playOnAwake = false;
        effectsSource.loop = false;
        effectsSource.playOnAwake = false;
        currentMusic = defaultMusic;
    }

    private void Update()
    {
        // Set every frame, so a changed setting is heard without any call here, and any volume set
        // elsewhere on these sources is overwritten.
        musicSource.volume = GameSettings.f_audioMusic;
        effectsSource.volume = GameSettings.f_audioEffects;
    }

    private AudioClip GetClip(string path)
    {
        AudioClip clip;
        if (!clips.TryGetValue(path, out clip) || clip == null)
        {
            clip = Resources.Load<AudioClip>(path);
            clips[path] = clip;
        }
        return clip;
    }

    public static void playSound(string name, float delay = 0f)
    {
        instance.PlayEffect(name, delay);
    }

    // An effect that sounds from a place of the house.
    public static void playSound(string name, Vector3 position)
    {
        instance.PlayEffectAt(name, position);
    }

    public static void playMusic()
    {
        instance.PlayCurrentMusic();
    }

    public static void stopMusic()
    {
        instance.musicSource.Stop();
    }

    public static bool isMusicPlaying()
    {
        return instance.musicSource.isPlaying;
    }

    // Changes the music and plays it.
    public static void setCurrentMusic(string name)
    {
        instance.currentMusic = name;
        // Stopping first makes the new clip start from its beginning; if the name has no clip, the
        // music stays stopped.
        instance.musicSource.Stop();
        instance.PlayCurrentMusic();
    }

    private void PlayEffect(string name, float delay)
    {
        AudioClip clip = GetClip(SoundsPath + name);
        if (clip == null)
        {
            Debug.LogWarning("SoundManager: no sound " + name);
            return;
        }
        if (delay > 0f)
        {
            // The coroutine waits in real seconds, unaffected by Time.timeScale.
            StartCoroutine(cPlayDelayed(clip, delay));
        }
        else
        {
            Play(clip);
        }
    }

    private IEnumerator cPlayDelayed(AudioClip clip, float delay)
    {
        yield return new WaitForSecondsRealtime(delay);
        Play(clip);
    }

    private void Play(AudioClip clip)
    {
        effectsSource.PlayOneShot(clip, GameSettings.f_audioEffects);
    }

    private void PlayEffectAt(string name, Vector3 position)
    {
        AudioClip clip = GetClip(SoundsPath + name);
        if (clip == null)
        {
            Debug.LogWarning("SoundManager: no sound " + name);
            return;
        }
        GameObject go = new GameObject("Sound " + name);
        go.transform.position = position;
        AudioSource source = go.AddComponent<AudioSource>();
        source.playOnAwake = false;
        // Fully 3D, so the sound is placed at position relative to the AudioListener.
        source.spatialBlend = 1f;
        source.clip = clip;
        source.volume = GameSettings.f_audioEffects;
        source.Play();
        // The object is destroyed after the clip's length, or after 1 s when the length reads 0.
        Destroy(go, clip.length > 0f ? clip.length : 1f);
    }

    private void PlayCurrentMusic()
    {
        // With no music name, nothing plays and the music source is left as it is.
        if (string.IsNullOrEmpty(currentMusic))
        {
            return;
        }
        AudioClip clip = GetClip(MusicPath + currentMusic);
        if (clip == null)
        {
            return;
        }
        musicSource.clip = clip;
        // Set here as well so the new clip starts at the right volume before the next Update.
        musicSource.volume = GameSettings.f_audioMusic;
        musicSource.Play();
    }
}
