// Stand-in for Unity's Cursor, CursorLockMode and CursorMode, with the members the game calls: it keeps whether
// the cursor shows, how it is locked and the image set.
namespace UnityEngine
{
    public enum CursorLockMode
    {
        None = 0,
        Locked = 1,
        Confined = 2
    }

    public enum CursorMode
    {
        Auto = 0,
        ForceSoftware = 1
    }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState = CursorLockMode.None;

        // Not in Unity: the last image, hotspot and mode given to SetCursor.
        public static Texture2D texture;
        public static Vector2 hotspot;
        public static CursorMode mode;

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            Cursor.texture = texture;
            Cursor.hotspot = hotspot;
            mode = cursorMode;
        }
    }
}
