using System.Collections.Generic;
using UnityEngine;

// The sounds an object makes by name (footsteps, the clock of the time screen, ...): each named sound plays on
// its own AudioSource, looping until it is stopped. Clips are under Resources/Sounds.
public class PlayerSoundManager : MonoBehaviour
{
    public bool loopSounds = true;

    private readonly Dictionary<string, AudioSource> sources = new Dictionary<string, AudioSource>();

    public void playSound(string name)
    {
        AudioSource source;
        if (!sources.TryGetValue(name, out source) || source == null)
        {
            AudioClip clip = Resources.Load<AudioClip>(SoundManager.SoundsPath + name);
            if (clip == null)
            {
                Debug.LogWarning("PlayerSoundManager: no sound " + name);
                return;
            }
            source = gameObject.AddComponent<AudioSource>();
            source.playOnAwake = false;
            source.clip = clip;
            sources[name] = source;
        }
        source.loop = loopSounds;
        source.volume = GameSettings.f_audioEffects;
        source.Play();
    }

    public void stopSound(string name)
    {
        AudioSource source;
        if (sources.TryGetValue(name, out source) && source != null)
        {
            source.Stop();
        }
    }

    private void OnDisable()
    {
        foreach (AudioSource source in sources.Values)
        {
            if (source != null)
            {
                source.Stop();
            }
        }
    }
}
