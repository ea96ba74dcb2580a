/*
 * Animates a spectator at a concert spot. Entry sets the seated or standing pose and shows the
 * spot's current quality through the ConcertLike integer. Later quality changes are picked up
 * after a random delay, and once the action is no longer the public concert the state zeroes
 * ConcertLike and returns to Idle.
 */
using UnityEngine;

public class PlayerConcertPublicState : BasePlayerState
{
    bool started;

    ConciertoPublicoSpot publicSpot;

    Concierto.EConcertQuality previousQuality;
    float remainingTime;

    public PlayerConcertPublicState(PlayerStateManager m) : base(m)
    {

    }

    public override void OnEnterState()
    {
        started = false;

        publicSpot = manager.concertPublicSpot;

        // The first reaction waits 0.3 to 3 seconds, later ones 0.3 to 1.5, so spectators react at
        // varied times.
        remainingTime = Random.Range(.3f, 3f);

        manager.AnimatorSetTrigger("concert_public");
        manager.AnimatorSetBool("ConcertSitDown", publicSpot.isSitDown);

        previousQuality = publicSpot.concertQuality;
        manager.AnimatorSetInteger("ConcertLike", (int)publicSpot.concertQuality);

        started = true;
    }

    public override void OnExitState()
    {
        
    }

    public override void OnUpdate()
    {
        // The timer only runs while the shown quality differs from the spot's. With 1.2 seconds
        // left, a change is shown after about 1.2 seconds of frames and the timer is drawn again.
        if (started == true && previousQuality != publicSpot.concertQuality)
        {
            remainingTime -= Time.deltaTime;
            if(remainingTime <= 0)
            {
                remainingTime = Random.Range(.3f, 1.5f);
                previousQuality = publicSpot.concertQuality;
                manager.AnimatorSetInteger("ConcertLike", (int)publicSpot.concertQuality);
            }
        }

        // The exit waits until no transition is running on layer 0.
        if(!manager.root_animator_player.IsInTransition(0))
        {
            if (manager.currentAction != EPlayerActions.PA_PublicConcert)
            {
                StopAnimation();
                manager.ChangeState(EPlayerStates.PS_Idle);
            }
        }

    }

    /// <summary>
    /// A ConcertLike of 0 stops the reaction before the state switches to Idle.
    /// </summary>
    public void StopAnimation()
    {
        manager.AnimatorSetInteger("ConcertLike", 0);
    }
}
