/// <summary>
/// A collaborator records his automatic video practising the technique of a utensil at the chef desk.
/// </summary>
public class PlayerHouseCocinaStateTecnicaAuto : PlayerHouseCocinaStateAuto
{
    public PlayerHouseCocinaStateTecnicaAuto(PlayerStateManager m) : base(m)
    {
        cookTrigger = "cook_tecnica";
    }
}
