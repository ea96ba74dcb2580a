// Stand-in for Unity's ParticleSystem, with the members the game calls: it keeps whether it plays, is paused or
// stopped, and how many particles were emitted, and draws nothing.
namespace UnityEngine
{
    /// <summary>
    /// Particles never age here: particleCount rises only through Emit and falls only through Clear
    /// or a clearing Stop, and time is a plain stored value, while Unity's live particles die off
    /// and its time advances during play.
    /// </summary>
    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear = 0,
        StopEmitting = 1
    }

    public class ParticleSystem : Component
    {
        bool playing;
        bool paused;
        int count;

        internal override void ResetClone(GameObject copy)
        {
            base.ResetClone(copy);
            playing = false;
            paused = false;
            count = 0;
        }

        public bool isPlaying
        {
            get { return playing && !paused; }
        }

        public bool isPaused
        {
            get { return paused; }
        }

        public bool isStopped
        {
            get { return !playing && !paused; }
        }

        public bool isEmitting
        {
            get { return isPlaying; }
        }

        public int particleCount
        {
            get { return count; }
        }

        public float time { get; set; }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            playing = true;
            paused = false;
            if (withChildren)
            {
                foreach (ParticleSystem child in Children())
                {
                    child.Play(false);
                }
            }
        }

        public void Stop()
        {
            Stop(true, ParticleSystemStopBehavior.StopEmitting);
        }

        public void Stop(bool withChildren)
        {
            Stop(withChildren, ParticleSystemStopBehavior.StopEmitting);
        }

        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            playing = false;
            paused = false;
            if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear)
            {
                count = 0;
            }
            if (withChildren)
            {
                foreach (ParticleSystem child in Children())
                {
                    child.Stop(false, stopBehavior);
                }
            }
        }

        public void Pause()
        {
            Pause(true);
        }

        public void Pause(bool withChildren)
        {
            if (playing)
            {
                paused = true;
            }
            if (withChildren)
            {
                foreach (ParticleSystem child in Children())
                {
                    child.Pause(false);
                }
            }
        }

        public void Clear()
        {
            Clear(true);
        }

        public void Clear(bool withChildren)
        {
            count = 0;
            if (withChildren)
            {
                foreach (ParticleSystem child in Children())
                {
                    child.Clear(false);
                }
            }
        }

        public void Emit(int count)
        {
            this.count += count;
        }

        public bool IsAlive()
        {
            return playing || count > 0;
        }

        public bool IsAlive(bool withChildren)
        {
            // withChildren is ignored here; when it is true, Unity also counts children that are
            // still alive.
            return IsAlive();
        }

        ParticleSystem[] Children()
        {
            if (gameObject == null)
            {
                return new ParticleSystem[0];
            }
            ParticleSystem[] all = GetComponentsInChildren<ParticleSystem>(true);
            return System.Array.FindAll(all, p => p != this);
        }
    }
}
