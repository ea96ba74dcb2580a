/*
 * Base scene controller for places. cSetup only clears the ended flag. cEnd closes any minigame,
 * marks the place ended and refreshes the top events UI, then waits while the player's current
 * interview or vlog is still recording before it loads the next scene.
 */
using DAO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

public class Place : MonoBehaviour
{
    protected bool _hasended;

    public bool HasEnded
    {
        get { return _hasended; }
    }

    public virtual IEnumerator cSetup()
    {
        _hasended = false;
        yield break;
    }

    public virtual IEnumerator cEnd()
    {
        MiniGameController.CloseCurrentMinigame();
        _hasended = true;
        UIController.instance.uiGame.uiTopEvents.CheckHasToShow();

        bool can_end = true;
        // Polls once per second. Any other video type or status lets the place end at once, and
        // the loop keeps waiting for as long as such a recording continues.
        do
        {
            can_end = true;
            if (Engine.Get() != null && Engine.Get().youtuber != null)
            {
                VideoMaker video = Engine.Get().GetCurrentWorkingVideo(Engine.Get().youtuber.GetID());
                if (video != null && video.status == VideoMaker.EState.Recording)
                {
                    if (video.videoType == VideoMaker.VideoType.Interview || video.videoType == VideoMaker.VideoType.Vlog)
                    {
                        can_end = false; // if there is a video being recorded and we are in one of these two modes we do not end
                    }
                }
            }

            if (!can_end)
                yield return new WaitForSeconds(1f);
        } while (!can_end);

        // Load Game
        if (Game.instanceLight != null)
        {
            Game.instance.loading = true;
            Game.currentEngine = Game.instance.GetEngine();
        }

        Game.instance.sQuickDissmiss();
        // Actes places move on to the photocall scene, and every other place clears the future
        // party and returns to the room.
        if (this is Actes) Loader.LoadScene("Photocall Eventos");
        else
        {
            Engine.Get().youtuber.SetFutureParty(null);
            Loader.LoadRoom();
        }
    }
}
