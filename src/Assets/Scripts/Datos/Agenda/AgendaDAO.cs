/*
 * Keeps an in-memory, day-sorted cache of the current savegame's pending agenda rows and turns the
 * ones due soon into on-screen notifications. Init must run first: it loads rows not yet notified,
 * from today onward, into agendasDAO. HourlyUpdate scans that cache for rows due within daysAdvise
 * days, queues one notification per supported row type and drops each handled row from the cache.
 * InsertNewRow saves new rows and adds them to the same cache, keeping it sorted. GetNextTen and
 * GetNext query fresh temporary collections and leave the cache untouched.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DAO;

/// <summary>
/// Class for the Agenda DAO.
/// </summary>
public class AgendaDAO
{
    #region datamembers

    /// <summary>
    /// A local list with the upcoming agenda rows that are still to be notified.
    /// </summary>
    List<Agenda> _notificationAgendasComming;

    /// <summary>
    /// Only InsertNewRow reads this reference; the other methods go through Engine.Get().
    /// </summary>
    Engine engineRef;
    /// <summary>
    /// The agendas data access object
    /// </summary>
    public DAO.Agendas agendasDAO;

    /// <summary>
    /// Width in days of the look-ahead window in HourlyUpdate: at current_day 10.0, rows whose Day
    /// lies strictly between 10.0 and 12.0 are announced.
    /// </summary>
    public const float daysAdvise = 2;

    #endregion
    #region constructors

    /// <summary>
    /// The constructor that creates the agendas data access object. It is the base of the Agenda DAO.
    /// </summary>
    public AgendaDAO(Engine eng, float today)
    {
        engineRef = eng;
        // The cache stays empty until Init fills it, so HourlyUpdate does nothing before then.
        agendasDAO = new Agendas();
    }

    #endregion
    #region methods

    /// <summary>
    /// Cleans the house boost rows and loads the pending events ordered by day.
    /// </summary>
    public void Init()
    {
        if (Engine.Get().current_house > 0)
        {
            // Once a house is owned, every boost_house agenda row of this savegame is deleted
            // through DAOExcel.Agenda before loading, so none of them enters the cache.
            DAOExcel.Agenda.DeleteData((o) => o.Type == (long)YoutubersEnums.AgendaDAORowType.boost_house && o.Id_savegame == Engine.GetSavegame());
        }

        // Loads only rows not yet notified whose Day is today or later, sorted ascending by Day;
        // InsertNewRow re-sorts after each add to keep this order.
        agendasDAO.FillData((o) => o.Notificado == 0 && o.Day >= Game.instance.GetEngine().current_day && o.Id_savegame == Engine.GetSavegame(),
            (p1, p2) =>
            {
                int r = p1.Day.CompareTo(p2.Day);
                return r;
            });
    }

    #region hourly methods

    /// <summary>
    /// Rows that reach the end of the loop are flagged and removed from the cache, so each is
    /// announced at most once.
    /// </summary>
    public void HourlyUpdate()
    {
        // Nothing to do before Init has loaded rows or after every cached row has been handled.
        if (agendasDAO != null && agendasDAO.Count > 0)
        {
            float dayNow = Engine.Get().current_day;
            // Iterates a separate FindAll list, so rows can be removed from agendasDAO inside the
            // loop without disturbing the iteration.
            _notificationAgendasComming = agendasDAO.FindAll((a) => a.Notificado == 0 && a.Day > dayNow && a.Day < dayNow + daysAdvise);
            for (int i = 0; i < _notificationAgendasComming.Count; i++)
            {
                Agenda currRow = _notificationAgendasComming[i];
                if (currRow == null)
                {
                    continue;
                }
                YoutubersEnums.AgendaDAORowType type = (YoutubersEnums.AgendaDAORowType)currRow.Type;

                // Platform releases are announced only for the Three_d channel type; for other
                // channels the row matches no branch and is simply marked and removed below.
                if (type == YoutubersEnums.AgendaDAORowType.release_platform && (int)Engine.GetChannelType() == (int)YoutubersEnums.ChannelType.Three_d)
                {
                    // For this row type Extra_data carries the platform id as text.
                    Gaming_platform plat = GamingPlatformDAO.GetPlatformById(int.Parse(currRow.Extra_data));
                    if (plat != null)
                    {
                        string plat_name = GamingGameLibraryDAO.getConsoleFullName(plat.Name);
                        // Names longer than 19 characters become their first 16 plus "...", so a
                        // 25-character name is shown as 16 + 3 = 19 characters.
                        if (GamingGameLibraryDAO.getConsoleFullName(plat.Name).Length > 19)
                            plat_name = GamingGameLibraryDAO.getConsoleFullName(plat.Name).Substring(0, 16) + "...";
                        string texto = LocaleManager.getLiteral("_notification_console_new_desc", "console_name", plat_name);


                        UINotification.Data data = new UINotification.Data(UINotification.EType.AGENDA);
                        data.title = LocaleManager.getLiteral("_notification_console_new_title");
                        data.des = texto;
                        data.sprite = GamingPlatformDAO.GetPlatformImage(plat);
                        data.resting = 2f;
                        data.waitTime = 0F;
                        data.on_top = true;
                        data.color = UINotification.eventcolor.blue;
                        data.type = UINotification.EType.AGENDA;
                        data.callback = (ubox) => { ubox.HideNotification(2F); return; };
                        // Copied into a local so the update closure keeps this row's day after the
                        // loop moves on.
                        float dia_final = currRow.Day;
                        data.UpdateCallback = (box) =>
                        {
                            // Runs on every notification update; once the game day reaches the
                            // row's day the box hides itself. For example, day 12.0 at current_day
                            // 11.25 leaves 0.75 days.
                            float time_left = dia_final - Engine.Get().current_day;
                            if (time_left <= 0)
                                box.HideNotification(2f);
                            else
                            {
                                // The text is refreshed only while time is running and no popup is
                                // open; otherwise the previous text stays.
                                if (Engine.Get().SpeedFactor > 0 && Engine.Get().seconds_per_day > 0 &&
                                    !UIController.instance.IsTherePopupVisible())
                                {
                                    box.subjectDescription.text = texto + ": " + LocaleManager.formatTimeLeft(time_left);

                                }
                            }
                        };

                        UIController.instance.uiNotificationsManager.EnqueueNotification(data);
                    }
                }
                else if (type == YoutubersEnums.AgendaDAORowType.exam)
                {

                    // Exam rows need no Extra_data; tapping opens the mobile Agenda screen and
                    // then hides the box.
                    UINotification.Data data = new UINotification.Data(UINotification.EType.AGENDA);
                    data.title = LocaleManager.getLiteral("_notification_exam_title");
                    data.des = LocaleManager.getLiteral("_notification_exam_desc");
                    data.sprite = AssetsLoader.Instance.GetImage("GUI2.0/IconsEvents", "icon_64_examen").sprite;
                    data.resting = 2f;
                    data.waitTime = 0F;
                    data.on_top = true;
                    data.color = UINotification.eventcolor.blue;
                    data.type = UINotification.EType.AGENDA;
                    data.callback = (ubox) => {
                        Game.instance.player[0].SetMobileScreen(UIMobileDevice.ScreenType.Agenda);
                        UIController.instance.ShowScreen(UIController.EPopup.Mobile);
                        ubox.HideNotification(2F); return; };
                    float dia_final = currRow.Day;
                    data.UpdateCallback = (box) =>
                    {
                        float time_left = dia_final - Engine.Get().current_day;
                        if (time_left <= 0)
                            box.HideNotification(2f);
                        else
                        {

                            // The description is rebuilt on every update with the current time
                            // left. Above 45 characters it becomes its first 33 characters, then
                            // "... :" and the time left.
                            string texto = LocaleManager.getLiteral("_notification_exam_desc", "time_discount", LocaleManager.formatTimeLeft(time_left));
                            if (texto.Length > 45)
                                texto = texto.Substring(0, 33) + "... :" + LocaleManager.formatTimeLeft(time_left);
                            box.subjectDescription.text = texto;
                        }
                    };

                    UIController.instance.uiNotificationsManager.EnqueueNotification(data);
                }
                else if (type == YoutubersEnums.AgendaDAORowType.evento)
                {
                    // Aquí hay que ver ese rollo de eventos si hay que pagar.
                    try
                    {
                        DAO.Event eventReference = DAOExcel.Event.getByid(long.Parse(currRow.Extra_data));
                        // Extra_data holds the Event id. An unpaid event skips both the
                        // notification and the removal below, so it stays cached and is checked
                        // again on each call.
                        if (eventReference.Payed == 0) continue;
                        Event_data dataEv = DAOExcel.Event_data.getByid(eventReference.Id_event);
                        Sprite illu = null;

                        // The icon follows the event type: the three restaurant types share one
                        // icon, and any unlisted type falls back to the normal event icon, as
                        // Disco does.
                        EventDAO.EType type_event = (EventDAO.EType)dataEv.Type;

                        if (type_event == EventDAO.EType.Cine)
                        {
                            illu = AssetsLoader.Instance.GetImage("GUI2.0/IconsEvents", "icon_64_event_cine").sprite;
                        }
                        else if (type_event == EventDAO.EType.Disco)
                        {
                            illu = AssetsLoader.Instance.GetImage("GUI2.0/IconsEvents", "icon_64_event_normal").sprite;
                        }
                        else if (type_event == EventDAO.EType.Feria1)
                        {
                            illu = AssetsLoader.Instance.GetImage("GUI2.0/IconsEvents", "icon_64_event_gameworld").sprite;
                        }
                        else if (type_event == EventDAO.EType.Feria2)
                        {
                            illu = AssetsLoader.Instance.GetImage("GUI2.0/IconsEvents", "icon_64_event_kanto").sprite;
                        }
                        else if (type_event == EventDAO.EType.Feria3)
                        {
                            illu = AssetsLoader.Instance.GetImage("GUI2.0/IconsEvents", "icon_64_event_vg").sprite;
                        }
                        else if (type_event == EventDAO.EType.Boda)
                        {
                            illu = AssetsLoader.Instance.GetImage("GUI2.0/IconsEvents", "icon_64_event_boda").sprite;
                        }
                        else if (type_event == EventDAO.EType.Restaurante1 || type_event == EventDAO.EType.Restaurante2 || type_event == EventDAO.EType.Restaurante3)
                        {
                            illu = AssetsLoader.Instance.GetImage("GUI2.0/IconsEvents", "icon_64_event_restaurante").sprite;
                        }
                        else
                        {
                            illu = AssetsLoader.Instance.GetImage("GUI2.0/IconsEvents", "icon_64_event_normal").sprite;
                        }
                        UINotification.Data data = new UINotification.Data(UINotification.EType.AGENDA);
                        // Same 19-character cap as for platform names.
                        string nameOfEvent = currRow.Literal;
                        if (currRow.Literal.Length > 19)
                            nameOfEvent = currRow.Literal.Substring(0, 16) + "...";
                        data.title = LocaleManager.getLiteral("_notification_event_title");
                        // The initial text shows 2 days left, the upper edge of the daysAdvise
                        // window; the update callback then replaces it with the real remaining
                        // time.
                        data.des = LocaleManager.getLiteral("_notification_event_desc", "event_name", nameOfEvent, "time_discount", LocaleManager.formatTimeLeft(2));
                        data.sprite = illu;
                        data.resting = 2f;
                        data.waitTime = 0F;
                        data.on_top = true;
                        data.type = UINotification.EType.AGENDA;
                        data.color = UINotification.eventcolor.blue;
                        // Captured by the closure below so that CheckEvent runs once per
                        // notification, even though the callback fires many times.
                        bool onetime = false;
                        float dia_final = currRow.Day;
                        data.UpdateCallback = (box) =>
                        {
                            float time_left = dia_final - Engine.Get().current_day;
                            if (time_left <= 0)
                                box.HideNotification(2f);
                            else
                            {
                                box.subjectDescription.text = LocaleManager.getLiteral("_notification_event_desc", "event_name", nameOfEvent, "time_discount", LocaleManager.formatTimeLeft(time_left));
                                if (box.subjectDescription.text.Length > 45)
                                    box.subjectDescription.text = box.subjectDescription.text.Substring(0, 33) + "... :" + LocaleManager.formatTimeLeft(time_left);
                            }
                            // Fires once less than one day remains: with the event on day 15.0,
                            // CheckEvent runs on the first update after current_day passes 14.0.
                            // Because this check sits outside the else, it also runs on the update
                            // that starts hiding the box.
                            if (time_left < 1f && !onetime)
                            {
                                Game.instance.CheckEvent(eventReference);
                                onetime = true;
                            }
                        };
                        // Tapping opens the mobile Agenda screen; unlike the exam notification,
                        // this callback does not hide the box.
                        data.callback = (ubox) =>
                        {
                            Game.instance.player[0].SetMobileScreen(UIMobileDevice.ScreenType.Agenda);
                            UIController.instance.ShowScreen(UIController.EPopup.Mobile);
                            return;
                        };

                        UIController.instance.uiNotificationsManager.EnqueueNotification(data);

                    }
                    catch (Exception e)
                    {
                        // A failure while building the event notification is only logged; the row
                        // is still marked and removed below, so it is not retried.
                        Debug.Log(e.Message);
                    }
                }
                // Flagging and removing the row keeps later passes from announcing it again; rows
                // whose type has no branch also end up here.
                currRow.Notificado = 1;
            agendasDAO.Remove(currRow);
            }

        }

    }

    #endregion
    /// <summary>
    /// Inserts a new row in the database.
    /// </summary>
    public void InsertNewRow(float globalDay, int appear_day, string literal, YoutubersEnums.AgendaDAORowType type, string extra)
    {
        // Accepts days up to 0.1 day in the past: at current_day 5.0, a globalDay of 4.95 passes
        // (4.9 < 4.95), while 4.85 is ignored without notice.
        if (engineRef.current_day - 0.1F < globalDay)
        {
            // Any cached wedding row of this savegame blocks a new wedding row, whatever its day
            // or extra data, and a warning is logged.
            if (agendasDAO.Find((a) => a.Id_savegame == Engine.GetSavegame() && a.Type == (int)type && type == YoutubersEnums.AgendaDAORowType.wedding) != null)
            {
                Debug.LogWarning("Ibamos a volver añadir wedding en la agenda, no hace falta");
                return;
            }
            // Duplicates are checked against the in-memory cache only, by type plus identical
            // non-empty Extra_data; rows with empty extra data are never treated as duplicates.
            if (agendasDAO.Find((a) => a.Id_savegame == Engine.GetSavegame() && a.Type == (int)type && a.Extra_data == extra && a.Extra_data != String.Empty) == null)
            {
                Agenda newRow = new Agenda();
                newRow.Id_savegame = Engine.GetSavegame();
                newRow.Day = globalDay;
                newRow.Appear_day = appear_day;
                newRow.Literal = literal;
                newRow.Type = (int)type;
                // A null extra is stored as an empty string.
                newRow.Extra_data = extra == null ? String.Empty : extra;
                newRow.Notificado = 0;
                newRow.Save();
                agendasDAO.Add(newRow);
                // Re-sorting by Day keeps the cache in the order Init loaded it in.
                agendasDAO.Sort((x, y) => x.Day.CompareTo(y.Day));
            }
        }
    }

    /// <summary>
    /// Gets next ten events in the database.
    /// </summary>
    public List<Agenda> GetNextTen(float current_day)
    {
        // A fresh collection leaves the notification cache alone, and unlike Init this query also
        // returns rows already notified.
        DAO.Agendas agendasDAOTemp = new Agendas();
        // A row qualifies once its Appear_day has come and while its Day is at most one day past:
        // at current_day 20.3, rows with Day 19.3 or later are listed. The value 10 is passed as
        // FillData's last argument.
        agendasDAOTemp.FillData((o) => o.Id_savegame == Engine.GetSavegame() && 
            o.Appear_day <= current_day && o.Day >= current_day - 1,
            (p1, p2) =>
            {
                int r = p1.Day.CompareTo(p2.Day);
                return r;
            }, 10);
        return agendasDAOTemp;
    }

    /// <summary>
    /// Gets next event in the agenda
    /// </summary>
    public Agenda GetNext()
    {
        DAO.Agendas agendasDAOTemp = new Agendas();
        // Same filter and ordering as GetNextTen, using the engine's current day with 1 as the
        // last argument; returns the earliest row, or null when none qualifies.
        agendasDAOTemp.FillData((o) => o.Id_savegame == Engine.GetSavegame() && 
            o.Appear_day <= Engine.Get().current_day &&
            o.Day >= Engine.Get().current_day - 1,
            (p1, p2) =>
            {
                int r = p1.Day.CompareTo(p2.Day);
                return r;
            }, 1);
        if (agendasDAOTemp != null && agendasDAOTemp.Count > 0)
        {
            return agendasDAOTemp[0];
        }
        return null;
    }

    /// <summary>
    /// Gets the month from a given date.
    /// </summary>
    /// <returns>The month from the date.</returns>
    /// <param name="date">Date.</param>
    public int GetMonthFromDate(float date)
    {
        // The month comes from LocaleManager's conversion of the game day into a date.
        DateTime dayPlusDate = LocaleManager.getDateTime(date);
        return dayPlusDate.Month;
    }

    /// <summary>
    /// Gets the year from a given date.
    /// </summary>
    /// <returns>The year from the date.</returns>
    /// <param name="date">Date.</param>
    public int GetYearFromDate(float date)
    {
        // Years are whole 365-day blocks of the raw day value rather than LocaleManager's
        // calendar: day 800 gives floor(2.19) = 2, and day 364 gives 0.
        double years = Mathf.Floor(date / (365f));
        return (int)years;
    }
    #endregion
}
