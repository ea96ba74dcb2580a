/*
 * Shared setup and teardown for event places. cSetup builds the professional and non-professional
 * candidate pools, marks the future party as attended, splits the open positions into two quotas
 * and decides whether a company NPC joins. Subclasses then fill spawns through GetRandomYoutuber
 * and add each pick to people so it is not chosen twice. Update grants the dresscode score once
 * after a short unpaused delay, and cEnd shows a popup whose callback runs the base teardown.
 */
using DAO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Commond Place Event for CinemaEvent, DiscoEvent, FestivalEvent &amp; Other events
/// </summary>
public class PlaceEvent : Place
{
    /// <summary>
    /// Filled by subclasses as youtubers are spawned, and both GetRandomYoutuber overloads skip
    /// anyone already here.
    /// </summary>
    protected List<Youtuber> people;    // list with Youtubers that are part of the event
    /// <summary>
    /// Candidate pools rebuilt on every cSetup from the other youtubers, split by Is_professional
    /// equal to 1 or 0.
    /// </summary>
    protected List<Youtuber> peopleProfessional, peopleNoProfessional;
    protected Youtuber companyNPC;
    protected Event_data eventData;
    protected DAO.Event evento;
    protected int dresscode;    // Dresscode of the event
    protected int dresscode_color; // Dresscode extra info that can be the color or a label
    /// <summary>
    /// cSetup splits totalOpenPositions into the two quota totals and resets the current counters
    /// to zero; the counters then advance by reference inside GetRandomYoutuber.
    /// </summary>
    protected int totalOpenPositions, totalProfessionals, totalNoProfessionals, currentnumProfessionals, currentnumNoProfessionals;
    /// <summary>
    /// Ensures Update adds the dresscode score only once per cSetup.
    /// </summary>
    bool givenDresscodeExp = false;
    float initialDelay; // the initial delay to recalculate the main character's score in dresscode
    /// <summary>
    /// When a subclass sets this above zero, it overrides every other way of counting open
    /// positions.
    /// </summary>
    protected int numPositions;
    /// <summary>
    /// Static, so it is shared by all event places; cEnd resets it to false.
    /// </summary>
    public static bool AskedToGoToYatch = false;

    public override IEnumerator cEnd()
    {
        _hasended = true;
        UIController.instance.uiGame.uiTopEvents.CheckHasToShow();

        // The popup callback is the only path here to base.cEnd, which waits for recordings and
        // then loads the next scene. If UIController.instance or Game.instance is null, this
        // method does not leave the scene.
        if (UIController.instance != null && Game.instance != null)
        {
            UIController.instance.ShowGenericPopupHomoYoutuber(LocaleManager.getLiteral("_event_finished_homo_title"),
                LocaleManager.getLiteral("_event_finished_homo_message"), Engine.Get().youtuber, (bool ok) =>
            {
                StartCoroutine(base.cEnd());
            });
        }
        // If there was a show make sure to end it
        if (this is Concierto) (this as Concierto).EndConcert();
        AskedToGoToYatch = false;
        MiniGameController.CloseCurrentMinigame();

        yield return null;
    }

    public override IEnumerator cSetup()
    {
        companyNPC = null;
        peopleProfessional = new List<Youtuber>();
        peopleProfessional.AddRange(YoutuberDAO.GetOtherYoutubers().FindAll(y => y.Is_professional == 1));
        List<Youtuber> toRemove = new List<Youtuber>();
        // Photocall events keep only professionals whose ranking is between 20 and 50 inclusive,
        // so a rank of 19 or 51 is dropped.
        if (this is Photocall)
        {
            for (int i = 0; i < peopleProfessional.Count; ++i)
            {
                int youtubersRank = YoutuberDAO.GetRanking(peopleProfessional[i]);
                if (youtubersRank < 20 || youtubersRank > 50)
                {
                    toRemove.Add(peopleProfessional[i]);
                }
            }
        }
        if (toRemove.Count > 0)
        {
            peopleProfessional.RemoveAll(p => toRemove.Contains(p));
        }

        peopleNoProfessional = new List<Youtuber>();
        peopleNoProfessional.AddRange(YoutuberDAO.GetOtherYoutubers().FindAll(y => y.Is_professional == 0));

        people = new List<Youtuber>();
        
        // Friends from the previous scene are cleared before anything is spawned, because
        // subclasses read the last entry of this list after each spawn.
        Game.instance.friends.Clear();
        Game.instance.isPartyOutside = true;
        evento = Game.instance.GetEngine().youtuber.GetFutureParty();
        evento.Assisted = 1;
        evento.Save();

        Game.instance.GetEngine().events.PlayerAssistedToEvent((int)evento.Id);
        eventData = EventDAO.GetEventData((int)Game.instance.GetEngine().youtuber.GetFutureParty().Id_event);
        dresscode = (int)eventData.Dresscode;
        dresscode_color = (int)eventData.Dresscode_color;

        // Positions come from the first source available: numPositions, then idle plus dance floor
        // action points, then non-main spawns, otherwise 1.
        if (numPositions > 0)
        {
            totalOpenPositions = numPositions;
        }
        else if (Game.instance.actionPositions != null)
        {
            totalOpenPositions = Game.instance.actionPositions.trDiscoIdle.Length + Game.instance.actionPositions.trDanceFloor.Length;
        }
        else if (Game.instance.spawns != null)
        {
            totalOpenPositions = Game.instance.spawns.FindAll(s => !s.isMainPlayer).Count; // Player main is not counted
        }
        else
        {
            totalOpenPositions = 1; // in case we are in a simulation and there is no action position present
        }

        // The professional quota truncates. With Percent_professional 30 and 7 positions, 30 * 7 /
        // 100 = 2.1, which gives 2 professionals and 5 non-professionals.
        totalProfessionals = (int)(eventData.Percent_professional * totalOpenPositions / 100.0f);
        totalNoProfessionals = totalOpenPositions - totalProfessionals;
        currentnumProfessionals = currentnumNoProfessionals = 0;

        givenDresscodeExp = false;
        initialDelay = 1f;

        evento = Game.instance.GetEngine().youtuber.GetFutureParty();

        //Check if a company sends a N.P.C
        if (evento != null)
        {
            // Gaming fairs send a specific company NPC only on a Photocall with a gaming channel.
            // The company comes from the game when Is_game is positive and from the platform
            // otherwise, and both are looked up by Param1.
            if (eventData.Type == (long)EventDAO.EType.FairGaming)
            {
                if (Engine.GetChannelType() == ChannelDAO.ChannelType.Gaming && this is Photocall)
                {
                    int idCompany = 0;
                    if (evento.Is_game > 0)
                    {
                        Gaming_game newGame = GamingGameLibraryDAO.GetGameForID(evento.Param1);
                        if (newGame != null)
                        {
                            idCompany = (int)newGame.Id_company;
                        }
                    }
                    else
                    {
                        Gaming_platform newGame = GamingPlatformDAO.GetPlatformById(evento.Param1);
                        if (newGame != null)
                        {
                            idCompany = (int)newGame.Id_company;
                        }
                    }

                    if (idCompany > 0)
                    {
                        CompanyDAO.UnlockCompany(idCompany);
                        prepareCompanyNPC(idCompany);
                        CompanyDAO.SetCompanyAction(CompanyDAO.CompanyAction.AssistToEvent, idCompany);
                    }
                }
            }
            else if (this is Concierto)
            {
                // Concerts take the company straight from the event and create its NPC only when
                // Is_game is 0.
                int idCompany = (int)evento.Id_company;
                if (idCompany > 0)
                {
                    CompanyDAO.UnlockCompany(idCompany);
                    if (evento.Is_game == 0)
                    {
                        prepareCompanyNPC(idCompany);
                    }
                    CompanyDAO.SetCompanyAction(CompanyDAO.CompanyAction.AssistToEvent, idCompany);
                }
            }
            else if (this is DesafioCocina)
            {
                // Cooking challenges unlock and record the company but never spawn its NPC.
                int idCompany = (int)evento.Id_company;
                if (idCompany > 0)
                {
                    CompanyDAO.UnlockCompany(idCompany);
                    CompanyDAO.SetCompanyAction(CompanyDAO.CompanyAction.AssistToEvent, idCompany);
                }
            }
        }
         
        // If no specific company NPC was set, this falls back to the random chance in the
        // parameterless prepareCompanyNPC.
        if (companyNPC == null)
        {
            prepareCompanyNPC();
        }
        

        // We need to take into account that we are modifying some requirements of getting dehydrated that depend on the kind of event
        Game.instance.GetEngine().eventController.SetEvent(Game.instance.GetEngine().youtuber.GetFutureParty(), Game.instance.GetEngine().youtuber.data);
        // Per-hour need rates are scaled by 24, so an Energy_per_hour of 0.5 becomes a base speed
        // of 12.
        Game.instance.GetEngine().youtuber.base_energy_speed = eventData.Energy_per_hour * 24.0f;
        Game.instance.GetEngine().youtuber.base_social_speed = eventData.Social_per_hour * 24.0f; 
        Game.instance.GetEngine().youtuber.base_motivation_speed = eventData.Motivation_per_hour * 24.0f;
        Game.instance.GetEngine().youtuber.base_hunger_speed = eventData.Hunger_per_hour * 24.0f;

        // Check Mini historias: Assits to event Concert, initial stats
        Game.instance.GetEngine().miniHistorias.CheckKeyPoint(MiniHistorias.KeyPoint.InicioEvento, null, false);

        if (eventData.Type == (long)EventDAO.EType.Feria)
        {
            Logros.Unlock(Logros.LogroID.ACH_FERIA1);
        }
        else if (eventData.Type == (long)EventDAO.EType.FeriaCarretera)
        {
            Logros.Unlock(Logros.LogroID.ACH_FERIA2);
        }
        else if (eventData.Type == (long)EventDAO.EType.FeriaGastronomica)
        {
            Logros.Unlock(Logros.LogroID.ACH_FERIA3);
        }

        yield break;
    }

    protected void prepareCompanyNPC()
    {
        //Check if there is a company that sends a N.P.C
        DAO.Event evento = Engine.Get().youtuber.GetFutureParty();
        // One roll is checked against a threshold that depends on the event type. It must be under
        // 10 for type 1 on a Photocall or for Photocall events, and under 30 for the three fair
        // types. Future and retro game fairs always send an NPC when the event is not a game.
        int random = MathFuncs.RandomRange(0, 100);
        bool wilSendNpc = false;
        if (eventData.Type == 1 && random < 10 && this is Photocall)
        {
            wilSendNpc = true;
        }
        else if (eventData.Type == (long)EventDAO.EType.Photocall && random < 10)
        {
            wilSendNpc = true;
        }
        else if (eventData.Type == (long)EventDAO.EType.Feria || eventData.Type == (long)EventDAO.EType.FeriaCarretera
            || eventData.Type == (long)EventDAO.EType.FeriaGastronomica)
        {
            if (random < 30)
            {
                wilSendNpc = true;
            }
        }
        else if (eventData.Type == (long)EventDAO.EType.FairGameFuturePhotocall || eventData.Type == (long)EventDAO.EType.FairGameRetro)
        {
            if (evento.Is_game == 0) //if it is a game, no N.P.C
            {
                wilSendNpc = true; //always will send a npc
            }
        }

        // With no unlocked companies, nothing is chosen even if the roll succeeded.
        if (wilSendNpc == true && CompanyDAO.UnlockedCompanies.Count > 0)
        {
           
            int indexRandom = UnityEngine.Random.Range(0, CompanyDAO.UnlockedCompanies.Count);
            Company company = CompanyDAO.UnlockedCompanies[indexRandom];
            // An Id_npc of 0 means the company has no NPC yet, so one is created and the company
            // is read again from the same index to pick up the new id.
            if (company.Id_npc == 0)
            {
                CompanyDAO.createCompanyNPC((int)company.Id_company);
                company = CompanyDAO.UnlockedCompanies[indexRandom];
            }
            companyNPC = YoutuberDAO.GetYoutuber(company.Id_npc);
        }
    }

    protected void prepareCompanyNPC(int idCompany)
    {
        //Check if there is a company that sends a N.P.C
        if (evento.Is_game == 2) //CONSOLA
        {
            // Console events never get a specific company NPC, and any earlier one is cleared.
            companyNPC = null;
            return;
        }


        CompanyDAO.createCompanyNPC(idCompany);
        // If the company is not among the unlocked ones, companyNPC keeps its previous value.
        Company company = CompanyDAO.getUnlockedCompanyById(idCompany);
        if (company != null)
        {
            companyNPC = YoutuberDAO.GetYoutuber(company.Id_npc);
        }
    }

    protected Youtuber GetRandomYoutuber(ref int currentnumpro, ref int currentnumnopro, int totalpro, int totalnopro)
    {
        //Pick an unused youtuber from the professionals list
        Youtuber youtuberChosen = null;

        List<Youtuber> youtubers = null;

        // When both quotas are open, a coin flip picks the pool. Otherwise professionals are used
        // while their quota lasts, and non-professionals take every later call, even past their
        // own quota. The chosen counter advances even when no candidate is found. With totals 2
        // and 5 and counters at 2 and 1, the non-professional counter becomes 2.
        if (currentnumpro < totalpro && currentnumnopro < totalnopro)
        {
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                youtubers = peopleProfessional;
                ++currentnumpro;
            }
            else
            {
                youtubers = peopleNoProfessional;
                ++currentnumnopro;
            }
        }
        else if (currentnumpro < totalpro)
        {
            youtubers = peopleProfessional;
            ++currentnumpro;
        }
        else
        {
            youtubers = peopleNoProfessional;
            ++currentnumnopro;
        }

        // Youtubers already in people are excluded by matching Id. An empty result returns null,
        // which callers skip.
        Youtuber[] youtubersAvailable = youtubers.FindAll(y => people.Find(p => p.Id == y.Id) == null).ToArray();
        if (youtubersAvailable.Length > 0)
            youtuberChosen = youtubersAvailable[UnityEngine.Random.Range(0, youtubersAvailable.Length)];

        return youtuberChosen;
    }

    /// <summary>
    /// If the dresscode has changed since the youtuber showed up then we need to start decreasing the number of points. Normally this is never going to happen but 
    /// we are trying to contemplate all possibilities
    /// </summary>
    public virtual void Update()
    {
        if (Game.instance == null || Game.instance.loading || Game.instance.GetEngine().game_paused)
            return;

        // initialDelay starts at 1 second in cSetup and counts down only on frames that are
        // neither loading nor paused.
        initialDelay -= Time.deltaTime;
        if (!givenDresscodeExp && initialDelay < 0f)
        {
            givenDresscodeExp = true; // We are taking the risc that the user will not change the dresscode within the first ten seconds of the event
            Game.instance.GetEngine().eventController.AddDresscodeScore();
        }
    }

    protected IEnumerator cWaitForSeconds(float _time)
    {
        float t = _time;
        // Paused frames do not reduce the timer. Because the loop runs while t is at least zero, a
        // time of 0 still waits one frame.
        while (t >= 0f)
        {
            if (Game.instance.GetEngine().game_paused)
            {
                yield return null;
            }
            else
            {
                t -= Time.deltaTime;
            }
            yield return null;
        }
    }

    protected Youtuber GetRandomYoutuber()
    {
        Youtuber youtuberChosen = null;

        List<Youtuber> youtubers;
        // Unlike the quota version, this draws from every other youtuber except those with
        // Is_professional 2. It excludes people already listed by list membership rather than by
        // Id.
        youtubers = new List<Youtuber>(YoutuberDAO.GetOtherYoutubers().FindAll(y => y.Is_professional != 2).ToArray()); //remove Companies
        Youtuber[] youtubersAvailable = youtubers.FindAll(y => !people.Contains(y)).ToArray();

        if (youtubersAvailable.Length > 0)
            youtuberChosen = youtubersAvailable[UnityEngine.Random.Range(0, youtubersAvailable.Length)];

        return youtuberChosen;
    }
}
