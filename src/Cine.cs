using DAO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The cinema: the player and the friends he invited sit to watch the film among the rest of the audience.
/// </summary>
public class Cine : CrowdPlaceEvent
{
    // other people in the room besides the player's friends
    protected virtual bool WithAudience
    {
        get { return true; }
    }

    public override IEnumerator cSetup()
    {
        yield return StartCoroutine(base.cSetup());
        UIController.instance.uiGame.EnableHUD(true);

        List<PlayerSpawn> spawnsAvailable = GetFreeSpawns();

        // the friends who came with the player, in the seats next to him
        YoutuberController player = Game.instance.GetEngine().youtuber;
        for (int i = 0; player.currentFriendsParty != null && i < player.currentFriendsParty.Length; ++i)
        {
            Youtuber friend = YoutuberDAO.GetYoutuber(player.currentFriendsParty[i].Youtuber);
            if (friend == null)
                continue;

            // Friends take the free seats in list order. With none left the seat is null and the
            // friend is still spawned, with a null spawn.
            PlayerSpawn seat = spawnsAvailable.Count > 0 ? spawnsAvailable[0] : null;
            if (seat != null)
            {
                spawnsAvailable.Remove(seat);
            }
            yield return StartCoroutine(Game.instance.SpawnOtherYoutuber(friend, seat, dresscode, dresscode_color));
            people.Add(friend);
        }

        // CineMobile stops here, with only the player and his friends in the room.
        if (!WithAudience)
            yield break;

        // The crowd gets only the seats the friends left over.
        yield return cSpawnCrowd(spawnsAvailable);
    }
}
