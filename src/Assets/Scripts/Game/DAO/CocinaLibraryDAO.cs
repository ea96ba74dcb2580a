/*
 * Runs the cooking recipe library. It seeds a new game with one recipe and its ingredients, and
 * each day it moves every launched recipe's trending toward ten times its rating. It also
 * generates new recipes, either at random, from a collaborator's course or as a company gift.
 * Recipe ownership goes through CocinaRecetaOwnedDAO and ingredient data and stock through
 * IngredienteDAO. CreateReceta is the shared builder: it picks ingredients, derives the rating
 * from their average quality, and saves the row. A company gift also calls
 * CompanyDAO.CollectCompanyPresent, which starts that company's delivery countdown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DAO;

public class CocinaLibraryDAO
{
    /// <summary>
    /// The gastronomies of the recipes, valued with their id in Gaming_genre
    /// </summary>
    public enum Gastronomia
    {
        /// <summary>
        /// getGastronomyName and GetColorGastronomia subtract Carnivoros (25), so these values must
        /// stay consecutive and in the same order as gastronomia_colors.
        /// </summary>
        Carnivoros = 25,
        Veggies = 26,
        Pastalovers = 27,
        PasionCupcake = 28,
        Healthies = 29,
        Creativos = 30
    }

    //Color de fondo de cada gastronomia
    static Color32[] gastronomia_colors = new Color32[]
    {
        new Color32(214, 64, 52, 255),   // Carnivoros
        new Color32(84, 178, 62, 255),   // Veggies
        new Color32(240, 168, 36, 255),  // Pastalovers
        new Color32(236, 110, 170, 255), // PasionCupcake
        new Color32(60, 190, 170, 255),  // Healthies
        new Color32(130, 90, 220, 255)   // Creativos
    };

    /// <summary>
    /// For example, with a trending of 40, a Valoracion of 8 (target 80) and a delta_time of 1, the
    /// trending moves by 40 × 0.1 to 44.
    /// </summary>
    const float trending_change = 0.1f; //Part of the distance to its valoration that the trending moves each day

    //Nueva partida: la primera receta del jugador y sus ingredientes en la despensa
    public static void createLibrary(Engine eng, int savegame)
    {
        // Any recipe in a state other than NotOwned, including one still on its way, skips
        // seeding, so calling this on an existing save adds nothing.
        if (CocinaRecetaOwnedDAO.GetOwnedIds(false).Count > 0)
        {
            return;
        }
        Cocina_recetas recetas = new Cocina_recetas();
        // Only recipes launched by the current day are read, sorted by id, and only the lowest-id
        // one is given to the player.
        recetas.FillData(o => o.Launch_date <= eng.current_day, (x, y) => x.Id.CompareTo(y.Id), 1);
        if (recetas.Count == 0)
        {
            // When no recipe has launched yet, a randomly generated one becomes the first recipe.
            recetas.Add(CreateRandomReceta());
        }
        Cocina_receta first = recetas[0];
        // The first recipe goes straight to Purchased, so it counts as being at home right away.
        CocinaRecetaOwnedDAO.AddPurchasedReceta((int)first.Id, StoreDAO.PuchaseState.Purchased);
        foreach (long id in GetIngredientIds(first))
        {
            Cocina_ingrediente_data ingredient = IngredienteDAO.getById(id);
            if (ingredient != null)
            {
                // Each ingredient is stocked with its Cantidad_por_slot amount. Ids that
                // IngredienteDAO cannot find are skipped.
                IngredienteDAO.PurchaseIngredient((int)id, (int)ingredient.Cantidad_por_slot);
            }
        }
    }

    /// <summary>
    /// Update the recipes of the day: their trending goes toward their valoration
    /// </summary>
    public static IEnumerator Update(float current_date, int day, int savegame, float delta_time)
    {
        // The coroutine does all its work before its single yield. The second lambda limits the
        // update to recipes already launched by current_date.
        DAOExcel.Cocina_receta.UpdateData((o) =>
        {
            float target = o.Valoracion * 10;
            // The step is scaled by delta_time and clamped to 0–100, so trending approaches
            // Valoracion × 10 without overshooting on small steps.
            o.Trending_current = Mathf.Clamp(o.Trending_current + (target - o.Trending_current) * trending_change * delta_time, 0, 100);
        }, (o) => { return o.Launch_date <= current_date; });
        yield return null;
    }

    public static Cocina_receta GetRecetaForID(long id)
    {
        return DAOExcel.Cocina_receta.getByid(id);
    }

    public static string GetRecetaName(long id)
    {
        Cocina_receta receta = GetRecetaForID(id);
        // An unknown id gives an empty name, not null.
        return receta != null ? receta.Name : string.Empty;
    }

    //Recetas que tenemos en casa
    public static List<Cocina_receta> GetOwnedRecetas()
    {
        return GetUserRecetas();
    }

    //El recetario del jugador, por gastronomia
    public static Cocina_recetas GetUserRecetas()
    {
        // Passing true keeps only recipes in the Purchased state, so recipes still on their way
        // are left out.
        List<long> ids = CocinaRecetaOwnedDAO.GetOwnedIds(true);
        Cocina_recetas list = new Cocina_recetas();
        // The sort is by gastronomy id first and recipe id second, which groups the recipe book by
        // gastronomy.
        list.FillData(o => ids.Contains(o.Id), (x, y) =>
        {
            int gastr = x.Id_gastronomia.CompareTo(y.Id_gastronomia);
            return gastr != 0 ? gastr : x.Id.CompareTo(y.Id);
        });
        return list;
    }

    //Una receta nueva con ingredientes al azar de una gastronomia al azar
    public static Cocina_receta CreateRandomReceta()
    {
        Gastronomia[] all = EnumUtil.GetValues<Gastronomia>();
        // The company id -1 means no company preference, because CreateReceta only reorders
        // ingredients for a positive id.
        return CreateReceta(all[MathFuncs.RandomRange(0, all.Length)], -1);
    }

    //Receta que propone un colaborador segun el mejor curso de cocina que ha hecho
    public static Cocina_receta CreateColabReceta(Courses.CourseType course)
    {
        Gastronomia gastronomia;
        switch (course)
        {
            case Courses.CourseType.Gastronomia_Pastalovers: gastronomia = Gastronomia.Pastalovers; break;
            case Courses.CourseType.Gastronomia_PasionCupcake: gastronomia = Gastronomia.PasionCupcake; break;
            case Courses.CourseType.Gastronomia_Healthies: gastronomia = Gastronomia.Healthies; break;
            case Courses.CourseType.Gastronomia_Molecular: gastronomia = Gastronomia.Creativos; break;
            // Every other course picks between Carnivoros and Veggies at random.
            default: gastronomia = MathFuncs.RandomRange(0, 2) == 0 ? Gastronomia.Carnivoros : Gastronomia.Veggies; break;
        }
        return CreateReceta(gastronomia, -1);
    }

    //La empresa regala una receta con sus ingredientes si cabe en el recetario
    public static bool sendCompanyPresentReceta(int idCompany)
    {
        // When the recipe book is full, the method returns false before anything is collected. The
        // alert is shown only when no popup is open and the tutorial is off.
        if (CocinaRecetaOwnedDAO.FreeRecetasSpace() < 1)
        {
            if (!UIController.instance.IsTherePopupVisible() && !Engine.Get().tutorial.istutorialActive)
            {
                UIController.instance.ShowAlertPopup(LocaleManager.getLiteral("cook_shop_no_recipe_space_text"), null);
            }
            return false;
        }

        List<long> owned = CocinaRecetaOwnedDAO.GetOwnedIds(false);
        Cocina_recetas recetas = new Cocina_recetas();
        recetas.FillData(delegate (Cocina_receta o)
        {
            // The owned list includes recipes in any state other than NotOwned. Recipes not yet
            // launched are also excluded.
            if (owned.Contains(o.Id) || o.Launch_date > Engine.Get().current_day)
            {
                return false;
            }
            foreach (long id in GetIngredientIds(o))
            {
                Cocina_ingrediente_data ingredient = IngredienteDAO.getById(id);
                // A recipe qualifies if at least one of its ingredients comes from this company.
                if (ingredient != null && ingredient.Id_companyia == idCompany)
                {
                    return true;
                }
            }
            return false;
        });

        Cocina_receta receta = recetas.Count > 0 ? recetas[MathFuncs.RandomRange(0, recetas.Count)] : null;
        if (receta == null)
        {
            Gastronomia[] all = EnumUtil.GetValues<Gastronomia>();
            // When no existing recipe qualifies, a new one is generated with this company's
            // ingredients sorted first.
            receta = CreateReceta(all[MathFuncs.RandomRange(0, all.Length)], idCompany);
        }

        // Marking the present as collected starts the delivery wait that CompanyDAO.Update checks
        // before clearing the flag.
        CompanyDAO.CollectCompanyPresent(idCompany);
        Engine.Get().CompanyRecetaPresent(receta);
        return true;
    }

    public static string getGastronomyName(Gastronomia gastronomia)
    {
        // For example, Healthies (29) gives 29 − 25 + 1 = 5, which reads the literal
        // "cook_genre_05".
        return LocaleManager.getLiteral("cook_genre_0" + ((int)gastronomia - (int)Gastronomia.Carnivoros + 1));
    }

    public static Color GetColorGastronomia(long gastronomia)
    {
        // Ids outside the enum range are clamped to the first or last colour rather than indexing
        // out of bounds.
        int index = Mathf.Clamp((int)gastronomia - (int)Gastronomia.Carnivoros, 0, gastronomia_colors.Length - 1);
        return gastronomia_colors[index];
    }

    public static Sprite GetGenereSprite(long gastronomia)
    {
        // The sprite file name is the enum member's name. A value with no member gives its number
        // as the name.
        return Resources.Load<Sprite>("GUI2.0/Cocina/Gastronomias/" + ((Gastronomia)gastronomia).ToString());
    }

    public static int getNumStarsRating(int rating)
    {
        // rating / 2 is integer division, so Floor changes nothing. Ratings 0 to 3 give 1 star
        // after the zero check, 7 gives 3 and 10 gives 5.
        int ss = (int)Mathf.Floor(rating / 2);
        if (ss == 0) { ss = 1; }
        return ss;
    }

    //Receta nueva: de 2 a 4 ingredientes (de la empresa indicada si la hay), valorada segun su calidad
    static Cocina_receta CreateReceta(Gastronomia gastronomia, int idCompany)
    {
        Rows<Cocina_ingrediente_data> ingredients = new Rows<Cocina_ingrediente_data>();
        // The whole ingredient table is loaded as the candidate pool.
        ingredients.FillData(null, null, -1, true);
        if (idCompany > 0)
        {
            // Because y's flag is compared with x's, ingredients of this company sort before all
            // others and fill the first slots.
            ingredients.Sort((x, y) => (y.Id_companyia == idCompany).CompareTo(x.Id_companyia == idCompany));
        }
        // The count is capped by the number of ingredients available, so a small table gives fewer
        // slots.
        int count = Mathf.Min(MathFuncs.RandomRange(2, 5), ingredients.Count);

        Cocina_receta receta = new Cocina_receta();
        receta.Id_gastronomia = (long)gastronomia;
        float quality = 0;
        // The first count ingredients fill slots 1 to 4 in order and add up their Calidad.
        for (int i = 0; i < count; i++)
        {
            long id = ingredients[i].Id;
            quality += ingredients[i].Calidad;
            if (i == 0) receta.Id_ingrediente1 = id;
            else if (i == 1) receta.Id_ingrediente2 = id;
            else if (i == 2) receta.Id_ingrediente3 = id;
            else receta.Id_ingrediente4 = id;
        }
        // This is the average quality, or 0 when there are no ingredients.
        quality = count > 0 ? quality / count : 0;

        // The name is the first ingredient's name followed by the gastronomy name, or just the
        // gastronomy name if there are no ingredients.
        receta.Name = count > 0 ? IngredienteDAO.GetIngredientName(ingredients[0]) + " " + getGastronomyName(gastronomia) : getGastronomyName(gastronomia);
        // For example, an average quality of 1.5 with a random 1 gives round(3 + 3 + 1) = 7. The
        // result is kept between 1 and 10.
        receta.Valoracion = Mathf.Clamp(Mathf.Round(3 + quality * 2 + MathFuncs.RandomRange(0, 3)), 1, 10);
        receta.Launch_date = Engine.Get().current_day;
        // Starting trending is ten times the rating plus a random offset, clamped to 0–100. For a
        // rating of 7 it lies around 70.
        receta.Trending_current = Mathf.Clamp(receta.Valoracion * 10 + MathFuncs.RandomRange(-20, 10), 0, 100);
        receta.Trending_date_change = Engine.Get().current_day;
        // The recipe is saved before it is returned, so callers get a stored row.
        receta.Save();
        return receta;
    }

    static List<long> GetIngredientIds(Cocina_receta receta)
    {
        List<long> ids = new List<long>();
        foreach (long id in new long[] { receta.Id_ingrediente1, receta.Id_ingrediente2, receta.Id_ingrediente3, receta.Id_ingrediente4 })
        {
            // Slots with 0 or less are empty and skipped, which gives 0 to 4 ids in slot order.
            if (id > 0)
            {
                ids.Add(id);
            }
        }
        return ids;
    }
}
