/// <summary>
/// The player plays a game of an arcade machine: he stands at it, plays for the time of a game and goes back to idle.
/// </summary>
public class PlayerRecreativaState : PlayerPlayConventionState
{
    // Seconds a game lasts
    public float playTime = 15f;

    public PlayerRecreativaState(PlayerStateManager m) : base(m)
    {
        playBool = "recreativa";
        playTrigger = "recreativa_in";
    }

    protected override float GetPlayTime()
    {
        return playTime;
    }

    protected override void DropAction()
    {
        manager.CancelCurrentAction();
    }

    protected override bool IsStillPlaying()
    {
        return manager.currentAction == EPlayerActions.PA_Recreativa;
    }
}
