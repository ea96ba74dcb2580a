/*
 * Holds a collaborator in an angry pose while his action is PA_StandAngry. The first update starts
 * the animation, shows a speech bubble and hands the youtuber's pending Angry action to this
 * player. The order is completed after angryTime. Exit sets the youtuber back to Idle if he is
 * still Angry.
 */
using UnityEngine;

/// <summary>
/// The player (a collaborator who is too tired or hungry to go on with his video) stands angry for a while.
/// </summary>
public class PlayerStandAngry : BasePlayerState
{
    //seconds the player stays angry
    public float angryTime = 5f;

    private bool started;

    public PlayerStandAngry(PlayerStateManager m) : base(m)
    {
    }

    public override void OnEnterState()
    {
        base.OnEnterState();
        started = false;
        if (manager.chrMoveto.GetAgent().isOnNavMesh)
        {
            manager.chrMoveto.GetAgent().isStopped = true;
        }
    }

    public override void OnExitState()
    {
        base.OnExitState();
        manager.AnimatorSetBool("angry", false);
        manager.AnimatorResetTrigger("angry_in");
        if (manager.youtuber != null && manager.youtuber.action == YoutuberController.YoutuberAction.Angry)
        {
            // Only an Angry youtuber action is reset, so an action that has already moved on is
            // kept.
            manager.youtuber.setAction(YoutuberController.YoutuberAction.Idle);
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        if (manager.currentAction != EPlayerActions.PA_StandAngry)
        {
            manager.ChangeState(EPlayerStates.PS_Idle);
            return;
        }
        if (!started)
        {
            started = true;
            manager.AnimatorSetBool("angry", true);
            manager.AnimatorSetTrigger("angry_in");
            // The bubble is set only once, on the first update, not on every frame.
            manager.uiBubble.SetOnce(15, 2f);
            if (manager.youtuber != null && manager.youtuber.nextAction == YoutuberController.YoutuberAction.Angry)
            {
                manager.youtuber.JumpState(YoutuberController.YoutuberAction.Angry, manager);
            }
            return;
        }
        // timeInState is not reset when the animation starts, so angryTime counts from entering
        // the state.
        if (timeInState >= angryTime)
        {
            CompleteOrder();
        }
    }
}
