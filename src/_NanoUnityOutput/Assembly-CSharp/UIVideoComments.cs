/*
 * Popup that lists a video's comments. FillData fills one UICommentBox row per stored comment and
 * hides unused rows. It turns the share of positive comments into a motivation change for the
 * player's youtuber, then starts StartAnimations. That coroutine plays each row in turn, waiting
 * for its typing time plus half a second or for a skip input. When every row is done it shows the
 * close button. In subscribes the cancel input and OnDisable removes it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIVideoComments : UIGenericScreen
{
    public DAO.Video video;
    public Text title;
    public UICommentBox[] commentRows;
    public GameObject buttonobject;
    public GameObject skipLeyenda;
    /// <summary>
    /// Set by the skip input and cleared after each wait, so one press shortens only the comment
    /// currently playing.
    /// </summary>
    private bool skip;
    
    public override void OnDisable() {
        base.OnDisable();
        InputEventManager.OnCancel -= new System.Action(OnButtonClose);
    }
    
    protected override void FillData() {
        if (Game.instance.loading) {
            return;
        }
        this.title.text = this.video.Title;
        DAO.Video_comments videoComments = VideoComments.GetVideoComments(this.video.Id);
        float num = 0f;
        float num2 = 0f;
        for (int i = 0; (i < this.commentRows.Length); i++) {
            if ((videoComments.Count > i)) {
                DAO.Video_comment videoComment = videoComments[i];
                bool flag = (videoComment.Karma > 0L);
                if (flag) {
                    num = (num + 1f);
                }
                else {
                    num2 = (num2 + 1f);
                }
                this.commentRows[i].Init(videoComment, this.video);
                this.commentRows[i].gameObject.SetActive(true);
            }
            else {
                this.commentRows[i].gameObject.SetActive(false);
            }
            // Runs once per row, so the button stays hidden until StartAnimations reaches its end.
            this.buttonobject.SetActive(false);
        }
        // Share of positive comments, or 0.5 when there are none. Example: 8 good and 2 bad give
        // 0.8, which is above 0.7, so motivation goes Good. 2 good and 8 bad give 0.2, which is
        // below 0.3, so it goes Bad. Anything from 0.3 to 0.7 changes nothing.
        float num3 = 0.5f;
        if (((num + num2) > 0f)) {
            num3 = (num / (num + num2));
        }
        if ((num3 > 0.7f)) {
            Game.instance.GetEngine().youtuber.motivationAction(YoutuberController.YoutuberMotivationLevels.Good);
        }
        else if ((num3 < 0.3f)) {
            Game.instance.GetEngine().youtuber.motivationAction(YoutuberController.YoutuberMotivationLevels.Bad);
        }
        this.skipLeyenda.SetActive(false);
        this.StartCoroutine(this.StartAnimations());
    }
    
    public IEnumerator StartAnimations() {
        // The skip input and its hint exist only outside the tutorial. They are removed at the end
        // under the same check.
        if (!Engine.Get().tutorial.istutorialActive) {
            InputEventManager.OnSkip += new System.Action(OnSkip);
            this.skipLeyenda.SetActive(true);
        }
        for (int i = 0; (i < this.commentRows.Length); i++) {
            this.FireCommentAnimation(this.commentRows[i]);
            // Example: a 60-character comment types for 2 s, so the wait is 2.5 s.
            float secondsToWait = (this.commentRows[i].CommentGrowTime + 0.5f);
            yield return this.WaitForSecondsOrClick(secondsToWait);
            // Forces the final animator state and shortens the grow time so any unfinished text
            // fills in.
            this.EndCommentAnimation(this.commentRows[i]);
        }
        if (!Engine.Get().tutorial.istutorialActive) {
            InputEventManager.OnSkip -= new System.Action(OnSkip);
            this.skipLeyenda.SetActive(false);
        }
        this.buttonobject.SetActive(true);
    }
    
    public void FireCommentAnimation(UICommentBox comment) {
        if ((comment.animator != null)) {
            comment.animator.Play("ComentarioIn");
        }
        comment.StartTextAnimation();
    }
    
    public void EndCommentAnimation(UICommentBox comment) {
        if ((comment.animator != null)) {
            comment.animator.Play("ComentarioShow");
        }
        comment.EndTextAnimation();
    }
    
    private IEnumerator WaitForSecondsOrClick(float secondsToWait) {
        float current = 0f;
        while (true) {
            // Time is summed from frame deltas, so the wait follows Time.timeScale.
            current = (current + Time.deltaTime);
            if (current >= secondsToWait || skip)
                break;
            yield return null;
        }
        skip = false;
    }
    
    public void OnButtonClose() {
        // Ignored while GamepadGUIController.InItem returns true for this object.
        if (GamepadGUIController.instance != null && GamepadGUIController.instance.InItem(gameObject))
            return;

        this.Out(null);
    }
    
    private void OnSkip() {
        this.skip = true;
    }
    
    public override void In(delegate_InFinished callback = null) {
        base.In(null);
        this.FillData();
        if ((callback != null)) {
            callback();
        }
        InputEventManager.OnCancel += new System.Action(OnButtonClose);
    }
    
    public override void Out(delegate_OutFinished callback = null) {
        base.Out(null);
        if ((callback != null)) {
            callback();
        }
    }
}
