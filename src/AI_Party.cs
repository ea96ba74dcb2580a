/*
 * Runs a party guest from a coroutine started in Init. While the game is not paused it counts down
 * a timer in game days, and whenever he is idle with no action it picks what he does next.
 * NewAction rolls one number for dancing, a drink, a talk with another idle guest or a walk.
 * exitNow is checked first and sends him out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A guest of a party at the player's house: now and then he dances on the dance floor, has a drink or talks to
/// another guest, until the party ends (exitNow) and he leaves.
/// </summary>
public class AI_Party : AI_Guest
{
    //time between two things he does, in days of the game
    const float kMinTimeAction = 0.005f;
    const float kMaxTimeAction = 0.02f;

    float timeAction;

    public override void Init()
    {
        base.Init();
        manager.isFriend = true;
        // The random start below kMinTimeAction keeps the guests from all picking their first
        // action on the same frame.
        timeAction = Random.Range(0f, kMinTimeAction);
        StartCoroutine(cUpdate());
    }

    IEnumerator cUpdate()
    {
        while (true)
        {
            if (!Game.instance.GetEngine().game_paused)
            {
                if (exitNow)
                {
                    GoExit();
                    yield break;
                }

                // The timer keeps running while he is busy, so a long action can be followed by
                // the next one at once.
                timeAction -= Engine.Get().delta_time;
                if (manager.currentStateEnum == EPlayerStates.PS_Idle && manager.currentAction == EPlayerActions.PA_None)
                {
                    if (forceMove)
                    {
                        ForceWalk();
                    }
                    else if (timeAction <= 0f)
                    {
                        NewAction();
                        timeAction = Random.Range(kMinTimeAction, kMaxTimeAction);
                    }
                }
            }
            yield return null;
        }
    }

    void NewAction()
    {
        float dice = Random.Range(0f, 1f);
        // A dice of 0.3 with no dance spots falls through to the next test, and he drinks instead;
        // if no guest is idle to talk to, he does nothing until the timer runs out again.
        if (dice < 0.4f && Game.instance.actionPositions != null && Game.instance.actionPositions.trDanceFloor.Length > 0)
        {
            Transform spot = Game.instance.actionPositions.trDanceFloor[Random.Range(0, Game.instance.actionPositions.trDanceFloor.Length)];
            SetOrder(EOrderActions.OA_DanceFloor, null, spot.position, EPlayerStates.PS_Dance);
        }
        else if (dice < 0.6f)
        {
            SetOrder(EOrderActions.OA_None, null, manager.transform.position, EPlayerStates.PS_Drink);
        }
        else if (dice < 0.8f)
        {
            List<PlayerStateManager> guests = Game.instance.friends.FindAll(f => f != null && f != manager && f.gameObject.activeInHierarchy &&
                f.currentStateEnum == EPlayerStates.PS_Idle && f.currentAction == EPlayerActions.PA_None && !f.isMom);
            if (guests.Count > 0)
            {
                TalkTo(guests[Random.Range(0, guests.Count)], PlayerTalkState.ETalkSubject.Party);
            }
        }
        else
        {
            ForceWalk();
        }
    }

    void SetOrder(EOrderActions order, TObject target, Vector3 pos, EPlayerStates state)
    {
        OrderQueue queue = new OrderQueue(order, manager, target, pos);
        queue.wantedState = state;
        manager.currentOrderQueue = queue;
        // Dance and drink both go out as PA_DanceFloor, and only wantedState tells them apart.
        manager.currentAction = EPlayerActions.PA_DanceFloor;
    }
}
