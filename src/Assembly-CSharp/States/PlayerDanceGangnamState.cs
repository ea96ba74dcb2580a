/*
 * The constructor fills the base interaction state with the dance's triggers, tag and a 6 s
 * duration; on entry the active player records the dance, and halfway through the animation each
 * player shows a bubble.
 */
using UnityEngine;

/// <summary>
/// The player dances with another player (party dance floor).
/// </summary>
public class PlayerDanceGangnamState : BasePlayerInteractionState
{
    private bool once;

    public PlayerDanceGangnamState(PlayerStateManager m) : base(m)
    {
        associatedState = EPlayerStates.PS_DanceGangnam;
        associatedAction = EPlayerActions.PA_DanceGangnam_Interaction;
        associateFriendAction = FriendData.EFriendActions.Dance;
        trigger_yes_active = "dance_gangnam_active";
        trigger_yes_passive = "dance_gangnam_passive";
        trigger_no_active = string.Empty;
        trigger_no_passive = string.Empty;
        animationTag = "gangnam";
        interactionTime = 6f;
    }

    public override void OnEnterState()
    {
        base.OnEnterState();
        once = false;
        // Only the active side counts the dance, and only for a regular player (not a friend, Mom
        // or Xaxa) whose interaction succeeded.
        if (isActivePlayer && targetPlayer != null && !manager.isFriend && !manager.isMom && !manager.isXaxa && success)
        {
            Game.instance.GetEngine().eventController.AddRelationAction(FriendData.EFriendActions.Dance);
            if (targetPlayer.youtuber != null)
            {
                PlayerStateManager.OnEvent_event_DancedWith(targetPlayer.youtuber.GetID());
            }
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        // With interactionTime 6 the bubble appears once animationTime reaches 3 s, for 3 s: 2 for
        // the main player or 17 for others on success, 16 on failure.
        if (!once && animationStarted && animationTime >= interactionTime * 0.5f)
        {
            once = true;
            if (GetSuccess())
            {
                manager.uiBubble.SetOnce(manager.IsMainPlayer ? 2 : 17, 3f);
            }
            else
            {
                manager.uiBubble.SetOnce(16, 3f);
            }
        }
    }
}
