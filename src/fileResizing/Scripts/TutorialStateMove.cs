/*
 * Builds the first tutorial of a new game: a welcome popup, a popup about moving, then a tooltip
 * that waits for the character to move. All steps are added before NextStep moves to the first
 * one.
 */
using UnityEngine;

// First tutorial of a new game: how to move the player around the house
public class TutorialStateMove : TutorialState
{
    public override void Init()
    {
        base.Init();

        TutorialPopup stepPopup = new TutorialPopup(1, "tutorial_introduction_welcome", NextStep);
        steps.Add(stepPopup);

        stepPopup = new TutorialPopup(1, "tutorial_introduction_move", NextStep);
        steps.Add(stepPopup);

        TutorialTooltip stepTooltip = new TutorialTooltip(2, "tutorial_task_move", 1, NextStep);
        stepTooltip.AddObjective(new TutorialObjective(EObjective.MuevePersonaje, "tutorial_task_move_001", 10, "tutorial_reminder_move_001" + sufix));
        stepTooltip.AddTitle("tutorial_task_title_move");
        steps.Add(stepTooltip);

        NextStep();
    }
}
