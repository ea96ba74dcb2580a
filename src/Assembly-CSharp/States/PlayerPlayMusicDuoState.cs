using UnityEngine;

/// <summary>
/// The youtuber records a duet: he plays the instrument from its music seat while the youtuber's Recording action
/// runs the recording, and calls the friend of the video, who sings with a microphone at the second place of the
/// seat until the youtuber leaves the state.
/// </summary>
public class PlayerPlayMusicDuoState : BasePlayerDuoState
{
    public PlayerPlayMusicDuoState(PlayerStateManager m) : base(m)
    {
        playTrigger = "play_instrument";
        duoState = EPlayerStates.PS_PlayMusicDuo;
    }

    protected override TActionObject GetTarget(OrderQueue order)
    {
        return order.targetObject as TGenericInstrument;
    }

    protected override bool PrepareObject(OrderQueue order, TActionObject target)
    {
        TakeMusicSeat((TGenericInstrument)target);
        return true;
    }

    protected override void ReleaseObject()
    {
        FreeMusicSeat((TGenericInstrument)tObject);
    }

    protected override void JoinPartner(TActionObject target)
    {
        if (manager.goMicro == null)
        {
            manager.GiveMicro();
        }
    }

    protected override void LeavePartner()
    {
        if (manager.goMicro != null)
        {
            manager.goMicro.SetActive(false);
            Game.instance.itemsAssigner.DisposeFactoyItem(manager.goMicro);
            manager.goMicro = null;
        }
    }

    // The friend sings
    protected override string GetPlayTrigger()
    {
        return isPartner ? "sing" : playTrigger;
    }

    protected override void StartPlaying()
    {
        if (!isPartner)
        {
            manager.AnimatorSetInteger("instrument", (int)((TGenericInstrument)tObject).instrument);
        }
        base.StartPlaying();
    }

    protected override Vector3 GetPartnerPosition(TActionObject target)
    {
        Transform trDuoPassive = ((TGenericInstrument)target).trDuoPassive;
        if (trDuoPassive != null)
        {
            return trDuoPassive.position;
        }
        return base.GetPartnerPosition(target);
    }
}
