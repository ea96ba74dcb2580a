/*
 * FillData refills the editor only when the engine's working video differs from the one already
 * loaded, so reopening the same video keeps its edit in progress. CustomFillData destroys the old
 * clip and effect objects, gives VideoEditManager this editor and the video, creates a draggable
 * clip for each clip the video holds and an item for each effect row, then refreshes the points,
 * the availability and the buttons. The timeline manager calls back into RefreshCanBuyClips,
 * UpdatePublishButton and OnClipSelectionChange as clips and effects move. Publish stores the
 * score of the timeline's clips and effects and moves the video on, and close pauses the
 * youtuber's action.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DAO;

/// <summary>
/// The editing step of a video, shown on the monitor of the PC (TMonitor). The clips recorded in the cards game
/// wait in the bin; dragged onto the timeline (VideoEditManager) in some order, with effects, they make the edit,
/// which the VideoMaker scores. Publish hands the edit score to the VideoMaker and moves the video on; close
/// leaves the video in editing, to be continued at the PC.
/// </summary>
public class UIVideoEditor : UIClosableScreen
{
    [Header("Editor")]
    public VideoEditManager videoManager;
    public Transform floatingParent;

    [Header("Clips")]
    public ClipMaker clipTemplate;
    public Transform clipsParent;

    [Header("Effects")]
    public UIVideoEditorEffectsItem effectTemplate;
    public Transform effectsParent;

    [Header("Info")]
    public Text titleText;
    public Text renderPointsText;
    public Text clipsCountText;
    public GameObject gamepadMoveHint;

    [Header("Buttons")]
    public Button publishButton;
    public Button closeButton;

    private VideoMaker videoMaker;
    private List<ClipMaker> clips = new List<ClipMaker>();
    private List<UIVideoEditorEffectsItem> effectItems = new List<UIVideoEditorEffectsItem>();
    /// <summary>
    /// Set through OnClipSelectionChange. While true, publish and close are disabled and
    /// ButtonClose returns.
    /// </summary>
    private bool selectingClip;

    void Awake()
    {
        clipTemplate.gameObject.SetActive(false);
        effectTemplate.gameObject.SetActive(false);
        publishButton.onClick.AddListener(OnButtonPublish);
        closeButton.onClick.AddListener(ButtonClose);
    }

    protected override void FillData()
    {
        // The same working video reopened keeps its timeline and bin as they were.
        if (videoMaker == null || videoMaker != Engine.Get().currentWorkingVideoMaker)
        {
            CustomFillData();
        }
    }

    /// <summary>
    /// Fills the editor with the working video: its clips in the bin, the effects, an empty timeline
    /// </summary>
    public void CustomFillData()
    {
        videoMaker = Engine.Get().currentWorkingVideoMaker;
        if (videoMaker == null)
        {
            return;
        }

        // Anything mid-drag is put back before the objects are destroyed.
        ReleaseAllDraggingStuff();
        for (int i = 0; i < clips.Count; i++)
        {
            if (clips[i] != null)
            {
                // Each object is hidden before Destroy, which only takes effect at the end of the
                // frame.
                clips[i].gameObject.SetActive(false);
                Destroy(clips[i].gameObject);
            }
        }
        clips.Clear();
        for (int i = 0; i < effectItems.Count; i++)
        {
            if (effectItems[i] != null)
            {
                effectItems[i].gameObject.SetActive(false);
                Destroy(effectItems[i].gameObject);
            }
        }
        effectItems.Clear();

        // The manager gets the editor and the video before the clips are created, since AddClip
        // hands every clip this manager.
        videoManager.ui_video_editor = this;
        videoManager.Init(videoMaker);

        for (int i = 0; i < videoMaker.clips.Count; i++)
        {
            AddClip(videoMaker.clips[i]);
        }

        Rows<Video_editor_effects> effects = new Rows<Video_editor_effects>();
        // The effects are ordered by ascending Id, so their items keep the same order every time.
        effects.FillData(null, (a, b) => a.Id.CompareTo(b.Id));
        for (int i = 0; i < effects.Count; i++)
        {
            AddEffect(effects[i]);
        }

        titleText.text = videoMaker.data.Title;
        selectingClip = false;
        gamepadMoveHint.SetActive(false);

        // The points are recalculated before the availability refresh and the render point text,
        // which depend on the timeline's state.
        videoManager.recalculatePoints();
        RefreshCanBuyClips();
        UpdatePublishButton();

        // When no bin clip can take the cursor, the gamepad cursor goes to the publish button.
        if (!MoveCursorToFirstClipAvailable())
        {
            MoveCursorToPublishVideo();
        }
    }

    private void AddClip(ClipData data)
    {
        GameObject go = Instantiate(clipTemplate.gameObject);
        go.name = "Clip" + clips.Count;
        go.transform.SetParent(clipsParent, false);
        go.SetActive(true);

        ClipMaker clip = go.GetComponent<ClipMaker>();
        clip.setVideoManager(videoManager);
        clip.Init(data);

        DragHandler dragHandler = go.GetComponent<DragHandler>();
        // While dragged, the clip sits under floatingParent, and it returns to the bin when put
        // back.
        dragHandler.floatingParent = floatingParent;
        dragHandler.originalParent = clipsParent;

        Button button = go.GetComponent<Button>();
        // A clip prefab without a Button is still added, just without a click handler.
        if (button != null)
        {
            button.onClick.AddListener(clip.OnButtonClick);
        }
        clips.Add(clip);
    }

    private void AddEffect(Video_editor_effects effect)
    {
        GameObject go = Instantiate(effectTemplate.gameObject);
        go.name = "Effect" + effect.Id;
        go.transform.SetParent(effectsParent, false);
        go.SetActive(true);

        DragHandler dragHandler = go.GetComponent<DragHandler>();
        if (dragHandler != null)
        {
            dragHandler.floatingParent = floatingParent;
            dragHandler.originalParent = effectsParent;
        }

        UIVideoEditorEffectsItem item = go.GetComponent<UIVideoEditorEffectsItem>();
        effectItems.Add(item);
        item.Init(effect, this);
    }

    /// <summary>
    /// The clips of the bin and the effects can be dragged only while the render points pay them
    /// </summary>
    public void RefreshCanBuyClips()
    {
        for (int i = 0; i < clips.Count; i++)
        {
            if (clips[i] == null)
            {
                continue;
            }
            // A clip whose parent is the manager's transform is already on the timeline. It stays
            // draggable with no disabled shade, while a clip still in the bin is checked against
            // the render points by CheckCanBuy.
            if (clips[i].transform.parent == videoManager.transform)
            {
                clips[i].dragHandlerClip.enabled = true;
                if (clips[i].disabledImage != null)
                {
                    clips[i].disabledImage.SetActive(false);
                }
            }
            else
            {
                clips[i].CheckCanBuy();
            }
        }
        for (int i = 0; i < effectItems.Count; i++)
        {
            effectItems[i].CheckCanBuy();
        }
    }

    public void UpdatePublishButton()
    {
        if (videoMaker == null)
        {
            return;
        }

        int count = videoManager.GetClipCount();
        // Publishing needs at least one clip on the timeline and no clip selection under way.
        publishButton.interactable = count > 0 && !selectingClip;
        closeButton.interactable = !selectingClip;
        // The count goes against MAX_CLIPS_IN_VIDEO, as in "3/" followed by that limit.
        clipsCountText.text = count + "/" + ClipMaker.MAX_CLIPS_IN_VIDEO;
        // The render points the manager has left, against the video's total Render_points.
        renderPointsText.text = LocaleManager.formatNumber(videoManager.GetRestingRenderPoints()) + "/" + LocaleManager.formatNumber(videoMaker.data.Render_points);
    }

    public void RemoveEffect(UIVideoEditorEffectsItem effect)
    {
        videoManager.RemoveEffect(effect);
        RefreshCanBuyClips();
        UpdatePublishButton();
    }

    public void OnClipSelectionChange(bool selected)
    {
        selectingClip = selected;
        gamepadMoveHint.SetActive(selected);
        UpdatePublishButton();
    }

    public bool MoveCursorToFirstClipAvailable()
    {
        for (int i = 0; i < clips.Count; i++)
        {
            // The search skips clips already on the timeline and clips not available.
            if (clips[i] != null && clips[i].transform.parent == clipsParent && clips[i].isAvailable())
            {
                return MoveCursorTo(clips[i].GetComponent<Selectable>());
            }
        }
        return false;
    }

    public bool MoveCursorToFirstEffectAvailable()
    {
        for (int i = 0; i < effectItems.Count; i++)
        {
            // The search skips effects already on the timeline and effects not available.
            if (!videoManager.HasEffect(effectItems[i]) && effectItems[i].isAvailable())
            {
                return MoveCursorTo(effectItems[i].GetComponent<Selectable>());
            }
        }
        return false;
    }

    public void MoveCursorToPublishVideo()
    {
        MoveCursorTo(publishButton);
    }

    private bool MoveCursorTo(Selectable item)
    {
        // With no gamepad controller this returns false, so callers such as CustomFillData move on
        // to their fallback.
        if (item == null || GamepadGUIController.instance == null)
        {
            return false;
        }
        GamepadGUIController.instance.SetFirstItem(item);
        return true;
    }

    /// <summary>
    /// Puts back whatever is being dragged, as when the editor closes in the middle of a drag
    /// </summary>
    public void ReleaseAllDraggingStuff()
    {
        GameObject dragged = DragHandler.itemBeingDragged;
        if (dragged != null)
        {
            // The dragged item goes back to its original parent at scale 1, and its raycasts are
            // turned on again so it can be clicked.
            DragHandler dragHandler = dragged.GetComponent<DragHandler>();
            if (dragHandler != null)
            {
                dragHandler.dragging = false;
                dragged.transform.SetParent(dragHandler.originalParent, false);
                dragged.transform.localScale = Vector3.one;
            }
            CanvasGroup group = dragged.GetComponent<CanvasGroup>();
            if (group != null)
            {
                group.blocksRaycasts = true;
            }
            DragHandler.itemBeingDragged = null;
        }
        // The drag flags are cleared even when nothing was being dragged, the manager's onExit
        // runs and the cursor goes back to normal.
        DragHandler.disableOnEndDrag = false;
        videoManager.onExit();

        if (GameCursor.instance != null)
        {
            GameCursor.instance.SetCursor(GameCursor.CursorType.NORMAL, false);
        }
    }

    public void OnButtonPublish()
    {
        // Publishing needs a video in editing with at least one clip on the timeline.
        if (videoMaker == null || videoMaker.status != VideoMaker.EState.Editing || videoManager.GetClipCount() == 0)
        {
            return;
        }

        // Any drag is dropped first, so the score below is taken from the timeline as it stands.
        ReleaseAllDraggingStuff();

        VideoMaker video = videoMaker;
        int id_youtuber = (int)video.data.Id_youtuber;
        // The edit score comes from the clips and effects on the timeline, not from the bin.
        video.setEditionScore(videoManager.GetClips(), videoManager.GetEffects());
        video.NextStep();
        // readyToPublish is called only when NextStep has left the video pending.
        if (video.status == VideoMaker.EState.Pending)
        {
            video.readyToPublish();
        }
        // published, the video leaves the player's hands: a scene load takes it back from its row as it goes on
        if (Engine.Get().pendingWorkingVideoMaker == video)
        {
            Engine.Get().pendingWorkingVideoMaker = null;
        }
        Engine.Get().OnVideoStateChanged(id_youtuber);
        SoundManager.playSound("click");

        PlayerStateManager player = Game.instance.GetPlayerFromId(id_youtuber);
        if (player != null)
        {
            // The youtuber found for this video is set to go idle.
            player.youtuber.SetFutureAction(YoutuberController.YoutuberAction.Idle);
        }
        Engine.Get().OnVideoComplete(id_youtuber);
        Engine.Get().tutorial.CompleteObjective(TutorialState.EObjective.Publicar);
    }

    public override void ButtonClose()
    {
        if (this == null || !gameObject.activeInHierarchy)
        {
            return;
        }
        if (GamepadGUIController.instance != null && GamepadGUIController.instance.InItem(gameObject))
        {
            return;
        }
        // Closing is blocked while the tutorial runs or a clip is selected.
        if (Engine.Get().tutorial.istutorialActive || selectingClip)
        {
            return;
        }

        ReleaseAllDraggingStuff();
        // With a player found, only the player's action is paused and the screen is not closed
        // here. With no video or no player, the screen closes at once.
        PlayerStateManager player = videoMaker != null ? Game.instance.GetPlayerFromId(videoMaker.data.Id_youtuber) : null;
        if (player != null)
        {
            player.PauseCurrentAction();
        }
        else
        {
            Out();
        }
    }
}
