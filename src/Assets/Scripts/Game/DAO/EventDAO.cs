/*
 * Defines the event kinds, dress codes and colours, and creates and queries Event rows of the
 * current savegame. Each event is built from an Event_data template chosen by type. CreateEvent
 * copies the template's cost and dress code, localizes its name and saves the row; the typed
 * creators then set extra fields and save again. The queries all filter by Engine.GetSavegame and
 * differ in day test, order and how many rows they ask for. ConcertDAO relies on Concierto1 to
 * Concierto3 being consecutive values.
 */
using UnityEngine;
using System.Collections.Generic;
using DAO;

public class EventDAO
{
    // Event_data.Type
    public enum EType
    {
        FiestaCasa = 0,
        Presentacion = 1,
        Cine = 2,
        Disco = 3,
        Feria1 = 5,
        Feria2 = 6,
        Feria3 = 7,
        Yate = 8,
        Premio = 9,
        Boda = 10,
        Concierto1 = 11,
        Concierto2 = 12,
        Concierto3 = 13,
        Restaurante1 = 14,
        Restaurante2 = 15,
        Restaurante3 = 16,

        /// <summary>
        /// These aliases reuse values, so for example Feria2, FeriaCarretera and FairGameRetro are
        /// all 6 and compare equal; ToString on such a value may give any of the names. Value 4 has
        /// no name.
        /// </summary>
        Fiesta = Disco,
        Feria = Feria1,
        FeriaCarretera = Feria2,
        FeriaGastronomica = Feria3,
        FairGaming = Presentacion,
        FairGameRetro = Feria2,
        FairGameFuturePhotocall = Feria3,
        Photocall = Cine
    }

    // the kinds of outing counted by the progress
    public enum EventType
    {
        /// <summary>
        /// The values are copied from EType, so Fiesta and Disco are both 3 and select the same
        /// events.
        /// </summary>
        Fiesta = EType.Fiesta,
        Presentacion = EType.Presentacion,
        Cinema = EType.Cine,
        Disco = EType.Disco
    }

    // Event.Dresscode and Event_data.Dresscode; -1 or 0 is no dress code
    public enum DressCode
    {
        undefined = 0,
        Informal = 1,
        Formal = 2,
        Disfraz = 3,
        Deporte = 4,
        Arco_iris = 5
    }

    // Event.Dresscode_color, as ClothDAO.DresscodeColor, and versatil: any colour goes
    public enum DressCodeColor
    {
        Undefined = 0,
        Blanco = 1,
        Negro = 2,
        Rojo = 3,
        Verde = 4,
        Chef = 5,
        Rockstar = 6,
        Gotico_1 = 7,
        Gotico_2 = 8,
        Gotico_3 = 9,
        Karate_blanco = 10,
        Karate_blanco_negro = 11,
        Karate_amarillo = 12,
        Karate_rojo = 13,
        Karate_negro = 14,
        Superhero_spiderman = 15,
        Superhero_maravilla = 16,
        Superhero_increible = 17,
        Superhero_greenlantern = 18,
        Superhero_cuadros = 19,
        Superhero_antman = 20,
        versatil = 21
    }

    /// <summary>
    /// Days from today's whole day to the wedding.
    /// </summary>
    private const float wedding_days = 10f;

    /// <summary>
    /// Day 0 when no engine exists.
    /// </summary>
    private static float CurrentDay()
    {
        return Engine.Get() != null ? Engine.Get().current_day : 0;
    }

    public static Event_data GetEventData(int id_event)
    {
        return DAOExcel.Event_data.getByid(id_event);
    }

    public static Event_data GetEventDataByType(EType type)
    {
        // When several templates share a type, the lowest Id wins.
        Event_datas datas = new Event_datas();
        datas.FillData(o => o.Type == (long)type, (a, b) => a.Id.CompareTo(b.Id));
        return datas.Count > 0 ? datas[0] : null;
    }

    public static Event GetEvent(long id)
    {
        return DAOExcel.Event.getByid(id);
    }

    public static Event GetEventByDay(float day)
    {
        long savegame = Engine.GetSavegame();
        // Compares whole days, so an event at 23.7 matches a query for 23.1; the lowest Id comes
        // first.
        int whole = Mathf.FloorToInt(day);
        DAO.Events events = new DAO.Events();
        events.FillData(o => o.Id_savegame == savegame && Mathf.FloorToInt(o.Day) == whole, (a, b) => a.Id.CompareTo(b.Id), 1);
        return events.Count > 0 ? events[0] : null;
    }

    public static Event GetEventByParam1(int param1)
    {
        long savegame = Engine.GetSavegame();
        DAO.Events events = new DAO.Events();
        // Ordered by descending Id, so the match with the highest Id is returned.
        events.FillData(o => o.Id_savegame == savegame && o.Param1 == param1, (a, b) => b.Id.CompareTo(a.Id), 1);
        return events.Count > 0 ? events[0] : null;
    }

    // the next event of the agenda
    public static Event GetNext()
    {
        long savegame = Engine.GetSavegame();
        float today = CurrentDay();
        DAO.Events events = new DAO.Events();
        // Only unattended events from today on, earliest day first, and just one is asked for.
        events.FillData(o => o.Id_savegame == savegame && o.Day >= today && o.Assisted == 0, (a, b) => a.Day.CompareTo(b.Day), 1);
        return events.Count > 0 ? events[0] : null;
    }

    public static Events GetAllIncomingEvents()
    {
        Events events = new Events();
        events.SyncEvents();
        return events;
    }

    public static DAO.Events GetLastTenPastEvents()
    {
        long savegame = Engine.GetSavegame();
        float today = CurrentDay();
        DAO.Events events = new DAO.Events();
        // Strictly before today, latest first, up to ten.
        events.FillData(o => o.Id_savegame == savegame && o.Day < today, (a, b) => b.Day.CompareTo(a.Day), 10);
        return events;
    }

    public static DAO.Events GetAllEventsByType(EventType type)
    {
        // Collects the template ids of that type, then the savegame's events that use any of them,
        // sorted by day.
        List<long> ids = DAOExcel.Event_data.GetIdsList(o => o.Type == (long)type);
        long savegame = Engine.GetSavegame();
        DAO.Events events = new DAO.Events();
        events.FillData(o => o.Id_savegame == savegame && ids.Contains(o.Id_event), (a, b) => a.Day.CompareTo(b.Day));
        return events;
    }

    // a new event of the savegame from its data row, saved
    public static Event CreateEvent(Event_data data, float day)
    {
        // The name is localized once here and stored, while cost and dress code come from the
        // template. Payed, Assisted, Read and Tweeted start at 0, and Friends_ids starts as
        // "X_X_X". The row is saved before it is returned, so callers that change fields must save
        // again.
        Event evento = new Event();
        evento.Id_savegame = Engine.GetSavegame();
        evento.Id_event = data.Id;
        evento.Name = LocaleManager.getLiteral(data.Name);
        evento.Day = day;
        evento.Cost = data.Cost;
        evento.Payed = 0;
        evento.Assisted = 0;
        evento.Read = 0;
        evento.Tweeted = 0;
        evento.Friends_ids = "X_X_X";
        evento.Dresscode = data.Dresscode;
        evento.Dresscode_color = data.Dresscode_color;
        evento.Save();
        return evento;
    }

    /// <summary>
    /// Logs an error and returns null when no template has this type; the creators below that set
    /// fields check for null first.
    /// </summary>
    private static Event CreateEvent(EType type, float day)
    {
        Event_data data = GetEventDataByType(type);
        if (data == null)
        {
            Debug.LogError("No Event_data for event type " + type);
            return null;
        }
        return CreateEvent(data, day);
    }

    public static Event CreateCinema(float day)
    {
        return CreateEvent(EType.Cine, day);
    }

    public static Event CreateDisco(float day)
    {
        return CreateEvent(EType.Disco, day);
    }

    /// <summary>
    /// Param1 holds id_reference. Is_game and Id_company are written after the first save, so the
    /// row is saved twice.
    /// </summary>
    public static Event CreatePresentation(int id_reference, float day, int is_game, long id_company)
    {
        Event evento = CreateEvent(EType.Presentacion, day);
        if (evento != null)
        {
            evento.Param1 = id_reference;
            evento.Is_game = is_game;
            evento.Id_company = id_company;
            evento.Save();
        }
        return evento;
    }

    // a concert of the given size; organized by the player, it costs nothing to go
    public static Event CreateConcert(EType type, float day, bool organized_by_player, long id_company)
    {
        // A concert the player organizes costs 0 to attend; otherwise the template's cost stays.
        Event evento = CreateEvent(type, day);
        if (evento != null)
        {
            evento.Id_company = id_company;
            if (organized_by_player)
            {
                evento.Cost = 0;
            }
            evento.Save();
        }
        return evento;
    }

    public static Event CreateDesafioCocina(EType type, float day, bool organized_by_player, long id_company)
    {
        // Cooking challenges take the same path with a Restaurante type.
        return CreateConcert(type, day, organized_by_player, id_company);
    }

    // the wedding with an engaged friend, once
    public static Event AddWeddingEvent(int id_youtuber)
    {
        // The Friends_ids value "id_x" doubles as the key. A second call for the same friend finds
        // the existing row and returns null, and so does a missing Boda template.
        Event_data data = GetEventDataByType(EType.Boda);
        if (data == null)
            return null;

        long savegame = Engine.GetSavegame();
        string friends = id_youtuber + "_x";
        DAO.Events existing = new DAO.Events();
        existing.FillData(o => o.Id_savegame == savegame && o.Id_event == data.Id && o.Friends_ids == friends, null, 1);
        if (existing.Count > 0)
            return null;

        // Example: today 23.6 gives day 23 + 10 = 33. The wedding is free and already marked paid.
        Event evento = CreateEvent(data, Mathf.FloorToInt(CurrentDay()) + wedding_days);
        evento.Friends_ids = friends;
        evento.Cost = 0;
        evento.Payed = 1;
        evento.Save();
        return evento;
    }
}
