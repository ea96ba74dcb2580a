/// <summary>
/// A collaborator records the gameplay of his automatic video on a tablet.
/// </summary>
public class PlayerTabletPlayAutoState : PlayerConsolePlayAutoState
{
    public PlayerTabletPlayAutoState(PlayerStateManager m) : base(m)
    {
        playTrigger = "tablet_in";
    }
}
