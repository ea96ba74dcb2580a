using DAO;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Purchasing;
using System.Linq;

/// <summary>
/// Photocall setup: places party friends beside the main player, fills the remaining spawns with
/// random extras and an optional company NPC, then queues the main player's exit.
/// </summary>
public class Photocall : PlaceEvent
{
    public override IEnumerator cSetup()
    {
        // The base setup must run first. It fills people, the professional and non-professional
        // pools, the dresscode and totalOpenPositions, and all of these are read below.
        yield return StartCoroutine(base.cSetup());
        UIController.instance.uiGame.EnableHUD(true);

        // We first create the youtubers that are alreauy in the event in the main
        // spawns
        PlayerSpawn mainPlayerSpawn = Game.instance.spawns.Find(s => s.isMainPlayer);
        // The null check sits in the loop condition, so a missing party skips the loop. i also
        // sets each friend's sideways offset.
        for (int i = 0; Game.instance.GetEngine().youtuber.currentFriendsParty != null && i < Game.instance.GetEngine().youtuber.currentFriendsParty.Length; ++i)
        {
            var youtuber = YoutuberDAO.GetYoutuber((int)Game.instance.GetEngine().youtuber.currentFriendsParty[i].Youtuber);

            YoutuberController ycontroller = new YoutuberController();
            ycontroller.Init(youtuber);

            // First we spawn the Youtuber
            yield return StartCoroutine(Game.instance.SpawnPlayer(youtuber, typeof(AI_FollowPlayer), dresscode, dresscode_color));

            // We refresh the outlines so they can see our outfit
            PlayerStateManager friendToPosition = Game.instance.friends[Game.instance.friends.Count - 1];
            foreach (OutlineObject o in friendToPosition.outlines)
            {
                o.GrabPlayerRenderers();
            }

            // We get the player to know that this is a youtuber that is also in the event
            people.Add(youtuber);

            // Then we position the youtuber near the player
            UnityEngine.AI.NavMeshHit hit;
            // Samples within 3 units of a point one unit behind the main spawn, shifted i units
            // right. For example, the third friend (i = 2) aims at spawn - forward + 2 * right. If
            // no NavMesh point is found, the friend stays where it spawned.
            if (UnityEngine.AI.NavMesh.SamplePosition(mainPlayerSpawn.transform.position - Vector3.forward + Vector3.right * i, out hit, 3f, NavMesh.AllAreas))
            {
                // Warp moves the agent together with its transform. Setting the transform alone
                // would leave the agent's position behind.
                friendToPosition.chrMoveto.GetAgent().Warp(hit.position);
            }

            yield return null;
        }


        // Left to create are random NPCs so first get the spawns that are still available (not being used by the main player or the NPCs already in the event)
        List<PlayerSpawn> spawnsAvailable = new List<PlayerSpawn>(Game.instance.spawns.FindAll(s => !s.isMainPlayer));

        // If we are planning to show a game of one console, we create a new game that belongs to that console and ask the youtuber to tell us about it
        int randomGameToGive = -1;
        if (Actes.consoleToPresent != -1)
        {
            Gaming_platform platform = GamingPlatformDAO.GetPlatformById(Actes.consoleToPresent);
            // Mobile platforms get no generated game, so randomGameToGive stays -1 and this path
            // gives the company NPC no presentation.
            if (platform != null && platform.Is_mobile == 0)
            {
                // The generated game never draws the genre whose Id is 13.
                List<Gaming_genre> generesFiltered = GamingGameLibraryDAO.Generes.FindAll(g => g.Id != 13);
                Gaming_game theGame = GamingGameLibraryDAO.GenerateNewRandomgame(platform, Game.instance.GetEngine().current_day, generesFiltered, Engine.GetSavegame());
                randomGameToGive = (int)theGame.Id;
                Debug.Log("Game presentation to give if is console = " + theGame.Name);
            }
        }

        // We create NPC extras in the rest of the spawns
        int num_extras = totalOpenPositions;
        // The loop stops early once the spawns run out.
        for (int i = 0; i < num_extras - 1; ++i) // The minus 1 is for the main player
        {
            if (spawnsAvailable.Count == 0) break;

            PlayerSpawn chosenSpawn = spawnsAvailable[UnityEngine.Random.Range(0, spawnsAvailable.Count)];
            spawnsAvailable.Remove(chosenSpawn);

            // The ref counters advance even when no youtuber is returned. A null pick still uses
            // up the spawn removed above.
            Youtuber youtuber = GetRandomYoutuber(ref currentnumProfessionals, ref currentnumNoProfessionals, totalProfessionals, totalNoProfessionals);
            if (youtuber == null) continue;

            // First we spawn the Youtuber
            yield return StartCoroutine(Game.instance.SpawnOtherYoutuber(youtuber, chosenSpawn, dresscode, dresscode_color));

            // We get the player to know that this is a youtuber that is also in the event
            people.Add(youtuber);

            yield return null;
        }

        // Deal with the company NPC
        if (companyNPC != null)
        {
            // The company NPC takes one of the spawns left after the extras were placed.
            PlayerSpawn chosenSpawn = spawnsAvailable[UnityEngine.Random.Range(0, spawnsAvailable.Count)];
            spawnsAvailable.Remove(chosenSpawn);

            yield return StartCoroutine(Game.instance.SpawnOtherYoutuber(companyNPC, chosenSpawn, dresscode, dresscode_color));

            PlayerStateManager npcState = Game.instance.friends[Game.instance.friends.Count - 1];
            // A specific game set in Actes takes precedence over the randomly generated console
            // game.
            if (Actes.indexGameToPresentInGames != -1)
            {
                Gaming_game theGame = GamingGameLibraryDAO.GetGameForID(Actes.indexGameToPresentInGames);
                npcState.hasGamePresentation = true;
                npcState.gamePresentationID = (int)theGame.Id;
            }
            else if (Actes.consoleToPresent != -1 && randomGameToGive != -1)
            {
                npcState.hasGamePresentation = true;
                npcState.gamePresentationID = randomGameToGive;
            }
        }

        

        Game.instance.GetEngine().isTimePaused = true; // Pause the game for the conversation

        yield return null;

        SetAutoStoryFriends();
        // The exit order targets the first TDoor in tObjects. List.Find gives null when there is
        // none.
        Game.instance.player[0].EnqueueAction(new OrderQueue(EOrderActions.OA_PhotocallExit, Game.instance.player[0], Game.instance.tObjects.Find(o => o is TDoor)));
    }
    /// <summary>
    /// Runs when the main player leaves the photocall. It cancels the main youtuber's pending or
    /// recording vlog or interview, then loads the cinema scene for Cine events and the room for
    /// any other type.
    /// </summary>
    public void OnPlayerExitPhotocall()
    {
        DAO.Event party = Game.instance.GetEngine().youtuber.GetFutureParty();
        Event_data eventData = EventDAO.GetEventData((int)party.Id_event);

        //deal with vlogs and interviews
        if (Engine.Get().videoMaker != null)
        {
            // Only the main youtuber's videos count, and only those still pending or recording.
            List<VideoMaker> currentVideo = Engine.Get().videoMaker.FindAll(v => (v.status == VideoMaker.EState.Recording || v.status == VideoMaker.EState.Pending) && v.data.Id_youtuber == Engine.Get().youtuber.GetID());
            currentVideo = currentVideo.FindAll(v => v.videoType == VideoMaker.VideoType.Interview || v.videoType == VideoMaker.VideoType.Vlog);
            if (currentVideo.Count > 0) //if current video is a vlog or an interview
            {
                // The engine-side video is cancelled first. Then the first queued OA_CreateVideo
                // order is cancelled as well.
                Engine.Get().CancelCurrentWorkingVideo(Engine.Get().youtuber.GetID()); //remove the current video
                //we have to remove the action from the player if he was recording
                if (Game.instance.player != null)
                {
                    OrderQueue q = Game.instance.player[0].actionQueue.Find(a => a.order == EOrderActions.OA_CreateVideo);
                    if (q != null)
                        Game.instance.player[0].CancelCurrentAction(q.id);
                }
            }
        }

        switch ((EventDAO.EType)eventData.Type)
        {
            case EventDAO.EType.Cine:
                // Both branches hand the engine to Game.currentEngine and set loading before
                // changing scene. Only the target scene differs.
                Game.currentEngine = Game.instance.GetEngine();
                Game.instance.loading = true;
                Loader.LoadScene("cinema");
                break;

            default:
                Game.currentEngine = Game.instance.GetEngine();
                Game.instance.loading = true;
                Loader.LoadRoom();
                break;
        }        
    }

    /// <summary>
    /// Turns a random number of free NPCs into story givers. Free means not the main player, not a
    /// seller, and not a youtuber with Relation &gt;= 2 in the friend data.
    /// </summary>
    void SetAutoStoryFriends()
    {
        List<Friend_data> myFriends = FriendData.GetAll().FindAll(f => f.Relation >= 2);
        List<PlayerStateManager> npcsFree = Game.instance.friends.FindAll(f => !f.IsMainPlayer && !f.sellsStuff && !myFriends.Exists(fr=> fr.Youtuber == f.youtuberID));
        // Fewer than five free NPCs means no stories at all for this event.
        if (npcsFree == null || npcsFree.Count < 5) return; // Minimum 5 npcs so a story can occur with raitio of getting more than one story

        // The integer Random.Range excludes its max, so the +1 makes the configured maximum
        // reachable. A maximum of 3 draws from 0..3.
        int numFriendsWithStory = UnityEngine.Random.Range(0, (int)DAOExcel.Game_balance.story_max_friends_per_event.Value + 1);
        // Capped by the remaining story slots. For example, a limit of 4 with 3 active stories
        // allows at most 1. With more active stories than the limit the value goes negative, which
        // the check below treats like zero.
        numFriendsWithStory = Mathf.Min(numFriendsWithStory, (int)DAOExcel.Game_balance.story_max_accepted_encargos.Value - Engine.Get().storyFactory.activeStories.Count);
        if (numFriendsWithStory <= 0)
        {
            Debug.Log("Evento! No mostramos npcs que den encargos porque no queremos");
            return;
        }

        for (int i = 0; i < numFriendsWithStory; ++i)
        {
            // Each pick is removed from npcsFree, so no NPC is chosen twice.
            int newChosenNPC = UnityEngine.Random.Range(0, npcsFree.Count);
            PlayerStateManager newFriend = npcsFree[newChosenNPC];
            npcsFree.RemoveAt(newChosenNPC);
            newFriend.SetAsStoryNPC();
        }
    }
}
