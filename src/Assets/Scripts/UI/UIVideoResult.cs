/*
 * The caller sets the static videoMaker before the screen opens, and FillData reads the video's
 * row and scores from it. The publish and discard buttons act on that same VideoMaker, clear the
 * static field and close the screen. Close only hides the screen and leaves the video as it is.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The result of a finished video waiting to be published (a collaborator's video, or one of ours left pending):
/// its title, who made it, the score of each attribute against its target and the stars. Publish marks it to be
/// published at once (UIGameBoxVideosControl then starts the rendering); discard throws it away.
/// </summary>
public class UIVideoResult : UIClosableScreen
{
    /// <summary>
    /// Shared by every instance. While it is null, or has no data row, FillData returns and the
    /// texts keep whatever they showed before. Publish and discard set it back to null.
    /// </summary>
    public static VideoMaker videoMaker;

    [Header("Video")]
    public Text titleText;
    public Text youtuberText;
    public Text videoTypeText;
    public Image videoTypeIcon;

    [Header("Scores")]
    public Text scriptText;
    public Text actingText;
    public Text audioText;
    public Text videoText;
    public Text editionText;
    public Text totalScoreText;
    public Image[] stars;

    [Header("Buttons")]
    public Button buttonPublish;
    public Button buttonDiscard;
    public Button buttonClose;

    void Awake()
    {
        buttonPublish.onClick.AddListener(OnButtonPublish);
        buttonDiscard.onClick.AddListener(OnButtonDiscard);
        buttonClose.onClick.AddListener(ButtonClose);
    }

    protected override void FillData()
    {
        if (videoMaker == null || videoMaker.data == null)
        {
            return;
        }

        DAO.Video data = videoMaker.data;
        titleText.text = data.Title;

        YoutuberController youtuber = YoutuberDAO.GetYoutuberController(data.Id_youtuber);
        // An Id_youtuber with no controller shows an empty name instead of failing.
        youtuberText.text = youtuber != null ? youtuber.name : string.Empty;

        videoTypeText.text = LocaleManager.getLiteral(VideoMaker.GetVideoTypeName(videoMaker.videoType));
        videoTypeIcon.sprite = VideoMaker.GetVideoTypeIcon((long)videoMaker.videoType);

        // The video's maximum points are fetched once, and getMaxPointsAttribute splits them into
        // the target for each attribute.
        long max_points = videoMaker.getMaxPoints();
        SetScore(scriptText, data.Score_script, videoMaker.getMaxPointsAttribute(max_points, VideoMaker.VideoAttribute.Script));
        SetScore(actingText, data.Score_acting, videoMaker.getMaxPointsAttribute(max_points, VideoMaker.VideoAttribute.Acting));
        SetScore(audioText, data.Score_audio, videoMaker.getMaxPointsAttribute(max_points, VideoMaker.VideoAttribute.Audio));
        SetScore(videoText, data.Score_video, videoMaker.getMaxPointsAttribute(max_points, VideoMaker.VideoAttribute.Video));
        SetScore(editionText, data.Score_edition, videoMaker.getMaxPointsAttribute(max_points, VideoMaker.VideoAttribute.Edition));
        totalScoreText.text = LocaleManager.formatNumber(VideoMaker.getAbsoluteScore(data), 0);

        // The stars shown are the score's share of all stars, rounded. For example, with 5 stars a
        // percentual score of 0.62 gives 3.1, which rounds to 3 stars lit and 2 hidden.
        int numStars = Mathf.RoundToInt(videoMaker.getPercentualScore() * stars.Length);
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].gameObject.SetActive(i < numStars);
        }

        // Publish and discard work only for a pending video not yet marked Publish_asap. Reopening
        // a video already marked shows both buttons disabled.
        bool pending = videoMaker.status == VideoMaker.EState.Pending && data.Publish_asap == 0;
        buttonPublish.interactable = pending;
        buttonDiscard.interactable = pending;
    }

    private void SetScore(Text text, float score, long target)
    {
        // The score is shown with no decimals against its target, as in "37/50".
        text.text = LocaleManager.formatNumber(score, 0) + "/" + LocaleManager.formatNumber(target);
    }

    public void OnButtonPublish()
    {
        // Only a pending video can be marked. Any other state leaves the screen open.
        if (videoMaker == null || videoMaker.status != VideoMaker.EState.Pending)
        {
            return;
        }

        // The flag is saved to the row, so it holds after the screen closes.
        videoMaker.data.Publish_asap = 1;
        videoMaker.data.Save();
        Engine.Get().tutorial.CompleteObjective(TutorialState.EObjective.Publicar);
        SoundManager.playSound("click");
        videoMaker = null;
        Out();
    }

    public void OnButtonDiscard()
    {
        if (videoMaker == null)
        {
            return;
        }

        // Discarding cancels the video both in the engine and in the youtuber's current action. A
        // youtuber with no player found only has the engine side cancelled.
        long id_youtuber = videoMaker.data.Id_youtuber;
        Engine.Get().CancelCurrentWorkingVideo(id_youtuber);
        PlayerStateManager player = Game.instance.GetPlayerFromId((int)id_youtuber, false);
        if (player != null)
        {
            player.CancelCurrentAction();
        }
        videoMaker = null;
        Out();
    }

    public override void ButtonClose()
    {
        // "this == null" catches a screen already destroyed. Closing is ignored while inactive,
        // while the gamepad controller reports it in an item, or while the tutorial runs.
        if (this == null || !gameObject.activeInHierarchy)
        {
            return;
        }
        if (GamepadGUIController.instance != null && GamepadGUIController.instance.InItem(gameObject))
        {
            return;
        }
        if (Engine.Get().tutorial.istutorialActive)
        {
            return;
        }
        Out();
    }
}
