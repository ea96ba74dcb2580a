/*
 * Shows one video comment as a card. Init finds the author and localizes the text with its three
 * parameters. It also picks the thumb sprite and background colour, and requests the avatar
 * asynchronously. The text then either appears at once through showInfoInstant, or is typed out by
 * a coroutine that StartTextAnimation starts. The typing speed comes from CommentGrowTime, and
 * EndTextAnimation shortens that time so a running reveal completes almost at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UICommentBox : MonoBehaviour
{
    public Image thumb;
    public Sprite good;
    public Sprite bad;
    public Image avatar;
    public Text comment;
    public Text nameText;
    public Image background;
    public Color backgroundInterestColor;
    public Color backgroundBaseColor;
    public Animator animator;
    private YoutuberController youtuber;
    private string commentText;
    private string nameString;
    private bool isGood;
    private bool isInterest;
    private float startTime;
    private DAO.Video_comment videoComment;
    private DAO.Video video;
    /// <summary>
    /// Seconds the full text takes to appear. StartTextAnimation sets it to one second per 30
    /// characters, and the coroutine reads it again on every frame.
    /// </summary>
    public float CommentGrowTime;
    
    public enum CommentHintType {
        Item,
        Video
    }
    
    public UICommentBox() {
        this.CommentGrowTime = 1f;
    }
    
    public void Init(DAO.Video_comment _videoComment, DAO.Video _video) {
        this.videoComment = _videoComment;
        this.video = _video;
        // Karma of zero or below counts as a bad comment.
        this.isGood = this.videoComment.Karma > 0L;
        this.youtuber = YoutuberDAO.GetYoutuberController(((int) (this.videoComment.Id_user)));
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add("param1", this.videoComment.Param1);
        dictionary.Add("param2", this.videoComment.Param2);
        dictionary.Add("param3", this.videoComment.Param3);
        // The three comment parameters are handed to the localizer as named values for the literal
        // keyed by the comment's Comment field.
        this.commentText = LocaleManager.getLiteral(this.videoComment.Comment, dictionary);
        this.nameString = this.youtuber.name;
        this.isInterest = (this.videoComment.Is_interest == 1L);
        // Starts empty so the typing animation reveals the text from nothing.
        this.comment.text = string.Empty;
        this.thumb.sprite = (this.isGood ? this.good : this.bad);
        Game.instance.youtubeGen.GetPhoto(this.youtuber, new GenerateYoutubers.OnComplete(delegate (Sprite s, UnityEngine.Object data) {
            // The photo arrives later. Unity's null check skips it if the box was destroyed in the
            // meantime or no sprite came back.
            if ((this.avatar != null) && (s != null)) {
                this.avatar.sprite = s;
            }
        }), null);
        // Overwrites any Animator assigned in the Inspector with the one on this object.
        this.animator = this.GetComponent<Animator>();
        if (this.isInterest) {
            this.background.color = this.backgroundInterestColor;
        }
        else {
            this.background.color = this.backgroundBaseColor;
        }
    }
    
    public void showInfoInstant() {
        this.animator.Play("ComentarioShow");
        this.comment.text = this.commentText;
        this.nameText.text = this.nameString;
        this.thumb.sprite = (this.isGood ? this.good : this.bad);
        this.thumb.gameObject.SetActive(true);
    }
    
    public void StartTextAnimation() {
        this.startTime = Time.timeSinceLevelLoad;
        // Example: a 60-character comment gets 2 s. A null text sets the time to 0 and starts
        // nothing. The coroutine is only started while the object is active, because Unity cannot
        // run coroutines on inactive objects.
        if (this.commentText != null) {
            this.CommentGrowTime = ((float) (this.commentText.Length)) / 30f;
            if (this.gameObject.activeSelf) {
                this.StartCoroutine(this.StartTextAnimation2());
            }
        }
        else {
            this.CommentGrowTime = 0f;
        }
    }
    
    public void EndTextAnimation() {
        this.CommentGrowTime = 0.1f;
    }
    
    private IEnumerator StartTextAnimation2() {
        float passedtime = 0f;
        int length = 0;
        while ((length < this.commentText.Length)) {
            // Characters shown grow linearly with elapsed time. With 60 characters,
            // CommentGrowTime 2 and 0.5 s passed, ceil(60*0.5/2) = 15. The first frame uses 0 s
            // and shows nothing, and an empty text never enters the loop.
            length = Mathf.CeilToInt(((this.commentText.Length * passedtime) 
                        / this.CommentGrowTime));
            length = Mathf.Clamp(length, 0, length);
            this.comment.text = this.commentText.Substring(0, Mathf.Min(this.commentText.Length, length));
            passedtime = (Time.timeSinceLevelLoad - this.startTime);
            yield return null;
        }
    }
}
