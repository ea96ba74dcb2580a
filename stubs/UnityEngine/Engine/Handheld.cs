// Stand-in for Unity's Handheld and FullScreenMovieControlMode, with the members the game calls: a desktop plays
// no full-screen movie, so PlayFullScreenMovie returns at once and reports that nothing was played.
namespace UnityEngine
{
    public enum FullScreenMovieControlMode
    {
        Full = 0,
        Minimal = 1,
        CancelOnInput = 2,
        Hidden = 3
    }

    public static class Handheld
    {
        // Not in Unity: the last movie asked for.
        public static string lastMoviePath;

        public static bool PlayFullScreenMovie(string path)
        {
            return PlayFullScreenMovie(path, Color.black, FullScreenMovieControlMode.Full);
        }

        public static bool PlayFullScreenMovie(string path, Color bgColor)
        {
            return PlayFullScreenMovie(path, bgColor, FullScreenMovieControlMode.Full);
        }

        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
        {
            lastMoviePath = path;
            return false;
        }

        public static void Vibrate()
        {
        }
    }
}
