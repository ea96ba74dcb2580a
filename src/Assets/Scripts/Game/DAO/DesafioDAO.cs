/*
 * Keeps Cocina_desafio_data rows for the cooking challenges the player organizes: cooks, dishes,
 * customer patience, restaurant rent and the grade. Cooks and dishes are stored as
 * underscore-joined strings of three slots, through ToSlots and FromSlots. UpdateDesafioData reads
 * UIDesafioCocina.TemaAlimentos and aguaPatienceModifier to sum a patience value for the chosen
 * theme and dishes. Call OrganizeDesafio first, because the update and read methods need its row.
 */
using System.Collections.Generic;
using UnityEngine;
using DAO;

public class DesafioDAO
{
    /// <summary>
    /// One grade for each 200-point band, picked by calculateDesafioMark.
    /// </summary>
    public enum DesafioMark
    {
        Desastre = 0,
        Malo = 1,
        Normal = 2,
        Bueno = 3,
        Genial = 4
    }

    // Restaurantes (1, 2 y 3): alquiler del local y grabacion
    static int[] restaurantSalaPrices = { 150, 500, 1500 };
    /// <summary>
    /// Recording prices, indexed 0 to 2 like the rents.
    /// </summary>
    public static int[] restaurantRecPrices = { 200, 600, 2000 };

    // Dias hasta poder organizar otro desafio
    public static int createDesafioFrequency = 14;

    const int MaxSlots = 3;
    const string EmptySlot = "x";
    const int score_per_mark = 200;

    public static Cocina_desafio_data GetDesafioById(long id)
    {
        return DAOExcel.Cocina_desafio_data.getByid(id);
    }

    public static Cocina_desafio_data GetDesafioData(Event desafioEvent)
    {
        if (desafioEvent == null)
        {
            return null;
        }
        return GetDesafioById(desafioEvent.Param1);
    }

    //Desafio que organiza el jugador (organizador -1)
    public static long OrganizeDesafio(Event desafioEvent, int dificultad, bool record)
    {
        // Id_organizador -1 marks a challenge the player runs. Cooks and dishes start as "x_x_x",
        // and theme, patience and scores start at 0. Returns the Id the row carries after Save.
        Cocina_desafio_data desafio = new Cocina_desafio_data();
        desafio.Id_organizador = -1;
        desafio.Fecha_creacion = Engine.Get().current_day;
        desafio.Dificultad = dificultad;
        desafio.Tema_del_dia = 0;
        desafio.Paciencia_tipo = 0;
        desafio.Jugadores = ToSlots(null);
        desafio.Platos = ToSlots(null);
        desafio.Grabar_video = record ? 1 : 0;
        desafio.Puntuacion = 0;
        desafio.Puntuacion_a_superar = 0;
        desafio.Save();
        return desafio.Id;
    }

    //Cocineros y platos del desafio; la paciencia de los clientes sale del tema del dia, los platos y el agua
    public static void UpdateDesafioData(Cocina_desafio_data desafio, int[] players, int[] platos, bool water, int tema = -1)
    {
        // A null row does nothing. The theme is set first so that the dish lookup below uses the
        // new one; a negative tema keeps the stored theme.
        if (desafio == null)
        {
            return;
        }
        if (tema >= 0)
        {
            desafio.Tema_del_dia = tema;
        }
        desafio.Jugadores = ToSlots(players);
        desafio.Platos = ToSlots(platos);

        // Each dish found for the theme adds Booster minus Detractor, and dishes without an entry
        // add nothing. Example: dishes at +3/-1 and +0/-2 give 2 - 2 = 0; water then subtracts
        // aguaPatienceModifier, so the result can drop below zero.
        int patience = 0;
        if (platos != null)
        {
            foreach (int plato in platos)
            {
                Cocina_minijuego_tema_alimento temaAlimento = UIDesafioCocina.TemaAlimentos.Find(ta => ta.Tema == desafio.Tema_del_dia && ta.Alimento == plato);
                if (temaAlimento != null)
                {
                    patience += (int)temaAlimento.Booster - (int)temaAlimento.Detractor;
                }
            }
        }
        //Como en la dificultad de la pantalla, la opcion del agua resta paciencia
        if (water)
        {
            patience -= UIDesafioCocina.aguaPatienceModifier;
        }
        desafio.Paciencia_tipo = patience;
        desafio.Save();
    }

    public static void UpdateDesafioData(Cocina_desafio_data desafio, YoutuberController[] players, int[] platos, bool water, int tema = -1)
    {
        // A null cook becomes -1 and ends up as an empty slot.
        int[] ids = new int[players.Length];
        for (int i = 0; i < players.Length; i++)
        {
            ids[i] = players[i] != null ? players[i].GetID() : -1;
        }
        UpdateDesafioData(desafio, ids, platos, water, tema);
    }

    /// <summary>
    /// Empty slots are skipped, so the array holds only cooks. The engine's own youtuber comes back
    /// as that instance.
    /// </summary>
    public static YoutuberController[] GetDesafioPlayers(Cocina_desafio_data desafio)
    {
        List<YoutuberController> players = new List<YoutuberController>();
        foreach (int id in FromSlots(desafio.Jugadores))
        {
            if (id < 0)
            {
                continue;
            }
            if (Engine.Get().youtuber.GetID() == id)
            {
                players.Add(Engine.Get().youtuber);
            }
            else
            {
                players.Add(YoutuberDAO.GetYoutuberController(id));
            }
        }
        return players.ToArray();
    }

    //Los platos elegidos (-1 en un hueco vacio); vacia si aun no hay ninguno
    public static List<int> GetDesafioPlatos(Cocina_desafio_data desafio)
    {
        // Positions are kept, with -1 for an empty slot, so "4_x_9" gives [4, -1, 9] while "x_x_x"
        // gives an empty list.
        List<int> platos = FromSlots(desafio.Platos);
        if (!platos.Exists(p => p >= 0))
        {
            platos.Clear();
        }
        return platos;
    }

    //Alquiler del restaurante: 0, 1 o 2
    public static int calculateDesafioSalaPrice(int restaurant)
    {
        // A restaurant out of range is clamped to 0..2. The ShopPrices perk value p scales rent by
        // 1 + p: with p = 0.1, restaurant 1 costs round(500 * 1.1) = 550.
        restaurant = Mathf.Clamp(restaurant, 0, restaurantSalaPrices.Length - 1);
        float lifePrice = 1 + Engine.Get().lifeObjectives.GetPerkPowerup(LifeObjectivesDAO.Recompensas.ShopPrices);
        return Mathf.RoundToInt(restaurantSalaPrices[restaurant] * lifePrice);
    }

    //Nota del desafio segun su puntuacion (de 0 a 1000, como la de los conciertos)
    public static DesafioMark calculateDesafioMark(int puntuacion)
    {
        // Integer division, so 599 / 200 = 2 (Normal). Scores below 0 clamp to Desastre, and 1000
        // and up clamp to Genial.
        return (DesafioMark)Mathf.Clamp(puntuacion / score_per_mark, 0, (int)DesafioMark.Genial);
    }

    //"id_id_x": un hueco por cocinero o plato, x si esta vacio
    static string ToSlots(int[] ids)
    {
        // Always three slots, so {5} gives "5_x_x".
        string[] slots = new string[MaxSlots];
        for (int i = 0; i < MaxSlots; i++)
        {
            slots[i] = ids != null && i < ids.Length && ids[i] >= 0 ? ids[i].ToString() : EmptySlot;
        }
        return string.Join("_", slots);
    }

    /// <summary>
    /// Unlike the concert version, every slot is kept, with any non-number as -1.
    /// </summary>
    static List<int> FromSlots(string slots)
    {
        List<int> ids = new List<int>();
        if (string.IsNullOrEmpty(slots))
        {
            return ids;
        }
        foreach (string slot in slots.Split('_'))
        {
            int id;
            ids.Add(int.TryParse(slot, out id) ? id : -1);
        }
        return ids;
    }
}
