using UnityEngine;

public class PlayerSuperKissState : BasePlayerInteractionState
{
    private bool once;

    public PlayerSuperKissState(PlayerStateManager m) : base(m)
    {
        associatedState = EPlayerStates.PS_SuperKiss;
        associatedAction = EPlayerActions.PA_SuperKiss_Interaction;
        associateFriendAction = FriendData.EFriendActions.SuperKiss;
        trigger_yes_active = "superkiss_yes_active";
        trigger_yes_passive = "superkiss_yes_passive";
        trigger_no_active = "superkiss_no_active";
        trigger_no_passive = "superkiss_no_passive";
        animationTag = "superkiss";
    }

    public override void OnEnterState()
    {
        base.OnEnterState();
        once = false;
        if (!manager.isFriend && !manager.isMom && !manager.isXaxa && success)
        {
            Game.instance.GetEngine().eventController.AddRelationAction(FriendData.EFriendActions.SuperKiss);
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
                        manager.uiBubble.SetOnce(20, 4f);
                    }
                    else
                    {
                        manager.uiBubble.SetOnce(2, 4f);
                    }
                    if (manager.fxcorazoncitos != null)
                    {
                        manager.fxcorazoncitos.gameObject.SetActive(true);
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
