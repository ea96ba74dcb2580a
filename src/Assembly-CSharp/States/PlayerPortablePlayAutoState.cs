/// <summary>
/// A collaborator records the gameplay of his automatic video on a handheld console.
/// </summary>
public class PlayerPortablePlayAutoState : PlayerConsolePlayAutoState
{
    public PlayerPortablePlayAutoState(PlayerStateManager m) : base(m)
    {
        playTrigger = "portable_in";
    }
}
