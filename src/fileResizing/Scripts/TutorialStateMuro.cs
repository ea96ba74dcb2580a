/*
 * Builds the wall tutorial: an introduction popup, a tooltip with two tasks (opening the phone,
 * then the wall), and a closing popup about publishing. All steps are added before NextStep moves
 * to the first one.
 */
using UnityEngine;

// After the first smartphone: the wall of the social network, where the player publishes
public class TutorialStateMuro : TutorialState
{
    public override void Init()
    {
        base.Init();

        TutorialPopup stepPopup = new TutorialPopup(1, "tutorial_introduction_wall", NextStep);
        steps.Add(stepPopup);

        TutorialTooltip stepTooltip = new TutorialTooltip(2, string.Empty, 1, NextStep);
        stepTooltip.AddObjective(new TutorialObjective(EObjective.AbrirMobil, "tutorial_task_wall_001", 10, "tutorial_reminder_wall_001" + sufix));
        stepTooltip.AddObjective(new TutorialObjective(EObjective.AbreMuro, "tutorial_task_wall_002", 10, "tutorial_reminder_wall_002" + sufix));
        stepTooltip.AddTitle("tutorial_task_title_wall");
        steps.Add(stepTooltip);

        stepPopup = new TutorialPopup(1, "tutorial_wall_publish", NextStep);
        steps.Add(stepPopup);

        NextStep();
    }
}
