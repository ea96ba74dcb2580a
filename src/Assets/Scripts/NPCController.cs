using System.Collections.Generic;
using UnityEngine;
using DAO;

/// <summary>
/// The brain of the other youtubers towards the player: whether they accept what he asks them and the carrying
/// out of his actions with them. Face to face an action is an order of the player towards the other one, and
/// its interaction state changes the relation; from afar (the phone, the ranking) it is done here. Now and then
/// a good friend proposes something to the player himself.
/// </summary>
public class NPCController
{
    //chance that a friend proposes something to the player on a day
    public const float proposalChancePerDay = 0.3f;

    //relation lost by a friend whose proposal is turned down (part of its next level)
    public const float refusedProposalDecrease = 0.05f;

    //relation given by following a youtuber on the social network (part of its next level)
    public const float followIncrease = 0.05f;

    static readonly FriendData.EFriendActions[] proposals = { FriendData.EFriendActions.InviteParty, FriendData.EFriendActions.Chat };

    int proposalHour = -1;
    bool proposalDone = true;

    public void Init()
    {
        proposalHour = -1;
        proposalDone = true;
    }

    public void DailyUpdate()
    {
        proposalDone = true;
        proposalHour = -1;
        if (UnityEngine.Random.Range(0f, 1f) < proposalChancePerDay)
        {
            proposalDone = false;
            proposalHour = UnityEngine.Random.Range(10, 22);
        }
    }

    public void HourlyUpdate()
    {
        if (proposalDone || proposalHour < 0)
        {
            return;
        }
        int hour = Mathf.FloorToInt((Engine.Get().current_day - Mathf.Floor(Engine.Get().current_day)) * 24f);
        if (hour < proposalHour || !CanPropose())
        {
            return;
        }
        proposalDone = true;
        ProposeAction();
    }

    bool CanPropose()
    {
        if (Game.instance == null || Game.instance.player == null || Game.instance.player.Length == 0 || Game.instance.player[0] == null)
        {
            return false;
        }
        if (!Loader.IsInHouse() || Game.instance.isParty || Engine.Get().tutorial.istutorialActive)
        {
            return false;
        }
        if (UIController.instance == null || UIController.instance.IsTherePopupVisible())
        {
            return false;
        }
        return Game.instance.player[0].currentStateEnum == EPlayerStates.PS_Idle;
    }

    /// <summary>
    /// A good friend asks the player to do something with him; turning him down costs some relation.
    /// </summary>
    void ProposeAction()
    {
        Friend_data friend = FriendData.GetRandomGoodFriend();
        if (friend == null)
        {
            return;
        }
        FriendData.EFriendActions action = proposals[UnityEngine.Random.Range(0, proposals.Length)];
        if (action == FriendData.EFriendActions.InviteParty && (Game.instance.GetPlayerInSceneWithId((int)friend.Youtuber) != null || !HasRoomForGuests()))
        {
            action = FriendData.EFriendActions.Chat;
        }
        YoutuberController yc = YoutuberDAO.GetYoutuberController((int)friend.Youtuber);
        if (yc == null)
        {
            return;
        }
        Game.instance.youtubeGen.GetPhoto(yc, delegate (Sprite s, Object data)
        {
            UIController.instance.ShowGenericPopupBi(
                LocaleManager.getLiteral(yc.name),
                LocaleManager.getLiteral("_npc_proactive_" + action),
                s,
                delegate (bool ok)
                {
                    if (ok)
                    {
                        PerformAction(Game.instance.player[0], null, action, null, friend);
                    }
                    else
                    {
                        FriendData.DecrementRelationLevel(friend, refusedProposalDecrease);
                    }
                });
        }, null);
    }

    /// <summary>
    /// Whether the youtuber would accept the action from the player, by the relation they have.
    /// </summary>
    public bool WillAcceptAction(FriendData.EFriendActions action, int youtuberId)
    {
        Friend_data friend = FriendData.GetByYoutuber(youtuberId);
        if (friend == null)
        {
            return action == FriendData.EFriendActions.Talk || action == FriendData.EFriendActions.FollowFB;
        }
        FriendData.EFriendRelation relation = (FriendData.EFriendRelation)(int)friend.Relation;
        if (relation == FriendData.EFriendRelation.Hater)
        {
            return false;
        }
        float fill = friend.Level / Mathf.Max(1f, FriendData.GetNextLevel(friend));
        switch (action)
        {
            case FriendData.EFriendActions.InviteParty:
                return relation != FriendData.EFriendRelation.Unknown && relation != FriendData.EFriendRelation.Someone;
            case FriendData.EFriendActions.Chat:
            case FriendData.EFriendActions.PostMessage:
            case FriendData.EFriendActions.PostPhoto:
                return relation != FriendData.EFriendRelation.Unknown;
            case FriendData.EFriendActions.AskColaboration:
                return relation == FriendData.EFriendRelation.Friend;
            case FriendData.EFriendActions.AskDate:
                return relation == FriendData.EFriendRelation.Friend && fill >= 0.95f;
            case FriendData.EFriendActions.AskSeriousRelation:
                return relation == FriendData.EFriendRelation.More_than_friends && fill >= 0.95f;
            case FriendData.EFriendActions.AskEngage:
                return relation == FriendData.EFriendRelation.Dating && fill >= 0.95f;
            case FriendData.EFriendActions.Kiss:
            case FriendData.EFriendActions.SuperKiss:
                return relation == FriendData.EFriendRelation.More_than_friends || relation == FriendData.EFriendRelation.Dating ||
                    relation == FriendData.EFriendRelation.Engaged || relation == FriendData.EFriendRelation.Married;
            default:
                return true;
        }
    }

    /// <summary>
    /// The player does the action with the youtuber of friend. With both players in the scene the player walks
    /// up to the other one and the interaction state of the order plays it (and changes the relation); a talk
    /// is about subject, value telling how suitable it is (PlayerTalkState.ParseKindOfTalk).
    /// </summary>
    public void PerformAction(PlayerStateManager player, PlayerStateManager targetPlayer, FriendData.EFriendActions action, TPlayer tplayer, Friend_data friend, PlayerTalkState.ETalkSubject subject = PlayerTalkState.ETalkSubject.None, int value = 1)
    {
        if (friend == null && targetPlayer != null && targetPlayer.youtuber != null && targetPlayer.youtuber.GetID() > 0 && !targetPlayer.isMom)
        {
            friend = FriendData.GetByYoutuber(targetPlayer.youtuber.GetID());
            if (friend == null)
            {
                friend = FriendData.NewFriendData(targetPlayer.youtuber.GetID());
            }
        }

        if (player != null && targetPlayer != null && targetPlayer != player)
        {
            PerformFaceToFace(player, targetPlayer, action, tplayer, friend, subject, value);
            return;
        }

        if (friend == null)
        {
            return;
        }

        switch (action)
        {
            case FriendData.EFriendActions.Chat:
                if (player != null)
                {
                    OrderQueue chat = new OrderQueue(EOrderActions.OA_ChatWithFriend, player);
                    chat.friend = friend;
                    player.EnqueueAction(chat);
                }
                break;
            case FriendData.EFriendActions.InviteParty:
                InviteHome(friend);
                break;
            case FriendData.EFriendActions.FollowFB:
                Engine.Get().socialNetworkDAO.CreateNewFollower((int)friend.Youtuber);
                FriendData.IncreaseLevel(friend, FriendData.GetNextLevel(friend) * followIncrease * Mathf.Max(1, value));
                break;
            default:
                //the other youtuber is not here: the player goes to see him
                PlayerStateManager other = Game.instance.GetPlayerInSceneWithId((int)friend.Youtuber);
                if (player != null && other != null && other != player)
                {
                    PerformFaceToFace(player, other, action, other.GetComponentInChildren<TPlayer>(), friend, subject, value);
                }
                break;
        }
    }

    void PerformFaceToFace(PlayerStateManager player, PlayerStateManager targetPlayer, FriendData.EFriendActions action, TPlayer tplayer, Friend_data friend, PlayerTalkState.ETalkSubject subject, int value)
    {
        EOrderActions order = GetOrderForFriendAction(action);
        if (order == EOrderActions.OA_None)
        {
            return;
        }
        if (order == EOrderActions.OA_Talk && subject == PlayerTalkState.ETalkSubject.None)
        {
            subject = PlayerTalkState.ETalkSubject.anything;
        }

        OrderQueue queue = new OrderQueue(order, targetPlayer, tplayer, true, subject, value);
        queue.friend = friend;
        if (!player.EnqueueAction(queue))
        {
            return;
        }

        //talking about recording together: accepted, the player goes to choose what they record
        if (order == EOrderActions.OA_Talk && value >= 0 && targetPlayer.youtuber != null &&
            (subject == PlayerTalkState.ETalkSubject.Multiplayer || subject == PlayerTalkState.ETalkSubject.Duet || subject == PlayerTalkState.ETalkSubject.CocinandoCon) &&
            WillAcceptAction(FriendData.EFriendActions.Talk, targetPlayer.youtuber.GetID()))
        {
            int partnerId = targetPlayer.youtuber.GetID();
            System.Action<OrderQueue> onEnd = null;
            onEnd = delegate (OrderQueue ended)
            {
                if (ended != queue)
                {
                    return;
                }
                player.event_OrdererEnded -= onEnd;
                StartVideoWith(player, subject, partnerId);
            };
            player.event_OrdererEnded += onEnd;
        }
    }

    void StartVideoWith(PlayerStateManager player, PlayerTalkState.ETalkSubject subject, int partnerId)
    {
        UIGamesCollection.MultiplayerGamePending = subject == PlayerTalkState.ETalkSubject.Multiplayer;
        UISongsCollection.MultiplayerGamePending = subject == PlayerTalkState.ETalkSubject.Duet;
        UICookingCollection.MultiplayerVideoPending = subject == PlayerTalkState.ETalkSubject.CocinandoCon;
        player.EnqueueAction(new OrderQueue(EOrderActions.OA_Collection, player, Game.instance.tObjects.Find(o => o is TCollectionGames), partnerId));
    }

    /// <summary>
    /// The friend comes to the player's house, if it holds one more guest.
    /// </summary>
    void InviteHome(Friend_data friend)
    {
        if (!Loader.IsInHouse() || Game.instance.GetPlayerInSceneWithId((int)friend.Youtuber) != null || !HasRoomForGuests())
        {
            return;
        }
        Youtuber youtuber = YoutuberDAO.GetYoutuber((int)friend.Youtuber);
        if (youtuber != null)
        {
            Game.instance.StartCoroutine(Game.instance.SpawnPlayer(youtuber, typeof(AI_IntruderPlay), -1, -1));
        }
    }

    bool HasRoomForGuests()
    {
        int house = Mathf.Clamp(Engine.Get().current_house, 0, HouseData.guests.Length - 1);
        return Game.instance.friends.Count < HouseData.guests[house];
    }

    static EOrderActions GetOrderForFriendAction(FriendData.EFriendActions action)
    {
        switch (action)
        {
            case FriendData.EFriendActions.Talk: return EOrderActions.OA_Talk;
            case FriendData.EFriendActions.Flirt: return EOrderActions.OA_Flirt;
            case FriendData.EFriendActions.Gift: return EOrderActions.OA_Gift;
            case FriendData.EFriendActions.Hug: return EOrderActions.OA_Hug;
            case FriendData.EFriendActions.Kiss: return EOrderActions.OA_Kiss;
            case FriendData.EFriendActions.SuperKiss: return EOrderActions.OA_SuperKiss;
            case FriendData.EFriendActions.Dance: return EOrderActions.OA_Dance;
            case FriendData.EFriendActions.AskDate: return EOrderActions.OA_AskDate;
            case FriendData.EFriendActions.AskSeriousRelation: return EOrderActions.OA_AskRelation;
            case FriendData.EFriendActions.AskEngage: return EOrderActions.OA_AskEngage;
            case FriendData.EFriendActions.AskColaboration: return EOrderActions.OA_AskCollaboration;
            case FriendData.EFriendActions.StopRelation: return EOrderActions.OA_BreakRel;
            case FriendData.EFriendActions.StopColaboration: return EOrderActions.OA_BreakCol;
            default: return EOrderActions.OA_None;
        }
    }
}
