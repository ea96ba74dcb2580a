/*
 * Builds the selfie tutorial: an introduction popup, a tooltip with two tasks (opening the phone,
 * then the selfie), and a closing popup about publishing. All steps are added before NextStep
 * moves to the first one.
 */
using UnityEngine;

// After a phone with camera: selfies published on the wall
public class TutorialStateSelfie : TutorialState
{
    public override void Init()
    {
        base.Init();

        TutorialPopup stepPopup = new TutorialPopup(1, "tutorial_introduction_selfie", NextStep);
        steps.Add(stepPopup);

        TutorialTooltip stepTooltip = new TutorialTooltip(2, string.Empty, 1, NextStep);
        stepTooltip.AddObjective(new TutorialObjective(EObjective.AbrirMobil, "tutorial_task_selfie_001", 10, "tutorial_reminder_selfie_001" + sufix));
        stepTooltip.AddObjective(new TutorialObjective(EObjective.AbreSelfie, "tutorial_task_selfie_002", 10, "tutorial_reminder_selfie_002" + sufix));
        stepTooltip.AddTitle("tutorial_task_title_selfie");
        steps.Add(stepTooltip);

        stepPopup = new TutorialPopup(1, "tutorial_selfie_publish", NextStep);
        steps.Add(stepPopup);

        NextStep();
    }
}
