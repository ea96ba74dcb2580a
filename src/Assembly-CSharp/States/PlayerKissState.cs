/*
 * Plays a kiss between two players through the shared interaction base, which uses the triggers,
 * state and action set in the constructor. About 70% into the animation it shows one feedback
 * bubble, which differs for the main player and the other player and for success and refusal, and
 * the hearts effect plays on success. Subclasses such as the hug reuse it by changing these fields
 * in their constructors.
 */
using UnityEngine;

public class PlayerKissState : BasePlayerInteractionState
{
    //bubbles the main player and the other player show when the interaction succeeds
    protected int successBubble = 20;
    protected int successBubbleOther = 2;

    //the hearts effect plays when the interaction succeeds
    protected bool showHearts = true;

    private bool once;

    public PlayerKissState(PlayerStateManager m) : base(m)
    {
        associatedState = EPlayerStates.PS_Kiss;
        associatedAction = EPlayerActions.PA_Kiss_Interaction;
        associateFriendAction = FriendData.EFriendActions.Kiss;
        trigger_yes_active = "kiss_yes_active";
        trigger_yes_passive = "kiss_yes_passive";
        trigger_no_active = "kiss_no_active";
        trigger_no_passive = "kiss_no_passive";
        animationTag = "kiss";
    }

    public override void OnEnterState()
    {
        base.OnEnterState();
        once = false;
        // A successful interaction is reported to the event controller only when the player is
        // none of friend, mom or isXaxa.
        if (!manager.isFriend && !manager.isMom && !manager.isXaxa && success)
        {
            Game.instance.GetEngine().eventController.AddRelationAction(associateFriendAction);
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        if (!once && animationStarted)
        {
            AnimatorStateInfo currentAnimatorStateInfo = manager.root_animator_player.GetCurrentAnimatorStateInfo(0);
            // Fires when the tagged animation passes 70% of its normalized time, or when
            // animationTime reaches 70% of interactionTime in case the tag never matches. For
            // example, with interactionTime 3 it fires at 2.1.
            if ((currentAnimatorStateInfo.IsTag(animationTag) && currentAnimatorStateInfo.normalizedTime > 0.7f) || animationTime >= interactionTime * 0.7f)
            {
                once = true;
                if (GetSuccess())
                {
                    if (manager.IsMainPlayer)
                    {
                        manager.uiBubble.SetOnce(successBubble, 4f);
                    }
                    else
                    {
                        manager.uiBubble.SetOnce(successBubbleOther, 4f);
                    }
                    if (showHearts && manager.fxcorazoncitos != null)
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
