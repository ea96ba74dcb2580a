using UnityEngine;

/// <summary>
/// A collaborator invents a recipe: he stands thinking while the youtuber's CreateRecetaAuto action counts down
/// the time; at its end the youtuber takes him back to idle with the recipe ready to be shown.
/// </summary>
public class PlayerCreateRecetaAuto : BasePlayerState
{
    TChefDesk desk;

    public PlayerCreateRecetaAuto(PlayerStateManager m) : base(m)
    {

    }

    public override void OnEnterState()
    {
        base.OnEnterState();

        if (manager.chrMoveto.GetAgent().isOnNavMesh)
        {
            manager.chrMoveto.GetAgent().isStopped = true;
        }

        // The chef desk of the house is where recipes are thought
        desk = Game.instance.tObjects.Find(o => o is TChefDesk) as TChefDesk;

        manager.SetStatePercentage(0f);
        manager.AnimatorSetBool("think", true);
    }

    public override void OnExitState()
    {
        base.OnExitState();

        manager.AnimatorSetBool("think", false);
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        if (manager.currentAction != EPlayerActions.PA_CreateRecetaAuto)
        {
            manager.ChangeState(EPlayerStates.PS_Idle);
            return;
        }

        if (desk != null)
        {
            LookAtUpdate(desk.transform.position);
        }

        if (manager.root_animator_player.IsInTransition(0))
        {
            return;
        }

        if (manager.youtuber.nextAction == YoutuberController.YoutuberAction.CreateRecetaAuto)
        {
            manager.youtuber.JumpState(YoutuberController.YoutuberAction.CreateRecetaAuto, manager);
        }

        // Progress of the recipe
        float totalTime = manager.youtuber.GetCreateMusicTime();
        if (manager.youtuber.action == YoutuberController.YoutuberAction.CreateRecetaAuto && totalTime > 0f)
        {
            manager.SetStatePercentage(1f - manager.youtuber.GetCreateCompositionRemainingTime() / totalTime);
        }
    }
}
