/*
 * Runs a talk between two players on the shared interaction state, supplying its triggers,
 * animation tag and a four second interaction time. OnEnterState sets the relation gain before the
 * base class runs. For the active player it then counts the talk on the target and raises the
 * relation, meeting and talked-with events. OnUpdate shows a success or failure bubble once,
 * halfway through the talk. CalculateSuccess decides the outcome from manager.talkAdequation and
 * the friend relation.
 */
using UnityEngine;

/// <summary>
/// Two players talk about a subject. A talk that suits the other player (talkAdequation above 0) raises the
/// relation more; an unsuitable one fails and lowers it.
/// </summary>
public class PlayerTalkState : BasePlayerInteractionState
{
    public enum ETalkSubject
    {
        None,
        anything,
        Channel,
        GamingChannel,
        MusicChannel,
        CookingChannel,
        FashionChannel,
        Game,
        Platform,
        Multiplayer,
        Song,
        Instrument,
        Duet,
        CocinandoCon,
        Courses,
        Money,
        Fame,
        Movies,
        Party,
        People,
        Dating,
        Yatch,
        Arrou,
        GamePresentation,
        FreeSong,
        FreeReceta,
        BlackMarket,
        BlackMarketConsole,
        BlackMarketGame,
        NPCEventStory
    }

    public enum EKindOfTalk
    {
        BadDresscode,
        Inappropiate,
        Neutral,
        Appropiate
    }

    /// <summary>
    /// Maps a talk kind to a relation modifier: BadDresscode -2, Inappropiate -1, Appropiate 1, and
    /// Neutral or any other value 0.
    /// </summary>
    public static int ParseKindOfTalk(EKindOfTalk kind)
    {
        switch (kind)
        {
            case EKindOfTalk.BadDresscode:
                return -2;
            case EKindOfTalk.Inappropiate:
                return -1;
            case EKindOfTalk.Appropiate:
                return 1;
            default:
                return 0;
        }
    }

    private bool once;

    public PlayerTalkState(PlayerStateManager m) : base(m)
    {
        associatedState = EPlayerStates.PS_Talk;
        associatedAction = EPlayerActions.PA_Talk_Interaction;
        associateFriendAction = FriendData.EFriendActions.Talk;
        trigger_yes_active = "talk_yes_active";
        trigger_yes_passive = "talk_yes_passive";
        trigger_no_active = "talk_no_active";
        trigger_no_passive = "talk_no_passive";
        animationTag = "talk";
        interactionTime = 4f;
    }

    public override void OnEnterState()
    {
        once = false;
        // Set before base.OnEnterState runs; a talkAdequation of 1 gives 0.15, while 0 or -1 gives
        // 0.1.
        levelIncrease = manager.talkAdequation > 0 ? 0.15f : 0.1f;
        base.OnEnterState();
        if (isActivePlayer && targetPlayer != null)
        {
            targetPlayer.timesTalkedInCurrentAppearence++;
            if (!manager.isFriend && !manager.isMom && !manager.isXaxa && success)
            {
                Game.instance.GetEngine().eventController.AddRelationAction(FriendData.EFriendActions.Talk);
            }
            if (manager.IsMainPlayer && targetPlayer.youtuber != null)
            {
                // The meeting event fires only when the main player talks to a youtuber whose
                // relation is still Unknown; the talked-with event fires on every such talk.
                if (friend != null && friend.Relation == (long)FriendData.EFriendRelation.Unknown)
                {
                    PlayerStateManager.OnEvent_MetWithSomeone(targetPlayer.youtuber.GetID());
                }
                PlayerStateManager.OnEvent_event_TalkedWith(targetPlayer.youtuber.GetID());
            }
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        if (!once && animationStarted)
        {
            AnimatorStateInfo currentAnimatorStateInfo = manager.root_animator_player.GetCurrentAnimatorStateInfo(0);
            // Halfway is reached when the tagged animation passes half its normalized time or
            // animationTime reaches half of interactionTime (2 of 4 seconds), so the bubble still
            // appears if the tag never matches.
            if ((currentAnimatorStateInfo.IsTag(animationTag) && currentAnimatorStateInfo.normalizedTime > 0.5f) || animationTime >= interactionTime * 0.5f)
            {
                once = true;
                if (GetSuccess())
                {
                    // Active and passive sides each get their own bubble icon, shown for three
                    // seconds.
                    manager.uiBubble.SetOnce(isActivePlayer ? 2 : 17, 3f);
                }
                else
                {
                    manager.uiBubble.SetOnce(isActivePlayer ? 8 : 16, 3f);
                }
            }
        }
    }

    public override bool CalculateSuccess(DAO.Friend_data fd)
    {
        if (fd != null && fd.Relation == (long)FriendData.EFriendRelation.Hater)
        {
            return false;
        }
        // A Hater relation always fails; otherwise a talkAdequation of 0 still succeeds and only a
        // negative one fails.
        return manager.talkAdequation >= 0;
    }
}
