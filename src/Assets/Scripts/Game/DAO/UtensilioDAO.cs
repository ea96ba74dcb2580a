using System.Collections.Generic;
using UnityEngine;
using DAO;

public class UtensilioDAO
{
    /// <summary>
    /// The kitchen utensils, valued with their id in Cocina_utensilio_data
    /// </summary>
    public enum Utensilio
    {
        Pan1 = 1,
        Grill1 = 2,
        Pot1 = 3,
        Mixer1 = 4,
        Knife1 = 5,
        ChefDesk = 26
    }

    /// <summary>
    /// The families of utensils (Cocina_utensilio_data.Id_family)
    /// </summary>
    public enum UtensilioFamilyType
    {
        Pans = 1,
        Grills = 2,
        Pots = 3,
        Mixers = 4,
        Knives = 5,
        ChefDesk = 10
    }

    //Adecuacion (0-5) de cada familia de utensilio a cada gastronomia (CocinaLibraryDAO.Gastronomia: Carnivoros, Veggies, Pastalovers, PasionCupcake, Healthies, Creativos)
    static Dictionary<UtensilioFamilyType, int[]> gastronomia_adecuation = new Dictionary<UtensilioFamilyType, int[]>
    {
        { UtensilioFamilyType.Pans,     new int[] { 5, 3, 3, 1, 2, 2 } },
        { UtensilioFamilyType.Grills,   new int[] { 5, 4, 1, 1, 3, 2 } },
        { UtensilioFamilyType.Pots,     new int[] { 3, 3, 5, 1, 4, 3 } },
        { UtensilioFamilyType.Mixers,   new int[] { 1, 3, 2, 5, 4, 5 } },
        { UtensilioFamilyType.Knives,   new int[] { 4, 5, 2, 2, 5, 3 } },
        { UtensilioFamilyType.ChefDesk, new int[] { 3, 3, 3, 3, 3, 3 } }
    };

    //Clave en Player_data del estado de compra de un utensilio
    const string KeyOwned = "utensilio_owned_";

    /// <summary>
    /// New cooking game: the youtuber starts with the first utensil of each use (main and secondary)
    /// </summary>
    public static void Init()
    {
        Cocina_utensilio_datas all = GetAllUtensilios();
        if (all.Exists(o => IsUtensilioOwnedState((int)o.Id) != StoreDAO.PuchaseState.NotOwned))
        {
            return;
        }
        for (long use = 1; use <= 2; use++)
        {
            Cocina_utensilio_data first = all.Find(o => o.Tipo_uso == use && o.Id_family != (long)UtensilioFamilyType.ChefDesk);
            if (first != null)
            {
                SetUtensilioOwnedState((int)first.Id, StoreDAO.PuchaseState.Purchased);
            }
        }
    }

    public static Cocina_utensilio_data GetById(long id)
    {
        return DAOExcel.Cocina_utensilio_data.getByid(id);
    }

    public static Cocina_utensilio_data GetUtensilio(long id)
    {
        return GetById(id);
    }

    public static string GetUtensilioName(long id)
    {
        return LocaleManager.getLiteral("cook_utensilio_name_" + ((Utensilio)id).ToString().ToLower());
    }

    //Nombre de la familia del utensilio indicado
    public static string GetFamilyLiteralName(long id)
    {
        Cocina_utensilio_data utensilio = GetById(id);
        if (utensilio == null)
        {
            return string.Empty;
        }
        return LocaleManager.getLiteral("cook_utensilio_family_" + ((UtensilioFamilyType)utensilio.Id_family).ToString().ToLower());
    }

    public static string GetSkillName(long idSkill)
    {
        return LocaleManager.getLiteral("skill_" + ((YoutuberSkillDAO.SkillType)idSkill).ToString().ToLower());
    }

    public static Sprite GetUtensiliosImage(Cocina_utensilio_data utensilio)
    {
        if (utensilio == null)
        {
            return null;
        }
        return Resources.Load<Sprite>("GUI2.0/Cocina/Utensilios/" + ((Utensilio)utensilio.Id).ToString());
    }

    public static Sprite getUtensilioIcon(long id)
    {
        return Resources.Load<Sprite>("GUI2.0/Cocina/Utensilios/icon_" + ((Utensilio)id).ToString());
    }

    public static List<Cocina_utensilio_data> GetUtensiliosByFamily(UtensilioFamilyType family)
    {
        Cocina_utensilio_datas list = new Cocina_utensilio_datas();
        list.FillData(o => o.Id_family == (long)family, (x, y) => x.Id.CompareTo(y.Id));
        return list;
    }

    //Las habilidades que entrena un utensilio
    public static List<Cocina_utensilio_skill> getUtensilioSkillsBonus(long id)
    {
        Rows<Cocina_utensilio_skill> list = new Rows<Cocina_utensilio_skill>();
        list.FillData(o => o.Id_utensilio == id);
        return list;
    }

    //Los utensilios que entrenan una habilidad
    public static List<Cocina_utensilio_skill> GetSkillUtensilios(long skilltype)
    {
        Rows<Cocina_utensilio_skill> list = new Rows<Cocina_utensilio_skill>();
        list.FillData(o => o.Id_skill == skilltype);
        return list;
    }

    //La mejor habilidad del jugador entre las que entrena el utensilio
    public static float getBestYoutuberSkillFromUtensilio(long id)
    {
        float best = 0;
        foreach (Cocina_utensilio_skill skill in getUtensilioSkillsBonus(id))
        {
            Youtuber_skill youtuberSkill = YoutuberSkillDAO.getYoutuberSkill(Engine.Get().youtuber.GetID(), (int)skill.Id_skill);
            if (youtuberSkill != null && youtuberSkill.Skill_amount > best)
            {
                best = youtuberSkill.Skill_amount;
            }
        }
        return best;
    }

    //Adecuacion del utensilio a la gastronomia de la receta, de 0 a 5
    public static int GetUtensilioGastronomiaAdecuation(Cocina_utensilio_data utensilio, long gastronomia)
    {
        if (utensilio == null)
        {
            return 0;
        }
        int[] values;
        int column = (int)gastronomia - (int)CocinaLibraryDAO.Gastronomia.Carnivoros;
        if (!gastronomia_adecuation.TryGetValue((UtensilioFamilyType)utensilio.Id_family, out values) || column < 0 || column >= values.Length)
        {
            return 0;
        }
        return values[column];
    }

    public static StoreDAO.PuchaseState IsUtensilioOwnedState(int id)
    {
        return PlayerDataDAO.GetPurchaseState(KeyOwned + id);
    }

    public static void SetUtensilioOwnedState(int id, StoreDAO.PuchaseState state)
    {
        PlayerDataDAO.SetPurchaseState(KeyOwned + id, state);
    }

    //Comprado en la tienda: llega por mensajero
    public static void PurchaseUtensilio(Cocina_utensilio_data utensilio)
    {
        SetUtensilioOwnedState((int)utensilio.Id, StoreDAO.PuchaseState.Delivering);
        Engine.Get().narrativa.OnNewUtensilioPurchasedEvent((Utensilio)utensilio.Id);
    }

    //Utensilios que tenemos en casa en el estado indicado
    public static Cocina_utensilio_datas GetPhysicalOwnedUtensilios(StoreDAO.PuchaseState state = StoreDAO.PuchaseState.Purchased)
    {
        Cocina_utensilio_datas list = GetAllUtensilios();
        list.RemoveAll(o => IsUtensilioOwnedState((int)o.Id) != state);
        return list;
    }

    //Los que nunca hemos comprado
    public static Cocina_utensilio_datas GetALLNotOwnedUtensilios()
    {
        Cocina_utensilio_datas list = GetAllUtensilios();
        list.RemoveAll(o => IsUtensilioOwnedState((int)o.Id) != StoreDAO.PuchaseState.NotOwned);
        return list;
    }

    //Los que estan a la venta para nosotros: no los tenemos y ya tenemos el anterior de su familia o es el primero de ella
    public static Cocina_utensilio_datas GetActiveNotOwnedUtensilios()
    {
        Cocina_utensilio_datas all = GetAllUtensilios();
        Cocina_utensilio_datas list = GetALLNotOwnedUtensilios();
        list.RemoveAll(delegate (Cocina_utensilio_data o)
        {
            Cocina_utensilio_data previous = all.FindLast(u => u.Id_family == o.Id_family && u.Id < o.Id);
            return previous != null && IsUtensilioOwnedState((int)previous.Id) == StoreDAO.PuchaseState.NotOwned;
        });
        return list;
    }

    static Cocina_utensilio_datas GetAllUtensilios()
    {
        Cocina_utensilio_datas list = new Cocina_utensilio_datas();
        list.FillData(null, (x, y) => x.Id.CompareTo(y.Id));
        return list;
    }
}
