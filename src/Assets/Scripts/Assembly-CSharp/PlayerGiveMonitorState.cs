/*
 * Plays the give-monitor animation at the target object's start point and returns to idle once
 * that animation has run and the character is back in idle. OnEnterState disables the agent, so
 * OnUpdate can lerp position and rotation directly. OnExitState rebuilds the agent and, in Casa1
 * with House above 0, queues a move to the door for the first player if none is queued.
 */
using UnityEngine;

public class PlayerGiveMonitorState : BasePlayerState
{
	private TObject tObject;

	private bool didEnter;

	private TMonitor activeMonitor;

	public PlayerGiveMonitorState(PlayerStateManager m)
		: base(m)
	{
	}

	public TMonitor GetOriginalMonitor()
	{
		return activeMonitor;
	}

	public override void OnEnterState()
	{
		manager.chrMoveto.Disable();
		tObject = manager.currentOrderQueue.targetObject;
		didEnter = false;
		activeMonitor = manager.monitorToGive.GetComponent<TMonitor>();
		// Without a TMonitor on monitorToGive, the state ends in idle at once.
		if (activeMonitor == null)
		{
			manager.currentAction = EPlayerActions.PA_None;
			manager.ChangeState(EPlayerStates.PS_Idle);
		}
		else if (manager.previousStateEnum == EPlayerStates.PS_Idle || manager.previousStateEnum == EPlayerStates.PS_Walk)
		{
			manager.AnimatorSetTrigger("give_monitor");
		}
	}

	public override void OnExitState()
	{
		manager.chrMoveto.MakeAgent();
		if (Loader.ActualScene == Loader.Escenario.Casa1 && Engine.Get().savegameData.House > 0 && !Game.instance.player[0].QueueContainsAction(EOrderActions.OA_Move))
		{
			Game.instance.player[0].EnqueueAction(new OrderQueue(EOrderActions.OA_Move, Game.instance.player[0], Game.instance.tObjects.Find((TObject o) => o is TDoor) as TDoor));
		}
	}

	public override void OnUpdate()
	{
		Vector3 position = (tObject as TActionObject).trStart.position;
		manager.transform.position = Vector3.Lerp(manager.transform.position, position, Time.deltaTime * 10f);
		Quaternion to = Quaternion.LookRotation((tObject as TActionObject).trStart.forward);
		manager.transform.rotation = Quaternion.Lerp(manager.transform.rotation, to, Time.deltaTime * 10f);
		AnimatorStateInfo currentAnimatorStateInfo = manager.root_animator_player.GetCurrentAnimatorStateInfo(0);
		// didEnter waits for a giveMonitor-tagged state, so the idle shown before the animation
		// starts does not end the state early.
		if (currentAnimatorStateInfo.IsTag("giveMonitor") && !didEnter)
		{
			didEnter = true;
		}
		if (didEnter && currentAnimatorStateInfo.IsTag("idle") && !manager.root_animator_player.IsInTransition(0))
		{
			manager.currentAction = EPlayerActions.PA_None;
			manager.ChangeState(EPlayerStates.PS_Idle);
		}
	}
}
