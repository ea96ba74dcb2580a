using UnityEngine;

/// <summary>
/// The youtuber composes a song: he stands thinking (at the instrument of the order, if any) while the
/// youtuber's CreateMusic action counts down the composition time; at its end the youtuber takes him back to idle
/// and shows the composition.
/// </summary>
public class PlayerCreateMusicState : BasePlayerState
{
    TActionObject tObject;

    public PlayerCreateMusicState(PlayerStateManager m) : base(m)
    {

    }

    public override void OnEnterState()
    {
        base.OnEnterState();

        tObject = manager.currentOrderQueue != null ? manager.currentOrderQueue.targetObject as TActionObject : null;
        if (tObject != null)
        {
            manager.currentObject = tObject;
            tObject.isBeingUsed = true;
        }

        if (manager.chrMoveto.GetAgent().isOnNavMesh)
        {
            manager.chrMoveto.GetAgent().isStopped = true;
        }

        manager.SetStatePercentage(0f);
        manager.AnimatorSetBool("think", true);
    }

    public override void OnExitState()
    {
        base.OnExitState();

        manager.AnimatorSetBool("think", false);
        if (tObject != null)
        {
            tObject.isBeingUsed = false;
            tObject = null;
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        if (manager.currentAction != EPlayerActions.PA_CreateMusic)
        {
            manager.ChangeState(EPlayerStates.PS_Idle);
            return;
        }

        if (tObject != null && tObject.trStart != null)
        {
            RotateUpdate(Quaternion.LookRotation(tObject.trStart.forward));
        }

        if (manager.root_animator_player.IsInTransition(0))
        {
            return;
        }

        if (manager.youtuber.nextAction == YoutuberController.YoutuberAction.CreateMusic)
        {
            manager.youtuber.JumpState(YoutuberController.YoutuberAction.CreateMusic, manager);
        }

        // Progress of the composition
        float totalTime = manager.youtuber.GetCreateMusicTime();
        if (manager.youtuber.action == YoutuberController.YoutuberAction.CreateMusic && totalTime > 0f)
        {
            manager.SetStatePercentage(1f - manager.youtuber.GetCreateCompositionRemainingTime() / totalTime);
        }
    }
}
