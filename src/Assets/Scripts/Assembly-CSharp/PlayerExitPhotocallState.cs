/// <summary>
/// On entry, tells the current place, when it is a Photocall, that the player has left; exit and
/// update only call the base.
/// </summary>
public class PlayerExitPhotocallState : BasePlayerState
{
	public PlayerExitPhotocallState(PlayerStateManager m)
		: base(m)
	{
	}

	public override void OnEnterState()
	{
		base.OnEnterState();
		if (Game.instance.place is Photocall)
		{
			(Game.instance.place as Photocall).OnPlayerExitPhotocall();
		}
	}

	public override void OnExitState()
	{
		base.OnExitState();
	}

	public override void OnUpdate()
	{
		base.OnUpdate();
	}
}
