/*
 * Runs the guest-chef cooking challenge story: a static daily check decides when one is due,
 * CreateStory builds or reloads its challenge record and organizer and offers it through a network
 * event or a yes/no popup, AcceptStory books a restaurant event a week out and opens the challenge
 * screen, and CheckCompleteStory closes it once the event is attended or overdue. The persistent
 * story row carries state between these calls: Param1 holds the subscriber-based level, Param2 the
 * challenge record id and Param3 the booked event id, which LoadStory reads back. Network is
 * written only on the network path and later selects the network texts.
 */
using System;
using System.Collections.Generic;
using DAO;
using static DAO.DAOExcel;
using UnityEngine;

public class StoryEventDesafioCocina : Story
{
    /// <summary>
    /// Challenge record for this story; its id is stored in data.Param2 and its Id_organizador
    /// drives ranking, texts and agenda titles.
    /// </summary>
    public DAO.Cocina_desafio_data desafioData;
    /// <summary>
    /// Booked restaurant event, set in AcceptStory or LoadStory; while it is null
    /// CheckCompleteStory reports the story as complete.
    /// </summary>
    private DAO.Event evt;

    /// <summary>
    /// Shared across instances and loaded lazily by NextEventDesafio, which runs before
    /// CheckCreateNewEvent hands it to createStory.
    /// </summary>
    private static Story_data storyType;

    private enum EFields
    {
        min_stars,
        max_stars,
        max_bad,
        interval_div
    }

    /// <summary>
    /// Organizer ranking limits used by AcceptStory: a rank up to 10 picks Restaurante3, up to 25
    /// picks Restaurante2, anything higher Restaurante1.
    /// </summary>
    private int maxRankingMid = 10;
    private int maxRankingSmall = 25;

    /// <summary>
    /// The interval_div step in CreateStory only changes anything when this dictionary holds that
    /// key.
    /// </summary>
    private Dictionary<EFields, int> additionalData = new Dictionary<EFields, int>();

    public override void GenerateFirstTime(Story_data story_type, float duration)
    {
        // Creates and saves the persistent row only when none is attached yet, so repeated calls
        // reuse the same record.
        if (data == null)
        {
            data = new DAO.Story();
            data.Type = story_type.Id;
            data.Id_savegame = Engine.GetSavegame();
            Channel chan = ChannelDAO.getChannel();
            if (chan != null)
            {
                data.Id_channel = chan.Id;
            }
            data.Save();
        }
    }

    public override void CreateStory(Story_data story_type, float duration, YoutuberController forcedYoutuber = null, bool cheatMode = false)
    {
        // The challenge only exists on cooking channels; other channel types return before any
        // record is created.
        if (Engine.GetChannelType() != ChannelDAO.ChannelType.Cocina)
        {
           return;
        }

        Channel chan = ChannelDAO.getChannel();
        Network network = NetworkDAO.GetNetwork(chan);

        //En viviena y siendo CocinaLibre, ademas de estar en histories el trigger de este tipo de evento, empieza a ser funcional solo con el talento chef invitado.
        if (!Engine.Get().talentController.talentTree.GetUnlockedValue(TalentTree.TalentType.ChefInvitado))
        {
            // Without the ChefInvitado talent the story still runs, but only for a network whose
            // Cond_events_month is not zero.
            if (network == null || (network != null && network.Cond_events_month == 0))
            {
              return;
            }
        }

        // Skips while narrative step 32 is done but 33 is not, and likewise 35 without 36.
        if (Engine.Get().narrativa.IsPasoCompleted(32) && !Engine.Get().narrativa.IsPasoCompleted(33))
        {
            Debug.Log("Story DesafioCocina: Return porque estoy en narrativa casa 5");
            return;
        }
        else if (Engine.Get().narrativa.IsPasoCompleted(35) && !Engine.Get().narrativa.IsPasoCompleted(36))
        {
            Debug.Log("Story DesafioCocina: Return porque estoy en narrativa casa 6");
            return;
        }

        int retosMax = 1;
        bool is_network = false;
        // Decides the whole offer path: with a network that has at least one monthly event the
        // organizer is random and the offer goes out as a network event instead of a popup.
        if (network != null && network.Cond_events_month >= 1)
        {
            is_network = true;
        }

        GenerateFirstTime(story_type, duration);

        Youtuber org = null;
        int yote_lvl = 0;
        // A Param2 of zero or less means no challenge record exists yet, so a fresh one is built;
        // otherwise the saved one is reloaded.
        if (data.Param2 <= 0)
        {
            if (story_type.Param1 > 0)
            {
                // Integer step level from subscribers above the story minimum: 25000 subscribers,
                // minimum 5000 and Param1 10000 give (20000)/10000 = 2. Param1 of zero or less
                // leaves the level at 0.
                yote_lvl = (int)(ChannelDAO.total_subscribers - story_type.Condition1_min_val) / ((int)story_type.Param1);
            }

            int retosMin2 = (int)story_type.Param2;
            if (additionalData.ContainsKey(EFields.interval_div))
            {
                retosMin2 += yote_lvl * additionalData[EFields.interval_div];
                if (yote_lvl > 0)
                {
                    retosMax++;
                }
            }

            if (is_network)
            {
                org = YoutuberDAO.GetRandomOtherProfessionalYoutuber();
            }
            else
            {
                // Outside a network the organizer is the NPC of a random unlocked company,
                // creating that NPC first when the company has none; with no unlocked companies a
                // random professional youtuber is used.
                if (CompanyDAO.UnlockedCompanies.Count > 0)
                {
                    int rdn = UnityEngine.Random.Range(0, CompanyDAO.UnlockedCompanies.Count);
                    DAO.Company comp = CompanyDAO.UnlockedCompanies[rdn];
                    if (comp.Id_npc == 0)
                        CompanyDAO.createCompanyNPC((int)comp.Id_company);

                    org = YoutuberDAO.GetYoutuber(comp.Id_npc);
                }
                else
                {
                    org = YoutuberDAO.GetRandomOtherProfessionalYoutuber();
                }
            }

            desafioData = new DAO.Cocina_desafio_data();
            desafioData.Id_organizador = org.Id;
            desafioData.Jugadores = "x_x_x";
            desafioData.Platos = "x_x_x";
            // Difficulty is a third of the level bracket clamped to 0..2: main level 20 gives
            // floor(1.33) = 1, level 50 gives 3, clamped to 2.
            desafioData.Dificultad = (int)Mathf.Clamp(Mathf.Floor(Engine.Get().youtuber.mainLevel / 15), 0, 2);
            desafioData.Puntuacion = 0;
            desafioData.Grabar_video = 0;
            desafioData.Fecha_creacion = Engine.Get().current_day;
            desafioData.Save();


            data.Creation_date = Engine.Get().current_day;
            data.Param1 = yote_lvl;
            // Links the story row to the saved challenge record so the else branch and LoadStory
            // can find it again.
            data.Param2 = desafioData.Id;
            data.Money = 0;
            // Reward is a percentage-of-level experience amount computed from the youtuber's
            // current level; CheckCompleteStory later uses its sign to pick good or bad texts.
            data.Experience = YoutuberController.getExperecienceLevelPercent(Game.instance.GetEngine().youtuber.GetLevel(), 15);
        }
        else
        {
            // Reload path keeps the organizer and level from the first creation instead of rolling
            // them again.
            desafioData = DAO.DAOExcel.Cocina_desafio_data.getByid(data.Param2);
            org = YoutuberDAO.GetYoutuber(desafioData.Id_organizador);
            yote_lvl = (int)data.Param1;
        }

        Sprite img = null;
        string title = string.Empty;
        string descripcion = string.Empty;
        string evnt_agenda = string.Empty;
        if (is_network == true)
        {
            img = NetworkDAO.GetNetworkSprite(network);
            title = LocaleManager.getLiteral("story_chef_invitado_title_network");
            descripcion = LocaleManager.getLiteral("story_chef_invitado_offer_talk_network", "company_name", network.Name);
            // The agenda literal is filled with the whole offer description under the
            // youtuber_name key.
            evnt_agenda = LocaleManager.getLiteral("story_chef_invitado_agenda", "youtuber_name", descripcion);
            // Recording the network id here is what later makes GetBrief and CheckCompleteStory
            // choose the network variants.
            data.Network = network.Id;
            EventNetworkStory eventNetwork = new EventNetworkStory(this, title, evnt_agenda, img);
            EventMessagingManager.TriggerEvent(eventNetwork);
        }
        else
        {
            img = AssetsLoader.Instance.GetImage("GUI/Histories", "imagen_encargo").sprite;
            title = LocaleManager.getLiteral("story_chef_invitado_title");
            descripcion = LocaleManager.getLiteral("story_chef_invitado_offer_talk", "company_name", org.Name);
            evnt_agenda = LocaleManager.getLiteral("story_chef_invitado_agenda", "youtuber_name", descripcion);
            // Accepting opens the mission brief; declining marks the story complete through
            // CancelStory.
            UIController.instance.ShowGenericPopupBi(title, evnt_agenda, img, delegate (bool ok)
            {
                if (ok)
                {
                    UIController.instance.ShowMissionBrief(this);
                }
                else
                {
                    CancelStory();
                }
            }, 0.0f);
        }
    }

    public override void AcceptStory()
    {
        base.AcceptStory();

        // Ranking of the organizer picks the restaurant event tier; for example rank 7 gives
        // Restaurante3, 18 gives Restaurante2 and 40 gives Restaurante1.
        int rank = YoutuberDAO.GetRanking(YoutuberDAO.GetYoutuber(desafioData.Id_organizador));

        EventDAO.EType evt_tpy = EventDAO.EType.Restaurante1;
        if (rank <= maxRankingMid)
        {
            evt_tpy = EventDAO.EType.Restaurante3;
        }
        else if (rank <= maxRankingSmall)
        {
            evt_tpy = EventDAO.EType.Restaurante2;
        }

        float evnt_day = Game.instance.GetEngine().current_day + 7;
        // When the organizer represents a company, the event is tied to that company; otherwise
        // company id 0 is passed.
        Company_data cmp = CompanyDAO.GetCompanyByRepresentant(desafioData.Id_organizador);
        if (cmp != null)
        {
            evt = Engine.Get().storyFactory.CreateReferenceEvent(evt_tpy, evnt_day, "X_X_X", desafioData.Id, true, company_id: cmp.Id);
        }
        else
        {
            evt = Engine.Get().storyFactory.CreateReferenceEvent(evt_tpy, evnt_day, "X_X_X", desafioData.Id, true, company_id: 0);
        }
        evt.Name = LocaleManager.getLiteral("story_chef_invitado_agenda", "youtuber_name", YoutuberDAO.GetYoutuber(desafioData.Id_organizador).Name);

        // Rounds up to the day boundary after the event: current day 12.25 gives event day 19.25,
        // plus 0.75, so Finish_date is 20.0.
        data.Finish_date = evnt_day + (1.0f - Game.instance.GetEngine().current_day % 1.0f);
        // Param3 must be saved with the event id so LoadStory can restore evt after a reload.
        data.Param3 = evt.Id;
        data.Save();
        Engine.Get().storyFactory.AcceptStory(this);

        Engine.Get().agendaDAO.InsertNewRow(evt.Day, Mathf.FloorToInt(Game.instance.GetEngine().current_day), GetAgendaTitle(), YoutubersEnums.AgendaDAORowType.evento, evt.Id.ToString());

        // Opens the challenge screen already filled with this story's record right after
        // accepting.
        UIDesafioCocina desafio_cocina_screen = (UIDesafioCocina)UIController.instance.GetScreen(UIController.EPopup.DesafioCocina);
        desafio_cocina_screen.setPredefinedDesafio(desafioData);
        UIController.instance.ShowScreen(UIController.EPopup.DesafioCocina, null);
    }

    public override void CancelStory()
    {
        data.Complete = 1;
        data.Save();
    }

    public override bool CheckCompleteStory(StoryEvent eventTrigger, object refObject, ref bool isSuccess)
    {
        // Completion is only evaluated on entering the house or on hourly updates, and only while
        // inside the house.
        if (eventTrigger != StoryEvent.EnterHouse && eventTrigger != StoryEvent.HourlyUpdate)
        {
            return false;
        }

        if (!Loader.IsInHouse())
        {
            return false;
        }

        // With no event or no row there is nothing to wait for, so it reports the story as
        // finished without touching isSuccess.
        if (evt == null)
        {
            return true;
        }

        if (data == null)
        {
            return true;
        }

        // Re-reads the event so its Assisted flag reflects attendance recorded elsewhere.
        evt = EventDAO.GetEvent(evt.Id);
        if (evt != null && evt.Assisted == 1)
        {
            Channel chan = ChannelDAO.getChannel();
            if (chan == null)
            {
                isSuccess = false;
                _finished = true;
                return _finished;
            }

            Sprite img = null;
            string title = string.Empty;
            string descripcion = string.Empty;

            if (data == null)
            {
                isSuccess = false;
                _finished = true;
                return _finished;
            }
            if (desafioData == null)
            {
                isSuccess = false;
                _finished = true;
                return _finished;
            }
            Youtuber org = YoutuberDAO.GetYoutuber(desafioData.Id_organizador);
            string localValue = Game.instance.GetEngine().youtuber.name;
            string orgName = org == null ? string.Empty : org.Name;
            Network network = NetworkDAO.GetNetwork(data.Network);
            if (network != null)
            {
                img = NetworkDAO.GetNetworkSprite(network);
                // A positive experience reward selects the good completion text, otherwise the bad
                // one.
                if (data.Experience > 0)
                {
                    title = LocaleManager.getLiteral("story_chef_invitado_title_network");
                    descripcion = LocaleManager.getLiteral("story_chef_invitado_complete_good_network", "player_name", localValue, "youtuber_name", orgName);
                }
                else
                {
                    title = LocaleManager.getLiteral("story_chef_invitado_title_network");
                    descripcion = LocaleManager.getLiteral("story_chef_invitado_complete_bad_network", "player_name", localValue, "youtuber_name", orgName);
                }

                Network_user nChannel = NetworkDAO.GetNetworkChannel(chan.Id);
                // Attending a network challenge counts toward the channel's monthly network events
                // and raises moral.
                nChannel.Month_events++;
                nChannel.Save();

                //Actualizar la moral por hacer un desafio de encargo unos puntos positivos.
                ChannelDAO.UpdateMoral(chan, MoralSystemDAO.Action.encargo);
            }
            else
            {
                img = AssetsLoader.Instance.GetImage("GUI/Histories", "imagen_encargo").sprite;
                if (data.Experience > 0)
                {
                    title = LocaleManager.getLiteral("story_chef_invitado_title");
                    descripcion = LocaleManager.getLiteral("story_chef_invitado_complete_good", "player_name", localValue, "youtuber_name", orgName);
                }
                else
                {
                    title = LocaleManager.getLiteral("story_chef_invitado_title");
                    descripcion = LocaleManager.getLiteral("story_chef_invitado_complete_bad", "player_name", localValue, "youtuber_name", orgName);
                }
            }


            // Experience is granted only when the player closes the result popup, not when the
            // story is marked complete.
            UIController.instance.ShowGenericPopupHomo(title, descripcion, img, delegate (bool ok)
            {
                Game.instance.GetEngine().youtuber.AddMainExp(data.Experience);
            }, 0.0f, false);



            data.Complete = 1;
            data.Save();
            isSuccess = true;
            _finished = true;
        }

        else if (Game.instance.GetEngine().current_day > data.Finish_date + 3.5f)
        {
            Channel chan = ChannelDAO.getChannel();
            if (chan == null)
            {
                isSuccess = false;
                _finished = true;
                return _finished;
            }

            data.Complete = 1;
            data.Save();

            isSuccess = false;
            _finished = true;

            //Disable orders
            PlayerStateManager player = Game.instance.player[0];
            if (player != null && player.actionQueue != null)
            {
                // Clears the player's queued orders only if a go-to-party order is among them.
                if (player.IsOrderEnqueued(EOrderActions.OA_GoParty) && player.actionQueue != null)
                {
                    player.CancelAllOrders();
                }
            }
        }
        // Mirrors the outcome into the base fields so callers that read _success see the same
        // result.
        _success = isSuccess;
        return _finished;
    }

    public override void LoadStory(DAO.Story story)
    {
        base.LoadStory(story);
        // Restores the challenge record from Param2 and, when an event was booked, the event from
        // Param3, matching what CreateStory and AcceptStory saved.
        desafioData = DesafioDAO.GetDesafioById(story.Param2);
        if (data == null)
        {
            data = story;
        }
        if (data.Param3 > 0)
        {
            evt = EventDAO.GetEvent(data.Param3);
        }
    }

    public override void SaveStory()
    {
    }

    public override void UpdateStory()
    {
    }

    public override string GetBrief()
    {
        string litteral = "story_chef_invitado_brief";
        // The network variant of the brief is picked when the row carries a network id that still
        // resolves.
        Network network = NetworkDAO.GetNetwork(data.Network);
        if (network != null)
        {
            litteral = "story_chef_invitado_brief_network";
        }
        string date_evnt = string.Empty;
        if (evt != null)
        {
            date_evnt = LocaleManager.formatDate(evt.Day, "default", false);
        }
        else
        {
            date_evnt = LocaleManager.getLiteral("event_in_the_past");
        }
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("player_name", Game.instance.GetEngine().youtuber.name);
        // date_event and youtuber_name are only added when the event and organizer resolve;
        // player_name is always present.
        if(evt != null)
        {
            parameters.Add("date_event", date_evnt);
        }
        if (desafioData != null)
        {
            Youtuber org = YoutuberDAO.GetYoutuber(desafioData.Id_organizador);
            if(org != null)
            {
                parameters.Add("youtuber_name", org.Name);
            }
        }
        return LocaleManager.getLiteral(litteral, parameters);
    }

    #region static

    /// <summary>
    /// Seconds-free day value of the next due story; -1 means it has not been computed yet and is
    /// shared by all instances of this class.
    /// </summary>
    private static float nextStoryTime = -1;

    public static void CheckCreateNewEvent(StoryEvent eventTrigger, float current_day)
    {
        Channel chan = ChannelDAO.getChannel();
        Network network = NetworkDAO.GetNetwork(chan);

        // Gates run in order: inside the house, talent or network events, narrative access, then
        // DailyUpdate only; the timer is consulted last so it is only computed and consumed when
        // all gates pass.
        if (!Loader.IsInHouse())
        {
            return;
        }

        if (!Engine.Get().talentController.talentTree.getProgress(TalentTree.TalentType.ChefInvitado))
        {
            if (network == null || (network != null && network.Cond_events_month == 0))
            {
                return;
            }
        }


        if (!Engine.Get().narrativa.CanAccessPresentations())
        {

            return;
        }
        if (eventTrigger != StoryEvent.DailyUpdate)
        {
            return;
        }

        if (NextEventDesafio())
        {
            Engine.Get().storyFactory.createStory(storyType, -1.0f);
        }
    }

    private static bool NextEventDesafio()
    {
        if (storyType == null)
        {
            storyType = StoryDAO.GetStoryData(StoryDAO.EStoryType.DesafioCocina);
        }

        // Schedules the next story from the last one's creation day, or day 0 if none: with one
        // extra event the gap is 31 days scaled by 0.8 to 1.2, so about 24.8 to 37.2 days; with
        // num_extra 3 it is about 8.3 to 12.4 days.
        if (nextStoryTime < 0)
        {
            //Recoger los eventos que tiene la network.
            int num_extra = 1;
            DAO.Channel chan = ChannelDAO.getChannel();
            Network network = NetworkDAO.GetNetwork(chan);
            if(network != null)
            {
                num_extra = (int)network.Cond_events_month + (int)Game_balance.story_eventos_num_extra_events_network_month.Value;
            }

            DAO.Story lastStory = StoryDAO.GetLastStory(storyType.Id);
            nextStoryTime = lastStory != null ? lastStory.Creation_date : 0;
            nextStoryTime += (31.0f / num_extra) * UnityEngine.Random.Range(0.8f, 1.2f);
        }
        if (nextStoryTime < Engine.Get().current_day)
        {
            // Resetting to -1 makes the next check schedule again from the story just created.
            nextStoryTime = -1;
            return true;
        }
        return false;
    }
    #endregion


    public override string GetAgendaTitle()
    {
        // Depends on desafioData and its organizer being loaded, as they are after CreateStory or
        // LoadStory.
        Youtuber org = YoutuberDAO.GetYoutuber(desafioData.Id_organizador);
        return LocaleManager.getLiteral("story_chef_invitado_agenda", "youtuber_name", org.Name);
    }
}
