// Stand-in for Unity's QualitySettings, with the members the game calls: the default quality levels by name, the
// level chosen and the settings set, kept.
namespace UnityEngine
{
    public enum ShadowQuality
    {
        Disable = 0,
        HardOnly = 1,
        All = 2
    }

    public enum AnisotropicFiltering
    {
        Disable = 0,
        Enable = 1,
        ForceEnable = 2
    }

    public static class QualitySettings
    {
        static readonly string[] levelNames = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        static int level = 3;

        public static int vSyncCount = 1;
        public static int antiAliasing;
        public static float shadowDistance = 40f;
        public static ShadowQuality shadows = ShadowQuality.All;
        public static int pixelLightCount = 2;
        public static int masterTextureLimit;
        public static AnisotropicFiltering anisotropicFiltering = AnisotropicFiltering.Enable;
        public static float lodBias = 1f;
        public static bool softParticles;
        public static bool realtimeReflectionProbes = true;

        public static string[] names
        {
            get { return (string[])levelNames.Clone(); }
        }

        public static int GetQualityLevel()
        {
            return level;
        }

        public static void SetQualityLevel(int index)
        {
            SetQualityLevel(index, true);
        }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            if (index < 0)
            {
                index = 0;
            }
            if (index >= levelNames.Length)
            {
                index = levelNames.Length - 1;
            }
            // Only the stored index changes, and applyExpensiveChanges is ignored. Unity also
            // applies the chosen level's own settings, such as vSyncCount, antiAliasing and
            // shadowDistance, but in this stub those fields keep whatever values they had.
            level = index;
        }

        public static void IncreaseLevel(bool applyExpensiveChanges = false)
        {
            SetQualityLevel(level + 1, applyExpensiveChanges);
        }

        public static void DecreaseLevel(bool applyExpensiveChanges = false)
        {
            SetQualityLevel(level - 1, applyExpensiveChanges);
        }
    }
}
