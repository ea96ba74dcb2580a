using System.Collections;
using UnityEngine;

/// <summary>
/// A musician of a concert: he stays at his place on the stage playing his instrument; the player cannot
/// interact with him (TPlayer leaves him out of its menus).
/// </summary>
public class AI_ConcertPlay : AI_Base
{
    public override void Init()
    {
        base.Init();
        manager.isFriend = true;
        StartCoroutine(cUpdate());
    }

    IEnumerator cUpdate()
    {
        // Makes the trigger fire once per idle spell; it fires again only after he was taken out
        // of idle.
        bool playing = false;
        while (!exitNow)
        {
            if (!Game.instance.GetEngine().game_paused)
            {
                if (manager.currentStateEnum == EPlayerStates.PS_Idle && manager.currentAction == EPlayerActions.PA_None)
                {
                    if (!playing)
                    {
                        playing = true;
                        // Unity logs an error when isStopped is set on an agent that is off the
                        // NavMesh.
                        if (manager.chrMoveto.GetAgent().isOnNavMesh)
                        {
                            manager.chrMoveto.GetAgent().isStopped = true;
                        }
                        manager.AnimatorSetTrigger("play_instrument");
                    }
                }
                else
                {
                    playing = false;
                }
            }
            yield return null;
        }
        // A pending play trigger is cleared first, so on exit he goes back to idle instead of
        // playing again.
        manager.AnimatorResetTrigger("play_instrument");
        manager.AnimatorSetTrigger("idle");
    }
}
