// Stand-in for Unity's UnityEngine.SocialPlatforms: the game only names the namespace, so it holds one of its enums.
namespace UnityEngine.SocialPlatforms
{
    public enum TimeScope
    {
        Today = 0,
        Week = 1,
        AllTime = 2
    }
}
