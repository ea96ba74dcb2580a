/// <summary>
/// The youtuber records a video practising the technique of a utensil (RepasandoTecnica) at the chef desk.
/// </summary>
public class PlayerHouseCocinaStateTecnica : PlayerHouseCocinaState
{
    public PlayerHouseCocinaStateTecnica(PlayerStateManager m) : base(m)
    {
        cookTrigger = "cook_tecnica";
        cookState = EPlayerStates.PS_HouseCocinaTecnica;
    }
}
