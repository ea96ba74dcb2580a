/*
 * Offers the player a cinema or disco outing with a friend and tracks it until the matching event
 * is attended or expires. A static schedule (dayNextStory, nextStory) is advanced hourly by
 * CheckCreateNewEvent and NextEvent, which ask the story factory to create a story at most a few
 * times per month. CreateStory picks a random friend and brings that youtuber into the scene. It
 * then shows an accept or decline popup that leads to AcceptStory or CancelStory. AcceptStory
 * creates a reference event and an agenda row. CheckCompleteStory later grants experience if the
 * event was attended, or closes the story as failed once the deadline passes.
 */
using DAO;
using static DAO.DAOExcel;
using System;
using System.Collections.Generic;
using UnityEngine;

public class StoryEventCinemaParty : Story
{
    /// <summary>
    /// Game day at which the next story may be created; zero or less means nothing is scheduled
    /// yet.
    /// </summary>
    private static float dayNextStory = 0;
    DAO.Event evt;
    EventDAO.EType type;

    AI_Talk ai = null;
    /// <summary>
    /// nextStory and friend are static, so they are shared by every instance and outlive a single
    /// story.
    /// </summary>
    static DAO.Story_data nextStory = null;

    static DAO.Friend_data friend = null;
    YoutuberController yFriend = null;

    public StoryEventCinemaParty()
    {
    }

    /// <summary>
    /// Only the first call creates and saves a record; Param2 stores the chosen outing type so
    /// LoadStory can restore it.
    /// </summary>
    public override void GenerateFirstTime(DAO.Story_data story_type, float duration)
    {
        if (data == null)
        {
            data = new DAO.Story();
            data.Type = (int)story_type.Id;
            data.Id_savegame = Engine.GetSavegame();
            DAO.Channel channelM = ChannelDAO.getChannel();
            if (channelM != null)
            {
                data.Id_channel = (long)channelM.Id;
            }
            List<EventDAO.EType> typelist = new List<EventDAO.EType> { EventDAO.EType.Cine, EventDAO.EType.Disco };
            type = typelist [UnityEngine.Random.Range(0, typelist.Count)];
            data.Param2 = (long)type;
            data.Save();
        }
    }

    public override void CreateStory(DAO.Story_data story_type, float duration, YoutuberController forcedYoutuber = null, bool cheatMode = false)
    {
        yFriend = null;

        // Candidates are friends at Friend level or better; haters are then removed from that
        // list.
        List<DAO.Friend_data> lf = FriendData.FindEqualOrBetterThan(FriendData.EFriendRelation.Friend);
        if (lf == null || lf.Count == 0)
        {
            return;
        }
        lf.RemoveAll(f => f.Relation == (long)FriendData.EFriendRelation.Hater);

        if (lf.Count > 0)
        {
            friend = lf[UnityEngine.Random.Range(0, lf.Count)];
            yFriend = YoutuberDAO.GetYoutuberController((int)friend.Youtuber);
        }

        // Returns without creating a record when no friend could be picked.
        if (friend == null || yFriend == null)
        {
            return;
        }


        GenerateFirstTime(story_type, duration);

        // A collaborator who is already creating a video is not interrupted. The record saved by
        // GenerateFirstTime is kept, but no popup is shown.
        PlayerStateManager pMan = Game.instance.GetPlayerInSceneWithId((int)yFriend.GetID());
        if (pMan != null && pMan.isCollaborator)
        {
            if (pMan.currentOrderQueue != null && pMan.currentOrderQueue.order == EOrderActions.OA_CreateVideo)
            {
                return;
            }
        }

        // A friend who is neither in the scene nor a collaborator is spawned with an AI_Talk
        // component, and the popup waits for the spawn callback.
        if (!pMan && !Engine.Get().collaborators.IsCollaborator(yFriend.GetID()))
        {
            Game.instance.StartCoroutine(Game.instance.SpawnPlayer(yFriend.data, typeof(AI_Talk), -1, -1,(p)=>StoryAcuation(p)));
        }
        else
        {
            StoryAcuation(Game.instance.GetPlayerFromId((int)yFriend.GetID()));
        }
    }
    /// <summary>
    /// Refuses to accept without a picked friend, so the base mission progress is not counted.
    /// </summary>
    public override void AcceptStory()
    {
        if (friend == null || friend.Youtuber == 0)
        {
            return;
        }
        base.AcceptStory();
        evt = Engine.Get().storyFactory.CreateReferenceEvent(type, Engine.Get().current_day, friend.Youtuber + "_X_X", 0);
        // Extends the deadline to the end of the current day: with current_day 12.25 it adds 0.75
        // to the event day.
        data.Finish_date = evt.Day + (1 - Game.instance.GetEngine().current_day % 1);
        // Param3 keeps the event ID so LoadStory and CheckCompleteStory can fetch the event again.
        data.Param3 = evt.Id;
        data.Experience = YoutuberController.getExperecienceLevelPercent(Game.instance.GetEngine().youtuber.GetLevel(), 20);
        data.Save();
        Engine.Get().storyFactory.AcceptStory(this);

        Engine.Get().agendaDAO.InsertNewRow(data.Finish_date, Mathf.FloorToInt(Engine.Get().current_day), GetAgendaTitle(), YoutubersEnums.AgendaDAORowType.mision, data.Id.ToString());
    }

    /// <summary>
    /// Declining lowers the friend's relation by 0.2 and clears the shared friend.
    /// </summary>
    public override void CancelStory()
    {
        if (friend == null || friend.Youtuber == 0)
        {
            return;
        }
        FriendData.DecrementRelationLevel(friend, 0.2f);
        friend = null;
    }

    public override void UpdateStory()
    {
    }

    /// <summary>
    /// Only evaluated on house entry or hourly updates while in the house. Returning true without a
    /// loaded event or record reports the story as done without touching _finished.
    /// </summary>
    public override bool CheckCompleteStory(StoryEvent eventTrigger, System.Object refObject, ref bool isSuccess)
    {
        if (eventTrigger != StoryEvent.EnterHouse && eventTrigger != StoryEvent.HourlyUpdate)
            return false;
        if (!Loader.IsInHouse())
            return false;

        if (evt == null)
            return true;

        if (data == null)
            return true;

        // Re-reads the event because its Assisted flag is updated elsewhere.
        evt = EventDAO.GetEvent(evt.Id);
        if (evt != null && evt.Assisted == 1)
        {
            Engine.Get().youtuber.AddMainExp(data.Experience);
            data.Complete = 1;
            data.Save();
            isSuccess = true;
            _finished = true;
        }
        else if (Engine.Get().current_day > data.Finish_date + 3.5f)
        {
            // Expires 3.5 days after the deadline and counts as a failure.
            data.Complete = 1;
            data.Save();
            isSuccess = false;
            _finished = true;

            // If the player still has a party order queued, the orders are cancelled. The event is
            // then marked assisted but unpaid.
            if (Game.instance.player[0] != null && Game.instance.player[0].actionQueue != null &&
             Game.instance.player[0].IsOrderEnqueued(EOrderActions.OA_GoParty) && Game.instance.player[0].actionQueue != null)
            {
                Game.instance.player[0].CancelAllOrders();
                Engine.Get().events.ResetPlayerDidSetToGo();
                if (evt != null)
                {
                    evt.Assisted = 1;
                    evt.Payed = 0;
                    evt.Save();
                }
            }
        }
        if (_finished)
        {
            friend = null;
        }
        _success = isSuccess;
        return _finished;

    }

    public override void SaveStory()
    {
    }

    public override void LoadStory(DAO.Story story)
    {
        base.LoadStory(story);
        data = story;
        // Param3 is only set once the story is accepted, so unaccepted stories keep the default
        // event and outing type.
        if (data.Param3 > 0)
        {
            evt = EventDAO.GetEvent(data.Param3);
            type = (EventDAO.EType)data.Param2;
        }
    }

    public override string GetBrief()
    {
        return type == EventDAO.EType.Cine ? LocaleManager.getLiteral("_cinema_1") : LocaleManager.getLiteral("_disco_1");
    }

    public override string GetAgendaTitle()
    {
        return type == EventDAO.EType.Cine ? LocaleManager.getLiteral("story_platform_cinema_title") : LocaleManager.getLiteral("story_platform_disco_title");
    }
    /// <summary>
    /// Runs on hourly updates in the house. The first call only schedules; later calls create the
    /// pending story once its day arrives and then schedule the next one.
    /// </summary>
    public static void CheckCreateNewEvent(Story.StoryEvent eventTrigger, float current_day)
    {
        if (eventTrigger != StoryEvent.HourlyUpdate)
            return;
        if (!Loader.IsInHouse()) return;

        if (dayNextStory <= 0)
        {
            nextStory = NextEvent();
        }
        else
        if (dayNextStory <= current_day)
        {
            if (nextStory != null)
            {
                Engine.Get().storyFactory.createStory(nextStory);

            }
            nextStory = NextEvent();
        }
    }

    /// <summary>
    /// Picks the next story and sets dayNextStory, returning null when no story should be created
    /// this cycle.
    /// </summary>
    private static DAO.Story_data NextEvent()
    {

        // Calculate a maximun for this month. 
        float day_current = Game.instance.GetEngine().current_day;
        // Builds the bounds of the current calendar month, from its first second to its last, and
        // converts them back to game days.
        DateTime dnow = LocaleManager.getDateTime(day_current);
        DateTime startDateL = new DateTime(dnow.Year, dnow.Month, 1);
        DateTime endDateL = startDateL.AddMonths(1);
        endDateL = endDateL.AddSeconds(-1);
        float init_month = LocaleManager.DeFormatDate(startDateL);
        float end_month = LocaleManager.DeFormatDate(endDateL);

        DAO.Story_datas stos = StoryDAO.GetStorydatas(StoryDAO.EStoryType.EventCinemaParty);
        // Assumes at least one EventCinemaParty definition exists, since stos[0] is read
        // unconditionally.
        DAO.Storys actualStorys = StoryDAO.GetStorys(stos[0].Id);
        // Counts stories of this type created during the current month.
        List<DAO.Story> fE = actualStorys.FindAll(o => (o.Creation_date >= init_month && o.Creation_date <= end_month));

        // Default retry is five days later; it is kept when the method returns null.
        dayNextStory = day_current + 5;


        List<DAO.Friend_data> lf = FriendData.FindEqualOrBetterThan(FriendData.EFriendRelation.Friend);
        int numFriends = lf.Count;
        if (numFriends == 0)
        {
            return null;
        }
        // One extra event allowed per ten friends, capped at five: 23 friends give 23 / 10 + 1 =
        // 3.
        int limit_event = Mathf.Min(numFriends / 10 + 1, 5); //5 events max per month. 

        if (limit_event == fE.Count)
        {
            return null;
        }

        // Splits the month evenly among the allowed events. If the month spans 30 days with limit
        // 3, the interval is 10 days. With one story already this month, the upper bound becomes
        // init_month + 20, or current day + 6 if that is later.
        float interval_days = (end_month - init_month) / limit_event;
        dayNextStory = UnityEngine.Random.Range(day_current + 5, Mathf.Max(day_current + 6, init_month + interval_days * (fE.Count + 1)));

        return stos[0];
    }

    /// <summary>
    /// A missing player cancels the story. With an AI_Talk component, the popup waits for the talk
    /// callback; otherwise it shows at once.
    /// </summary>
    void StoryAcuation(PlayerStateManager psm)
    {
        if (psm == null || psm.gameObject == null)
        {
            CancelStory();
            return;
        }
        ai = psm.gameObject.GetComponent<AI_Talk>();

        if (ai != null)
        {
            ai.callback += () =>
            {
                ExecuteTalk();
            };
        }
        else
        {
            ExecuteTalk();
        }
    }

    void ExecuteTalk()
    {
        // The popup is built inside the photo callback so it can show the friend's picture.
        Game.instance.youtubeGen.GetPhoto(yFriend, (sp, data) =>
        {
            string title = type == EventDAO.EType.Cine ? LocaleManager.getLiteral("story_platform_cinema_title") : LocaleManager.getLiteral("story_platform_disco_title");
            string msg = type == EventDAO.EType.Cine ? LocaleManager.getLiteral("story_platform_cinema_text", "name", Engine.Get().youtuber.name) :
            LocaleManager.getLiteral("story_platform_disco_text", "name", Engine.Get().youtuber.name);

            UIController.instance.ShowGenericPopupBi(title, msg, sp,
                                                    delegate(bool ok)
                                                    {
                                                        if (ok)
                                                        {
                                                            AcceptStory();
                                                        }
                                                        else
                                                        {
                                                            CancelStory();
                                                        }
                                                        // Ends the AI conversation whichever button was
                                                        // pressed.
                                                        if (ai != null)
                                                        {
                                                            ai.CancelTalk();
                                                        }
                                                    }, 0);


        });
    }


}
