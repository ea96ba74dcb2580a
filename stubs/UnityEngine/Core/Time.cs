// Stand-in for Unity's Time: a frame loop with a fixed frame time (captureDeltaTime), scaled by timeScale.
namespace UnityEngine
{
    public static class Time
    {
        static float scaledTime;
        static float unscaledTimeValue;
        static float levelLoadTime;

        public static float captureDeltaTime = 1f / 30f;
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float maximumDeltaTime = 1f / 3f;
        public static int frameCount;

        public static float time
        {
            get { return scaledTime; }
        }

        public static float deltaTime
        {
            // Each frame lasts captureDeltaTime, a thirtieth of a second by default, whatever the
            // real time taken, where Unity uses the real frame time unless captureDeltaTime is
            // set.
            get { return captureDeltaTime * timeScale; }
        }

        public static float smoothDeltaTime
        {
            get { return deltaTime; }
        }

        public static float unscaledDeltaTime
        {
            get { return captureDeltaTime; }
        }

        public static float unscaledTime
        {
            get { return unscaledTimeValue; }
        }

        public static float realtimeSinceStartup
        {
            get { return unscaledTimeValue; }
        }

        public static float fixedTime
        {
            get { return scaledTime; }
        }

        public static float timeSinceLevelLoad
        {
            get { return scaledTime - levelLoadTime; }
        }

        internal static void Advance()
        {
            frameCount++;
            scaledTime += deltaTime;
            unscaledTimeValue += captureDeltaTime;
        }

        // A new start of the player: its clock starts again, as a new process's does
        public static void Restart()
        {
            frameCount = 0;
            scaledTime = unscaledTimeValue = levelLoadTime = 0f;
        }

        internal static void LevelLoaded()
        {
            levelLoadTime = scaledTime;
        }
    }
}
