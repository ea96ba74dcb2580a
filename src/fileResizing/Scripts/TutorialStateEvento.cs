/*
 * Builds the event tutorial: an introduction popup, then one tooltip with four phone tasks
 * (opening the phone, selecting in the calendar, opening the event and buying it).
 */
using UnityEngine;

// The first event of the story: it is paid in the agenda of the phone
public class TutorialStateEvento : TutorialState
{
    public override void Init()
    {
        base.Init();

        TutorialPopup stepPopup = new TutorialPopup(1, "tutorial_introduction_event", NextStep);
        steps.Add(stepPopup);

        TutorialTooltip stepTooltip = new TutorialTooltip(2, string.Empty, 2, NextStep);
        stepTooltip.AddObjective(new TutorialObjective(EObjective.AbrirMobil, "tutorial_task_event_001", 10, "tutorial_reminder_event_001" + sufix));
        stepTooltip.AddObjective(new TutorialObjective(EObjective.CalendarioSeleccionar, "tutorial_task_event_002", 10, "tutorial_reminder_event_002" + sufix));
        stepTooltip.AddObjective(new TutorialObjective(EObjective.AbreEvento, "tutorial_task_event_003", 10, "tutorial_reminder_event_003" + sufix));
        stepTooltip.AddObjective(new TutorialObjective(EObjective.ComprarEvento, "tutorial_task_event_004", 10, "tutorial_reminder_event_004" + sufix));
        stepTooltip.AddTitle("tutorial_task_title_event");
        steps.Add(stepTooltip);

        // NextStep runs after both steps are added, so the tutorial opens on the popup.
        NextStep();
    }
}
