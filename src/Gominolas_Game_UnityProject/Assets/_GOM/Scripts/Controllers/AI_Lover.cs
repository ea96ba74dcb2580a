using System.Collections;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// The player's partner visiting him: now and then, when the player stands free, he comes to talk sweetly to
/// him; the rest of the time he keeps close. When his visit is over (or exitNow) he leaves.
/// </summary>
public class AI_Lover : AI_Base
{
    //how long he stays, in days of the game
    const float kMinStay = 0.2f;
    const float kMaxStay = 0.4f;

    //time between two sweet talks, in days of the game
    const float kMinTimeLove = 0.02f;
    const float kMaxTimeLove = 0.05f;

    //distance he keeps from the player
    const float kNearDistance = 1.5f;

    float stay;
    float timeLove;

    public override void Init()
    {
        base.Init();
        manager.isFriend = true;
        stay = Random.Range(kMinStay, kMaxStay);
        timeLove = Random.Range(kMinTimeLove, kMaxTimeLove);
        StartCoroutine(cUpdate());
    }

    IEnumerator cUpdate()
    {
        while (true)
        {
            if (!Game.instance.GetEngine().game_paused)
            {
                bool busy = manager.currentAction.ToString().Contains("Interaction");
                stay -= Engine.Get().delta_time;
                timeLove -= Engine.Get().delta_time;
                if ((exitNow || stay <= 0f) && !busy)
                {
                    GoExit();
                    yield break;
                }
                if (manager.currentStateEnum == EPlayerStates.PS_Idle && manager.currentAction == EPlayerActions.PA_None)
                {
                    PlayerStateManager player = Game.instance.player != null && Game.instance.player.Length > 0 ? Game.instance.player[0] : null;
                    if (player != null && player.gameObject.activeInHierarchy)
                    {
                        if (timeLove <= 0f && player.currentStateEnum == EPlayerStates.PS_Idle && player.currentAction == EPlayerActions.PA_None)
                        {
                            timeLove = Random.Range(kMinTimeLove, kMaxTimeLove);
                            ShowLove(player);
                        }
                        else
                        {
                            KeepClose(player);
                        }
                    }
                }
            }
            yield return null;
        }
    }

    void ShowLove(PlayerStateManager player)
    {
        OrderQueue talk = new OrderQueue(EOrderActions.OA_Talk, player, null, true, PlayerTalkState.ETalkSubject.Dating, PlayerTalkState.ParseKindOfTalk(PlayerTalkState.EKindOfTalk.Appropiate));
        talk.wantedState = EPlayerStates.PS_Talk;
        manager.currentOrderQueue = talk;
        manager.talkSubject = talk.talkSubject;
        manager.talkAdequation = talk.talkAdequation;
        manager.currentAction = EPlayerActions.PA_Talk_Interaction;
    }

    void KeepClose(PlayerStateManager player)
    {
        Vector3 toPlayer = player.transform.position - manager.transform.position;
        toPlayer.y = 0f;
        if (toPlayer.magnitude <= kNearDistance)
        {
            return;
        }
        Vector3 dest = player.transform.position - toPlayer.normalized * (kNearDistance * 0.8f);
        OrderQueue walk = new OrderQueue(EOrderActions.OA_None, manager, floor, dest);
        walk.wantedState = EPlayerStates.PS_Idle;
        manager.currentOrderQueue = walk;
        manager.currentAction = EPlayerActions.PA_Goto;
    }

    void GoExit()
    {
        OrderQueue newOrder = new OrderQueue(EOrderActions.OA_None, manager, Game.instance.tObjects.Find(o => o is TDoor));
        newOrder.wantedState = EPlayerStates.PS_ExitHouse;
        manager.currentOrderQueue = newOrder;
        manager.currentAction = EPlayerActions.PA_ExitHouse;
        manager.chrMoveto.GetAgent().obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
    }
}
