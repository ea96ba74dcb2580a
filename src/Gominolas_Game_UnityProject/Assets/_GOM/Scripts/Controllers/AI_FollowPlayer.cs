using System.Collections;
using UnityEngine;

/// <summary>
/// A friend who came to the event with the player: he walks beside him wherever he goes, and stays where he is
/// once told to stop (exitNow).
/// </summary>
public class AI_FollowPlayer : AI_Base
{
    //distance he keeps from the player
    const float kFollowDistance = 1.5f;

    public override void Init()
    {
        base.Init();
        manager.isFriend = true;
        StartCoroutine(cUpdate());
    }

    IEnumerator cUpdate()
    {
        while (!exitNow)
        {
            if (!Game.instance.GetEngine().game_paused && manager.currentStateEnum == EPlayerStates.PS_Idle && manager.currentAction == EPlayerActions.PA_None)
            {
                Follow();
            }
            yield return null;
        }
        manager.currentAction = EPlayerActions.PA_None;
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
}
