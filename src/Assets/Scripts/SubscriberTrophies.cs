using UnityEngine;

/// <summary>
/// The trophies for the subscribers of the channel. When the channel passes the subscribers of a trophy the
/// player is invited to the gala (an event of the agenda) where it is given to him (PrizeGiveAway).
/// What has been won and given is kept in the saved game.
/// </summary>
public static class SubscriberTrophies
{
    public static readonly long[] subscribers = { 10000, 100000, 1000000 };

    const string KEY_GIVEN = "trophies_given";
    const string KEY_PENDING = "trophies_pending";
    const float DAYS_TO_GALA = 3f;

    static int GetValue(string key, int defaultValue)
    {
        DAO.Player_data row = GetRow(key);
        int value;
        return row != null && int.TryParse(row.Value_field, out value) ? value : defaultValue;
    }

    static DAO.Player_data GetRow(string key)
    {
        long savegame = Engine.GetSavegame();
        return DAO.Database.Select<DAO.Player_data>(o => o.Id_savegame == savegame && o.Key_field == key).Find(o => true);
    }

    static void SetValue(string key, int value)
    {
        DAO.Player_data row = GetRow(key);
        if (row == null)
        {
            row = new DAO.Player_data();
            row.Id_savegame = Engine.GetSavegame();
            row.Key_field = key;
        }
        row.Value_field = value.ToString();
        row.Save();
    }

    // Once a day: a new trophy won brings the invitation to its gala
    public static void DailyCheck()
    {
        int pending = GetValue(KEY_PENDING, -1);
        if (pending >= 0)
        {
            PrizeGiveAway.prize = pending;
            return;
        }

        int given = GetValue(KEY_GIVEN, 0);
        if (given >= subscribers.Length || ChannelDAO.total_subscribers < subscribers[given])
            return;

        Engine engine = Engine.Get();
        DAO.Event gala = new DAO.Event();
        gala.Id_savegame = Engine.GetSavegame();
        gala.Id_event = (long)EVENT_TYPE.TrophiesGala;
        DAO.Event_data data = DAO.DAOExcel.Event_data.getByid(gala.Id_event);
        gala.Name = LocaleManager.getLiteral(data != null ? data.Name : "_event_trophies_gala");
        gala.Day = engine.current_day + DAYS_TO_GALA;
        gala.Cost = 0;
        gala.Payed = 1;
        gala.Friends_ids = string.Empty;
        gala.Dresscode = -1;
        gala.Dresscode_color = -1;
        gala.Save();
        engine.events.AddIncomingEvent(gala);

        SetValue(KEY_PENDING, given);
        PrizeGiveAway.prize = given;
        Debug.Log("Trofeo de suscriptores " + subscribers[given] + ": gala el dia " + gala.Day);
    }

    // The trophy waiting for its gala has been given
    public static void SetCompletePendingPrized()
    {
        int pending = GetValue(KEY_PENDING, -1);
        if (pending < 0)
            return;

        SetValue(KEY_GIVEN, pending + 1);
        SetValue(KEY_PENDING, -1);
    }
}
