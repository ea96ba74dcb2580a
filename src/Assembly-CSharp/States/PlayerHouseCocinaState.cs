using UnityEngine;
using DAO;

/// <summary>
/// The youtuber records a cooking video at the chef desk: he cooks the recipe of the video with its utensil while
/// the youtuber's Recording action runs the recording. When the video is cooked with a friend (PlayerHouseCocinaStateDuo)
/// he calls the friend, who cooks beside him until the youtuber leaves the state.
/// </summary>
public class PlayerHouseCocinaState : BasePlayerDuoState
{
    /// <summary>
    /// What a collaborator cooks by himself (PlayerHouseCocinaStateAuto): the utensil, the ingredient and the place
    /// of the kitchen where he cooks
    /// </summary>
    public class StateData
    {
        public Cocina_utensilio_data util1;
        public Cocina_ingrediente_data ingrediente;
        public Transform colaboratorStartAction;
    }

    // Trigger of the cooking animation
    protected string cookTrigger
    {
        get { return playTrigger; }
        set { playTrigger = value; }
    }

    // The state the youtuber (and his friend) are in
    protected EPlayerStates cookState
    {
        get { return duoState; }
        set { duoState = value; }
    }

    public PlayerHouseCocinaState(PlayerStateManager m) : base(m)
    {
        cookTrigger = "cook";
        cookState = EPlayerStates.PS_HouseCocina;
        withPartner = false;
        cancelWithoutOrder = false;
    }

    // The order's utensil, or the chef desk of the house
    protected override TActionObject GetTarget(OrderQueue order)
    {
        TActionObject target = order.targetObject as TActionObject;
        if (target == null)
        {
            target = Game.instance.tObjects.Find(o => o is TChefDesk) as TActionObject;
        }
        if (target == null || target.trStart == null)
        {
            return null;
        }
        return target;
    }

    // A friend leaves the desk to whoever is recording at it
    protected override bool GivesWayTo(PlayerStateManager prev)
    {
        return base.GivesWayTo(prev) || manager.isFriend;
    }

    // The utensil of the video picks the cooking animation
    protected override void StartPlaying()
    {
        manager.AnimatorSetInteger("cook_utensilio", GetUtensilFamily());
        base.StartPlaying();
    }

    /// <summary>
    /// The family of the utensil the video is cooked with (the one of the friend's video when he helps), 0 without one
    /// </summary>
    int GetUtensilFamily()
    {
        PlayerStateManager owner = isPartner && partner != null ? partner : manager;
        VideoMakerCocina vm = Engine.Get().GetCurrentWorkingVideo(owner.youtuberID) as VideoMakerCocina;
        if (vm != null && vm.utensilio1 != null)
        {
            return (int)vm.utensilio1.Id_family;
        }
        return 0;
    }
}
