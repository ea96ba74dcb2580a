/*
 * Runs a cooking-channel commission. A recipe, a utensil and a video type are chosen, or read from
 * the story template's Param1-Param3. They are stored in the story's Param1-Param3 with a deadline
 * and rewards, and the job is offered either through the channel's network or by a friend who
 * walks up and talks. CreateStory or LoadStory must run before the brief, popup or completion
 * checks, because only those two fill the receta and utensilio fields the others read. AcceptStory
 * restarts the dates from today and, for an unowned recipe, schedules its delivery.
 * CheckCompleteStory, fed with story events, finishes the job through Complete when a matching
 * video arrives, or fails it once an hourly check finds the deadline passed; the static
 * CheckCreateNewEvent schedules and spawns new stories of this type.
 */
using UnityEngine;
using System.Collections.Generic;
using DAO;
using System;

public class StoryMakeVideoCocina : Story
{

    /// <summary>
    /// Recipe rating divided by ten, worked out by GetExternalRatio; Complete copies it onto the
    /// finished video's like-ratio external factor.
    /// </summary>
    float externalRatio = 0;
    /// <summary>
    /// Game day on which the next commission of this type may be created, shared by all instances.
    /// A value of 0 or less means nothing is scheduled, so the next qualifying event draws a new
    /// day.
    /// </summary>
    static float nextStory = 0;

    /// <summary>
    /// Requested recipe. Its Id is kept in data.Param1, and the field is refilled from it on reload
    /// and in LoadStory.
    /// </summary>
    DAO.Cocina_receta receta;

    /// <summary>
    /// Requested utensil, kept in data.Param3. A value of 0 there means any utensil is accepted
    /// when a video is checked.
    /// </summary>
    DAO.Cocina_utensilio_data utensilio;
    /// <summary>
    /// Chooses the "_no_send" text variants, used when the player already holds the recipe (so
    /// nothing has to be delivered).
    /// </summary>
    bool isAlreadyOwnedReceta;

    public StoryMakeVideoCocina()
    {
    }

    /// <summary>
    /// Creates and saves the backing Story row only when none exists yet, linking it to the current
    /// savegame and, if there is one, to the default channel. A story that was loaded keeps its
    /// row.
    /// </summary>
    public override void GenerateFirstTime(DAO.Story_data story_type, float duration)
    {
        if (data == null)
        {
            data = new DAO.Story();

            data.Type = story_type.Id;
            data.Id_savegame = Engine.GetSavegame();

            DAO.Channel ch = ChannelDAO.getChannel();
            if (ch != null)
                data.Id_channel = ch.Id;

            data.Save();
        }
    }

    /// <summary>
    /// Fills in the commission and then offers it. The first call generates recipe, utensil, video
    /// type, rewards and deadline and writes them into data; later calls (data.Param1 &gt; 0) only
    /// read them back. When encargos are unlocked or cheatMode is set, the offer goes out as a
    /// network event or through a friend who is spawned in to talk.
    /// </summary>
    public override void CreateStory(DAO.Story_data story_type, float duration, YoutuberController forcedYoutuber = null, bool cheatMode = false)
    {
        GenerateFirstTime(story_type, duration);

        bool isNetwork = false;

        DAO.Channel channel = ChannelDAO.getChannel(ChannelDAO.ChannelType.Cocina);
        DAO.Network network = NetworkDAO.GetNetwork(channel);

        // Network jobs happen only when no youtuber is forced and the cooking channel's network
        // asks for at least one commission a month. They get five extra days below and a view
        // target instead of a publish target.
        if (forcedYoutuber == null && network != null && network.Cond_encargos_month >= 1)
            isNetwork = true;

        VideoMaker.VideoType v;
        // Param1 holds the recipe id once generated, so 0 or less marks a story whose details are
        // not yet chosen.
        if (data.Param1 <= 0)
        {
            //Generamos datos de la historia
            if (story_type.Param1 > 0)
            {
                receta = CocinaLibraryDAO.GetRecetaForID(story_type.Param1);
                if (CocinaRecetaOwnedDAO.isRecetaOwned((int)receta.Id) == StoreDAO.PuchaseState.Purchased)
                    isAlreadyOwnedReceta = true;
            }

            // No fixed recipe. If the shelf has no free slot and the player owns recipes, an owned
            // one is reused so nothing new has to be shelved; otherwise a random new recipe is
            // made and will need delivery.
            if (receta == null)
            {
                List<Cocina_receta> ownedRecetaList = CocinaLibraryDAO.GetOwnedRecetas();
                //comprobar si no hay hueco en la estanteria para una receta nueva.
                if (CocinaRecetaOwnedDAO.FreeRecetasSpace() < 1 && ownedRecetaList != null && ownedRecetaList.Count > 0)
                {
                    // Negated comparison sorts newest launch date first, so the pick below comes
                    // from the most recent recipes.
                    ownedRecetaList.Sort(delegate (Cocina_receta o1, Cocina_receta o2)
                    {
                        return -(o1.Launch_date.CompareTo(o2.Launch_date));
                    });

                    //Pillamos una receta de las más recientes mostradas en la estanteria
                    int nSelectSize = Mathf.Min(ownedRecetaList.Count, 10);
                    receta = ownedRecetaList[UnityEngine.Random.Range(0, nSelectSize)];
                    isAlreadyOwnedReceta = true;
                }
                else
                {
                    receta = CocinaLibraryDAO.CreateRandomReceta();
                    isAlreadyOwnedReceta = false;
                }
            }

            //utensilio
            if (story_type.Param3 == 0)
            {
                // In houses below 2 only utensils the player physically owns can be drawn.
                if (Engine.Get().current_house < 2) // En la casa 1 (y futura casa 0), no usamos talentos
                {
                    Cocina_utensilio_datas phisicOwnedUtensilios = UtensilioDAO.GetPhysicalOwnedUtensilios();

                    List<Cocina_utensilio_data> filteredUtensilOwn = phisicOwnedUtensilios.FindAll(
                        ow => ow.Id_family != 10
                    );
                    utensilio = filteredUtensilOwn[UnityEngine.Random.Range(0, filteredUtensilOwn.Count)];
                }
                else // En casas siguientes sí
                {
                    Cocina_utensilio_datas phisicOwnedUtensilios = UtensilioDAO.GetPhysicalOwnedUtensilios();

                    List<Cocina_utensilio_data> filteredUtensilOwn = phisicOwnedUtensilios.FindAll(
                        ow => ow.Id_family != 10
                    );

                    // From house 2 on, active utensils the player doesn't own join the owned ones
                    // in one pool. That pool, filteredUtensilNotOwn, then holds both, and the pick
                    // is made from all of them.
                    Cocina_utensilio_datas activeNotOwnedUtensilios = UtensilioDAO.GetActiveNotOwnedUtensilios();

                    List<Cocina_utensilio_data> filteredUtensilNotOwn = activeNotOwnedUtensilios.FindAll(
                        ow => ow.Id_family != 10
                    );

                    for (int i = 0; i < filteredUtensilOwn.Count; i++)
                        filteredUtensilNotOwn.Add(filteredUtensilOwn[i]);

                    utensilio = filteredUtensilNotOwn[UnityEngine.Random.Range(0, filteredUtensilNotOwn.Count)];
                }
            }
            else
                utensilio = UtensilioDAO.GetById(story_type.Param3);


            //tipo de video
            if (story_type.Param2 == 0)
            {
                List<VideoMaker.VideoType> possiblesTypes = new List<VideoMaker.VideoType>();
                possiblesTypes.Add(VideoMaker.VideoType.ConsejoCulinario);
                // For example, on day 100 a recipe launched on day 90 qualifies (90 > 85), but one
                // launched on day 80 does not.
                if ((Engine.Get().talentController.talentTree.getProgress(TalentTree.TalentType.Receta)) && (this.receta.Launch_date > Engine.Get().current_day - 15.0f))
                    possiblesTypes.Add(VideoMaker.VideoType.Receta);
                if (Engine.Get().talentController.talentTree.getProgress(TalentTree.TalentType.Kyaraben))
                    possiblesTypes.Add(VideoMaker.VideoType.Kyaraben);
                if (Engine.Get().talentController.talentTree.getProgress(TalentTree.TalentType.SpeedCook))
                    possiblesTypes.Add(VideoMaker.VideoType.SpeedCook);
                if (Engine.Get().talentController.talentTree.getProgress(TalentTree.TalentType.Menu))
                    possiblesTypes.Add(VideoMaker.VideoType.MenuDegustacion);

                //seleccionamos un tipo de video de entre los disponibles
                v = possiblesTypes[UnityEngine.Random.Range(0, possiblesTypes.Count)];
            }
            else
                v = (VideoMaker.VideoType)story_type.Param2;


            data.Creation_date = Engine.Get().current_day;
            // These three Params are what IsValidVideo and CheckVideoCocina compare a finished
            // video against, and what reload restores.
            data.Param1 = receta.Id;
            data.Param2 = (int)v;
            data.Param3 = utensilio.Id;

            data.Experience = GetReward();
            // Money reward: the level times the recipe rating, truncated to a whole number, then
            // tripled. Level 4 and rating 7.5 give 3 * 30 = 90.
            data.Money = 3 * (long)(Engine.Get().youtuber.GetLevel() * receta.Valoracion);

            data.Complete = 0;	// Not completed
        }
        else
        {
            // Already generated: rebuild recipe, type and utensil from the stored ids.
            receta = CocinaLibraryDAO.GetRecetaForID(data.Param1);
            v = (VideoMaker.VideoType)data.Param2;
            utensilio = UtensilioDAO.GetById(data.Param3);
        }

        externalRatio = GetExternalRatio();

        if (duration < 0)
            duration = story_type.Duration;
        // Adding 1 minus the fractional day moves the deadline to the start of a whole day. Day
        // 10.25 with duration 3 gives 10.25 + 3 + 0.75 = 14.0; a whole day 10.0 gives 14.0 as
        // well, because the full 1 is added.
        data.Finish_date = Engine.Get().current_day + duration + (1f - (Engine.Get().current_day % 1));
        if (v == VideoMaker.VideoType.SpeedCook)
            data.Finish_date += 5f;
        if (isNetwork)
            data.Finish_date += 5f;

        // Without access to encargos (and without cheatMode) the story data is prepared but no
        // offer is shown.
        if (Engine.Get().narrativa.CanAccessEncargos() || cheatMode)
        {
            string textTitle = string.Empty;
            string textcontent = string.Empty;

            DAO.Company_data goodCompany = CompanyDAO.GetCompanyById(utensilio.Id_companyia);

            if (utensilio != null && isNetwork)
            {
                data.Network = network.Id;
                // The view target is computed only once, so a reload keeps it. It is the
                // whole-number average of the channel's last 5 videos, floored at 1000; for
                // example, 1200, 800 and 3000 views give 5000 / 3 = 1666.
                if (data.Min_views == 0)
                {
                    List<Video> lastVideos = ChannelDAO.GetLastVideos(channel.Id, 5, false);
                    data.Min_views = 1000;

                    if (lastVideos.Count > 0)
                    {
                        long totalViews = 0;
                        for (int i = 0; i < lastVideos.Count; i++)
                            totalViews += lastVideos[i].Views;

                        data.Min_views = (long)(Mathf.Max(1000, (float)(totalViews / lastVideos.Count)));
                    }
                }

                // Fills the placeholders of the localized offer text. Both "utensilio" and
                // "platform_name" get the utensil name, and both company keys get the network
                // name.
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("name", Engine.Get().youtuber.name);
                dic.Add("player_name", Engine.Get().youtuber.name);
                dic.Add("recipe_name", receta.Name);
                dic.Add("utensilio", UtensilioDAO.GetUtensilioName(utensilio.Id));
			    dic.Add ("platform_name", UtensilioDAO.GetUtensilioName (utensilio.Id));
				dic.Add ("videotype", LocaleManager.getLiteral(VideoMaker.GetVideoTypeName((VideoMaker.VideoType)data.Param2)));
                dic.Add("company_name", network.Name);
                dic.Add("companyName", network.Name);

                textTitle = LocaleManager.getLiteral("story_cocina1_title_network");
                string networkName = network.Name;
                if (isAlreadyOwnedReceta)
                {
                    textcontent = LocaleManager.getLiteral("_company_offer_talk_video_cocina_network_no_send", dic);
                }
                else
                {
                    textcontent = LocaleManager.getLiteral("_company_offer_talk_video_cocina_network", dic);
                }

                Sprite sp = NetworkDAO.GetNetworkSprite(network);
                // Network offers are raised as an event carrying this story, rather than through a
                // walking friend.
                EventNetworkStory ev = new EventNetworkStory(this, textTitle, textcontent, sp);
                EventMessagingManager.TriggerEvent(ev);

                // Taking on a network commission changes the channel's moral score by 1 for the
                // encargo action.
                ChannelDAO.UpdateMoral(channel, MoralSystemDAO.Action.encargo, 1);
            }
            else
            {
                DAO.Youtuber forcedYoutuberData = null;
                // With no forced youtuber, a random known friend who places orders makes the
                // request. If there is none, the story is deleted and nothing is offered.
                if (forcedYoutuber == null)
                {
                    DAO.Friend_data friend = FriendData.GetRandomKnownOrders();
                    if (friend == null)
                    {
                        Debug.Log("No se han encontrado amigos para encargo de juegos");
                        CancelStory();
                        return;
                    }
                    forcedYoutuberData = YoutuberDAO.GetYoutuber(friend.Youtuber);
                    data.Id_youtuber = friend.Youtuber;
                }
                else
                {
                    forcedYoutuberData = forcedYoutuber.data;
                    data.Id_youtuber = forcedYoutuber.GetID();
                }

                // The requester is spawned with an AI_Talk component. Only when that spawned
                // youtuber matches data.Id_youtuber does the end of the talk open the popup: yes
                // opens the mission brief, no deletes the story, and the talk is stopped either
                // way.
                Game.instance.StartCoroutine(Game.instance.SpawnPlayer(forcedYoutuberData, typeof(AI_Talk), -1, -1, psm2 =>
                {
                    AI_Talk aiTalk = psm2.GetComponent<AI_Talk>();

                    if (psm2.youtuberID == data.Id_youtuber && (aiTalk != null))
                    {
                        aiTalk.isNarrativa = false;
                        aiTalk.callback += () =>
                        {
                            ShowFriendPopup((bool ok) =>
                            {
                                if (ok)
                                {
                                    UIController.instance.ShowMissionBrief(this);
                                }
                                else
                                {
                                    CancelStory();
                                }

                                if (aiTalk != null)
                                    aiTalk.CancelTalk();
                            });
                        };
                    }

                }));
            }
        }
    }

    /// <summary>
    /// Builds the friend's request popup. One of four text variants is picked with Random.Range(1,
    /// 5), which yields 1 to 4, and the _no_send form is used when the recipe is already owned. The
    /// popup opens only after the youtuber's photo is loaded, and OntalkEnded gets the player's
    /// answer.
    /// </summary>
    public override void ShowFriendPopup(UIGenericPopup.delegate_Result OntalkEnded)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("name", Engine.Get().youtuber.name);
        dic.Add("player_name", Engine.Get().youtuber.name);
        dic.Add("recipe_name", receta.Name);
        dic.Add("utensilio", UtensilioDAO.GetUtensilioName(utensilio.Id));
		dic.Add ("platform_name", UtensilioDAO.GetUtensilioName (utensilio.Id));
		dic.Add ("video_type", LocaleManager.getLiteral(VideoMaker.GetVideoTypeName((VideoMaker.VideoType)data.Param2)));

        string textTitle = LocaleManager.getLiteral("narrativa_encargo_1_title");
        string textcontent = string.Empty;
        int r = UnityEngine.Random.Range(1, 5);
        if (isAlreadyOwnedReceta)
        {
            textcontent = LocaleManager.getLiteral("narrativa_encargo_1_" + r + "_cocina_no_send", dic);
        }
        else
        {
            textcontent = LocaleManager.getLiteral("narrativa_encargo_1_" + r + "_cocina", dic);
        }

        YoutuberController youtuberController = YoutuberDAO.GetYoutuberController((int)data.Id_youtuber);
        Game.instance.youtubeGen.GetPhoto(youtuberController, (Sprite sp, UnityEngine.Object data2) =>
        {
            UIController.instance.ShowGenericPopupBi(textTitle, textcontent, sp, OntalkEnded, 0);
        });
    }

    /// <summary>
    /// Keeps the span between creation and deadline but starts it on the day of acceptance. Created
    /// on day 10 with a deadline of 14, a job accepted on day 12 ends on day 16.
    /// </summary>
    private void RecalculateStoryDates_OnAccept()
    {
        if (data != null)
        {
            float duration = data.Finish_date - data.Creation_date;
            data.Creation_date = Engine.Get().current_day;
            data.Finish_date = data.Creation_date + duration;
        }
    }

    public override void AcceptStory()
    {
        base.AcceptStory();
        if (data == null)
        {
            return;
        }

        // Dates are moved and saved before the delivery steps, so the stored deadline counts from
        // acceptance.
        RecalculateStoryDates_OnAccept();
        data.Save();

        DAO.Cocina_receta receta = CocinaLibraryDAO.GetRecetaForID(data.Param1);
        if (receta == null)
        {
            return;
        }

        // Only a recipe in the NotOwned state is delivered. A recipe already Delivering or
        // Purchased skips to the factory's accept step.
        bool isNotOwned = CocinaRecetaOwnedDAO.isRecetaOwned((int)data.Param1) == StoreDAO.PuchaseState.NotOwned;
        if (isNotOwned)
        {
            // The delivery and its agenda row use the same arrival day, today plus the delivery
            // system's delivery time, tagged with "receta_" and the recipe id.
            DeliveryDataDAO.AddRecetaDelivery(receta, Engine.Get().current_day + Engine.Get().deliverySystem.GetDeliveryTime());
            Engine.Get().agendaDAO.InsertNewRow(Engine.Get().current_day + Engine.Get().deliverySystem.GetDeliveryTime(),
                                Mathf.FloorToInt(Engine.Get().current_day),
                                "agenda_delivery",
                                YoutubersEnums.AgendaDAORowType.delivery,
                                "receta_" + receta.Id);

            // Send popup notification
            Sprite addImage = null;
            // The first sprite of the story icon sheet is used for the popup; if the sheet is
            // empty, the popup shows no image.
            Sprite[] packs = Resources.LoadAll<Sprite>("MiniHistorias/icons_historias");
            if (packs != null && packs.Length > 0)
                addImage = packs[0];

            if (Engine.Get().narrativa.CanAccessEncargos())
            {
                // A network id above 0 marks a network job, which uses a different announcement
                // text from a friend job.
                if (data.Network > 0)
                {
                    UIController.instance.ShowGenericPopupHomo(LocaleManager.getLiteral("history_receta_coming_title"), LocaleManager.getLiteral("history_receta_coming_des"), addImage, null);
                }
                else
                {
                    UIController.instance.ShowGenericPopupHomo(LocaleManager.getLiteral("history_receta_coming_friend_title"), LocaleManager.getLiteral("history_receta_coming_friend_des"), addImage, null);
                }
            }

            // Marking the recipe Delivering stops a later accept from ordering it again, and the
            // shelves are rebuilt so they show the new state.
            CocinaRecetaOwnedDAO.AddPurchasedReceta((int)receta.Id, StoreDAO.PuchaseState.Delivering);

            Engine.Get().save();

            if (Engine.Get().gamesShelf)
            {
                Engine.Get().gamesShelf.InitShelves();
            }
        }

        Engine.Get().storyFactory.AcceptStory(this);
    }

    /// <summary>
    /// Cancelling deletes the saved story row.
    /// </summary>
    public override void CancelStory()
    {
        data.Delete();
    }

    public override void UpdateStory()
    {
    }

    /// <summary>
    /// Accepts a video only if it is a cooking video with a recipe, and the recipe id and video
    /// type match Param1 and Param2. The utensil passes if Param3 is 0 or equals either utensil
    /// slot. Failing that, Param3 is searched in the family of utensilio1, and in utensilio2's
    /// family only when slot 1 is empty.
    /// </summary>
    public override bool IsValidVideo(VideoMaker vm)
    {
        if (vm == null)
            return false;

        if (vm.data == null)
            return false;

        if (vm is VideoMakerCocina)
        {
            VideoMakerCocina vmc = (VideoMakerCocina)vm;
            if (vmc.receta == null) return false;

            if (data == null) return false;

            bool isUtilOk = false;
            if (data.Param3 == 0 || (vmc.utensilio1 != null && vmc.utensilio1.Id == data.Param3) || (vmc.utensilio2 != null && vmc.utensilio2.Id == data.Param3))
                isUtilOk = true;
            else if (vmc.utensilio1 != null)
            {
                List<Cocina_utensilio_data> utilsList = UtensilioDAO.GetUtensiliosByFamily((UtensilioDAO.UtensilioFamilyType)vmc.utensilio1.Id_family);
                isUtilOk |= utilsList.Exists(u => u.Id == data.Param3);
            }
            else if (vmc.utensilio2 != null)
            {
                List<Cocina_utensilio_data> utilsList = UtensilioDAO.GetUtensiliosByFamily((UtensilioDAO.UtensilioFamilyType)vmc.utensilio2.Id_family);
                isUtilOk |= utilsList.Exists(u => u.Id == data.Param3);
            }

            if (vmc.receta.Id == data.Param1 && (int)vmc.videoType == data.Param2 && isUtilOk)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Applies the same match as IsValidVideo, with a log line for each early rejection, and then
    /// decides completion. A network job needs the video's views to reach Min_views; a friend job
    /// needs the video Published or in the Comments state. On success Complete runs and true is
    /// returned.
    /// </summary>
    private bool CheckVideoCocina(VideoMakerCocina vm)
    {
        if (vm == null)
        {
            Debug.Log("CheckVideoCocina vm is null");
            return false;
        }

        if (vm.data == null)
        {
            Debug.Log("CheckVideoCocina vm.data is null");
            return false;
        }

        if (vm.receta == null)
        {
            // A RepasandoTecnica video has no recipe, so it is rejected without a log line.
            if (vm.videoType != VideoMaker.VideoType.RepasandoTecnica)
                Debug.Log("CheckVideoCocina vm.receta is null");
            return false;
        }

        if (data == null)
        {
            Debug.Log("CheckVideoCocina data is null");
            return false;
        }
        
           bool isUtilOk = false;
        if (data.Param3 == 0 || (vm.utensilio1 != null && vm.utensilio1.Id == data.Param3) || (vm.utensilio2 != null && vm.utensilio2.Id == data.Param3))
            isUtilOk = true;
        else if (vm.utensilio1 != null)
        {
            List<Cocina_utensilio_data> utilsList = UtensilioDAO.GetUtensiliosByFamily((UtensilioDAO.UtensilioFamilyType)vm.utensilio1.Id_family);
            isUtilOk |= utilsList.Exists(u => u.Id == data.Param3);
        }
        else if (vm.utensilio2 != null)
        {
            List<Cocina_utensilio_data> utilsList = UtensilioDAO.GetUtensiliosByFamily((UtensilioDAO.UtensilioFamilyType)vm.utensilio2.Id_family);
            isUtilOk |= utilsList.Exists(u => u.Id == data.Param3);
        }

        if (vm.receta.Id == data.Param1 && (int)vm.videoType == data.Param2 && isUtilOk)
        {
            Network network = NetworkDAO.GetNetwork(data.Network);
            if (network != null)
            {
                if (vm.data.Views >= data.Min_views)
                {
                    _finished = true;
                }
            }
            else if (vm.status == VideoMaker.EState.Published || vm.status == VideoMaker.EState.Comments)
            {
                _finished = true;
            }

            if (_finished)
                Complete(vm.data);

            return _finished;
        }

        return false;
    }

    /// <summary>
    /// Polled with story events. Outside the house it always reports not finished, and with no
    /// story data it reports finished. A cooking video is handed to CheckVideoCocina; an
    /// HourlyUpdate past the deadline fails the job.
    /// </summary>
    public override bool CheckCompleteStory(StoryEvent eventTrigger, object refObject, ref bool isSuccess)
    {
        //Si estamos en la casa en algún misión 
        //que estamos en Homocultura y la misión ha caducado, se cancela
        if (!Loader.IsInHouse())
            return false;

        if (data == null)
            return true;

        if (refObject != null && refObject is VideoMakerCocina)
        {
            return CheckVideoCocina((VideoMakerCocina)refObject);
        }

        if (eventTrigger == StoryEvent.HourlyUpdate)
        {
            // A deadline of day 14.0 fails on the first hourly update after day 14 starts. The
            // popups are shown only when encargos are accessible, but the failure is recorded
            // either way.
            if (data.Finish_date < Game.instance.GetEngine().current_day)
            {
                if (Engine.Get().narrativa.CanAccessEncargos())
                {

                    string textTitle = string.Empty;
                    string textContent = string.Empty;
                    Sprite bigIcon = null;
                    DAO.Network network = NetworkDAO.GetNetwork(data.Network);
                    if (network != null)
                    {
                        bigIcon = NetworkDAO.GetNetworkSprite(network);

                        textTitle = LocaleManager.getLiteral("story_cocina1_title_network");
                        textContent = LocaleManager.getLiteral("story_cocina1_incomplete_network");
                        UIController.instance.ShowGenericPopupHomo(textTitle, textContent, bigIcon, (ok) => { });
                    }
                    else
                    {
                        Dictionary<string, string> dic = new Dictionary<string, string>();
                        dic.Add("name", Engine.Get().youtuber.name);
                        dic.Add("player_name", Engine.Get().youtuber.name);
                        dic.Add("recipe_name", receta.Name);
                        dic.Add("utensilio", UtensilioDAO.GetUtensilioName(utensilio.Id));
                        dic.Add("platform_name", UtensilioDAO.GetUtensilioName(utensilio.Id));
                        dic.Add("video_type", LocaleManager.getLiteral(VideoMaker.GetVideoTypeName((VideoMaker.VideoType)data.Param2)));

                        // Random.Range(1, 4) yields 1 to 3, choosing one of three complaint texts.
                        int opt = UnityEngine.Random.Range(1, 4);
                        textTitle = LocaleManager.getLiteral("narrativa_encargo_1_title_cocina");
                        textContent = LocaleManager.getLiteral("narrativa_encargo_bad_" + opt, dic);

                        Friend_data friend = FriendData.GetByYoutuber((int)data.Id_youtuber);
                        if (friend != null)
                        {
                            // A failed friend order adds 60 to that friend's failed-order count.
                            friend.Orders_failed += 60;// Castiguito
                            friend.Save();
                        }

                        YoutuberController youtuberController = YoutuberDAO.GetYoutuberController((int)data.Id_youtuber);
                        UIController.instance.ShowGenericPopupHomoYoutuber(textTitle, textContent, youtuberController, (ok) => { });
                    }
                }

                _finished = true;
                // Reports failure to the caller through the ref flag and tells the narrativa the
                // commission with this youtuber ended badly.
                isSuccess = false;
                Engine.Get().narrativa.OnFinEncargoEvent(false, data.Id_youtuber);
            }
        }

        return _finished;
    }

    /// <summary>
    /// Finishes a matched video. Data is marked complete, and the external like ratio is applied to
    /// the video, only when the deadline is still ahead; money, a possible card and experience are
    /// paid when the player closes the popup. The story is marked successful and the narrativa told
    /// of a good outcome even when the deadline has passed.
    /// </summary>
    public void Complete(Video video)
    {
        Sprite bigIcon = AssetsLoader.Instance.GetImage("GUI/Histories", "imagen_encargo").sprite;
        DAO.Channel channel = ChannelDAO.getChannel(ChannelDAO.ChannelType.Cocina);

        DAO.Network network = NetworkDAO.GetNetwork(data.Network);
        if (network != null)
        {
            bigIcon = NetworkDAO.GetNetworkSprite(network);
        }
        else
        {
            bigIcon = AssetsLoader.Instance.GetImage("GUI/Histories", "imagen_encargo").sprite;
        }

        if (data.Finish_date > Engine.Get().current_day)
        {
            data.Complete = 1;
            data.Save();

            video.Like_ratio_external_factor = externalRatio;
            video.Save();

            if (Engine.Get().narrativa.CanAccessEncargos())
            {
                string textTitle = string.Empty;
                string textContent = string.Empty;

                if (network != null)
                {

                    // The popup and rewards of a network job depend on the channel's network
                    // record being found; that record's monthly commission count goes up by one.
                    DAO.Network_user net = NetworkDAO.GetNetworkChannel(channel.Id);
                    if (net != null)
                    {
                        net.Month_encargos += 1;
                        net.Save();

                        textTitle = LocaleManager.getLiteral("story_cocina1_title_network");
                        textContent = LocaleManager.getLiteral("story_cocina1_complete_network");
                        UIController.instance.ShowGenericPopupHomo(textTitle, textContent, bigIcon, (ok) =>
                        {
                            Game.instance.GetEngine().AddMoney((float)data.Money);

                            // The card reward is checked against the player's main level with a
                            // value of 40 under the "CardOrder" tag.
                            CardsDAO.rewardNewCardIfAvailable(Engine.GetSavegame(), Engine.Get().youtuber.mainLevel, 40, "CardOrder");

                            Game.instance.GetEngine().youtuber.AddMainExp(data.Experience);
                        }
                        , -1, false);
                    }
                }
                else
                {

                    int r = UnityEngine.Random.Range(1, 4);
                    textTitle = LocaleManager.getLiteral("narrativa_encargo_1_title_cocina");
                    // Random.Range(1, 4) picks one of three thank-you texts, filled with only the
                    // player's name.
                    textContent = LocaleManager.getLiteral("narrativa_encargo_good_" + r, "name", Engine.Get().youtuber.name);

                    YoutuberController youtuberController = YoutuberDAO.GetYoutuberController((int)data.Id_youtuber);
                    UIController.instance.ShowGenericPopupHomoYoutuber(textTitle, textContent, youtuberController, (ok) =>
                    {
                        Game.instance.GetEngine().AddMoney((float)data.Money);

                        CardsDAO.rewardNewCardIfAvailable(Engine.GetSavegame(), Engine.Get().youtuber.mainLevel, 40, "CardOrder");

                        Game.instance.GetEngine().youtuber.AddMainExp(data.Experience);
                    }, -1, false);

                }
            }
        }

        _success = true;
        Engine.Get().narrativa.OnFinEncargoEvent(true, data.Id_youtuber);
    }

    public override void SaveStory()
    {
    }

    /// <summary>
    /// Rebuilds state from a saved row, restoring recipe and utensil from Param1 and Param3 so
    /// later checks and texts can use them without going through CreateStory.
    /// </summary>
    public override void LoadStory(DAO.Story s)
    {
        base.LoadStory(s);
        data = s;

        receta = CocinaLibraryDAO.GetRecetaForID(data.Param1);
        utensilio = UtensilioDAO.GetById(data.Param3);

        externalRatio = GetExternalRatio();
    }

    /// <summary>
    /// For example, a recipe rated 7.5 gives 0.75.
    /// </summary>
    float GetExternalRatio()
    {
        float rat = receta.Valoracion / 10.0f;
        return rat;
    }

    /// <summary>
    /// Brief text with the formatted deadline, video type, recipe, utensil and player name; a story
    /// linked to a network uses the network wording, any other the friend wording.
    /// </summary>
    public override string GetBrief()
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("fechafin", LocaleManager.formatDate(data.Finish_date, "default", false));
        dic.Add("video_type", LocaleManager.getLiteral(VideoMaker.GetVideoTypeName((VideoMaker.VideoType)data.Param2)));
        dic.Add("recipe_name", receta.Name);
        dic.Add("utensilio", UtensilioDAO.GetUtensilioName(utensilio.Id));
        dic.Add("platform_name", UtensilioDAO.GetUtensilioName(utensilio.Id));
        dic.Add("name", Engine.Get().youtuber.name);
        dic.Add("player_name", Engine.Get().youtuber.name);

        DAO.Network network = NetworkDAO.GetNetwork(data.Network);
        if (network != null)
            return LocaleManager.getLiteral("story_cocina1_brief_network", dic);

        return LocaleManager.getLiteral("story_cocina1_brief_friend", dic);
    }

    public override string GetAgendaTitle()
    {
        // Agenda entry title built from the recipe name.
        return LocaleManager.getLiteral("story_cocina_agenda", "recipe_name", receta.Name);
    }

    /// <summary>
    /// Called on story events to pace new commissions of this type. Only VideoEnd, VideoPublish and
    /// DailyUpdate in the house count; the first such event with nothing scheduled only picks a
    /// day, and a later one past that day may create a story.
    /// </summary>
    public static void CheckCreateNewEvent(StoryEvent eventTrigger, float current_day)
    {
        // Only in house
        if (!Loader.IsInHouse())
            return;

        if (eventTrigger != StoryEvent.VideoEnd && eventTrigger != StoryEvent.VideoPublish && eventTrigger != StoryEvent.DailyUpdate)
            return;

        if (nextStory <= 0)
        {
            // Unity's Lerp clamps its factor, so the random span grows with level up to level 30.
            // At level 15 it is half of (max - min) days, and from level 30 on it is the whole
            // span.
            float rndTime = Mathf.Lerp(0, DAO.DAOExcel.Game_balance.story_encargo_max_day_appear.Value - DAO.DAOExcel.Game_balance.story_encargo_min_day_appear.Value, Engine.Get().youtuber.GetLevel() / 30.0f);

            DAO.Channel channel = ChannelDAO.getChannel(ChannelDAO.ChannelType.Cocina);
            DAO.Network n = null;
            if (channel != null)
            {
                n = NetworkDAO.GetNetwork(channel);
            }

            if (n != null && n.Cond_encargos_month >= 1)
            {
                // Monthly network requests shorten the wait. With two a month: 31 / 4 = 7.75 days,
                // scaled by 0.8 to 1.2, so 6.2 to 9.3 days.
                nextStory = current_day + ((31.0f / (n.Cond_encargos_month + 2)) * UnityEngine.Random.Range(0.8f, 1.2f));
            }
            else
            {
                // Other channels wait at least the minimum days, plus a random part of the
                // level-based span.
                nextStory = current_day + DAO.DAOExcel.Game_balance.story_encargo_min_day_appear.Value + UnityEngine.Random.Range(0.0f, rndTime);
            }
        }
        else if (Loader.IsInHouse() && Game.instance.player[0] != null && Game.instance.player[0].gameObject.activeInHierarchy && current_day > nextStory)
        {
            // A new story is made only while the active stories number fewer than the allowed
            // maximum; it is picked at random from all MakeVideoCocina templates.
            if (DAO.DAOExcel.Game_balance.story_max_accepted_encargos.Value - Engine.Get().storyFactory.activeStories.Count > 0)
            {
                List<Story_data> storyList = Engine.Get().storyFactory.GetAllStoriesOfType(new StoryDAO.EStoryType[] { StoryDAO.EStoryType.MakeVideoCocina });
                if (storyList != null && storyList.Count > 0)
                {
                    DAO.Story_data story_data = storyList[UnityEngine.Random.Range(0, storyList.Count)];
                    Engine.Get().storyFactory.createStory(story_data);
                }
            }

            // Cleared whether or not a story was created, so the next qualifying event schedules a
            // fresh day.
            nextStory = -1;
        }
    }
}
