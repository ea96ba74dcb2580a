/*
 * Plays the guitar at the target object and marks the object in use until exit. After the in/out
 * animations and any transition, it checks the action. If it is still PA_UseGuitar and Recording
 * is next, the youtuber jumps to Recording; if the action has changed, the state returns to idle.
 */
using UnityEngine;

public class PlayerGuitarUseState : BasePlayerState
{
	private TObject tObject;

	public PlayerGuitarUseState(PlayerStateManager m)
		: base(m)
	{
	}

	public override void OnEnterState()
	{
		tObject = manager.currentOrderQueue.targetObject;
		manager.currentObject = tObject;
		// isBeingUsed is set here and cleared in OnExitState.
		tObject.isBeingUsed = true;
		if (manager.previousStateEnum == EPlayerStates.PS_Idle || manager.previousStateEnum == EPlayerStates.PS_Walk)
		{
			manager.AnimatorSetTrigger("play_guitar");
		}
	}

	public override void OnExitState()
	{
		tObject.isBeingUsed = false;
	}

	public override void OnUpdate()
	{
		Quaternion to = Quaternion.LookRotation((tObject as TActionObject).trStart.forward);
		manager.transform.rotation = Quaternion.Lerp(manager.transform.rotation, to, Time.deltaTime * 10f);
		AnimatorStateInfo currentAnimatorStateInfo = manager.root_animator_player.GetCurrentAnimatorStateInfo(0);
		// No decision is made while the animator is in the in or out animations or mid-transition.
		if (!currentAnimatorStateInfo.IsTag("in") && !currentAnimatorStateInfo.IsTag("out") && !manager.root_animator_player.IsInTransition(0))
		{
			if (manager.currentAction == EPlayerActions.PA_UseGuitar)
			{
				if (manager.youtuber.nextAction == YoutuberController.YoutuberAction.Recording)
				{
					manager.youtuber.JumpState(YoutuberController.YoutuberAction.Recording, null);
				}
			}
			else
			{
				manager.ChangeState(EPlayerStates.PS_Idle);
			}
		}
	}
}
