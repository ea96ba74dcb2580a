/*
 * Runs one tutorial at a time against the saved game's record of what is done. Init loads the
 * completed keys. Update, called each frame, either drives the running TutorialState or, once the
 * house is ready, starts the first unfinished tutorial of a new game, and after those the oldest
 * queued post tutorial. Other code queues post tutorials with StartPostTutorial and reports
 * progress with CompleteObjective. NextStep saves the running tutorial as completed in memory and
 * in the database, then ends it so that a later Update can start the next one; listeners hear of
 * changes through two static events.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Runs the tutorials: the one of a new game (a state after another) and the short ones the game asks for later
/// (post tutorials). Only one tutorial runs at a time; the others wait in a queue. What has been completed is kept
/// in the saved game.
/// </summary>
public class TutorialManager
{
    /// <summary>
    /// Keys of the short tutorials asked for during play; None stands for a tutorial of a new game.
    /// The enum name goes as text into saved keys and, lowercased, into literal keys, so renaming a
    /// member changes both.
    /// </summary>
    public enum PostTutorial
    {
        None,
        Casa2Inicio,
        Cine,
        Fiesta,
        Evento,
        House,
        Muro,
        Selfie,
        Social,
        Trabajar,
        Dormir,
        ComerInicio,
        ComerNevera,
        Reparar,
        Decoracion,
        PantallaCartas,
        ContratarColaborador,
        ColaboradorVideo,
        ColaboradorVideoEnd,
        CrearConcierto,
        CrearRestaurante,
        CrearReceta,
    }

    public delegate void TutorialLoaded();
    public delegate void TutorialChange(TutorialState.EObjective objCompleted);

    public static event TutorialLoaded OnTutorialLoaded;
    public static event TutorialChange OnTutorialChange;

    /// <summary>
    /// Completed keys are one of these prefixes plus a name: the class name of a tutorial state, as
    /// in tutorial_TutorialStateMove, or the PostTutorial name, as in posttutorial_Cine.
    /// </summary>
    const string KEY_TUTORIAL = "tutorial_";
    const string KEY_POST_TUTORIAL = "posttutorial_";

    public bool istutorialActive = false;
    public bool isPostTutorial = false;
    public TutorialState actualTutorial = null;
    public PostTutorial actualPostTutorialKey = PostTutorial.None;

    ChannelDAO.ChannelType channel;
    /// <summary>
    /// Types of the new-game tutorials in the order they run; Update starts the first one not yet
    /// completed.
    /// </summary>
    List<Type> initialTutorials = new List<Type>();
    /// <summary>
    /// A first-in, first-out queue that StartPostTutorial keeps free of duplicates; Update takes at
    /// most one entry per call.
    /// </summary>
    List<PostTutorial> pendingPostTutorials = new List<PostTutorial>();
    /// <summary>
    /// Keys of completed tutorials, mirrored in Player_data rows whose value is "1"; after Init,
    /// checks read only this set.
    /// </summary>
    HashSet<string> completed = new HashSet<string>();
    /// <summary>
    /// Set while a new-game tutorial runs, so that NextStep reports the end of the whole sequence
    /// only once.
    /// </summary>
    bool initialTutorialRunning = false;
    /// <summary>
    /// Makes Update call UpdateReferencesState the first time a tutorial can start after Init.
    /// </summary>
    bool loadedFired = false;

    /// <summary>
    /// Must run before Update, and again when another game is loaded. It drops any running or
    /// queued tutorial without firing events or resetting the UI, then reloads the completed keys
    /// of the current savegame.
    /// </summary>
    public void Init(ChannelDAO.ChannelType canal)
    {
        channel = canal;
        istutorialActive = false;
        isPostTutorial = false;
        actualTutorial = null;
        actualPostTutorialKey = PostTutorial.None;
        pendingPostTutorials.Clear();
        initialTutorialRunning = false;
        loadedFired = false;

        // the tutorial of a new game
        initialTutorials.Clear();
        initialTutorials.Add(typeof(TutorialStateMove));
        initialTutorials.Add(typeof(TutorialStateVideo));
        initialTutorials.Add(typeof(TutorialStateEstudiar));

        completed.Clear();
        long savegame = Engine.GetSavegame();
        DAO.Rows<DAO.Player_data> rows = new DAO.Rows<DAO.Player_data>();
        // Only rows of this savegame that have one of the two prefixes and the value "1" count as
        // completed. Rows with a null key are skipped before StartsWith is called.
        rows.FillData(o => o.Id_savegame == savegame && o.Key_field != null && (o.Key_field.StartsWith(KEY_TUTORIAL) || o.Key_field.StartsWith(KEY_POST_TUTORIAL)) && o.Value_field == "1");
        foreach (DAO.Player_data row in rows)
        {
            completed.Add(row.Key_field);
        }
    }

    bool CanStartTutorial()
    {
        // Tutorials wait until the game is not loading, the house is shown, the tutorial UI exists
        // and the first player exists.
        return Game.instance != null && !Game.instance.loading && Loader.IsInHouse()
            && UIController.instance != null && UIController.instance.tutorial != null
            && Game.instance.player != null && Game.instance.player.Length > 0 && Game.instance.player[0] != null;
    }

    public void Update()
    {
        // While a tutorial runs, nothing else starts; the tutorial's own Update drives its steps.
        if (actualTutorial != null)
        {
            actualTutorial.Update();
            return;
        }

        if (!CanStartTutorial())
            return;

        if (!loadedFired)
        {
            loadedFired = true;
            UpdateReferencesState();
        }

        // Example: if Move is completed and Video is not, a Video state is created. When every
        // entry is completed, next is null and the queue gets its turn.
        Type next = initialTutorials.Find(t => !completed.Contains(KEY_TUTORIAL + t.Name));
        if (next != null)
        {
            initialTutorialRunning = true;
            StartTutorial((TutorialState)Activator.CreateInstance(next), PostTutorial.None);
            return;
        }

        if (pendingPostTutorials.Count > 0)
        {
            PostTutorial key = pendingPostTutorials[0];
            pendingPostTutorials.RemoveAt(0);
            // A key that was finished after being queued, for example through CancelPostTutorial,
            // is dropped here. Nothing starts until the next Update.
            if (!IsPostTutorialfinished(key))
            {
                StartTutorial(CreatePostTutorial(key), key);
            }
        }
    }

    void StartTutorial(TutorialState state, PostTutorial key)
    {
        actualTutorial = state;
        actualPostTutorialKey = key;
        isPostTutorial = key != PostTutorial.None;
        istutorialActive = true;

        // Resetting the UI before state.Init clears whatever a previous tutorial left before the
        // new steps are set up.
        UIController.instance.tutorial.Reset();
        UIController.instance.ShowCanvasTutorial();

        Debug.Log("Tutorial: " + state.GetType().Name + (isPostTutorial ? " (" + key + ")" : string.Empty));
        state.Init();
        // Only the plain TutorialState, which CreatePostTutorial returns for keys without a class,
        // gets its steps here, and it is moved to its first step once they are added. Subclasses
        // add their steps and call NextStep in their own Init.
        if (state.GetType() == typeof(TutorialState))
        {
            AddGenericSteps(state, key);
            state.NextStep();
        }
        UpdateReferencesState();
    }

    /// <summary>
    /// Maps a key to its own state class. House, Social, Trabajar, Dormir, Reparar, Decoracion,
    /// PantallaCartas and None fall through to the plain TutorialState that AddGenericSteps fills.
    /// </summary>
    TutorialState CreatePostTutorial(PostTutorial key)
    {
        switch (key)
        {
            case PostTutorial.Casa2Inicio: return new TutorialStateCasa2Inicio();
            case PostTutorial.Cine: return new TutorialStateCine();
            case PostTutorial.Fiesta: return new TutorialStateFiesta();
            case PostTutorial.Evento: return new TutorialStateEvento();
            case PostTutorial.Muro: return new TutorialStateMuro();
            case PostTutorial.Selfie: return new TutorialStateSelfie();
            case PostTutorial.ComerInicio: return new TutorialStateComerInicio();
            case PostTutorial.ComerNevera: return new TutorialStateComer();
            case PostTutorial.ContratarColaborador: return new TutorialStateColaboradorContratar();
            case PostTutorial.ColaboradorVideo: return new TutorialStateColaborador();
            case PostTutorial.ColaboradorVideoEnd: return new TutorialStateColaboradorVideoEnd();
            case PostTutorial.CrearConcierto: return new TutorialStateCrearConcierto();
            case PostTutorial.CrearRestaurante: return new TutorialStateCrearRestaurante();
            case PostTutorial.CrearReceta: return new TutorialStateCrearReceta();
        }

        return new TutorialState();
    }

    // A post tutorial without a state of its own: a popup, then the tasks of its objectives
    void AddGenericSteps(TutorialState state, PostTutorial key)
    {
        // Example: Dormir gives the name dormir and the popup key tutorial_introduction_dormir.
        string name = key.ToString().ToLower();
        state.steps.Add(new TutorialPopup(1, "tutorial_introduction_" + name, state.NextStep));

        List<TutorialState.EObjective> objectives = new List<TutorialState.EObjective>();
        switch (key)
        {
            case PostTutorial.Dormir: objectives.Add(TutorialState.EObjective.Dormir); objectives.Add(TutorialState.EObjective.Dormir2); break;
            case PostTutorial.Trabajar: objectives.Add(TutorialState.EObjective.Trabajar); break;
            case PostTutorial.Reparar: objectives.Add(TutorialState.EObjective.Reparar); break;
            case PostTutorial.House: objectives.Add(TutorialState.EObjective.AbreHouse); break;
            case PostTutorial.Social: objectives.Add(TutorialState.EObjective.AbrirMobil); objectives.Add(TutorialState.EObjective.PerfilAmigo); objectives.Add(TutorialState.EObjective.FinChat); break;
        }

        // Keys with no objectives in the switch above, such as Decoracion, get only the popup.
        if (objectives.Count > 0)
        {
            TutorialTooltip stepTooltip = new TutorialTooltip(2, string.Empty, 1, state.NextStep);
            for (int i = 0; i < objectives.Count; i++)
            {
                // Literal keys number the objectives from 1: Dormir gets tutorial_task_dormir_1
                // and tutorial_task_dormir_2, with reminders such as
                // tutorial_reminder_dormir_1_mobile. The _mobile ending is fixed here.
                stepTooltip.AddObjective(new TutorialObjective(objectives[i], "tutorial_task_" + name + "_" + (i + 1), 10, "tutorial_reminder_" + name + "_" + (i + 1) + "_mobile"));
            }
            stepTooltip.AddTitle("tutorial_task_title_" + name);
            state.steps.Add(stepTooltip);
        }
    }

    // The running tutorial has no more steps
    public void NextStep()
    {
        if (actualTutorial == null)
            return;

        // Kept here because EndTutorial clears actualTutorial.
        TutorialState done = actualTutorial;
        // A subclass is saved under its class name. A post tutorial with its own class, such as
        // Cine, therefore saves both tutorial_TutorialStateCine and posttutorial_Cine, while the
        // plain state saves only the post tutorial key.
        if (done.GetType() != typeof(TutorialState))
        {
            SetCompleted(KEY_TUTORIAL + done.GetType().Name);
        }
        if (isPostTutorial)
        {
            SetCompleted(KEY_POST_TUTORIAL + actualPostTutorialKey);
        }

        EndTutorial();

        // When the last new-game tutorial ends, the narrative is told once and the flag is
        // cleared; post tutorials leave the flag false.
        if (initialTutorialRunning && initialTutorials.TrueForAll(t => completed.Contains(KEY_TUTORIAL + t.Name)))
        {
            initialTutorialRunning = false;
            Engine.Get().narrativa.OnFintutorialInicial();
        }
    }

    public void SkipTutorial()
    {
        // Skipping counts as finishing: the tutorial is saved as completed and will not come back.
        NextStep();
    }

    void EndTutorial()
    {
        actualTutorial = null;
        istutorialActive = false;
        isPostTutorial = false;
        actualPostTutorialKey = PostTutorial.None;

        if (UIController.instance != null && UIController.instance.tutorial != null)
        {
            UIController.instance.tutorial.Reset();
        }

        UpdateReferencesState();
        // Listeners get End after every tutorial, whether it was finished, skipped or cancelled.
        FireOnTutorialChange(TutorialState.EObjective.End);
    }

    void SetCompleted(string key)
    {
        // Keys already in the set are not written again, so repeated calls touch the database only
        // once.
        if (completed.Contains(key))
            return;

        completed.Add(key);

        long savegame = Engine.GetSavegame();
        DAO.Rows<DAO.Player_data> rows = new DAO.Rows<DAO.Player_data>();
        rows.FillData(o => o.Id_savegame == savegame && o.Key_field == key, null, 1);
        // Reuses the first row found for this savegame and key, or creates a new one, then saves
        // it with the value "1".
        DAO.Player_data row = rows.Count > 0 ? rows[0] : new DAO.Player_data();
        row.Id_savegame = savegame;
        row.Key_field = key;
        row.Value_field = "1";
        row.Save();
    }

    public bool IsCompleted<T>() where T : TutorialState
    {
        // Reads only the in-memory set filled by Init and SetCompleted.
        return completed.Contains(KEY_TUTORIAL + typeof(T).Name);
    }

    public void CompleteObjective(TutorialState.EObjective id)
    {
        if (actualTutorial == null)
            return;

        // The state is told first and listeners afterwards.
        actualTutorial.CompleteObjective(id);
        FireOnTutorialChange(id);
    }

    public bool IsActiveObjective(TutorialState.EObjective id)
    {
        if (actualTutorial == null || actualTutorial.actualStep == null || actualTutorial.actualStep.miniObjectives == null)
            return false;

        TutorialObjective objective;
        // True only when the current step has this objective and it is not yet done. A missing
        // tutorial, step or objective list gives false.
        return actualTutorial.actualStep.miniObjectives.TryGetValue(id, out objective) && !objective.completed;
    }

    // Asks for a post tutorial: false if it was already done
    public bool StartPostTutorial(PostTutorial key)
    {
        // True means the tutorial is running or will run; the same key asked for twice is queued
        // only once.
        if (key == PostTutorial.None || IsPostTutorialfinished(key))
            return false;

        if (actualPostTutorialKey == key || pendingPostTutorials.Contains(key))
            return true;

        pendingPostTutorials.Add(key);
        return true;
    }

    // The player did it by himself: the post tutorial is not needed any more
    public void CancelPostTutorial(PostTutorial key)
    {
        // Removing the key first keeps a queued copy from starting after it has been marked done.
        pendingPostTutorials.Remove(key);

        // A running tutorial is ended through NextStep, which saves it as completed. Otherwise the
        // key is saved directly, so later StartPostTutorial calls return false.
        if (actualTutorial != null && isPostTutorial && actualPostTutorialKey == key)
        {
            NextStep();
        }
        else
        {
            SetCompleted(KEY_POST_TUTORIAL + key);
        }
    }

    public bool IsPostTutorialfinished(PostTutorial key)
    {
        return completed.Contains(KEY_POST_TUTORIAL + key);
    }

    public void FireOnTutorialChange(TutorialState.EObjective objective)
    {
        if (OnTutorialChange != null)
        {
            OnTutorialChange(objective);
        }
    }

    // What the tutorial lets the player use has changed: the HUD and the screens look again
    public void UpdateReferencesState()
    {
        // The tutorial canvas follows istutorialActive, then OnTutorialLoaded lets listeners check
        // again what the tutorial allows.
        if (UIController.instance != null)
        {
            if (istutorialActive)
                UIController.instance.ShowCanvasTutorial();
            else
                UIController.instance.HideCanvasTutorial();
        }

        if (OnTutorialLoaded != null)
        {
            OnTutorialLoaded();
        }
    }
}
