using UnityEngine;
using System.Collections.Generic;

// The events still to come of the savegame's agenda. When the day of a paid one arrives the player is sent to it.
public class Events : DAO.Events
{
    private bool playerDidSetToGo;

    public void Initialize()
    {
        playerDidSetToGo = false;
        SyncEvents();
    }

    private static float CurrentDay()
    {
        return Engine.Get() != null ? Engine.Get().current_day : 0;
    }

    // how long an event lasts, in days
    private static float EventLength(DAO.Event e)
    {
        DAO.Event_data data = DAO.DAOExcel.Event_data.getByid(e.Id_event);
        return data != null ? data.Time / 24f : 0;
    }

    public void SyncEvents()
    {
        long savegame = Engine.GetSavegame();
        float today = CurrentDay();
        FillData(o => o.Id_savegame == savegame && o.Assisted == 0 && o.Day + EventLength(o) >= today,
            (a, b) => a.Day.CompareTo(b.Day));
    }

    public DAO.Event GetEvent(int id)
    {
        DAO.Event e = Find(o => o.Id == id);
        if (e != null)
            return e;
        return DAO.DAOExcel.Event.getByid(id);
    }

    public void AddIncomingEvent(DAO.Event e)
    {
        if (e == null)
            return;

        if (e.Id_savegame == 0)
        {
            e.Id_savegame = Engine.GetSavegame();
        }
        if (e.Id == 0)
        {
            e.Save();
        }
        RemoveAll(o => o.Id == e.Id);
        Add(e);
        Sort((a, b) => a.Day.CompareTo(b.Day));
    }

    // the player is done with the event (the caller marks it attended or called off): it is no longer to come
    public void PlayerAssistedToEvent(int id)
    {
        RemoveAll(o => o.Id == id);
        playerDidSetToGo = false;
    }

    public void ResetPlayerDidSetToGo()
    {
        playerDidSetToGo = false;
    }

    // the player dresses and leaves for the event
    public void letsParty(DAO.Event e)
    {
        if (e == null || Game.instance == null)
            return;

        Game.instance.InitParty(e);

        PlayerStateManager player = Game.instance.player != null && Game.instance.player.Length > 0 ? Game.instance.player[0] : null;
        playerDidSetToGo = player != null && (player.IsOrderEnqueued(EOrderActions.OA_GoParty) || player.IsOrderEnqueued(EOrderActions.OA_PartyInvite));
    }

    // each hour: a paid event whose time has come takes the player out of the house
    public void Update()
    {
        SyncEvents();

        if (playerDidSetToGo || Game.instance == null || Game.instance.loading || !Loader.IsInHouse())
            return;

        float today = CurrentDay();
        DAO.Event due = Find(o => o.Payed == 1 && o.Day <= today && today < o.Day + EventLength(o));
        if (due != null)
        {
            letsParty(due);
        }
    }

    // each day: the agenda always offers a cinema and a disco night
    public void CheckNewEventTypes()
    {
        CheckEventType(EventDAO.EType.Cine);
        CheckEventType(EventDAO.EType.Disco);
    }

    private void CheckEventType(EventDAO.EType type)
    {
        List<long> ids = DAO.DAOExcel.Event_data.GetIdsList(o => o.Type == (long)type);
        if (ids.Count == 0)
            return;

        float today = CurrentDay();
        if (Find(o => ids.Contains(o.Id_event) && o.Day >= today) != null)
            return;

        DAO.Event_data data = DAO.DAOExcel.Event_data.getByid(ids[Random.Range(0, ids.Count)]);
        createEventInBD(data, Mathf.FloorToInt(today) + Random.Range(3, 7) + 0.75f);
    }

    public DAO.Event_data getRandomCinemaEvent()
    {
        DAO.Event_datas datas = new DAO.Event_datas();
        datas.FillData(o => o.Type == (long)EventDAO.EType.Cine, null, -1, true);
        return datas.Count > 0 ? datas[0] : null;
    }

    // a new event in the agenda, still to be paid
    public DAO.Event createEventInBD(DAO.Event_data data, float day)
    {
        if (data == null)
            return null;

        DAO.Event e = EventDAO.CreateEvent(data, day);
        if (Engine.Get() != null && Engine.Get().agendaDAO != null)
        {
            Engine.Get().agendaDAO.InsertNewRow(day, Mathf.FloorToInt(CurrentDay()), e.Name, YoutubersEnums.AgendaDAORowType.evento, e.Id.ToString());
        }
        AddIncomingEvent(e);
        return e;
    }

    // a friend invites the player to a day on a yacht
    public DAO.Event CreateBarcoEvent(int id_youtuber, float day)
    {
        DAO.Event_data data = EventDAO.GetEventDataByType(EventDAO.EType.Yate);
        if (data == null)
            return null;

        DAO.Event e = createEventInBD(data, day);
        e.Friends_ids = id_youtuber + "_x";
        e.Payed = data.Cost > 0 ? 0 : 1;
        e.Save();
        return e;
    }
}
