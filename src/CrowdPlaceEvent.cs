using DAO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An event the player goes to among a crowd: the friends who came with him and the youtubers, professionals or
/// not, who fill the free spawns.
/// </summary>
public class CrowdPlaceEvent : PlaceEvent
{
    // the spawns that are not the player's
    protected static List<PlayerSpawn> GetFreeSpawns()
    {
        // Without spawns in the scene an empty list is returned, never null.
        return Game.instance.spawns != null ? Game.instance.spawns.FindAll(s => !s.isMainPlayer) : new List<PlayerSpawn>();
    }

    // the friends who came with the player follow him
    protected IEnumerator cSpawnFollowingFriends()
    {
        YoutuberController player = Game.instance.GetEngine().youtuber;
        for (int i = 0; player.currentFriendsParty != null && i < player.currentFriendsParty.Length; ++i)
        {
            Youtuber friend = YoutuberDAO.GetYoutuber(player.currentFriendsParty[i].Youtuber);
            if (friend == null)
                continue;

            // Each friend is spawned with AI_FollowPlayer and no spawn given.
            yield return StartCoroutine(Game.instance.SpawnPlayer(friend, typeof(AI_FollowPlayer), dresscode, dresscode_color));
            people.Add(friend);
        }
    }

    // a youtuber in each of the spawns left, at random, as many as the event holds
    protected IEnumerator cSpawnCrowd(List<PlayerSpawn> spawnsAvailable)
    {
        // At most totalOpenPositions - 1 youtubers, and never more than the free spawns: 10
        // positions and 20 spawns give 9, while 10 positions and 6 spawns give 6.
        for (int i = 0; i < totalOpenPositions - 1 && spawnsAvailable.Count > 0; ++i)
        {
            PlayerSpawn chosenSpawn = spawnsAvailable[Random.Range(0, spawnsAvailable.Count)];
            // The spawn is used up even if no youtuber comes for it.
            spawnsAvailable.Remove(chosenSpawn);

            // The counters are passed by ref, so the professional and non-professional counts
            // carry over between spawns.
            Youtuber youtuber = GetRandomYoutuber(ref currentnumProfessionals, ref currentnumNoProfessionals, totalProfessionals, totalNoProfessionals);
            if (youtuber == null)
                continue;

            yield return StartCoroutine(Game.instance.SpawnOtherYoutuber(youtuber, chosenSpawn, dresscode, dresscode_color));
            people.Add(youtuber);
        }
    }
}
