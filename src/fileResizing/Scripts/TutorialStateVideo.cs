using UnityEngine;

// Tutorial of a new game: the computer, its shop and how a video is made
public class TutorialStateVideo : TutorialState
{
    public override void Init()
    {
        base.Init();

        string chan = "_gaming";
        if (Engine.GetChannelType() == ChannelDAO.ChannelType.Music)
        {
            chan = "_music";
        }
        else if (Engine.GetChannelType() == ChannelDAO.ChannelType.Cocina)
        {
            chan = "_cocina";
        }

        TutorialPopup stepPopup = new TutorialPopup(1, "tutorial_introduction_video" + chan, NextStep);
        steps.Add(stepPopup);

        TutorialTooltip stepTooltip = new TutorialTooltip(2, string.Empty, 1, NextStep);
        stepTooltip.AddObjective(new TutorialObjective(EObjective.AbreTienda, "tutorial_task_video_001", 10, "tutorial_reminder_video_001" + sufix));
        stepTooltip.AddObjective(new TutorialObjective(EObjective.CierraTienda, "tutorial_task_video_002", 10, "tutorial_reminder_video_002" + sufix));
        stepTooltip.AddTitle("tutorial_task_title_video");
        steps.Add(stepTooltip);

        stepPopup = new TutorialPopup(1, "tutorial_video_creativity" + chan, NextStep);
        steps.Add(stepPopup);

        stepPopup = new TutorialPopup(1, "tutorial_video_publish" + chan, NextStep);
        steps.Add(stepPopup);

        NextStep();

        TComputer computer = Game.instance.tObjects.Find(item => item is TComputer) as TComputer;
        if (computer != null)
        {
            OutlineObject outlineObj = computer.GetComponent<OutlineObject>();
            if (outlineObj != null)
                outlineObj.SetTutorialOutline(-1);

            if (Game.instance.cameras != null && Game.instance.cameras.mainCamera != null)
            {
                CameraMove cameraMove = Game.instance.cameras.mainCamera.GetComponent<CameraMove>();
                if (cameraMove != null)
                    cameraMove.MoveTowardsNewCenter(computer.transform.position, -120, false, 0.5f, 0.7f);
            }
        }
    }

    public override void OnCompleted()
    {
        TComputer computer = Game.instance.tObjects.Find(item => item is TComputer) as TComputer;
        if (computer != null)
        {
            OutlineObject outlineObj = computer.GetComponent<OutlineObject>();
            if (outlineObj != null)
                outlineObj.DisableTutorialOutline();
        }

        base.OnCompleted();
    }
}
