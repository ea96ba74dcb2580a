using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// What the people who come to the player's house (or go out with him) share: walking somewhere, keeping near the
/// player, talking to someone and leaving through the door.
/// </summary>
public class AI_Guest : AI_Base
{
    //the player, while he is in the scene
    protected static PlayerStateManager GetActivePlayer()
    {
        // Only player[0] counts; a null or empty array gives no player.
        PlayerStateManager player = Game.instance.player != null && Game.instance.player.Length > 0 ? Game.instance.player[0] : null;
        // An inactive player counts as absent, so guests do not walk to him.
        if (player == null || !player.gameObject.activeInHierarchy)
        {
            return null;
        }
        return player;
    }

    protected void WalkTo(Vector3 dest)
    {
        OrderQueue walk = new OrderQueue(EOrderActions.OA_None, manager, floor, dest);
        walk.wantedState = EPlayerStates.PS_Idle;
        manager.currentOrderQueue = walk;
        manager.currentAction = EPlayerActions.PA_Goto;
    }

    //goes up to the player when he is farther than distance
    protected void GoNear(PlayerStateManager player, float distance)
    {
        Vector3 toPlayer = player.transform.position - manager.transform.position;
        // The distance is measured flat, so a difference in height alone never makes him walk.
        toPlayer.y = 0f;
        if (toPlayer.magnitude <= distance)
        {
            return;
        }
        // He stops at 80% of distance from the player, on his own side: with 1.5 he ends 1.2 away,
        // inside the band, so he does not start walking again at its edge.
        WalkTo(player.transform.position - toPlayer.normalized * (distance * 0.8f));
    }

    protected void GoNearPlayer(float distance)
    {
        PlayerStateManager player = GetActivePlayer();
        if (player != null)
        {
            GoNear(player, distance);
        }
    }

    protected void TalkTo(PlayerStateManager other, PlayerTalkState.ETalkSubject subject)
    {
        OrderQueue talk = new OrderQueue(EOrderActions.OA_Talk, other, null, true, subject, PlayerTalkState.ParseKindOfTalk(PlayerTalkState.EKindOfTalk.Appropiate));
        talk.wantedState = EPlayerStates.PS_Talk;
        manager.currentOrderQueue = talk;
        // The subject and adequation are copied onto the manager as well as kept in the order.
        manager.talkSubject = talk.talkSubject;
        manager.talkAdequation = talk.talkAdequation;
        manager.currentAction = EPlayerActions.PA_Talk_Interaction;
    }

    protected virtual void GoExit()
    {
        ExitThrough(Game.instance.tObjects.Find(o => o is TDoor));
    }

    protected void ExitThrough(TObject door)
    {
        OrderQueue newOrder = new OrderQueue(EOrderActions.OA_None, manager, door);
        newOrder.wantedState = EPlayerStates.PS_ExitHouse;
        manager.currentOrderQueue = newOrder;
        manager.currentAction = EPlayerActions.PA_ExitHouse;
        // He ignores other agents on the way out, so people around the door cannot hold him back.
        manager.chrMoveto.GetAgent().obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
    }
}
