/*
 * Builds the study tutorial of a new game as four steps: an introduction popup, a tooltip with the
 * Estudiar task, a textless tooltip that waits for Estudiar2, and a closing popup. It starts the
 * first step, then outlines the bookshelf and moves the camera to the shelf's start point;
 * OnCompleted removes the outline.
 */
using UnityEngine;

// Tutorial of a new game: going out to study at the bookshelf and coming back home
public class TutorialStateEstudiar : TutorialState
{
    public override void Init()
    {
        base.Init();

        TutorialPopup stepPopup = new TutorialPopup(1, "tutorial_introduction_study", NextStep);
        steps.Add(stepPopup);

        TutorialTooltip stepTooltip = new TutorialTooltip(2, "tutorial_task_study", 1, NextStep);
        stepTooltip.AddObjective(new TutorialObjective(EObjective.Estudiar, "tutorial_task_study_001", 10, "tutorial_reminder_study_001" + sufix));
        stepTooltip.AddTitle("tutorial_task_title_study");
        steps.Add(stepTooltip);

        // This step has no title or task literal, so the tooltip shows no text while the game
        // waits for Estudiar2.
        stepTooltip = new TutorialTooltip(2, string.Empty, 1, NextStep);
        stepTooltip.AddObjective(new TutorialObjective(EObjective.Estudiar2, string.Empty, 40, string.Empty));
        steps.Add(stepTooltip);

        stepPopup = new TutorialPopup(1, "tutorial_study_end", NextStep);
        steps.Add(stepPopup);

        // All steps are added before NextStep moves to the first one.
        NextStep();

        TShelvesBooks books = Game.instance.tObjects.Find(item => item is TShelvesBooks) as TShelvesBooks;
        if (books != null)
        {
            OutlineObject outlineObj = books.GetComponent<OutlineObject>();
            if (outlineObj != null)
                outlineObj.SetTutorialOutline(-1);

            // The camera moves only if the shelf has a start point and the main camera has a
            // CameraMove.
            if (books.trStart != null && Game.instance.cameras != null && Game.instance.cameras.mainCamera != null)
            {
                CameraMove cameraMove = Game.instance.cameras.mainCamera.GetComponent<CameraMove>();
                if (cameraMove != null)
                    cameraMove.MoveTowardsNewCenter(books.trStart.position, 200.0f, false, 0.5f, 0.7f);
            }
        }
    }

    public override void OnCompleted()
    {
        TShelvesBooks books = Game.instance.tObjects.Find(item => item is TShelvesBooks) as TShelvesBooks;
        if (books != null)
        {
            OutlineObject outlineObj = books.GetComponent<OutlineObject>();
            if (outlineObj != null)
                outlineObj.DisableTutorialOutline();
        }

        // The outline is removed before the base completion runs.
        base.OnCompleted();
    }
}
