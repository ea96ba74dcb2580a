// Stand-in for Unity's RenderSettings, with the members the game calls: the scene's ambient light and fog settings,
// kept.
using UnityEngine.Rendering;

namespace UnityEngine
{
    public static class RenderSettings
    {
        /// <summary>
        /// Values are only stored here: setting them changes no lighting or fog, unlike Unity.
        /// </summary>
        public static AmbientMode ambientMode = AmbientMode.Skybox;
        public static Color ambientLight = new Color(0.212f, 0.227f, 0.259f, 1f);
        public static float ambientIntensity = 1f;
        public static Color ambientSkyColor = new Color(0.212f, 0.227f, 0.259f, 1f);
        public static Color ambientEquatorColor = new Color(0.114f, 0.125f, 0.133f, 1f);
        public static Color ambientGroundColor = new Color(0.047f, 0.043f, 0.035f, 1f);
        public static bool fog;
        public static Color fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
        public static float fogDensity = 0.01f;
        public static float fogStartDistance;
        public static float fogEndDistance = 300f;
        public static Material skybox;
        public static float reflectionIntensity = 1f;
    }
}
