/*
 * Stores, links and prices the player's own concerts. A concert is tied to its Event through
 * Event.Param1, which holds the concert Id. GetConcertEvent finds that event again, and GetSala
 * turns its Event_data.Type into room index 0, 1 or 2 of the room tables. Players and instruments
 * are each kept as one underscore-joined string of five slots, written by ToSlots and read by
 * FromSlots. Create the row first, with OrganizeConcert or with CreateConcertData plus the Param1
 * link. Without a linked event, the ticket and price methods fall back to the smallest room.
 */
using System.Collections.Generic;
using UnityEngine;
using DAO;

public class ConcertDAO
{
    /// <summary>
    /// Five grades, one for each 200-point band of Score, picked by getConcertMark.
    /// </summary>
    public enum ConcertMark
    {
        Desastre = 0,
        Malo = 1,
        Normal = 2,
        Bueno = 3,
        Genial = 4
    }

    // Salas de concierto (pequeña, mediana, grande): musicos, aforo, alquiler y grabacion
    public static int[] concertMaxMembers = { 2, 3, 5 };
    /// <summary>
    /// Indexed by room 0, 1 or 2, like concertMaxMembers. GetAmountAnticipatedTicketsSold never
    /// reports more sales than this.
    /// </summary>
    public static int[] concertSalaCapacity = { 150, 600, 2500 };
    /// <summary>
    /// Room rent. A marketed concert also pays half of this.
    /// </summary>
    public static int[] concertSalaPrice = { 100, 450, 1800 };
    /// <summary>
    /// Added by getMoneySpent only when the concert is Recorded.
    /// </summary>
    public static int[] concertRecordPrice = { 200, 600, 2000 };

    // Fechas posibles del concierto y dias hasta poder organizar otro
    public static int[] concertDatesInWeeks = { 1, 2, 3, 4 };
    public static int createConcertFrequency = 14;

    // Precios de la entrada
    static int[] concertPrices = { 5, 10, 15, 20, 30, 40, 50 };

    /// <summary>
    /// ToSlots always writes exactly this many slots, which matches the largest room's five
    /// musicians.
    /// </summary>
    const int MaxSlots = 5;
    const string EmptySlot = "x";
    /// <summary>
    /// The three concert types are taken as the consecutive values starting here, so the room index
    /// is Type minus this value.
    /// </summary>
    const long ConcertTypeFirst = (long)EventDAO.EType.Concierto1;
    /// <summary>
    /// Over the lead-up, 2% of the fans buy a ticket, and 1.5 times that many when the concert is
    /// marketed.
    /// </summary>
    const float fans_buying_tickets = 0.02f;
    const float marketing_tickets_factor = 1.5f;
    const float marketing_price_factor = 0.5f;
    const float score_per_mark = 200f; //Score of a concert: 0 to 1000

    /// <summary>
    /// Returns a copy, so callers can't alter the shared price table.
    /// </summary>
    public static int[] GetConcertPrices()
    {
        return (int[])concertPrices.Clone();
    }

    public static Concert_data GetConcertById(long id)
    {
        return DAOExcel.Concert_data.getByid(id);
    }

    /// <summary>
    /// A null event gives null; otherwise the event's Param1 is read as the concert Id.
    /// </summary>
    public static Concert_data GetConcertData(Event concertEvent)
    {
        if (concertEvent == null)
        {
            return null;
        }
        return GetConcertById(concertEvent.Param1);
    }

    //Concierto que organiza el jugador (organizador -1)
    public static long CreateConcertData(Event concertEvent, int minPlayers, long song, int difficulty, bool record)
    {
        // Id_organizer -1 marks a concert the player runs. Init_subscribers is a snapshot that
        // ticket sales use as a floor for the fan count. Players and instruments start as five
        // empty slots, "x_x_x_x_x". The method returns the Id the row carries after Save.
        Concert_data concert = new Concert_data();
        concert.Id_organizer = -1;
        concert.Creation_date = Engine.Get().current_day;
        concert.Song = song;
        concert.Difficulty = difficulty;
        concert.Marketing_type = 0;
        concert.Recorded = record ? 1 : 0;
        concert.Init_subscribers = (long)ChannelDAO.total_subscribers;
        concert.Min_players = minPlayers;
        concert.Instruments = EmptySlots();
        concert.Players = EmptySlots();
        concert.Score = 0;
        concert.Score_to_beat = 0;
        concert.Save();
        return concert.Id;
    }

    public static long OrganizeConcert(Event concertEvent, int minPlayers, long song, int difficulty, bool record)
    {
        // Param1 is the only link from the event back to the concert; GetConcertData and
        // GetConcertEvent both depend on it.
        long id = CreateConcertData(concertEvent, minPlayers, song, difficulty, record);
        concertEvent.Param1 = id;
        return id;
    }

    /// <summary>
    /// A null concert does nothing. Players are always rewritten, while instruments and song are
    /// written only when passed, so passing null keeps the stored value. Negative ids become empty
    /// slots, and ToSlots drops any id past the fifth.
    /// </summary>
    public static void UpdateConcertData(Concert_data concert, int[] players, int[] instruments = null, Music_song song = null)
    {
        if (concert == null)
        {
            return;
        }
        concert.Players = ToSlots(players);
        if (instruments != null)
        {
            concert.Instruments = ToSlots(instruments);
        }
        if (song != null)
        {
            concert.Song = song.Id;
        }
        concert.Save();
    }

    /// <summary>
    /// A null player or instrument becomes -1, which ToSlots writes as an empty slot, so the
    /// positions in both strings stay lined up.
    /// </summary>
    public static void UpdateConcertData(Concert_data concert, YoutuberController[] players, Instrument_data[] instruments)
    {
        int[] playerIds = new int[players.Length];
        for (int i = 0; i < players.Length; i++)
        {
            playerIds[i] = players[i] != null ? players[i].GetID() : -1;
        }
        int[] instrumentIds = new int[instruments.Length];
        for (int i = 0; i < instruments.Length; i++)
        {
            instrumentIds[i] = instruments[i] != null ? (int)instruments[i].Id : -1;
        }
        UpdateConcertData(concert, playerIds, instrumentIds);
    }

    //Los musicos del concierto; sin los huecos vacios si skipEmpty
    public static YoutuberController[] GetConcertPlayers(Concert_data concert, bool skipEmpty)
    {
        // With skipEmpty false, an empty slot yields a null entry, so index i is slot i; with
        // skipEmpty true, only filled slots remain. The engine's own youtuber is returned as that
        // instance rather than looked up through YoutuberDAO.
        List<YoutuberController> players = new List<YoutuberController>();
        foreach (long id in FromSlots(concert.Players, skipEmpty))
        {
            if (id < 0)
            {
                players.Add(null);
            }
            else if (Engine.Get().youtuber.GetID() == id)
            {
                players.Add(Engine.Get().youtuber);
            }
            else
            {
                players.Add(YoutuberDAO.GetYoutuberController((int)id));
            }
        }
        return players.ToArray();
    }

    public static Instrument_data[] GetConcertInstruments(Concert_data concert)
    {
        // Empty slots and ids that InstrumentDAO can't find are dropped, so positions here need
        // not match the player slots.
        List<Instrument_data> instruments = new List<Instrument_data>();
        foreach (long id in FromSlots(concert.Instruments, true))
        {
            Instrument_data instrument = InstrumentDAO.GetInstrument(id);
            if (instrument != null)
            {
                instruments.Add(instrument);
            }
        }
        return instruments.ToArray();
    }

    //Entradas vendidas hasta hoy: los fans compran a medida que se acerca el dia, hasta llenar la sala
    public static int GetAmountAnticipatedTicketsSold(Concert_data concert, int sala)
    {
        // Sales rise linearly from the creation day to the concert day. A negative sala means the
        // linked event's room is used. Example: 10000 subscribers, marketed, created on day 10,
        // concert on day 24, today day 17. Progress is 7/14 = 0.5, interest is 10000*0.02*1.5 =
        // 300, and sales are 150, below the medium room's 600. With no event, total_days is 1; a
        // concert day at or before creation counts as full progress.
        Event concertEvent = GetConcertEvent(concert);
        sala = sala < 0 ? GetSala(concertEvent) : Mathf.Clamp(sala, 0, concertSalaCapacity.Length - 1);
        float total_days = concertEvent != null ? concertEvent.Day - concert.Creation_date : 1;
        float progress = total_days > 0 ? Mathf.Clamp01((Engine.Get().current_day - concert.Creation_date) / total_days) : 1;
        // Takes the larger of today's and the creation-time subscribers, so losing fans never
        // lowers sales.
        float fans = Mathf.Max((float)ChannelDAO.total_subscribers, concert.Init_subscribers);
        float interest = fans * fans_buying_tickets * (concert.Marketing_type != 0 ? marketing_tickets_factor : 1);
        return Mathf.Min(concertSalaCapacity[sala], Mathf.RoundToInt(interest * progress));
    }

    public static float calculateMarketingPrice(Concert_data concert)
    {
        // Half the room rent, for example 0.5*1800 = 900 for the big room.
        return concertSalaPrice[GetSala(GetConcertEvent(concert))] * marketing_price_factor;
    }

    public static void promoteConcert(Concert_data concert)
    {
        // Only sets the flag and saves; no money is taken here.
        concert.Marketing_type = 1;
        concert.Save();
    }

    //Lo que el jugador pago al organizarlo: sala, grabacion y promocion
    public static float getMoneySpent(Concert_data concert)
    {
        // Example: a medium room that is recorded and marketed costs 450 + 600 + 225 = 1275.
        int sala = GetSala(GetConcertEvent(concert));
        float money = concertSalaPrice[sala];
        if (concert.Recorded != 0)
        {
            money += concertRecordPrice[sala];
        }
        if (concert.Marketing_type != 0)
        {
            money += calculateMarketingPrice(concert);
        }
        return money;
    }

    public static ConcertMark getConcertMark(Concert_data concert)
    {
        if (concert == null)
        {
            return ConcertMark.Desastre;
        }
        // Score is cut to whole 200-point bands and clamped: 399 gives 1 (Malo), 1000 gives 5 and
        // is held at Genial, and a negative score gives Desastre.
        return (ConcertMark)Mathf.Clamp((int)(concert.Score / score_per_mark), 0, (int)ConcertMark.Genial);
    }

    /// <summary>
    /// Scans the events for one in the current savegame whose Param1 is this concert's Id and whose
    /// template type lies from Concierto1 to Concierto3. Returns the first match, or null.
    /// </summary>
    static Event GetConcertEvent(Concert_data concert)
    {
        Events events = new Events();
        events.FillData(delegate (Event o)
        {
            if (o.Param1 != concert.Id || o.Id_savegame != Engine.GetSavegame())
            {
                return false;
            }
            Event_data data = DAOExcel.Event_data.getByid(o.Id_event);
            return data != null && data.Type >= ConcertTypeFirst && data.Type < ConcertTypeFirst + concertSalaCapacity.Length;
        }, null, 1);
        return events.Count > 0 ? events[0] : null;
    }

    /// <summary>
    /// No event or no template falls back to 0, the small room, which then drives rent, recording
    /// price and capacity. Out-of-range types are clamped.
    /// </summary>
    static int GetSala(Event concertEvent)
    {
        if (concertEvent == null)
        {
            return 0;
        }
        Event_data data = DAOExcel.Event_data.getByid(concertEvent.Id_event);
        if (data == null)
        {
            return 0;
        }
        return Mathf.Clamp((int)(data.Type - ConcertTypeFirst), 0, concertSalaCapacity.Length - 1);
    }

    static string EmptySlots()
    {
        return ToSlots(new int[0]);
    }

    //"id_id_x_x_x": un hueco por musico, x si esta vacio
    static string ToSlots(int[] ids)
    {
        // Example: {7, -1, 3} becomes "7_x_3_x_x". A null or empty array gives five x's, and ids
        // from the sixth on are ignored.
        string[] slots = new string[MaxSlots];
        for (int i = 0; i < MaxSlots; i++)
        {
            slots[i] = ids != null && i < ids.Length && ids[i] >= 0 ? ids[i].ToString() : EmptySlot;
        }
        return string.Join("_", slots);
    }

    /// <summary>
    /// Any piece that doesn't parse as a number counts as empty and is kept as -1 unless skipEmpty
    /// is set. "7_x_3_x_x" gives [7, 3] with skipEmpty or [7, -1, 3, -1, -1] without it. Null or ""
    /// gives an empty list.
    /// </summary>
    static List<long> FromSlots(string slots, bool skipEmpty)
    {
        List<long> ids = new List<long>();
        if (string.IsNullOrEmpty(slots))
        {
            return ids;
        }
        foreach (string slot in slots.Split('_'))
        {
            long id;
            if (long.TryParse(slot, out id))
            {
                ids.Add(id);
            }
            else if (!skipEmpty)
            {
                ids.Add(-1);
            }
        }
        return ids;
    }
}
