using UnityEngine;

/// <summary>
/// A kitchen utensil of the cooking channel. The cooking is reached from the chef desk (TChefDesk) and the videos;
/// a utensil on its own only shows what it is.
/// </summary>
public class TGenericUtensilio : TActionObject
{
    [Header("Utensilio")]
    public UtensilioDAO.Utensilio utensilio;

    public override void Start()
    {
        base.Start();
        literalName = UtensilioDAO.GetUtensilioName((long)utensilio);
    }

    public override bool CheckOutline()
    {
        return false;
    }
}
