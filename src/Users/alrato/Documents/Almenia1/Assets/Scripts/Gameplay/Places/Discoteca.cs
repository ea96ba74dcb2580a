using DAO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The disco: the friends who came with the player follow him and the dance floor fills with youtubers.
/// </summary>
public class Discoteca : PlaceEvent
{
    public override IEnumerator cSetup()
    {
        yield return StartCoroutine(base.cSetup());
        UIController.instance.uiGame.EnableHUD(true);

        // the friends who came with the player
        YoutuberController player = Game.instance.GetEngine().youtuber;
        for (int i = 0; player.currentFriendsParty != null && i < player.currentFriendsParty.Length; ++i)
        {
            Youtuber friend = YoutuberDAO.GetYoutuber(player.currentFriendsParty[i].Youtuber);
            if (friend == null)
                continue;

            yield return StartCoroutine(Game.instance.SpawnPlayer(friend, typeof(AI_FollowPlayer), dresscode, dresscode_color));
            people.Add(friend);
        }

        // the people of the disco, one in each free spawn
        List<PlayerSpawn> spawnsAvailable = Game.instance.spawns != null ? Game.instance.spawns.FindAll(s => !s.isMainPlayer) : new List<PlayerSpawn>();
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
