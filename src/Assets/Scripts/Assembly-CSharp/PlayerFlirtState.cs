/*
 * Flirt interaction: the base class drives the animation from the triggers and tag set here. This
 * class adds one speech bubble once the flirt animation passes 70%, chosen by success and by
 * whether the character is the main player.
 */
using UnityEngine;

public class PlayerFlirtState : BasePlayerInteractionState
{
	private bool once;

	public PlayerFlirtState(PlayerStateManager m)
		: base(m)
	{
		associatedState = EPlayerStates.PS_Flirt;
		associatedAction = EPlayerActions.PA_Flirt_Interaction;
		associateFriendAction = FriendData.EFriendActions.Flirt;
		trigger_yes_active = "flirt_yes_active";
		trigger_yes_passive = "flirt_yes_passive";
		trigger_no_active = "flirt_no_active";
		trigger_no_passive = "flirt_no_passive";
		animationTag = "flirt";
	}

	public override void OnEnterState()
	{
		base.OnEnterState();
		once = false;
		// A successful flirt is logged with the event controller only for a character that is not
		// a friend, Mom or Xaxa.
		if (!manager.isFriend && !manager.isMom && !manager.isXaxa && success)
		{
			Game.instance.GetEngine().eventController.AddRelationAction(FriendData.EFriendActions.Flirt);
		}
	}

	public override void OnUpdate()
	{
		base.OnUpdate();
		if (!once)
		{
			AnimatorStateInfo currentAnimatorStateInfo = manager.root_animator_player.GetCurrentAnimatorStateInfo(0);
			// The once flag limits the bubble to one per state entry.
			if (currentAnimatorStateInfo.IsTag(animationTag) && currentAnimatorStateInfo.normalizedTime > 0.7f)
			{
				once = true;
				if (GetSuccess())
				{
					if (manager.IsMainPlayer)
					{
						manager.uiBubble.SetOnce(2, 4f);
					}
					else
					{
						manager.uiBubble.SetOnce(17, 4f);
					}
				}
				else if (manager.IsMainPlayer)
				{
					manager.uiBubble.SetOnce(8, 4f);
				}
				else
				{
					manager.uiBubble.SetOnce(16, 4f);
				}
			}
		}
	}
}
