// Stand-in for Unity's ScreenCapture, with the members the game calls: nothing is drawn, so a screenshot is a
// black PNG of the screen's size, written at once (relative paths are under the working folder, as in a player).
using System.IO;

namespace UnityEngine
{
    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename)
        {
            CaptureScreenshot(filename, 1);
        }

        public static void CaptureScreenshot(string filename, int superSize)
        {
            Texture2D shot = CaptureScreenshotAsTexture(superSize);
            string folder = Path.GetDirectoryName(Path.GetFullPath(filename));
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
            File.WriteAllBytes(filename, shot.EncodeToPNG());
        }

        public static Texture2D CaptureScreenshotAsTexture()
        {
            return CaptureScreenshotAsTexture(1);
        }

        public static Texture2D CaptureScreenshotAsTexture(int superSize)
        {
            int size = superSize < 1 ? 1 : superSize;
            Texture2D shot = new Texture2D(Screen.width * size, Screen.height * size, TextureFormat.RGB24, false);
            Color[] black = new Color[shot.width * shot.height];
            for (int i = 0; i < black.Length; i++)
            {
                black[i] = Color.black;
            }
            shot.SetPixels(black);
            shot.Apply();
            return shot;
        }
    }
}
