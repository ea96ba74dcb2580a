using System.Collections;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// A youtuber who drops in unexpectedly: he comes in, goes up to the player and waits there for a while (the
/// player can talk to him) and then leaves.
/// </summary>
public class AI_Dummy : AI_Base
{
    //how long he stays, in days of the game
    const float kMinStay = 0.05f;
    const float kMaxStay = 0.1f;

    //distance at which he waits for the player
    const float kNearDistance = 1.5f;

    float stay;

    public override void Init()
    {
        base.Init();
        manager.isFriend = true;
        stay = Random.Range(kMinStay, kMaxStay);
        StartCoroutine(cUpdate());
    }

    IEnumerator cUpdate()
    {
        while (true)
        {
            if (!Game.instance.GetEngine().game_paused)
            {
                bool busy = manager.currentAction.ToString().Contains("Interaction");
                if (!busy)
                {
                    stay -= Engine.Get().delta_time;
                }
                if (exitNow || stay <= 0f)
                {
                    if (!busy)
                    {
                        GoExit();
                        yield break;
                    }
                }
                else if (manager.currentStateEnum == EPlayerStates.PS_Idle && manager.currentAction == EPlayerActions.PA_None)
                {
                    GoNearPlayer();
                }
            }
            yield return null;
        }
    }

    void GoNearPlayer()
    {
        PlayerStateManager player = Game.instance.player != null && Game.instance.player.Length > 0 ? Game.instance.player[0] : null;
        if (player == null || !player.gameObject.activeInHierarchy)
        {
            return;
        }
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
