/*
 * Seats the player at an instrument and keeps him playing while his action is PA_PlayMusic.
 * Entering takes a music seat, joins the instrument's use queue and decides who plays when someone
 * else is already there. Each update moves and turns him to the start point, starts the animation
 * and switches to the instrument's webcam once recording starts; outside a video order in the
 * house it ends after freePlayTime. Exiting clears the use flag, queue place, seat and camera.
 */
using UnityEngine;

/// <summary>
/// The player plays an instrument from its music seat: to record a video (the youtuber's Recording action opens
/// the cards game) or, in the house, for a while for fun (OA_PlayMusic, or a collaborator's own idea).
/// </summary>
public class PlayerPlayMusicState : BasePlayerState
{
    // Game days the player plays for fun in the house
    public float freePlayTime = 0.125f;

    TGenericInstrument tObject;
    /// <summary>
    /// Set only when the view switched to the instrument's webcam, so exit restores the main camera
    /// only in that case.
    /// </summary>
    bool onceGenericCameraChange;
    bool started;
    /// <summary>
    /// Counts down in game days from freePlayTime and is reset on every entry.
    /// </summary>
    float remainingPlayTime;

    public PlayerPlayMusicState(PlayerStateManager m) : base(m)
    {

    }

    public override void OnEnterState()
    {
        base.OnEnterState();

        started = false;
        onceGenericCameraChange = false;
        tObject = null;
        remainingPlayTime = freePlayTime;

        TGenericInstrument target = manager.currentOrderQueue != null ? manager.currentOrderQueue.targetObject as TGenericInstrument : null;
        if (target == null)
        {
            manager.CancelCurrentAction();
            manager.ChangeState(EPlayerStates.PS_Idle);
            return;
        }

        // The player plays from a seat of the music zone
        TakeMusicSeat(target);

        // The player joins the queue before the owner check and leaves it again if he has to back
        // off.
        target.AddToUseQueue(manager);

        // Checks if another player is using this instrument or another one of the group
        PlayerStateManager prev = target.NextUser();
        // When nobody is on this instrument, a player on another instrument of the same group also
        // counts as the one already playing.
        if (prev == null)
        {
            TGenericInstrument otherInstrument = Game.instance.GetUsedInstrumentInGroup(manager, target);
            if (otherInstrument != null)
            {
                prev = otherInstrument.NextUser();
            }
        }
        if (prev != null && prev != manager)
        {
            // A friend or collaborator never displaces anyone, and nobody displaces a player whose
            // state name contains Auto. In every other case the previous player loses his action.
            if (manager.isFriend || manager.isCollaborator || prev.currentStateEnum.ToString().Contains("Auto"))
            {
                target.RemoveFromQueue(manager);
                PauseOrCancelAction(manager.currentOrderQueue);
                return;
            }
            prev.CancelCurrentAction();
        }

        tObject = target;
        manager.currentObject = tObject;
        tObject.isBeingUsed = true;
    }

    public override void OnExitState()
    {
        base.OnExitState();

        if (tObject == null)
        {
            return;
        }

        if (!manager.isFriend && onceGenericCameraChange)
        {
            Game.instance.cameras.SetMainCamera();
        }

        manager.AnimatorResetTrigger("play_instrument");

        tObject.isBeingUsed = false;
        tObject.RemoveFromQueue(manager);

        // The seat is free for the next one who plays
        FreeMusicSeat(tObject);

        tObject = null;

        AI_Base _ai = manager.GetComponent<AI_Base>();
        if (_ai != null)
        {
            _ai.forceMove = true;
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        if (tObject == null)
        {
            manager.ChangeState(EPlayerStates.PS_Idle);
            return;
        }

        if (manager.currentAction != EPlayerActions.PA_PlayMusic)
        {
            manager.ChangeState(EPlayerStates.PS_Idle);
            return;
        }

        Vector3 wantedPos = tObject.trStart.position;
        wantedPos.y = manager.transform.position.y;
        // A squared distance of 0.01 is a 0.1 unit tolerance; closer than that, the position is
        // left alone.
        if ((manager.transform.position - wantedPos).sqrMagnitude > 0.01f)
        {
            manager.transform.position = Vector3.Lerp(manager.transform.position, wantedPos, Time.deltaTime * 10);
        }

        Quaternion wantedRot = Quaternion.LookRotation(tObject.trStart.forward);
        if (!started)
        {
            // Starts once the turn to the start point finishes, or after timeInState passes 1 at
            // the latest, so a rotation that never completes cannot stall the state.
            if (RotateUpdate(wantedRot) || timeInState > 1f)
            {
                manager.AnimatorSetInteger("instrument", (int)tObject.instrument);
                manager.AnimatorSetTrigger("play_instrument");
                started = true;
            }
            return;
        }
        manager.transform.rotation = Quaternion.Lerp(manager.transform.rotation, wantedRot, Time.deltaTime * 10);

        // Waits while the base layer is still blending into the play animation before doing any
        // camera or timing work.
        if (manager.root_animator_player.IsInTransition(0))
        {
            return;
        }

        if (!manager.isFriend)
        {
            if (!onceGenericCameraChange && manager.youtuber.action == YoutuberController.YoutuberAction.Recording)
            {
                CameraWebCamRealtimeRT webcam = tObject.GetCameraWebcamController();
                if (webcam != null && webcam.GetComponent<Camera>() != null)
                {
                    onceGenericCameraChange = true;
                    Game.instance.cameras.SetCamera(webcam.GetComponent<Camera>());
                }
            }

            // When the youtuber's queued next action is Recording, it starts now that he is
            // playing.
            if (manager.youtuber.nextAction == YoutuberController.YoutuberAction.Recording)
            {
                manager.youtuber.JumpState(YoutuberController.YoutuberAction.Recording);
            }
        }

        // Playing for fun in the house lasts a while; a video lasts its recording
        bool recordingVideo = manager.currentOrderQueue != null && manager.currentOrderQueue.order == EOrderActions.OA_CreateVideo;
        // The timer only runs outside a video order, inside the house, and while the youtuber, if
        // there is one, is not recording. For example, freePlayTime 0.125 runs out after an eighth
        // of a game day.
        if (!recordingVideo && Loader.IsInHouse() && (manager.youtuber == null || manager.youtuber.action != YoutuberController.YoutuberAction.Recording))
        {
            remainingPlayTime -= GameDeltaTime();
            if (remainingPlayTime <= 0)
            {
                CompleteOrder();
            }
        }
    }
}
