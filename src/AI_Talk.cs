using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A youtuber who comes to talk to the player: he follows him with the alert sign until the player talks to him
/// (StartTalk), they talk, and the callback of whoever sent him (a story, the narrative) runs. He leaves when that
/// one cancels the talk (CancelTalk); sent by nobody (not narrativa, no callback) he leaves after the talk.
/// </summary>
public class AI_Talk : AI_Guest
{
    //the narrative sent him: it ends the talk itself
    public bool isNarrativa = true;

    //the player has already started the talk
    public bool _once = false;

    //runs when the talk is over
    public Action callback;

    //distance at which he waits for the player
    const float kFollowDistance = 1.2f;

    //seconds the talk can take before the callback runs anyway
    const float kMaxTalkTime = 15f;

    bool end = false;
    bool talking = false;
    bool talkSeen = false;
    float talkTime = 0f;
    bool callbackDone = false;

    public override void Init()
    {
        base.Init();
        _once = false;
        end = false;
        talking = false;
        talkSeen = false;
        callbackDone = false;
        // Stops the loop of an earlier Init, so calling Init again does not leave two loops
        // running.
        StopAllCoroutines();
        StartCoroutine(cUpdate());
    }

    /// <summary>
    /// The player talks to him: the player walks up to him and they talk.
    /// </summary>
    public void StartTalk()
    {
        // With _once and end this runs at most once, and never after CancelTalk.
        if (_once || end)
        {
            return;
        }
        _once = true;
        manager.HideAlertSign();
        // He drops his own action, so he stops following and stands still for the talk.
        manager.currentAction = EPlayerActions.PA_None;

        PlayerStateManager player = Game.instance.player[0];
        // Counted before PerformAction so that a queued talk can be noticed below.
        int before = player.actionQueue.Count;
        TPlayer tplayer = manager.GetComponentInChildren<TPlayer>();
        Engine.Get().npc.PerformAction(player, manager, FriendData.EFriendActions.Talk, tplayer, null, PlayerTalkState.ETalkSubject.NPCEventStory, 1);

        talkTime = 0f;
        talkSeen = false;
        // The talk counts as started only if the player's queue grew or he is already on a talk
        // order.
        talking = player.actionQueue.Count > before || player.currentOrder == EOrderActions.OA_Talk;
        if (!talking)
        {
            //the player cannot talk now: the talk is told at once
            EndTalk();
        }
    }

    /// <summary>
    /// Whoever sent him is done with him: he leaves.
    /// </summary>
    public void CancelTalk()
    {
        end = true;
        talking = false;
        if (manager != null)
        {
            manager.HideAlertSign();
        }
    }

    void EndTalk()
    {
        talking = false;
        // callbackDone makes the callback run at most once per Init.
        if (callbackDone)
        {
            return;
        }
        callbackDone = true;
        if (callback != null)
        {
            callback();
        }
        else if (!isNarrativa)
        {
            end = true;
        }
    }

    IEnumerator cUpdate()
    {
        while (true)
        {
            if (!Game.instance.GetEngine().game_paused && manager != null)
            {
                if (end || exitNow)
                {
                    GoExit();
                    yield break;
                }

                if (autoExit)
                {
                    timeExit -= Engine.Get().delta_time;
                    // autoExit never cuts a talk short; he leaves once talking is false.
                    if (timeExit <= 0f && !talking)
                    {
                        end = true;
                    }
                }

                if (talking)
                {
                    // talkTime counts real seconds through Time.deltaTime, not game days like
                    // timeExit, to match kMaxTalkTime.
                    talkTime += Time.deltaTime;
                    // The talk ends when he leaves PS_Talk after having been seen in it. If he
                    // never reaches PS_Talk within 15 s, the callback runs anyway.
                    if (manager.currentStateEnum == EPlayerStates.PS_Talk)
                    {
                        talkSeen = true;
                    }
                    else if (talkSeen || talkTime > kMaxTalkTime)
                    {
                        EndTalk();
                    }
                }
                else if (!_once && manager.currentStateEnum != EPlayerStates.PS_EnterHouse && manager.currentStateEnum != EPlayerStates.PS_ExitHouse)
                {
                    FollowPlayer();
                }
            }
            yield return null;
        }
    }

    void FollowPlayer()
    {
        PlayerStateManager player = GetActivePlayer();
        if (player == null)
        {
            return;
        }
        // The sign is shown only when it is not already up, even though this runs every frame.
        if (manager.goAlertSign == null || !manager.goAlertSign.activeSelf)
        {
            manager.ShowAlertSign();
        }
        if (manager.currentStateEnum != EPlayerStates.PS_Idle || manager.currentAction != EPlayerActions.PA_None)
        {
            return;
        }
        GoNear(player, kFollowDistance);
    }

    protected override void GoExit()
    {
        manager.HideAlertSign();
        // tObjects may be null here; then there is no door.
        TObject door = Game.instance.tObjects != null ? Game.instance.tObjects.Find(o => o is TDoor) : null;
        // The loop ends after GoExit anyway, so with no door he just stops where he is.
        if (door == null)
        {
            manager.currentAction = EPlayerActions.PA_None;
            return;
        }
        ExitThrough(door);
    }
}
