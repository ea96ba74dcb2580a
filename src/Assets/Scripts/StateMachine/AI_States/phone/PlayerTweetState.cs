/*
 * Runs the player's phone-posting action. On entry it reads the post data from the current order,
 * works out how long the action lasts, attaches a phone model to the left hand bone and shows the
 * post box. Each update moves a progress percentage forward until that time is used up, then sends
 * the character to idle and calls publishtweet. Duration is counted in engine days when
 * Loader.IsInHouse() is true and in summed frame seconds otherwise. publishtweet looks for the
 * same literal in recent social rows to choose between a motivation gain and a repeat penalty,
 * then stores a new own-type row.
 */
using UnityEngine;
using System;
using DAO;

/** State del tweet **/

public class PlayerTweetState : BasePlayerState
{
	/// <summary>
	/// Payload copied from the order queue. literal is a locale key: it is compared as-is in the
	/// duplicate check and stored after LocaleManager lookup. motivacion goes to
	/// ChannelDAO.UpdateMoral only when the post is not a repeat.
	/// </summary>
	public struct StateData
	{
		public string literal;
		public long motivacion;
	}
	/// <summary>
	/// Duration in engine days. It starts at 0.2, and when neither branch in OnEnterState assigns
	/// it (for example when SpeedFactor is below 1), it keeps whatever value it had last.
	/// </summary>
	float tweet_response_time = 0.2f;

	bool _once;

	StateData TweetData;

	/// <summary>
	/// In engine-clock mode init_time is the entry day, end_time is init_time +
	/// tweet_response_time, and aux_time is the latest day read. In frame-time mode init_time is 0
	/// and aux_time sums Time.deltaTime toward end_time.
	/// </summary>
	float init_time;
	float end_time;
	float aux_time;

	GameObject Instancia_movil;

	bool IgnoreGameDeltaTime;

	public PlayerTweetState(PlayerStateManager m) : base(m)
	{
		
	}
		

	/// //// ////
	// Métodos //
	/// //// ////

	public override void OnEnterState()
	{
		_once = false;


		TweetData = manager.currentOrderQueue.tweetStatedata;

		// A settled walk animation on layer 0 is switched to idle before the phone animation
		// triggers below.
		if (manager.root_animator_player.GetCurrentAnimatorStateInfo (0).IsTag("walk") && !manager.root_animator_player.IsInTransition(0))
		{
			manager.AnimatorSetTrigger ("idle");
		}

		if (DAOExcel.Game_balance.socialmedia_tweet_time_seconds != null && Game.instance.GetEngine().SpeedFactor == 1 )
		{
			// Example: a balance value of 30 seconds with seconds_per_day 1200 gives 0.025 days.
			// At normal speed the engine's current seconds_per_day is the divisor; above normal
			// speed Engine.seconds_per_day_default is used instead.
			tweet_response_time = DAOExcel.Game_balance.socialmedia_tweet_time_seconds.Value / Engine.Get().seconds_per_day;
		}
		else if (Game.instance.GetEngine().SpeedFactor > 1)
		{
			tweet_response_time = DAOExcel.Game_balance.socialmedia_tweet_time_seconds.Value / Engine.seconds_per_day_default;
		}

		manager.SetStatePercentage(0f);
		// When the character is not in the house, progress runs on frame time instead of the
		// engine day counter.
		IgnoreGameDeltaTime = ! Loader.IsInHouse ();
		if (IgnoreGameDeltaTime)
		{
			init_time = 0;
			aux_time = 0;
			end_time = 7;
		}
		else
		{
			init_time = Game.instance.GetEngine().current_day;
			aux_time = Game.instance.GetEngine().current_day;
			end_time = init_time + tweet_response_time;
		}

		manager.AnimatorSetBool("play_mobile", true);
		manager.AnimatorSetTrigger ("mobile_in");



		// The first owned mobile in the order of the checks below wins, and the default type is
		// used when none is owned. The switch then maps each type to its prefab path.
		TechnologyDAO.EMobiles type = TechnologyDAO.EMobiles.Nokia;

		if (TechnologyDAO.IsMobileOwned (TechnologyDAO.EMobiles.Samsung))
		{
			type = TechnologyDAO.EMobiles.Samsung;
		}
		else if (TechnologyDAO.IsMobileOwned (TechnologyDAO.EMobiles.Iphone))
		{
			type = TechnologyDAO.EMobiles.Iphone;
		}
		else if (TechnologyDAO.IsMobileOwned (TechnologyDAO.EMobiles.Blackberry))
		{
			type = TechnologyDAO.EMobiles.Blackberry;
		}

		GameObject mobile = null;
		switch (type) {
		case TechnologyDAO.EMobiles.Nokia:
			mobile = Resources.Load<GameObject> ("PC_PARTS/MOBILE/MOBILE_0");
			break;

		case TechnologyDAO.EMobiles.Samsung:
			mobile = Resources.Load<GameObject> ("PC_PARTS/MOBILE/MOBILE_3");
			break;

		case TechnologyDAO.EMobiles.Blackberry:
			mobile = Resources.Load<GameObject> ("PC_PARTS/MOBILE/MOBILE_1");
			break;

		case TechnologyDAO.EMobiles.Iphone:
			mobile = Resources.Load<GameObject> ("PC_PARTS/MOBILE/MOBILE_2");
			break;
		}



		// The instance is parented to the hand bone with an identity local transform so it moves
		// with the hand. OnExitState destroys it.
		Instancia_movil = GameObject.Instantiate (mobile);

		Instancia_movil.transform.SetParent( manager.customizer.smc.root.GetComponent<BipedBones> ().handBoneL );
		Instancia_movil.transform.localPosition = Vector3.zero;
		Instancia_movil.transform.localRotation =  Quaternion.identity;
		Instancia_movil.transform.localScale = Vector3.one;

		// The post box gets the same duration as the state itself.
		UISpawner.showTweetBox (LocaleManager.getLiteral ("_ui_tweet"), Game.instance.player[0], tweet_response_time);
		manager.youtuber.SetFutureAction (YoutuberController.YoutuberAction.Tweeting);
		manager.youtuber.JumpState (YoutuberController.YoutuberAction.Tweeting);
	}

	public override void OnExitState()
	{
		EventHideBar e_hide = new EventHideBar();
		EventMessagingManager.TriggerEvent(e_hide);

		manager.AnimatorSetBool("play_mobile", false);
		manager.AnimatorSetTrigger ("mobile_out");

		GameObject.Destroy (Instancia_movil);
	}

	public override void OnUpdate()
	{
		bool time_ended = false;

		if (IgnoreGameDeltaTime)
		{
			aux_time = aux_time + Time.deltaTime;
			// Example: aux_time 3.5 with end_time 7 shows 0.5. Completion below uses >=.
			manager.SetStatePercentage (aux_time / end_time);
			if (aux_time >= end_time)
			{
				time_ended = true;
			}
		}
		else
		{
			aux_time = Game.instance.GetEngine().current_day;
			// Example: init 10, end 10.025 and current day 10.0125 show 0.5. Completion below uses
			// a strict >, so it needs a day value past end_time.
			manager.SetStatePercentage ((aux_time - init_time) / (end_time - init_time));
			if (aux_time > end_time)
			{
				time_ended = true;
			}
		}

		// Order on completion: controller and state manager go idle, player[0]'s action is
		// cancelled, and only then is the post published.
		if (time_ended)
		{
			manager.youtuber.JumpState(YoutuberController.YoutuberAction.Idle);
			manager.ChangeState (EPlayerStates.PS_Idle);
			Game.instance.player [0].CancelCurrentAction ();
			publishtweet ();
		}

		// This runs every frame, even before time ends, so any switch of the youtuber controller
		// to Idle also sends player[0] to idle.
		if (manager.youtuber.action == YoutuberController.YoutuberAction.Idle) {
			Game.instance.player [0].ChangeState (EPlayerStates.PS_Idle);
		}
	}


	void publishtweet()
	{
		Social_networks search = new Social_networks ();
		// Selects rows of the current savegame with type Others dated after current_day − 1. For
		// example, on day 5.3 that means rows with Date above 4.3.
		search.FillData((Social_network element) => (element.Id_savegame == Engine.GetSavegame()) && (element.Date > Engine.Get().current_day - 1) && (element.Type == (long)Social_networks.EMessageType.Others));

		bool repeat = false;
		for (int i = 0; i < search.Count; i++)
		{
			// string.CompareTo is culture-sensitive. Any match sets repeat, and the loop keeps
			// scanning all rows.
			if (search [i].Message.CompareTo (TweetData.literal) == 0)
			{
				repeat = true;
			}
		}

		string message_literal = LocaleManager.getLiteral (TweetData.literal);

		if (!repeat)
		{
			Channel ch = ChannelDAO.getChannel ();
			ChannelDAO.UpdateMoral (ch, 0, TweetData.motivacion, 0, true); 
		}
		else
		{
			Channel ch = ChannelDAO.getChannel ();
			ChannelDAO.UpdateMoral (ch, MoralSystemDAO.Action.repeat, 1);
		}
			
		// The new row holds the localized text, not the key, so later duplicate checks against the
		// key only match rows stored with the raw key.
		Social_network row = Game.instance.GetEngine().socialNetworkDAO.CreateNewRow (Game.instance.GetEngine().youtuber.GetID(), message_literal, null, 0, YoutubersEnums.Socialmedia_Type.own);

		Engine.Get().tutorial.CancelPostTutorial(TutorialManager.PostTutorial.Muro);

	}

}
