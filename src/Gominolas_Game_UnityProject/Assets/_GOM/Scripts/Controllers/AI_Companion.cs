using System.Collections;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// The friend of the story who keeps the player company at home: he follows him around until he is sent away
/// (exitNow) and leaves.
/// </summary>
public class AI_Companion : AI_Base
{
    //distance he keeps from the player
    const float kFollowDistance = 1.2f;

    public override void Init()
    {
        base.Init();
        manager.isFriend = true;
        StartCoroutine(cUpdate());
    }

    IEnumerator cUpdate()
    {
        while (true)
        {
            if (!Game.instance.GetEngine().game_paused)
            {
                if (exitNow && !manager.currentAction.ToString().Contains("Interaction"))
                {
                    GoExit();
                    yield break;
                }
                if (manager.currentStateEnum == EPlayerStates.PS_Idle && manager.currentAction == EPlayerActions.PA_None)
                {
                    Follow();
                }
            }
            yield return null;
        }
    }

    void Follow()
    {
        PlayerStateManager player = Game.instance.player != null && Game.instance.player.Length > 0 ? Game.instance.player[0] : null;
        if (player == null || !player.gameObject.activeInHierarchy)
        {
            return;
        }
        Vector3 toPlayer = player.transform.position - manager.transform.position;
        toPlayer.y = 0f;
        if (toPlayer.magnitude <= kFollowDistance)
        {
            return;
        }
        Vector3 dest = player.transform.position - toPlayer.normalized * (kFollowDistance * 0.8f);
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
