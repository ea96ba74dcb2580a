/*
 * Drives the cooking channel's story across six houses as a set of numbered steps. Game events
 * such as a new day, a video ending, a purchase or a scene load call the On...Event handlers,
 * which call CheckEmpezarPaso for the steps they might unlock. CheckEmpezarPaso tests each step's
 * prerequisites and, if they hold, calls InitPaso, which does the step's work: creating events,
 * showing chained popups, updating objectives and marking the step started or completed. All
 * progress lives in the shared parent narrative object reached through the base class, so the
 * query methods at the end read the same state when gating menus, discounts and objective markers.
 * Many steps complete only inside a popup callback, so the step stays open until the player
 * dismisses the dialogue.
 */
using DAO;
using System.Collections.Generic;

using UnityEngine;


public class NarrativaCocina : NarrativaDefinition
{
	/// <summary>
	/// Steps are passed to the base class by their int value. Values follow declaration order from
	/// None = 0, except that Casa3_NuevoPC is pinned to 20, so 19 is unused and the members after
	/// it continue from 21. The last five members (Casa2_BlackberryPublicaciones = 37 through
	/// Casa1_ConsigueSubs = 41) sit after the Casa6 steps whatever house they belong to. Inserting
	/// or reordering members shifts these numbers, including the literal step numbers passed to
	/// GetDateOfPaso below.
	/// </summary>
	public enum EPaso
	{
		None,
		Casa1_Inicio,
		Casa1_Trabajar,
		Casa1_Encargo,

		Casa1_EncargoFin,
		Casa1_Restaurante,
		Casa1_Examen,
		Casa1_UtensilioComprado,
		Casa1_RestauranteFin,
		Casa1_Cambiar,


		Casa2_Inicio,
		Casa2_CrearRestaurante,
		Casa2_EventoblackBerry,
		Casa2_EventoblackBerryFin,
		Casa2_EventoblackBerryBuy,
		Casa2_Cambiar,
		Casa2_MasEspacio,

		Casa3_ContrataColaborador,
		Casa3_ColaboradorContratado,
		Casa3_NuevoPC = 20,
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
		Casa5_Festival,
		Casa5_FestivalFin,
		Casa5_Cambiar,

        Casa6_Inicio,

        Casa6_RestauranteEspacial,

		Casa2_BlackberryPublicaciones,
		Casa4_AlgunaNetwork,
		Casa4_IPhoneSelfies,
		Casa1_FinTutorial,
		Casa1_ConsigueSubs,

	}

	/// <summary>
	/// Holds the first commission story between InitPaso and the accept callback that calls
	/// AcceptStory on it. It starts null, so when the object is rebuilt after the step has already
	/// started, InitPaso fetches the current story again instead of creating a new one.
	/// </summary>
	private Story primerEncargoRef = null;

	/// <summary>
	/// Every query and state change in this class goes through parent, so the engine's narrative
	/// object must exist before this definition is constructed.
	/// </summary>
	public NarrativaCocina()
	{
		parent = Engine.Get().narrativa;
	}

	public override void Reset()
	{
	}

	/// <summary>
	/// These typed overloads only cast the enum to int and forward the call to the base, so callers
	/// in this class can pass EPaso values directly.
	/// </summary>
	private bool IsPasoStarted(EPaso paso) { return base.IsPasoStarted((int)paso); }
	private bool IsPasoCompleted(EPaso paso) { return base.IsPasoCompleted((int)paso); }
	private void CheckEmpezarPaso(EPaso paso, bool extraSuccess = true, long extraNum = 0L) { CheckEmpezarPaso((int)paso, extraSuccess, extraNum); }
	private bool IsVisualObjectiveActive(Narrativa.EObjetivo o) { return IsVisualObjectiveActive((int)o); }



	/// <summary>
	/// Decides whether a step may begin and, if so, hands it to InitPaso with extraSuccess and
	/// extraNum unchanged, unless a branch below replaces them. Nothing runs while a game is
	/// loading or outside a house, and an already completed step is never re-evaluated. A step that
	/// is started but not completed can pass again, which is how InitPaso replays a pending visit
	/// or dialogue.
	/// </summary>
	public override void CheckEmpezarPaso(int pasoNum, bool extraSuccess = true, long extraNum = 0L)
	{
		if(Game.instance.loading) 
			return;

		if (!Loader.IsInHouse()) 
			return;

		if (IsPasoCompleted(pasoNum))
			return;

		EPaso paso = (EPaso)pasoNum;
		// This is only read by Casa5_Presentacion, which waits five days after the last step.
		float startTime = parent.GetTimeLastPaso();
		
		//[1.1.3]------------------	CASA 1
		if(paso == EPaso.Casa1_Inicio) 
		{
			// These three steps have no prerequisite here because the events that call them (the
			// initial tutorial end and the can-go-work event) are the condition.
			InitPaso(pasoNum, extraSuccess, extraNum);
		}
		else if(paso == EPaso.Casa1_Trabajar)
		{
			InitPaso(pasoNum, extraSuccess, extraNum);
		}
		else if(paso == EPaso.Casa1_FinTutorial)
		{
			InitPaso(pasoNum, extraSuccess, extraNum);
		}
		else if(paso == EPaso.Casa1_ConsigueSubs)
		{
			// Casa1_ConsigueSubs needs Casa1_Inicio done and a subscriber count above the
			// configured threshold. It is retried on every channel stats update and every video
			// end.
			if(IsPasoCompleted(EPaso.Casa1_Inicio) && parent.HaveMoreSubscribersThan(DAOExcel.Game_balance_narrativa.RequisitoSubscriptores_PrimerEncargo.Value))
			{
				InitPaso(pasoNum, extraSuccess, extraNum);
			}
		}
		else if(paso == EPaso.Casa1_Encargo)
		{
			// Strictly after the wait. For example, if ConsigueSubs completed on day 10 and the
			// wait is 3, then 10 + 3 = 13 must be less than the current day, so the commission can
			// start on day 14 at the earliest. OnNewDayEvent retries it each day.
			if(IsPasoCompleted(EPaso.Casa1_ConsigueSubs) && (parent.GetDateOfPaso((int)EPaso.Casa1_ConsigueSubs) + DAOExcel.Game_balance_narrativa.Casa1_DiasEsperaEncargo.Value) < parent.GetCurrentDay())
			{
				InitPaso(pasoNum, extraSuccess, extraNum);
			}
		}
		else if(paso == EPaso.Casa1_EncargoFin)
		{
			if(IsPasoCompleted(EPaso.Casa1_Encargo))
			{
				InitPaso(pasoNum, extraSuccess, extraNum);
			}
		}
		else if(paso == EPaso.Casa1_Restaurante)
		{
			if(IsPasoCompleted(EPaso.Casa1_EncargoFin))
			{
				InitPaso(pasoNum, extraSuccess, extraNum);
			}
		}
		else if (paso == EPaso.Casa1_UtensilioComprado)
		{
			// The knife purchase and the exam result are reported by their own events, so these
			// steps start whenever those events arrive.
			InitPaso(pasoNum, extraSuccess, extraNum);
		}
		else if (paso == EPaso.Casa1_Examen)
		{
			InitPaso(pasoNum, extraSuccess, extraNum);
		}
		else if (paso == EPaso.Casa1_RestauranteFin)
		{
			// This needs the first restaurant step done and the player in the first house.
			// extraSuccess comes from the caller: the event's Payed flag on scene load, or the
			// payed argument when the player skips the event.
			if(IsPasoCompleted(EPaso.Casa1_Restaurante) && parent.ImInHouse(Loader.Escenario.Casa1))
			{
				// events[0] is treated as the relevant finished restaurant event. Its day must be
				// strictly in the past, so the step cannot fire on the event's own day.
				DAO.Events events = parent.GetPastEvents(DAOExcel.Game_balance_narrativa.Casa1_RestauranteId.Value);

				if(events.Count > 0 && events[0].Day < parent.GetCurrentDay())
				{
					InitPaso(pasoNum, extraSuccess, extraNum);
				}
				//DEBUG SKIP
				else if (events.Count <= 0 && parent.GetCurrentDay() - parent.GetDateOfPaso(5) > 60)
				{
					// Step 5 is Casa1_Restaurante. If no finished restaurant event exists more
					// than 60 days after that step's date, the step starts anyway with extraNum
					// set to 0.
					InitPaso(pasoNum, extraSuccess, 0);
				}
			}
		}
		else if (paso == EPaso.Casa1_Cambiar)
		{
			// Index 0 is the same first-house index that CanAccessChangeHouse uses to return
			// Casa1_Cambiar. This is rechecked whenever money is added.
			if (IsPasoCompleted(EPaso.Casa1_RestauranteFin) && parent.HaveMoneyToMoveFrom(0))
			{
				InitPaso(pasoNum, extraSuccess, extraNum);
			}
		}

		//[1.1.3.1]------------------	CASA 2
		else if(paso == EPaso.Casa2_Inicio && parent.ImInHouse(Loader.Escenario.Casa2))
		{
			// The house test is part of the else-if condition. Outside the second house the chain
			// matches no later branch either, so nothing happens.
			InitPaso(pasoNum, extraSuccess, extraNum);
		}
		else if(paso == EPaso.Casa2_EventoblackBerry)
		{
			if(IsPasoCompleted(EPaso.Casa2_Inicio))
			{
				InitPaso(pasoNum, extraSuccess, extraNum);
			}
		}
		else if(paso == EPaso.Casa2_EventoblackBerryFin)
		{
			if(IsPasoCompleted(EPaso.Casa2_EventoblackBerry))
			{
				if(parent.ImInHouse(Loader.Escenario.Casa2))
				{
					// The presentation's Assisted value is passed as extraNum. InitPaso stores it
					// as narrative info, and CanDiscountBlackBerry later compares that stored text
					// with "1".
					DAO.Event ev = parent.GetPresentationEvent(TechnologyDAO.EMobiles.Blackberry);

					if (ev != null && ev.Day < parent.GetCurrentDay()) // me aseguro de que la backberry haya terminado antes de entrar a este paso que crea el botón de regreso a casa y las opciones de asistir al evento
					{
						InitPaso(pasoNum, extraSuccess, ev.Assisted);
					}
					//DEBUG SKIP
					else if (ev == null && parent.GetCurrentDay() - parent.GetDateOfPaso(12) > 60)
					{
						// Step 12 is Casa2_EventoblackBerry. The fallback applies only when no
						// presentation event exists, and it passes 0, so no discount is stored.
						InitPaso(pasoNum, extraSuccess, 0);
					}
				}
			}
		}
		else if(paso == EPaso.Casa2_EventoblackBerryBuy)
		{
			// This has no prerequisite step and is only guarded against starting twice. It is
			// raised when the player configures the matching mobile.
			if(!IsPasoStarted(EPaso.Casa2_EventoblackBerryBuy)) {
				InitPaso(pasoNum, extraSuccess, extraNum);
			}
		}
		else if(paso == EPaso.Casa2_BlackberryPublicaciones)
		{
			if(IsPasoCompleted(EPaso.Casa2_EventoblackBerryBuy))
			{
				// The publish count must reach at least the configured minimum.
				// OnSocialMediaMyMessage rechecks it after each message.
				if(parent.SocialMediaPublishCount() >= DAOExcel.Game_balance_narrativa.Casa2_MinblackberryPublications.Value)
				{
					InitPaso(pasoNum, extraSuccess, extraNum);
				}
			}
		}
		else if(paso == EPaso.Casa2_MasEspacio)
		{
			// This uses the same subscriber threshold that RequisiteSubs_EndCasa2 reports and that
			// the BlackberryPublicaciones popup displays.
			if(IsPasoCompleted(EPaso.Casa2_BlackberryPublicaciones) && parent.HaveMoreSubscribersThan(DAOExcel.Game_balance_narrativa.RequisitoSubscriptores_IrCasa3.Value))
			{
				InitPaso(pasoNum, extraSuccess, extraNum);
			}
		}
		else if(paso == EPaso.Casa2_CrearRestaurante)
		{
			// verifico que pueda crear restaurant
			if(IsPasoCompleted(EPaso.Casa2_Inicio) && parent.HaveMoreSubscribersThan(DAOExcel.Game_balance_narrativa.RequisitoSubscriptores_MiRestaurante.Value))
			{
				// This only needs the second house's intro done and enough subscribers. It does
				// not depend on the BlackBerry steps.
				InitPaso(pasoNum, extraSuccess, extraNum);
			}
		}
		else if(paso == EPaso.Casa2_Cambiar)
		{
			if(IsPasoCompleted(EPaso.Casa2_MasEspacio))
			{
				InitPaso(pasoNum, extraSuccess, extraNum);
			}
		}
		// [!!!]-------------- COMIENZA CASA 3

		else if(paso == EPaso.Casa3_ContrataColaborador && parent.ImInHouse(Loader.Escenario.Casa3))
		{
            // This is started from scene load only, so entering the third house is what begins the
            // collaborator phase.
            InitPaso(pasoNum, extraSuccess, extraNum);
        }
		else if(paso == EPaso.Casa3_ColaboradorContratado)
		{
			// More than one collaborator is required, so the count must be at least 2.
			// OnMoreThanOneCollaboratorEvent rechecks it.
			if( IsPasoCompleted(EPaso.Casa3_ContrataColaborador) && parent.GetNumberCollaborators() > 1)
			{
				InitPaso(pasoNum, extraSuccess, extraNum);
			}
		}
		else if (paso == EPaso.Casa3_NuevoPC)
		{
			// Either condition is enough, so having two collaborators lets the new PC step start
			// even before ColaboradorContratado completes. CheckVideoProgress only calls this once
			// the video minimum is met.
			if (IsPasoCompleted(EPaso.Casa3_ColaboradorContratado) || parent.GetNumberCollaborators() > 1)
			{
				InitPaso(pasoNum, extraSuccess, extraNum);
			}
		}
		else if (paso == EPaso.Casa3_NuevoPCComprado)
		{
			// More than one active computer is required, which is rechecked when a new PC is
			// purchased and on scene load.
			if(IsPasoCompleted(EPaso.Casa3_NuevoPC) && parent.ImInHouse(Loader.Escenario.Casa3) && parent.GetNumberComputersActive() > 1)
			{
				InitPaso(pasoNum, extraSuccess, extraNum);
			}
		}
		else if(paso == EPaso.Casa3_Cambiar)
		{
			if(IsPasoCompleted(EPaso.Casa3_NuevoPCComprado))
			{
				InitPaso(pasoNum, extraSuccess, extraNum);
			}
		}

		//----- COMIENZA CASA 4
		else if(paso == EPaso.Casa4_Inicio && parent.ImInHouse(Loader.Escenario.Casa4))
		{
			// Unlike the second and third houses, the fourth house's intro also needs the third
			// house's exit step completed.
			if(IsPasoCompleted(EPaso.Casa3_Cambiar))
			{
				InitPaso(pasoNum, extraSuccess, extraNum);
			}
		}
		else if(paso == EPaso.Casa4_AlgunaNetwork)
		{
			if(IsPasoCompleted(EPaso.Casa4_Inicio))
			{
				InitPaso(pasoNum, extraSuccess, extraNum);
			}
		}
		else if(paso == EPaso.Casa4_Presentacion)
		{
			// verifico que pueda asistir a la presentación
			if(IsPasoCompleted(EPaso.Casa4_AlgunaNetwork) && parent.ImInAnyNetwork())
			{
				// This needs membership in any network. OnJoinedNetworkEvent and the AlgunaNetwork
				// step both recheck it, and OnNewDayEvent retries it while in the fourth house.
				InitPaso(pasoNum, extraSuccess, extraNum);
			}
		}
		else if(paso == EPaso.Casa4_PresentacionFin)
		{
			// verifico que haya terminado la presentación
			if(IsPasoCompleted(EPaso.Casa4_Presentacion) && parent.ImInHouse(Loader.Escenario.Casa4))
			{
				// Same pattern as the BlackBerry presentation: the event's day must be strictly
				// past before the wrap-up dialogue can run.
				DAO.Event ev = parent.GetPresentationEvent(TechnologyDAO.EMobiles.Iphone);

				if(ev != null && ev.Day < parent.GetCurrentDay())
				{
					InitPaso(pasoNum, extraSuccess, extraNum);
				}

				//DEBUG SKIP
				else if (ev == null && parent.GetCurrentDay() - parent.GetDateOfPaso(24) > 60)
				{
					// Step 24 is Casa4_Presentacion. After more than 60 days with no presentation
					// event, the step starts with extraNum 0.
					InitPaso(pasoNum, extraSuccess, 0);
				}
			}
		}
		else if(paso == EPaso.Casa4_IPhoneBuy)
		{
			// verifico que haya terminado la presentación
			if(IsPasoCompleted(EPaso.Casa4_PresentacionFin))
			{
				InitPaso(pasoNum, extraSuccess, extraNum);
			}
		}
		else if (paso == EPaso.Casa4_IPhoneSelfies)
		{
			// The selfie count must be at least the configured minimum. OnSelfieMade rechecks it
			// after each selfie.
			if (IsPasoCompleted(EPaso.Casa4_IPhoneBuy) && parent.NumSelfiesMade() >= DAOExcel.Game_balance_narrativa.Casa4_MinSelfiesMade.Value)
			{
				InitPaso(pasoNum, extraSuccess, extraNum);
			}
		}
		else if (paso == EPaso.Casa4_Cambiar)
		{
			// Si tengo los suscriptores requeridos y estoy en la mejor network me voy a la casa 5
			if (IsPasoCompleted(EPaso.Casa4_Inicio) && parent.HaveMoreSubscribersThan(DAOExcel.Game_balance_narrativa.RequisitoSubscriptores_IrCasa5.Value) && parent.ImIntheBestNetwork())
			{
				InitPaso(pasoNum, extraSuccess, extraNum);
			}
		}
//----- COMIENZA CASA 5

		else if (paso == EPaso.Casa5_Inicio && parent.ImInHouse(Loader.Escenario.Casa5))
		{
			// This is the entry step for the fifth house and requires the fourth house's exit
			// step.
			if (IsPasoCompleted(EPaso.Casa4_Cambiar))
			{
				InitPaso(pasoNum, extraSuccess, extraNum);
			}
		}
		else if (paso == EPaso.Casa5_Presentacion && (startTime + 5f) < parent.GetCurrentDay())
		{
			if (IsPasoCompleted(EPaso.Casa5_Inicio))
			{
				InitPaso(pasoNum, extraSuccess, extraNum);
			}
		}
		else if (paso == EPaso.Casa5_PresentacionFin)
		{
			if (IsPasoCompleted(EPaso.Casa5_Presentacion) && parent.ImInHouse(Loader.Escenario.Casa5))
			{
				DAO.Event ev = parent.GetPresentationEvent(TechnologyDAO.EMobiles.Samsung);

				if (ev != null && ev.Day < parent.GetCurrentDay())
				{
					InitPaso(pasoNum, extraSuccess, extraNum);
				}

				//DEBUG SKIP
				else if (ev == null && parent.GetCurrentDay() - parent.GetDateOfPaso(29) > 60)
				{
					// Step 29 is Casa5_Presentacion. It uses the same 60-day fallback as the
					// earlier presentations.
					InitPaso(pasoNum, extraSuccess, 0);
				}
			}
		}
		else if (paso == EPaso.Casa5_NumeroUno && parent.ImInHouse(Loader.Escenario.Casa5))
		{
			if (IsPasoCompleted(EPaso.Casa5_Inicio))
			{
				// A ranking of 1, or anything lower, counts as first place.
				bool imInNumberOne = parent.GetRanking() <= 1;
				if (imInNumberOne)
				{
					InitPaso(pasoNum, extraSuccess, extraNum);
				}
			}
		}
		else if (paso == EPaso.Casa5_Festival)
		{
			if(IsPasoCompleted(EPaso.Casa5_NumeroUno))
			{
				InitPaso(pasoNum, extraSuccess, extraNum);
			}
		}
		else if (paso == EPaso.Casa5_FestivalFin)
		{
			if (IsPasoCompleted(EPaso.Casa5_Festival) && parent.ImInHouse(Loader.Escenario.Casa5))
			{
				DAO.Events events = parent.GetPastEvents(DAOExcel.Game_balance_narrativa.Casa5_RestauranteId.Value);

				// As in the first house, the first past event with the configured restaurant id
				// must be from an earlier day before its score is evaluated.
				if (events.Count > 0 && events[0].Day < parent.GetCurrentDay())
				{
					DAO.Cocina_desafio_data datos = parent.GetDesafioData(events[0]);

					if (datos != null && datos.Puntuacion_a_superar > 0)
					{
						// The challenge succeeds only if the score is strictly greater than the
						// target. An equal score counts as a failure.
						InitPaso(pasoNum, (datos.Puntuacion > datos.Puntuacion_a_superar), extraNum);
						// Zeroing the target and saving means the > 0 guard blocks another
						// evaluation of this same result. A failed result then waits for the
						// challenge that InitPaso creates again.
						datos.Puntuacion_a_superar = 0;
						datos.Save();
					}
				}
			}
		}
		else if (paso == EPaso.Casa5_Cambiar)
		{
			// Index 4 is the fifth-house index that CanAccessChangeHouse maps to
			// Casa5_FestivalFin. This is rechecked whenever money is added.
			if (IsPasoCompleted(EPaso.Casa5_FestivalFin) && parent.HaveMoneyToMoveFrom(4))
			{
				InitPaso(pasoNum, extraSuccess, extraNum);
			}
		}
		else if (paso == EPaso.Casa6_Inicio)
		{
			// This is the only entry step gated just by the house, with no earlier step required.
			if (parent.ImInHouse(Loader.Escenario.Casa6))
			{
				InitPaso(pasoNum, extraSuccess, extraNum);
			}
		}
		else if (paso == EPaso.Casa6_RestauranteEspacial && IsPasoCompleted(EPaso.Casa6_Inicio) && parent.ImInHouse(Loader.Escenario.Casa6))
		{
			// This reads the same configured restaurant id as the fifth-house festival, then
			// applies the same strictly-past check and the same score comparison.
			DAO.Events events = parent.GetPastEvents(DAOExcel.Game_balance_narrativa.Casa5_RestauranteId.Value);

			if (events.Count > 0 && events[0].Day < parent.GetCurrentDay())
			{
				DAO.Cocina_desafio_data datos = parent.GetDesafioData(events[0]);

				if (datos != null && datos.Puntuacion_a_superar > 0)
				{
					// extraNum is fixed at 0 here. Success again means the score strictly beats
					// the target.
					InitPaso(pasoNum, (datos.Puntuacion > datos.Puntuacion_a_superar), 0);
					datos.Puntuacion_a_superar = 0;
					datos.Save();
				}
			}
		}
	}

	/// <summary>
	/// Performs the work of one step. It is reached from CheckEmpezarPaso, and some branches also
	/// call it directly with a fixed extraSuccess. Branches guarded by IsPasoStarted do their
	/// one-time setup (creating events, paying money, storing info) only on the first entry and
	/// replay only the visit or popups afterwards. The Casa2 branches open a second if chain, but
	/// since paso matches only one branch, a single branch runs per call.
	/// </summary>
	public override void InitPaso(int pasoNum, bool extraSuccess = true, long extraNum = 0L)
	{
		EPaso paso = (EPaso)pasoNum;


		//------------  Casa1
		if(paso == EPaso.Casa1_Inicio)
		{
			// Simple steps complete at once. Completing Casa1_FinTutorial and ConsigueSubs both
			// refresh the same pre-commission objective, which IsVisualObjectiveActive shows only
			// between those two steps.
			parent.CompletarPaso(pasoNum);
		}
		else if(paso == EPaso.Casa1_Trabajar)
		{
			parent.CompletarPaso(pasoNum);
		}
		else if(paso == EPaso.Casa1_FinTutorial)
		{
			parent.CompletarPaso(pasoNum);
			parent.UpdateObjetivos(Narrativa.EObjetivo.narrativa_preencargo_1, true);
		}
		else if(paso == EPaso.Casa1_ConsigueSubs)
		{
			parent.CompletarPaso(pasoNum);
			parent.ShowCPMScreen();
			parent.UpdateObjetivos(Narrativa.EObjetivo.narrativa_preencargo_1, true);
		}
		else if(paso == EPaso.Casa1_Encargo)
		{
			// Creating the story and marking the step started happen together, so a re-entry after
			// the player leaves the dialogue does not create a second story.
			if (!IsPasoStarted(pasoNum))
			{
				primerEncargoRef = parent.Createstory(DAOExcel.Game_balance_narrativa.Casa1_EngargoId_Cocina.Value, DAOExcel.Game_balance_narrativa.Casa1_EngargoDias.Value);
				parent.EmpezarPaso(pasoNum);
			}

			// After a rebuild the field is null even though the step has started, so the existing
			// story is looked up with the same id and day count.
			if (primerEncargoRef == null)
			{
				primerEncargoRef = parent.GetCurrentStory(DAOExcel.Game_balance_narrativa.Casa1_EngargoId_Cocina.Value, DAOExcel.Game_balance_narrativa.Casa1_EngargoDias.Value);
			}

			YoutuberController npcToVisitUs = Narrativa.GetYoutuberController();

			// The popup opens only once the friend's visit reaches its callback. The step stays
			// started but not completed until the player confirms, which keeps
			// CanAccessWhenTutorial returning false in the meantime.
			parent.StartFriendComeHome(pasoNum,
				() => {

					parent.ShowPopupHomo
					(
						LocaleManager.getLiteral("narrativa_encargo_chef_title"),
						LocaleManager.getLiteral("narrativa_encargo_chef_1", new Dictionary<string, string>()
						{
							{ "player_name", parent.GetYoutuberName() },
							{ "friend_name", npcToVisitUs.name },
						}),
						(ok) => {

							// The story is accepted before the step is completed. This relies on
							// primerEncargoRef having been set by one of the two branches above.
							primerEncargoRef.AcceptStory();

							AI_Talk talk = parent.GetAITalk();

							if (talk != null)
								talk.CancelTalk();

							parent.CompletarPaso(pasoNum);

							// This resets the last spawned step in parent once the visit's
							// dialogue is done.
							parent.ResetLastPasoSpawned();
						}
					);

				}
			);
		}
		else if(paso == EPaso.Casa1_EncargoFin)
		{
			// The reward or the relation penalty is applied once. A replayed visit only repeats
			// the dialogue, but extraSuccess still picks the good or bad text.
			if(!IsPasoStarted(pasoNum))
			{
				YoutuberController npc = Narrativa.GetYoutuberController();

				// si lo he pasado bien tengo premio, si no empeora la relación
				if(extraSuccess) 
					parent.AddMoney(20);
				else 
					parent.DecrementRelationLevel(npc.GetID(), 0.5f);

				// extraSuccess comes from OnFinEncargoEvent. A success adds 20 money; a failure
				// lowers the relation with the visiting NPC by 0.5.
				parent.EmpezarPaso(pasoNum);
			}

			parent.StartFriendComeHome(pasoNum,
				() => {

					parent.ShowPopupHomo
					(
						LocaleManager.getLiteral("narrativa_encargo_chef_title"),
						LocaleManager.getLiteral(extraSuccess ? "narrativa_encargo_chef_good" : "narrativa_encargo_chef_bad", new Dictionary<string, string>()
						{
							{ "player_name", parent.GetYoutuberName() },
						}),
						(ok) => {

							parent.CompletarPaso(pasoNum);
							// Casa1_Restaurante requires EncargoFin completed, so it must be
							// checked after CompletarPaso, not before.
							CheckEmpezarPaso(EPaso.Casa1_Restaurante);

							parent.ResetLastPasoSpawned();

							AI_Talk talk = parent.GetAITalk();

							if (talk != null)
								talk.CancelTalk();

						}
					);

				}
			);
		}
		else if(paso == EPaso.Casa1_Restaurante)
		{
			// The fallback literal key is shown when the step has already started and the event
			// name is no longer at hand.
			string strLiteral = "_desafio_cocina";
			if (!IsPasoStarted(pasoNum))
			{
				int days = (int) DAOExcel.Game_balance_narrativa.Casa1_DiasEsperaEvento.Value;
				// This creates the first cooking challenge with the configured cost and a waiting
				// period in days. The step completes immediately, and both the restaurant and
				// utensil objectives are refreshed.
				DAO.Event evento = parent.CreateDesafioCocina(EventDAO.EType.Restaurante1, false, new int[]{3,6}, DAOExcel.Game_balance_narrativa.Casa1_CostRestaurante.Value, days, false);
              	strLiteral = evento.Name;
                parent.CompletarPaso(pasoNum);
                parent.UpdateObjetivos(Narrativa.EObjetivo.Casa1Restaurante, true);
				parent.UpdateObjetivos(Narrativa.EObjetivo.Casa1Utensilio, true);
			}

			// This popup shows on every entry. Its confirmation starts the event post-tutorial.
			parent.ShowPopupHomo
			(
				LocaleManager.getLiteral("narrativa_encargo_chef_title"),
				LocaleManager.getLiteral("narrativa_encargo_chef_2", new Dictionary<string, string>()
				{
					{ "feria_name", LocaleManager.getLiteral(strLiteral) },
				}),
				(ok) => {
					Engine.Get().tutorial.StartPostTutorial(TutorialManager.PostTutorial.Evento);
				}
			);
		}
		else if (paso == EPaso.Casa1_UtensilioComprado)
		{
			parent.CompletarPaso(pasoNum);
			parent.UpdateObjetivos(Narrativa.EObjetivo.Casa1Utensilio, true);
		}
		else if (paso == EPaso.Casa1_Examen)
		{
			parent.CompletarPaso(pasoNum);

			// An exam result can start the restaurant step, but that step still needs EncargoFin
			// completed before it runs.
			if(!IsPasoCompleted(EPaso.Casa1_Restaurante))
				CheckEmpezarPaso(EPaso.Casa1_Restaurante);
		}
		else if (paso == EPaso.Casa1_RestauranteFin)
		{
			// This is marked started rather than completed so that the step finishes only after
			// both popups are confirmed. extraSuccess chooses the good or the missed text.
			parent.EmpezarPaso(pasoNum);

			parent.StartFriendComeHome(pasoNum,
				() => {

					parent.ShowPopupHomo
					(
						LocaleManager.getLiteral("narrativa_comp_piso_titulo"),
						LocaleManager.getLiteral(extraSuccess ? "narrativa_restaurante_cuchillo_good" : "narrativa_restaurante_cuchillo_miss", new Dictionary<string, string>()
						{
							{ "player_name", parent.GetYoutuberName() },
						}),
						(ok1) => {

							// The next house's price comes from index 1 of the house money
							// requirements and is shown with no decimals.
							string money = LocaleManager.formatMoney(HouseData.moneyReq[1], 0);
							string text = LocaleManager.getLiteral("narrativa_comp_piso", new Dictionary<string, string>()
							{
								{ "player_name", parent.GetYoutuberName() },
								{ "money", money },
							});

							parent.ShowPopupHomo
							(
								LocaleManager.getLiteral("narrativa_comp_piso_titulo"),
								text,
								(ok2) => {

									AI_Talk talk = parent.GetAITalk();

									if (talk != null)
										talk.CancelTalk();


									// Completing here unlocks ferias (CanAccessFerias) and lets
									// Casa1_Cambiar be checked right away against the player's
									// money.
									parent.CompletarPaso(pasoNum);
									parent.UpdateObjetivos(Narrativa.EObjetivo.Casa1Restaurante, true);
									CheckEmpezarPaso(EPaso.Casa1_Cambiar);

									parent.ResetLastPasoSpawned();
								}
							);

						}
					);

				}
			);

		}
		else if (paso == EPaso.Casa1_Cambiar)
		{
			parent.CompletarPaso(pasoNum);
			parent.UpdateObjetivos(Narrativa.EObjetivo.Casa1CompartirPiso, true);
			// Completing Casa1_Cambiar makes CanAccessChangeHouse(0) true, then starts the house
			// post-tutorial.
			Engine.Get().tutorial.StartPostTutorial(TutorialManager.PostTutorial.House);
		}

		//-----------	CASA2
		if(paso == EPaso.Casa2_Inicio)
		{
			// The step is left started until the welcome popup is confirmed, which completes it
			// and launches the second-house post-tutorial.
			parent.EmpezarPaso(pasoNum);
			parent.ShowPopupRival(string.Empty, LocaleManager.getLiteral("narrativa_bienvenida_casa2_1"), (ok) => {
			
				parent.CompletarPaso(pasoNum);
				parent.UpdateObjetivos(Narrativa.EObjetivo.Casa1CompartirPiso, true);
				parent.StartPostTutorial(TutorialManager.PostTutorial.Casa2Inicio);
			});
		}
		else if(paso == EPaso.Casa2_EventoblackBerry)
		{
			if(!IsPasoStarted(pasoNum))
			{
				YoutuberController npc = Narrativa.GetYoutuberController();
				// The presentation is created once, with the current NPC's id as text, the
				// configured cost and a day offset. Marking the step started prevents a second
				// presentation on re-entry.
				parent.CreatePresentationMobile(TechnologyDAO.EMobiles.Blackberry, npc.GetID().ToString(), DAOExcel.Game_balance_narrativa.Casa2_CostPresentacion.Value, DAOExcel.Game_balance_narrativa.Casa2_PresentacionSumaDias.Value);
				parent.EmpezarPaso(pasoNum);
			}

			parent.StartFriendComeHome(pasoNum,
				() => {

					parent.ShowPopupHomo
					(
						LocaleManager.getLiteral("presentacion"),
						LocaleManager.getLiteral("narrativa_present_blackberry", new Dictionary<string, string>()
						{
							{ "name", parent.GetYoutuberName() },
						}),
						(ok) => {

							// Completing this lets the Fin step be checked, and the
							// attend-presentation objective stays active until Fin completes.
							parent.CompletarPaso(pasoNum);
                            AI_Talk talk = parent.GetAITalk();
                            if(talk != null)
                                talk.CancelTalk();

							parent.ResetLastPasoSpawned();

							// me queda pendiente el evento completado
							parent.UpdateObjetivos(Narrativa.EObjetivo.Casa2_AsistirPresentacion, true);
						}
					);

				}
			);

		}
		else if (paso == EPaso.Casa2_EventoblackBerryFin)
		{
			// extraNum (the event's Assisted value) is stored as text under the step's name.
			// CanDiscountBlackBerry reads it back and grants the discount only when it equals "1".
			parent.SetNarrativaInfo("Casa2_EventoblackBerryFin", extraNum.ToString());
			parent.EmpezarPaso(pasoNum);

			parent.ShowPopupRival(LocaleManager.getLiteral(""), LocaleManager.getLiteral("narrativa_comprar_movil_casa2_1"), (ok) => {
			
				// The displayed price is the catalogue price of technology item 69, minus the
				// configured discount when CanDiscountBlackBerry holds. For example, a price of
				// 300 and a discount of 50 shows 250. If the item is missing, 0 is shown.
				float money = 0.0f; DAO.Technology_item itemData = DAO.DAOExcel.Technology_item.getByid(69);

				if (itemData != null)
				{
					money = itemData.Price;

					if (parent.CanDiscountBlackBerry())
					{
						money -= DAOExcel.Game_balance_narrativa.Blackberry_PresentationDiscount.Value;
					}
				}

				string text = LocaleManager.getLiteral("narrativa_comprar_movil_casa2_2", new Dictionary<string, string>{
					{ "money", LocaleManager.formatMoney(money, 0) }
				});
			
				parent.ShowPopupRival(LocaleManager.getLiteral(""), text, (ok2) => {
					
					parent.CompletarPaso(pasoNum);

					DAO.Event presentationEvent = parent.GetPresentationEvent(TechnologyDAO.EMobiles.Blackberry);
					// The buy-mobile objective is set active only when the presentation exists and
					// was attended.
					parent.UpdateObjetivos(Narrativa.EObjetivo.Casa2_ComprarMovil, presentationEvent != null && presentationEvent.Assisted == 1);

				});

			});
		}
		else if(paso == EPaso.Casa2_EventoblackBerryBuy)
		{
			parent.EmpezarPaso(pasoNum);
			Debug.Log("tutorial de la backberry");
			// Two chained popups. The step completes on the second confirmation, which also starts
			// the wall post-tutorial.
			parent.ShowPopupRival(LocaleManager.getLiteral(""), LocaleManager.getLiteral("narrativa_publicaciones_casa2_1"), (ok) => {
									 
				parent.ShowPopupRival(LocaleManager.getLiteral(""), LocaleManager.getLiteral("narrativa_publicaciones_casa2_2"), (ok2) => {
					parent.CompletarPaso(pasoNum);
					parent.UpdateObjetivos(Narrativa.EObjetivo.Casa2_PublicacionesMobil, true);
					parent.StartPostTutorial(TutorialManager.PostTutorial.Muro);
				});

			});

		}
		else if(paso == EPaso.Casa2_BlackberryPublicaciones)
		{
			parent.EmpezarPaso(pasoNum);

			// The amount shown is the subscriber target for leaving the second house, in short
			// number format.
			string text = LocaleManager.getLiteral("narrativa_subs_casa2_1", new Dictionary<string, string>{
				{ "amount", LocaleManager.formatNumberShort(DAOExcel.Game_balance_narrativa.RequisitoSubscriptores_IrCasa3.Value, 0) }
			});
			
			parent.ShowPopupRival(LocaleManager.getLiteral(""), text, (ok) => {

				parent.CompletarPaso(pasoNum);
				parent.UpdateObjetivos(Narrativa.EObjetivo.Casa2_100KSubs, true);
				// MasEspacio needs this step completed and the subscriber threshold, so it is
				// checked right after completion.
				CheckEmpezarPaso(EPaso.Casa2_MasEspacio);
			});


		}
		else if(paso == EPaso.Casa2_CrearRestaurante)
		{
			// Completing this step makes CanAccessPresentations true. That method also accepts a
			// started step.
			parent.CompletarPaso(pasoNum);
			parent.StartPostTutorial(TutorialManager.PostTutorial.CrearRestaurante);
		}
		else if(paso == EPaso.Casa2_MasEspacio)
		{
			// The step completes before the popup. CanAccessChangeHouse(1) becomes true at once,
			// and the popup only highlights the door.
			parent.CompletarPaso(pasoNum);

			// show popup de alcanzar 100k
			// dar la opción de ir a la casa 3
			UIController.instance.GetFriendFace((sprite, data) => {

				// The popup opens only after the friend's face has been fetched, inside that
				// callback.
				parent.ShowPopupRival(string.Empty, 
					LocaleManager.getLiteral("narrativa_alcanza_100k_1", new Dictionary<string, string>
					{
						{ "amount", LocaleManager.formatNumberShort(DAOExcel.Game_balance_narrativa.RequisitoSubscriptores_IrCasa3.Value, 0) }
					})
					,(ok) => {

						parent.ShowDoorHighlight();

					});
			});

			parent.UpdateObjetivos(Narrativa.EObjetivo.Casa2_100KSubs, true);
		}
		else if(paso == EPaso.Casa2_Cambiar)
		{
			// This runs when OnChangeHouseEvent reports house 1. It completes only at the end of
			// the chain, so the move to the next house waits for every popup.
			UIController.instance.GetFriendFace((sprite, data) => {

				parent.ShowPopupRival(string.Empty, LocaleManager.getLiteral("narrativa_alcanza_100k_2"), (ok2) => {

					parent.ShowPopupBi(
						LocaleManager.getLiteral("narrativa_alcanza_100k_3_title"),
						LocaleManager.getLiteral("narrativa_alcanza_100k_3",
						new Dictionary<string, string>{ { "name", parent.GetYoutuberName() } }),
						(ok3) => {

							AI_Talk talk = parent.GetAITalk();

							if (talk != null)
								talk.CancelTalk();
	                        YoutuberController npcJustMet = Narrativa.GetYoutuberController();

	                        // Declining the offer to go together sets the NPC's relation to Hater.
	                        // Later steps read that relation to pick hater texts and branches.
	                        if (!ok3)
							{
								parent.ChangeFriendRelation(npcJustMet.GetID(), FriendData.EFriendRelation.Hater, false);
							}

							parent.ShowPopupHomo(LocaleManager.getLiteral("narrativa_alcanza_100k_3_title"), LocaleManager.getLiteral(ok3 ? "narrativa_alcanza_100k_conmigo" : "narrativa_alcanza_100k_solo" ),
								(ok4) => {
									parent.CompletarPaso(pasoNum);
									// The house is changed only after the last popup, together
									// with completing the step.
									parent.ChangeYoutuberHouse(2);
								}
							);

						});

					});

				});

		}
		else if (paso == EPaso.Casa3_ContrataColaborador)
		{
			parent.EmpezarPaso(pasoNum);

			// The first collaborator candidate is made a friend before visiting. The visit and the
			// two popups run at the same time, and the visit's callback releases the NPC's talk
			// AI.
			YoutuberController npcJustMet = Narrativa.GetYoutuber_CollaboratorCandidate(1);
			parent.ChangeFriendRelation(npcJustMet.GetID(), FriendData.EFriendRelation.Friend, true);

			parent.StartNPCComeHome(pasoNum,
				npcJustMet,
				() => {
						parent.ReleaseNPCTalkAI();
				}
			);

			parent.ShowPopupRival(LocaleManager.getLiteral(""), LocaleManager.getLiteral("narrativa_colaborador_1"), (ok1) => {

				parent.ShowPopupRival(LocaleManager.getLiteral(""), LocaleManager.getLiteral("narrativa_colaborador_2", new Dictionary<string, string>{ { "name", this.parent.GetYoutuberName() } }), (ok2) => {

					parent.CompletarPaso(pasoNum);
					parent.UpdateObjetivos(Narrativa.EObjetivo.Casa3ContrataColaborador, true);
					// Completion refreshes the objective shown until ColaboradorContratado and
					// starts the hire post-tutorial.
					parent.StartPostTutorial(TutorialManager.PostTutorial.ContratarColaborador);
				});
			});
		}
		else if (paso == EPaso.Casa3_ColaboradorContratado)
		{
			parent.CompletarPaso(pasoNum);
			parent.UpdateObjetivos(Narrativa.EObjetivo.Casa3Colaborador_5videos, true);
			parent.StartPostTutorial(TutorialManager.PostTutorial.ColaboradorVideo);
		}
		else if (paso == EPaso.Casa3_NuevoPC)
		{
			parent.CompletarPaso(pasoNum);

			parent.ShowPopupRival(string.Empty, LocaleManager.getLiteral("narrativa_nuevo_pc_1"), (ok2) => {} );
            // This completes before the popup and then asks the game to check for a floor change
            // event. CanAccessNewPC becomes true here.
            Game.instance.CheckChangeFloorEvent();
            parent.UpdateObjetivos(Narrativa.EObjetivo.Casa3NuevoPC, true);

		}
		else if (paso == EPaso.Casa3_NuevoPCComprado)
		{
			parent.CompletarPaso(pasoNum);

			parent.ShowPopupRival(string.Empty, LocaleManager.getLiteral("narrativa_nuevo_pc_2"), (ok2) => {} );

			parent.UpdateObjetivos(Narrativa.EObjetivo.Casa3NuevoPC_10videos, true);
		}
		else if(paso == EPaso.Casa3_Cambiar)
		{
			// Completing the third house's exit makes CanAccessChangeHouse(2) true. The popup only
			// highlights the door.
			parent.CompletarPaso(pasoNum);

			parent.ShowPopupRival(string.Empty, LocaleManager.getLiteral("narrativa_necesito_nuevos_colabs"), (ok) => {

				parent.ShowDoorHighlight();

				});

			parent.UpdateObjetivos(Narrativa.EObjetivo.Casa3NuevoPC_10videos, true);
		}
		else if (paso == EPaso.Casa4_Inicio)
		{
			parent.EmpezarPaso(pasoNum);
			// This is marked started and the objectives refresh event is raised before the three
			// network popups. The step completes only when the third popup is confirmed.
			EventMessagingManager.TriggerEvent(new EventNarrativaObjectivesRefresh(true));
			parent.ShowPopupRival(LocaleManager.getLiteral(""), LocaleManager.getLiteral("narrativa_network_1", new Dictionary<string, string>{ { "name", this.parent.GetYoutuberName() } }), (ok) => {

				parent.ShowPopupRival(LocaleManager.getLiteral(""), LocaleManager.getLiteral("narrativa_network_2", new Dictionary<string, string>{ { "name", this.parent.GetYoutuberName() } }), (ok2) => {

					parent.ShowPopupRival(LocaleManager.getLiteral(""), LocaleManager.getLiteral("narrativa_network_3", new Dictionary<string, string>{ { "name", this.parent.GetYoutuberName() } }), (ok3) => {

						parent.CompletarPaso(pasoNum);
						parent.UpdateObjetivos(Narrativa.EObjetivo.Casa4_EntrarNetwork, true);

					});
				});


			});

		}
		else if(paso == EPaso.Casa4_AlgunaNetwork)
		{
			parent.CompletarPaso(pasoNum);
			parent.UpdateObjetivos(Narrativa.EObjetivo.Casa4_EntrarNetwork, true);
			// The presentation requires both this step and network membership, so it is checked
			// immediately after completion.
			CheckEmpezarPaso(EPaso.Casa4_Presentacion);
		}
		else if(paso == EPaso.Casa4_Presentacion)
		{
			// The friend's relation is read on every entry because it picks both the hater id and
			// the appeal text. Relation 7 takes the hater path.
			YoutuberController npc = Narrativa.GetYoutuberController();
			DAO.Friend_data fdata = parent.GetFriend(npc.GetID());

			if(!IsPasoStarted(pasoNum))
			{
				string idHater = npc.GetID().ToString();
				// With relation 7 the presentation is created with "X" as its id text instead of
				// the NPC's id. The same "X" is used for the fifth house's presentation.
				if(fdata.Relation == 7)
					idHater = "X";

				parent.CreatePresentationMobile(TechnologyDAO.EMobiles.Iphone, idHater, DAOExcel.Game_balance_narrativa.Casa4_CostPresentacion.Value, DAOExcel.Game_balance_narrativa.Casa4_PresentacionSumaDias.Value);
				parent.EmpezarPaso(pasoNum);
			}

			string text1 = "narrativa_present_appeal_amigo";
			if(fdata.Relation == 7)
				text1 = "narrativa_present_appeal_hater_1";

			parent.StartFriendComeHome(pasoNum,
				() => {

					parent.ShowPopupHomo
					(
						LocaleManager.getLiteral("presentacion"),
						LocaleManager.getLiteral(text1, new Dictionary<string, string>()
						{
							{ "name", parent.GetYoutuberName() },
						}),
						(ok) => {

							AI_Talk talk = parent.GetAITalk();
							if (talk != null)
								talk.CancelTalk();

							parent.CompletarPaso(pasoNum);
							parent.UpdateObjetivos(Narrativa.EObjetivo.Casa4_AsistirPresentacion, true);
						}
					);

				}
			);

		}
		else if(paso == EPaso.Casa4_PresentacionFin)
		{
			// The Payed flag is stored once as "0" or "1". A value of 1 also adds 100 money, and
			// CanDiscountIPhone reads the stored text later.
			if (!IsPasoStarted(pasoNum))
			{
				DAO.Event presentationEvent = parent.GetPresentationEvent(TechnologyDAO.EMobiles.Iphone);
				int cp = presentationEvent != null ? (int)presentationEvent.Payed : 0;
				parent.SetNarrativaInfo("Casa4_PresentacionFin", cp.ToString());

				if (cp == 1)
					parent.AddMoney(100f);

				parent.EmpezarPaso(pasoNum);
			}


			YoutuberController npc = Narrativa.GetYoutuberController();
			DAO.Friend_data fdata = parent.GetFriend(npc.GetID());

			// Same pricing as the BlackBerry: the catalogue price of item 69's sibling entry 70,
			// minus the configured discount when allowed, or 0 if the item is missing.
			float money = 0.0f; DAO.Technology_item itemData = DAO.DAOExcel.Technology_item.getByid(70);

			if (itemData != null)
			{
				money = itemData.Price;

				if (parent.CanDiscountIPhone())
				{
					money -= DAOExcel.Game_balance_narrativa.IPhone_PresentationDiscount.Value;
				}
			}

			string narrativetext = LocaleManager.getLiteral("narrativa_present_end_iphone_discount", new Dictionary<string, string>{
				{ "money", LocaleManager.formatMoney(money, 0) }
			});

				// When the relation is 7 and there are at least two collaborators, the visiting
				// NPC's dialogue removes one collaborator before the price popup. With relation 7
				// and fewer than two collaborators, no popup appears.
				if(fdata.Relation == 7)
			{
				int numCollaborators = parent.GetNumberCollaborators();
				if(numCollaborators >= 2)
				{
					//Matamos a un colaborador
					parent.StartFriendComeHome(pasoNum,
						() => {

							parent.ShowPopupHomo
							(
								LocaleManager.getLiteral(""),
								LocaleManager.getLiteral("narrativa_present_appeal_cook_hater_2", new Dictionary<string, string>()
								{
									{ "player_name", parent.GetYoutuberName() },
								}),
								(ok) => 
								{
                                    parent.RemoveOneCollaborator();
                                    AI_Talk talk = parent.GetAITalk();
                                    if (talk != null)
                                        talk.CancelTalk();
									// The price popup follows the collaborator removal inside the
									// same callback, so it only shows after the player dismisses
									// the first dialogue.
									parent.ShowPopupRival(LocaleManager.getLiteral(""), narrativetext, (ok3) => { });
								}
							);

						}
					);
				}
			}
			else
			{
				// en el caso de que seas amigo, digo que quiero comprar ipHONE
				parent.ShowPopupRival(LocaleManager.getLiteral(""), narrativetext, (ok3) => {});

			}

		// This completion is outside every callback, so the step completes on its first entry
		// whatever path was taken above, unlocking CanAccessIPhone.
		parent.CompletarPaso(pasoNum);
		parent.UpdateObjetivos(Narrativa.EObjetivo.Casa4_ComprarMovil, true);
		}
		else if (paso == EPaso.Casa4_IPhoneBuy)
		{
			// This is raised by configuring the iPhone. Completing it on confirmation starts the
			// selfie post-tutorial.
			parent.ShowPopupRival(LocaleManager.getLiteral(""), LocaleManager.getLiteral("narrativa_iphone_buy"), (ok2) => {

				parent.CompletarPaso(pasoNum);
				parent.StartPostTutorial(TutorialManager.PostTutorial.Selfie);
				parent.UpdateObjetivos(Narrativa.EObjetivo.Casa4_PublicacionesMobil, true);
			});
		}
		else if (paso == EPaso.Casa4_IPhoneSelfies)
		{
			// The step completes before the popup. Only the top-network objective update waits for
			// the confirmation.
			parent.CompletarPaso(pasoNum);
			parent.ShowPopupHomo
				(
					LocaleManager.getLiteral("presentacion"),
					LocaleManager.getLiteral("narrativa_network_objetivo", new Dictionary<string, string>()
					{
						{ "name", parent.GetYoutuberName() },
					}),
				(Ok)=>{

						parent.UpdateObjetivos(Narrativa.EObjetivo.Casa4_EntrarNetworkTop, true);	

					}
				);
		}
		else if (paso == EPaso.Casa4_Cambiar)
		{
			// Completion makes CanAccessChangeHouse(3) true. The popup then highlights the door.
			parent.CompletarPaso(pasoNum);
			parent.UpdateObjetivos(Narrativa.EObjetivo.Casa4_EntrarNetworkTop, true);
			parent.ShowPopupRival(string.Empty, LocaleManager.getLiteral("narrativa_network_objetivo_cumplido"), (ok2) => {

				parent.ShowDoorHighlight();

			});

		}
//------------  Casa5
		else if (paso == EPaso.Casa5_Inicio)
		{
			// This completes at once and activates the number-one objective. The popup callback
			// does nothing.
			parent.CompletarPaso(pasoNum);
			parent.UpdateObjetivos(Narrativa.EObjetivo.Casa5NumeroUno, true);

			parent.ShowPopupRival(string.Empty, LocaleManager.getLiteral("narrativa_rank1"), (ok2) => {

			});
		}
		else if (paso == EPaso.Casa5_Presentacion)
		{
			// The Samsung presentation uses a fixed "X" id and takes its day offset from the
			// fourth house's setting.
			parent.CreatePresentationMobile(TechnologyDAO.EMobiles.Samsung, "X", DAOExcel.Game_balance_narrativa.Casa5_CostPresentacion.Value, DAOExcel.Game_balance_narrativa.Casa4_PresentacionSumaDias.Value);
			parent.CompletarPaso(pasoNum);
		}
		else if (paso == EPaso.Casa5_PresentacionFin)
		{
			// This only records whether the presentation was paid, without money or popups. The
			// stored value is not read by any discount method here.
			DAO.Event presentationEvent = parent.GetPresentationEvent(TechnologyDAO.EMobiles.Samsung);
			int cp = presentationEvent != null ? (int)presentationEvent.Payed : 0;
			parent.SetNarrativaInfo("Casa5_PresentacionFin", cp.ToString());

			parent.CompletarPaso(pasoNum);
		}
		else if (paso == EPaso.Casa5_NumeroUno)
		{
			// Rank #1, se desbloquea el evento de festival
			parent.CompletarPaso(pasoNum);
			parent.UpdateObjetivos(Narrativa.EObjetivo.Casa5_Restaurante, true);

			parent.ShowPopupRival(string.Empty, LocaleManager.getLiteral("narrativa_rank1_objetivo_cumplido"), (ok2) => {

			});
			// The festival needs only NumeroUno completed, so it is checked right away.
			CheckEmpezarPaso(EPaso.Casa5_Festival);
		}
		else if (paso == EPaso.Casa5_Festival)
		{
			YoutuberController friendNow = Narrativa.GetYoutuberController();
			// If no one holds rank 2, a fixed fallback name fills the youtuber_name key.
			YoutuberController currentNumberTwo = parent.GetYoutuberAtRanking(2);

			Dictionary<string, string> literalKeys = new Dictionary<string, string>();
			literalKeys.Add("player_name", parent.GetYoutuberName());
			literalKeys.Add("youtuber_name", currentNumberTwo == null ? "Natx" : currentNumberTwo.name);

			 // This creates the festival cooking challenge with an empty int array and the first
			 // house's cost. The step then completes before the visit, so the dialogue is not
			 // required for progress.
			 parent.CreateDesafioCocina(EventDAO.EType.Restaurante2, true, new int[0], DAOExcel.Game_balance_narrativa.Casa1_CostRestaurante.Value, DAOExcel.Game_balance_narrativa.Casa5_RestauranteDiasDelay.Value, true);

			parent.CompletarPaso(pasoNum);

			parent.StartFriendComeHome(pasoNum,
				() => {

					DAO.Friend_data fdata = parent.GetFriend(friendNow.GetID());

					// Any relation other than 7 uses the friend lines. Relation 7 uses the hater
					// lines, and both lines share the same keys.
					bool isFriend = fdata.Relation != 7;
					string line1 = string.Empty;
					string line2 = string.Empty;

					string titleText = LocaleManager.getLiteral("_title_casa_5_cook");

					if(isFriend)
					{
                        line1 = LocaleManager.getLiteral("narrativa_rank1_amigo_cook_1", literalKeys);
                        line2 = LocaleManager.getLiteral("narrativa_rank1_amigo_cook_2", literalKeys);
                    }
					else
					{
                        line1 = LocaleManager.getLiteral("narrativa_rank1_hater_cook_1", literalKeys);
                        line2 = LocaleManager.getLiteral("narrativa_rank1_hater_cook_2", literalKeys);
                    }

					parent.ShowPopupHomo
                    (
						titleText,
						line1,
						(ok) => {

							parent.ShowPopupHomo
							(
								titleText,
								line2,
								(ok2) => {
									AI_Talk talk = parent.GetAITalk();

									if (talk != null)
										talk.CancelTalk();
								}
							);

						}
					);
				}
			);

		}
		else if (paso == EPaso.Casa5_FestivalFin)
		{
			if (extraSuccess) // complete desafío cocina
			{
				// Success completes the step, which makes CanAccessChangeHouse(4) true and lets
				// Casa5_Cambiar be checked when money arrives.
				parent.ShowPopupNPCHomo(Engine.Get().youtuber, LocaleManager.getLiteral("_title_casa_5_cook"), LocaleManager.getLiteral("narrativa_espacio_cook_100k"), null);
				parent.CompletarPaso(pasoNum);
				parent.UpdateObjetivos(Narrativa.EObjetivo.Casa5Espacio, true);
			}

			else // fail desafío cocina
			{
				// Failure leaves the step open and creates a new challenge with the same settings.
				// Because CheckEmpezarPaso zeroed the old target, only the new challenge's result
				// can trigger this step again.
				parent.CreateDesafioCocina(EventDAO.EType.Restaurante2, true, new int[0], DAOExcel.Game_balance_narrativa.Casa1_CostRestaurante.Value, DAOExcel.Game_balance_narrativa.Casa5_RestauranteDiasDelay.Value, true);
				parent.ShowPopupHomo(LocaleManager.getLiteral("_title_casa_5_cook"), LocaleManager.getLiteral("narrativa_superar_puntuacion_kingchef_KO"), null);
			}
		}
		else if (paso == EPaso.Casa5_Cambiar)
		{
			parent.CompletarPaso(pasoNum);
			parent.ShowPopupRival(string.Empty, LocaleManager.getLiteral("narrativa_espacio_cook_100k_objetivo_cumplido"), (ok2) => {

				parent.ShowDoorHighlight();

			});
		}
		//------------  Casa6
		else if (paso == EPaso.Casa6_Inicio)
		{
			YoutuberController npcMeetElsewhere = Narrativa.GetYoutuberController();

			Dictionary<string, string> literalKeys = new Dictionary<string, string>();
			literalKeys.Add("player_name", parent.GetYoutuberName());
			literalKeys.Add("friend_name", npcMeetElsewhere == null ? "Natx" : npcMeetElsewhere.name);

			 // This creates the final challenge on entry and completes the step without waiting
			 // for the visit's popup, so Casa6_RestauranteEspacial can be checked afterwards.
			 parent.CreateDesafioCocina(EventDAO.EType.Restaurante2, true, new int[0], DAOExcel.Game_balance_narrativa.Casa1_CostRestaurante.Value, DAOExcel.Game_balance_narrativa.Casa5_RestauranteDiasDelay.Value, true);
			parent.StartFriendComeHome(pasoNum,
				() => {

					string str = LocaleManager.getLiteral("narrativa_cook_espacio_1", literalKeys);

					string titleText = LocaleManager.getLiteral("_title_casa_6_cook");

					parent.ShowPopupHomo(titleText, str,
							(ok2) => {

								AI_Talk talk = parent.GetAITalk();
								if (talk != null)
									talk.CancelTalk();
							}
						);

				}
			);

			parent.CompletarPaso(pasoNum);

			parent.UpdateObjetivos(Narrativa.EObjetivo.Casa6GrupoCompleto, true);

		}
		else if (paso == EPaso.Casa6_RestauranteEspacial)
		{
			if (extraSuccess) // complete desafío cocina
			{
				parent.CompletarPaso(pasoNum);
				parent.UpdateObjetivos(Narrativa.EObjetivo.Casa6RestauranteEspacial, true);

				parent.ShowPopupRival(string.Empty, LocaleManager.getLiteral("narrativa_cook_espacio_2_OK"), null);

				// Beating the final challenge also unlocks the cooking completion achievement.
				Logros.Unlock(Logros.LogroID.ACH_YOU_COMPLETE_COOK);

			}

			else // fail desafío cocina
			{
				// A failed final challenge is recreated with the sixth house's delay instead of
				// the fifth house's, and the step stays open.
				parent.CreateDesafioCocina(EventDAO.EType.Restaurante2, true, new int[0], DAOExcel.Game_balance_narrativa.Casa1_CostRestaurante.Value, DAOExcel.Game_balance_narrativa.Casa6_RestauranteDiasDelay.Value, true);

				string clave = "narrativa_cook_espacio_2_KO";

				parent.ShowPopupRival(string.Empty, LocaleManager.getLiteral(clave), null);
			}
		}
	}

	/// <summary>
	/// Rebuilds progress after a scene loads, since no step can start while loading. Each house's
	/// entry step is tried first, and each checks its own house. Then steps that wait on finished
	/// events or on counts are rechecked, so a pending visit or dialogue resumes.
	/// </summary>
	public override void OnLoadSceneEvent()
	{
		CheckEmpezarPaso(EPaso.Casa1_Inicio);
		CheckEmpezarPaso(EPaso.Casa2_Inicio);
		CheckEmpezarPaso(EPaso.Casa3_ContrataColaborador);
		CheckEmpezarPaso(EPaso.Casa4_Inicio);
		CheckEmpezarPaso(EPaso.Casa5_Inicio);
		CheckEmpezarPaso(EPaso.Casa6_Inicio);

		DAO.Events eventosRestauranteFinalizados = parent.GetPastEvents(DAOExcel.Game_balance_narrativa.Casa1_RestauranteId.Value);
		if (eventosRestauranteFinalizados.Count > 0)
		{
			// The first finished restaurant event's Payed flag decides whether the good or the
			// missed text is shown.
			CheckEmpezarPaso(EPaso.Casa1_RestauranteFin, eventosRestauranteFinalizados[0].Payed == 1);
		}

		CheckEmpezarPaso(EPaso.Casa1_Encargo, true);

		if (IsPasoCompleted(EPaso.Casa1_EncargoFin))
		{
			// This second check runs without the Payed flag, so it uses the default extraSuccess
			// of true if the step reaches InitPaso here.
			CheckEmpezarPaso(EPaso.Casa1_RestauranteFin);
		}

		CheckEmpezarPaso(EPaso.Casa1_Cambiar);

		CheckEmpezarPaso(EPaso.Casa3_ColaboradorContratado);

		CheckEmpezarPaso(EPaso.Casa3_NuevoPCComprado);

		// Each Fin step is rechecked only in its own house with its presentation step completed,
		// and the branch itself rechecks the event's day.
		if(parent.ImInHouse(Loader.Escenario.Casa2) && IsPasoCompleted(EPaso.Casa2_EventoblackBerry))
		{
			CheckEmpezarPaso(EPaso.Casa2_EventoblackBerryFin);
		}

		// This is rechecked while in the second house in case enough messages were published
		// before the step could fire.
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

		if (IsPasoCompleted(EPaso.Casa5_NumeroUno))
		{
			CheckEmpezarPaso(EPaso.Casa5_Festival);
		}

		if (IsPasoCompleted(EPaso.Casa5_Festival))
		{
			CheckEmpezarPaso(EPaso.Casa5_FestivalFin);
		}

		if (IsPasoCompleted(EPaso.Casa6_Inicio))
		{
			CheckEmpezarPaso(EPaso.Casa6_RestauranteEspacial);
		}

		// This also covers video counts reached while the game was not running.
		CheckVideoProgress();
	}

	/// <summary>
	/// These steps depend on elapsed days: the commission wait, the fourth and fifth houses'
	/// presentation waits, and the three presentation wrap-ups, each tried only while still open.
	/// </summary>
	public override void OnNewDayEvent()
	{
		CheckEmpezarPaso(EPaso.Casa1_Encargo, true);

		if (parent.ImInHouse(Loader.Escenario.Casa4))
		{
			CheckEmpezarPaso(EPaso.Casa4_Presentacion);
		}

		if (parent.ImInHouse(Loader.Escenario.Casa5))
		{
			CheckEmpezarPaso(EPaso.Casa5_Presentacion);
		}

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
	/// Subscriber-driven steps are rechecked whenever channel stats change. Each one's own
	/// prerequisites in CheckEmpezarPaso stop the ones that are not due.
	/// </summary>
	public override void OnChannelStatsUpdateEvent()
	{
		CheckEmpezarPaso(EPaso.Casa1_ConsigueSubs);
		CheckEmpezarPaso(EPaso.Casa1_Encargo);
		CheckEmpezarPaso(EPaso.Casa2_EventoblackBerry);
		CheckEmpezarPaso(EPaso.Casa2_CrearRestaurante);
		CheckEmpezarPaso(EPaso.Casa2_MasEspacio);
		CheckEmpezarPaso(EPaso.Casa4_Cambiar);
		CheckEmpezarPaso(EPaso.Casa5_NumeroUno);
	}

	/// <summary>
	/// This runs once a second collaborator joins, matching the more-than-one test in
	/// CheckEmpezarPaso.
	/// </summary>
	public override void OnMoreThanOneCollaboratorEvent()
	{
		CheckEmpezarPaso(EPaso.Casa3_ColaboradorContratado);
	}

	/// <summary>
	/// Both house exits that depend on money are rechecked whenever money is added. The new total
	/// is not used here.
	/// </summary>
	public override void OnAddMoneyEvent(float totalmoney)
	{
		CheckEmpezarPaso(EPaso.Casa1_Cambiar);
		CheckEmpezarPaso(EPaso.Casa5_Cambiar);
	}

	/// <summary>
	/// payed becomes extraSuccess for the first-house restaurant wrap-up, choosing its good or
	/// missed text.
	/// </summary>
	public override void OnEventNotGoingEvent(bool payed)
	{
		// el de la casa 1
		CheckEmpezarPaso(EPaso.Casa1_RestauranteFin, payed);

		// el de la casa 5
		if (IsPasoCompleted(EPaso.Casa5_Festival))
		{
			CheckEmpezarPaso(EPaso.Casa5_FestivalFin);
		}

		// cook en espacial
		if (IsPasoCompleted(EPaso.Casa6_Inicio))
		{
			CheckEmpezarPaso(EPaso.Casa6_RestauranteEspacial);
		}
	}

	/// <summary>
	/// Publishing a video can move either of the third house's video counters.
	/// </summary>
	public override void OnVideoPublishEvent()
	{
		CheckVideoProgress();
	}

	/// <summary>
	/// This repeats the channel-stats list and then checks video progress, since a finished video
	/// can change both.
	/// </summary>
	public override void OnVideoEndEvent()
	{
		CheckEmpezarPaso(EPaso.Casa1_ConsigueSubs);
		CheckEmpezarPaso(EPaso.Casa1_Encargo);
		CheckEmpezarPaso(EPaso.Casa2_EventoblackBerry);
		CheckEmpezarPaso(EPaso.Casa2_CrearRestaurante);
		CheckEmpezarPaso(EPaso.Casa2_MasEspacio);
		CheckEmpezarPaso(EPaso.Casa4_Cambiar);
		CheckEmpezarPaso(EPaso.Casa5_NumeroUno);
		CheckVideoProgress();
	}

	public override void OnJoinedNetworkEvent()
	{
		CheckEmpezarPaso(EPaso.Casa4_AlgunaNetwork);
		CheckEmpezarPaso(EPaso.Casa4_Cambiar);
	}

	/// <summary>
	/// success decides between the money reward and the relation penalty in InitPaso. idFriend is
	/// passed along as extraNum.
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
	/// pass and mark are forwarded as extraSuccess and extraNum. The Examen branch completes the
	/// step whatever they are.
	/// </summary>
	public override void OnExamDoneEvent(bool pass, int mark)
	{
		CheckEmpezarPaso(EPaso.Casa1_Examen, pass, mark);
	}

	/// <summary>
	/// Only the iPhone and the BlackBerry start steps here. Each leads to its buy dialogue.
	/// </summary>
	public override void OnConfigureMobileEvent(TechnologyDAO.EMobiles device)
	{
		if(device == TechnologyDAO.EMobiles.Iphone)
		{
			CheckEmpezarPaso(EPaso.Casa4_IPhoneBuy);
		}
		else if(device == TechnologyDAO.EMobiles.Blackberry)
		{
			CheckEmpezarPaso(EPaso.Casa2_EventoblackBerryBuy);
		}
		else if(device == TechnologyDAO.EMobiles.Samsung)
		{
		}
	}

	/// <summary>
	/// Only house number 1 triggers a step here, namely the second house's exit dialogue.
	/// </summary>
	public override void OnChangeHouseEvent(int currentHouseNum)
	{
		if(currentHouseNum == 1)
		{
			CheckEmpezarPaso(EPaso.Casa2_Cambiar);
		}

	}
     
    public override void OnNewInstrumentPurchasedEvent(InstrumentDAO.Instrument instrumentType)
	{
	}

	/// <summary>
	/// Only the first knife counts toward the utensil step.
	/// </summary>
	public override void OnNewUtensilioPurchasedEvent(UtensilioDAO.Utensilio utensilioType)
	{
        if (utensilioType == UtensilioDAO.Utensilio.Knife1)
        {
			CheckEmpezarPaso(EPaso.Casa1_UtensilioComprado);
        }
	}

    /// <summary>
    /// Each own social media message rechecks the publication count.
    /// </summary>
    public override void OnSocialMediaMyMessage()
    {
        CheckEmpezarPaso(EPaso.Casa2_BlackberryPublicaciones);
    }

    public override void OnSelfieMade()
    {
        CheckEmpezarPaso(EPaso.Casa4_IPhoneSelfies);
    }

	/// <summary>
	/// The end of the initial tutorial completes Casa1_FinTutorial, which turns on the
	/// pre-commission objective.
	/// </summary>
	public override void OnFintutorialInicial()
	{
		CheckEmpezarPaso(EPaso.Casa1_FinTutorial);
	}

	/// <summary>
	/// The BlackBerry presentation can start once the second house's post-tutorial ends and the
	/// intro step is complete.
	/// </summary>
	public override void OnTutorialCasa2InicioEnded()
	{
		CheckEmpezarPaso(EPaso.Casa2_EventoblackBerry);
	}

	/// <summary>
	/// Works only in the third house. The first counter is the number of collaborator videos on the
	/// cooking channel for this youtuber, checked while ContrataColaborador is done and NuevoPC is
	/// not. The second is the number of cooking videos since the PC purchase date. Both compare
	/// against configured minimums.
	/// </summary>
	void CheckVideoProgress()
	{
		if(parent.ImInHouse(Loader.Escenario.Casa3))
		{
			if(IsPasoCompleted(EPaso.Casa3_ContrataColaborador) && !IsPasoCompleted(EPaso.Casa3_NuevoPC))
			{
				System.Collections.Generic.List<DAO.Video> videos = parent.GetVideosDoneFromCollaborators(ChannelDAO.getChannel(ChannelDAO.ChannelType.Cocina).Id, parent.GetYoutuberID());

				if(videos != null && videos.Count >= DAOExcel.Game_balance_narrativa.Casa3_MinVideosTo_NewPC.Value)
				{
					// The video count goes along as extraNum. CheckEmpezarPaso still requires the
					// collaborator step or two collaborators.
					CheckEmpezarPaso(EPaso.Casa3_NuevoPC, true, videos.Count);
				}
			}

			if(IsPasoCompleted(EPaso.Casa3_NuevoPCComprado))
			{
					// Only videos made after the new PC purchase count toward leaving the third
					// house. For example, with a minimum of 10, the tenth such video triggers
					// Casa3_Cambiar.
					float initialDate = parent.GetDateOfPaso((int)EPaso.Casa3_NuevoPCComprado);
				
				System.Collections.Generic.List<DAO.Video> videos = parent.GetVideosDoneSinceDate(ChannelDAO.getChannel(ChannelDAO.ChannelType.Cocina).Id, initialDate);

				if(videos != null && videos.Count >= DAOExcel.Game_balance_narrativa.Casa3_MinVideosTo_NewHouse.Value)
				{
					CheckEmpezarPaso(EPaso.Casa3_Cambiar);
				}
			}
		}
	}

	/// <summary>
	/// These gates open when a given step is completed. For example, the commissions menu is
	/// available only after the first commission's wrap-up completes.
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
	/// A started step is enough, so presentations unlock as soon as the restaurant step begins.
	/// </summary>
	public override bool CanAccessPresentations()
	{
		return IsPasoStarted(EPaso.Casa2_CrearRestaurante) || IsPasoCompleted(EPaso.Casa2_CrearRestaurante);
	}

	public override bool CanAccessFerias()
	{
		return IsPasoCompleted(EPaso.Casa1_RestauranteFin);
	}

	public override bool CanAccessBlackBerry()
	{
		return IsPasoCompleted(EPaso.Casa2_EventoblackBerryFin);
	}

	/// <summary>
	/// This is true only when the stored text is exactly "1", which is the Assisted value written
	/// by the BlackBerry wrap-up. A missing record gives false.
	/// </summary>
	public override bool CanDiscountBlackBerry()
	{
		DAO.Player_data data = parent.GetNarrativaInfo("Casa2_EventoblackBerryFin");
		return data != null && data.Value_field == "1";
	}


	/// <summary>
	/// This is true only when the stored Payed value for the iPhone presentation is "1".
	/// </summary>
	public override bool CanDiscountIPhone()
	{
		DAO.Player_data data = parent.GetNarrativaInfo("Casa4_PresentacionFin");
		return data != null && data.Value_field == "1";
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
	/// House indexes start at 0. Houses 0 to 4 map to the first through fifth houses' exit steps,
	/// with the second house using MasEspacio and the fifth using FestivalFin. Any other index,
	/// including the sixth house, returns false.
	/// </summary>
	public override bool CanAccessChangeHouse(int numCurrentHouse)
	{
		if(numCurrentHouse == 0)
		{
			return IsPasoCompleted(EPaso.Casa1_Cambiar);
		}
		else if(numCurrentHouse == 1)
		{
			return IsPasoCompleted(EPaso.Casa2_MasEspacio);
		}
		else if(numCurrentHouse == 2)
		{
			return IsPasoCompleted(EPaso.Casa3_Cambiar);
		}
		else if(numCurrentHouse == 3)
		{
			return IsPasoCompleted(EPaso.Casa4_Cambiar);
		}
		else if(numCurrentHouse == 4)
		{
			return IsPasoCompleted(EPaso.Casa5_FestivalFin);
		}
		return false;
	}


	/// <summary>
	/// This returns false only while the first commission is started but not completed, blocking
	/// access during that dialogue.
	/// </summary>
	public override bool CanAccessWhenTutorial()
	{
		if(IsPasoStarted(EPaso.Casa1_Encargo) && !IsPasoCompleted(EPaso.Casa1_Encargo))
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Each objective is shown only in the window between one step completing and a later step
	/// completing. For example, Casa1Utensilio shows after Casa1_Restaurante until either the knife
	/// is bought or the restaurant wrap-up completes. Unlisted objectives and closed windows return
	/// false.
	/// </summary>
	public override bool IsVisualObjectiveActive(int objectiveNum)
	{
		Narrativa.EObjetivo objetivo = (Narrativa.EObjetivo)objectiveNum;

		if(objetivo == Narrativa.EObjetivo.narrativa_preencargo_1)
		{
			if(!IsPasoCompleted(EPaso.Casa1_ConsigueSubs) && IsPasoCompleted(EPaso.Casa1_FinTutorial))
			{
				return true;
			}
		}
		else if(objetivo == Narrativa.EObjetivo.Casa1Utensilio)
		{
			if(!IsPasoCompleted(EPaso.Casa1_UtensilioComprado) && IsPasoCompleted(EPaso.Casa1_Restaurante) && !IsPasoCompleted(EPaso.Casa1_RestauranteFin))
			{
				return true;
			}
		}
		else if(objetivo == Narrativa.EObjetivo.Casa1Restaurante)
		{
			if(!IsPasoCompleted(EPaso.Casa1_RestauranteFin) && IsPasoCompleted(EPaso.Casa1_UtensilioComprado) && IsPasoCompleted(EPaso.Casa1_Restaurante))
			{
				return true;
			}
		}
		else if(objetivo == Narrativa.EObjetivo.Casa1CompartirPiso)
		{
			if(!IsPasoCompleted(EPaso.Casa2_Inicio) && IsPasoCompleted(EPaso.Casa1_RestauranteFin))
			{
				return true;
			}
		}
		else if(objetivo == Narrativa.EObjetivo.Casa2_AsistirPresentacion)
		{
			if(!IsPasoCompleted(EPaso.Casa2_EventoblackBerryFin) && IsPasoCompleted(EPaso.Casa2_EventoblackBerry))
			{
				return true;
			}
		}
		else if(objetivo == Narrativa.EObjetivo.Casa2_ComprarMovil)
		{
			if(!IsPasoCompleted(EPaso.Casa2_EventoblackBerryBuy) && IsPasoCompleted(EPaso.Casa2_EventoblackBerryFin))
			{
				return true;
			}
		}
		else if(objetivo == Narrativa.EObjetivo.Casa2_PublicacionesMobil)
		{
			if(!IsPasoCompleted(EPaso.Casa2_BlackberryPublicaciones) && IsPasoCompleted(EPaso.Casa2_EventoblackBerryBuy))
			{
				return true;
			}
		}
		else if(objetivo == Narrativa.EObjetivo.Casa2_100KSubs)
		{
			if(!IsPasoCompleted(EPaso.Casa2_MasEspacio) && IsPasoCompleted(EPaso.Casa2_BlackberryPublicaciones))
			{
				return true;
			}
		}
		else if(objetivo == Narrativa.EObjetivo.Casa3ContrataColaborador)
		{
			if(!IsPasoCompleted(EPaso.Casa3_ColaboradorContratado) && IsPasoCompleted(EPaso.Casa3_ContrataColaborador))
			{
				return true;
			}
		}
		else if(objetivo == Narrativa.EObjetivo.Casa3Colaborador_5videos)
		{
			if(!IsPasoCompleted(EPaso.Casa3_NuevoPC) && IsPasoCompleted(EPaso.Casa3_ColaboradorContratado))
			{
				return true;
			}
		}
		else if(objetivo == Narrativa.EObjetivo.Casa3NuevoPC)
		{
			if(!IsPasoCompleted(EPaso.Casa3_NuevoPCComprado) && IsPasoCompleted(EPaso.Casa3_NuevoPC))
			{
				return true;
			}
		}
		else if(objetivo == Narrativa.EObjetivo.Casa3NuevoPC_10videos)
		{
			if(!IsPasoCompleted(EPaso.Casa3_Cambiar) && IsPasoCompleted(EPaso.Casa3_NuevoPCComprado))
			{
				return true;
			}
		}
		else if(objetivo == Narrativa.EObjetivo.Casa4_EntrarNetwork)
		{
			if(!IsPasoCompleted(EPaso.Casa4_AlgunaNetwork) && IsPasoCompleted(EPaso.Casa4_Inicio))
			{
				return true;
			}
		}
		else if(objetivo == Narrativa.EObjetivo.Casa4_AsistirPresentacion)
		{
			if(!IsPasoCompleted(EPaso.Casa4_PresentacionFin) && IsPasoCompleted(EPaso.Casa4_Presentacion))
			{
				return true;
			}
		}
		else if(objetivo == Narrativa.EObjetivo.Casa4_ComprarMovil)
		{
			if(!IsPasoCompleted(EPaso.Casa4_IPhoneBuy) && IsPasoCompleted(EPaso.Casa4_PresentacionFin))
			{
				return true;
			}
		}
		else if (objetivo == Narrativa.EObjetivo.Casa4_PublicacionesMobil)
		{
			if (!IsPasoCompleted(EPaso.Casa4_IPhoneSelfies) && IsPasoCompleted(EPaso.Casa4_IPhoneBuy))
			{
				return true;
			}
		}
		else if(objetivo == Narrativa.EObjetivo.Casa4_EntrarNetworkTop)
		{
			if(!IsPasoCompleted(EPaso.Casa4_Cambiar) && IsPasoCompleted(EPaso.Casa4_IPhoneSelfies))
			{
				return true;
			}
		}
		else if(objetivo == Narrativa.EObjetivo.Casa5_Restaurante)
		{
			if(!IsPasoCompleted(EPaso.Casa5_FestivalFin) && IsPasoCompleted(EPaso.Casa5_NumeroUno))
			{
				return true;
			}
		}
		else if (objetivo == Narrativa.EObjetivo.Casa5Espacio)
		{
			if(!IsPasoCompleted(EPaso.Casa6_Inicio) && IsPasoCompleted(EPaso.Casa5_FestivalFin))
			{
				return true;
			}
		}
		else if (objetivo == Narrativa.EObjetivo.Casa6RestauranteEspacial)
		{
			if(!IsPasoCompleted(EPaso.Casa6_RestauranteEspacial) && IsPasoCompleted(EPaso.Casa6_Inicio))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// These expose the configured thresholds as ints for the UI. They are the same settings
	/// CheckEmpezarPaso and CheckVideoProgress compare against.
	/// </summary>
	public override int RequisiteSubs_EndCasa2(){ return (int)DAOExcel.Game_balance_narrativa.RequisitoSubscriptores_IrCasa3.Value; }
	public override int RequisiteVideos_ColabCasa3(){ return (int)DAOExcel.Game_balance_narrativa.Casa3_MinVideosTo_NewPC.Value; }
	public override int RequisiteVideos_EndCasa3(){ return (int)DAOExcel.Game_balance_narrativa.Casa3_MinVideosTo_NewHouse.Value; }
	public override int RequisiteMessagePublish_Casa2(){ return (int)DAOExcel.Game_balance_narrativa.Casa2_MinblackberryPublications.Value; }
	public override int RequisiteSelfies_Casa4(){ return (int)DAOExcel.Game_balance_narrativa.Casa4_MinSelfiesMade.Value; }
}
