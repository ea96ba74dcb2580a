/*
 * Runs the music-channel storyline as a chain of numbered steps (EPaso) spread over six houses.
 * Game hooks such as OnNewDayEvent, OnVideoEndEvent or OnAddMoneyEvent call CheckEmpezarPaso for
 * the steps they can affect. CheckEmpezarPaso tests each step's prerequisites against the shared
 * Narrativa parent and, when they are met, calls InitPaso. InitPaso applies the step's effects,
 * shows its popups and marks the step started and completed through the parent. A started but
 * uncompleted step can pass the check again, so InitPaso guards one-time effects with
 * IsPasoStarted. The CanAccess methods and IsVisualObjectiveActive read the same step record to
 * gate features and on-screen objectives.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DAO;
using Event = DAO.Event;

/// <summary>
/// Music-channel implementation of NarrativaDefinition. It keeps almost no state of its own: step
/// progress, dates, money, subscribers and events are all read from or written to parent.
/// </summary>
public class NarrativaMusic : NarrativaDefinition
{
    /// <summary>
    /// Step identifiers. The values are explicit and do not follow the listing order
    /// (Casa1_FinTutorial is 41, Casa2_BlackberryPublicaciones is 38), and the int value is what
    /// every parent step call receives. Renumbering a member changes which step record is read and
    /// written, while reordering the listing has no effect.
    /// </summary>
    public enum EPaso : int
    {
        None = 0,

        Casa1_Inicio = 1,
        Casa1_Trabajar = 2,
        Casa1_Encargo = 3,
        Casa1_EncargoFin = 4,
        Casa1_Concierto = 5,
        Casa1_Examen = 6,
        Casa1_GuitarraComprada = 7,
        Casa1_ConciertoFin = 8,
        Casa1_Cambiar = 9,
        Casa1_FinTutorial = 41,
        Casa1_ConsigueSubs = 42,

        Casa2_Inicio = 10,
        Casa2_CrearConcierto = 11,

        Casa2_EventoblackBerry = 12,
        Casa2_EventoblackBerryFin = 13,
        Casa2_EventoblackBerryBuy = 14,
        Casa2_BlackberryPublicaciones = 38,

        Casa2_Cambiar = 15,
        Casa2_MasEspacio = 16,

        Casa3_ContrataColaborador = 17,
        Casa3_ColaboradorContratado = 18,
        Casa3_NuevoPC = 20,
        Casa3_NuevoPCComprado = 21,
        Casa3_Cambiar = 22,

        Casa4_Inicio = 23,
        Casa4_Presentacion = 24,
        Casa4_PresentacionFin = 25,
        Casa4_IPhoneBuy = 26,
        Casa4_AlgunaNetwork = 39,
        Casa4_IPhoneSelfies = 40,
        Casa4_Cambiar = 27,

        Casa5_Inicio = 28,
        Casa5_Presentacion = 29,
        Casa5_PresentacionFin = 30,
        Casa5_NumeroUno = 31,
        Casa5_Festival = 32,
        Casa5_FestivalFin = 33,
        Casa5_Cambiar = 34,

        Casa6_Inicio = 35,
        Casa6_GrupoCompleto = 36,
        Casa6_ConciertoEspacial = 37
    }

    /// <summary>
    /// Story created by the Casa1_Encargo step and accepted from its popup callback. Only this
    /// object holds it, so it is null after the object is rebuilt, and InitPaso fetches it back
    /// with GetCurrentStory in that case.
    /// </summary>
    private Story primerEncargoRef;

    /// <summary>
    /// Binds to the engine's shared Narrativa. Every step query, state change, popup and event
    /// creation in this class goes through parent.
    /// </summary>
    public NarrativaMusic()
    {
        parent = Engine.Get().narrativa;
    }

    public override void Reset()
    {

    }

    /// <summary>
    /// These typed overloads only cast the enum or objective to int and forward to the int
    /// versions, so callers inside the class can pass EPaso values directly.
    /// </summary>
    bool IsPasoStarted(EPaso paso)
    {
        return IsPasoStarted((int)paso);
    }

    bool IsPasoCompleted(EPaso paso)
    {
        return IsPasoCompleted((int)paso);
    }

    void CheckEmpezarPaso(EPaso paso, bool extraSuccess = true, long extraNum = 0)
    {
        CheckEmpezarPaso((int)paso, extraSuccess, extraNum);
    }

    bool IsVisualObjectiveActive(Narrativa.EObjetivo o)
    {
        return IsVisualObjectiveActive((int)o);
    }

    /// <summary>
    /// Gatekeeper for every step. It returns early in several cases: while loading, outside a
    /// house, or once the step is completed. Otherwise it dispatches on the step and calls InitPaso
    /// only when that step's prerequisites hold. extraSuccess and extraNum are passed through
    /// unchanged, except where a branch replaces them with an event result, a concert score test or
    /// 0 on timeout. Nothing is queued, so a hook that fires while the checks fail is simply lost
    /// until another hook checks the same step again.
    /// </summary>
    public override void CheckEmpezarPaso(int pasoNum, bool extraSuccess = true, long extraNum = 0)
    {
        // A hook that fires during loading or outside a house scene has no effect here.
        // OnLoadSceneEvent re-checks the main steps once the scene is ready.
        if (Game.instance.loading)
            return;

        if (!Loader.IsInHouse())
            return;

        // Only completion blocks re-entry. A step that InitPaso has started but whose popup
        // callback has not yet completed it can reach InitPaso again.
        if (IsPasoCompleted(pasoNum))
            return;

        EPaso paso = (EPaso)pasoNum;
        // Read only by the Casa5_Presentacion branch, as a day count compared with GetCurrentDay.
        float startTimeLastPaso = parent.GetTimeLastPaso();

        // Casa1_Inicio, Casa1_Trabajar and Casa1_FinTutorial have no prerequisite here. Calling
        // the check is enough, so the calling hook decides when they happen.
        if (paso == EPaso.Casa1_Inicio)
        {
            InitPaso(pasoNum, extraSuccess, extraNum);
        }
        //----------
        else if (paso == EPaso.Casa1_Trabajar)
        {
            InitPaso(pasoNum, extraSuccess, extraNum);
        }
        //----------
        else if (paso == EPaso.Casa1_FinTutorial)
        {
            InitPaso(pasoNum, extraSuccess, extraNum);
        }
        else if (paso == EPaso.Casa1_ConsigueSubs)
        {
            // Needs Casa1_Inicio done and a subscriber count above the balance-sheet threshold.
            // This is re-checked from OnChannelStatsUpdateEvent and OnVideoEndEvent as subscribers
            // grow.
            if (IsPasoCompleted(EPaso.Casa1_Inicio) &&
                parent.HaveMoreSubscribersThan(DAOExcel.Game_balance_narrativa.RequisitoSubscriptores_PrimerEncargo.Value))
            {
                InitPaso(pasoNum, extraSuccess, extraNum);
            }
        }
        else if (paso == EPaso.Casa1_Encargo)
        {
            // Waits a configured number of days after Casa1_ConsigueSubs. For example, if it
            // completed on day 10 with a wait of 3, then 10 + 3 < current day first holds on day
            // 14, because the comparison is strict.
            if (IsPasoCompleted(EPaso.Casa1_ConsigueSubs) &&
                (parent.GetDateOfPaso((int)EPaso.Casa1_ConsigueSubs) + DAOExcel.Game_balance_narrativa.Casa1_DiasEsperaEncargo.Value) < (parent.GetCurrentDay()))
            {
                InitPaso(pasoNum, extraSuccess, extraNum);
            }
        }
        else if (paso == EPaso.Casa1_EncargoFin)
        {
            // Reached through OnFinEncargoEvent, which passes the story result as extraSuccess.
            if (IsPasoCompleted(EPaso.Casa1_Encargo))
            {
                InitPaso(pasoNum, extraSuccess, extraNum);
            }
        }
        else if (paso == EPaso.Casa1_Concierto)
        {
            // Requires the story result step, so the concert invitation cannot appear before the
            // story ends.
            if (IsPasoCompleted(EPaso.Casa1_EncargoFin))
            {
                InitPaso(pasoNum, extraSuccess, extraNum);
            }
        }
        else if (paso == EPaso.Casa1_GuitarraComprada)
        {
            // Guitar purchase and exam have no prerequisite here. Their hooks
            // (OnNewInstrumentPurchasedEvent for the acoustic guitar, OnExamDoneEvent) fire them
            // directly.
            InitPaso(pasoNum, extraSuccess, extraNum);
        }
        else if (paso == EPaso.Casa1_Examen)
        {
            InitPaso(pasoNum, extraSuccess, extraNum);
        }
        else if (paso == EPaso.Casa1_ConciertoFin)
        {
            // Only in Casa1 after the concert step. The concert is looked up by its configured
            // event id among past events.
            if (IsPasoCompleted(EPaso.Casa1_Concierto) && parent.ImInHouse(Loader.Escenario.Casa1))
            {
                Events eventsConciertoData = parent.GetPastEvents(DAOExcel.Game_balance_narrativa.Casa1_ConciertoId.Value);

                // The first returned event counts as passed only if its day is strictly before
                // today, so a concert dated today waits. With no event at all, the step times out
                // once more than 60 days separate today from the Casa1_Concierto step date. For
                // example, a step dated day 20 times out on day 81 (61 > 60) but not on day 80.
                if (eventsConciertoData.Count>0 && eventsConciertoData[0].Day < parent.GetCurrentDay())
                {
                    //El evento ya ha pasado. Se chequea su ultimo resultado
                    InitPaso(pasoNum, extraSuccess, extraNum);
                }
                else if (eventsConciertoData.Count==0 && (parent.GetCurrentDay() - parent.GetDateOfPaso((int)EPaso.Casa1_Concierto) > 60))
                {
                    //El evento no ha pasado y han pasado 60 dias desde que se invito al evento. Se da por cancelado
                    //Fuerza False en el pago, porque no ha pagado el concierto
                    InitPaso(pasoNum, extraSuccess, 0);
                }
            }
        }
        else if (paso == EPaso.Casa1_Cambiar)
        {
            // Needs the concert step finished and enough money to move from house index 0.
            // OnAddMoneyEvent re-checks it whenever money changes.
            if (IsPasoCompleted(EPaso.Casa1_ConciertoFin) && parent.HaveMoneyToMoveFrom(0))
            {
                InitPaso(pasoNum, extraSuccess, extraNum);
            }
        }
        //CASA 2
        //--------------------------
        else if (paso == EPaso.Casa2_Inicio)
        {
            // Only starts while the player is in Casa2. OnLoadSceneEvent runs this check on each
            // scene load.
            if (parent.ImInHouse(Loader.Escenario.Casa2))
            {
                InitPaso(pasoNum, extraSuccess, extraNum);
            }
        }
        else if (paso == EPaso.Casa2_EventoblackBerry)
        {
            // Triggered from OnTutorialCasa2InicioEnded and the stats hooks once Casa2_Inicio is
            // completed.
            if (IsPasoCompleted(EPaso.Casa2_Inicio))
            {
                InitPaso(pasoNum, extraSuccess, extraNum);
            }
        }
        else if (paso == EPaso.Casa2_EventoblackBerryFin)
        {
            // Same pattern as the Casa1 concert end, but the event is the phone presentation found
            // by mobile type.
            if (IsPasoCompleted(EPaso.Casa2_EventoblackBerry) && parent.ImInHouse(Loader.Escenario.Casa2))
            {
                Event event_data = parent.GetPresentationEvent(TechnologyDAO.EMobiles.Blackberry);

                // A past event passes its Assisted value as extraNum, and a timeout passes 0.
                // InitPaso stores that number as the discount flag read by CanDiscountBlackBerry.
                if (event_data != null && event_data.Day < parent.GetCurrentDay()) //El evento ya pasó
                {
                    InitPaso(pasoNum, extraSuccess, event_data.Assisted);

                }
                else if (event_data == null && (parent.GetCurrentDay() - parent.GetDateOfPaso((int)EPaso.Casa2_EventoblackBerry) > 60))
                {
                    //Han pasado 60 dias desde que se invito al evento. Se da por cancelado
                    InitPaso(pasoNum, extraSuccess, 0); //No es asistido
                }
            }
        }
        else if (paso == EPaso.Casa2_EventoblackBerryBuy)
        {
            // Runs at most once, because InitPaso calls EmpezarPaso before showing anything.
            // Configuring the same phone again does not repeat the popups.
            if (!IsPasoStarted(EPaso.Casa2_EventoblackBerryBuy))
            {
                InitPaso(pasoNum, extraSuccess, extraNum);
            }
        }
        else if (paso == EPaso.Casa2_BlackberryPublicaciones)
        {
            // Needs the phone step done and at least the configured number of social posts (>=, so
            // exactly the minimum passes). OnSocialMediaMyMessage re-checks it.
            if (IsPasoCompleted(EPaso.Casa2_EventoblackBerryBuy) &&
                parent.SocialMediaPublishCount() >= DAOExcel.Game_balance_narrativa.Casa2_MinblackberryPublications.Value)
            {
                InitPaso(pasoNum, extraSuccess, extraNum);
            }
        }
        else if (paso == EPaso.Casa2_MasEspacio)
        {
            // Final Casa2 objective: posts done and subscribers above the threshold used to go to
            // Casa3. The same threshold feeds RequisiteSubs_EndCasa2 and the popup text.
            if (IsPasoCompleted(EPaso.Casa2_BlackberryPublicaciones) && parent.HaveMoreSubscribersThan(DAOExcel.Game_balance_narrativa.RequisitoSubscriptores_IrCasa3.Value))
            {
                InitPaso(pasoNum, extraSuccess, extraNum);
            }
        }
        else if (paso == EPaso.Casa2_CrearConcierto)
        {
            // Independent of the phone chain. It only needs Casa2_Inicio and the concert
            // subscriber threshold, and CanAccessPresentations opens once it has started.
            if (IsPasoCompleted(EPaso.Casa2_Inicio) && parent.HaveMoreSubscribersThan(DAOExcel.Game_balance_narrativa.RequisitoSubscriptores_MiConcierto.Value))
            {
                InitPaso(pasoNum, extraSuccess, extraNum);
            }
        }
        else if (paso == EPaso.Casa2_Cambiar)
        {
            // Reached from OnChangeHouseEvent(1). It opens the leave-with-friend choice only after
            // Casa2_MasEspacio.
            if (IsPasoCompleted(EPaso.Casa2_MasEspacio))
            {
                InitPaso(pasoNum, extraSuccess, extraNum);
            }
        }
        //----------
        //CASA 3
        //----------
        else if (paso == EPaso.Casa3_ContrataColaborador)
        {
            // First Casa3 step. It only needs the player to be in Casa3 and is checked on scene
            // load.
            if (parent.ImInHouse(Loader.Escenario.Casa3))
            {
                InitPaso(pasoNum, extraSuccess, extraNum);
            }
        }
        else if (paso == EPaso.Casa3_ColaboradorContratado)
        {
            // More than one collaborator means at least two. OnMoreThanOneCollaboratorEvent
            // re-checks it.
            if (IsPasoCompleted(EPaso.Casa3_ContrataColaborador) && parent.GetNumberCollaborators() > 1)
            {
                InitPaso(pasoNum, extraSuccess, extraNum);
            }
        }
        else if (paso == EPaso.Casa3_NuevoPC)
        {
            // Uses OR, so two or more collaborators start this step even if
            // Casa3_ColaboradorContratado never completed. CheckVideoProgress calls it with the
            // video count as extraNum.
            if (IsPasoCompleted(EPaso.Casa3_ColaboradorContratado) || parent.GetNumberCollaborators() > 1)
            {
                InitPaso(pasoNum, extraSuccess, extraNum);
            }
        }
        else if (paso == EPaso.Casa3_NuevoPCComprado)
        {
            // Needs a second active computer in Casa3. OnNewPCPurchasedEvent and scene load
            // re-check it.
            if (IsPasoCompleted(EPaso.Casa3_NuevoPC) && parent.ImInHouse(Loader.Escenario.Casa3) && parent.GetNumberComputersActive() > 1)
            {
                InitPaso(pasoNum, extraSuccess, extraNum);
            }
        }
        else if (paso == EPaso.Casa3_Cambiar)
        {
            // Called from CheckVideoProgress once enough videos are published after the new PC.
            if (IsPasoCompleted(EPaso.Casa3_NuevoPCComprado))
            {
                InitPaso(pasoNum, extraSuccess, extraNum);
            }
        }
        //-----------
        //CASA 4
        else if (paso == EPaso.Casa4_Inicio)
        {
            // Casa4 opens only if Casa3_Cambiar was completed, even when the player is already in
            // Casa4.
            if (parent.ImInHouse(Loader.Escenario.Casa4))
            {
                if (IsPasoCompleted(EPaso.Casa3_Cambiar))
                {
                    InitPaso(pasoNum, extraSuccess, extraNum);
                }
            }
        }
        else if (paso == EPaso.Casa4_AlgunaNetwork)
        {
            // OnJoinedNetworkEvent drives this. Completion then immediately re-checks
            // Casa4_Presentacion from InitPaso.
            if (IsPasoCompleted(EPaso.Casa4_Inicio))
            {
                InitPaso(pasoNum, extraSuccess, extraNum);
            }
        }
        else if (paso == EPaso.Casa4_Presentacion)
        {
            // Needs membership in some network at check time. OnNewDayEvent also re-checks it
            // while in Casa4.
            if (IsPasoCompleted(EPaso.Casa4_AlgunaNetwork) && parent.ImInAnyNetwork())
            {
                InitPaso(pasoNum, extraSuccess, extraNum);
            }
        }
        else if (paso == EPaso.Casa4_PresentacionFin)
        {
            // Same end-of-presentation logic as Casa2, using the Casa4 phone type and the
            // Casa4_Presentacion date for the 60-day timeout.
            if (IsPasoCompleted(EPaso.Casa4_Presentacion) && parent.ImInHouse(Loader.Escenario.Casa4))
            {
                Event event_data = parent.GetPresentationEvent(TechnologyDAO.EMobiles.Iphone);

                if (event_data != null && event_data.Day < parent.GetCurrentDay()) //El evento ya pasó
                {
                    InitPaso(pasoNum, extraSuccess, extraNum);
                }
                else if (event_data == null && (parent.GetCurrentDay() - parent.GetDateOfPaso((int)EPaso.Casa4_Presentacion) > 60))
                {
                    //Han pasado 60 dias desde que se invito al evento. Se da por cancelado
                    InitPaso(pasoNum, extraSuccess, 0); //No es asistido
                }
            }
        }
        else if (paso == EPaso.Casa4_IPhoneBuy)
        {
            if (IsPasoCompleted(EPaso.Casa4_PresentacionFin))
            {
                InitPaso(pasoNum, extraSuccess, extraNum);
            }
        }
        else if (paso == EPaso.Casa4_IPhoneSelfies)
        {
            // Needs the Casa4 phone step done and at least the configured selfie count.
            // OnSelfieMade re-checks it.
            if (IsPasoCompleted(EPaso.Casa4_IPhoneBuy) && parent.NumSelfiesMade() >= DAOExcel.Game_balance_narrativa.Casa4_MinSelfiesMade.Value)
            {
                InitPaso(pasoNum, extraSuccess, extraNum);
            }
        }
        else if (paso == EPaso.Casa4_Cambiar)
        {
            // Casa4 exit: only Casa4_Inicio is required as a step, plus the subscriber threshold
            // and being in the best network. The phone and selfie steps are not required.
            if (IsPasoCompleted(EPaso.Casa4_Inicio) && parent.HaveMoreSubscribersThan(DAOExcel.Game_balance_narrativa.RequisitoSubscriptores_IrCasa5.Value)
                                                    && parent.ImIntheBestNetwork())
            {
                InitPaso(pasoNum, extraSuccess, extraNum);
            }
        }
        //----------
        //CASA 5
        else if (paso == EPaso.Casa5_Inicio)
        {
            // Casa5 opens only if Casa4_Cambiar was completed.
            if (parent.ImInHouse(Loader.Escenario.Casa5))
            {
                if (IsPasoCompleted(EPaso.Casa4_Cambiar))
                {
                    InitPaso(pasoNum, extraSuccess, extraNum);
                }
            }
        }
        else if (paso == EPaso.Casa5_Presentacion)
        {
            // Waits until more than 5 days after the last step time reported by parent. For
            // example, a last step at day 30 allows this from day 36, since 35 is not > 35.
            if (startTimeLastPaso + 5 < parent.GetCurrentDay())
            {
                if (IsPasoCompleted(EPaso.Casa5_Inicio))
                {
                    InitPaso(pasoNum, extraSuccess, extraNum);
                }
            }
        }
        else if (paso == EPaso.Casa5_PresentacionFin)
        {
            // Same end-of-presentation logic, using the Casa5 phone type and the
            // Casa5_Presentacion date for the timeout.
            if (IsPasoCompleted(EPaso.Casa5_Presentacion) && parent.ImInHouse(Loader.Escenario.Casa5))
            {
                Event event_data = parent.GetPresentationEvent(TechnologyDAO.EMobiles.Samsung);

                if (event_data != null && event_data.Day < parent.GetCurrentDay()) //El evento ya pasó
                {
                    InitPaso(pasoNum, extraSuccess, extraNum);
                }
                else if (event_data == null && (parent.GetCurrentDay() - parent.GetDateOfPaso((int)EPaso.Casa5_Presentacion) > 60))
                {
                    //Han pasado 60 dias desde que se invito al evento. Se da por cancelado
                    InitPaso(pasoNum, extraSuccess, 0); //No es asistido
                }
            }
        }
        else if (paso == EPaso.Casa5_NumeroUno)
        {
            if (parent.ImInHouse(Loader.Escenario.Casa5))
            {
                if (IsPasoCompleted(EPaso.Casa5_Inicio))
                {
                    // A ranking of 1 or lower counts as first place. Stats and video hooks
                    // re-check it.
                    bool imTop1 = parent.GetRanking() <= 1;

                    if (imTop1)
                    {
                        InitPaso(pasoNum, extraSuccess, extraNum);
                    }
                }
            }
        }
        else if (paso == EPaso.Casa5_Festival)
        {
            // Also called directly by InitPaso of Casa5_NumeroUno right after it completes.
            if (IsPasoCompleted(EPaso.Casa5_NumeroUno))
            {
                InitPaso(pasoNum, extraSuccess, extraNum);
            }
        }
        else if (paso == EPaso.Casa5_FestivalFin)
        {
            // Same lookup as the Casa1 concert, but with the Casa5 concert id and a score check.
            if (IsPasoCompleted(EPaso.Casa5_Festival) && parent.ImInHouse(Loader.Escenario.Casa5))
            {
                Events eventsConciertoData = parent.GetPastEvents(DAOExcel.Game_balance_narrativa.Casa5_ConciertoId.Value);

                if (eventsConciertoData.Count > 0 && eventsConciertoData[0].Day < parent.GetCurrentDay())
                {
                    //El evento ya ha pasado. Se chequea su ultimo resultado
                    Concert_data concertdata = parent.GetConcertData(eventsConciertoData[0]);

                    if (concertdata != null)
                    {
                        // Score_to_beat above 0 marks a result not yet judged. It is set to 0 and
                        // saved right after InitPaso, so the same concert is never judged twice. A
                        // retry concert created by InitPaso on failure is looked up again on the
                        // next check.
                        if (concertdata.Score_to_beat > 0)
                        {
                            // Success needs a score strictly above the configured score to beat.
                            // For example, with a target of 1000, a score of 1000 fails and 1001
                            // passes.
                            InitPaso(pasoNum, (concertdata.Score > DAOExcel.Game_balance_narrativa.Casa5_ConciertoScoreToBeat.Value), extraNum);
                            concertdata.Score_to_beat = 0;
                            concertdata.Save();
                        }
                    }
                }
            }
        }
        else if (paso == EPaso.Casa5_Cambiar)
        {
            // Needs the festival won and enough money to move from house index 4. OnAddMoneyEvent
            // re-checks it.
            if (IsPasoCompleted(EPaso.Casa5_FestivalFin) && parent.HaveMoneyToMoveFrom(4))
            {
                InitPaso(pasoNum, extraSuccess, extraNum);
            }
        }
        //----------
        //CASA 6
        else if (paso == EPaso.Casa6_Inicio)
        {
            // First Casa6 step, gated only by being in Casa6.
            if (parent.ImInHouse(Loader.Escenario.Casa6))
            {
                InitPaso(pasoNum, extraSuccess, extraNum);
            }
        }
        else if (paso == EPaso.Casa6_GrupoCompleto)
        {
            // Needs five or more collaborators in Casa6. It is skipped once the final concert is
            // completed, so the group step cannot start after the ending.
            if (!IsPasoCompleted(EPaso.Casa6_ConciertoEspacial) && parent.ImInHouse(Loader.Escenario.Casa6) 
                && parent.GetNumberCollaborators() >= 5)
            {
                InitPaso(pasoNum, extraSuccess, extraNum);
            }
        }
        else if (paso == EPaso.Casa6_ConciertoEspacial)
        {
            if (IsPasoCompleted(EPaso.Casa6_GrupoCompleto) && parent.ImInHouse(Loader.Escenario.Casa6))
            {
                // Reuses the Casa5 concert id for the lookup and judges the result against the
                // Casa6 score target.
                Events eventsConciertoData = parent.GetPastEvents(DAOExcel.Game_balance_narrativa.Casa5_ConciertoId.Value);

                if (eventsConciertoData.Count > 0 && eventsConciertoData[0].Day < parent.GetCurrentDay())
                {
                    //El evento ya ha pasado. Se chequea su ultimo resultado
                    Concert_data concertdata = parent.GetConcertData(eventsConciertoData[0]);

                    if (concertdata != null)
                    {
                        if (concertdata.Score_to_beat > 0)
                        {
                            // Min_players goes out as extraNum. InitPaso needs it to be at least 5
                            // together with a winning score, and it also uses it to pick the
                            // failure text. Resetting Score_to_beat afterwards stops the same
                            // result from being judged again.
                            InitPaso(pasoNum, (concertdata.Score > DAOExcel.Game_balance_narrativa.Casa6_ConciertoScoreToBeat.Value), concertdata.Min_players);
                            concertdata.Score_to_beat = 0;
                            concertdata.Save();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Applies a step: completes or starts it through parent, updates objectives, creates stories
    /// or events and chains popups. Steps that wait for a popup call EmpezarPaso first and
    /// CompletarPaso inside the callback, so the step stays open until the player dismisses it.
    /// Effects that must happen once sit behind IsPasoStarted, because CheckEmpezarPaso can call
    /// back in while the step is started.
    /// </summary>
    public override void InitPaso(int pasoNum, bool extraSuccess = true, long extraNum = 0)
    {
        EPaso paso = (EPaso)pasoNum;

        if (paso == EPaso.Casa1_Inicio)
        {
            parent.CompletarPaso(pasoNum);
        }
        else if (paso == EPaso.Casa1_Trabajar)
        {
            parent.CompletarPaso(pasoNum);
        }
        else if (paso == EPaso.Casa1_FinTutorial)
        {
            parent.CompletarPaso(pasoNum);
            // Passing true to UpdateObjetivos for the objective that is starting or ending.
            // IsVisualObjectiveActive then decides from the step state whether it shows.
            parent.UpdateObjetivos(Narrativa.EObjetivo.narrativa_preencargo_1, true);
        }
        else if (paso == EPaso.Casa1_ConsigueSubs)
        {
            parent.CompletarPaso(pasoNum);
            // Completes first, then shows the CPM screen. Completing first lets Casa1_Encargo's
            // check see the step done on the next stats or day hook.
            parent.ShowCPMScreen();
            parent.UpdateObjetivos(Narrativa.EObjetivo.narrativa_preencargo_1, true);
        }
        else if (paso == EPaso.Casa1_Encargo)
        {
            // Creates the story only on the first call. EmpezarPaso right after marks it, so a
            // repeat call reuses the story instead of creating a second one.
            if (IsPasoStarted(pasoNum) == false)
            {
                //Crea el encargo
                primerEncargoRef = parent.Createstory(DAOExcel.Game_balance_narrativa.Casa1_EngargoId_Music.Value, DAOExcel.Game_balance_narrativa.Casa1_EngargoDias.Value);
                parent.EmpezarPaso(pasoNum);
            }

            // Covers the case where the step was started before this object existed: the field is
            // empty, so the running story is fetched with the same id and day values.
            if (primerEncargoRef == null)
            {
                primerEncargoRef = parent.GetCurrentStory(DAOExcel.Game_balance_narrativa.Casa1_EngargoId_Music.Value, DAOExcel.Game_balance_narrativa.Casa1_EngargoDias.Value);
            }

            // The popup only appears once the friend reaches home. Accepting the story, cancelling
            // the friend's talk and completing the step all wait for the popup's confirmation.
            parent.StartFriendComeHome(pasoNum, ()=> {


                parent.ShowPopupHomo(LocaleManager.getLiteral("narrativa_encargo_1_title"), LocaleManager.getLiteral("narrativa_encargo_music_1_1", "name", parent.GetYoutuberName()), ok => {
                                      
                    // Accepting happens before CompletarPaso, so CanAccessWhenTutorial keeps
                    // returning false until the story is running.
                    primerEncargoRef.AcceptStory();

                    AI_Talk friend_talk = parent.GetAITalk();
                    if (friend_talk != null)
                    {
                        friend_talk.CancelTalk();
                    }

                    parent.CompletarPaso(pasoNum);
                    parent.ResetLastPasoSpawned();

                    return;
                });
            });
        }
        else if (paso == EPaso.Casa1_EncargoFin)
        {
            if (IsPasoStarted(pasoNum) == false)
            {
                YoutuberController friendNow = Narrativa.GetYoutuberController();

                // A successful story adds 20 money, and a failed one lowers the friend's relation
                // by 0.5. The IsPasoStarted guard keeps a repeat call from applying it twice.
                if (extraSuccess)
                {
                    //Bonus de dinero por haberlo hecho bien con la misión
                    parent.AddMoney(20f);
                }
                else
                {
                    //Perjuicio de no haberlo hecho bien con la misión
                    parent.DecrementRelationLevel(friendNow.GetID(), 0.5f);
                }

                parent.EmpezarPaso(pasoNum);
            }

            // The popup text key is picked from extraSuccess. Completion happens only after the
            // player confirms.
            parent.StartFriendComeHome(pasoNum, () => {

                parent.ShowPopupHomo(LocaleManager.getLiteral("narrativa_encargo_1_title"), 
                                      LocaleManager.getLiteral(extraSuccess?
                                      "narrativa_encargo_good_1":"narrativa_encargo_bad_1","name", parent.GetYoutuberName()), ok => {

                    parent.CompletarPaso(pasoNum);
                    // Called after CompletarPaso because Casa1_Concierto requires Casa1_EncargoFin
                    // completed. In the reverse order the check would fail.
                    CheckEmpezarPaso(EPaso.Casa1_Concierto);

                    parent.ResetLastPasoSpawned();

                    AI_Talk friend_talk = parent.GetAITalk();
                    if (friend_talk != null)
                    {
                        friend_talk.CancelTalk();
                    }

                    return;
                });
            });
        }
        else if (paso == EPaso.Casa1_Concierto)
        {
            // Default literal key for the popup. It is replaced by the created event's name only
            // when the event is created in this call.
            string feria_name = "_concierto";

            if (IsPasoStarted(pasoNum) == false)
            {
                YoutuberController friendNow = Narrativa.GetYoutuberController();
                
                // Creates the concert with the friend as organizer, the configured song and cost,
                // and a delay in days from the balance sheet. The delay is truncated to int.
                int daysDelay = (int)DAOExcel.Game_balance_narrativa.Casa1_DiasEsperaEvento.Value;

                //Crea los eventos
                Event eventCreated = parent.CreateConcierto(EventDAO.EType.Concierto1, 1, 5, 
                                                            DAOExcel.Game_balance_narrativa.Casa1_ConciertoSongId.Value, friendNow.GetID() + "_X_X", 
                                                            DAOExcel.Game_balance_narrativa.Casa1_CostConcierto.Value, daysDelay, 0);
                
                feria_name = eventCreated.Name;
                
                // Completed at once rather than in the popup callback. The concert and guitar
                // objectives are both turned on here.
                parent.CompletarPaso(pasoNum);
                parent.UpdateObjetivos(Narrativa.EObjetivo.Casa1Concierto, true);
                parent.UpdateObjetivos(Narrativa.EObjetivo.Casa1Guitarra, true);
            }

            // Starts the event post-tutorial only after the player confirms the invitation popup.
            parent.ShowPopupHomo(LocaleManager.getLiteral("narrativa_encargo_1_title"), LocaleManager.getLiteral("narrativa_encargo_music_2", "feria_name", LocaleManager.getLiteral(feria_name)), ok =>
            {
                Engine.Get().tutorial.StartPostTutorial(TutorialManager.PostTutorial.Evento);

                return;
            });
        }
        else if (paso == EPaso.Casa1_GuitarraComprada)
        {
            parent.CompletarPaso(pasoNum);
            parent.UpdateObjetivos(Narrativa.EObjetivo.Casa1Guitarra, true);
        }
        else if (paso == EPaso.Casa1_Examen)
        {
            parent.CompletarPaso(pasoNum);

            // An exam can arrive before the concert step, so it re-tries the concert check. That
            // check still needs Casa1_EncargoFin completed.
            if (!IsPasoCompleted(EPaso.Casa1_Concierto))
            {
                CheckEmpezarPaso(EPaso.Casa1_Concierto);
            }
        }
        else if (paso == EPaso.Casa1_ConciertoFin)
        {
            // Started, not completed, so the step stays open through the two chained popups.
            // Completion is in the second callback.
            parent.EmpezarPaso(pasoNum);

            parent.StartFriendComeHome(pasoNum, () => {

                parent.ShowPopupHomo(LocaleManager.getLiteral("narrativa_comp_piso_titulo"),
                                      LocaleManager.getLiteral(
                                      extraSuccess?
                                      "narrativa_concierto_guitarra_good":"narrativa_concierto_guitarra_bad","name", parent.GetYoutuberName()), ok1 =>
                {
                    // The move cost shown is HouseData.moneyReq[1], formatted with no decimals.
                    string money = LocaleManager.formatMoney(HouseData.moneyReq[1], 0);
                    string comp_piso = LocaleManager.getLiteral("narrativa_comp_piso", "player_name", parent.GetYoutuberName(), "money", money);

                    parent.ShowPopupHomo(LocaleManager.getLiteral("narrativa_comp_piso_titulo"), comp_piso, ok2 =>
                    {
                        AI_Talk friend_talk = parent.GetAITalk();
                        if (friend_talk != null)
                        {
                            friend_talk.CancelTalk();
                        }

                        // Completion, objective update and the Casa1_Cambiar check run in this
                        // order. Casa1_Cambiar requires Casa1_ConciertoFin completed.
                        parent.CompletarPaso(pasoNum);
                        
                        parent.UpdateObjetivos(Narrativa.EObjetivo.Casa1Concierto, true);

                        CheckEmpezarPaso(EPaso.Casa1_Cambiar);
                        parent.ResetLastPasoSpawned();

                        return;
                    });


                });
            });
        }
        else if (paso == EPaso.Casa1_Cambiar)
        {
            // Completes immediately and starts the house post-tutorial, so the player learns how
            // to move as soon as the money requirement is met.
            parent.CompletarPaso(pasoNum);
            Engine.Get().tutorial.StartPostTutorial(TutorialManager.PostTutorial.House);
            parent.UpdateObjetivos(Narrativa.EObjetivo.Casa1CompartirPiso, true);
        }
        //Casa 2
        if (paso == EPaso.Casa2_Inicio)
        {
            // Casa2_EventoblackBerry requires Casa2_Inicio completed. Until this popup is
            // confirmed, the Casa2 phone chain cannot begin.
            parent.EmpezarPaso(pasoNum);

            parent.ShowPopupRival("", LocaleManager.getLiteral("narrativa_bienvenida_casa2_1"), ok=>
            {
                parent.CompletarPaso(pasoNum); //ESTO NO SE PUEDE BORRAR
                parent.UpdateObjetivos(Narrativa.EObjetivo.Casa1CompartirPiso, true);

                parent.StartPostTutorial(TutorialManager.PostTutorial.Casa2Inicio);
                return;
            });
        }
        // The chain restarts with a plain if. paso holds one value, so only one branch across both
        // chains can match.
        if (paso == EPaso.Casa2_EventoblackBerry)
        {
            if (IsPasoStarted(pasoNum) == false)
            {
                //Crea la presentación
                YoutuberController friendNow = Narrativa.GetYoutuberController();
                // Creates the presentation event with the friend as organizer, using the
                // configured cost and day offset. The IsPasoStarted guard keeps it to one event.
                parent.CreatePresentationMobile(TechnologyDAO.EMobiles.Blackberry, friendNow.GetID().ToString(), DAOExcel.Game_balance_narrativa.Casa2_CostPresentacion.Value,
                                                DAOExcel.Game_balance_narrativa.Casa2_PresentacionSumaDias.Value);

                parent.EmpezarPaso(pasoNum);
            }

            // Completion and the objective switch happen only after the friend arrives and the
            // player confirms.
            parent.StartFriendComeHome(pasoNum, () => {

                parent.ShowPopupHomo(LocaleManager.getLiteral("presentacion"), LocaleManager.getLiteral("narrativa_present_blackberry","name", parent.GetYoutuberName()), ok => {
                    parent.CompletarPaso(pasoNum);

                    AI_Talk friend_talk = parent.GetAITalk();
                    if (friend_talk != null)
                    {
                        friend_talk.CancelTalk();
                    }

                    parent.ResetLastPasoSpawned();
                    parent.UpdateObjetivos(Narrativa.EObjetivo.Casa2_AsistirPresentacion, true);

                    return;
                });
            }); 
        }
        else if (paso == EPaso.Casa2_EventoblackBerryFin)
        {
            //Mirar si ha asistido o no al evento de presenatcion
            parent.SetNarrativaInfo("Casa2_EventoblackBerryFin", ((int)extraNum).ToString());

            // The number stored just above is what CanDiscountBlackBerry reads. Only "1" grants
            // the discount, and a timeout stores "0".
            parent.EmpezarPaso(pasoNum);

            parent.ShowPopupRival(LocaleManager.getLiteral(""), LocaleManager.getLiteral("narrativa_comprar_movil_casa2_1"), ok =>
            {
                //Comprar mi primer móvil de forma gratuita
                float price = 0;
                // Fixed technology item id. If it is missing, the shown price stays 0.
                Technology_item tech_data = DAOExcel.Technology_item.getByid(69L);
                if (tech_data != null)
                {
                    price = tech_data.Price;

                    // The discount is subtracted from the item price for display. For example, a
                    // price of 300 with a discount of 100 shows 200 in the popup.
                    if (parent.CanDiscountBlackBerry())
                    {
                        //Se descuenta el precio de la presentación
                        price -= DAOExcel.Game_balance_narrativa.Blackberry_PresentationDiscount.Value;
                    }
                }

                string txtDescription = LocaleManager.getLiteral("narrativa_comprar_movil_casa2_2", "money", LocaleManager.formatMoney(price, 0));

                parent.ShowPopupRival(LocaleManager.getLiteral(""), txtDescription, ok2 =>
                {
                    parent.CompletarPaso(pasoNum);

                    //Objetivo completado si se asistió al evento
                    Event event_data = parent.GetPresentationEvent(TechnologyDAO.EMobiles.Blackberry);
                    // The objective flag is true only when the presentation event exists and its
                    // Assisted value is 1.
                    parent.UpdateObjetivos(Narrativa.EObjetivo.Casa2_ComprarMovil, event_data!=null && event_data.Assisted ==1);

                    return;
                });
                return;
            });
        }
        else if (paso == EPaso.Casa2_EventoblackBerryBuy)
        {
            // Started before the popups and completed after the second one. The wall post-tutorial
            // and the posts objective follow completion.
            parent.EmpezarPaso(pasoNum);
            parent.ShowPopupRival(LocaleManager.getLiteral(""), LocaleManager.getLiteral("narrativa_publicaciones_casa2_1"), ok =>
            {
                //Mostrar tutorial del muro
                parent.ShowPopupRival(LocaleManager.getLiteral(""), LocaleManager.getLiteral("narrativa_publicaciones_casa2_2"), ok2 =>
                {
                    parent.CompletarPaso(pasoNum);

                    parent.StartPostTutorial(TutorialManager.PostTutorial.Muro);

                    parent.UpdateObjetivos(Narrativa.EObjetivo.Casa2_PublicacionesMobil, true);

                    return;
                });
                return;
            });
        }
        else if (paso == EPaso.Casa2_BlackberryPublicaciones)
        {
            parent.EmpezarPaso(pasoNum);
            // The popup shows the Casa3 subscriber threshold in short number format, the same
            // value Casa2_MasEspacio checks.
            string txtSubs = LocaleManager.getLiteral("narrativa_subs_casa2_1", "amount", LocaleManager.formatNumberShort(DAOExcel.Game_balance_narrativa.RequisitoSubscriptores_IrCasa3.Value, 0));
            parent.ShowPopupRival(LocaleManager.getLiteral(""), txtSubs, ok =>
            {
                parent.CompletarPaso(pasoNum);
                parent.UpdateObjetivos(Narrativa.EObjetivo.Casa2_100KSubs, true);

                // Immediately re-checks the next step, which needs this step completed and the
                // subscriber threshold.
                CheckEmpezarPaso(EPaso.Casa2_MasEspacio);

                return;
            });
        }
        else if (paso == EPaso.Casa2_CrearConcierto)
        {
            parent.CompletarPaso(pasoNum);
            parent.StartPostTutorial(TutorialManager.PostTutorial.CrearConcierto);
        }
        else if (paso == EPaso.Casa2_MasEspacio)
        {
            // Completed before the friend face loads. The popup and door highlight appear only
            // when GetFriendFace calls back.
            parent.CompletarPaso(pasoNum);

            //Cargar la cara del amigo del jugador
            UIController.instance.GetFriendFace((Sprite sprite, UnityEngine.Object data) =>
            {
                parent.ShowPopupRival("", LocaleManager.getLiteral("narrativa_alcanza_100k_1", "amount", LocaleManager.formatNumberShort(DAOExcel.Game_balance_narrativa.RequisitoSubscriptores_IrCasa3.Value, 0)), ok =>
                {
                    // Highlighting the door after confirmation points the player at the exit once
                    // CanAccessChangeHouse(1) allows it.
                    parent.ShowDoorHighlight();

                    return;
                });


            });

            parent.UpdateObjetivos(Narrativa.EObjetivo.Casa2_100KSubs, true);
        }
        else if (paso == EPaso.Casa2_Cambiar)
        {
            // Started, not completed, until the final popup. The choice below decides the friend
            // relation before the house changes.
            parent.EmpezarPaso(pasoNum);

            //Cargar la cara del amigo del jugador
            UIController.instance.GetFriendFace((Sprite sprite, UnityEngine.Object data) =>
            {
                parent.ShowPopupRival("", LocaleManager.getLiteral("narrativa_alcanza_100k_2"), ok2 =>
                {
                    // A two-button popup whose result ok3 is the player's choice. False makes the
                    // friend a hater, and both answers then lead to the house change.
                    parent.ShowPopupBi(LocaleManager.getLiteral("narrativa_alcanza_100k_3_title"), LocaleManager.getLiteral("narrativa_alcanza_100k_3", "name", parent.GetYoutuberName() ), (ok3) =>
                    {
                            AI_Talk friend_talk = parent.GetAITalk();
                        if (friend_talk != null)
                        {
                            friend_talk.CancelTalk();
                        }

                        YoutuberController friendNow = Narrativa.GetYoutuberController();

                        // Refusing turns the friend into a hater. The Casa4 and Casa5 steps read
                        // this through the relation value 7 and pick different texts and effects.
                        if (!ok3)
                        {
                            //ELIGE EL SOLO
                            parent.ChangeFriendRelation(friendNow.GetID(), FriendData.EFriendRelation.Hater, false);
                        }

                        parent.ShowPopupHomo(LocaleManager.getLiteral("narrativa_alcanza_100k_3_title"), LocaleManager.getLiteral(ok3 ? "narrativa_alcanza_100k_conmigo" : "narrativa_alcanza_100k_solo"), ok4 =>
                        {
                            parent.CompletarPaso(pasoNum);

                            // Moves to house index 2 after completing the step, so the completed
                            // state is recorded before the house change takes effect.
                            parent.ChangeYoutuberHouse(2);
                            return;
                        });
                        return;
                    });
                    return;
                });
            });
        }
        else if (paso == EPaso.Casa3_ContrataColaborador)
        {
            parent.EmpezarPaso(pasoNum);

            // Candidate index 1 is made a friend and sent home. Its talk AI is released when it
            // arrives.
            YoutuberController colaborador = Narrativa.GetYoutuber_CollaboratorCandidate(1);

            //Cambia la relacion con el colaborador a amigo
            parent.ChangeFriendRelation(colaborador.GetID(), FriendData.EFriendRelation.Friend, true);

            parent.StartNPCComeHome(pasoNum, colaborador, () => {

                parent.ReleaseNPCTalkAI();

                return;
            });

            // These popups open right away, in parallel with the NPC walking home. Completion and
            // the hire-collaborator post-tutorial follow the second confirmation.
            parent.ShowPopupRival(LocaleManager.getLiteral(""), LocaleManager.getLiteral("narrativa_colaborador_1"), ok1 =>
            {
                parent.ShowPopupRival(LocaleManager.getLiteral(""), LocaleManager.getLiteral("narrativa_colaborador_2", "name", parent.GetYoutuberName()), ok2 =>
                {
                    parent.CompletarPaso(pasoNum);
                    parent.UpdateObjetivos(Narrativa.EObjetivo.Casa3ContrataColaborador, true);
                    parent.StartPostTutorial(TutorialManager.PostTutorial.ContratarColaborador);
                    return;
                });
                return;
            });
        }
        else if (paso == EPaso.Casa3_ColaboradorContratado)
        {
            // Completes and starts the collaborator-video post-tutorial. The video-count objective
            // appears because IsVisualObjectiveActive now sees this step completed.
            parent.CompletarPaso(pasoNum);
            parent.StartPostTutorial(TutorialManager.PostTutorial.ColaboradorVideo);
            parent.UpdateObjetivos(Narrativa.EObjetivo.Casa3Colaborador_5videos, true);
        }
        else if (paso == EPaso.Casa3_NuevoPC)
        {
            // Completes before the popup. CheckVideoProgress stops checking Casa3_NuevoPC once it
            // is completed.
            parent.CompletarPaso(pasoNum);

            parent.ShowPopupRival(LocaleManager.getLiteral(""), LocaleManager.getLiteral("narrativa_nuevo_pc_1"), ok2 =>
            {
                return;
            });

            //Comprueba si hay que avanzar el evento de la casa
            Game.instance.CheckChangeFloorEvent();

            parent.UpdateObjetivos(Narrativa.EObjetivo.Casa3NuevoPC, true);
        }
        else if (paso == EPaso.Casa3_NuevoPCComprado)
        {
            // Marks the date that CheckVideoProgress uses as the start of the video count for
            // leaving Casa3.
            parent.CompletarPaso(pasoNum);

            parent.ShowPopupRival(LocaleManager.getLiteral(""), LocaleManager.getLiteral("narrativa_nuevo_pc_2"), ok2 =>
            {
                return;
            });
            parent.UpdateObjetivos(Narrativa.EObjetivo.Casa3NuevoPC_10videos, true);
        }
        else if (paso == EPaso.Casa3_Cambiar)
        {
            // Completes and highlights the door, which CanAccessChangeHouse(2) now allows.
            parent.CompletarPaso(pasoNum);

            parent.ShowPopupRival(LocaleManager.getLiteral(""), LocaleManager.getLiteral("narrativa_necesito_nuevos_colabs"), ok2 =>
            {
                parent.ShowDoorHighlight();
                return;
            });
            parent.UpdateObjetivos(Narrativa.EObjetivo.Casa3NuevoPC_10videos, true);
        }
        else if (paso == EPaso.Casa4_Inicio)
        {
            //UNIDO A LA CASA 3 COMO UN TUTORIAL MÁS
            parent.EmpezarPaso(pasoNum);
            // Started and completed at once. The three chained popups only switch on the network
            // objective.
            parent.CompletarPaso(pasoNum);

            parent.ShowPopupRival(LocaleManager.getLiteral(""), LocaleManager.getLiteral("narrativa_network_1", "name", parent.GetYoutuberName()), ok =>
            {
                parent.ShowPopupRival(LocaleManager.getLiteral(""), LocaleManager.getLiteral("narrativa_network_2", "name", parent.GetYoutuberName()), ok2 =>
                {
                    parent.ShowPopupRival(LocaleManager.getLiteral(""), LocaleManager.getLiteral("narrativa_network_3", "name", parent.GetYoutuberName()), ok3 =>
                    {
                        parent.UpdateObjetivos(Narrativa.EObjetivo.Casa4_EntrarNetwork, true);
                        return;
                    });
                    return;
                });
                return;
            });
        }
        else if (paso == EPaso.Casa4_AlgunaNetwork)
        {
            parent.CompletarPaso(pasoNum);
            parent.UpdateObjetivos(Narrativa.EObjetivo.Casa4_EntrarNetwork, true);

            // Checked right after completion, because Casa4_Presentacion requires
            // Casa4_AlgunaNetwork completed and a network.
            CheckEmpezarPaso(EPaso.Casa4_Presentacion);
        }
        else if (paso == EPaso.Casa4_Presentacion)
        {
            // The friend's relation decides the organizer id and text. A relation value of 7 makes
            // the organizer "X" and uses the hater text.
            YoutuberController friendNow = Narrativa.GetYoutuberController();
            Friend_data friendData = parent.GetFriend(friendNow.GetID());

            // The event is created once, guarded by IsPasoStarted, with the Casa4 cost and day
            // offset.
            if (IsPasoStarted(pasoNum) == false)
            {
                string idNpcCreated = friendNow.GetID().ToString();

                if (friendData.Relation==7L)
                {
                    idNpcCreated = "X";
                }

                //Crea la presentación
                parent.CreatePresentationMobile(TechnologyDAO.EMobiles.Iphone, //Tipo de móvil
                                                idNpcCreated, //ID del YT que la organiza
                                                DAOExcel.Game_balance_narrativa.Casa4_CostPresentacion.Value, //Coste de la presentación
                                                DAOExcel.Game_balance_narrativa.Casa4_PresentacionSumaDias.Value); //Dias al empezar


                parent.EmpezarPaso(pasoNum);
            }

            string texto1 = "narrativa_present_appeal_amigo";
            if (friendData.Relation == 7L)
            {
                texto1 = "narrativa_present_appeal_hater_1";
            }

            // Completion waits for the friend to arrive and the popup to be confirmed.
            parent.StartFriendComeHome(pasoNum, () => {

                parent.ShowPopupHomo(LocaleManager.getLiteral("presentacion"),LocaleManager.getLiteral(texto1, "name", parent.GetYoutuberName()), ok =>
                {
                    AI_Talk friend_talk = parent.GetAITalk();
                    if (friend_talk != null)
                    {
                        friend_talk.CancelTalk();
                    }

                    parent.CompletarPaso(pasoNum);
                    parent.UpdateObjetivos(Narrativa.EObjetivo.Casa4_AsistirPresentacion, true);
                    return;
                });
            });
        }
        else if (paso == EPaso.Casa4_PresentacionFin)
        {
            // The attendance flag is stored once, from the event's Payed value (0 when no event is
            // found). A value of 1 also adds 100 money and makes CanDiscountIPhone true.
            if (IsPasoStarted(pasoNum) == false)
            {
                //Mirar si ha asistido o no al evento de presenatcion
                Event event_data = parent.GetPresentationEvent(TechnologyDAO.EMobiles.Iphone);

                int isAssistebie = (event_data != null)?(int)event_data.Payed:0;
                parent.SetNarrativaInfo("Casa4_PresentacionFin", isAssistebie.ToString());

                //Si asiste se le da un bonus
                if (isAssistebie == 1)
                {
                    parent.AddMoney(100f);
                }

                parent.EmpezarPaso(pasoNum);
            }
            
            //Obtener si el event es asistido
            YoutuberController friendNow = Narrativa.GetYoutuberController();
            Friend_data friendData = parent.GetFriend(friendNow.GetID());

            //Obtener el coste de su móvil Iphone
            float iphoneCost = 0;
            // Fixed technology item id. The shown cost is its price minus the discount when
            // CanDiscountIPhone holds, or 0 if the item is missing.
            Technology_item tech_data = DAOExcel.Technology_item.getByid(70L);
            if (tech_data != null)
            {
                iphoneCost = tech_data.Price;

                if (parent.CanDiscountIPhone())
                {
                    //Se descuenta el precio de la presentación
                    iphoneCost -= DAOExcel.Game_balance_narrativa.IPhone_PresentationDiscount.Value;
                }
            }

            //Censurarle un instrumento
            string narrativetext = LocaleManager.getLiteral("narrativa_present_end_iphone_discount", "money", LocaleManager.formatMoney(iphoneCost, 0));

            // With relation value 7, the friend takes one removable instrument before the cost
            // popup. If none can be removed, no popup is shown in this step.
            if (friendData.Relation == 7L)
            {
                TGenericInstrument instr = parent.GetOneRemovableInstrument();

                if (instr != null)
                {
                    string nombreInstrumento = InstrumentDAO.GetInstrumentName(instr.instrument);

                    parent.StartFriendComeHome(pasoNum, () => {

                        parent.ShowPopupHomo("", LocaleManager.getLiteral("narrativa_present_appeal_music_hater_2", "name", parent.GetYoutuberName(), 
                            "instrumento_name", nombreInstrumento), ok =>
                        {
                            // The instrument is removed inside the confirmation callback, after
                            // the player has seen which one is taken.
                            parent.RemoveOneInstrument(instr);

                        AI_Talk friend_talk = parent.GetAITalk();
                        if (friend_talk != null)
                        {
                            friend_talk.CancelTalk();
                        }


                        parent.ShowPopupRival(LocaleManager.getLiteral(""), narrativetext, ok3 =>
                        {
                            return;
                        });

                            return;
                        });
                    });
                }
            }
            else
            {
                // Non-hater path: only the cost popup, shown right away.
                parent.ShowPopupRival(LocaleManager.getLiteral(""), narrativetext, ok3 =>
                {
                    return;
                });
            }
            
            //Pasar al siguiente paso
            parent.CompletarPaso(pasoNum);
            // The step is completed at the end of this branch without waiting for any popup, so
            // CanAccessIPhone is already true while the popups are still open.
            parent.UpdateObjetivos(Narrativa.EObjetivo.Casa4_ComprarMovil, true);
        }
        else if (paso == EPaso.Casa4_IPhoneBuy)
        {
            // Completion, selfie post-tutorial and objective all wait for the popup to be
            // confirmed.
            parent.ShowPopupRival(LocaleManager.getLiteral(""), LocaleManager.getLiteral("narrativa_iphone_buy"), ok2 =>
            {
                parent.CompletarPaso(pasoNum);
                parent.StartPostTutorial(TutorialManager.PostTutorial.Selfie);
                parent.UpdateObjetivos(Narrativa.EObjetivo.Casa4_PublicacionesMobil, true);
                return;
            });
        }
        else if (paso == EPaso.Casa4_IPhoneSelfies)
        {
            // Completed before the popup. The top-network objective is switched on when the player
            // confirms.
            parent.CompletarPaso(pasoNum);

            parent.ShowPopupHomo(LocaleManager.getLiteral("presentacion"), LocaleManager.getLiteral("narrativa_network_objetivo", "name", parent.GetYoutuberName()), ok =>
            {

                parent.UpdateObjetivos(Narrativa.EObjetivo.Casa4_EntrarNetworkTop, true);

                return;
            });
        }
        else if (paso == EPaso.Casa4_Cambiar)
        {
            // Completes and highlights the door, which CanAccessChangeHouse(3) now allows.
            parent.CompletarPaso(pasoNum);

            parent.UpdateObjetivos(Narrativa.EObjetivo.Casa4_EntrarNetworkTop, true);

            parent.ShowPopupRival(LocaleManager.getLiteral(""), LocaleManager.getLiteral("narrativa_network_objetivo_cumplido"), ok2 =>
            {
                parent.ShowDoorHighlight();
                return;
            });
        }
        else if (paso == EPaso.Casa5_Inicio)
        {
            // The popup is not awaited. Completion and the number-one objective happen
            // immediately.
            parent.ShowPopupRival("", LocaleManager.getLiteral("narrativa_rank1"), ok2 =>
            {
                return;
            });

            parent.CompletarPaso(pasoNum);

            parent.UpdateObjetivos(Narrativa.EObjetivo.Casa5NumeroUno, true);
        }
        else if (paso == EPaso.Casa5_Presentacion)
        {
            //Crea la presentación
            parent.CreatePresentationMobile(TechnologyDAO.EMobiles.Samsung, //Tipo de móvil
                                            "X", //ID del YT que la organiza
                                            DAOExcel.Game_balance_narrativa.Casa5_CostPresentacion.Value, //Coste de la presentación
                                            DAOExcel.Game_balance_narrativa.Casa4_PresentacionSumaDias.Value); //Dias al empezar

            // Completed right after creating the event with organizer "X". Casa5_PresentacionFin
            // then waits for that event to pass.
            parent.CompletarPaso(pasoNum);
        }
        else if (paso == EPaso.Casa5_PresentacionFin)
        {
            //Mirar si ha asistido o no al evento de presenatcion
            Event event_data = parent.GetPresentationEvent(TechnologyDAO.EMobiles.Samsung);

            // Stores the event's Payed value as the Casa5 attendance flag. No money bonus is given
            // here.
            int isAssistebie = (event_data != null) ? (int)event_data.Payed : 0;
            parent.SetNarrativaInfo("Casa5_PresentacionFin", isAssistebie.ToString());

            parent.CompletarPaso(pasoNum);
        }
        else if (paso == EPaso.Casa5_NumeroUno)
        {
            // Completes, turns on the festival objective, then checks Casa5_Festival, which
            // requires this step completed.
            parent.CompletarPaso(pasoNum);

            parent.ShowPopupRival("", LocaleManager.getLiteral("narrativa_rank1_objetivo_cumplido"), ok =>
            {
                return;
            });

            parent.UpdateObjetivos(Narrativa.EObjetivo.Casa5_Festival, true);

            CheckEmpezarPaso(EPaso.Casa5_Festival);
        }
        else if (paso == EPaso.Casa5_Festival)
        {
            YoutuberController friendNow = Narrativa.GetYoutuberController();
            // The player at ranking 2 is named in the texts. When there is none, a fixed fallback
            // name is used.
            YoutuberController ai = parent.GetYoutuberAtRanking(2);

            Dictionary<string, string> literalKeys = new Dictionary<string, string>();
            literalKeys.Add("name", parent.GetYoutuberName());
            literalKeys.Add("name_youtuber_2", ai==null?"Natx":ai.name);
            
            // Creates the festival concert with the configured delay and score to beat.
            // Score_to_beat on the concert data is what Casa5_FestivalFin later tests and resets.
            parent.CreateConcierto(EventDAO.EType.Concierto3, 5, -1, -1, 
                                   string.Empty, DAOExcel.Game_balance_narrativa.Casa1_CostConcierto.Value, 
                                   DAOExcel.Game_balance_narrativa.Casa5_ConciertoDiasDelay.Value, 
                                   DAOExcel.Game_balance_narrativa.Casa5_ConciertoScoreToBeat.Value);

            parent.CompletarPaso(pasoNum);

            parent.StartFriendComeHome(pasoNum, () =>
            {
                Friend_data friendData = parent.GetFriend(friendNow.GetID());
                // The relation is read inside the callback, when the friend has arrived, and
                // selects the friend or hater text pair.
                bool isMyFriend = friendData.Relation != 7L;

                string narrativeText = string.Empty;
                string narrativeText2 = string.Empty;

                string titleText = LocaleManager.getLiteral("_title_casa_5_music");

                if (isMyFriend)
                {
                    narrativeText = LocaleManager.getLiteral("narrativa_rank1_amigo_music_1",literalKeys);
                    narrativeText2 = LocaleManager.getLiteral("narrativa_rank1_amigo_music_2", literalKeys);
                }
                else
                {
                    narrativeText = LocaleManager.getLiteral("narrativa_rank1_hater_music_1", literalKeys);
                    narrativeText2 = LocaleManager.getLiteral("narrativa_rank1_hater_music_2", literalKeys);
                }

                parent.ShowPopupHomo(titleText, narrativeText, ok =>
                {
                    parent.ShowPopupHomo(titleText, narrativeText2, ok2 =>
                    {
                        AI_Talk friend_talk = parent.GetAITalk();
                        if (friend_talk != null)
                        {
                            friend_talk.CancelTalk();
                        }
                        return;
                    });
                    return;
                });
            });
        }
        else if (paso == EPaso.Casa5_FestivalFin)
        {
            // extraSuccess is the score test from CheckEmpezarPaso. Only a win completes the step
            // and opens CanAccessChangeHouse(4).
            if (extraSuccess)
            {
                parent.ShowPopupHomo(LocaleManager.getLiteral("_title_casa_5_music"), LocaleManager.getLiteral("narrativa_espacio_music_100k"), null);
                parent.CompletarPaso(pasoNum);

                parent.UpdateObjetivos(Narrativa.EObjetivo.Casa5Espacio, true);

            }
            else
            {
                //Crear el concierto por segunda vez
                parent.CreateConcierto(EventDAO.EType.Concierto3, 5, -1, -1,
                       string.Empty, DAOExcel.Game_balance_narrativa.Casa1_CostConcierto.Value,
                       DAOExcel.Game_balance_narrativa.Casa5_ConciertoDiasDelay.Value,
                       DAOExcel.Game_balance_narrativa.Casa5_ConciertoScoreToBeat.Value);

                // On failure the step stays open and a new festival concert is created with the
                // same settings, so the player can try again.
                parent.ShowPopupHomo(LocaleManager.getLiteral("_title_casa_5_music"), LocaleManager.getLiteral("narrativa_superar_puntuacion_festival_KO"), null);
            }
        }
        else if (paso == EPaso.Casa5_Cambiar)
        {
            // Completes and highlights the door for the move out of Casa5.
            parent.CompletarPaso(pasoNum);

            parent.ShowPopupRival("", LocaleManager.getLiteral("narrativa_espacio_music_100k_objetivo_cumplido"), ok2 =>
            {
                parent.ShowDoorHighlight();
                return;
            });
        }
        else if (paso == EPaso.Casa6_Inicio)
        {
            // Completes and switches on the full-group objective. The popup is shown without a
            // callback.
            parent.CompletarPaso(pasoNum);

            parent.ShowPopupRival("", LocaleManager.getLiteral("narrativa_concierto_espacio_1"), null);

            parent.UpdateObjetivos(Narrativa.EObjetivo.Casa6GrupoCompleto, true);
        }
        else if (paso == EPaso.Casa6_GrupoCompleto)
        {
            // Completing this enables the final concert check, which needs this step completed and
            // the player in Casa6.
            parent.CompletarPaso(pasoNum);

            parent.ShowPopupRival("", LocaleManager.getLiteral("narrativa_concierto_espacio_2"), null);

            parent.UpdateObjetivos(Narrativa.EObjetivo.Casa6ConciertoEspacial, true);
        }
        else if (paso == EPaso.Casa6_ConciertoEspacial)
        {
            // Completion and the achievement need both a winning score and at least 5 players. For
            // example, a winning score with 4 players still fails.
            if (extraSuccess && extraNum >= 5)
            {
                parent.CompletarPaso(pasoNum);

                parent.ShowPopupRival("", LocaleManager.getLiteral("narrativa_concierto_espacio_3_OK"), null);

                Logros.Unlock(Logros.LogroID.ACH_YOU_COMPLETE_MUSIC);

                parent.UpdateObjetivos(Narrativa.EObjetivo.Casa6ConciertoEspacial, true);
            }
            else
            {
                string extra = string.Empty;
                // Picks the failure text: 5 or more players means the score was too low, fewer
                // means the group was short.
                if (extraNum >= 5)
                {
                    extra = "narrativa_concierto_espacio_3_KO";
                }
                else
                {
                    extra = "narrativa_concierto_espacio_3_falta_gente";
                }

                //resulta KO (tu amigo intenta saber que ha fallado
                parent.ShowPopupRival("", LocaleManager.getLiteral(extra), null);
            }
        }
    }

    /// <summary>
    /// Runs after a scene loads. The start-of-house checks run first; each is gated by its own
    /// house or previous step, so only the current house's steps can start. The checks after them
    /// re-open steps that wait on events or dates, since those hooks may have fired while loading.
    /// </summary>
    public override void OnLoadSceneEvent() {
        CheckEmpezarPaso(EPaso.Casa1_Inicio);
        CheckEmpezarPaso(EPaso.Casa2_Inicio);

        CheckEmpezarPaso(EPaso.Casa3_ContrataColaborador);
        CheckEmpezarPaso(EPaso.Casa4_Inicio);
        CheckEmpezarPaso(EPaso.Casa5_Inicio);
        CheckEmpezarPaso(EPaso.Casa6_Inicio);

        // Re-checked on load because its day wait may have elapsed while the game was closed.
        CheckEmpezarPaso(EPaso.Casa1_Encargo);

        if (IsPasoCompleted(EPaso.Casa1_EncargoFin)) {
            CheckEmpezarPaso(EPaso.Casa1_ConciertoFin);
        }

        // When a past Casa1 concert exists, the concert end is checked again with success taken
        // from whether that event was paid (Payed equal to 1).
        Events eventsConciertoData = parent.GetPastEvents(DAOExcel.Game_balance_narrativa.Casa1_ConciertoId.Value);
        if (eventsConciertoData.Count > 0)
        {
            CheckEmpezarPaso(EPaso.Casa1_ConciertoFin, eventsConciertoData[0].Payed==1);
        }
        
        CheckEmpezarPaso(EPaso.Casa1_Cambiar);

        CheckEmpezarPaso(EPaso.Casa3_ColaboradorContratado);
        CheckEmpezarPaso(EPaso.Casa3_NuevoPCComprado);

        // Presentation end checks run only in the matching house and after the invitation step.
        // The check itself re-tests both conditions.
        if (parent.ImInHouse(Loader.Escenario.Casa2) && IsPasoCompleted(EPaso.Casa2_EventoblackBerry))
        {
            CheckEmpezarPaso(EPaso.Casa2_EventoblackBerryFin);
        }

        // Re-checks the posts requirement in Casa2 until it is met.
        if (parent.ImInHouse(Loader.Escenario.Casa2) && !IsPasoCompleted(EPaso.Casa2_BlackberryPublicaciones))
        {
            CheckEmpezarPaso(EPaso.Casa2_BlackberryPublicaciones);
        }

        if (parent.ImInHouse(Loader.Escenario.Casa4) && IsPasoCompleted(EPaso.Casa4_Presentacion))
        {
            CheckEmpezarPaso(EPaso.Casa4_PresentacionFin);
        }

        if (parent.ImInHouse(Loader.Escenario.Casa5) && IsPasoCompleted(EPaso.Casa5_Presentacion))
        {
            CheckEmpezarPaso(EPaso.Casa5_PresentacionFin);
        }

        // Festival and Casa6 concert results may exist after loading. These re-run the score
        // checks, which judge each concert only once.
        if (IsPasoCompleted(EPaso.Casa5_Festival))
        {
            CheckEmpezarPaso(EPaso.Casa5_FestivalFin);
        }

        if (IsPasoCompleted(EPaso.Casa6_Inicio))
        {
            CheckEmpezarPaso(EPaso.Casa6_GrupoCompleto);
        }

        if (IsPasoCompleted(EPaso.Casa6_GrupoCompleto))
        {
            CheckEmpezarPaso(EPaso.Casa6_ConciertoEspacial);
        }

        // Runs the Casa3 video thresholds last, after the steps they depend on may have completed
        // above.
        CheckVideoProgress();
    }

    /// <summary>
    /// Handles steps that depend on elapsed days: the story wait, the Casa4 and Casa5
    /// presentations, and the 60-day timeouts of events the player was invited to but that have not
    /// ended.
    /// </summary>
    public override void OnNewDayEvent() {
        CheckEmpezarPaso(EPaso.Casa1_Encargo);

        if (parent.ImInHouse(Loader.Escenario.Casa4))
        {
            CheckEmpezarPaso(EPaso.Casa4_Presentacion);
        }

        if (parent.ImInHouse(Loader.Escenario.Casa5))
        {
            CheckEmpezarPaso(EPaso.Casa5_Presentacion);
        }

        // Limited to the window between invitation and end, so finished chains are not re-checked
        // every day.
        if (IsPasoCompleted(EPaso.Casa2_EventoblackBerry) && !IsPasoCompleted(EPaso.Casa2_EventoblackBerryFin)) //El jugador ha sido invitado a un evento de presentación
        {
            CheckEmpezarPaso(EPaso.Casa2_EventoblackBerryFin);
        }

        if (IsPasoCompleted(EPaso.Casa4_Presentacion) && !IsPasoCompleted(EPaso.Casa4_PresentacionFin)) //El jugador ha sido invitado a un evento de presentación
        {
            CheckEmpezarPaso(EPaso.Casa4_PresentacionFin);
        }

        if (IsPasoCompleted(EPaso.Casa5_Presentacion) && !IsPasoCompleted(EPaso.Casa5_PresentacionFin)) //El jugador ha sido invitado a un evento de presentación
        {
            CheckEmpezarPaso(EPaso.Casa5_PresentacionFin);
        }
    }

    public override void OnNewHourEvent() {

    }

    /// <summary>
    /// Subscriber and ranking thresholds can change whenever channel stats update, so every step
    /// gated by them is re-checked here.
    /// </summary>
    public override void OnChannelStatsUpdateEvent() {
        CheckEmpezarPaso(EPaso.Casa1_ConsigueSubs);
        CheckEmpezarPaso(EPaso.Casa1_Encargo);
        CheckEmpezarPaso(EPaso.Casa2_EventoblackBerry);
        CheckEmpezarPaso(EPaso.Casa2_CrearConcierto);

        CheckEmpezarPaso(EPaso.Casa2_MasEspacio);
        CheckEmpezarPaso(EPaso.Casa4_Cambiar);

        
        CheckEmpezarPaso(EPaso.Casa5_NumeroUno);
    }

    /// <summary>
    /// Both steps depend on the collaborator count: more than one for Casa3, five or more for
    /// Casa6.
    /// </summary>
    public override void OnMoreThanOneCollaboratorEvent()
    {
        CheckEmpezarPaso(EPaso.Casa3_ColaboradorContratado);
        CheckEmpezarPaso(EPaso.Casa6_GrupoCompleto);
    }

    /// <summary>
    /// Money gates the moves out of Casa1 and Casa5.
    /// </summary>
    public override void OnAddMoneyEvent(float totalmoney)
    {
        CheckEmpezarPaso(EPaso.Casa1_Cambiar);
        CheckEmpezarPaso(EPaso.Casa5_Cambiar);
    }

    public override void OnEventNotGoingEvent(bool payed)
    {
        //Avanza el paso en caso de que el jugador decida no ir al evento
        CheckEmpezarPaso(EPaso.Casa1_ConciertoFin, payed);

        // payed is passed as extraSuccess, not extraNum, so the stored attendance flag for the
        // Casa2 presentation is 0 on this path.
        if (IsPasoCompleted(EPaso.Casa2_EventoblackBerry))
        {
            CheckEmpezarPaso(EPaso.Casa2_EventoblackBerryFin, payed);
        }

        if (IsPasoCompleted(EPaso.Casa4_Presentacion))
        {
            CheckEmpezarPaso(EPaso.Casa4_PresentacionFin, payed);
        }

        if (IsPasoCompleted(EPaso.Casa5_Presentacion))
        {
            CheckEmpezarPaso(EPaso.Casa5_PresentacionFin, payed);
        }
    }

    /// <summary>
    /// A new publication can push the Casa3 video counts past their thresholds.
    /// </summary>
    public override void OnVideoPublishEvent()
    {
        CheckVideoProgress();
    }

    /// <summary>
    /// The same checks as the stats hook, plus the Casa3 video progress.
    /// </summary>
    public override void OnVideoEndEvent()
    {
        CheckEmpezarPaso(EPaso.Casa1_ConsigueSubs);
        CheckEmpezarPaso(EPaso.Casa1_Encargo);
        CheckEmpezarPaso(EPaso.Casa2_EventoblackBerry);
        CheckEmpezarPaso(EPaso.Casa2_CrearConcierto);

        CheckEmpezarPaso(EPaso.Casa2_MasEspacio);
        CheckEmpezarPaso(EPaso.Casa4_Cambiar);

        CheckEmpezarPaso(EPaso.Casa5_NumeroUno);

        CheckVideoProgress();
    }

    /// <summary>
    /// Joining a network can finish the Casa4 network step and, when in the best network, the Casa4
    /// exit.
    /// </summary>
    public override void OnJoinedNetworkEvent()
    {
        CheckEmpezarPaso(EPaso.Casa4_AlgunaNetwork);
        CheckEmpezarPaso(EPaso.Casa4_Cambiar);
    }

    /// <summary>
    /// Passes the story result as extraSuccess and the friend id as extraNum to the story end step.
    /// </summary>
    public override void OnFinEncargoEvent(bool success, long idFriend)
    {
        CheckEmpezarPaso(EPaso.Casa1_EncargoFin, success, idFriend);
    }

    public override void OnChangeExperienceEvent()
    {

    }

    /// <summary>
    /// Work access unlocks when this step completes; see CanAccessTrabajo.
    /// </summary>
    public override void OnCanGoWorkEvent()
    {
        CheckEmpezarPaso(EPaso.Casa1_Trabajar);
    }

    /// <summary>
    /// A new PC may make the second active computer that Casa3_NuevoPCComprado requires.
    /// </summary>
    public override void OnNewPCPurchasedEvent()
    {
        CheckEmpezarPaso(EPaso.Casa3_NuevoPCComprado);
    }

    /// <summary>
    /// Exam result forwarded as extraSuccess and extraNum.
    /// </summary>
    public override void OnExamDoneEvent(bool pass, int mark)
    {
        CheckEmpezarPaso(EPaso.Casa1_Examen, pass, mark);
    }

    /// <summary>
    /// Only two phone types advance a step. Configuring any other type does nothing.
    /// </summary>
    public override void OnConfigureMobileEvent(TechnologyDAO.EMobiles device)
    {
        if (device == TechnologyDAO.EMobiles.Iphone)
        {
            CheckEmpezarPaso(EPaso.Casa4_IPhoneBuy);
        }
        else if (device == TechnologyDAO.EMobiles.Blackberry)
        {
            CheckEmpezarPaso(EPaso.Casa2_EventoblackBerryBuy);
        }
        else if (device == TechnologyDAO.EMobiles.Samsung)
        {
            //Nada
        }
    }

    /// <summary>
    /// Only house number 1 triggers the Casa2 leave choice. Other house numbers are ignored.
    /// </summary>
    public override void OnChangeHouseEvent(int currentHouseNum)
    {
        if (currentHouseNum == 1)
        {
            CheckEmpezarPaso(EPaso.Casa2_Cambiar);
        }
    }

    /// <summary>
    /// Only the first acoustic guitar type completes the guitar step.
    /// </summary>
    public override void OnNewInstrumentPurchasedEvent(InstrumentDAO.Instrument instrumentType)
    {
        if (instrumentType == InstrumentDAO.Instrument.GuitarAcoustic1)
        {
            CheckEmpezarPaso(EPaso.Casa1_GuitarraComprada);
        }
    }

    public override void OnNewUtensilioPurchasedEvent(UtensilioDAO.Utensilio utensilioType)
    {
        
    }

    /// <summary>
    /// Each own social post re-checks the Casa2 post count requirement.
    /// </summary>
    public override void OnSocialMediaMyMessage()
    {
        CheckEmpezarPaso(EPaso.Casa2_BlackberryPublicaciones);
    }

    /// <summary>
    /// Each selfie re-checks the Casa4 selfie count requirement.
    /// </summary>
    public override void OnSelfieMade()
    {
        CheckEmpezarPaso(EPaso.Casa4_IPhoneSelfies);
    }

    /// <summary>
    /// End of the initial tutorial starts the pre-story objective step.
    /// </summary>
    public override void OnFintutorialInicial()
    {
        CheckEmpezarPaso(EPaso.Casa1_FinTutorial);
    }

    /// <summary>
    /// Ending the Casa2 tutorial lets the first presentation start.
    /// </summary>
    public override void OnTutorialCasa2InicioEnded()
    {
        CheckEmpezarPaso(EPaso.Casa2_EventoblackBerry);
    }

    /// <summary>
    /// Casa3 progress by video counts, run on load, on publish and on video end. It does nothing
    /// outside Casa3.
    /// </summary>
    void CheckVideoProgress()
    {
        /// Si es la casa 3, comprueba que se hayan plblicado videos de forma que se avanza en el paso.
        if (parent.ImInHouse(Loader.Escenario.Casa3))
        {
            
            /// Comprueba que se hayan publicado los videos necesarios para cambiar el ordenador.
            if (IsPasoCompleted(EPaso.Casa3_ContrataColaborador) && !IsPasoCompleted(EPaso.Casa3_NuevoPC))
            {
                    // Counts collaborator videos for the player on the music channel. With a
                    // minimum of 5, the fifth such video triggers Casa3_NuevoPC, and the count is
                    // passed as extraNum.
                    List<Video> videos = parent.GetVideosDoneFromCollaborators(ChannelDAO.getChannel(ChannelDAO.ChannelType.Music).Id, parent.GetYoutuberID());
                    if (videos != null)
                    {
                        if (videos.Count >= DAOExcel.Game_balance_narrativa.Casa3_MinVideosTo_NewPC.Value)
                        {
                            CheckEmpezarPaso(EPaso.Casa3_NuevoPC, true, videos.Count);
                        }
                    }
            }

            /// Comprueba que se hayan publicado los videos necesarios para cambiar de casa.
            if (IsPasoCompleted(EPaso.Casa3_NuevoPCComprado))
            {
                // The date Casa3_NuevoPCComprado completed starts the count, so only videos made
                // after the new PC count toward leaving Casa3.
                float dateOfPasoNuevoPCBought = parent.GetDateOfPaso((int)EPaso.Casa3_NuevoPCComprado);
                List<Video> videos = parent.GetVideosDoneSinceDate(ChannelDAO.getChannel(ChannelDAO.ChannelType.Music).Id, dateOfPasoNuevoPCBought);
                if (videos != null)
                {
                    // Compared with >=, so reaching exactly the minimum is enough. Casa3_Cambiar
                    // itself also requires the new PC step.
                    if (videos.Count >= DAOExcel.Game_balance_narrativa.Casa3_MinVideosTo_NewHouse.Value)
                    {
                        CheckEmpezarPaso(EPaso.Casa3_Cambiar);
                    }
                }
            }
        }     
    }

    /// <summary>
    /// Each CanAccess method maps a feature to one step's state. A feature stays locked until that
    /// step completes, and there is no way to lock it again.
    /// </summary>
    public override bool CanAccessEncargos()
    {
        return IsPasoCompleted(EPaso.Casa1_EncargoFin);
    }

    public override bool CanAccessTrabajo()
    {
        return IsPasoCompleted(EPaso.Casa1_Trabajar);
    }

    /// <summary>
    /// Unlike the other gates, this one opens once the step has started, not only when it
    /// completes.
    /// </summary>
    public override bool CanAccessPresentations()
    {
        return IsPasoStarted(EPaso.Casa2_CrearConcierto) || IsPasoCompleted(EPaso.Casa2_CrearConcierto);
    }

    public override bool CanAccessFerias()
    {
        return IsPasoCompleted(EPaso.Casa1_ConciertoFin);
    }

    public override bool CanAccessBlackBerry()
    {
        return IsPasoCompleted(EPaso.Casa2_EventoblackBerryFin);
    }

    public override bool CanDiscountBlackBerry()
    {
        //Devuelve si tiene un 1 en la casilla del descuento por la participación en el evento de Blackberry
        Player_data nar_info = parent.GetNarrativaInfo("Casa2_EventoblackBerryFin");

        // Reads the flag stored by InitPaso of Casa2_EventoblackBerryFin. A missing record or any
        // value other than "1" means no discount.
        return (nar_info!=null && nar_info.Value_field == "1");
    }

    public override bool CanDiscountIPhone()
    {
        //Devuelve si tiene el descuento por la participación en el evento de Iphone
        Player_data nar_info = parent.GetNarrativaInfo("Casa4_PresentacionFin");

        // Same rule for the Casa4 flag, which is taken from the presentation event's Payed value.
        return (nar_info != null && nar_info.Value_field == "1");
    }

    public override bool CanAccessIPhone()
    {
        return IsPasoCompleted(EPaso.Casa4_PresentacionFin);
    }

    public override bool CanAccessSamsung()
    {
        return IsPasoCompleted(EPaso.Casa5_PresentacionFin);
    }

    public override bool CanAccessNewPC()
    {
        return IsPasoCompleted(EPaso.Casa3_NuevoPC);
    }

    /// <summary>
    /// Maps the current house index to the step that ends it. For example, from index 2 the move is
    /// allowed once Casa3_Cambiar is completed. Any index other than 0 to 4 returns false.
    /// </summary>
    public override bool CanAccessChangeHouse(int numCurrentHouse)
    {
        if (numCurrentHouse == 0) //Del tutorial, se puede ir a la casa 2
        {
            return IsPasoCompleted(EPaso.Casa1_Cambiar);
        }
        else if (numCurrentHouse == 1)
        {
            return IsPasoCompleted(EPaso.Casa2_MasEspacio);
        }
        else if (numCurrentHouse == 2)
        {
            return IsPasoCompleted(EPaso.Casa3_Cambiar);
        }
        else if (numCurrentHouse == 3)
        {
            return IsPasoCompleted(EPaso.Casa4_Cambiar);
        }
        else if (numCurrentHouse == 4)
        {
            // House index 4 is gated by winning the festival (Casa5_FestivalFin), not by
            // Casa5_Cambiar.
            return IsPasoCompleted(EPaso.Casa5_FestivalFin);
        }

        return false;
    }

    /// <summary>
    /// Blocks access only while the first story step is started but not yet completed, that is,
    /// while its popup is pending.
    /// </summary>
    public override bool CanAccessWhenTutorial()
    {
        if (IsPasoStarted(EPaso.Casa1_Encargo) && !IsPasoCompleted(EPaso.Casa1_Encargo))
            return false;


        return true;
    }

    /// <summary>
    /// Each objective shows only in a window: its opening step is completed and its closing step is
    /// not. For example, Casa3NuevoPC shows after Casa3_NuevoPC and hides once
    /// Casa3_NuevoPCComprado completes.
    /// </summary>
    public override bool IsVisualObjectiveActive(int objectiveNum)
    {
        Narrativa.EObjetivo paso = (Narrativa.EObjetivo)objectiveNum;

        if (paso == Narrativa.EObjetivo.narrativa_preencargo_1)
        {
            if (!IsPasoCompleted(EPaso.Casa1_ConsigueSubs) && IsPasoCompleted(EPaso.Casa1_FinTutorial))
                return true;
        }
        else if (paso == Narrativa.EObjetivo.Casa1Guitarra)
        {
            // The guitar objective additionally hides once the concert end completes, even if no
            // guitar was bought.
            if (!IsPasoCompleted(EPaso.Casa1_GuitarraComprada) && IsPasoCompleted(EPaso.Casa1_Concierto) && !IsPasoCompleted(EPaso.Casa1_ConciertoFin))
                return true;
        }
        else if (paso == Narrativa.EObjetivo.Casa1Concierto)
        {
            // The concert objective appears only after the guitar step, so the two objectives take
            // turns.
            if (!IsPasoCompleted(EPaso.Casa1_ConciertoFin) && IsPasoCompleted(EPaso.Casa1_GuitarraComprada) && IsPasoCompleted(EPaso.Casa1_Concierto))
                return true;
        }
        else if (paso == Narrativa.EObjetivo.Casa1CompartirPiso)
        {
            if (!IsPasoCompleted(EPaso.Casa2_Inicio) && IsPasoCompleted(EPaso.Casa1_ConciertoFin))
                return true;
        }
        else if (paso == Narrativa.EObjetivo.Casa2_AsistirPresentacion)
        {
            if (!IsPasoCompleted(EPaso.Casa2_EventoblackBerryFin) && IsPasoCompleted(EPaso.Casa2_EventoblackBerry))
                return true;
        }
        else if (paso == Narrativa.EObjetivo.Casa2_ComprarMovil)
        {
            if (!IsPasoCompleted(EPaso.Casa2_EventoblackBerryBuy) && IsPasoCompleted(EPaso.Casa2_EventoblackBerryFin))
                return true;
        }
        else if (paso == Narrativa.EObjetivo.Casa2_PublicacionesMobil)
        {
            if (!IsPasoCompleted(EPaso.Casa2_BlackberryPublicaciones) && IsPasoCompleted(EPaso.Casa2_EventoblackBerryBuy))
                return true;
        }
        else if (paso == Narrativa.EObjetivo.Casa2_100KSubs)
        {
            if (!IsPasoCompleted(EPaso.Casa2_MasEspacio) && IsPasoCompleted(EPaso.Casa2_BlackberryPublicaciones))
                return true;
        }
        else if (paso == Narrativa.EObjetivo.Casa3ContrataColaborador)
        {
            if (!IsPasoCompleted(EPaso.Casa3_ColaboradorContratado) && IsPasoCompleted(EPaso.Casa3_ContrataColaborador))
                return true;
        }
        else if (paso == Narrativa.EObjetivo.Casa3Colaborador_5videos)
        {
            if (!IsPasoCompleted(EPaso.Casa3_NuevoPC) && IsPasoCompleted(EPaso.Casa3_ColaboradorContratado))
                return true;
        }
        else if (paso == Narrativa.EObjetivo.Casa3NuevoPC)
        {
            if (!IsPasoCompleted(EPaso.Casa3_NuevoPCComprado) && IsPasoCompleted(EPaso.Casa3_NuevoPC))
                return true;
        }
        else if (paso == Narrativa.EObjetivo.Casa3NuevoPC_10videos)
        {
            if (!IsPasoCompleted(EPaso.Casa3_Cambiar) && IsPasoCompleted(EPaso.Casa3_NuevoPCComprado))
                return true;
        }
        else if (paso == Narrativa.EObjetivo.Casa4_EntrarNetwork)
        {
            if (!IsPasoCompleted(EPaso.Casa4_AlgunaNetwork) && IsPasoCompleted(EPaso.Casa4_Inicio))
                return true;
        }
        else if (paso == Narrativa.EObjetivo.Casa4_AsistirPresentacion)
        {
            if (!IsPasoCompleted(EPaso.Casa4_PresentacionFin) && IsPasoCompleted(EPaso.Casa4_Presentacion))
                return true;
        }
        else if (paso == Narrativa.EObjetivo.Casa4_ComprarMovil)
        {
            if (!IsPasoCompleted(EPaso.Casa4_IPhoneBuy) && IsPasoCompleted(EPaso.Casa4_PresentacionFin))
                return true;
        }
        else if (paso == Narrativa.EObjetivo.Casa4_PublicacionesMobil)
        {
            if (!IsPasoCompleted(EPaso.Casa4_IPhoneSelfies) && IsPasoCompleted(EPaso.Casa4_IPhoneBuy))
                return true;
        }
        else if (paso == Narrativa.EObjetivo.Casa4_EntrarNetworkTop)
        {
            if (!IsPasoCompleted(EPaso.Casa4_Cambiar) && IsPasoCompleted(EPaso.Casa4_IPhoneSelfies))
                return true;
        }
        else if (paso == Narrativa.EObjetivo.Casa5NumeroUno)
        {
            if (!IsPasoCompleted(EPaso.Casa5_NumeroUno) && IsPasoCompleted(EPaso.Casa5_Inicio))
                return true;
        }
        else if (paso == Narrativa.EObjetivo.Casa5_Festival)
        {
            if (!IsPasoCompleted(EPaso.Casa5_FestivalFin) && IsPasoCompleted(EPaso.Casa5_NumeroUno))
                return true;
        }
        else if (paso == Narrativa.EObjetivo.Casa5Espacio)
        {
            // Stays visible across the move, until Casa6_Inicio completes.
            if (!IsPasoCompleted(EPaso.Casa6_Inicio) && IsPasoCompleted(EPaso.Casa5_FestivalFin))
                return true;
        }
        else if (paso == Narrativa.EObjetivo.Casa6GrupoCompleto)
        {
            if (!IsPasoCompleted(EPaso.Casa6_GrupoCompleto) && IsPasoCompleted(EPaso.Casa6_Inicio))
                return true;
        }
        else if (paso == Narrativa.EObjetivo.Casa6ConciertoEspacial)
        {
            if (!IsPasoCompleted(EPaso.Casa6_ConciertoEspacial) && IsPasoCompleted(EPaso.Casa6_GrupoCompleto))
                return true;
        }

        // Objectives not listed above, and listed ones outside their window, are not shown.
        return false;

    }

    /// <summary>
    /// The balance-sheet values are cast to int, which truncates any fractional part, for example
    /// 99.9 becomes 99.
    /// </summary>
    public override int RequisiteSubs_EndCasa2()
    {
        return (int)DAOExcel.Game_balance_narrativa.RequisitoSubscriptores_IrCasa3.Value;
    }

    public override int RequisiteVideos_ColabCasa3()
    {
        return (int)DAOExcel.Game_balance_narrativa.Casa3_MinVideosTo_NewPC.Value;
    }

    public override int RequisiteVideos_EndCasa3()
    {
        return (int)DAOExcel.Game_balance_narrativa.Casa3_MinVideosTo_NewHouse.Value;
    }

    public override int RequisiteMessagePublish_Casa2()
    {
        return (int)DAOExcel.Game_balance_narrativa.Casa2_MinblackberryPublications.Value;
    }

    public override int RequisiteSelfies_Casa4()
    {
        return (int)DAOExcel.Game_balance_narrativa.Casa4_MinSelfiesMade.Value;
    }
}
