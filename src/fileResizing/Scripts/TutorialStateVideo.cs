/*
 * Builds the first-video tutorial of a new game in six steps that alternate popups and task
 * tooltips: choosing a game and creativity, then spending bulbs and dragging two clips, then
 * publishing. The popups' literal keys end with the game's channel, while task and reminder keys
 * are the same for every channel. After the first step starts, the games shelf is outlined and the
 * camera moves toward it; OnCompleted removes the outline.
 */
using UnityEngine;

// Tutorial of a new game: the first video, from the collection's shelf through the set-up, the recording and the edit
// to its publication
public class TutorialStateVideo : TutorialState
{
    public override void Init()
    {
        base.Init();

        // Any channel other than Music or Cocina uses the gaming texts. Example: a Music game
        // shows tutorial_introduction_video_music, tutorial_video_creativity_music and
        // tutorial_video_publish_music.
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
        stepTooltip.AddObjective(new TutorialObjective(EObjective.EscogeJuego, "tutorial_task_video_001", 10, "tutorial_reminder_video_001" + sufix));
        stepTooltip.AddObjective(new TutorialObjective(EObjective.Creatividad, "tutorial_task_video_002", 10, "tutorial_reminder_video_002" + sufix));
        // All three tooltips share this title key, so the header stays the same across the video
        // steps.
        stepTooltip.AddTitle("tutorial_task_title_video");
        steps.Add(stepTooltip);

        stepPopup = new TutorialPopup(1, "tutorial_video_creativity" + chan, NextStep);
        steps.Add(stepPopup);

        stepTooltip = new TutorialTooltip(2, string.Empty, 1, NextStep);
        stepTooltip.AddObjective(new TutorialObjective(EObjective.GastaBombillas, "tutorial_task_video_003", 10, "tutorial_reminder_video_003" + sufix));
        stepTooltip.AddObjective(new TutorialObjective(EObjective.ArrastraClip1, "tutorial_task_video_004", 10, "tutorial_reminder_video_004" + sufix));
        stepTooltip.AddObjective(new TutorialObjective(EObjective.Arrastraclip2, "tutorial_task_video_005", 10, "tutorial_reminder_video_005" + sufix));
        stepTooltip.AddTitle("tutorial_task_title_video");
        steps.Add(stepTooltip);

        stepPopup = new TutorialPopup(1, "tutorial_video_publish" + chan, NextStep);
        steps.Add(stepPopup);

        stepTooltip = new TutorialTooltip(2, string.Empty, 1, NextStep);
        stepTooltip.AddObjective(new TutorialObjective(EObjective.Publicar, "tutorial_task_video_006", 10, "tutorial_reminder_video_006" + sufix));
        stepTooltip.AddTitle("tutorial_task_title_video");
        steps.Add(stepTooltip);

        // All steps are in place before NextStep moves to the first popup; the outline and camera
        // move follow it.
        NextStep();

        TCollectionGames shelf = Game.instance.tObjects.Find(item => item is TCollectionGames) as TCollectionGames;
        if (shelf != null)
        {
            OutlineObject outlineObj = shelf.GetComponent<OutlineObject>();
            if (outlineObj != null)
                outlineObj.SetTutorialOutline(-1);

            // Unlike the study tutorial, the camera aims at the shelf's own position, so no extra
            // point is needed.
            if (Game.instance.cameras != null && Game.instance.cameras.mainCamera != null)
            {
                CameraMove cameraMove = Game.instance.cameras.mainCamera.GetComponent<CameraMove>();
                if (cameraMove != null)
                    cameraMove.MoveTowardsNewCenter(shelf.transform.position, -120, false, 0.5f, 0.7f);
            }
        }
    }

    public override void OnCompleted()
    {
        // Looks the shelf up again instead of keeping it from Init, and skips the outline if the
        // shelf is gone.
        TCollectionGames shelf = Game.instance.tObjects.Find(item => item is TCollectionGames) as TCollectionGames;
        if (shelf != null)
        {
            OutlineObject outlineObj = shelf.GetComponent<OutlineObject>();
            if (outlineObj != null)
                outlineObj.DisableTutorialOutline();
        }

        base.OnCompleted();
    }
}
