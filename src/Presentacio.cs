using DAO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A convention where the companies present their games and consoles: the professionals of the sector fill the
/// hall and the NPC of the company, if one came, tells the player about what is presented.
/// </summary>
public class Presentacio : CrowdPlaceEvent
{
    public override IEnumerator cSetup()
    {
        yield return StartCoroutine(base.cSetup());
        UIController.instance.uiGame.EnableHUD(true);

        List<PlayerSpawn> spawnsAvailable = GetFreeSpawns();

        // the friends who came with the player follow him
        yield return cSpawnFollowingFriends();

        // the company presents
        if (companyNPC != null && spawnsAvailable.Count > 0)
        {
            PlayerSpawn chosenSpawn = spawnsAvailable[Random.Range(0, spawnsAvailable.Count)];
            // Removed so the crowd spawned afterwards cannot take the NPC's spot.
            spawnsAvailable.Remove(chosenSpawn);

            yield return StartCoroutine(Game.instance.SpawnOtherYoutuber(companyNPC, chosenSpawn, dresscode, dresscode_color));
            people.Add(companyNPC);

            // Takes the last entry of friends as the state of the NPC just spawned.
            PlayerStateManager npcState = Game.instance.friends[Game.instance.friends.Count - 1];
            // -1 means no game to present, so the NPC gets no presentation.
            if (Actes.indexGameToPresentInGames != -1)
            {
                npcState.hasGamePresentation = true;
                npcState.gamePresentationID = Actes.indexGameToPresentInGames;
            }
        }

        // the public of the convention
        yield return cSpawnCrowd(spawnsAvailable);
    }
}
