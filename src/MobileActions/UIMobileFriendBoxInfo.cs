/*
 * Shows the detailed card for one youtuber, opened from a friend row. FillData stores the youtuber
 * and the optional agenda box, then fills the name, level, photo, personality, channel type and
 * five skill bars. It then calls SetRelation for the relation label, status image and progress,
 * and FriendShipButtons to decide which action prompts appear. FriendShipButtons subscribes
 * OnButtonChatPressed and OnButtonInvitePressed to the Alt2 and Alt1 input events, and OnDisable
 * removes them. Both handlers ask the NPC engine whether the youtuber accepts the action before
 * acting, and both close the mobile screen afterwards.
 */
using System.Collections.Generic;
using DAO;
using UnityEngine;
using UnityEngine.UI;


public class UIMobileFriendBoxInfo : MonoBehaviour {

    public Image       imageAvatar;
    public Text        labelName;
    public Text        labelLevel;
    public Image       personalidadIcon;
	public Text        personalidadName;
	public Sprite[]    personalidadIcons;
    public Image       imageChannelIcon;
	public Text        channelName;
	public Sprite[]    channelIcons;
    public UICustomBar[] skills;
    public GameObject[]  imgsFriendStatus;
    public Text        labelRelationType;
    public Image       imageBarRelation;
    public Text        hoverText;
    public GameObject  ChatText;
    public GameObject  InviteText;
    
    /// <summary>
    /// Refreshed from FriendData on every SetRelation call.
    /// </summary>
    private Friend_data friend;
    
    /// <summary>
    /// Reloaded on each FillData and exposed read-only through channelList.
    /// </summary>
    private List<Channel> _channelList;
    public List<Channel>  channelList 
    {
        get { return _channelList; }
    }

    private YoutuberController youtuber;
	
    private UIMobileAgendaBox agenda_event;

	void OnEnable()
	{
	}
	
	void OnDisable()
	{
		// These removals pair with the subscriptions made in FriendShipButtons.
		InputEventManager.OnAlt2 -= OnButtonChatPressed;
		InputEventManager.OnAlt1 -= OnButtonInvitePressed;
	}
    
    public void FillData(YoutuberController _youtuber, UIMobileAgendaBox _agenda_event = null)
	{
        youtuber = _youtuber;
        agenda_event = _agenda_event;
        
        // Reloaded on every fill so the lookup by youtuber id below sees the current channels.
        _channelList = ChannelDAO.GetAllChannelsList();
                                        
		labelName.text = youtuber.name;
		labelLevel.text = youtuber.GetLevel().ToString();

        // The photo is cached on the controller. The first fill fetches and stores it, and later
        // fills assign the cached sprite directly.
        if (youtuber.spritePhoto == null)
        {
            Game.instance.youtubeGen.GetPhoto(youtuber, (s, d) =>
            {
                if (youtuber != null)
                {
                    youtuber.spritePhoto = s;
                }
                if (imageAvatar != null)
                {
                    imageAvatar.sprite = s; 
                }
            });
        }
        else
        {
            if (imageAvatar != null)
            {
                imageAvatar.sprite = youtuber.spritePhoto;
            }
        }
		// The localisation key is the lowercased perk name, and the icon is indexed by the perk's
		// enum value. personalidadIcons therefore has to follow the enum order.
		personalidadName.text = LocaleManager.getLiteral(youtuber.perks.ToString().ToLower());
        personalidadIcon.sprite = personalidadIcons[(int)youtuber.perks];
        
        // Sprite
        Channel channel_temp = channelList.Find(c => c.Id_youtuber == youtuber.GetID());
		// Type is used as an index into channelIcons. For example, Type 2 with four icons shows
		// icon 2, while -1 or any value at or past the array length clears the name and hides the
		// icon.
		if (channel_temp != null && channel_temp.Type != -1 && channel_temp.Type >= 0 && channel_temp.Type < channelIcons.Length)
		{
			var type = (ChannelDAO.ChannelType)channel_temp.Type;
			// The localisation key is "channel_" plus the lowercased channel type name.
			channelName.text = LocaleManager.getLiteral("channel_" + type.ToString().ToLower());
			imageChannelIcon.gameObject.SetActive(true);
			imageChannelIcon.sprite = channelIcons[(int)type];
        }else
        {
            channelName.text = string.Empty;
            imageChannelIcon.gameObject.SetActive(false);
        }

		// The bar order is fixed as scripting, acting, sound, editing, effects, each measured
		// against 100, so skills needs at least five entries.
		skills[0].SetPercent(youtuber.scripting, 100);
		skills[1].SetPercent(youtuber.acting, 100);
		skills[2].SetPercent(youtuber.sound, 100);
		skills[3].SetPercent(youtuber.editing, 100);
		skills[4].SetPercent(youtuber.effects, 100);

		SetRelation();

		FriendShipButtons();
	}

    public void SetRelation()
    {
		// The relation is read fresh on each call, so this public method can refresh the card on
		// its own after a relation change.
		friend = FriendData.GetByYoutuber (youtuber.GetID ());

		// Rival labels use a key with the avatar's sex appended; every other relation uses the
		// plain enum name.
		if(friend.Relation == (int)FriendData.EFriendRelation.Rival || friend.Relation == (int)FriendData.EFriendRelation.Rival_Expulsed)
		{
			labelRelationType.text = LocaleManager.getLiteral(((FriendData.EFriendRelation)friend.Relation).ToString()+"_"+youtuber.avatar.sex);
		}
		else
		{
            labelRelationType.text = LocaleManager.getLiteral(((FriendData.EFriendRelation)friend.Relation).ToString());
		}
		// All status images are cleared, then the checks below turn on the one mapped to the
		// relation. The numeric checks cover 0, 1, 2, 7 and 8, and the named checks cover the enum
		// members.
		for(int i=0;i<imgsFriendStatus.Length;i++)
		{
			imgsFriendStatus[i].SetActive(false);
		}

        if(friend.Relation == 0)
            imgsFriendStatus[1].SetActive(true);
		
        if(friend.Relation == 1)
            imgsFriendStatus[2].SetActive(true);
		
        if(friend.Relation == (int)FriendData.EFriendRelation.Friend)
            imgsFriendStatus[4].SetActive(true);
		
        if(friend.Relation == (int)FriendData.EFriendRelation.Rival)
            imgsFriendStatus[5].SetActive(true);
		
        if(friend.Relation == (int)FriendData.EFriendRelation.Rival_Expulsed)
            imgsFriendStatus[6].SetActive(true);
		
        if(friend.Relation == 7)
            imgsFriendStatus[0].SetActive(true);
		
        if(friend.Relation == 2)
            imgsFriendStatus[3].SetActive(true);
		
        if(friend.Relation == (int)FriendData.EFriendRelation.Fan)
            imgsFriendStatus[7].SetActive(true);
		
        // Relation 8 shares image 6 with Rival_Expulsed.
        if(friend.Relation == 8)
            imgsFriendStatus[6].SetActive(true);

		imageBarRelation.fillAmount = friend.Level / FriendData.GetNextLevel(friend);
		
		// The level shown is floored at 0 and the percentage is clamped to 0..100. For example, a
		// level of -10 against 100 reads "0 / 100 0%".
		hoverText.text = (int)Mathf.Max(friend.Level,0) + " / " + (int)FriendData.GetNextLevel(friend);
		hoverText.text += " " + Mathf.Clamp((int)((friend.Level / FriendData.GetNextLevel(friend)) * 100), 0, 100) + "%";
    }
    
    public void OnButtonChatPressed()
    {
        Debug.Log("vamosa chatear");
        Debug.Log("chateando");
        // Chatting marks the same tutorial objective as viewing the profile from a friend row.
        Engine.Get().tutorial.CompleteObjective(TutorialState.EObjective.PerfilAmigo);

        var action = FriendData.EFriendActions.Chat;
        // The NPC engine decides first. A refusal only shows the rejection popup.
        bool willAccpet = Game.instance.GetEngine().npc.WillAcceptAction(action, youtuber.GetID());
        if (willAccpet == false)
        {
            UIController.instance.ShowGenericPopupHomoYoutuber(youtuber.name, LocaleManager.getLiteral("_text_rechazo_mejorar_relacion"), youtuber);
        }
        else
        {
            Friend_data friend = FriendData.GetByYoutuber(youtuber.GetID());
            var gameInstance = Game.instance;
            // The player's current action is cancelled before the chat is queued, so the two don't
            // overlap.
            gameInstance.player[0].CancelCurrentAction(-1);
            Game.instance.GetEngine().npc.PerformAction(
                gameInstance.player[0], null, action, null, friend,
                PlayerTalkState.ETalkSubject.None, 1);
        }
        // Both branches close this card and the mobile screen.
        gameObject.SetActive(false);   
        UIController.instance.HideScreen(UIController.EPopup.Mobile);
    }
    
    public void OnButtonInvitePressed()
    {
        bool willAccpet = Game.instance.GetEngine().npc.WillAcceptAction(
            FriendData.EFriendActions.InviteParty, youtuber.GetID());
        if (willAccpet == false)
        {
            // The refusal popup is raised inside the photo callback, so it appears once the
            // portrait is ready.
            Game.instance.youtubeGen.GetPhoto(youtuber, (s, d) =>
            {
                UIController.instance.ShowGenericPopupHomo(youtuber.name, LocaleManager.getLiteral("_text_rechazo_mejorar_relacion"), s);
            });
        }
        else 
        {
            // The guest count is compared with the current house's capacity. With a capacity of 4,
            // three friends present still allows an invite, and four shows the full-house popup.
            int guestsInvited = Game.instance.friends.Count;
            if (guestsInvited < HouseData.guests[Game.instance.GetEngine().current_house])
            {
                // The youtuber is spawned only if not already in the scene. If present, nothing is
                // shown apart from closing the screen.
                var ownerAsPlayer = Game.instance.GetPlayerInSceneWithId(youtuber.GetID());
                if (ownerAsPlayer == null)
                {
                    UIController.instance.ShowGenericPopupHomoYoutuber(LocaleManager.getLiteral("_ok_coming"), LocaleManager.getLiteral("_ok_coming_des"), youtuber, (ok)=>{});
                    // Spawns the youtuber's data with the AI_IntruderPlay behaviour; the two -1
                    // arguments are passed through as given.
                    StartCoroutine(Game.instance.SpawnPlayer(youtuber.data, typeof(AI_IntruderPlay), -1, -1 ) );
                }
            } 
            else
            {
                // The full-house popup uses the engine's own youtuber portrait, not the invited
                // one.
                UIController.instance.ShowGenericPopupHomoYoutuber(LocaleManager.getLiteral("_invite_full_title"), LocaleManager.getLiteral("_invite_full_des"), Game.instance.GetEngine().youtuber, (ok)=>{});
            }
        }
        
        // The mobile screen closes in every case.
        UIController.instance.HideScreen(UIController.EPopup.Mobile);
    }
    
    private void FriendShipButtons()
    {
		// The follower record, if any, decides below whether FollowFB is swapped for UnfollowFB.
		SocialNetworkFriend fbFriend = Game.instance.GetEngine().socialNetworkDAO.GetFollower(youtuber.GetID());
        Friend_data friend = FriendData.GetByYoutuber(youtuber.GetID());
        
        // Cálculo de porcentaje
        int percentageLevel = Mathf.FloorToInt(100f * friend.Level / FriendData.GetNextLevel(friend));
        
        // Filtrado de acciones por relación actual
        var recordListHelper = new Npc_cross_actionss();
        // Keeps actions with Via 0, a relation equal to the friend's, and an Available threshold
        // at or below the progress percentage.
        recordListHelper.FillData(o => o.Via == 0 && o.Relation == friend.Relation && o.Available <= percentageLevel);
        List<Npc_cross_actions> eachOfActionTypeRelation = (List<Npc_cross_actions>)recordListHelper;
        
        //nos aseguramos de que el UI de acciones no esté visible
        if (ChatText != null)
            ChatText.SetActive(false);
        if (InviteText != null)
            InviteText.SetActive(false);
        
        // Outside the house, both prompts stay hidden and no input handlers are subscribed.
        if (Loader.IsInHouse() == false)
            return;
        
        foreach (Npc_cross_actions entry in eachOfActionTypeRelation)
        {
            var actionId = (FriendData.EFriendActions)entry.Action;
            // During the Social post-tutorial, only Chat gets through.
            if (Engine.Get().tutorial.istutorialActive && Engine.Get().tutorial.actualPostTutorialKey == TutorialManager.PostTutorial.Social && actionId != FriendData.EFriendActions.Chat)
            {
                //Only Chat as active
                continue;
            }
            if (actionId == FriendData.EFriendActions.StopRelation)
            {
                continue;
            }
            // Fans get neither the invite nor the chat prompt.
            if (actionId == FriendData.EFriendActions.InviteParty || actionId == FriendData.EFriendActions.Chat)
            {   //UI stuff is assigned based on this two, therefore they 
                //must have predefined values.
                if (friend.Relation == (int)FriendData.EFriendRelation.Fan) // si no quiere entrar a casa los botones no tienen que dejarte
                    continue;
            }
            // The youtuber who is currently the intruder can't be chatted with.
            if (actionId == FriendData.EFriendActions.Chat && Engine.Get().unexpectedIntruders.currentIntruder == youtuber.GetID())
            {   //This friend just came to my house and I should not be able to talk to him until he leaves.
                continue;
            }
            if (actionId == FriendData.EFriendActions.InviteParty)
            {
                // No invite prompt is shown while the player already has an order to chat with
                // this same friend.
                if (Game.instance.player[0].currentOrderQueue != null && Game.instance.player[0].currentOrderQueue.order == EOrderActions.OA_ChatWithFriend)
                {
                    if (Game.instance.player[0].currentOrderQueue.friend.Youtuber == youtuber.GetID())
                    {
                        continue;
                    }
                }
            }

            Debug.Log ("hay algo que activar:"+actionId);
            if (actionId == FriendData.EFriendActions.InviteParty)
            {
                // Invites are suppressed while CastigDAO reports entry 2 as active.
                if (CastigDAO.GetIsCastigActive(2))
                    continue;
            }

            // FB, PERO LO PILLAMOS DEL MODELO DE NPCs normalmente P R O V I S I O N A L
            if (actionId == FriendData.EFriendActions.FollowFB && fbFriend != null)
            {
                // Both FollowFB and UnfollowFB reach the final branch below, which only logs.
                actionId = FriendData.EFriendActions.UnfollowFB;
            }

            if (actionId == FriendData.EFriendActions.Chat)
            {   //CHAT
                if (ChatText != null) 
                    ChatText.SetActive(true);
                // Until the component is disabled, Alt2 triggers chat with this youtuber.
                InputEventManager.OnAlt2 += OnButtonChatPressed;
            }
            else if(actionId == FriendData.EFriendActions.InviteParty)
            {   //INVITE
                if (InviteText != null) 
                    InviteText.SetActive(true);
                InputEventManager.OnAlt1 += OnButtonInvitePressed;
            }
			else
			{
                Debug.LogError("accciones disponible pero no MOSTRADA!!!!! para :" + youtuber.name + " acc:" + actionId);
            }
        }
    }
}
