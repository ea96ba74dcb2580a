using UnityEngine;

/// <summary>
/// Base of the player's states. PlayerStateManager keeps one instance of each state, calls OnEnterState and
/// OnExitState from ChangeState and OnUpdate once per frame on the current state.
/// </summary>
public class BasePlayerState
{
    //the player this state belongs to
    public PlayerStateManager manager;

    //seconds spent in the state since OnEnterState, at the pace of the animations (stops with the game)
    protected float timeInState = 0f;

    public BasePlayerState(PlayerStateManager m)
    {
        manager = m;
    }

    public virtual void OnEnterState()
    {
        timeInState = 0f;
    }

    public virtual void OnExitState()
    {
    }

    public virtual void OnUpdate()
    {
        timeInState += AnimationDeltaTime();
    }

    /// <summary>
    /// Rotates the player towards the wanted rotation. Returns true when the player faces it.
    /// </summary>
    public bool RotateUpdate(Quaternion wantedRot, float speed = 10f)
    {
        manager.transform.rotation = Quaternion.Lerp(manager.transform.rotation, wantedRot, Time.deltaTime * speed);
        if (Mathf.Abs(Quaternion.Angle(manager.transform.rotation, wantedRot)) <= 10f)
        {
            manager.transform.rotation = wantedRot;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Rotates the player to look at a position (on the horizontal plane).
    /// </summary>
    public bool LookAtUpdate(Vector3 position, float speed = 10f)
    {
        Vector3 direction = position - manager.transform.position;
        direction.y = 0f;
        if (direction.sqrMagnitude < 0.0001f)
        {
            return true;
        }
        return RotateUpdate(Quaternion.LookRotation(direction.normalized), speed);
    }

    /// <summary>
    /// Seconds of the frame at the pace of the player's animations (PlayerStateManager sets their speed from the game speed).
    /// </summary>
    public float AnimationDeltaTime()
    {
        if (manager.root_animator_player != null)
        {
            return Time.deltaTime * manager.root_animator_player.speed;
        }
        return Time.deltaTime;
    }

    /// <summary>
    /// Game time of the frame, in days: it stops when the game is paused and runs faster with the speed factor.
    /// </summary>
    public float GameDeltaTime()
    {
        if (Game.instance != null && Game.instance.GetEngine() != null)
        {
            return Game.instance.GetEngine().delta_time;
        }
        return 0f;
    }

    /// <summary>
    /// True while the root animator is in a state with the tag and not in a transition.
    /// </summary>
    public bool IsInAnimation(string tag)
    {
        if (manager.root_animator_player == null)
        {
            return false;
        }
        return manager.root_animator_player.GetCurrentAnimatorStateInfo(0).IsTag(tag) && !manager.root_animator_player.IsInTransition(0);
    }

    /// <summary>
    /// True when the root animator has left the animation and gone back to idle.
    /// </summary>
    public bool IsAnimationFinished()
    {
        if (manager.root_animator_player == null)
        {
            return true;
        }
        return IsInAnimation("idle");
    }

    /// <summary>
    /// The order is done: the player drops his action and goes back to idle, where PlayerStateManager ends the order.
    /// </summary>
    public virtual void CompleteOrder()
    {
        manager.currentAction = EPlayerActions.PA_None;
        manager.ChangeState(EPlayerStates.PS_Idle);
    }

    /// <summary>
    /// Takes a player out of his state at once (someone else needs the object he uses).
    /// </summary>
    public void ForceEndState(PlayerStateManager pm)
    {
        if (pm == null)
        {
            return;
        }
        pm.currentAction = EPlayerActions.PA_None;
        pm.ChangeState(EPlayerStates.PS_Idle);
    }

    /// <summary>
    /// The player leaves what he is doing for now and goes back to idle: the main player's video waits to be resumed,
    /// anything else is cancelled.
    /// </summary>
    public void PauseOrCancelAction(OrderQueue order)
    {
        if (order.order == EOrderActions.OA_CreateVideo && manager.IsMainPlayer)
        {
            manager.PauseCurrentAction();
        }
        else
        {
            manager.CancelCurrentAction();
        }
        manager.ChangeState(EPlayerStates.PS_Idle);
    }

    /// <summary>
    /// The instrument is played from a free seat of the music zone, when it has none yet.
    /// </summary>
    public void TakeMusicSeat(TGenericInstrument instrument)
    {
        if (instrument.assignedPlaySeat == null)
        {
            ObjectsLoaderMusic_SeatDefinition seat = Engine.Get().objectsLoader.GetFreeMusicSeat(manager, instrument);
            if (seat != null)
            {
                instrument.assignedPlaySeat = seat;
                instrument.trStart = seat.positionActive;
                instrument.trDuoPassive = seat.positionPasive;
            }
        }
    }

    /// <summary>
    /// The seat of the instrument is free for the next one who plays.
    /// </summary>
    public void FreeMusicSeat(TGenericInstrument instrument)
    {
        if (instrument.assignedPlaySeat != null)
        {
            Engine.Get().objectsLoader.ReturnAndSetFreeMusicSeat(manager, instrument.assignedPlaySeat);
            instrument.assignedPlaySeat = null;
        }
    }
}
