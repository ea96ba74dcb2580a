using DAO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A convention where the companies present their games and consoles: the professionals of the sector fill the
/// hall and the NPC of the company, if one came, tells the player about what is presented.
/// </summary>
public class Presentacio : PlaceEvent
{
    public override IEnumerator cSetup()
    {
        yield return StartCoroutine(base.cSetup());
        UIController.instance.uiGame.EnableHUD(true);

        List<PlayerSpawn> spawnsAvailable = Game.instance.spawns != null ? Game.instance.spawns.FindAll(s => !s.isMainPlayer) : new List<PlayerSpawn>();

        // the friends who came with the player follow him
        YoutuberController player = Game.instance.GetEngine().youtuber;
        for (int i = 0; player.currentFriendsParty != null && i < player.currentFriendsParty.Length; ++i)
        {
            Youtuber friend = YoutuberDAO.GetYoutuber(player.currentFriendsParty[i].Youtuber);
            if (friend == null)
                continue;

            yield return StartCoroutine(Game.instance.SpawnPlayer(friend, typeof(AI_FollowPlayer), dresscode, dresscode_color));
            people.Add(friend);
        }

        // the company presents
        if (companyNPC != null && spawnsAvailable.Count > 0)
        {
            PlayerSpawn chosenSpawn = spawnsAvailable[Random.Range(0, spawnsAvailable.Count)];
            spawnsAvailable.Remove(chosenSpawn);

            yield return StartCoroutine(Game.instance.SpawnOtherYoutuber(companyNPC, chosenSpawn, dresscode, dresscode_color));
            people.Add(companyNPC);

            PlayerStateManager npcState = Game.instance.friends[Game.instance.friends.Count - 1];
            if (Actes.indexGameToPresentInGames != -1)
            {
                npcState.hasGamePresentation = true;
                npcState.gamePresentationID = Actes.indexGameToPresentInGames;
            }
        }

        // the public of the convention
        for (int i = 0; i < totalOpenPositions - 1 && spawnsAvailable.Count > 0; ++i)
        {
            PlayerSpawn chosenSpawn = spawnsAvailable[Random.Range(0, spawnsAvailable.Count)];
            spawnsAvailable.Remove(chosenSpawn);

            Youtuber youtuber = GetRandomYoutuber(ref currentnumProfessionals, ref currentnumNoProfessionals, totalProfessionals, totalNoProfessionals);
            if (youtuber == null)
                continue;

            yield return StartCoroutine(Game.instance.SpawnOtherYoutuber(youtuber, chosenSpawn, dresscode, dresscode_color));
            people.Add(youtuber);
        }
    }
}
