/*
 * Progress box drawn over a player character while they respond to comments or tweet. Show or
 * ShowTweet set the mode and the player, and for comments the video's comment list. From then on,
 * CheckData (run every frame) keeps the box above the character, fills the bar from the player's
 * state progress and hides it when that state ends. In comment mode each new fifth of progress
 * starts a coroutine that annotates the next comment. At full progress endComments marks the video
 * as replied, changes morale, makes the player idle, rolls a channel buff or debuff and queues a
 * notification.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Collections;
using DAO;

public class UIBoxComments : MonoBehaviour
{
    public enum BoxType
    {
        Comments = 0,
        Tweet
    }
    BoxType _boxtype;

    public BoxType GetBoxType
    {
        get { return _boxtype; }
    }

    YoutuberController youtuber;

    public Image bar;
    public Text nameText;
    public Animator animatorArrow;
    public GameObject container;
    DAO.Video video;
    PlayerStateManager player;
    PlayerStateManager playerStudying;

    DAO.Video_comments commentslist;

    public YoutuberController Youtuber
    {
        get { return youtuber;}
    }

    public GameObject cosmetics;

    public Sprite good;
    public Sprite bad;
    
    /// <summary>
    /// Last screen point used for placement. The box is only moved again when this point changes.
    /// </summary>
    Vector3 boxScreenPositioner_Previous = Vector3.zero;

    int videoindex = 0;
    /// <summary>
    /// Fifth of progress (0 to 5) whose comment has already been started. It starts at -1 so the
    /// first update always starts one.
    /// </summary>
    int showingcomment = -1;


    float lastPopupChecked = 0;

    /// <summary>
    /// Set when CheckData first shows the container. Until then UpdateFloorVisibility keeps the
    /// container hidden.
    /// </summary>
    bool init;
    /// <summary>
    /// Spawned boxes are destroyed in Hide; the others are only deactivated.
    /// </summary>
    public bool spawned;

    public UIBoxCommentsHintsLearned hintsLearned;

    void Awake()
    {
        container.SetActive(false);
        // Lets an EventHideBar broadcast close this box.
        EventMessagingManager.AddListener<EventHideBar>(EndBar);
    }

    void Start()
    {
        boxScreenPositioner_Previous = Vector3.zero;
    }

    void Update()
    {
        CheckData();
    }

    /// <summary>
    /// Prepares comment mode but shows nothing yet. The container appears on the first CheckData
    /// that finds the player responding at the computer.
    /// </summary>
    public void Show(DAO.Video v, int youtuber_id)
    {
        hintsLearned.gameObject.SetActive(false);
        _boxtype = BoxType.Comments;
        Game.eventSceneChangeFloor += UpdateFloorVisibility;
        nameText.text = LocaleManager.getLiteral("ui_ResponseComents");
        bar.fillAmount = 0;
        video = v;
        player = Game.instance.GetPlayerFromId(youtuber_id, true);
        youtuber = player.youtuber;
        commentslist = VideoComments.GetVideoComments(video.Id);
    }

    /// <summary>
    /// Tweet mode shows the box at once and loads no comment list. The header text is always the
    /// tweet literal.
    /// </summary>
    public void ShowTweet(string literal, PlayerStateManager _player)
    {
        hintsLearned.gameObject.SetActive(false);
        _boxtype = BoxType.Tweet;
        Game.eventSceneChangeFloor += UpdateFloorVisibility;
        nameText.text = LocaleManager.getLiteral("ui_tweet");
        bar.fillAmount = 0;
        player = _player;
        youtuber = player.youtuber;
        container.SetActive(true);
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// The this != null check guards against a destroyed component. OnDisable also calls Hide, so
    /// deactivating the object some other way runs the same cleanup.
    /// </summary>
    public void Hide()
    {
        if (this != null)
        {
            Game.eventSceneChangeFloor -= UpdateFloorVisibility;
            gameObject.SetActive(false);
            container.SetActive(false);
            if (spawned)
            {
                Destroy(gameObject);
            }
        }
    }

    void OnDisable()
    {
        Hide();
    }

    void OnDestroy()
    {
        Game.eventSceneChangeFloor -= UpdateFloorVisibility;
    }

     /// <summary>
     /// Hands out comments in order and returns null once all have been used. It starts from the
     /// beginning again only after resetCommentcount.
     /// </summary>
     public Video_comment getNextComment()
     {
         if(videoindex < commentslist.Count)
         {
            videoindex++;
            return commentslist[videoindex-1];
         }
         return null;
     }

     public void resetCommentcount()
     {
         videoindex = 0;
     }

     public void CheckData()
    {
        if (Game.instance.loading || player == null || youtuber == null)
        {
            return;
        }

        // The cosmetics are shown only while the main camera is the active camera.
        bool camera_in_main_camera = (Game.instance != null && Game.instance.cameras != null && Game.instance.cameras.GetActiveCamera() == Game.instance.cameras.mainCamera);
        if (!camera_in_main_camera)
        {
            DisableCosmetic();
        }
        else
        {
            EnableCosmetic();
        }

        if (youtuber == null || Game.instance.player[0].GetBipedbones() == null)
        {
            return;
        }
        if (player.currentState is PlayerComputerUseState && youtuber.action == YoutuberController.YoutuberAction.RespondingComments)
        {
            // Outside the house the box is hidden. Because the house check appears again further
            // down, the session also ends in this same frame.
            if (!Loader.IsInHouse())
            {
                this.Hide();
            }
            Vector3 v = Vector3.zero;
            if (Game.instance.cameras != null)
            {
                // Projects a point 1.4 units above the character's bones to the screen, converts
                // it into the parent's space through the UI camera and shifts it 40 units to the
                // right.
                v = Game.instance.cameras.mainCamera.WorldToScreenPoint(player.GetBipedbones().transform.position + Vector3.up * 1.4f);
                if (v != boxScreenPositioner_Previous)
                {
                    var aux = Vector3.zero;
                    RectTransformUtility.ScreenPointToWorldPointInRectangle(this.transform.parent as RectTransform, new Vector2(v.x, v.y), UISpawner.myCamera, out aux);
                    (this.transform as RectTransform).anchoredPosition3D = this.transform.parent.InverseTransformPoint(aux) + Vector3.right * 40;
                    boxScreenPositioner_Previous = v;
                }
            }

            // First visible frame: marks the box as initialised and lets the floor check decide
            // whether the container stays on.
            if (!container.activeSelf)
            {
                container.SetActive(true);
                init = true;
                UpdateFloorVisibility();
            }

            var percent = player.GetstatePercentage();
            bar.fillAmount = percent;
            // Progress 0 to 0.199 gives 0, 0.2 gives 1 and 1.0 gives 5. Each change starts one
            // showComment, so a full bar can annotate up to six comments.
            var commentindex = (int)Mathf.Floor(percent * 5);
            if(commentindex != showingcomment)
            {
                showingcomment = commentindex;
                StartCoroutine("showComment");
            }

            // Reaching 100% or leaving the house ends the session.
            if (percent >= 1 || !Loader.IsInHouse())
            {
                endComments();
            }
            
        }
        else if (player.currentState is PlayerTweetState && youtuber.action == YoutuberController.YoutuberAction.Tweeting)
        {
            Vector3 v = Vector3.zero;
            if (Game.instance.cameras != null)
            {
                v = Game.instance.cameras.mainCamera.WorldToScreenPoint(player.GetBipedbones().transform.position + Vector3.up * 1.1f);
                if (v != boxScreenPositioner_Previous)
                {
                    var aux = Vector3.zero;
                    RectTransformUtility.ScreenPointToWorldPointInRectangle(this.transform.parent as RectTransform, new Vector2(v.x, v.y), UISpawner.myCamera, out aux);
                    (this.transform as RectTransform).anchoredPosition3D = this.transform.parent.InverseTransformPoint(aux) + Vector3.right * 40;
                    boxScreenPositioner_Previous = v;
                }
            }

            if (!container.activeSelf)
            {
                container.SetActive(true);
                init = true;
                UpdateFloorVisibility();
            }

            var percent = player.GetstatePercentage();
            bar.fillAmount = percent;

        }
        else if (container.activeSelf)
        {
            Hide();
        }
    }

    /// <summary>
    /// Waits one second of scaled time, then takes the next comment. Only comments whose Extra_info
    /// differs from the name of None are annotated. Deactivating the object stops the coroutine
    /// while it is waiting.
    /// </summary>
    IEnumerator showComment()
    {
        yield return new WaitForSeconds(1);
         var comment = getNextComment();
         if (comment != null)
         {
             if (comment.Extra_info != VideoComments.CommentExtraInfoType.None.ToString())
             {
                 Anotar(comment);
             }
         }
    }

    /// <summary>
    /// Compares Extra_info with enum names. The three named cases look up an instrument, or a
    /// recipe and a utensil, from the video's extra ids and record an item hint; a missing
    /// instrument is skipped. Any other value is parsed back into the enum and recorded as a video
    /// hint with the comment's karma. Parse failures are logged and otherwise ignored.
    /// </summary>
    public void Anotar(DAO.Video_comment videoComment)
    {
        if (videoComment.Extra_info == VideoComments.CommentExtraInfoType.InstrumentGenreAdecuation.ToString())
        {
            DAO.Instrument_data instrument = InstrumentDAO.GetInstrument(video.Extra_id2);
            if (instrument == null)
            {
                return;
            }
            ChannelDAO.addHint((int)instrument.Id, (int)video.Extra_id3, UICommentBox.CommentHintType.Item);
            hintsLearned.ShowInstrumentGenre(instrument, (MusicLibraryDAO.MusicSongGenre)video.Extra_id3);
        }
        else if (videoComment.Extra_info == VideoComments.CommentExtraInfoType.Utensilio1GastronomiaAdecuation.ToString())
        {
            DAO.Cocina_receta receta = CocinaLibraryDAO.GetRecetaForID(video.Extra_id);
            DAO.Cocina_utensilio_data utensilio = UtensilioDAO.GetById(video.Extra_id2);
            ChannelDAO.addHint((int)utensilio.Id_family, (int)receta.Id_gastronomia, UICommentBox.CommentHintType.Item);
            hintsLearned.ShowGastronomiaUtensilio(utensilio,receta);
        }
        else if (videoComment.Extra_info == VideoComments.CommentExtraInfoType.Utensilio2GastronomiaAdecuation.ToString())
        {
            DAO.Cocina_utensilio_data utensilio =  UtensilioDAO.GetById(video.Extra_id3);
            DAO.Cocina_receta receta = CocinaLibraryDAO.GetRecetaForID( video.Extra_id);
            ChannelDAO.addHint((int)utensilio.Id_family, (int)receta.Id_gastronomia, UICommentBox.CommentHintType.Item);
            hintsLearned.ShowGastronomiaUtensilio(utensilio,receta);
        }
        else
        {
            try
            {
                VideoComments.CommentExtraInfoType commentType = (VideoComments.CommentExtraInfoType)Enum.Parse(typeof(VideoComments.CommentExtraInfoType), videoComment.Extra_info);
                ChannelDAO.addHint((int)commentType, (int)videoComment.Karma, UICommentBox.CommentHintType.Video);
                hintsLearned.ShowVideoTypeKarma((VideoMaker.VideoType)video.Video_type, (int)videoComment.Karma);
            }
            catch(Exception e)
            {
                Debug.LogError(e);
            }
        }
    }

    public void endComments()
    {
        // Nothing happens unless a video was set through Show.
        if(Game.instance.loading || player == null || youtuber == null || video == null)
        {
            return;
        }

        video.Reply_comments = 1;

        Channel c = ChannelDAO.getChannel();
        if( c != null)
        {
            ChannelDAO.UpdateMoral(c, MoralSystemDAO.Action.response, 1.0f);
        }

        // If the response order is still queued, it is cancelled and the player and youtuber
        // become idle. Otherwise their state is left as it is.
        if (player.IsOrderEnqueued(EOrderActions.OA_ResponseComents))
        {
            OrderQueue queue = player.actionQueue.Find(o => o.order == EOrderActions.OA_ResponseComents);
            if (queue != null)
            {
                player.CancelCurrentAction(queue.id);
            }
            player.ChangeState(EPlayerStates.PS_Idle);
            youtuber.setAction(YoutuberController.YoutuberAction.Idle);
        }

        calcBufs();

        UINotification.Data data = new UINotification.Data(UINotification.EType.MODERATION_FINISH);
        data.title = LocaleManager.getLiteral("_notification_moderation_title");
        data.des = LocaleManager.getLiteral("_notification_moderation_desc");
        data.waitTime = 10f;
        data.type = UINotification.EType.MODERATION_FINISH;
        data.on_top = false;
        data.sprite = UIController.instance.uiNotificationsManager.notification.alert_icons[(int)data.type];
        // Tapping the notification opens the video details screen on its comments and hides the
        // notification.
        data.callback = delegate (UINotificationBox ubox)
        {
            UIVideoDetailsScreen video_details = (UIVideoDetailsScreen)UIController.instance.GetScreen(UIController.EPopup.VdeoDetail);
            video_details.commentsb = true;
            UIController.instance.ShowVideoDetail(video);
            ubox.HideNotification(2);
        };
        data.color = UINotification.eventcolor.blue;
        UIController.instance.uiNotificationsManager.EnqueueNotification(data, null);
        this.Hide();
    }


    /// <summary>
    /// Rolls 0 to 99 against a chance held between two balance limits. Below the minimum the chance
    /// is the minimum, between the two it is the average status, and from the maximum upward it is
    /// the maximum. Example: min 20, max 60, status 45 and a roll of 30 give a buff because 30 &lt;
    /// 45. A buff sets a positive modifier and a debuff the negated debuff value, both for the same
    /// duration, and the result is broadcast.
    /// </summary>
    public void calcBufs()
    {
        float averageStatus = ChannelDAO.average_status;
        long minChance = DAOExcel.Game_balance.comment_report_bonus_chance_min.Value;
        long maxChance = DAOExcel.Game_balance.comment_report_bonus_chance_max.Value;

        long minDiscover = DAOExcel.Game_balance.comment_report_discover_adeq.Value;
        long incDiscover = DAOExcel.Game_balance.comment_report_discover_adeq_inc.Value;

        int rdmNumber = UnityEngine.Random.Range(0, 100);
        bool bufObtained = false;
        if (averageStatus < minChance)
        {
            if (rdmNumber < minChance)
            {
                bufObtained = true;
            }
        }
        else if (averageStatus < maxChance)
        {

            if (rdmNumber < averageStatus)
            {
                bufObtained = true;
            }
        }
        else
        {
            if (rdmNumber < maxChance)
            {
                bufObtained = true;
            }
        }

        Channel channel = ChannelDAO.getChannel();
        if (bufObtained)
        {
            long buffmodifier = DAO.DAOExcel.Game_balance.comment_report_bonus_buff.Value;
            long bufduration = DAO.DAOExcel.Game_balance.comment_report_bonus_time_seconds.Value;
            channel.Bufmodificator = (float)buffmodifier;
            channel.Bufduration = (float)bufduration;
        }
        else
        {
            long buffmodifier = DAO.DAOExcel.Game_balance.comment_report_bonus_debuff.Value;
            long bufduration = DAO.DAOExcel.Game_balance.comment_report_bonus_time_seconds.Value;
            channel.Bufmodificator = (float)(buffmodifier * -1);
            channel.Bufduration = (float)bufduration;
        }
        EventBufChange ev = new EventBufChange(channel.Bufduration, channel.Bufmodificator);
        EventMessagingManager.TriggerEvent(ev);
    }

    void EndBar(EventHideBar e)
    {
        this.Hide();
    }

    void EnableCosmetic()
    {
        if (cosmetics && !cosmetics.activeSelf)
            cosmetics.SetActive(true);
    }

    void DisableCosmetic()
    {
        if (cosmetics && cosmetics.activeSelf)
            cosmetics.SetActive(false);
    }

    /// <summary>
    /// Shows the container only after CheckData has initialised it and while the player is on the
    /// active floor. It runs on floor changes and on the first show.
    /// </summary>
    void UpdateFloorVisibility()
    {
        if (init && Game.instance.currentActiveFloor == player.currentFloor)
        {
            container.SetActive(true);
        }
        else
        {
            container.SetActive(false);
        }
    }
}
