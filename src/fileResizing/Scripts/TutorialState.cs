/*
 * Runs scripted tutorials as ordered lists of steps. Each TutorialState subclass fills steps in
 * Init and then calls NextStep to start the first one. Most steps are given NextStep as their
 * callback, so finishing a step advances to the next, and moving past the last step calls
 * OnCompleted, which hands control back to the tutorial manager. Popups advance only through their
 * callback, while tooltips hold objectives keyed by EObjective, which CompleteObjective marks
 * until all are done. Update must be called repeatedly, since it drives both the per-second hint
 * countdown and a short delay before a step with objectives is activated.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class TutorialState
{
    /// <summary>
    /// Keys for TutorialStep.miniObjectives, so a step can hold at most one objective per value;
    /// None is sent by NextStep to reset the tutorial icon.
    /// </summary>
    public enum EObjective
    {
        None,
        RotaCamara,
        HazZoom,
        DesplazaCamara,
        MuevePersonaje,
        Dormir,
        AbreTienda,
        AbreAmazingon,
        JuegoEnCarrito,
        ConfirmaCompra,
        Estanteria,
        EscogeJuego,
        Creatividad,
        Bombillas,
        MiniJuego,
        ArrastraClip1,
        Arrastraclip2,
        CombinaClips,
        GastaBombillas,
        Publicar,
        AbreNevera,
        ComeSandwich,
        RedSocial,
        CierraRedSocial,
        Estudiar,
        End,
        CierraTienda,
        Dormir2,
        Estudiar2,
        ComePuerta1,
        ComePuerta2,
        Reparar,
        Reparar2,
        DecoracionSelecionar,
        AbrirMobil,
        PerfilAmigo,
        ChatMobil,
        FinChat,
        MejorarPC,
        Trabajar,
        AbreFiestas,
        ComprarEvento,
        AbreHouse,
        AbreTiendaComida,
        AbreMuro,
        AbreSelfie,
        SenyalarArmario,
        CambiarRopa,
        RopaSelecionar,
        Reparar3,
        Editar,
        SeleccionarColaborador,
        CierraSelfie,
        CrearConciertoSiguiente,
        CrearConciertoFin,
        AbreCrearReceta,
        RecetaEligeGastronomia,
        RecetaEligeIngredientes,
        RecetaGuardaNueva,
        CalendarioSeleccionar,
        AbreEvento,
        CerraraMobil,
        AbrirContratoColaborador,
        ContratarColaborador,
    }

    /// <summary>
    /// Cached in Init and used by OnCompleted, so Init must run before the last step finishes.
    /// </summary>
    private TutorialManager tutorialManager = null;

    /// <summary>
    /// Index into steps; it starts at -1 so the first NextStep call selects index 0.
    /// </summary>
    public int actualStepNum = -1;

    public List<TutorialStep> steps;

    public TutorialStep actualStep = null;

    /// <summary>
    /// Real time of the last one-second tick in Update.
    /// </summary>
    float timeCount = 0;

    /// <summary>
    /// Number of Update calls left before the current step is activated; 0 means nothing is
    /// pending.
    /// </summary>
    int newStatePending = 0;

	/// <summary>
	/// Appended to several hint literal keys by subclasses; Init sets it to "_mobile".
	/// </summary>
	protected string sufix;

    /// <summary>
    /// Whole seconds remaining before the current hint is shown; a value of zero or below means no
    /// countdown is running.
    /// </summary>
    float hintTimeLeft = -1;
    /// <summary>
    /// Subclasses call this first, because it creates the steps list they add to and caches the
    /// manager.
    /// </summary>
    public virtual void Init()
    {
        tutorialManager = Engine.Get().tutorial;
        steps = new List<TutorialStep>();
		sufix = "_mobile";
    }

    public virtual void Update()
    {
        // Ticks once per second of unscaled real time, whatever the frame rate: with timeCount at
        // 5.0, the check passes once realtimeSinceStartup exceeds 6.0.
        if (timeCount + 1 < Time.realtimeSinceStartup)
        {
            if (hintTimeLeft > 0)
            {
                // A hintTime of 10 shows the hint after about ten ticks; the first tick can come
                // early if timeCount is stale.
                hintTimeLeft--;
                // ShowHint displays the hint of the first objective that is not yet completed.
                if (hintTimeLeft <= 0) actualStep.ShowHint();
            }

            timeCount = Time.realtimeSinceStartup;
        }

        // Counts frames, not seconds: a value of 10 activates the step on the tenth Update call.
        if (newStatePending > 0)
        {
            newStatePending--;
            if (newStatePending <= 0) ShowNextData();
        }
    }

  /// <summary>
  /// Passed as the callback of most steps, so it runs each time a step finishes and also once from
  /// Init to start the first step.
  /// </summary>
  public void NextStep()
    {
        actualStepNum++;

        //RESET TUTORIAL ICON
        Engine.Get().tutorial.FireOnTutorialChange(EObjective.None);

        // Past the end, actualStep keeps pointing at the last step and OnCompleted takes over.
        if (actualStepNum >= steps.Count)
        {
            OnCompleted();
        }
        else
        {
            actualStep = steps[actualStepNum];

            // Steps with objectives wait 10 Update calls before Activate runs; steps with an empty
            // objective dictionary, such as popups, activate at once.
            if (actualStep.miniObjectives.Count > 0)
            {
                newStatePending = 10;// Timer to show bubble
            }
            else
            {
                ShowNextData();
            }

            // The hint countdown starts from the hintTime of the first objective the dictionary
            // enumerates; steps without objectives leave hintTimeLeft unchanged.
            if(actualStep.miniObjectives.Count > 0)
            {
                var enumerator = actualStep.miniObjectives.Values.GetEnumerator();
                enumerator.MoveNext();
                hintTimeLeft = enumerator.Current.hintTime;
            }
        }
    }


    void ShowNextData()
    {
        actualStep.Activate();
    }

    /// <summary>
    /// Forwards the objective to the current step. When the step is not yet finished, the countdown
    /// restarts from the hintTime of the first uncompleted objective; when it is finished,
    /// advancing is left to the step's callback.
    /// </summary>
    public void CompleteObjective(EObjective id)
    {
        if (actualStep != null && !actualStep.Complete(id))
        {
            foreach (TutorialObjective objective in actualStep.miniObjectives.Values)
            {
                if (!objective.completed)
                {
                    hintTimeLeft = objective.hintTime;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Subclasses call this base first and then do their own cleanup.
    /// </summary>
    public virtual void OnCompleted()
    {
        tutorialManager.NextStep();
    }
}

/// <summary>
/// Base for popups and tooltips: holds the step's objectives and a callback that fires once, when
/// every objective is complete.
/// </summary>
public class TutorialStep
{
    /// <summary>
    /// Matches NextStep and the subclasses' parameterless helper methods, so any of them can be
    /// used as a step callback.
    /// </summary>
    public delegate void OnStepCompleted();

    public int id;
    public string literal;
    public string literalTitle;
    public float delay;
    public Dictionary<TutorialState.EObjective, TutorialObjective> miniObjectives;
    public OnStepCompleted callback = null;
    /// <summary>
    /// Guards the callback so repeated Complete calls after the step finishes return true without
    /// firing it again.
    /// </summary>
    bool _is_callbackCalled = false;

    /// <summary>
    /// miniObjectives must already exist, which the subclass constructors ensure; Dictionary.Add
    /// throws ArgumentException if the same EObjective is added twice.
    /// </summary>
    public void AddObjective(TutorialObjective to)
    {
        miniObjectives.Add(to.id, to);
    }

    public void AddTitle(string title)
    {
        literalTitle = title;
    }

    /// <summary>
    /// Returns true once the step is finished. For example, with AbreNevera and ComeSandwich
    /// pending, completing AbreNevera returns false, and completing ComeSandwich afterwards returns
    /// true and fires the callback.
    /// </summary>
    public bool Complete(TutorialState.EObjective id)
    {
        // Popups never finish through objectives; they advance only through the callback handed to
        // ShowPopup.
        if (this is TutorialPopup) return false;

        if (miniObjectives != null && miniObjectives.Count > 0)
        {
            // An id that is not in this step, or is already completed, causes no UI update, but
            // the remaining checks still run.
            if (miniObjectives.ContainsKey(id) && !miniObjectives[id].completed)
            {
                miniObjectives[id].completed = true;
                UIController.instance.tutorial.CompleteObjective(id);
                UIController.instance.tutorial.HideHint();
                Engine.Get().tutorial.UpdateReferencesState();
            }

            // Any objective still open stops here, before the callback.
            foreach (TutorialObjective o in miniObjectives.Values)
            {
                if (!o.completed) return false;
            }
        }					
		// A step whose dictionary is null or empty falls straight through, so any objective id
		// finishes it.
		if (callback != null && !_is_callbackCalled)
		{
            // While the current tutorial is a TutorialStateMove, the callback is delayed 2 seconds
            // through a coroutine on Game.instance instead of being run at once.
            if (Engine.Get().tutorial.actualTutorial is TutorialStateMove)//Tutorial moverse
            {
                Game.instance.StartCoroutine(FireCallbackDelayed(2f));
            }
            else
            {
                callback();
            }			
		}
        // Set even when there is no callback, so the step counts as finished from now on.
        _is_callbackCalled = true;

        return true;
    }

    /// <summary>
    /// Refreshes references, rebuilds the objective list in the UI and hides any old hint;
    /// subclasses call this before showing their own widget.
    /// </summary>
    public virtual void Activate()
    {
        Engine.Get().tutorial.UpdateReferencesState();
        // The UI index is id - 1, so tooltips, built with id 2, use index 1, and popups, built
        // with id 1, use index 0.
        UIController.instance.tutorial.InitObjectives(id - 1, miniObjectives);		
        UIController.instance.tutorial.HideHint();
    }

    /// <summary>
    /// Shows the hint of the first uncompleted objective in enumeration order; if all are complete,
    /// nothing is shown.
    /// </summary>
    public void ShowHint()
    {
        foreach (TutorialObjective o in miniObjectives.Values)
        {
            if (!o.completed)
            {
                UIController.instance.tutorial.ShowHint(o.hintLiteral);
                break;
            }
        }
    }

    /// <summary>
    /// WaitForSeconds uses scaled game time, so a paused time scale also holds back the callback.
    /// </summary>
    public IEnumerator FireCallbackDelayed(float time)
    {
        yield return new WaitForSeconds(time);
        callback();
		yield return null;
    }
}

/// <summary>
/// Step with objectives, shown as a tooltip with a title and text.
/// </summary>
public class TutorialTooltip : TutorialStep
{
    public int tooltipNum;

    /// <summary>
    /// Starts with an empty objective dictionary so AddObjective can be called right after
    /// construction.
    /// </summary>
    public TutorialTooltip(int _id, string _literal, int _tooltipNum, OnStepCompleted _callback)
    {
        id = _id;
        literal = _literal;
        tooltipNum = _tooltipNum;
        miniObjectives = new Dictionary<TutorialState.EObjective, TutorialObjective>();
        callback = _callback;
    }

    public override void Activate()
    {
        base.Activate();

        // literalTitle stays null unless AddTitle was called.
        UIController.instance.tutorial.ShowTooltip(id-1, literalTitle, literal);
    }
}

/// <summary>
/// Message step; its callback is handed to the UI together with an optional delay, and Complete
/// always returns false for it.
/// </summary>
public class TutorialPopup : TutorialStep
{
    public TutorialPopup(int _id, string _literal, OnStepCompleted _callback, float _delay = 0)
    {
        id = _id;
        literal = _literal;
        delay = _delay;
        miniObjectives = new Dictionary<TutorialState.EObjective, TutorialObjective>();
        callback = _callback;
    }

    public override void Activate()
    {
        base.Activate();

        // The UI receives the callback, so advancing from a popup depends on the UI invoking it.
        UIController.instance.tutorial.ShowPopup(literalTitle, literal, callback, delay);
    }
}

/// <summary>
/// One action the player must perform; hintTime is in whole seconds counted by
/// TutorialState.Update.
/// </summary>
public class TutorialObjective
{
    public TutorialState.EObjective id;
    public string literal;
    public float hintTime;
    public string hintLiteral;
    /// <summary>
    /// Set once by TutorialStep.Complete and never cleared in this code.
    /// </summary>
    public bool completed = false;

    public TutorialObjective(TutorialState.EObjective _id, string _literal, float _hintTime, string _hintLiteral)
    {
        id = _id;
        literal = _literal;
        hintTime = _hintTime;
        hintLiteral = _hintLiteral;
    }
}

/// <summary>
/// Six steps in order: two intro popups, an eat tooltip with two objectives, a buy-food tooltip, a
/// close-shop tooltip, and a popup whose text depends on the channel type. After starting, it
/// grants sandwiches, outlines the freezer and moves the camera toward it.
/// </summary>
public class TutorialStateCasa2Inicio:TutorialState{

	public override void Init()
	{
		base.Init();
		
		TutorialPopup stepPopup = new TutorialPopup(1, "tutorial_introduction_casa2", NextStep);
        steps.Add(stepPopup);

         // Reuses id 1; ids select a UI index and need not be unique.
         stepPopup = new TutorialPopup(1, "tutorial_introduction_stats_eat", NextStep);
        steps.Add(stepPopup);
		
		TutorialTooltip stepTooltip = new TutorialTooltip(2, string.Empty, 1, NextStep);
		stepTooltip.AddObjective(new TutorialObjective(EObjective.AbreNevera, "tutorial_task_eat_001", 10, "tutorial_reminder_eat_001"+sufix));
		stepTooltip.AddObjective(new TutorialObjective(EObjective.ComeSandwich, "tutorial_task_eat_002", 10, "tutorial_reminder_eat_002"+sufix));
		stepTooltip.AddTitle("tutorial_task_title_stats_eat");
		steps.Add(stepTooltip);
		
		stepTooltip = new TutorialTooltip(2, "tutorial_task_buy_food", 	 1, NextStep);
		stepTooltip.AddObjective(new TutorialObjective(EObjective.AbreTiendaComida, string.Empty, 10, "tutorial_reminder_buy_food"+sufix));
		stepTooltip.AddTitle("tutorial_task_title_stats_eat");
		steps.Add(stepTooltip);
				
		stepTooltip = new TutorialTooltip(2, string.Empty, 1, NextStep);
        // Hint time of 40 with an empty hint literal for this closing objective.
        stepTooltip.AddObjective(new TutorialObjective(EObjective.CierraTienda, string.Empty, 40, string.Empty));
		steps.Add(stepTooltip);
		
		// Cocina channels get the cooking variant of the courses popup; every other channel gets
		// the generic one.
		if (Engine.GetChannelType () == ChannelDAO.ChannelType.Cocina) {
			stepPopup = new TutorialPopup (1, "tutorial_introduction_courses_001_cook", NextStep);
			steps.Add (stepPopup);
		} else {
			stepPopup = new TutorialPopup (1, "tutorial_introduction_courses_001", NextStep);
			steps.Add (stepPopup);
		}

		// Starts the first step before the scene setup below; that step is a popup, so it
		// activates at once.
		NextStep();

	    DAO.Food_data food = FoodDAO.GetFood(FoodData.TYPE.SANDWICH);
        // Three sandwiches are added so the ComeSandwich objective can be done.
        FoodDAO.AddPurchaseFood(food, 3);

        // The predicate relies on UnityEngine.Object's implicit bool conversion, so it matches the
        // first element that is a live TFreezer; the result is null if none exists.
        TFreezer freezer = (TFreezer)Game.instance.tObjects.Find(item => item as TFreezer);

        if (freezer != null)
        {
            OutlineObject outlineObj = freezer.GetComponent<OutlineObject>();

            if (outlineObj != null)
                outlineObj.SetTutorialOutline(-1);
        }
        else
        {
            Debug.LogWarning("No TFreezer en casa2");
        }

        // The camera moves only when the freezer and the whole camera chain are present.
        if ((freezer != null) && (Game.instance != null) && (Game.instance.cameras != null) && (Game.instance.cameras.mainCamera != null))
        {
            Game.instance.cameras.mainCamera.GetComponent<CameraMove>().MoveTowardsNewCenter(freezer.trStart.position, 75, false, 0.5f, 0.7f);
        }

    }
	
	/// <summary>
	/// Notifies the manager first, then removes the bookshelf outline and tells the narrative
	/// system this tutorial ended.
	/// </summary>
	public override void OnCompleted(){
		base.OnCompleted();
		
		TShelvesBooks books = (TShelvesBooks)Game.instance.tObjects.Find (item => item as TShelvesBooks);
        OutlineObject outlineObj = books.GetComponent<OutlineObject>();
        outlineObj.DisableTutorialOutline();

        Engine.Get().narrativa.OnTutorialCasa2InicioEnded();
    }
}

/// <summary>
/// A single popup; finishing it runs OnCompleted directly.
/// </summary>
public class TutorialStateCine:TutorialState{

	public override void Init()
	{
		base.Init();

        TutorialPopup stepPopup = new TutorialPopup(1, "tutorial_events_cine_available", NextStep);
        steps.Add(stepPopup);

		NextStep();
	}
}

/// <summary>
/// Explains a hired collaborator. The first popup opens the collaborator's stats screen instead of
/// advancing, the screen's action advances through the middle popups, the fourth popup closes the
/// screen, and then two tooltips ask for objectives.
/// </summary>
public class TutorialStateColaborador : TutorialState
{
    public override void Init()
    {
        base.Init();

        TutorialPopup stepPopup = new TutorialPopup(1, "tutorial_colab_contratado_1", NextOpenStats);
        steps.Add(stepPopup);

        stepPopup = new TutorialPopup(1, "_manage_collab_tutorial_text_5", NextStep);
        steps.Add(stepPopup);

        stepPopup = new TutorialPopup(1, "_manage_collab_tutorial_text_6", NextStep);
        steps.Add(stepPopup);

        stepPopup = new TutorialPopup(1, "_manage_collab_tutorial_text_7", NextCloseStats);
        steps.Add(stepPopup);

        TutorialTooltip stepTooltip = new TutorialTooltip(2, string.Empty, 2, NextStep);
        stepTooltip.AddObjective(new TutorialObjective(EObjective.SeleccionarColaborador, "tutorial_task_colab_contratado_1", 10, "tutorial_reminder_colaborador_contratado_1"));
        stepTooltip.AddObjective(new TutorialObjective(EObjective.EscogeJuego, "tutorial_task_colab_contratado_2", 10, "tutorial_reminder_colaborador_contratado_2"));
        stepTooltip.AddTitle("tutorial_task_title_colab_contratado");
        steps.Add(stepTooltip);

        stepTooltip = new TutorialTooltip(2, "tutorial_colab_contratado_2", 1, NextStep);
        stepTooltip.AddObjective(new TutorialObjective(EObjective.Creatividad, string.Empty, 40, "tutorial_reminder_colaborador_contratado_3"));
        steps.Add(stepTooltip);

        NextStep();

        // A second player entry means a collaborator is present, so it is outlined and the camera
        // centers on it.
        if (Game.instance.player.Length > 1)
        {
            // ENFOCAMOS COLABORADOR SI CONTRATADO

            PlayerStateManager player = Game.instance.player[1];

            foreach (OutlineObject outlineObj in player.outlines)
            {
                outlineObj.SetTutorialOutline(10f);
            }

            // Flattens the camera's forward vector to the horizontal plane: forward (0.6, -0.8, 0)
            // becomes (0.6, 0, 0), which normalizes to (1, 0, 0), so the target is 0.5 units ahead
            // of the player.
            Vector3 cameraForward = Game.instance.cameras.mainCamera.transform.forward;
            cameraForward.y = 0;
            Game.instance.cameras.mainCamera.GetComponent<CameraMove>().MoveTowardsNewCenter(player.transform.position + cameraForward.normalized * 0.5f, 0, true, -1, 2);
        }
    }

    /// <summary>
    /// Chooses the first collaborator whose ID differs from the player's own youtuber.
    /// </summary>
    void NextOpenStats()
    {
        // ABRIMOS STATS DEL COLABORADOR

        YoutuberController user = Engine.Get().collaborators.Get().Find(c => c.GetID() != Engine.Get().youtuber.GetID());

        // NextStep runs through the action passed to ShowStats, so the tutorial advances only when
        // the stats screen invokes it.
        UIController.instance.ShowStats(user, UIController.EPopup.Stats, false,
            new System.Action(() =>
            {
                NextStep();
            })
        );
    }

    /// <summary>
    /// Closes the stats screen opened by NextOpenStats before advancing.
    /// </summary>
    void NextCloseStats()
    {
        // CERRAMOS STATS DEL COLABORADOR

        UIController.instance.HideScreen(UIController.EPopup.Stats);
        NextStep();
    }
}

/// <summary>
/// One popup that moves the camera to the door, then a tooltip with three objectives, in selecting,
/// opening the contract and hiring order.
/// </summary>
public class TutorialStateColaboradorContratar : TutorialState
{
	public override void Init()
	{
		base.Init();

        TutorialPopup stepPopup = new TutorialPopup(1, "_manage_collab_tutorial_text_1", NextStateCenter);
        steps.Add(stepPopup);

        TutorialTooltip stepTooltip = new TutorialTooltip(2, string.Empty, 2, NextStep);
        stepTooltip.AddObjective(new TutorialObjective( EObjective.SeleccionarColaborador,      "_manage_collab_tutorial_text_2_1", 10, "_manage_collab_tutorial_text_2_1_hint" ));
        stepTooltip.AddObjective(new TutorialObjective( EObjective.AbrirContratoColaborador,   "_manage_collab_tutorial_text_2_2", 10, "_manage_collab_tutorial_text_2_2_hint" ));
        stepTooltip.AddObjective(new TutorialObjective(EObjective.ContratarColaborador,       "_manage_collab_tutorial_text_2_3", 10, "_manage_collab_tutorial_text_2_3_hint" ));
        stepTooltip.AddTitle("_manage_collab_tutorial_title_text_2");
        steps.Add(stepTooltip);

        NextStep();
	}

    /// <summary>
    /// Centers the camera 0.5 units past the door along the flattened camera forward, then
    /// advances.
    /// </summary>
    void NextStateCenter()
    {
        TDoor door = (TDoor)Game.instance.tObjects.Find(o => o as TDoor);
        Vector3 cameraForward = Game.instance.cameras.mainCamera.transform.forward;
        cameraForward.y = 0;
        Game.instance.cameras.mainCamera.GetComponent<CameraMove>().MoveTowardsNewCenter(door.transform.position + cameraForward.normalized * 0.5f, 180, false, -1, 0.7f);
        NextStep();
    }

}

/// <summary>
/// Two tooltips guide selecting the collaborator and publishing, then a popup whose key depends on
/// the channel. If the collaborator has no pending video, the whole tutorial is skipped right after
/// it starts.
/// </summary>
public class TutorialStateColaboradorVideoEnd : TutorialState
{
	public override void Init()
	{
		base.Init();

        TutorialTooltip stepTooltip = new TutorialTooltip(2, "tutorial_colab_contratado_3_1", 1, NextStep);
        stepTooltip.AddObjective(new TutorialObjective(EObjective.SeleccionarColaborador, string.Empty, 10, "tutorial_reminder_colab_contratado_3_1"));
        stepTooltip.AddTitle(string.Empty);
        steps.Add(stepTooltip);

        stepTooltip = new TutorialTooltip(2, "tutorial_colab_contratado_3_2", 2, NextStep);
        stepTooltip.AddObjective(new TutorialObjective(EObjective.Publicar, string.Empty, 10, "tutorial_reminder_colab_contratado_3_2"));
        stepTooltip.AddTitle(string.Empty);
        steps.Add(stepTooltip);

        string vidEnd = "tutorial_colab_contratado_4";
        // The three listed channels append their suffix: Music gives
        // "tutorial_colab_contratado_4_music".
        string chan = "gaming";

        switch(Engine.GetChannelType())
        {
            case ChannelDAO.ChannelType.Gaming:
                chan = "_gaming";
                break;

            case ChannelDAO.ChannelType.Music:
                chan = "_music";
                break;

            case ChannelDAO.ChannelType.Cocina:
                chan = "_cocina";
                break;
        }

        TutorialPopup stepPopup = new TutorialPopup(1, vidEnd + chan, NextStep);
        steps.Add(stepPopup);

        NextStep();

        if (Game.instance.player.Length > 1)
        {
            // ENFOCAMOS COLABORADOR SI CONTRATADO

            PlayerStateManager player = Game.instance.player[1];

            foreach (OutlineObject outlineObj in player.outlines)
            {
                outlineObj.SetTutorialOutline(10f);
            }

            Vector3 cameraForward = Game.instance.cameras.mainCamera.transform.forward;
            cameraForward.y = 0;
            Game.instance.cameras.mainCamera.GetComponent<CameraMove>().MoveTowardsNewCenter(player.transform.position + cameraForward.normalized * 0.5f, 0, true, -1, 2);
        }

        // Looks for a video that belongs to someone other than the player's youtuber and is still
        // in the Pending state.
        VideoMaker pendedtVideoMaker = Engine.Get().videoMaker.Find(v => v.data.Id_youtuber != Engine.Get().youtuber.GetID() && v.status == VideoMaker.EState.Pending);

        // With no such video, the tutorial is skipped and the collaborator's outline is removed,
        // even though NextStep has already activated the first tooltip.
        if (pendedtVideoMaker == null)
        {
            // SI PERO HA PUBLICADO EL COLABORADOR TAMBIEN
            Engine.Get().tutorial.SkipTutorial();
            // QUITAMOS OUTLINE DEL COLABORADOR
            if (Game.instance.player.Length > 1)
            {
                PlayerStateManager player = Game.instance.player[1];
                foreach (OutlineObject outlineObj in player.outlines)
                {
                    outlineObj.DisableOutline();
                }
            }
        }

    }
}

/// <summary>
/// A popup, then a tooltip with two food objectives. Three sandwiches are granted, the freezer is
/// outlined and the camera moves to it.
/// </summary>
public class TutorialStateComer : TutorialState
{
    public override void Init()
    {
        base.Init();

        TutorialPopup stepPopup = new TutorialPopup(1, "tutorial_introduction_stats_eat", NextStep);
        steps.Add(stepPopup);

        TutorialTooltip stepTooltip = new TutorialTooltip(2, "tutorial_task_eat_001", 1, NextStep);
        stepTooltip.AddObjective(new TutorialObjective(EObjective.AbreNevera, string.Empty, 10, "tutorial_reminder_eat_001" + sufix));
        stepTooltip.AddObjective(new TutorialObjective(EObjective.ComeSandwich, "tutorial_task_eat_002", 10, "tutorial_reminder_eat_002" + sufix));
        stepTooltip.AddTitle("tutorial_task_title_stats_eat");
        steps.Add(stepTooltip);

        NextStep();

        DAO.Food_data food = FoodDAO.GetFood(FoodData.TYPE.SANDWICH);
        FoodDAO.AddPurchaseFood(food, 3);

        TFreezer freezer = (TFreezer)Game.instance.tObjects.Find(item => item as TFreezer);
        // The freezer is used without a null check, unlike in TutorialStateCasa2Inicio.
        OutlineObject outlineObj = freezer.GetComponent<OutlineObject>();
        outlineObj.SetTutorialOutline(-1);

        Game.instance.cameras.mainCamera.GetComponent<CameraMove>().MoveTowardsNewCenter(freezer.trStart.position,-120, false, 0.5f, 0.7f);
    }
}

/// <summary>
/// A popup and two door objectives, the second with a 40-second hint and an empty literal. The door
/// is outlined and the camera moves to it.
/// </summary>
public class TutorialStateComerInicio : TutorialState
{
    public override void Init()
    {
        base.Init();

        TutorialPopup stepPopup = new TutorialPopup(1, "tutorial_introduction_stats_eat_door", NextStep);
        steps.Add(stepPopup);

        TutorialTooltip stepTooltip = new TutorialTooltip(2, "tutorial_task_eat_door", 1, NextStep);
        stepTooltip.AddObjective(new TutorialObjective(EObjective.ComePuerta1, string.Empty, 10, "tutorial_reminder_eat_door_001" + sufix));
        stepTooltip.AddTitle("tutorial_task_title_stats_eat_door");
        steps.Add(stepTooltip);

        stepTooltip = new TutorialTooltip(2, string.Empty, 1, NextStep);
        stepTooltip.AddObjective(new TutorialObjective(EObjective.ComePuerta2, string.Empty, 40, string.Empty));
        steps.Add(stepTooltip);

        NextStep();

        TDoor door = (TDoor)Game.instance.tObjects.Find(item => item as TDoor);
        OutlineObject outlineObj = door.GetComponent<OutlineObject>();
        outlineObj.SetTutorialOutline(-1);

        Game.instance.cameras.mainCamera.GetComponent<CameraMove>().MoveTowardsNewCenter(door.trStart.position, -90, false, 0.5f, 0.7f);
    }
}

/// <summary>
/// Five steps mixing door, next and finish tooltips with popups; the first tooltip's text embeds a
/// subscriber requirement. The door is then outlined and the camera moves to it.
/// </summary>
public class TutorialStateCrearConcierto : TutorialState
{
	public override void Init()
	{
		base.Init();
		// Fills the "amount" placeholder with the subscriber requirement from the balance data,
		// formatted in short form with 0 as the second argument.
		string literal = LocaleManager.getLiteral("narrativa_crear_concierto_1", "amount", LocaleManager.formatNumberShort(DAO.DAOExcel.Game_balance_narrativa.RequisitoSubscriptores_IrCasa3.Value, 0));
		TutorialTooltip stepTooltip = new TutorialTooltip(2, literal, 1, NextStep);
		stepTooltip.AddObjective(new TutorialObjective(EObjective.ComePuerta1, string.Empty, 10, "narrativa_crear_concierto_reminder_1" + sufix));
		stepTooltip.AddTitle("narrativa_crear_concierto_titulo_1");
		steps.Add(stepTooltip);

		TutorialPopup stepPopup = new TutorialPopup(1, "narrativa_crear_concierto_2_1", NextStep);
		steps.Add(stepPopup);

		stepTooltip = new TutorialTooltip(2, "narrativa_crear_concierto_2_2", 1, NextStep);
		stepTooltip.AddObjective(new TutorialObjective(EObjective.CrearConciertoSiguiente, string.Empty, 10, "narrativa_crear_concierto_reminder_2_2" + sufix));
		stepTooltip.AddTitle("narrativa_crear_concierto_titulo_1");
		steps.Add(stepTooltip);

		stepTooltip = new TutorialTooltip(2, "narrativa_crear_concierto_3", 1, NextStep);
		stepTooltip.AddObjective(new TutorialObjective(EObjective.CrearConciertoFin, string.Empty, 10, "narrativa_crear_concierto_reminder_3" + sufix));
		stepTooltip.AddTitle("narrativa_crear_concierto_titulo_1");
		steps.Add(stepTooltip);

		stepPopup = new TutorialPopup(1, "narrativa_crear_concierto_4", NextStep);
		steps.Add(stepPopup);

		NextStep();

		TDoor door = (TDoor)Game.instance.tObjects.Find(item => item as TDoor);
		OutlineObject outlineObj = door.GetComponent<OutlineObject>();
		outlineObj.SetTutorialOutline(-1);

		Game.instance.cameras.mainCamera.GetComponent<CameraMove>().MoveTowardsNewCenter(door.trStart.position, -170, false, 0.5f, 0.7f);
	}
}


/// <summary>
/// An intro popup, a tooltip with three recipe objectives, then a save-recipe tooltip. The recipe
/// shelf is outlined and the camera moves to it.
/// </summary>
public class TutorialStateCrearReceta : TutorialState
{
    public override void Init()
    {
        base.Init();

        TutorialPopup stepPopup = new TutorialPopup(1, "tutorial_introduction_creation_recipe_cocina", NextStep);
        steps.Add(stepPopup);

        TutorialTooltip stepTooltip = new TutorialTooltip(2, "tutorial_information_icon_creation_recipe_cocina", 2, NextStep);
        stepTooltip.AddObjective(new TutorialObjective(EObjective.AbreCrearReceta, "tutorial_task_creation_recipe_cocina_1", 10, "tutorial_reminder_creation_recipe_cocina_1" + sufix));
        // Only the first objective's hint key takes the sufix; the remaining hints in this
        // tutorial use their keys as written.
        stepTooltip.AddObjective(new TutorialObjective(EObjective.RecetaEligeGastronomia, "tutorial_task_creation_recipe_cocina_2", 10, "tutorial_reminder_creation_recipe_cocina_2" ));
        stepTooltip.AddObjective(new TutorialObjective(EObjective.RecetaEligeIngredientes, "tutorial_task_creation_recipe_cocina_3", 10, "tutorial_reminder_creation_recipe_cocina_3" ));
        stepTooltip.AddTitle("tutorial_task_title_creation_recipe_cocina");
        steps.Add(stepTooltip);

        stepTooltip = new TutorialTooltip(2, "tutorial_task_creation_recipe_cocina_4", 1, NextStep);
        stepTooltip.AddObjective(new TutorialObjective(EObjective.RecetaGuardaNueva, string.Empty, 10, "tutorial_reminder_creation_recipe_cocina_4" ));
        stepTooltip.AddTitle("tutorial_task_title_creation_recipe_cocina");
        steps.Add(stepTooltip);

        NextStep();

        TReceiptShelf receptShelf = (TReceiptShelf)Game.instance.tObjects.Find(item => item as TReceiptShelf);
        OutlineObject outlineObj = receptShelf.GetComponent<OutlineObject>();
        outlineObj.SetTutorialOutline(-1);

        Game.instance.cameras.mainCamera.GetComponent<CameraMove>().MoveTowardsNewCenter(receptShelf.trStart.position, -170, false, 0.5f, 0.7f);
    }

}

/// <summary>
/// Same five-step layout and door setup as TutorialStateCrearConcierto, with restaurant texts; it
/// reuses the CrearConciertoSiguiente and CrearConciertoFin objectives, so the same game events
/// complete it.
/// </summary>
public class TutorialStateCrearRestaurante : TutorialState
{
    public override void Init()
    {
        base.Init();

        TutorialTooltip stepTooltip = new TutorialTooltip(2, "narrativa_cocinar_restaurante_1", 1, NextStep);
        stepTooltip.AddObjective(new TutorialObjective(EObjective.ComePuerta1, string.Empty, 10, "narrativa_cocinar_restaurante_reminder_1" + sufix));
        stepTooltip.AddTitle("narrativa_cocinar_restaurante_titulo_1");
        steps.Add(stepTooltip);

        TutorialPopup stepPopup = new TutorialPopup(1, "narrativa_cocinar_restaurante_2_1", NextStep);
        steps.Add(stepPopup);

        stepTooltip = new TutorialTooltip(2, "narrativa_cocinar_restaurante_2_2", 1, NextStep);
        stepTooltip.AddObjective(new TutorialObjective(EObjective.CrearConciertoSiguiente, string.Empty, 10, "narrativa_cocinar_restaurante_reminder_2_2" + sufix));
        stepTooltip.AddTitle("narrativa_cocinar_restaurante_titulo_1");
        steps.Add(stepTooltip);

        stepTooltip = new TutorialTooltip(2, "narrativa_cocinar_restaurante_3", 1, NextStep);
        stepTooltip.AddObjective(new TutorialObjective(EObjective.CrearConciertoFin, string.Empty, 10, "narrativa_cocinar_restaurante_reminder_3" + sufix));
        stepTooltip.AddTitle("narrativa_cocinar_restaurante_titulo_1");
        steps.Add(stepTooltip);

        stepPopup = new TutorialPopup(1, "narrativa_cocinar_restaurante_4", NextStep);
        steps.Add(stepPopup);

        NextStep();

        TDoor door = (TDoor)Game.instance.tObjects.Find(item => item as TDoor);
        OutlineObject outlineObj = door.GetComponent<OutlineObject>();
        outlineObj.SetTutorialOutline(-1);

        Game.instance.cameras.mainCamera.GetComponent<CameraMove>().MoveTowardsNewCenter(door.trStart.position, -170, false, 0.5f, 0.7f);
    }
}
