/*
 * Gift interaction: the base class drives the animation from the triggers and tag set here. This
 * class adds one speech bubble once the gift animation passes 70%, picked by success and by
 * whether the character is the main player.
 */
using UnityEngine;

public class PlayerGiftRelationState : BasePlayerInteractionState
{
	private bool once;

	public PlayerGiftRelationState(PlayerStateManager m)
		: base(m)
	{
		associatedState = EPlayerStates.PS_Gift;
		associatedAction = EPlayerActions.PA_Gift_Interaction;
		associateFriendAction = FriendData.EFriendActions.Gift;
		trigger_yes_active = "gift_yes_active";
		trigger_yes_passive = "gift_yes_passive";
		trigger_no_active = "gift_no_active";
		trigger_no_passive = "gift_no_passive";
		animationTag = "gift";
	}

	public override void OnEnterState()
	{
		base.OnEnterState();
		once = false;
		// A successful gift is logged with the event controller only for a character that is not a
		// friend, Mom or Xaxa.
		if (!manager.isFriend && !manager.isMom && !manager.isXaxa && success)
		{
			Game.instance.GetEngine().eventController.AddRelationAction(FriendData.EFriendActions.Gift);
		}
	}

	public override void OnExitState()
	{
		base.OnExitState();
	}

	public override void OnUpdate()
	{
		base.OnUpdate();
		if (!once)
		{
			AnimatorStateInfo currentAnimatorStateInfo = manager.root_animator_player.GetCurrentAnimatorStateInfo(0);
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
					// A failed gift shows its bubble for 3 seconds, where a success shows it for
					// 4.
					manager.uiBubble.SetOnce(8, 3f);
				}
				else
				{
					manager.uiBubble.SetOnce(16, 3f);
				}
			}
		}
	}
}
