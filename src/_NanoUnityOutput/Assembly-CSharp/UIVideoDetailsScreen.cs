/*
 * Details popup for one video with two tabs. box1 holds stats, interest thermometers, channel
 * parameters, collaborator, cover and strike alert; box2 holds the comments. FillData rereads
 * everything from the video record each time In runs, and onClickBox switches tabs, with RBClick
 * and LBClick animating the switch first. Comments appear only after the moderation progress
 * element is unlocked and the video has replies. A strike that is present but not resolved shows a
 * prompt handled by OnAlt or OnButtonResolveStrike. Input handlers are added in In and FillData
 * and removed in OnDisable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIVideoDetailsScreen : UIGenericScreen
{
    /// <summary>
    /// Two tab buttons: index 0 selects box1 and index 1 selects box2. The button of the shown tab
    /// is made non-interactable.
    /// </summary>
    public Button[] ButtonsTabs;
    public Image imgVideo;
    public Text title;
    public Text interes;
    public Image temperatura;
    public Color color_cold;
    public Color color_hot;
    public Text views;
    public Text subscribers;
    public Text money;
    public Text gastosText;
    public Text likes;
    public Text dislikes;
    [Header("Termo Circles")]
    public Termometer trending1_termo;
    public Termometer trending2_termo;
    [Header("Valoracion Video")]
    public Text creatividad;
    public GameObject colabGO;
    public Image colabAvatar;
    public Text colabInterest;
    [Header("Parametros Channel")]
    public GameObject[] ParamChannelGOs;
    public Text[] TitlesParamChannel;
    public Text[] NamesParamChannel;
    public Image[] IconsParamChannel;
    public Image cocinaBgParamChannel;
    [Header("Channel Texts")]
    public Text Trending1;
    public Text Trending2;
    [Header("Comments")]
    public UICommentBox[] commentsGO;
    [Header("General")]
    public GameObject box1;
    public GameObject box2;
    public DAO.Video video;
    public Text extraMoney;
    /// <summary>
    /// Index into comments used by the previous and next buttons; resetData puts it back to 0.
    /// </summary>
    private int current_comment;
    private int creatividadValue;
    public GameObject strikeAlertGO;
    public GameObject strikeResolvePadInfo;
    public GameObject strikeResolvePCInfo;
    public GameObject faltaTalentGO;
    public GameObject faltaModerarGO;
    public GameObject comentariosGO;
    public Animator animScreensTabs;
    /// <summary>
    /// When true, the next FillData switches straight to the comments tab and clears the flag.
    /// </summary>
    public bool commentsb;
    /// <summary>
    /// Objects destroyed and emptied by resetData.
    /// </summary>
    private List<GameObject> comments = new List<GameObject>();
    
    public void RBClick() {
        // Already on the comments tab, so there is nothing further to the right.
        if (this.box2.activeSelf) {
            return;
        }
        this.animScreensTabs.SetTrigger("Right");
        this.StartCoroutine(this.DelaySwitchTabData());
    }

    /// <summary>
    /// The 0.08 s delay lets the tab animation trigger fire before the content changes. The target
    /// is chosen by which box is hidden, not by which button was pressed, so with two boxes it
    /// always switches to the other one.
    /// </summary>
    private IEnumerator DelaySwitchTabData() {
        yield return new WaitForSeconds(0.08f);
        if (!this.box2.activeSelf) {
            this.onClickBox(1);
        }
        else if (!this.box1.activeSelf) {
            this.onClickBox(0);
        }
    }
    
    public void LBClick() {
        // Already on the details tab, so there is nothing further to the left.
        if (this.box1.activeSelf) {
            return;
        }
        this.animScreensTabs.SetTrigger("Left");
        this.StartCoroutine(this.DelaySwitchTabData());
    }
    
    public override void OnDisable() {
        base.OnDisable();
        // Removes the handlers that In and FillData added. Delegates with the same target and
        // method compare equal, so these new instances match the stored ones.
        InputEventManager.OnCancel -= new System.Action(OnButtonClose);
        InputEventManager.OnTabRight -= new System.Action(RBClick);
        InputEventManager.OnTabLeft -= new System.Action(LBClick);
        InputEventManager.OnAlt1 -= OnAlt;
    }
    
    private void setTemperatura(float val) {
        // Maps 0..100 onto fill and colour. 40 gives fill 0.4 and a colour 40% of the way from
        // cold to hot; 150 is clamped to 1 and -10 to 0.
        val = (Mathf.Clamp(val, 0, 100) / 100f);
        this.temperatura.fillAmount = val;
        this.temperatura.color = Color.Lerp(this.color_cold, this.color_hot, val);
    }
    
    private void resetData() {
        foreach (GameObject child in this.comments) {
            GameObject.Destroy(child);
        }
        this.comments.Clear();
        this.current_comment = 0;
    }
    
    /// <summary>
    /// Does nothing during the tutorial. Otherwise it closes this popup and opens the promotion
    /// screen for the engine's VideoMaker whose data Id matches this video. With no match the popup
    /// closes and nothing opens.
    /// </summary>
    public void OnPromote() {
        if (Engine.Get().tutorial.istutorialActive) {
            return;
        }
        this.Out(null);
        foreach (VideoMaker obj in Game.instance.GetEngine().videoMaker) {
            if ((obj.data.Id == this.video.Id)) {
                UIPromocionar.promoted_video = obj;
                UIController.instance.ShowScreen(UIController.EPopup.Promocionar, null);
                break;
            }
        }
    }
    
    private void DeleteChildren(Transform t) {
        List<GameObject> list = new List<GameObject>();
        // Children are collected first and destroyed afterwards. Only active children are
        // destroyed; inactive ones stay under t.
        foreach (Transform transform in t) {
            list.Add(transform.gameObject);
        }
        list.ForEach(delegate (GameObject child) {
            if (child.activeSelf) {
                GameObject.Destroy(child);
            }
        });
    }
    
    protected override void FillData() {
        // Skipped while the game is loading, and in that case no input handler is added either.
        if (Game.instance.loading) {
            return;
        }
        if ((this.video != null)) {
            // Clears previous state and shows the details tab before any field is filled.
            this.resetData();
            this.title.text = this.video.Title;
            this.onClickBox(0);
            // Interest is the video's trending type plus its buff modifier. The same sum drives
            // the thermometer, which clamps it to 0..100.
            this.interes.text = LocaleManager.formatNumber((this.video.Trending_video_type + this.video.Bufmodificator), 0);
            this.setTemperatura((this.video.Trending_video_type + this.video.Bufmodificator));
            // The absolute score is truncated to an int, so 73.9 shows as 73.
            this.creatividadValue = ((int) (VideoMaker.getAbsoluteScore(this.video)));
            this.creatividad.text = this.creatividadValue.ToString();
            this.fillChannelParams();
            float num = 0f;
            float num2 = 0f;
            float num3 = 0f;
            float num4 = Utils.GetMaxForNum(this.video.Money, ref num);
            float num5 = Utils.GetMaxForNum(this.video.Subscribers, ref num2);
            float num6 = Utils.GetMaxForNum(this.video.Views, ref num3);
            this.gastosText.text = LocaleManager.formatMoney(((float) (this.video.Money_spent)), 0);
            this.subscribers.text = LocaleManager.formatNumberShort(((float) (this.video.Subscribers)), 0);
            this.money.text = LocaleManager.formatMoney(this.video.Money, 0);
            this.views.text = LocaleManager.formatNumberShort(((float) (this.video.Views)), 0);
            this.likes.text = LocaleManager.formatNumberShort(((float) (this.video.Likes)), 0);
            this.dislikes.text = LocaleManager.formatNumberShort(((float) (this.video.Dislikes)), 0);
            long num7 = this.video.Starting_trending_1;
            long num8 = this.video.Starting_trending_2;
            // Video types 3, 1 and 2 share the scenario label. Only type 3 also shows the second
            // thermometer, for the interview character, using Starting_trending_2.
            if ((this.video.Video_type == 3L)) {
                this.Trending1.text = LocaleManager.getLiteral("video_interest_vlog_scenario");
                this.Trending2.text = LocaleManager.getLiteral("video_interest_interview_character");
                this.trending2_termo.gameObject.SetActive(true);
                this.trending1_termo.ShowValueInstant("video_interest_vlog_scenario", ((int) (num7)));
                this.trending2_termo.ShowValueInstant("video_interest_interview_character", ((int) (num8)));
            }
            else if ((this.video.Video_type == 1L)) {
                this.Trending1.text = LocaleManager.getLiteral("video_interest_vlog_scenario");
                this.Trending2.text = string.Empty;
                this.trending1_termo.ShowValueInstant("video_interest_vlog_scenario", ((int) (this.video.Starting_trending_1)));
                this.trending2_termo.gameObject.SetActive(false);
            }
            else if ((this.video.Video_type == 2L)) {
                this.Trending1.text = LocaleManager.getLiteral("video_interest_vlog_scenario");
                this.Trending2.text = string.Empty;
                this.trending1_termo.ShowValueInstant("video_interest_vlog_scenario", ((int) (this.video.Starting_trending_1)));
                this.trending2_termo.gameObject.SetActive(false);
            }
            else {
                // Any other type uses channel-specific labels. Each starting trending value is
                // divided by its balance multiplier read as a percentage, then truncated; a
                // multiplier of 150 turns 90 into 60. For a channel type not listed, labels and
                // thermometer values keep what they had, and the second thermometer is still made
                // visible.
                this.trending2_termo.gameObject.SetActive(true);
                switch (Engine.GetChannelType()) {
                    case ChannelDAO.ChannelType.Gaming:
                        num7 = ((long) ((num7 / (DAO.DAOExcel.Game_balance.videomaker_trending_game_mult.Value / 100f))));
                        num8 = ((long) ((num8 / (DAO.DAOExcel.Game_balance.videomaker_trending_game_mult.Value / 100f))));
                        this.trending1_termo.ShowValueInstant("video_interest_popularity_game", ((int) (num7)));
                        this.trending2_termo.ShowValueInstant("video_interest_popularity_console", ((int) (num8)));
                        this.Trending1.text = LocaleManager.getLiteral("video_interest_popularity_game");
                        this.Trending2.text = LocaleManager.getLiteral("video_interest_popularity_console");
                        break;
                    case ChannelDAO.ChannelType.Music:
                        num7 = ((long) ((num7 / (DAO.DAOExcel.Game_balance.videomaker_trending_song_mult.Value / 100f))));
                        num8 = ((long) ((num8 / (DAO.DAOExcel.Game_balance.videomaker_trending_song_mult.Value / 100f))));
                        this.trending1_termo.ShowValueInstant("video_interest_popularity_song", ((int) (num7)));
                        this.trending2_termo.ShowValueInstant("video_interest_effectiveness_instrument", ((int) (num8)));
                        this.Trending1.text = LocaleManager.getLiteral("video_interest_popularity_song");
                        this.Trending2.text = LocaleManager.getLiteral("video_interest_effectiveness_instrument");
                        break;
                    case ChannelDAO.ChannelType.Cocina:
                        num7 = ((long) ((num7 / (DAO.DAOExcel.Game_balance.videomaker_trending_recipe_mult.Value / 100f))));
                        num8 = ((long) ((num8 / (DAO.DAOExcel.Game_balance.videomaker_trending_recipe_mult.Value / 100f))));
                        this.trending1_termo.ShowValueInstant("video_interest_popularity_recipe", ((int) (num7)));
                        this.trending2_termo.ShowValueInstant("video_interest_effectiveness_tools", ((int) (num8)));
                        this.Trending1.text = LocaleManager.getLiteral("video_interest_popularity_recipe");
                        this.Trending2.text = LocaleManager.getLiteral("video_interest_effectiveness_tools");
                        break;
                }
            }
            Debug.Log((("Valor del trending 1 del video numero:" + this.video.Id) 
                            + (":: " + ((int) (this.video.Starting_trending_1)))));
            // The crowdfunding extra shows only once the charity activity progress element is
            // unlocked.
            if (Engine.Get().progress.CheckProgressElement(ProgressController.ProgressElement.ActividadParaLaCaridad)) {
                this.extraMoney.gameObject.SetActive(true);
                this.extraMoney.text = ("+" + LocaleManager.formatMoney(this.video.Money_crowdfunding, 0));
            }
            else {
                this.extraMoney.gameObject.SetActive(false);
            }
            // A collaborator id above 0 shows the collaborator box. Its avatar is set whenever the
            // photo request completes.
            if ((this.video.Collaborator_extra > 0L)) {
                this.colabGO.SetActive(true);
                this.colabInterest.text = this.video.Colab_interest.ToString();
                Game.instance.youtubeGen.GetPhoto(YoutuberDAO.GetYoutuberController(this.video.Collaborator_extra), new GenerateYoutubers.OnComplete(delegate (Sprite s, UnityEngine.Object data) {
                    this.colabAvatar.sprite = s;
                }), null);
            }
            else {
                this.colabGO.SetActive(false);
            }
            YoutuberController youtuber = YoutuberDAO.GetYoutuberController(((int) (this.video.Id_youtuber)));
            // The cover arrives through a callback. The texture must be a Texture2D for the cast,
            // and the sprite covers the whole texture with a centred pivot.
            VideoCaratulaGenerator.Instance.GetCaratulaForVideo(youtuber, this.video, this, new VideoCaratulaGenerator.OnGetCaratulaCompleted(delegate (Texture tex, object data) {
                Sprite sprite = Sprite.Create(((Texture2D) (tex)), new UnityEngine.Rect(0f, 0f, ((float) (tex.width)), ((float) (tex.height))), new Vector2(0.5f, 0.5f));
                this.imgVideo.sprite = sprite;
            }));
            List<int> list = new List<int>();
            // Only the part before the first '#' is read. It is split on commas and empty tokens
            // are skipped, so "3,,7#9" yields 3 and 7. A non-numeric token makes int.Parse throw,
            // which stops FillData.
            if (!string.IsNullOrEmpty(this.video.Progress_values)) {
                string[] array = this.video.Progress_values.Split("#".ToCharArray());
                string[] array2 = array[0].Split(",".ToCharArray());
                foreach (string text in array2) {
                    if (!string.IsNullOrEmpty(text)) {
                        list.Add(int.Parse(text));
                    }
                }
            }
            // Both read this.video, so they run only inside the non-null branch.
            this.checkShowComments();
            this.checkShowStrikePanel();
        }
        // Runs even when video is null. OnAlt1 is subscribed here rather than in In, and OnDisable
        // removes it.
        VideoMaker.CheckEngineStuff_EndVideo();
        InputEventManager.OnAlt1 += OnAlt;
        // RBClick returns early if the comments tab is already shown.
        if (commentsb) {
            RBClick();
            commentsb = false;
        }
    }
    
    private void checkShowComments() {
        // Three exclusive states, each reading the activeSelf set just before it, so the order
        // matters. Without the moderation progress element only the missing-talent panel shows.
        // With it but Reply_comments at 0, only the missing-moderation panel shows. Otherwise the
        // comments panel shows.
        this.faltaTalentGO.SetActive(!Engine.Get().progress.CheckProgressElement(ProgressController.ProgressElement.ModerarComentarios));
        this.faltaModerarGO.SetActive((!this.faltaTalentGO.activeSelf && (this.video.Reply_comments == 0L)));
        this.comentariosGO.SetActive((!this.faltaTalentGO.activeSelf && !this.faltaModerarGO.activeSelf));
        if (this.comentariosGO.activeSelf) {
            DAO.Video_comments videoComments = VideoComments.GetVideoComments(this.video.Id);
            // At most five comments are loaded, never more than the video has. commentsGO entries
            // past that count are not initialized here and keep their earlier content.
            for (int i = 0; (i < videoComments.Count && i < 5); i++) {
                DAO.Video_comment videoComment = videoComments[i];
                this.commentsGO[i].Init(videoComment, this.video);
            }
        }
    }
    
    private void checkShowStrikePanel() {
        // All three are hidden first, so a strike resolved since the last call clears the prompt.
        this.strikeAlertGO.SetActive(false);
        this.strikeResolvePadInfo.SetActive(false);
        this.strikeResolvePCInfo.SetActive(false);
        // Shown only when a strike is present (above 0) and Strike_fixed is still 0.
        if (((this.video.Strike > 0L) 
                    && (this.video.Strike_fixed == 0L))) {
            this.strikeAlertGO.SetActive(true);
            this.strikeResolvePadInfo.SetActive(true);
            this.strikeResolvePCInfo.SetActive(true);
        }
    }
    
    public void OnButtonResolveStrike() {
        if (((this.video == null) 
                    || (this.video.Strike_fixed > 0L)) || this.video.Strike == 0L) {
            return;
        }
        UIController.instance.popup_resolve.Fill(this.video.Id, 0, new UIStrikeResolvePopup.OnVideoStrikeResolved(delegate (bool is_fixed) {
            try {
                // After the popup finishes, the video is reloaded by id so the panel reflects the
                // stored strike state, whatever is_fixed says. Any exception is only logged as a
                // warning.
                if ((this.video != null)) {
                    this.video = DAO.DAOExcel.Video.getByid(this.video.Id);
                    this.checkShowStrikePanel();
                }
            }
            catch (Exception e) {
                Debug.LogWarning(e.Message);
            }
        }));
    }
    
    public void OnAlt() {
        // The alternate button resolves strikes only while the details tab is visible.
        if (this.box1.activeSelf) {
            this.OnButtonResolveStrike();
        }
    }
    private void fillChannelParams() {
        for (int i = 0; (i < this.ParamChannelGOs.Length); i++) {
            // Every slot is hidden and its icon reset to white, since a previous video may have
            // shown more slots or a tinted icon.
            this.ParamChannelGOs[i].SetActive(false);
            this.IconsParamChannel[i].color = new Color32(255, 255, 255, 255);
        }
        this.cocinaBgParamChannel.gameObject.SetActive(false);
        // Slot 0 always shows the video type.
        this.ParamChannelGOs[0].SetActive(true);
        this.NamesParamChannel[0].text = VideoMaker.GetVideoTypeName(this.video.Video_type);
        this.IconsParamChannel[0].sprite = VideoMaker.GetVideoTypeIcon(this.video.Video_type);
        this.TitlesParamChannel[0].text = LocaleManager.getLiteral("choose_videotype");
        // Types 3, 1 and 2 show only slot 0.
        if ((this.video.Video_type == 3L) || (this.video.Video_type == 1L)
                    || (this.video.Video_type == 2L)) {
        }
        else if ((Engine.GetChannelType() == ChannelDAO.ChannelType.Gaming)) {
            // Gaming: slots 1 and 2 show the genre and platform of the game whose id is Extra_id.
            this.ParamChannelGOs[1].SetActive(true);
            this.ParamChannelGOs[2].SetActive(true);
            DAO.Gaming_game gameForID = GamingGameLibraryDAO.GetGameForID(this.video.Extra_id);
            this.NamesParamChannel[1].text = GamingGameLibraryDAO.getGenreName(((GamingGameLibraryDAO.GamingGameGenre) (((int) (gameForID.Id_genre))))); 
            this.IconsParamChannel[1].sprite = GamingGameLibraryDAO.GetGenereSprite(gameForID.Id_genre);
            this.TitlesParamChannel[1].text = LocaleManager.getLiteral("game_genere");
            this.NamesParamChannel[2].text = GamingGameLibraryDAO.getConsoleFullName(GamingPlatformDAO.GetConsoleEnumName(gameForID.Id_platform));
            this.IconsParamChannel[2].sprite = GamingPlatformDAO.GetPlatformImage(GamingPlatformDAO.GetPlatformById(gameForID.Id_platform));
            this.TitlesParamChannel[2].text = LocaleManager.getLiteral("game_genre_gamingplatform");
        }
        else if ((Engine.GetChannelType() == ChannelDAO.ChannelType.Music)) {
            // Music: type 13 skips the song slots. Otherwise slot 1 is the song's genre from
            // Extra_id and slot 2 the selected genre from Extra_id3. Slot 3, the instrument from
            // Extra_id2, shows for every music type.
            if ((this.video.Video_type != 13L)) {
                this.ParamChannelGOs[1].SetActive(true);
                this.ParamChannelGOs[2].SetActive(true);
                DAO.Music_song songForID = MusicLibraryDAO.GetSongForID(this.video.Extra_id);
                this.NamesParamChannel[1].text = MusicLibraryDAO.getGenreName(((MusicLibraryDAO.MusicSongGenre) (((int) (songForID.Id_genre))))); 
                this.IconsParamChannel[1].sprite = MusicLibraryDAO.GetGenereSprite(songForID.Id_genre);
                this.TitlesParamChannel[1].text = LocaleManager.getLiteral("game_genere");
                this.NamesParamChannel[2].text = MusicLibraryDAO.getGenreName(((MusicLibraryDAO.MusicSongGenre) (((int) (this.video.Extra_id3))))); 
                this.IconsParamChannel[2].sprite = MusicLibraryDAO.GetGenereSprite(this.video.Extra_id3);
                this.TitlesParamChannel[2].text = LocaleManager.getLiteral("genre_selected");
            }
            this.ParamChannelGOs[3].SetActive(true);
            this.NamesParamChannel[3].text = InstrumentDAO.GetInstrumentName(((InstrumentDAO.Instrument) (((int) (this.video.Extra_id2))))); 
            this.IconsParamChannel[3].sprite = InstrumentDAO.GetInstrumentImage(InstrumentDAO.GetInstrument(this.video.Extra_id2));
            this.TitlesParamChannel[3].text = LocaleManager.getLiteral("_instrument");
        }
        else if ((Engine.GetChannelType() == ChannelDAO.ChannelType.Cocina)) {
            // Cooking: type 23 skips the recipe slots. Otherwise slot 1 shows the recipe's
            // gastronomy with a matching background tint, and slot 3 the tool from Extra_id3.
            if ((this.video.Video_type != 23L)) {
                this.ParamChannelGOs[1].SetActive(true);
                this.ParamChannelGOs[3].SetActive(true);
                DAO.Cocina_receta recetaForID = CocinaLibraryDAO.GetRecetaForID(this.video.Extra_id);
                this.NamesParamChannel[1].text = CocinaLibraryDAO.getGastronomyName(((CocinaLibraryDAO.Gastronomia) (((int) (recetaForID.Id_gastronomia))))); 
                this.IconsParamChannel[1].sprite = CocinaLibraryDAO.GetGenereSprite(recetaForID.Id_gastronomia);
                this.cocinaBgParamChannel.color = CocinaLibraryDAO.GetColorGastronomia(recetaForID.Id_gastronomia);
                this.cocinaBgParamChannel.gameObject.SetActive(true);
                this.TitlesParamChannel[1].text = LocaleManager.getLiteral("cook_gastronomy_title");
                this.NamesParamChannel[3].text = UtensilioDAO.GetUtensilioName(this.video.Extra_id3);
                this.IconsParamChannel[3].sprite = UtensilioDAO.getUtensilioIcon(this.video.Extra_id3);
                this.TitlesParamChannel[3].text = LocaleManager.getLiteral("cook_create_video_tool_burning");
            }
            // For every cooking type, slot 0's icon is tinted and slot 2 shows the tool from
            // Extra_id2. Slot 2's title depends on whether the type is 23.
            this.IconsParamChannel[0].color = new Color32(0, 99, 116, 255);
            this.ParamChannelGOs[2].SetActive(true);
            this.NamesParamChannel[2].text = UtensilioDAO.GetUtensilioName(this.video.Extra_id2);
            this.IconsParamChannel[2].sprite = UtensilioDAO.getUtensilioIcon(this.video.Extra_id2);
            if ((this.video.Video_type != 23L)) {
                this.TitlesParamChannel[2].text = LocaleManager.getLiteral("cook_create_video_tool_preparation");
            }
            else {
                this.TitlesParamChannel[2].text = LocaleManager.getLiteral("cook_tool_title_singular");
            }
        }
    }
    
    public void OnButtonClose() {
        // Ignored while GamepadGUIController.InItem returns true for this object.
        if (GamepadGUIController.instance != null && GamepadGUIController.instance.InItem(gameObject))
            return;

        // HideAndActiveLastScreen returns false when it closed nothing, and then this popup closes
        // itself with Out.
        bool wasClosed = UIController.instance.HideAndActiveLastScreen();
        if (!wasClosed) {
            this.Out(null);
        }
    }
    
    public void OnButtonNextComment() {
        // Stops at the last entry. With an empty list nothing happens, since 0 + 1 >= 0.
        if ((this.current_comment + 1) >= this.comments.Count) {
            return;
        }
        // The current entry leaves to the left and the next one enters from the right.
        this.comments[this.current_comment].GetComponent<Animator>().Play("OutLeft");
        this.current_comment = (this.current_comment + 1);
        this.comments[this.current_comment].GetComponent<Animator>().Play("InRight");
    }
    
    public void OnButtonPrevComment() {
        // Stops at the first entry.
        if ((this.current_comment <= 0)) {
            return;
        }
        this.comments[this.current_comment].GetComponent<Animator>().Play("OutRight");
        this.current_comment = (this.current_comment - 1);
        this.comments[this.current_comment].GetComponent<Animator>().Play("InLeft");
    }
    
    public override void In(delegate_InFinished callback = null) {
        base.In(null);
        // FillData runs before the callback and before the input subscriptions.
        this.FillData();
        if ((callback != null)) {
            callback();
        }
        InputEventManager.OnCancel += new System.Action(OnButtonClose);
        InputEventManager.OnTabRight += new System.Action(RBClick);
        InputEventManager.OnTabLeft += new System.Action(LBClick);
    }
    
    public override void Out(delegate_OutFinished callback = null) {
        // The exit sound plays before base.Out.
        SoundManager.playSound("people_popup_exit", 0f);
        base.Out(null);
        if ((callback != null)) {
            callback();
        }
    }
    
    public void onClickBox(int index) {
        if ((index == 0)) {
            this.box1.SetActive(true);
            this.box2.SetActive(false);
            // The button of the shown tab is disabled and the other one enabled.
            this.ButtonsTabs[0].interactable = false;
            this.ButtonsTabs[1].interactable = true;
        }
        else {
            this.box1.SetActive(false);
            this.box2.SetActive(true);
            this.ButtonsTabs[1].interactable = false;
            this.ButtonsTabs[0].interactable = true;
            // Opening the comments tab reveals every comment box at once instead of typing it out.
            if (this.comentariosGO.activeSelf) {
                for (int i = 0; i < commentsGO.Length; i++) {
                    commentsGO[i].showInfoInstant();
                }
            }
        }
        // Under gamepad control, the GamepadGUIController panel is reset after each switch.
        if (InputEventManager.IsGamePadControlled) {
            GamepadGUIController.instance.ResetPanel();
        }
    }
}
