/*
 * Runs the gaming-channel storyline as a chain of numbered steps spread over six houses. Game
 * hooks call CheckEmpezarPaso for the steps they may unlock. That method ignores the call while
 * loading, outside a house or for a completed step, then tests the step's own preconditions
 * (earlier steps done, subscribers, elapsed days, current house) and calls InitPaso. InitPaso
 * applies the step's effects, mostly chained popups whose callbacks mark the step completed
 * through parent and often check the next step at once. The CanAccess, discount and
 * IsVisualObjectiveActive queries read the same completion state, so feature gates and objectives
 * follow progress through the chain.
 */
using DAO;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Step progress is not held in this class: it is read through the base-class IsPasoStarted and
/// IsPasoCompleted and changed through parent. The only instance field is primerEncargoRef. Every
/// override here does one of three things: it routes an event to CheckEmpezarPaso, runs a step in
/// InitPaso, or answers a query from step completion.
/// </summary>
public class NarrativaGaming : NarrativaDefinition
{
    /// <summary>
    /// Each step is cast to int before it reaches the base class and parent, so the numeric value
    /// is the step's identity. Inserting or reordering members renumbers every later step, while
    /// appending after the last member leaves existing numbers unchanged. Listing order is not play
    /// order: the auxiliary members at the end are chained into earlier houses by the preconditions
    /// in CheckEmpezarPaso.
    /// </summary>
    public enum EPaso
    {
        None = 0,

        Casa1_Inicio,
        Casa1_Trabajar,
        Casa1_Encargo,
        Casa1_EncargoFin,

        Casa1_Congreso,
        Casa1_Examen,
        Casa1_CongresoFin,

        Casa1_Cambiar,

        Casa2_Inicio,
        Casa2_EventoblackBerry,
        Casa2_EventoblackBerryFin,
        Casa2_EventoblackBerryBuy,
        Casa2_Cambiar,

        Casa2_MasEspacio,
        Casa3_ContrataColaborador,
        Casa3_ColaboradorContratado,
        /// <summary>
        /// The explicit 18 leaves 17 unused, and numbering continues from here. So
        /// Casa3_NuevoPCComprado is 19, Casa6_Inicio is 31 and the last member, Casa1_ConsigueSubs,
        /// is 36.
        /// </summary>
        Casa3_NuevoPC = 18,
        Casa3_NuevoPCComprado,
        Casa3_Cambiar,

        Casa4_Inicio,
        Casa4_Presentacion,
        Casa4_PresentacionFin,
        Casa4_IPhoneBuy,
        Casa4_Cambiar,

        Casa5_Inicio,
        Casa5_Presentacion,
        Casa5_PresentacionFin,
        Casa5_NumeroUno,
        Casa5_Cambiar,

        Casa6_Inicio,

        // Auxiliares
        Casa2_BlackberryPublicaciones,
        /// <summary>
        /// Casa4_AlgunaNetwork sits between Casa4_Inicio and Casa4_Presentacion in the chain: it
        /// needs Casa4_Inicio completed, and Casa4_Presentacion needs it completed.
        /// </summary>
        Casa4_AlgunaNetwork,
        Casa4_IPhoneSelfies,
        /// <summary>
        /// Casa1_FinTutorial and Casa1_ConsigueSubs belong to the first house. Casa1_ConsigueSubs
        /// must be completed before Casa1_Encargo can start, and both steps update the
        /// narrativa_preencargo_1 objective.
        /// </summary>
        Casa1_FinTutorial,
        Casa1_ConsigueSubs,
    }

    /// <summary>
    /// Holds the story returned by parent.Createstory when Casa1_Encargo first runs; that step's
    /// popup callback accepts it. It is not filled from saved progress here, so on a fresh instance
    /// it is null and InitPaso fetches it again with GetCurrentStory, using the same id and day
    /// count.
    /// </summary>
    Story primerEncargoRef;

    public NarrativaGaming()
    {
        // parent is taken from the engine's narrativa at construction, so every parent call in
        // this class goes to that one object, and the engine must already hold it when this class
        // is built.
        parent = Engine.Get().narrativa;
    }

    /// <summary>
    /// Has no body. primerEncargoRef is not cleared here; it is only refilled in InitPaso when it
    /// is null.
    /// </summary>
    public override void Reset()
    {
    }

    /// <summary>
    /// These enum overloads only cast to int and forward to the base-class int versions, which
    /// keeps the branch code free of casts.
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
    /// Entry point for every event hook. It filters the call, finds the branch for the step, checks
    /// that step's own preconditions and calls InitPaso only when they hold. Otherwise it does
    /// nothing, so hooks may call it repeatedly. extraSuccess and extraNum pass through unchanged
    /// except where a branch replaces or drops them, as with the Casa 2 presentation result.
    /// </summary>
    public override void CheckEmpezarPaso(int pasoNum, bool extraSuccess = true, long extraNum = 0)
    {
        // While Game.instance.loading is set, every call returns here, so no step can start during
        // a load.
        if (Game.instance.loading)
            return;

        // Steps only start inside a house scene. Outside one the call is dropped, and a later hook
        // must ask again; OnLoadSceneEvent re-checks the house start steps.
        if (!Loader.IsInHouse())
            return;

        // Completed steps never restart, which makes repeated hook calls harmless. Steps that are
        // started but not completed fall through, so InitPaso can run again for them and relies on
        // IsPasoStarted guards to avoid repeating one-time effects.
        if (IsPasoCompleted(pasoNum))
            return;

        EPaso paso = (EPaso)pasoNum;

        // Day of the last step as reported by parent; only the Casa5_Presentacion branch reads it.
        float timeLastPaso = parent.GetTimeLastPaso();

        // CASA 1
        if (paso == EPaso.Casa1_Inicio)
        {
            // Casa1_Inicio, Casa1_Trabajar and Casa1_FinTutorial have no precondition beyond the
            // guards above, and InitPaso completes each of them at once.
            InitPaso(pasoNum, extraSuccess, extraNum);
        }
        else if (paso == EPaso.Casa1_Trabajar)
        {
            InitPaso(pasoNum, extraSuccess, extraNum);
        }
        else if (paso == EPaso.Casa1_FinTutorial)
        {
            InitPaso(pasoNum, extraSuccess, extraNum);
        }
        else if (paso == EPaso.Casa1_ConsigueSubs)
        {
            // Needs Casa1_Inicio completed and more subscribers than the configured
            // first-commission requirement. OnChannelStatsUpdateEvent and OnVideoEndEvent re-check
            // it as numbers change.
            if (IsPasoCompleted(EPaso.Casa1_Inicio) && parent.HaveMoreSubscribersThan(DAOExcel.Game_balance_narrativa.RequisitoSubscriptores_PrimerEncargo.Value))
            {
                InitPaso(pasoNum, extraSuccess, extraNum);
            }

        }
        else if (paso == EPaso.Casa1_Encargo)
        {
            // Waits a configured number of days after Casa1_ConsigueSubs. With ConsigueSubs on day
            // 10 and a wait of 3, the test 10 + 3 < day first holds on day 14, so the step starts
            // on the first check from day 14. OnNewDayEvent re-checks it every day.
            if (IsPasoCompleted(EPaso.Casa1_ConsigueSubs) && parent.GetDateOfPaso((int)EPaso.Casa1_ConsigueSubs) + DAOExcel.Game_balance_narrativa.Casa1_DiasEsperaEncargo.Value < parent.GetCurrentDay())
            {
                InitPaso(pasoNum, extraSuccess, extraNum);
            }
        }
        else if (paso == EPaso.Casa1_Congreso)
        {
            // Casa1_Congreso and Casa1_EncargoFin both need only Casa1_Encargo completed.
            if (IsPasoCompleted(EPaso.Casa1_Encargo))
            {
                InitPaso(pasoNum, extraSuccess, extraNum);
            }
        }
        else if (paso == EPaso.Casa1_Examen)
        {
            // Casa1_Examen has no precondition. The pass flag and mark arrive as extraSuccess and
            // extraNum, but InitPaso uses neither.
            InitPaso(pasoNum, extraSuccess, extraNum);
        }
        else if (paso == EPaso.Casa1_EncargoFin)
        {
            if (IsPasoCompleted(EPaso.Casa1_Encargo))
            {
                InitPaso(pasoNum, extraSuccess, extraNum);
            }
        }
        else if (paso == EPaso.Casa1_CongresoFin)
        {
            // Needs the congress step completed and the player in the first house before the
            // fair's past events are examined.
            if (IsPasoCompleted(EPaso.Casa1_Congreso) && parent.ImInHouse(Loader.Escenario.Casa1))
            {
                Events events = parent.GetPastEvents(DAOExcel.Game_balance_narrativa.Casa1_FeriaId.Value);

                // Normal case: a past fair event exists and its day is before today. Fallback:
                // there is no past event and more than 60 days have passed since Casa1_Congreso;
                // for example, a congress on day 5 qualifies from day 66. If a past event exists
                // but is dated today or later, neither branch runs.
                if (events.Count > 0 && events[0].Day < parent.GetCurrentDay())
                {
                    InitPaso(pasoNum, extraSuccess, extraNum); // normal
                }
                else if (events.Count <= 0 && parent.GetCurrentDay() - parent.GetDateOfPaso((int)EPaso.Casa1_Congreso) > 60) // si no asiste, el segundo evento no sale
                {
                    // The fallback omits extraNum, so InitPaso receives 0 here.
                    InitPaso(pasoNum, extraSuccess);
                }

            }
        }
        else if (paso == EPaso.Casa1_Cambiar)
        {
            // Needs the congress end step done and enough money to move from the first house.
            // OnAddMoneyEvent re-checks it each time money is added.
            if (IsPasoCompleted(EPaso.Casa1_CongresoFin) && parent.HaveMoneyToMoveFrom(HouseData.HouseType.HOUSE_ONE))
            {
                InitPaso(pasoNum, extraSuccess, extraNum);
            }
        }

        // CASA 2
        else if (paso == EPaso.Casa2_Inicio && parent.ImInHouse(Loader.Escenario.Casa2))
        {
            // The house test is in the branch header, so outside Casa2 this step matches no branch
            // and the call does nothing. The same holds for the other house start steps and for
            // Casa5_NumeroUno.
            InitPaso(pasoNum, extraSuccess, extraNum);
        }
        else if (paso == EPaso.Casa2_EventoblackBerry)
        {
            if (IsPasoCompleted(EPaso.Casa2_Inicio))
            {
                InitPaso(pasoNum, extraSuccess, extraNum);
            }
        }
        else if (paso == EPaso.Casa2_EventoblackBerryFin)
        {
            if (IsPasoCompleted(EPaso.Casa2_EventoblackBerry) && parent.ImInHouse(Loader.Escenario.Casa2))
            {
                // Looks up the presentation event for the Casa 2 device. Its day decides between
                // the normal and fallback paths, as for the congress above.
                DAO.Event e = parent.GetPresentationEvent(TechnologyDAO.EMobiles.Blackberry);

                if (e != null && e.Day < parent.GetCurrentDay())
                {
                    // Here e.Assisted is passed as extraNum. InitPaso stores it as text, and the
                    // Casa 2 discount check later accepts only the stored text "1". The fallback
                    // passes no extraNum, so it stores 0 and gives no discount.
                    InitPaso(pasoNum, extraSuccess, e.Assisted);
                }
                else if (e == null && parent.GetCurrentDay() - parent.GetDateOfPaso((int)EPaso.Casa2_EventoblackBerry) > 60) // si no asiste, el segundo evento no sale
                {
                    InitPaso(pasoNum, extraSuccess);
                }
            }
        }
        else if (paso == EPaso.Casa2_EventoblackBerryBuy)
        {
            // Unlike most branches, this one also requires that IsPasoStarted reports the step as
            // not yet started.
            if (!IsPasoStarted(EPaso.Casa2_EventoblackBerryBuy))
            {
                InitPaso(pasoNum, extraSuccess, extraNum);
            }
        }
        else if (paso == EPaso.Casa2_BlackberryPublicaciones)
        {
            // Needs the device-bought step completed and at least the configured number of social
            // posts. It is re-checked by OnSocialMediaMyMessage and on scene load while the player
            // is in Casa2.
            if (IsPasoCompleted(EPaso.Casa2_EventoblackBerryBuy) && parent.SocialMediaPublishCount() >= DAOExcel.Game_balance_narrativa.Casa2_MinblackberryPublications.Value)
            {
                InitPaso(pasoNum, extraSuccess, extraNum);
            }
        }
        else if (paso == EPaso.Casa2_MasEspacio)
        {
            // Needs the posts step and more subscribers than the Casa 3 requirement. InitPaso of
            // the posts step calls this check directly when its popup closes.
            if (IsPasoCompleted(EPaso.Casa2_BlackberryPublicaciones) && parent.HaveMoreSubscribersThan(DAOExcel.Game_balance_narrativa.RequisitoSubscriptores_IrCasa3.Value))
            {
                InitPaso(pasoNum, extraSuccess, extraNum);
            }
        }
        else if (paso == EPaso.Casa2_Cambiar)
        {
            // Needs only Casa2_MasEspacio. It is requested from OnChangeHouseEvent when the house
            // number is 1.
            if (IsPasoCompleted(EPaso.Casa2_MasEspacio))
            {
                InitPaso(pasoNum, extraSuccess, extraNum);
            }
        }

        // CASA3
        else if (paso == EPaso.Casa3_ContrataColaborador && parent.ImInHouse(Loader.Escenario.Casa3))
        {
            InitPaso(pasoNum, extraSuccess, extraNum);
        }
        else if (paso == EPaso.Casa3_ColaboradorContratado)
        {
            // Needs the hire request completed and GetNumberCollaborators above 1, so a count of 2
            // qualifies and 1 does not.
            if (IsPasoCompleted(EPaso.Casa3_ContrataColaborador) && parent.GetNumberCollaborators() > 1)
            {
                InitPaso(pasoNum, extraSuccess, extraNum);
            }
        }
        else if (paso == EPaso.Casa3_NuevoPC)
        {
            // Uses OR, so a collaborator count above 1 is enough even before
            // Casa3_ColaboradorContratado completes. CheckVideoProgress calls this with the
            // collaborator video count as extraNum.
            if (IsPasoCompleted(EPaso.Casa3_ColaboradorContratado) || parent.GetNumberCollaborators() > 1)
            {
                InitPaso(pasoNum, extraSuccess, extraNum);
            }
        }
        else if (paso == EPaso.Casa3_NuevoPCComprado)
        {
            // Needs the new-PC step, the player in Casa3 and more than one active computer.
            // OnNewPCPurchasedEvent and scene load re-check it.
            if (IsPasoCompleted(EPaso.Casa3_NuevoPC) && parent.ImInHouse(Loader.Escenario.Casa3) && parent.GetNumberComputersActive() > 1)
            {
                InitPaso(pasoNum, extraSuccess, extraNum);
            }
        }
        else if (paso == EPaso.Casa3_Cambiar)
        {
            // Within this class it is requested only by CheckVideoProgress, once enough videos
            // exist since the PC purchase step.
            if (IsPasoCompleted(EPaso.Casa3_NuevoPCComprado))
            {
                InitPaso(pasoNum, extraSuccess, extraNum);
            }
        }

        // CASA4
        else if (paso == EPaso.Casa4_Inicio && parent.ImInHouse(Loader.Escenario.Casa4))
        {
            // Casa4_Inicio also needs Casa3_Cambiar completed, so arriving in Casa4 alone is not
            // enough.
            if (IsPasoCompleted(EPaso.Casa3_Cambiar))
            {
                InitPaso(pasoNum, extraSuccess, extraNum);
            }
        }
        else if (paso == EPaso.Casa4_AlgunaNetwork)
        {
            if (IsPasoCompleted(EPaso.Casa4_Inicio))
            {
                InitPaso(pasoNum, extraSuccess, extraNum);
            }
        }
        else if (paso == EPaso.Casa4_Presentacion)
        {
            // Needs Casa4_AlgunaNetwork and current membership of any network. OnNewDayEvent
            // re-checks it daily while the player is in Casa4.
            if (IsPasoCompleted(EPaso.Casa4_AlgunaNetwork) && parent.ImInAnyNetwork())
            {
                InitPaso(pasoNum, extraSuccess, extraNum);
            }
        }
        else if (paso == EPaso.Casa4_PresentacionFin)
        {
            if (IsPasoCompleted(EPaso.Casa4_Presentacion) && parent.ImInHouse(Loader.Escenario.Casa4))
            {
                // Same normal and fallback split as the Casa 2 presentation, for the Casa 4
                // device. Here extraNum passes through unchanged.
                DAO.Event e = parent.GetPresentationEvent(TechnologyDAO.EMobiles.Iphone);

                if (e != null && e.Day < parent.GetCurrentDay())
                {
                    InitPaso(pasoNum, extraSuccess, extraNum);
                }
                else if (e == null && parent.GetCurrentDay() - parent.GetDateOfPaso((int)EPaso.Casa4_Presentacion) > 60) // si no asiste, el evento no sale
                {
                    InitPaso(pasoNum, extraSuccess);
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
            // Needs the Casa 4 device bought and at least the configured selfie count;
            // OnSelfieMade re-checks it.
            if (IsPasoCompleted(EPaso.Casa4_IPhoneBuy) && parent.NumSelfiesMade() >= DAOExcel.Game_balance_narrativa.Casa4_MinSelfiesMade.Value)
            {
                InitPaso(pasoNum, extraSuccess, extraNum);
            }
        }
        else if (paso == EPaso.Casa4_Cambiar)
        {
            // Needs Casa4_Inicio, more subscribers than the Casa 5 requirement and membership of
            // the best network. The channel stats, video end and network join hooks re-check it.
            if (IsPasoCompleted(EPaso.Casa4_Inicio) && parent.HaveMoreSubscribersThan(DAOExcel.Game_balance_narrativa.RequisitoSubscriptores_IrCasa5.Value) && parent.ImIntheBestNetwork())
            {
                InitPaso(pasoNum, extraSuccess, extraNum);
            }
        }

        // CASA 5
        else if (paso == EPaso.Casa5_Inicio && parent.ImInHouse(Loader.Escenario.Casa5))
        {
            // Casa5_Inicio needs Casa4_Cambiar completed as well as the player being in Casa5.
            if (IsPasoCompleted(EPaso.Casa4_Cambiar))
            {
                InitPaso(pasoNum, extraSuccess, extraNum);
            }
        }
        else if (paso == EPaso.Casa5_Presentacion && timeLastPaso + 5 < parent.GetCurrentDay())
        {
            // The header requires more than 5 days since the last step. With timeLastPaso at day
            // 40, the test 40 + 5 < day first holds on day 46. When it fails, no later branch
            // matches and the call does nothing.
            if (IsPasoCompleted(EPaso.Casa5_Inicio))
            {
                InitPaso(pasoNum, extraSuccess, extraNum);
            }
        }
        else if (paso == EPaso.Casa5_PresentacionFin)
        {
            if (IsPasoCompleted(EPaso.Casa5_Presentacion) && parent.ImInHouse(Loader.Escenario.Casa5))
            {
                // Same normal and fallback split for the Casa 5 device presentation.
                DAO.Event e = parent.GetPresentationEvent(TechnologyDAO.EMobiles.Samsung);

                if (e != null && e.Day < parent.GetCurrentDay())
                {
                    InitPaso(pasoNum, extraSuccess, extraNum);
                }
                else if (e == null && parent.GetCurrentDay() - parent.GetDateOfPaso((int)EPaso.Casa5_Presentacion) > 60) // si no asiste, el segundo evento no sale
                {
                    InitPaso(pasoNum, extraSuccess);
                }
            }
        }
        else if (paso == EPaso.Casa5_NumeroUno && parent.ImInHouse(Loader.Escenario.Casa5))
        {
            if (IsPasoCompleted(EPaso.Casa5_Inicio))
            {
                // A ranking of 1 or lower counts as first place. Any higher rank leaves the step
                // waiting for the next stats or video-end check.
                bool rank1 = parent.GetRanking() <= 1;

                if (rank1)
                    InitPaso(pasoNum, extraSuccess, extraNum);
            }
        }
        else if (paso == EPaso.Casa5_Cambiar)
        {
            // Needs first place reached and enough money to leave the fifth house; OnAddMoneyEvent
            // re-checks it.
            if (IsPasoCompleted(EPaso.Casa5_NumeroUno) && parent.HaveMoneyToMoveFrom(HouseData.HouseType.HOUSE_FIVE))
            {
                InitPaso(pasoNum, extraSuccess, extraNum);
            }
        }

        // CASA 6
        else if (paso == EPaso.Casa6_Inicio && parent.ImInHouse(Loader.Escenario.Casa6))
        {
            // Final step; being in Casa6 is its only condition.
            InitPaso(pasoNum, extraSuccess, extraNum);
        }
    }

    /// <summary>
    /// Applies a step's effects once its preconditions have passed. Most branches either complete
    /// at once with CompletarPaso, or call EmpezarPaso first and leave CompletarPaso to a popup
    /// callback. In the second case a step left started can reach this method again, so one-time
    /// effects such as creating stories and events or changing money sit inside IsPasoStarted
    /// guards. Nested popup callbacks run later, when the popups close, not in the order they are
    /// written.
    /// </summary>
    public override void InitPaso(int pasoNum, bool extraSuccess = true, long extraNum = 0)
    {
        // poner en pantalla el popup rival o player

        EPaso paso = (EPaso)pasoNum;

        if (paso == EPaso.Casa1_Inicio)
        {
            // The first three Casa1 steps complete immediately, with no popup.
            parent.CompletarPaso(pasoNum);
        }
        else if (paso == EPaso.Casa1_Trabajar)
        {
            parent.CompletarPaso(pasoNum);
        }
        else if (paso == EPaso.Casa1_FinTutorial)
        {
            parent.CompletarPaso(pasoNum);
            parent.UpdateObjetivos(Narrativa.EObjetivo.narrativa_preencargo_1, true);
        }
        else if (paso == EPaso.Casa1_ConsigueSubs)
        {
            parent.CompletarPaso(pasoNum);
            // Completion, the CPM screen and the objective update all happen in this order within
            // the same call.
            parent.ShowCPMScreen();
            parent.UpdateObjetivos(Narrativa.EObjetivo.narrativa_preencargo_1, true);
        }
        else if (paso == EPaso.Casa1_Encargo)
        {
            // The story is created only when the step is not yet started, so a re-run does not
            // create a second commission story.
            if (!IsPasoStarted(pasoNum))
            {
                // crear story
                primerEncargoRef = parent.Createstory(DAOExcel.Game_balance_narrativa.Casa1_EngargoId_Gaming.Value, DAOExcel.Game_balance_narrativa.Casa1_EngargoDias.Value);

                // guardar ref
                parent.EmpezarPaso(pasoNum);
            }

            // If this instance has not created the story itself, the field is null, so the
            // existing story is fetched by the same id and day count. The accept callback below
            // calls AcceptStory on it.
            if (primerEncargoRef == null)
            {
                // recupear ref tras ir al piso2
                primerEncargoRef = parent.GetCurrentStory(DAOExcel.Game_balance_narrativa.Casa1_EngargoId_Gaming.Value, DAOExcel.Game_balance_narrativa.Casa1_EngargoDias.Value);
            }

            // poner en pantalla el amigo que te ofrece el encargo
            parent.StartFriendComeHome(pasoNum, () =>
            {
                // The popup appears only after the friend arrives, through the StartFriendComeHome
                // callback. Closing it accepts the story, stops any AI talk, completes the step
                // and calls ResetLastPasoSpawned, in that order.
                parent.ShowPopupHomo(
                LocaleManager.getLiteral("narrativa_encargo_1_title"),
                LocaleManager.getLiteral("narrativa_encargo_1_1", "name", parent.GetYoutuberName()),
                (bool ok) =>
                {
                    primerEncargoRef.AcceptStory();

                    AI_Talk aiTalk = parent.GetAITalk();
                    if (aiTalk != null)
                        aiTalk.CancelTalk();

                    parent.CompletarPaso(pasoNum);
                    parent.ResetLastPasoSpawned();
                }
                );
            });
        }
        else if (paso == EPaso.Casa1_EncargoFin)
        {
            // The reward or penalty runs only while the step is not yet started, so running the
            // branch again does not apply it twice.
            if (!IsPasoStarted(pasoNum))
            {
                YoutuberController crappyControllerRef = Narrativa.GetYoutuberController();

                // dar el dinero al jugador y la relacion
                if (extraSuccess)
                {
                    // When extraSuccess is true the player gets 20 money; when false, the relation
                    // with the youtuber controller's ID drops by 0.5. The flag comes from the
                    // success value of OnFinEncargoEvent.
                    parent.AddMoney(20);
                }
                else
                {
                    parent.DecrementRelationLevel(crappyControllerRef.GetID(), 0.5f);
                }

                parent.EmpezarPaso(pasoNum);
            }

            // amigo vuelve a tu casa
            parent.StartFriendComeHome(pasoNum, () =>
            {
                // The popup's text key chooses the good or bad ending from the same extraSuccess
                // flag.
                parent.ShowPopupHomo(
                LocaleManager.getLiteral("narrativa_encargo_1_title"),
                LocaleManager.getLiteral(extraSuccess ? "narrativa_encargo_good_1" : "narrativa_encargo_bad_1", "name", parent.GetYoutuberName()),
                (bool ok) =>
                {
                    parent.CompletarPaso(pasoNum);
                    // Closing the popup completes this step and immediately checks Casa1_Congreso.
                    // That step needs only Casa1_Encargo completed.
                    CheckEmpezarPaso(EPaso.Casa1_Congreso);

                    // reset
                    parent.ResetLastPasoSpawned();

                    AI_Talk aiTalk = parent.GetAITalk();
                    if (aiTalk != null)
                        aiTalk.CancelTalk();
                }
                );
            });
        }
        else if (paso == EPaso.Casa1_Congreso)
        {
            // Fallback locale key used when the step is already started and no event is created.
            // Otherwise it is replaced by the created event's Name.
            string evento = "_presentacion";

            if (!IsPasoStarted(pasoNum))
            {
                YoutuberController youtuberControllerRef = Narrativa.GetYoutuberController();

                // crear feria de conferencia
                int ddDay = (int)Mathf.Max(parent.GetCurrentDay() + DAOExcel.Game_balance_narrativa.Casa1_DiasEsperaEvento.Value);
                // The event day is the current day plus the configured wait, cast to int, and days
                // 26 to 34 are pushed to 35. Day 20 with a wait of 8 gives 28, which becomes 35;
                // day 20 with a wait of 20 gives 40, which stays.
                if (ddDay >= 26 && ddDay <= 34)
                    ddDay = 35;

                // Creates the fair event on ddDay with the configured id and cost. The last
                // argument is the youtuber controller's ID with "_X_X" appended.
                DAO.Event e = parent.CreateEvent(DAOExcel.Game_balance_narrativa.Casa1_FeriaId.Value, DAOExcel.Game_balance_narrativa.Casa1_CostFeria.Value, ddDay, youtuberControllerRef.GetID() + "_X_X");
                evento = e.Name;

                // Unlike most event steps, this one completes inside the guard, before the popup
                // is shown. Closing the popup only starts the Evento post-tutorial.
                parent.CompletarPaso(pasoNum);
                parent.UpdateObjetivos(Narrativa.EObjetivo.Casa1Congreso, true);
            }

            // The cost shown in the popup is the same configured fee passed to CreateEvent,
            // formatted with 0 decimals.
            string t = LocaleManager.formatMoney(DAOExcel.Game_balance_narrativa.Casa1_CostFeria.Value, 0);

            parent.ShowPopupHomo(
                LocaleManager.getLiteral("narrativa_encargo_1_title"),
                LocaleManager.getLiteral("narrativa_encargo_2", "feria_name", LocaleManager.getLiteral(evento), "money", t),
                (bool ok2) =>
                {
                    Engine.Get().tutorial.StartPostTutorial(TutorialManager.PostTutorial.Evento);
                }
                );
        }
        else if (paso == EPaso.Casa1_Examen)
        {
            // no hay popup

            parent.CompletarPaso(pasoNum);

            // The exam step completes at once and then re-checks the congress if it is still open.
            // That check still requires Casa1_Encargo completed.
            if (!IsPasoCompleted(EPaso.Casa1_Congreso))
                CheckEmpezarPaso(EPaso.Casa1_Congreso);
        }
        else if (paso == EPaso.Casa1_CongresoFin)
        {
            // EmpezarPaso runs on every call here, with no IsPasoStarted guard, and completion
            // waits for the second popup.
            parent.EmpezarPaso(pasoNum);

            // Two popups follow in sequence: the congress result chosen by extraSuccess, then the
            // flat offer quoting HouseData.moneyReq[1]. Closing the second one stops AI talk,
            // completes the step, updates the congress objective and checks Casa1_Cambiar right
            // away.
            parent.StartFriendComeHome(pasoNum, () =>
            {
                parent.ShowPopupHomo(
                LocaleManager.getLiteral("narrativa_comp_piso_titulo"),
                LocaleManager.getLiteral(extraSuccess ? "narrativa_congreso_good" : "narrativa_congreso_bad", "name", parent.GetYoutuberName()),
                (bool ok1) =>
                {
                    // te ofrece un piso de dos habitaciones
                    string t = LocaleManager.formatMoney(HouseData.moneyReq[1]);

                    string text = LocaleManager.getLiteral("narrativa_comp_piso", "player_name", parent.GetYoutuberName(), "money", t);

                    parent.ShowPopupHomo(
                    LocaleManager.getLiteral("narrativa_comp_piso_titulo"),
                    text,
                    (bool ok2) =>
                    {
                        AI_Talk aiTalk = parent.GetAITalk();
                        if (aiTalk != null)
                            aiTalk.CancelTalk();

                        parent.CompletarPaso(pasoNum);
                        parent.UpdateObjetivos(Narrativa.EObjetivo.Casa1Congreso, true);
                        CheckEmpezarPaso(EPaso.Casa1_Cambiar);

                        // reset
                        parent.ResetLastPasoSpawned();
                    }
                    );

                }
                );
            });
        }
        else if (paso == EPaso.Casa1_Cambiar)
        {
            // no hay popup
            parent.CompletarPaso(pasoNum);
            // There is no popup; completion is followed by the House post-tutorial and the
            // shared-flat objective update.
            Engine.Get().tutorial.StartPostTutorial(TutorialManager.PostTutorial.House);
            parent.UpdateObjetivos(Narrativa.EObjetivo.Casa1CompartirPiso, true);
        }

        // CASA 2
        else if (paso == EPaso.Casa2_Inicio)
        {
            // poner en pantalla el popup
            parent.EmpezarPaso(pasoNum);

            // The welcome step starts now and completes when the rival popup closes. That close
            // also starts the Casa2Inicio post-tutorial, and OnTutorialCasa2InicioEnded then
            // checks the presentation step.
            parent.ShowPopupRival(
                LocaleManager.getLiteral(""),
                LocaleManager.getLiteral("narrativa_bienvenida_casa2_1"),
                (bool ok) =>
                {
                    parent.CompletarPaso(pasoNum);
                    parent.UpdateObjetivos(Narrativa.EObjetivo.Casa1CompartirPiso, true);
                    parent.StartPostTutorial(TutorialManager.PostTutorial.Casa2Inicio);
                }
                );

        }
        else if (paso == EPaso.Casa2_EventoblackBerry)
        {

            // The presentation is created only on the first run, with the youtuber controller's ID
            // as text and the configured cost and day offset. Re-runs only repeat the friend visit
            // and popup.
            if (!IsPasoStarted(pasoNum))
            {
                // crear evento
                YoutuberController youtuberControllerRef = Narrativa.GetYoutuberController();
                parent.CreatePresentationMobile(TechnologyDAO.EMobiles.Blackberry, youtuberControllerRef.GetID().ToString(), DAOExcel.Game_balance_narrativa.Casa2_CostPresentacion.Value, DAOExcel.Game_balance_narrativa.Casa2_PresentacionSumaDias.Value);


                // poner el evento
                parent.EmpezarPaso(pasoNum);
            }

            // spawnear amigo y hablarte
            parent.StartFriendComeHome(pasoNum, () =>
            {
                parent.ShowPopupHomo(
                    LocaleManager.getLiteral("presentacion"),
                    LocaleManager.getLiteral("narrativa_present_blackberry", "name", parent.GetYoutuberName()),
                    delegate (bool ok)
                    {
                        parent.CompletarPaso(pasoNum);

                        // rival se cancela el talk
                        AI_Talk ai = parent.GetAITalk();
                        if (ai != null)
                        {
                            ai.CancelTalk();
                        }

                        parent.ResetLastPasoSpawned();
                        // Closing the popup completes the step, stops AI talk and sets the
                        // attend-presentation objective. The end step is then checked daily, and
                        // on scene load while the player is in Casa2.
                        parent.UpdateObjetivos(Narrativa.EObjetivo.Casa2_AsistirPresentacion, true);
                    }
                    );
            });
        }
        else if (paso == EPaso.Casa2_EventoblackBerryFin)
        {
            // Stores extraNum as text under this step's name before anything else. The Casa 2
            // discount check reads this value and grants the discount only for "1", which the
            // normal path stores when e.Assisted is 1.
            parent.SetNarrativaInfo("Casa2_EventoblackBerryFin", extraNum.ToString());

            parent.EmpezarPaso(pasoNum);

            parent.ShowPopupRival(
                LocaleManager.getLiteral(""),
                LocaleManager.getLiteral("narrativa_comprar_movil_casa2_1"),
                (bool ok) =>
                {
                    float price = 0;
                    // The displayed price is technology item 69's Price, minus the configured
                    // discount when the discount check passes. If the item is missing, the price
                    // shown is 0.
                    Technology_item d = DAOExcel.Technology_item.getByid(69); // 69
                    if (d != null)
                    {
                        price = d.Price;

                        if (parent.CanDiscountBlackBerry())
                            price -= DAOExcel.Game_balance_narrativa.Blackberry_PresentationDiscount.Value;
                    }

                    string text = LocaleManager.getLiteral("narrativa_comprar_movil_casa2_2", "money", LocaleManager.formatMoney(price, 0));

                    parent.ShowPopupRival(
                        LocaleManager.getLiteral(""),
                        text ,
                        (bool ok2) =>
                        {
                            parent.CompletarPaso(pasoNum);

                            DAO.Event e = parent.GetPresentationEvent(TechnologyDAO.EMobiles.Blackberry);
                            // The Casa2_ComprarMovil objective receives true only when the
                            // presentation event exists and its Assisted equals 1.
                            parent.UpdateObjetivos(Narrativa.EObjetivo.Casa2_ComprarMovil, e != null && e.Assisted == 1);
                        }
                    );
                }
                );
        }
        else if (paso == EPaso.Casa2_EventoblackBerryBuy)
        {
            // Starts at once and completes after two rival popups; completion starts the Muro
            // post-tutorial and the publications objective. OnConfigureMobileEvent requests this
            // step when the Casa 2 device is configured.
            parent.EmpezarPaso(pasoNum);

            parent.ShowPopupRival(
                LocaleManager.getLiteral(""),
                LocaleManager.getLiteral("narrativa_publicaciones_casa2_1"),
                (bool ok) =>
                {
                    parent.ShowPopupRival(
                        LocaleManager.getLiteral(""),
                        LocaleManager.getLiteral("narrativa_publicaciones_casa2_2"),
                        (bool ok2) =>
                        {
                            parent.CompletarPaso(pasoNum);
                            parent.StartPostTutorial(TutorialManager.PostTutorial.Muro);
                            parent.UpdateObjetivos(Narrativa.EObjetivo.Casa2_PublicacionesMobil, true);
                        }
                        );
                }
                );
        }
        else if (paso == EPaso.Casa2_BlackberryPublicaciones)
        {
            parent.EmpezarPaso(pasoNum);

            // The popup quotes the Casa 3 subscriber requirement in short number format. Closing
            // it completes the step and checks Casa2_MasEspacio immediately, which starts only if
            // subscribers already exceed that requirement.
            string text = LocaleManager.getLiteral("narrativa_subs_casa2_1", "amount", LocaleManager.formatNumberShort(DAOExcel.Game_balance_narrativa.RequisitoSubscriptores_IrCasa3.Value, 0));

            parent.ShowPopupRival(
                LocaleManager.getLiteral(""),
                text,
                (bool ok) =>
                {
                    parent.CompletarPaso(pasoNum);
                    parent.UpdateObjetivos(Narrativa.EObjetivo.Casa2_100KSubs, true);
                    CheckEmpezarPaso(EPaso.Casa2_MasEspacio);
                }
                );
        }
        else if (paso == EPaso.Casa2_MasEspacio)
        {
            // Completes before any popup. GetFriendFace's sprite and data are not used; its
            // callback only shows the rival popup, whose close highlights the door.
            parent.CompletarPaso(pasoNum);

            UIController.instance.GetFriendFace(delegate (Sprite sprite, UnityEngine.Object data)
            {
                parent.ShowPopupRival(
                    "",
                    LocaleManager.getLiteral("narrativa_alcanza_100k_1", "amount", LocaleManager.formatNumberShort(DAOExcel.Game_balance_narrativa.RequisitoSubscriptores_IrCasa3.Value, 0)),
                    (bool ok) =>
                    {
                        parent.ShowDoorHighlight();
                    }
                    );
            });

            parent.UpdateObjetivos(Narrativa.EObjetivo.Casa2_100KSubs, true);

        }
        else if (paso == EPaso.Casa2_Cambiar)
        {
            // The step is not completed until the last of three nested popups closes: rival text,
            // a two-choice popup, then a confirmation. The choice result ok3 decides both the
            // relation change and the final text key.
            UIController.instance.GetFriendFace(delegate (Sprite sprite, UnityEngine.Object data)
            {
                parent.ShowPopupRival(
                    "",
                    LocaleManager.getLiteral("narrativa_alcanza_100k_2"),
                    (bool ok2) =>
                    {
                        parent.ShowPopupBi(
                            LocaleManager.getLiteral("narrativa_alcanza_100k_3_title"),
                            LocaleManager.getLiteral("narrativa_alcanza_100k_3", "name", parent.GetYoutuberName()),
                            (bool ok3) =>
                            {
                                // rival se cancela el talk
                                AI_Talk ai = parent.GetAITalk();
                                if (ai != null)
                                {
                                    ai.CancelTalk();
                                }
                                YoutuberController youtuberControllerRef = Narrativa.GetYoutuberController();
                                // Declining (ok3 false) sets the relation with the youtuber
                                // controller to Hater; accepting changes nothing here. Either way,
                                // the final popup completes the step and calls
                                // ChangeYoutuberHouse(2).
                                if (ok3)
                                {
                                }
                                else
                                {
                                    // reducir relación y alguna consecuencia
                                    parent.ChangeFriendRelation(youtuberControllerRef.GetID(), FriendData.EFriendRelation.Hater);
                                }

                                parent.ShowPopupHomo(
                                    LocaleManager.getLiteral("narrativa_alcanza_100k_3_title"),
                                    LocaleManager.getLiteral(ok3 ? "narrativa_alcanza_100k_conmigo" : "narrativa_alcanza_100k_solo"),
                                    delegate (bool ok4)
                                    {
                                        // completar paso
                                        parent.CompletarPaso(pasoNum);

                                        // cambiar al youtuber
                                        parent.ChangeYoutuberHouse(2); 
                                    }
                                    );
                            }
                            );
                    }
                    );
            });
        }

        // CASA 3
        else if (paso == EPaso.Casa3_ContrataColaborador)
        {
            // Starts at once, then makes collaborator candidate 1 a friend and sends that NPC
            // home. The NPC arrival callback only releases its talk AI.
            parent.EmpezarPaso(pasoNum);

            YoutuberController colabController = Narrativa.GetYoutuber_CollaboratorCandidate(1);

            parent.ChangeFriendRelation(colabController.GetID(), FriendData.EFriendRelation.Friend, true);

            parent.StartNPCComeHome(pasoNum, colabController, () =>
            {
                // rival se cancela el talk
                parent.ReleaseNPCTalkAI();
            });

            // These popups appear right away, not after the NPC arrives. Completion on the second
            // one starts the hire post-tutorial and the hire objective.
            parent.ShowPopupRival(
                    LocaleManager.getLiteral(""),
                    LocaleManager.getLiteral("narrativa_colaborador_1"),
                    (bool ok1) =>
                    {
                        parent.ShowPopupRival(
                        LocaleManager.getLiteral(""),
                        LocaleManager.getLiteral("narrativa_colaborador_2", "name", parent.GetYoutuberName()),
                        (bool ok2) =>
                        {
                            parent.CompletarPaso(pasoNum);
                            parent.UpdateObjetivos(Narrativa.EObjetivo.Casa3ContrataColaborador, true);
                            parent.StartPostTutorial(TutorialManager.PostTutorial.ContratarColaborador);
                        }
                        );
                    }
                );
        }
        else if (paso == EPaso.Casa3_ColaboradorContratado)
        {
            // Completes immediately. It is reached when the collaborator count exceeds 1, through
            // OnMoreThanOneCollaboratorEvent or scene load.
            parent.CompletarPaso(pasoNum);
            parent.StartPostTutorial(TutorialManager.PostTutorial.ColaboradorVideo);
            parent.UpdateObjetivos(Narrativa.EObjetivo.Casa3Colaborador_5videos, true);
        }
        else if (paso == EPaso.Casa3_NuevoPC)
        {
            // Completes before the popup, whose callback is empty.
            // Game.instance.CheckChangeFloorEvent is called right after the popup is shown.
            parent.CompletarPaso(pasoNum);
            parent.UpdateObjetivos(Narrativa.EObjetivo.Casa3NuevoPC, true);
            parent.ShowPopupRival(
                        LocaleManager.getLiteral(""),
                        LocaleManager.getLiteral("narrativa_nuevo_pc_1"),
                        (bool ok2) =>
                        {
                            
                        }
                    );

            Game.instance.CheckChangeFloorEvent();
        }
        else if (paso == EPaso.Casa3_NuevoPCComprado)
        {
            // Completes at once; CheckVideoProgress then counts videos from this step's date
            // toward Casa3_Cambiar.
            parent.CompletarPaso(pasoNum);
            parent.UpdateObjetivos(Narrativa.EObjetivo.Casa3NuevoPC_10videos, true);

            parent.ShowPopupRival(
                        LocaleManager.getLiteral(""),
                        LocaleManager.getLiteral("narrativa_nuevo_pc_2"),
                        (bool ok2) =>
                        {
                            
                        }
                    );
        }
        else if (paso == EPaso.Casa3_Cambiar)
        {
            // Completes first, then the rival popup highlights the door when closed.
            // CanAccessChangeHouse(2) reads this step.
            parent.CompletarPaso(pasoNum);

            parent.ShowPopupRival(
                        LocaleManager.getLiteral(""),
                        LocaleManager.getLiteral("narrativa_necesito_nuevos_colabs"),
                        (bool ok2) =>
                        {
                            parent.ShowDoorHighlight();
                        }
                    );

            parent.UpdateObjetivos(Narrativa.EObjetivo.Casa3NuevoPC_10videos, true);
        }

        // CASA 4
        else if (paso == EPaso.Casa4_Inicio)
        {
            // Completes before the three chained popups, and the objective update happens only
            // when the last one closes.
            parent.CompletarPaso(pasoNum);

            parent.ShowPopupRival(
                        LocaleManager.getLiteral(""),
                        LocaleManager.getLiteral("narrativa_network_1", "name", parent.GetYoutuberName()),
                        (bool ok) =>
                        {
                            parent.ShowPopupRival(
                                        LocaleManager.getLiteral(""),
                                        LocaleManager.getLiteral("narrativa_network_2", "name", parent.GetYoutuberName()),
                                        (bool ok2) =>
                                        {
                                            parent.ShowPopupRival(
                                                        LocaleManager.getLiteral(""),
                                                        LocaleManager.getLiteral("narrativa_network_3", "name", parent.GetYoutuberName()),
                                                        (bool ok3) =>
                                                        {
                                                            parent.UpdateObjetivos(Narrativa.EObjetivo.Casa4_EntrarNetwork, true);
                                                        }
                                                    );

                                        }
                                    );
                        }
                    );
        }
        else if (paso == EPaso.Casa4_AlgunaNetwork)
        {
            // Completes and immediately checks Casa4_Presentacion, which also needs membership of
            // some network.
            parent.CompletarPaso(pasoNum);
            parent.UpdateObjetivos(Narrativa.EObjetivo.Casa4_EntrarNetwork, true);
            CheckEmpezarPaso(EPaso.Casa4_Presentacion);
        }
        else if (paso == EPaso.Casa4_Presentacion)
        {
            // This is the friend record for the youtuber controller. Its Relation value 7 switches
            // both the event id to "X" and the popup text to the hater key.
            YoutuberController youtuberControllerRef = Narrativa.GetYoutuberController();

            Friend_data almacen = parent.GetFriend(youtuberControllerRef.GetID());

            if (!IsPasoStarted(pasoNum))
            {
                // crear evento
                string evento = youtuberControllerRef.GetID().ToString();
                if (almacen.Relation == 7)
                    evento = "X";

                // Event creation runs only on the first run, and the presentation uses the Casa 4
                // cost and day offset.
                parent.CreatePresentationMobile(TechnologyDAO.EMobiles.Iphone, evento, DAOExcel.Game_balance_narrativa.Casa4_CostPresentacion.Value, DAOExcel.Game_balance_narrativa.Casa4_PresentacionSumaDias.Value);

                // poner el evento
                parent.EmpezarPaso(pasoNum);
            }



            string textito = "narrativa_present_appeal_amigo";
            if (almacen.Relation == 7)
            {
                textito = "narrativa_present_appeal_hater_1";
            }

            parent.StartFriendComeHome(pasoNum, () =>
            {
                // aparece popup ir a presentacion
                parent.ShowPopupHomo(
                LocaleManager.getLiteral("presentacion"),
                LocaleManager.getLiteral(textito, "name", parent.GetYoutuberName()),
                delegate (bool ok)
                {
                    // rival se cancela el talk
                    AI_Talk ai = parent.GetAITalk();
                    if (ai != null)
                    {
                        ai.CancelTalk();
                    }

                    parent.CompletarPaso(pasoNum);
                    parent.UpdateObjetivos(Narrativa.EObjetivo.Casa4_AsistirPresentacion, true);
                }
                );


            });
        }
        else if (paso == EPaso.Casa4_PresentacionFin)
        {
            // The guarded block stores the event's Payed value as text and adds 100 money when it
            // is 1; with no event it stores 0. Because it runs only on the first run, the bonus is
            // not paid again.
            if (!IsPasoStarted(pasoNum))
            {
                DAO.Event e = parent.GetPresentationEvent(TechnologyDAO.EMobiles.Iphone);


                // e.Payed is cast to int. The Casa 4 discount check grants the discount only when
                // this stored text is "1".
                int profitFull = (int)(e != null ? e.Payed : 0);

                parent.SetNarrativaInfo("Casa4_PresentacionFin", profitFull.ToString());

                if (profitFull == 1)
                    parent.AddMoney(100);
                    
                parent.EmpezarPaso(pasoNum);
            }

            YoutuberController youtuberControllerRef = Narrativa.GetYoutuberController();

            Friend_data almacen = parent.GetFriend(youtuberControllerRef.GetID()); 

            float price = 0;
            // The price is technology item 70's Price, minus the configured discount when the Casa
            // 4 discount check passes; it is 0 if the item is missing.
            Technology_item d = DAOExcel.Technology_item.getByid(70);
            if (d != null)
            {
                price = d.Price;
                if (parent.CanDiscountIPhone())
                {
                    price -= DAOExcel.Game_balance_narrativa.IPhone_PresentationDiscount.Value;
                } 
            }

            string narrativetext = LocaleManager.getLiteral("narrativa_present_end_iphone_discount", "money", LocaleManager.formatMoney(price, 0));

            // With Relation 7 and at least two collaborators, the friend comes home, one
            // collaborator is removed and then the price popup appears. With Relation 7 and fewer
            // than two collaborators, no popup is shown. Any other relation shows the price popup
            // directly.
            if (almacen.Relation == 7)
            {
                int numCollabs = parent.GetNumberCollaborators();

                // player pierde amigo
                if (numCollabs >= 2)
                {
                    parent.StartFriendComeHome(pasoNum, () =>
                    {
                        parent.ShowPopupHomo(
                            LocaleManager.getLiteral(""),
                            LocaleManager.getLiteral("narrativa_present_appeal_hater_2", "name", parent.GetYoutuberName()),
                            (bool ok) =>
                            {
                                // player pierde amigo
                                parent.RemoveOneCollaborator();

                                // rival se cancela el talk
                                AI_Talk ai = parent.GetAITalk();
                                if (ai != null)
                                {
                                    ai.CancelTalk();
                                }

                                parent.ShowPopupRival(
                                    LocaleManager.getLiteral(""),
                                    narrativetext,
                                    null
                                );
                            }
                        );
                    });
                }
            }
            else
            {

                parent.ShowPopupRival(
                    LocaleManager.getLiteral(""),
                    narrativetext,
                    (bool ok3) =>
                    {
                    }
                );
            }

            // Completion and the buy objective happen right away, before any popup closes and
            // before the friend arrives.
            parent.CompletarPaso(pasoNum);
            parent.UpdateObjetivos(Narrativa.EObjetivo.Casa4_ComprarMovil, true);

        }
        else if (paso == EPaso.Casa4_IPhoneBuy)
        {
            // popup starting talk
            parent.ShowPopupRival(
                    LocaleManager.getLiteral(""),
                    LocaleManager.getLiteral("narrativa_iphone_buy"),
                    (bool ok2) =>
                    {
                        // Completes when the rival popup closes and starts the Selfie
                        // post-tutorial. OnConfigureMobileEvent requests this step for the Casa 4
                        // device.
                        parent.CompletarPaso(pasoNum);
                        parent.StartPostTutorial(TutorialManager.PostTutorial.Selfie);
                        parent.UpdateObjetivos(Narrativa.EObjetivo.Casa4_PublicacionesMobil, true);
                    }
            );
        }
        else if (paso == EPaso.Casa4_IPhoneSelfies)
        {
            // Completes first; the network-top objective is updated only when the popup closes.
            parent.CompletarPaso(pasoNum);

            parent.ShowPopupHomo(
                        LocaleManager.getLiteral("presentacion"),
                        LocaleManager.getLiteral("narrativa_network_objetivo", "name", parent.GetYoutuberName()),
                        (bool ok) =>
                        {
                            parent.UpdateObjetivos(Narrativa.EObjetivo.Casa4_EntrarNetworkTop, true);
                        }
                   );

        }
        else if (paso == EPaso.Casa4_Cambiar)
        {
            // Completes and updates the objective first; the rival popup then highlights the door
            // when closed.
            parent.CompletarPaso(pasoNum);
            parent.UpdateObjetivos(Narrativa.EObjetivo.Casa4_EntrarNetworkTop, true);
            // popup starting talk
            parent.ShowPopupRival(
                    LocaleManager.getLiteral(""),
                    LocaleManager.getLiteral("narrativa_network_objetivo_cumplido"),
                    (bool ok2) =>
                    {
                        parent.ShowDoorHighlight();
                    }
            );
        }

        // CASA 5
        else if (paso == EPaso.Casa5_Inicio)
        {
            // popup there you are
            parent.ShowPopupRival(
                    "",
                    LocaleManager.getLiteral("narrativa_rank1"),
                    (bool ok2) =>
                    {
                        
                    }
            );

            // Completes right after the popup is shown; the popup's callback is empty.
            parent.CompletarPaso(pasoNum);
            parent.UpdateObjetivos(Narrativa.EObjetivo.Casa5NumeroUno, true);
        }
        else if (paso == EPaso.Casa5_Presentacion)
        {
            // crear evento
            parent.CreatePresentationMobile(TechnologyDAO.EMobiles.Samsung, "X", DAOExcel.Game_balance_narrativa.Casa5_CostPresentacion.Value, DAOExcel.Game_balance_narrativa.Casa4_PresentacionSumaDias.Value);
            // Creates the Casa 5 presentation with event id "X", the Casa 5 cost and the Casa 4
            // day offset, then completes with no popup.
            parent.CompletarPaso(pasoNum);
        }
        else if (paso == EPaso.Casa5_PresentacionFin)
        {
            DAO.Event e = parent.GetPresentationEvent(TechnologyDAO.EMobiles.Samsung);


            // Stores e.Payed as text under this step's name, or 0 when no event exists, and
            // completes. No money is added here, unlike the Casa 4 end step.
            int profitFull = (int)(e != null ? e.Payed : 0);

            parent.SetNarrativaInfo("Casa5_PresentacionFin", profitFull.ToString());
            parent.CompletarPaso(pasoNum);
        }
        else if (paso == EPaso.Casa5_NumeroUno)
        {
            // The congratulation popup, EmpezarPaso and the Casa5Espacio objective run only on the
            // first run; the friend visit below runs every time.
            if (!IsPasoStarted(pasoNum))
            {
                // felicidades, has llegado a numero 1
                parent.ShowPopupRival(
                    "",
                    LocaleManager.getLiteral("narrativa_rank1_objetivo_cumplido"),
                    (bool ok2) =>
                    {
                        
                    }
                );

                parent.EmpezarPaso(pasoNum);
                parent.UpdateObjetivos(Narrativa.EObjetivo.Casa5Espacio, true);
            }

            parent.StartFriendComeHome(pasoNum, () =>
            {
                YoutuberController youtuberControllerRef = Narrativa.GetYoutuberController();

                Friend_data almacen = parent.GetFriend(youtuberControllerRef.GetID());

                // es_amigo is true when a friend record exists and its Relation is not 7, so a
                // missing record counts as false.
                bool es_amigo =
                    almacen != null &&
                    almacen.Relation != 7;

                string text1 = "";
                string text2 = "";
                string titleText = LocaleManager.getLiteral("_title_casa_5");

                YoutuberController youtuberRankingRef = YoutuberDAO.GetYoutuberAtRanking(2);
                // Uses the name of the youtuber at ranking 2, or a fixed fallback name when
                // GetYoutuberAtRanking(2) returns null.
                string idNumero2 = (youtuberRankingRef == null) ? "Zarek" : youtuberRankingRef.name;

                if (es_amigo)
                {
                    text1 = LocaleManager.getLiteral("narrativa_rank1_amigo_1", "name", parent.GetYoutuberName());
                    text2 = LocaleManager.getLiteral("narrativa_rank1_amigo_2", "name_youtuber_2", idNumero2);
                }
                else
                {
                    text1 = LocaleManager.getLiteral("narrativa_rank1_hater_1", "name", parent.GetYoutuberName());
                    text2 = LocaleManager.getLiteral("narrativa_rank1_hater_2", "name_youtuber_2", idNumero2);
                }

                // Two popups follow in sequence, with texts picked by es_amigo. Closing the second
                // one only stops AI talk.
                parent.ShowPopupHomo(
                    titleText,
                    text1,
                    (bool ok2) =>
                    {

                        parent.ShowPopupHomo(
                            titleText,
                            text2,
                            (bool ok3) =>
                            {
                                // rival se cancela el talk
                                AI_Talk ai = parent.GetAITalk();
                                if (ai != null)
                                {
                                    ai.CancelTalk();
                                }
                            }
                          );

                    }
                );

                // Completion happens inside the arrival callback, right after the first popup is
                // shown, not when the popups are closed.
                parent.CompletarPaso(pasoNum);



            });
        }
        else if (paso == EPaso.Casa5_Cambiar)
        {
            // Completes first. CanAccessChangeHouse(4) depends on Casa5_NumeroUno, not on this
            // step.
            parent.CompletarPaso(pasoNum);


            parent.ShowPopupRival(
                    LocaleManager.getLiteral(""),
                    LocaleManager.getLiteral("narrativa_rank1_espacio_objetivo_cumplido"),
                    (bool ok2) =>
                    {
                        parent.ShowDoorHighlight();
                    }
            );
        }

        // CASA 6
        else if (paso == EPaso.Casa6_Inicio)
        {
            // Last step: it completes, updates the Casa5Espacio objective, shows two rival popups
            // and unlocks ACH_YOU_COMPLETE immediately, without waiting for the popups.
            parent.CompletarPaso(pasoNum);
            parent.UpdateObjetivos(Narrativa.EObjetivo.Casa5Espacio, true);

            parent.ShowPopupRival(
                LocaleManager.getLiteral(""),
                LocaleManager.getLiteral("narrativa_gestiona_casa6_1"),
                (bool ok2) =>
                {
                    parent.ShowPopupRival(
                    LocaleManager.getLiteral(""),
                    LocaleManager.getLiteral("narrativa_gestiona_casa6_2"),
                    (bool ok4) =>
                    {

                    }
                    );
                }
            );

            Logros.Unlock(Logros.LogroID.ACH_YOU_COMPLETE);

        }
    }

    /// <summary>
    /// Runs when a scene loads, to resume pending steps. Every house start step is requested, but
    /// the house conditions in CheckEmpezarPaso let only the current house's one through. The
    /// remaining calls re-check steps whose conditions can already hold when the scene opens.
    /// </summary>
    public override void OnLoadSceneEvent()
    {
        CheckEmpezarPaso(EPaso.Casa1_Inicio);
        CheckEmpezarPaso(EPaso.Casa2_Inicio);
        CheckEmpezarPaso(EPaso.Casa3_ContrataColaborador);
        CheckEmpezarPaso(EPaso.Casa4_Inicio);
        CheckEmpezarPaso(EPaso.Casa5_Inicio);
        CheckEmpezarPaso(EPaso.Casa6_Inicio);
        CheckEmpezarPaso(EPaso.Casa1_Encargo);

        // When the fair has past events, the first one's Payed value sets the congress end step's
        // success flag; a value of 1 means true.
        Events events = parent.GetPastEvents(DAOExcel.Game_balance_narrativa.Casa1_FeriaId.Value);
        if(events.Count > 0)
        {
            if(events[0] == null)
            {
                Debug.LogError("es null");
            }
            CheckEmpezarPaso(EPaso.Casa1_CongresoFin, events[0].Payed == 1);
        }

        // Once the commission end is done, the congress is re-checked. In this class its only
        // other triggers are the commission end popup and Casa1_Examen.
        if (IsPasoCompleted(EPaso.Casa1_EncargoFin))
        {
            CheckEmpezarPaso(EPaso.Casa1_Congreso);
        }

        CheckEmpezarPaso(EPaso.Casa1_Cambiar);


        // Collaborator and active computer counts may already meet their thresholds when the scene
        // opens.
        CheckEmpezarPaso(EPaso.Casa3_ColaboradorContratado);
        CheckEmpezarPaso(EPaso.Casa3_NuevoPCComprado);

        // Presentation end steps are re-checked only while the player is in the matching house and
        // after the presentation step has completed.
        if (parent.ImInHouse(Loader.Escenario.Casa2))
        {
            if (IsPasoCompleted(EPaso.Casa2_EventoblackBerry))
            {
                CheckEmpezarPaso(EPaso.Casa2_EventoblackBerryFin);
            }
        }

        if (parent.ImInHouse(Loader.Escenario.Casa2))
        {
            if (!IsPasoCompleted(EPaso.Casa2_BlackberryPublicaciones))
            {
                CheckEmpezarPaso(EPaso.Casa2_BlackberryPublicaciones);
            }
        }

        if (parent.ImInHouse(Loader.Escenario.Casa4))
        {
            if (IsPasoCompleted(EPaso.Casa4_Presentacion))
            {
                CheckEmpezarPaso(EPaso.Casa4_PresentacionFin);
            }
        }

        if (parent.ImInHouse(Loader.Escenario.Casa5))
        {
            if (IsPasoCompleted(EPaso.Casa5_Presentacion))
            {
                CheckEmpezarPaso(EPaso.Casa5_PresentacionFin);
            }
        }

        // Video counts for Casa 3 are evaluated on load, as well as on video publish and video
        // end.
        CheckVideoProgress();
    }

    /// <summary>
    /// Daily checks cover the day-based conditions: the commission wait, the network presentation,
    /// the 5-day gap before Casa5_Presentacion and the 60-day fallback of each presentation end
    /// step.
    /// </summary>
    public override void OnNewDayEvent()
    {
        CheckEmpezarPaso(EPaso.Casa1_Encargo);

        if (parent.ImInHouse(Loader.Escenario.Casa4))
        {
            CheckEmpezarPaso(EPaso.Casa4_Presentacion);
        }

        if (parent.ImInHouse(Loader.Escenario.Casa5))
        {
            CheckEmpezarPaso(EPaso.Casa5_Presentacion);
        }

        // Each end step is checked while its presentation step is completed and the end step is
        // not; CheckEmpezarPaso adds the house requirement itself.
        if (IsPasoCompleted(EPaso.Casa2_EventoblackBerry) && !IsPasoCompleted(EPaso.Casa2_EventoblackBerryFin))
        {
            CheckEmpezarPaso(EPaso.Casa2_EventoblackBerryFin);
        }

        if (IsPasoCompleted(EPaso.Casa4_Presentacion) && !IsPasoCompleted(EPaso.Casa4_PresentacionFin))
        {
            CheckEmpezarPaso(EPaso.Casa4_PresentacionFin);
        }

        if (IsPasoCompleted(EPaso.Casa5_Presentacion) && !IsPasoCompleted(EPaso.Casa5_PresentacionFin))
        {
            CheckEmpezarPaso(EPaso.Casa5_PresentacionFin);
        }

    }

    public override void OnNewHourEvent()
    {

    }

    /// <summary>
    /// Subscriber-based and ranking-based steps are re-checked whenever channel stats change;
    /// OnVideoEndEvent repeats the same list.
    /// </summary>
    public override void OnChannelStatsUpdateEvent()
    {
        CheckEmpezarPaso(EPaso.Casa1_ConsigueSubs);
        CheckEmpezarPaso(EPaso.Casa1_Encargo);
        CheckEmpezarPaso(EPaso.Casa2_EventoblackBerry);
        CheckEmpezarPaso(EPaso.Casa2_MasEspacio);
        CheckEmpezarPaso(EPaso.Casa4_Cambiar);
        CheckEmpezarPaso(EPaso.Casa5_NumeroUno);
    }

    public override void OnMoreThanOneCollaboratorEvent()
    {
        CheckEmpezarPaso(EPaso.Casa3_ColaboradorContratado);
    }

    /// <summary>
    /// totalmoney is not used; both money-based move steps check affordability through parent.
    /// </summary>
    public override void OnAddMoneyEvent(float totalmoney)
    {
        CheckEmpezarPaso(EPaso.Casa1_Cambiar);
        CheckEmpezarPaso(EPaso.Casa5_Cambiar);
    }

    /// <summary>
    /// payed becomes extraSuccess for every end step listed here, but among them only the congress
    /// end step uses the flag, to pick its popup text.
    /// </summary>
    public override void OnEventNotGoingEvent(bool payed)
    {
        CheckEmpezarPaso(EPaso.Casa1_CongresoFin, payed);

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

    public override void OnVideoPublishEvent()
    {
        CheckVideoProgress();
    }

    public override void OnVideoEndEvent()
    {
        CheckEmpezarPaso(EPaso.Casa1_ConsigueSubs);
        CheckEmpezarPaso(EPaso.Casa1_Encargo);
        CheckEmpezarPaso(EPaso.Casa2_EventoblackBerry);
        CheckEmpezarPaso(EPaso.Casa2_MasEspacio);
        CheckEmpezarPaso(EPaso.Casa4_Cambiar);
        CheckEmpezarPaso(EPaso.Casa5_NumeroUno);

        CheckVideoProgress();
    }

    /// <summary>
    /// Acts only in Casa3. Before the new-PC step, it counts gaming-channel videos from
    /// collaborators for the player's youtuber ID and passes the count on as extraNum. After the PC
    /// purchase, it counts gaming videos since that step's date for the move step. With a threshold
    /// of 5, five videos fire the check and four do not.
    /// </summary>
    void CheckVideoProgress()
    {
        if (parent.ImInHouse(Loader.Escenario.Casa3))
        {
            if (IsPasoCompleted(EPaso.Casa3_ContrataColaborador) && !IsPasoCompleted(EPaso.Casa3_NuevoPC))
            {
                List<Video> videoList = parent.GetVideosDoneFromCollaborators(ChannelDAO.getChannel(ChannelDAO.ChannelType.Gaming).Id, parent.GetYoutuberID());
                if (videoList != null && videoList.Count >= DAOExcel.Game_balance_narrativa.Casa3_MinVideosTo_NewPC.Value)
                {
                    CheckEmpezarPaso(EPaso.Casa3_NuevoPC, true, videoList.Count);
                }
            }

            if (IsPasoCompleted(EPaso.Casa3_NuevoPCComprado))
            {
                // The recorded day of the PC purchase step is the lower bound for counting videos
                // toward the move.
                float timeBuyNewPC = parent.GetDateOfPaso((int)EPaso.Casa3_NuevoPCComprado);
                List<Video> videoList = parent.GetVideosDoneSinceDate(ChannelDAO.getChannel(ChannelDAO.ChannelType.Gaming).Id, timeBuyNewPC);
                if (videoList != null && videoList.Count >= DAOExcel.Game_balance_narrativa.Casa3_MinVideosTo_NewHouse.Value)
                {
                    CheckEmpezarPaso(EPaso.Casa3_Cambiar);
                }
            }
        }
    }

    /// <summary>
    /// Joining a network can satisfy both the any-network step and the best-network part of
    /// Casa4_Cambiar.
    /// </summary>
    public override void OnJoinedNetworkEvent()
    {
        CheckEmpezarPaso(EPaso.Casa4_AlgunaNetwork);
        CheckEmpezarPaso(EPaso.Casa4_Cambiar);
    }

    /// <summary>
    /// success becomes extraSuccess and idFriend becomes extraNum; the commission end step uses
    /// only the flag.
    /// </summary>
    public override void OnFinEncargoEvent(bool success, long idFriend)
    {
        CheckEmpezarPaso(EPaso.Casa1_EncargoFin, success, idFriend);
    }

    public override void OnChangeExperienceEvent()
    {

    }

    public override void OnCanGoWorkEvent()
    {
        CheckEmpezarPaso(EPaso.Casa1_Trabajar);
    }

    public override void OnNewPCPurchasedEvent()
    {
        CheckEmpezarPaso(EPaso.Casa3_NuevoPCComprado);
    }

    /// <summary>
    /// pass and mark are forwarded, but the exam step completes whatever their values are.
    /// </summary>
    public override void OnExamDoneEvent(bool pass, int mark)
    {
        CheckEmpezarPaso(EPaso.Casa1_Examen, pass, mark);
    }

    /// <summary>
    /// Configuring the Casa 4 device requests its buy step, and the Casa 2 device requests its own
    /// buy step; the Casa 5 device requests nothing.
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

        }
    }

    /// <summary>
    /// House number 1 maps to Casa2_Cambiar, matching CanAccessChangeHouse, where 1 maps to a Casa2
    /// step.
    /// </summary>
    public override void OnChangeHouseEvent(int currentHouseNum)
    {
        if (currentHouseNum == 1)
        {
            CheckEmpezarPaso(EPaso.Casa2_Cambiar);
        }
    }

    public override void OnNewInstrumentPurchasedEvent(InstrumentDAO.Instrument instrumentType)
    {

    }

    public override void OnNewUtensilioPurchasedEvent(UtensilioDAO.Utensilio utensilioType)
    {

    }

    public override void OnSocialMediaMyMessage()
    {
        CheckEmpezarPaso(EPaso.Casa2_BlackberryPublicaciones);
    }

    public override void OnSelfieMade()
    {
        CheckEmpezarPaso(EPaso.Casa4_IPhoneSelfies);
    }

    public override void OnFintutorialInicial()
    {
        CheckEmpezarPaso(EPaso.Casa1_FinTutorial);
    }

    /// <summary>
    /// The Casa 2 welcome step starts this tutorial, so the presentation step follows when the
    /// tutorial ends.
    /// </summary>
    public override void OnTutorialCasa2InicioEnded()
    {
        CheckEmpezarPaso(EPaso.Casa2_EventoblackBerry);
    }

    /// <summary>
    /// Each of these feature gates returns whether one step is completed, so the feature opens as
    /// soon as that step completes.
    /// </summary>
    public override bool CanAccessEncargos()
    {
        return IsPasoCompleted(EPaso.Casa1_EncargoFin);
    }

    public override bool CanAccessTrabajo()
    {
        return IsPasoCompleted(EPaso.Casa1_Trabajar);
    }

    public override bool CanAccessPresentations()
    {
        return IsPasoCompleted(EPaso.Casa2_EventoblackBerryFin);
    }

    public override bool CanAccessFerias()
    {
        return IsPasoCompleted(EPaso.Casa1_CongresoFin);
    }

    public override bool CanAccessBlackBerry()
    {
        return IsPasoCompleted(EPaso.Casa2_EventoblackBerryFin);
    }

    /// <summary>
    /// Reads the text stored by the Casa 2 presentation end step. Only the exact string "1" gives
    /// the discount; a missing entry gives none.
    /// </summary>
    public override bool CanDiscountBlackBerry()
    {
        Player_data e = parent.GetNarrativaInfo("Casa2_EventoblackBerryFin");

        return e != null && e.Value_field == "1";
    }

    /// <summary>
    /// Same rule, applied to the text stored by Casa4_PresentacionFin, which holds e.Payed.
    /// </summary>
    public override bool CanDiscountIPhone()
    {
        Player_data e = parent.GetNarrativaInfo("Casa4_PresentacionFin");

        return e != null && e.Value_field == "1";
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
    /// Maps the current house index to the step that unlocks moving on: 0 to Casa1_Cambiar, 1 to
    /// Casa2_MasEspacio, 2 to Casa3_Cambiar, 3 to Casa4_Cambiar and 4 to Casa5_NumeroUno. 5 or any
    /// other number returns false.
    /// </summary>
    public override bool CanAccessChangeHouse(int numCurrentHouse)
    {
        if (numCurrentHouse == 0)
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
            return IsPasoCompleted(EPaso.Casa5_NumeroUno);
        }

        return false;
    }

    /// <summary>
    /// Returns false only while the commission step is started but not completed, that is, between
    /// its EmpezarPaso call and the accept popup.
    /// </summary>
    public override bool CanAccessWhenTutorial()
    {
        if (IsPasoStarted(EPaso.Casa1_Encargo) && !IsPasoCompleted(EPaso.Casa1_Encargo))
            return false;

        return true;
    }

    /// <summary>
    /// An objective is visible while the step that sets it is completed and the step that clears it
    /// is not. For example, Casa2_100KSubs shows after Casa2_BlackberryPublicaciones completes and
    /// hides once Casa2_MasEspacio completes. Objectives not listed return false.
    /// </summary>
    public override bool IsVisualObjectiveActive(int objectiveNum)

    {
        Narrativa.EObjetivo num = (Narrativa.EObjetivo)objectiveNum;

        if (num == Narrativa.EObjetivo.narrativa_preencargo_1)
        {
            if (!IsPasoCompleted(EPaso.Casa1_ConsigueSubs) && IsPasoCompleted(EPaso.Casa1_FinTutorial))
                return true;
        }
        else if (num == Narrativa.EObjetivo.Casa1Congreso)
        {
            if (!IsPasoCompleted(EPaso.Casa1_CongresoFin) && IsPasoCompleted(EPaso.Casa1_Congreso))
                return true;
        }
        else if (num == Narrativa.EObjetivo.Casa1CompartirPiso)
        {
            if (!IsPasoCompleted(EPaso.Casa2_Inicio) && IsPasoCompleted(EPaso.Casa1_CongresoFin))
                return true;
        }
        else if (num == Narrativa.EObjetivo.Casa2_AsistirPresentacion)
        {
            if (!IsPasoCompleted(EPaso.Casa2_EventoblackBerryFin) && IsPasoCompleted(EPaso.Casa2_EventoblackBerry))
                return true;
        }
        else if (num == Narrativa.EObjetivo.Casa2_ComprarMovil)
        {
            if (!IsPasoCompleted(EPaso.Casa2_EventoblackBerryBuy) && IsPasoCompleted(EPaso.Casa2_EventoblackBerryFin))
                return true;
        }
        else if (num == Narrativa.EObjetivo.Casa2_PublicacionesMobil)
        {
            if (!IsPasoCompleted(EPaso.Casa2_BlackberryPublicaciones) && IsPasoCompleted(EPaso.Casa2_EventoblackBerryBuy))
                return true;
        }
        else if (num == Narrativa.EObjetivo.Casa2_100KSubs)
        {
            if (!IsPasoCompleted(EPaso.Casa2_MasEspacio) && IsPasoCompleted(EPaso.Casa2_BlackberryPublicaciones))
                return true;
        }
        else if (num == Narrativa.EObjetivo.Casa3ContrataColaborador)
        {
            if (!IsPasoCompleted(EPaso.Casa3_ColaboradorContratado) && IsPasoCompleted(EPaso.Casa3_ContrataColaborador))
                return true;
        }
        else if (num == Narrativa.EObjetivo.Casa3Colaborador_5videos)
        {
            if (!IsPasoCompleted(EPaso.Casa3_NuevoPC) && IsPasoCompleted(EPaso.Casa3_ColaboradorContratado))
                return true;
        }
        else if (num == Narrativa.EObjetivo.Casa3NuevoPC)
        {
            if (!IsPasoCompleted(EPaso.Casa3_NuevoPCComprado) && IsPasoCompleted(EPaso.Casa3_NuevoPC))
                return true;
        }
        else if (num == Narrativa.EObjetivo.Casa3NuevoPC_10videos)
        {
            if (!IsPasoCompleted(EPaso.Casa3_Cambiar) && IsPasoCompleted(EPaso.Casa3_NuevoPCComprado))
                return true;
        }
        else if (num == Narrativa.EObjetivo.Casa4_EntrarNetwork)
        {
            if (!IsPasoCompleted(EPaso.Casa4_AlgunaNetwork) && IsPasoCompleted(EPaso.Casa4_Inicio))
                return true;
        }
        else if (num == Narrativa.EObjetivo.Casa4_AsistirPresentacion)
        {
            if (!IsPasoCompleted(EPaso.Casa4_PresentacionFin) && IsPasoCompleted(EPaso.Casa4_Presentacion))
                return true;
        }
        else if (num == Narrativa.EObjetivo.Casa4_ComprarMovil)
        {
            if (!IsPasoCompleted(EPaso.Casa4_IPhoneBuy) && IsPasoCompleted(EPaso.Casa4_PresentacionFin))
                return true;
        }
        else if (num == Narrativa.EObjetivo.Casa4_PublicacionesMobil)
        {
            if (!IsPasoCompleted(EPaso.Casa4_IPhoneSelfies) && IsPasoCompleted(EPaso.Casa4_IPhoneBuy))
                return true;
        }
        else if (num == Narrativa.EObjetivo.Casa4_EntrarNetworkTop)
        {
            if (!IsPasoCompleted(EPaso.Casa4_Cambiar) && IsPasoCompleted(EPaso.Casa4_IPhoneSelfies))
                return true;
        }
        else if (num == Narrativa.EObjetivo.Casa5NumeroUno)
        {
            if (!IsPasoCompleted(EPaso.Casa5_NumeroUno) && IsPasoCompleted(EPaso.Casa5_Inicio))
                return true;
        }
        else if (num == Narrativa.EObjetivo.Casa5Espacio)
        {
            if (!IsPasoCompleted(EPaso.Casa6_Inicio) && IsPasoCompleted(EPaso.Casa5_NumeroUno))
                return true;
        }

        return false;
    }

    /// <summary>
    /// These requirement getters truncate the configured balance values to int for callers.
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
