using System.Collections;

/// <summary>
/// The disco: the friends who came with the player follow him and the dance floor fills with youtubers.
/// </summary>
public class Discoteca : CrowdPlaceEvent
{
    /// <summary>
    /// Unlike Cine, the friends follow the player rather than take seats, and the crowd gets every
    /// spawn that is not the player's.
    /// </summary>
    public override IEnumerator cSetup()
    {
        yield return StartCoroutine(base.cSetup());
        UIController.instance.uiGame.EnableHUD(true);

        // the friends who came with the player
        yield return cSpawnFollowingFriends();

        // the people of the disco, one in each free spawn
        yield return cSpawnCrowd(GetFreeSpawns());
    }
}
