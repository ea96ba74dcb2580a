using UnityEngine;

public class PlayerHugState : BasePlayerInteractionState
{
    private bool once;

    public PlayerHugState(PlayerStateManager m) : base(m)
    {
        associatedState = EPlayerStates.PS_Hug;
        associatedAction = EPlayerActions.PA_Hug_Interaction;
        associateFriendAction = FriendData.EFriendActions.Hug;
        trigger_yes_active = "hug_yes_active";
        trigger_yes_passive = "hug_yes_passive";
        trigger_no_active = "hug_no_active";
        trigger_no_passive = "hug_no_passive";
        animationTag = "hug";
    }

    public override void OnEnterState()
    {
        base.OnEnterState();
        once = false;
        if (!manager.isFriend && !manager.isMom && !manager.isXaxa && success)
        {
            Game.instance.GetEngine().eventController.AddRelationAction(FriendData.EFriendActions.Hug);
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        if (!once && animationStarted)
        {
            AnimatorStateInfo currentAnimatorStateInfo = manager.root_animator_player.GetCurrentAnimatorStateInfo(0);
            if ((currentAnimatorStateInfo.IsTag(animationTag) && currentAnimatorStateInfo.normalizedTime > 0.7f) || animationTime >= interactionTime * 0.7f)
            {
                once = true;
                if (GetSuccess())
                {
                    if (manager.IsMainPlayer)
                    {
                        manager.uiBubble.SetOnce(2, 4f);
                    }
                    else
                    {
                        manager.uiBubble.SetOnce(17, 4f);
                    }
                }
                else if (manager.IsMainPlayer)
                {
                    manager.uiBubble.SetOnce(8, 3f);
                }
                else
                {
                    manager.uiBubble.SetOnce(16, 3f);
                }
            }
        }
    }
}
