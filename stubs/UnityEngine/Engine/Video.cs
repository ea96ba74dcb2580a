// Stand-in for Unity's UnityEngine.Video (VideoPlayer, VideoClip and their enums), with the members the game
// calls: the player keeps its settings and, once played, counts frames with game time at the clip's frame rate,
// showing nothing. A clip is one blank frame unless its values are set.
using System;

namespace UnityEngine.Video
{
    public enum VideoRenderMode
    {
        CameraFarPlane = 0,
        CameraNearPlane = 1,
        RenderTexture = 2,
        MaterialOverride = 3,
        APIOnly = 4
    }

    public enum VideoAspectRatio
    {
        NoScaling = 0,
        FitVertically = 1,
        FitHorizontally = 2,
        FitInside = 3,
        FitOutside = 4,
        Stretch = 5
    }

    public enum VideoAudioOutputMode
    {
        None = 0,
        AudioSource = 1,
        Direct = 2,
        APIOnly = 3
    }

    public enum VideoSource
    {
        VideoClip = 0,
        Url = 1
    }

    public class VideoClip : Object
    {
        public string originalPath { get; set; }
        public ulong frameCount { get; set; } = 1;
        public double frameRate { get; set; } = 30.0;
        public uint width { get; set; } = 1920;
        public uint height { get; set; } = 1080;

        public double length
        {
            get { return frameRate <= 0.0 ? 0.0 : frameCount / frameRate; }
        }
    }

    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        bool playing;
        bool paused;
        double startedAt;
        double pausedAt;

        public VideoClip clip;
        public string url;
        public VideoSource source = VideoSource.VideoClip;
        public bool playOnAwake = true;
        public bool waitForFirstFrame = true;
        public bool isLooping;
        public bool skipOnDrop = true;
        public float playbackSpeed = 1f;
        public Camera targetCamera;
        public RenderTexture targetTexture;
        public VideoRenderMode renderMode = VideoRenderMode.CameraFarPlane;
        public VideoAspectRatio aspectRatio = VideoAspectRatio.FitHorizontally;
        public VideoAudioOutputMode audioOutputMode = VideoAudioOutputMode.AudioSource;
        public float targetCameraAlpha = 1f;

        public event EventHandler prepareCompleted;

        /// <summary>
        /// True as soon as a clip or URL is set, unlike Unity, where it stays false until
        /// preparation finishes.
        /// </summary>
        public bool isPrepared
        {
            get { return clip != null || !string.IsNullOrEmpty(url); }
        }

        public bool isPlaying
        {
            get
            {
                if (playing && !isLooping && frameCount > 0 && Elapsed() * FrameRate >= frameCount)
                {
                    playing = false;
                    paused = false;
                }
                return playing && !paused;
            }
        }

        public bool isPaused
        {
            get { return paused; }
        }

        public ulong frameCount
        {
            get { return clip == null ? 0UL : clip.frameCount; }
        }

        public float frameRate
        {
            get { return (float)FrameRate; }
        }

        public double length
        {
            get { return clip == null ? 0.0 : clip.length; }
        }

        // The frame shown: -1 before playing; the last frame once a clip that does not loop has ended.
        public long frame
        {
            get
            {
                if (!playing)
                {
                    return -1;
                }
                long f = (long)(Elapsed() * FrameRate);
                long count = (long)frameCount;
                if (count <= 0)
                {
                    return f;
                }
                return isLooping ? f % count : Math.Min(f, count);
            }
            set
            {
                if (playing && FrameRate > 0.0)
                {
                    startedAt = Now() - value / FrameRate;
                }
            }
        }

        public double time
        {
            get { return playing ? Elapsed() : 0.0; }
            set
            {
                if (playing)
                {
                    startedAt = Now() - value;
                }
            }
        }

        double FrameRate
        {
            get { return clip == null || clip.frameRate <= 0.0 ? 30.0 : clip.frameRate; }
        }

        static double Now()
        {
            return Time.time;
        }

        double Elapsed()
        {
            double at = paused ? pausedAt : Now();
            return Math.Max(0.0, (at - startedAt) * playbackSpeed);
        }

        internal override void ResetClone(GameObject copy)
        {
            base.ResetClone(copy);
            playing = false;
            paused = false;
        }

        // Unity starts a player that plays on awake when it becomes enabled.
        void OnEnable()
        {
            if (playOnAwake && isPrepared)
            {
                Play();
            }
        }

        void OnDisable()
        {
            Stop();
        }

        /// <summary>
        /// Raises prepareCompleted at once, within the call, where Unity raises it later once
        /// preparation ends; with neither clip nor URL set it never fires.
        /// </summary>
        public void Prepare()
        {
            if (prepareCompleted != null && isPrepared)
            {
                prepareCompleted(this);
            }
        }

        public void Play()
        {
            if (paused)
            {
                startedAt += Now() - pausedAt;
                paused = false;
                return;
            }
            if (!playing)
            {
                playing = true;
                startedAt = Now();
            }
        }

        public void Pause()
        {
            if (playing && !paused)
            {
                paused = true;
                pausedAt = Now();
            }
        }

        public void Stop()
        {
            playing = false;
            paused = false;
        }
    }
}
