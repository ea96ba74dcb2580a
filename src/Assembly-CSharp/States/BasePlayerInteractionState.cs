using UnityEngine;
using DAO;

/// <summary>
/// Base of the states where two players interact (talk, flirt, gift, kiss, ask for a date...).
/// The active player (the one who carries the order) decides whether the interaction succeeds and puts the
/// target player in the same state as the passive one; both face each other, play their trigger
/// (yes/no, active/passive) and go back to idle when the animation ends.
/// </summary>
public class BasePlayerInteractionState : BasePlayerState
{
    public EPlayerStates associatedState = EPlayerStates.PS_None;
    public EPlayerActions associatedAction = EPlayerActions.PA_None;
    public FriendData.EFriendActions associateFriendAction = FriendData.EFriendActions.Talk;

    public string trigger_yes_active = string.Empty;
    public string trigger_yes_passive = string.Empty;
    public string trigger_no_active = string.Empty;
    public string trigger_no_passive = string.Empty;

    //tag of the animator states of the interaction
    public string animationTag = string.Empty;

    //the other player of the interaction
    public PlayerStateManager targetPlayer;

    public bool success = true;

    //true for the player who starts the interaction
    public bool isActivePlayer = true;

    //longest time (seconds) the interaction lasts if the animation does not end it before
    public float interactionTime = 4f;

    //level given (or taken on failure) to the relation, as a part of the relation's next level
    public float levelIncrease = 0.1f;
    public float levelDecrease = 0.05f;

    protected Friend_data friend;
    protected bool animationStarted;
    protected bool animationSeen;
    protected bool resultApplied;
    protected float animationTime;

    public BasePlayerInteractionState(PlayerStateManager m) : base(m)
    {
    }

    public bool GetSuccess()
    {
        return success;
    }

    public override void OnEnterState()
    {
        base.OnEnterState();
        animationStarted = false;
        animationSeen = false;
        resultApplied = false;
        animationTime = 0f;
        friend = null;

        BasePlayerInteractionState activeState = null;
        if (manager.targetPlayer != null && manager.targetPlayer != manager && !manager.playerIsActive)
        {
            activeState = manager.targetPlayer.currentState as BasePlayerInteractionState;
        }

        if (activeState != null && activeState.targetPlayer == manager)
        {
            //passive: the player who started the interaction has decided the result
            isActivePlayer = false;
            targetPlayer = manager.targetPlayer;
            success = activeState.success;
            friend = activeState.friend;
        }
        else
        {
            isActivePlayer = true;
            targetPlayer = null;
            if (manager.currentOrderQueue != null && manager.currentOrderQueue.targetPlayer != manager)
            {
                targetPlayer = manager.currentOrderQueue.targetPlayer;
            }
            if (targetPlayer == null && manager.targetPlayer != manager)
            {
                targetPlayer = manager.targetPlayer;
            }
        }

        if (targetPlayer == null)
        {
            success = false;
            CompleteOrder();
            return;
        }

        manager.targetPlayer = targetPlayer;
        if (manager.chrMoveto.GetAgent().isOnNavMesh)
        {
            manager.chrMoveto.GetAgent().isStopped = true;
        }
        if (manager.youtuber != null && !manager.isFriend)
        {
            manager.youtuber.setAction(YoutuberController.YoutuberAction.Interaction);
        }

        if (isActivePlayer)
        {
            if (targetPlayer.youtuber != null)
            {
                friend = FriendData.GetByYoutuber(targetPlayer.youtuber.GetID());
                if (friend == null && manager.IsMainPlayer && !targetPlayer.isMom && targetPlayer.youtuber.GetID() > 0)
                {
                    //first time the player meets him
                    friend = FriendData.NewFriendData(targetPlayer.youtuber.GetID());
                }
            }
            if (manager.IsMainPlayer && friend != null)
            {
                Game.instance.GetEngine().youtuber.currentFriendInteraction = friend;
            }
            success = CalculateSuccess(friend);

            //the target player takes part as the passive player
            targetPlayer.targetPlayer = manager;
            targetPlayer.playerIsActive = false;
            targetPlayer.currentAction = associatedAction;
            targetPlayer.ChangeState(associatedState);
        }
    }

    public override void OnExitState()
    {
        base.OnExitState();
        manager.AnimatorResetTrigger(GetTrigger());
        if (manager.youtuber != null && !manager.isFriend && manager.youtuber.action == YoutuberController.YoutuberAction.Interaction)
        {
            manager.youtuber.setAction(YoutuberController.YoutuberAction.Idle);
        }
        if (!isActivePlayer)
        {
            manager.playerIsActive = true;
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        if (manager.currentStateEnum != associatedState)
        {
            return;
        }
        if (targetPlayer == null || !targetPlayer.gameObject.activeInHierarchy)
        {
            CompleteOrder();
            return;
        }

        bool facing = LookAtUpdate(targetPlayer.transform.position);
        if (!animationStarted)
        {
            if (facing || timeInState > interactionTime * 0.25f)
            {
                animationStarted = true;
                manager.AnimatorSetTrigger(GetTrigger());
            }
            return;
        }

        animationTime += AnimationDeltaTime();
        AnimatorStateInfo stateInfo = manager.root_animator_player.GetCurrentAnimatorStateInfo(0);
        if (!animationSeen && stateInfo.IsTag(animationTag))
        {
            animationSeen = true;
        }

        //the result shows half way through, while the relation box is still up
        if (isActivePlayer && !resultApplied && ((animationSeen && stateInfo.normalizedTime > 0.5f) || animationTime >= interactionTime * 0.5f))
        {
            resultApplied = true;
            ApplyResult();
        }

        if ((animationSeen && IsAnimationFinished()) || animationTime >= interactionTime)
        {
            if (isActivePlayer && !resultApplied)
            {
                resultApplied = true;
                ApplyResult();
            }
            CompleteOrder();
        }
    }

    /// <summary>
    /// The interaction is over. An order the passive player was given meanwhile (his AI sends him home) goes on.
    /// </summary>
    public override void CompleteOrder()
    {
        if (!isActivePlayer && manager.currentAction != associatedAction)
        {
            manager.ChangeState(EPlayerStates.PS_Idle);
            return;
        }
        base.CompleteOrder();
    }

    /// <summary>
    /// The trigger the player plays: yes or no, active or passive (an empty "no" trigger plays the "yes" one).
    /// </summary>
    public string GetTrigger()
    {
        string trigger;
        if (isActivePlayer)
        {
            trigger = success ? trigger_yes_active : trigger_no_active;
            if (string.IsNullOrEmpty(trigger))
            {
                trigger = trigger_yes_active;
            }
        }
        else
        {
            trigger = success ? trigger_yes_passive : trigger_no_passive;
            if (string.IsNullOrEmpty(trigger))
            {
                trigger = trigger_yes_passive;
            }
        }
        return trigger ?? string.Empty;
    }

    /// <summary>
    /// Whether the target accepts the interaction, from the relation the player has with him.
    /// </summary>
    public virtual bool CalculateSuccess(Friend_data fd)
    {
        if (fd == null)
        {
            return associateFriendAction == FriendData.EFriendActions.Talk;
        }
        FriendData.EFriendRelation relation = (FriendData.EFriendRelation)(int)fd.Relation;
        float fill = fd.Level / Mathf.Max(1f, FriendData.GetNextLevel(fd));
        switch (associateFriendAction)
        {
            case FriendData.EFriendActions.StopRelation:
            case FriendData.EFriendActions.StopColaboration:
            case FriendData.EFriendActions.Gift:
                return true;
            case FriendData.EFriendActions.AskColaboration:
                return relation == FriendData.EFriendRelation.Friend;
            case FriendData.EFriendActions.AskDate:
                return relation == FriendData.EFriendRelation.Friend && fill >= 0.95f;
            case FriendData.EFriendActions.AskSeriousRelation:
                return relation == FriendData.EFriendRelation.More_than_friends && fill >= 0.95f;
            case FriendData.EFriendActions.AskEngage:
                return relation == FriendData.EFriendRelation.Dating && fd.Level >= FriendData.GetNextLevel(fd);
            case FriendData.EFriendActions.Flirt:
            case FriendData.EFriendActions.Hug:
                return relation == FriendData.EFriendRelation.Friend || IsRomantic(relation);
            case FriendData.EFriendActions.Kiss:
            case FriendData.EFriendActions.SuperKiss:
                return IsRomantic(relation);
            case FriendData.EFriendActions.Dance:
                return relation != FriendData.EFriendRelation.Hater;
            default:
                return relation != FriendData.EFriendRelation.Hater && manager.talkAdequation >= 0;
        }
    }

    protected static bool IsRomantic(FriendData.EFriendRelation relation)
    {
        return relation == FriendData.EFriendRelation.More_than_friends ||
            relation == FriendData.EFriendRelation.Dating ||
            relation == FriendData.EFriendRelation.Engaged ||
            relation == FriendData.EFriendRelation.Married;
    }

    /// <summary>
    /// The interaction has been played: the relation level rises on success; a failed talk lowers it, any other
    /// failure leaves it. Asking (date, relation, engage, collaboration) and breaking change the relation in their
    /// own states.
    /// </summary>
    protected virtual void ApplyResult()
    {
        if (friend == null || !manager.IsMainPlayer)
        {
            return;
        }
        switch (associateFriendAction)
        {
            case FriendData.EFriendActions.AskDate:
            case FriendData.EFriendActions.AskSeriousRelation:
            case FriendData.EFriendActions.AskEngage:
            case FriendData.EFriendActions.AskColaboration:
            case FriendData.EFriendActions.StopRelation:
            case FriendData.EFriendActions.StopColaboration:
                return;
        }
        if (success)
        {
            if (FriendData.IncreaseLevel(friend, FriendData.GetNextLevel(friend) * levelIncrease))
            {
                FriendData.EFriendRelation relation = (FriendData.EFriendRelation)(int)friend.Relation;
                if (relation == FriendData.EFriendRelation.Unknown || relation == FriendData.EFriendRelation.Someone || relation == FriendData.EFriendRelation.Hater)
                {
                    FriendData.IncreaseRelation(friend);
                }
            }
        }
        else if (associateFriendAction == FriendData.EFriendActions.Talk)
        {
            FriendData.DecrementRelationLevel(friend, levelDecrease);
        }
    }
}
