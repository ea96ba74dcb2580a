/*
 * Keeps the clips of the timeline as active children of this transform in sibling order, and the
 * dropped effects in a private list, and scores the edit again whenever either changes. onEnter
 * and onExit set a pending drop index that SlotDrop uses up. SlotDrop and EffectDrop reparent the
 * dragged object and then call recalculatePoints, which has the VideoMaker score the clips and
 * effects and broadcasts an EventVideoScoreUpdate with the scores, their targets and the remaining
 * render points. Init must run first: until it sets videoMaker, recalculatePoints returns at once
 * and GetRestingRenderPoints returns 0.
 */
using System.Collections.Generic;
using UnityEngine;
using DAO;

/// <summary>
/// The timeline of the video editor. The clips dropped on it become its children, in the order of the video;
/// the effects dropped on it go to effectsContent. Each change scores the edit again through the VideoMaker
/// (setEditionScore paints the edit points of the clips) and tells the top panel the new scores.
/// </summary>
public class VideoEditManager : MonoBehaviour
{
    /// <summary>
    /// Static, so it is shared by every instance. Update clears it and scores once, so setting it
    /// several times in one frame still gives a single recalculation.
    /// </summary>
    public static bool force_recalculate = false;
    /// <summary>
    /// Static; Init and each forced recalculation in Update reset it to -1.
    /// </summary>
    public static int removed_index = -1;

    public UIVideoEditor ui_video_editor;
    public Slot slotParentContentDrop;
    public Transform effectsContent;

    private VideoMaker videoMaker;
    private List<UIVideoEditorEffectsItem> effects = new List<UIVideoEditorEffectsItem>();
    /// <summary>
    /// Timeline position chosen while dragging: onEnter sets it, onExit and SlotDrop clear it. -1
    /// means none, so SlotDrop falls back to the pointer position.
    /// </summary>
    private int dropIndex = -1;

    public void Init(VideoMaker _videoMaker)
    {
        videoMaker = _videoMaker;
        // Cleared so that an editor opened again starts with no effects and no stale render point
        // costs.
        effects.Clear();
        dropIndex = -1;
        force_recalculate = false;
        removed_index = -1;
        if (slotParentContentDrop != null)
        {
            slotParentContentDrop.videoManager = this;
        }
    }

    void Update()
    {
        // Polled every frame, so a recalculation asked for through the static flag runs on the
        // next Update.
        if (force_recalculate)
        {
            force_recalculate = false;
            removed_index = -1;
            recalculatePoints();
            if (ui_video_editor != null)
            {
                ui_video_editor.RefreshCanBuyClips();
                ui_video_editor.UpdatePublishButton();
            }
        }
    }

    /// <summary>
    /// The clips of the timeline in the order of the video
    /// </summary>
    public List<ClipMaker> GetClips()
    {
        List<ClipMaker> clips = new List<ClipMaker>();
        // Only active children with a ClipMaker are collected. Indices in the result are positions
        // among clips, not sibling indices, because other children are skipped.
        for (int i = 0; i < transform.childCount; i++)
        {
            ClipMaker clip = transform.GetChild(i).GetComponent<ClipMaker>();
            if (clip != null && clip.gameObject.activeSelf)
            {
                clips.Add(clip);
            }
        }
        return clips;
    }

    public int GetClipCount()
    {
        return GetClips().Count;
    }

    public List<Video_editor_effects> GetEffects()
    {
        List<Video_editor_effects> list = new List<Video_editor_effects>();
        for (int i = 0; i < effects.Count; i++)
        {
            list.Add(effects[i].effect);
        }
        return list;
    }

    public bool HasEffect(UIVideoEditorEffectsItem effect)
    {
        return effects.Contains(effect);
    }

    /// <summary>
    /// Render points of the PC left after the clips and effects of the timeline
    /// </summary>
    public long GetRestingRenderPoints()
    {
        // Without Init there are no PC render points to subtract from, so none are free.
        if (videoMaker == null)
        {
            return 0;
        }

        // Example: a PC with 100 points, clips costing 30 and 20 and one effect of 25 leave 25.
        // The result is not clamped, so it can go below 0.
        long resting = videoMaker.data.Render_points;
        List<ClipMaker> clips = GetClips();
        for (int i = 0; i < clips.Count; i++)
        {
            resting -= clips[i].renderPointsCost;
        }
        for (int i = 0; i < effects.Count; i++)
        {
            resting -= effects[i].effect.Render_points;
        }
        return resting;
    }

    public void recalculatePoints()
    {
        if (videoMaker == null)
        {
            return;
        }

        List<ClipMaker> clips = GetClips();
        for (int i = 0; i < clips.Count; i++)
        {
            clips[i].ShowLabels();
        }

        videoMaker.setEditionScore(clips, GetEffects());

        // After scoring, only the first clip keeps its leading edit point visible and every clip
        // keeps its trailing one, so each joint between two clips shows the earlier clip's marker
        // only.
        for (int i = 0; i < clips.Count; i++)
        {
            if (clips[i].editPointPrevGO != null)
            {
                clips[i].editPointPrevGO.SetActive(i == 0);
            }
            if (clips[i].editPointNextGO != null)
            {
                clips[i].editPointNextGO.SetActive(true);
            }
        }

        DAO.Video data = videoMaker.data;
        long max_points = videoMaker.getMaxPoints();
        EventVideoScoreUpdate evt = new EventVideoScoreUpdate();
        evt.script = (long)data.Score_script;
        evt.script_target = videoMaker.getMaxPointsAttribute(max_points, VideoMaker.VideoAttribute.Script);
        evt.acting = (long)data.Score_acting;
        evt.acting_target = videoMaker.getMaxPointsAttribute(max_points, VideoMaker.VideoAttribute.Acting);
        evt.recording = (long)data.Score_video;
        evt.recording_target = videoMaker.getMaxPointsAttribute(max_points, VideoMaker.VideoAttribute.Video);
        evt.audio = (long)data.Score_audio;
        evt.audio_target = videoMaker.getMaxPointsAttribute(max_points, VideoMaker.VideoAttribute.Audio);
        evt.edit = (long)data.Score_edition;
        evt.edit_target = videoMaker.getMaxPointsAttribute(max_points, VideoMaker.VideoAttribute.Edition);
        evt.absolute_score = data.Absolute_score;
        // The remaining points are computed from the current clips and effects; the total is the
        // full amount on the PC.
        evt.render_points = GetRestingRenderPoints();
        evt.render_points_total = data.Render_points;
        EventMessagingManager.TriggerEvent(evt);

        // This objective needs two or more clips and a positive Puntos_puzzle_edicion, which is
        // read after setEditionScore has run.
        if (clips.Count >= 2 && data.Puntos_puzzle_edicion > 0)
        {
            Engine.Get().tutorial.CompleteObjective(TutorialState.EObjective.CombinaClips);
        }
    }

    // The clip a drop at this point of the timeline goes before
    private int IndexFromPosition(Vector2 position)
    {
        List<ClipMaker> clips = GetClips();
        for (int i = 0; i < clips.Count; i++)
        {
            // Walks the clips in order and returns the first one whose local x lies to the right
            // of the pointer. Example: clips at x 0, 100 and 200 with a drop at 150 give 2; a drop
            // past the last clip gives Count, which means append.
            if (position.x < clips[i].transform.localPosition.x)
            {
                return i;
            }
        }
        return clips.Count;
    }

    /// <summary>
    /// A clip is dragged over a slot: over a clip of the timeline it would go before it (offset 0) or after it
    /// (offset 1), elsewhere where the pointer is.
    /// </summary>
    public void onEnter(Transform slotParent, ClipMaker clip, int offset_slot, Vector2 position)
    {
        ClipMaker target = slotParent != null ? slotParent.GetComponent<ClipMaker>() : null;
        if (target != null && target != clip && target.transform.parent == transform)
        {
            // Example: hovering the clip at index 2 with offset 1 gives 3, right after it. If the
            // dragged clip is already on the timeline, the index counts it; SlotDrop then removes
            // it and clamps.
            dropIndex = GetClips().IndexOf(target) + offset_slot;
        }
        else
        {
            dropIndex = IndexFromPosition(position);
        }
    }

    public void onExit()
    {
        dropIndex = -1;
    }

    public void SlotDrop(ClipMaker clip, Vector2 position)
    {
        List<ClipMaker> clips = GetClips();
        // The dragged clip is taken out first, so a clip moved within the timeline does not count
        // against the limit.
        clips.Remove(clip);
        // With MAX_CLIPS_IN_VIDEO other clips already placed, the method returns before
        // reparenting, and dropIndex is not cleared.
        if (clips.Count >= ClipMaker.MAX_CLIPS_IN_VIDEO)
        {
            return;
        }

        int index = dropIndex >= 0 ? dropIndex : IndexFromPosition(position);
        // Clamped because the index may have been computed with the dragged clip still counted.
        // Example: 2 clips left and dropIndex 3 becomes 2, which appends.
        index = Mathf.Clamp(index, 0, clips.Count);
        dropIndex = -1;

        clip.transform.SetParent(transform, false);
        if (index < clips.Count)
        {
            // The index counts clips only, so it becomes a child position through the sibling
            // index of the clip that is at that place now.
            clip.transform.SetSiblingIndex(clips[index].transform.GetSiblingIndex());
        }
        else
        {
            clip.transform.SetAsLastSibling();
        }
        clip.transform.localPosition = Vector3.zero;
        clip.setVideoManager(this);

        SoundManager.playSound("editor_drop_clip", 0);
        recalculatePoints();
        ui_video_editor.RefreshCanBuyClips();
        ui_video_editor.UpdatePublishButton();

        // Counted after the drop, so the second objective fires once two clips are on the
        // timeline.
        int count = GetClipCount();
        Engine.Get().tutorial.CompleteObjective(TutorialState.EObjective.ArrastraClip1);
        if (count >= 2)
        {
            Engine.Get().tutorial.CompleteObjective(TutorialState.EObjective.Arrastraclip2);
        }
    }

    public void EffectDrop(UIVideoEditorEffectsItem effect)
    {
        // The Contains check keeps an effect dropped twice from being listed twice, which would
        // subtract its render points twice.
        if (!effects.Contains(effect))
        {
            effects.Add(effect);
        }
        // When effectsContent is unset, the effect is parented to the timeline itself.
        effect.transform.SetParent(effectsContent != null ? effectsContent : transform, false);
        effect.transform.localPosition = Vector3.zero;

        SoundManager.playSound("editor_drop_clip", 0);
        recalculatePoints();
        ui_video_editor.RefreshCanBuyClips();
        ui_video_editor.UpdatePublishButton();
        Engine.Get().tutorial.CompleteObjective(TutorialState.EObjective.Editar);
    }

    public void RemoveEffect(UIVideoEditorEffectsItem effect)
    {
        // Scoring runs only if the effect was in the list. Unlike the drop methods, this neither
        // refreshes the editor buttons nor moves the item.
        if (effects.Remove(effect))
        {
            recalculatePoints();
        }
    }
}
