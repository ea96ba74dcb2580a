/*
 * Shows one video's progress box in the HUD and keeps it in step with its VideoMaker until the box
 * removes itself. SetData binds the video and parent and hides every panel. Update then compares
 * video.status with lastPhase each frame: it re-lays out the panels only when the phase changes or
 * a strike was resolved, and it animates the fill bars and counters on every frame. The Comments
 * and Ended phases start 10-second coroutines on Game.instance that call NextStep; the Ended path
 * then calls Disable, which takes the box out of the parent's list and destroys it. OnClickButton
 * opens a circular menu whose ids 10, 20, 30 and 40 lead to replying to comments, promoting,
 * viewing the result and resolving a strike.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIGameBoxVideo : TObject {
	public Text textNViews;
	public Image slideRender;
	public Image subSlideRender;
	public Image currentVideoStepIcon;
	public Image videoTypeIcon;
	public Sprite iconUploading;
	public Sprite iconRendering;
	public Sprite iconComments;
	public Sprite iconPublished;
	public Sprite iconEnded;
	public GameObject renderingGo;
	public GameObject uploadingGo;
	public GameObject onlineGo;
	public GameObject commentsGo;
	public GameObject finishedGo;
	public GameObject panelStrikedVideoGo;
	public Text finishedViews;
	public Text finishedSubs;
	public Text finishedMoney;
	public Text finishedLikes;
	public Text finishedDisikes;
	public GameObject backgroundInfoGo;
	public ParticleSystem particlesLikes;
	public ParticleSystem particlesDislikes;
	public Image[] comments;
	public Sprite positiveComment;
	public Sprite negativeComment;
	public Image owner;
	public GameObject boxYoutuber;
	/// <summary>
	/// Set on the first Ended frame so the Ended branch of Update runs only once.
	/// </summary>
	private bool end;
	/// <summary>
	/// Forces the next Update to re-lay out the panels even though the phase has not changed.
	/// Strike resolution sets it, and Update and Fill clear it.
	/// </summary>
	private bool resolved;
	private UIGameBoxVideosControl parent;
	public VideoMaker video;
	/// <summary>
	/// Holds the video's Id cast to int, and GetDayAdded returns this value.
	/// </summary>
	private int timeAdded;
	private bool boolCompletedMission;
	/// <summary>
	/// Starts at None, so the first Update after SetData always counts as a phase change and shows
	/// the right panels.
	/// </summary>
	private VideoMaker.EState lastPhase = VideoMaker.EState.None;
	private bool hasPlayedSound;
	/// <summary>
	/// Baselines for the like and dislike deltas that Fill turns into particle bursts.
	/// </summary>
	private long lastLikes;
	private long lastDislikes;
	/// <summary>
	/// These coroutines run on Game.instance, not on this box, so destroying the box does not stop
	/// them; they must be stopped explicitly.
	/// </summary>
	private Coroutine coroutine_hideCommentsPanel;
	private Coroutine coroutine_hidePublishPanel;
	private int menuid;

	/// <summary>
	/// Resets the mission flag, so each new box reports mission progress once.
	/// </summary>
	public override void Awake()
	{
		base.Awake();
		boolCompletedMission = false;
	}

	public void SetData(VideoMaker v, UIGameBoxVideosControl _parent) {
		parent = _parent;
		end = false;
		resolved = false;
		timeAdded = (int)v.data.Id;
		video = v;

		{
			// An Id_youtuber of 0 selects the engine's own youtuber for the owner photo.
			long youtuberId = (int)video.data.Id_youtuber == 0 ? Engine.Get().youtuber.GetID() : video.data.Id_youtuber;
			// The photo may arrive later, possibly after the box is destroyed, so owner is
			// null-checked before use.
			Game.instance.youtubeGen.GetPhoto(YoutuberDAO.GetYoutuberController(youtuberId), (Sprite s, UnityEngine.Object data) => {
				if (owner != null) {
					owner.sprite = s;
				}
			}, null);
		}

		// The type icon acts as a placeholder until the generated cover replaces it in the
		// callback below.
		videoTypeIcon.sprite = VideoMaker.GetVideoTypeIcon((int)v.videoType);
		
		YoutuberController yc = YoutuberDAO.GetYoutuberController((int)v.data.Id_youtuber);

		YoutuberController youtuber_controller = YoutuberDAO.GetYoutuberController((int)v.data.Id_youtuber);
		
		VideoCaratulaGenerator.Instance.GetCaratulaForVideo(youtuber_controller, v.data, this, (tex, data) => {
			// Builds a sprite from the whole texture with a centred pivot.
			Sprite s = Sprite.Create((Texture2D)tex, new Rect(0.0f, 0.0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
			videoTypeIcon.sprite = s;
		});

		// Seeding the baselines here means likes gained before the box appeared emit no particles.
		lastLikes = video.data.Likes;
		lastDislikes = video.data.Dislikes;
		// Every panel starts hidden, and the first Update shows the ones for the current phase.
		boxYoutuber.SetActive(false);
		textNViews.gameObject.SetActive(false);
		slideRender.gameObject.SetActive(false);
		subSlideRender.gameObject.SetActive(false);
		backgroundInfoGo.SetActive(false);
		commentsGo.SetActive(false);
		renderingGo.SetActive(false);
		uploadingGo.SetActive(false);
		onlineGo.SetActive(false);
		panelStrikedVideoGo.SetActive(false);
		finishedGo.SetActive(false);
	}

	public int GetDayAdded() {
		return timeAdded;
	}

	public VideoMaker GetVideoInUse() {
		return video;
	}

	/// <summary>
	/// Clearing video first makes the pending menu, popup and coroutine callbacks see null and
	/// return early. The this != null test is Unity's destroyed-object check.
	/// </summary>
	public void Disable() {
		video = null;
		parent.RemoveVideoBox(this);
		if ( this != null )
		{
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Runs from the 10-second coroutine or from menu id 10. It stops the pending coroutine first
	/// so the video is not advanced twice.
	/// </summary>
	void hideCommentsPanel() {
		if (gameObject != null)
		{
			if (coroutine_hideCommentsPanel != null && Game.instance != null) Game.instance.StopCoroutine (coroutine_hideCommentsPanel);
			coroutine_hideCommentsPanel = null;

			if (video != null && video.data != null)
			{
				// Stamps the start of the next phase with the current game day before saving and
				// advancing.
				if (Engine.Get() != null) video.data.Start_phase_time = Engine.Get().current_day;
				video.data.Save();
				video.NextStep();
			}
			Debug.Log("nextstate");
		}
	}
	
	/// <summary>
	/// Update does nothing while loading or paused. Once a video that was already shown reaches
	/// Reward, the box freezes.
	/// </summary>
	void Update() {
		if (Game.instance.loading || Engine.Get().game_paused) return;
		if (video == null || (video.status == VideoMaker.EState.Reward && lastPhase != VideoMaker.EState.None)) return; 
		// For example, if lastPhase is Rendering and status is now Uploading, this is true for one
		// frame; on the next frame both match, so it is false unless resolved is set.
		bool forceFill = (lastPhase != video.status) || resolved || (lastPhase == VideoMaker.EState.None);
		lastPhase = video.status;
		resolved = false;

		if (video.status == VideoMaker.EState.Rendering || video.status == VideoMaker.EState.Uploading) {
			if (forceFill) {
				textNViews.gameObject.SetActive(false);
				slideRender.gameObject.SetActive(true);
				subSlideRender.gameObject.SetActive(true);
				if (video.status == VideoMaker.EState.Rendering) {
					currentVideoStepIcon.sprite = iconRendering;
					renderingGo.SetActive(true);
					uploadingGo.SetActive(false);
					onlineGo.SetActive(false);
					commentsGo.SetActive(false);
					backgroundInfoGo.SetActive(false);
					finishedGo.SetActive(false);
				}
				else {
					currentVideoStepIcon.sprite = iconUploading;
					renderingGo.SetActive(false);
					uploadingGo.SetActive(true);
					onlineGo.SetActive(false);
					commentsGo.SetActive(false);
					backgroundInfoGo.SetActive(false);
					finishedGo.SetActive(false);
				}
				// Strike panel visibility depends on the phase, so it is checked again after every
				// relayout.
				checkShowStrikePanel();
			}
			if (video.status == VideoMaker.EState.Rendering) {
				// The bar eases toward the real progress by delta_time / Render_time per frame, so
				// a Render_time of 2 and a delta_time of 0.1 add 0.05. It snaps to 1 at completion
				// and drops back at once if it has run ahead.
				float inc = Engine.Get().delta_time / video.data.Render_time;
				float fillAmount = video.getRenderProgress(Engine.Get().current_day);

				if (fillAmount >= 1 && slideRender.fillAmount < 1.0f) {
					slideRender.fillAmount = 1.0f;
				}
				else if (slideRender.fillAmount < fillAmount) {
					slideRender.fillAmount += inc;
				}
				else if (slideRender.fillAmount > fillAmount) {
					slideRender.fillAmount = fillAmount;
				}

				if (fillAmount >= 1 && subSlideRender.fillAmount < 1.0f) {
					subSlideRender.fillAmount = 1.0f;
				}
				else if (subSlideRender.fillAmount < fillAmount) {
					subSlideRender.fillAmount += inc;
				}
				else if (subSlideRender.fillAmount > fillAmount) {
					subSlideRender.fillAmount = fillAmount;
				}
			}
			else if (video.status == VideoMaker.EState.Uploading) {
				// Uses the same easing as rendering, with Upload_time as the divisor and upload
				// progress as the target.
				float inc = Engine.Get().delta_time / video.data.Upload_time;
				float fillAmount = video.getUploadingProgress(Engine.Get().current_day);

				if (fillAmount >= 1 && slideRender.fillAmount < 1.0f) {
					slideRender.fillAmount = 1.0f;
				}
				if (slideRender.fillAmount < fillAmount) {
					slideRender.fillAmount += inc;
				}
				else if (slideRender.fillAmount > fillAmount) {
					slideRender.fillAmount = fillAmount;
				}

				if (fillAmount >= 1 && subSlideRender.fillAmount < 1.0f) {
					subSlideRender.fillAmount = 1.0f;
				}
				if (subSlideRender.fillAmount < fillAmount) {
					subSlideRender.fillAmount += inc;
				}
				else if (subSlideRender.fillAmount > fillAmount) {
					subSlideRender.fillAmount = fillAmount;
				}
			}
		}
		else if (video.status == VideoMaker.EState.Comments) {
			if (forceFill) {
				textNViews.gameObject.SetActive(false);
				slideRender.gameObject.SetActive(false);
				subSlideRender.gameObject.SetActive(false);
				backgroundInfoGo.SetActive(true);
				commentsGo.SetActive(true);
				renderingGo.SetActive(false);
				uploadingGo.SetActive(false);
				onlineGo.SetActive(false);
				finishedGo.SetActive(false);
				checkShowStrikePanel();

				currentVideoStepIcon.sprite = iconComments;

				//comments

				foreach (Image i in comments){
					i.gameObject.SetActive(false);
				}
					
				DAO.Video_comments vc = VideoComments.GetVideoComments (video.data.Id);
				int comentIndex = 0;

				// Fills at most comments.Length slots. A Karma above 0 shows the positive sprite,
				// and zero or below shows the negative one.
				foreach (DAO.Video_comment m in vc) {
					if(comentIndex >= comments.Length ) break;
					comments[comentIndex].sprite = m.Karma > 0 ? positiveComment : negativeComment;
					comments[comentIndex].gameObject.SetActive(true);
					comentIndex ++;
				}
					
				// After 10 seconds the comments phase ends by itself through hideCommentsPanel.
				coroutine_hideCommentsPanel = Game.instance.StartCoroutine(WaitAndExecute(10.0f, hideCommentsPanel));
			}
		}
		else if (video.status == VideoMaker.EState.Published) {
			if (forceFill) {
				textNViews.gameObject.SetActive(true);
				slideRender.gameObject.SetActive(false);
				subSlideRender.gameObject.SetActive(false);
				currentVideoStepIcon.sprite = iconPublished;
				particlesLikes.gameObject.SetActive(true);
				particlesDislikes.gameObject.SetActive(true);
				particlesLikes.Play();
				particlesDislikes.Play();
				backgroundInfoGo.SetActive(true);
				renderingGo.SetActive(false);
				uploadingGo.SetActive(false);
				onlineGo.SetActive(true);
				commentsGo.SetActive(false);
				finishedGo.SetActive(false);
				checkShowStrikePanel();
			}
			// Runs every frame while Published, so the view count and particles keep updating.
			Fill();
		}
		else if (video.status == VideoMaker.EState.Ended && !end){
			end = true;
			// Called once, because end is already set, to push the final counters and mission
			// progress.
			Fill();

			if (forceFill) {
				finishedSubs.text = LocaleManager.formatNumberShortDigits(video.data.Subscribers, 0, 5);
				finishedViews.text = LocaleManager.formatNumberShortDigits(video.data.Views, 0, 5);
				finishedLikes.text = LocaleManager.formatNumberShortDigits(video.data.Likes, 0, 4);
				finishedDisikes.text = LocaleManager.formatNumberShortDigits(video.data.Dislikes, 0, 4);
				finishedMoney.text = LocaleManager.formatMoneyShortDigits(video.data.Money, 0, 4);
				backgroundInfoGo.SetActive(false);
				textNViews.gameObject.SetActive(false);
				onlineGo.SetActive(false);
				slideRender.gameObject.SetActive(false);
				subSlideRender.gameObject.SetActive(false);
				finishedGo.SetActive(true);
				checkShowStrikePanel();
				currentVideoStepIcon.sprite = iconEnded;
				// After 10 seconds hidePublishPanel advances the video and destroys this box,
				// unless the player views the result first.
				coroutine_hidePublishPanel = Game.instance.StartCoroutine(WaitAndExecute(10.0f, hidePublishPanel));
			}
		}

		// While the strike panel is visible, it is checked every frame so that it hides once the
		// strike is fixed.
		if(panelStrikedVideoGo.activeSelf)
		{
			checkShowStrikePanel();
		}
	}

	/// <summary>
	/// Hides the panel, then shows it only in Uploading, Published, Comments or Ended when Strike
	/// &gt; 0 and Strike_fixed is 0 or 2. It returns without change when there is no data.
	/// </summary>
	void checkShowStrikePanel()
	{
		if(video.data == null) {
			return;
		}
		panelStrikedVideoGo.SetActive(false);
		if (video.status == VideoMaker.EState.Uploading 
			|| video.status == VideoMaker.EState.Published
			|| video.status == VideoMaker.EState.Comments
			|| video.status == VideoMaker.EState.Ended) {

			if(video.data.Strike > 0)
			{
				if(video.data.Strike_fixed == 0 || video.data.Strike_fixed == 2) panelStrikedVideoGo.SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// Ignored while the tutorial is active or a popup is visible. Each menu entry pairs a literal,
	/// a numeric id matched in the callback, and a boolean condition.
	/// </summary>
	public void OnClickButton(){
		if (this == null || video == null) {
			Debug.Log("UIGameBoxVideo: Video already ended");
			return;
		}
		if (Engine.Get().tutorial.istutorialActive) return;
		if (UIController.instance.IsTherePopupVisible()) return;		

		List<UICircularMenu.MenuData> menu = new List<UICircularMenu.MenuData>();


		if (video.status == VideoMaker.EState.Ended) { 
			menu.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral("_ver_comentarios"), 10, false));
			menu.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral("_resolver_button"), 40, video.data.Strike > 0 && (video.data.Strike_fixed == 0 || video.data.Strike_fixed == 2)));
			menu.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral("_ver_resultado"), 30, true));
		} else {
			// The comments entry needs the ModerarComentarios progress element, a Comments,
			// Published or Ended phase, and no reply yet (Reply_comments == 0).
			menu.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral("_ver_comentarios"), 10, Engine.Get().progress.CheckProgressElement(ProgressController.ProgressElement.ModerarComentarios) && 
						(video.status == VideoMaker.EState.Comments || video.status == VideoMaker.EState.Published || video.status == VideoMaker.EState.Ended) && video.data.Reply_comments == 0));

			// Ends up true only when at least one of the three progress elements is unlocked and
			// video.isPromobable is true.
			bool youtuberIsInTheirPeak = true;

			if(!Engine.Get().progress.CheckProgressElement(ProgressController.ProgressElement.ActividadAmistades) && !Engine.Get().progress.CheckProgressElement(ProgressController.ProgressElement.Hashtag) && !Engine.Get().progress.CheckProgressElement(ProgressController.ProgressElement.ActividadReferralMarketing))
			{
				youtuberIsInTheirPeak = false;
			}
			else if(!video.isPromobable)
			{
				youtuberIsInTheirPeak = false;
			}
			else
			{
				youtuberIsInTheirPeak = true;
			}
			menu.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral("video_promote"), 20, video.status == VideoMaker.EState.Published && youtuberIsInTheirPeak));
			menu.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral("_resolver_button"), 40, (video.status == VideoMaker.EState.Uploading || video.status == VideoMaker.EState.Comments || video.status == VideoMaker.EState.Published || video.status == VideoMaker.EState.Ended) && video.data.Strike > 0 && (video.data.Strike_fixed == 0 || video.data.Strike_fixed == 2)));
		}
		
		UISpawner.RemoveMenu (-1);
		menuid = UISpawner.CreateMenu(transform.position
									, menu.ToArray()
									, (int index) => {
										// The menu may be picked after the box was disabled, so
										// the video is checked again here.
										if (video == null || video.data == null)
										{
											Debug.Log("UIGameBoxVideo: Video already ended");
											return;
										}
									
		                            	if (index == 10) {
											// Replying advances the video past Comments first,
											// then queues the response action with the video's Id.
											if (video.data.Reply_comments == 0) {
												hideCommentsPanel ();
												Game.instance.GetSelectedPlayerStateManager().EnqueueAction(new OrderQueue(EOrderActions.OA_ResponseComents, Game.instance.GetSelectedPlayerStateManager(), (int)video.data.Id));

											}
										}
										else if (index == 20) {
											
											OnPromote();
										}
										else if (index == 30) OnButtonViewResult ();
										else if (index == 40) OnButtonResolveStrike ();
								}, 
								this, currentVideoStepIcon.sprite, LocaleManager.getLiteral("_video_state_" + video.status.ToString().ToLower()) ,
								GamepadGUIController.instance.IsPanelActive(UIController.instance.uiGame.uiVideosPanel));
	}

	/// <summary>
	/// When the strike is already fixed (Strike_fixed not 0 or 2), it only sets resolved to force a
	/// relayout. Otherwise it opens the resolve popup.
	/// </summary>
	void OnButtonResolveStrike()
	{
		Debug.Log("***STRIKE1");
		if (video == null || video.data == null || (video.data.Strike_fixed != 0 && video.data.Strike_fixed != 2)) {
			Debug.Log("***STRIKE2");
			Debug.LogError("resolved " + video.data.Strike_fixed);
			Debug.Log("***STRIKE3");
			resolved = true;
			return;
		}
		
		Debug.Log("***STRIKE4");
		// When the popup closes, the box re-lays out and rechecks the strike panel. Money is
		// recalculated only when ChannelDAO.num_strikes is 0. Any exception removes the box
		// through Disable.
		UIController.instance.popup_resolve.Fill(video.data.Id, 0, delegate(bool is_fixed) {
			try
			{
				if(video != null && video.data != null)
				{
					Debug.Log("***STRIKE5");
					resolved = true;
					checkShowStrikePanel();
					Debug.Log("***STRIKE6");
					if(ChannelDAO.num_strikes == 0)
					{
						Debug.Log("***STRIKE7");
						video.CalculateVideoMoney();
						Debug.Log("***STRIKE8");
					}
				}
			}
			catch (System.Exception e)
			{
				Debug.Log("***STRIKE9");
				Debug.LogWarning(e.Message);
				Disable();
				Debug.Log("***STRIKE10");
			}
		});	
	}
	
	/// <summary>
	/// Stops the auto-hide coroutine so that hidePublishPanel does not run a second time, shows the
	/// video detail, then advances the video and destroys the box at once.
	/// </summary>
	void OnButtonViewResult () {
		if (coroutine_hidePublishPanel != null) Game.instance.StopCoroutine (coroutine_hidePublishPanel);
		coroutine_hidePublishPanel = null;

		if (video != null){
			UIController.instance.ShowVideoDetail(video.data);
		}

		hidePublishPanel();
	}

	/// <summary>
	/// Advances the video, runs the engine's end-of-video step, and stops any comments coroutine
	/// before Disable destroys the box.
	/// </summary>
	void hidePublishPanel()
	{
		if(video != null)
		{
			Debug.Log("nextstate");
			video.NextStep();
			VideoMaker.CheckEngineStuff_EndVideo();
		}

		if (coroutine_hideCommentsPanel != null) Game.instance.StopCoroutine (coroutine_hideCommentsPanel);
		coroutine_hideCommentsPanel = null;
		Disable();
	}
	
	/// <summary>
	/// Refreshes the view count and emits like and dislike particles. Game.instanceLight and this
	/// are checked so a call on a torn-down box does nothing.
	/// </summary>
	void Fill() {

		resolved = false;

		if (Game.instanceLight == null || this == null)
			return;

		if (video == null || video.data == null)
			return;

		// Plays the sound once per box.
		if (!hasPlayedSound){
			SoundManager.playSound("render_subida", 0);
			hasPlayedSound = true;
		}

		// Adds progress of 1 to the objective matching the video type, once per box. Types without
		// a matching objective still set the flag.
		if (!boolCompletedMission)
		{
			{
				if (video.videoType == VideoMaker.VideoType.Gameplay){
					Engine.Get().missions.SetProgressByObjective("mis_upload_gameplay", 1 );
				}
				else if (video.videoType == VideoMaker.VideoType.FirstImpressions){
					Engine.Get().missions.SetProgressByObjective("mis_1st_impression", 1 );
				}
				else if (video.videoType == VideoMaker.VideoType.Tutorial){
					Engine.Get().missions.SetProgressByObjective("mis_upload_tutorial", 1 );
				}
				else if (video.videoType == VideoMaker.VideoType.Vlog){
					Engine.Get().missions.SetProgressByObjective("mis_upload_vlog", 1 );
				}
				else if (video.videoType == VideoMaker.VideoType.Game_Unboxing){
					Engine.Get().missions.SetProgressByObjective("mis_upload_unboxing", 1 );
				}
				else if (video.videoType == VideoMaker.VideoType.Live_GamingWFriends){
					Engine.Get().missions.SetProgressByObjective("mis_upload_live_gaming_friends", 1 );
				}
				else if (video.videoType == VideoMaker.VideoType.TAG){
					Engine.Get().missions.SetProgressByObjective("mis_upload_tags", 1 );
				}
				else if (video.videoType == VideoMaker.VideoType.Interview){
					Engine.Get().missions.SetProgressByObjective("mis_upload_interview", 1 );
				}
				else if (video.videoType == VideoMaker.VideoType.Cover){
					Engine.Get().missions.SetProgressByObjective("mis_upload_cover", 1 );
				}
				else if (video.videoType == VideoMaker.VideoType.OriginalSong){
					Engine.Get().missions.SetProgressByObjective("mis_upload_original_song", 1 );
				}
				else if (video.videoType == VideoMaker.VideoType.Music_Lessons){
					Engine.Get().missions.SetProgressByObjective("mis_upload_lesson", 1 );
				}
				else if (video.videoType == VideoMaker.VideoType.VideoClip){
					Engine.Get().missions.SetProgressByObjective("mis_upload_videoclip", 1 );
				}
				else if (video.videoType == VideoMaker.VideoType.Concert){
					Engine.Get().missions.SetProgressByObjective("mis_upload_concert_live", 1 );
				}
				else if (video.videoType == VideoMaker.VideoType.ConsejoCulinario){
					Engine.Get().missions.SetProgressByObjective("mis_upload_advice", 1 );
				}
				else if (video.videoType == VideoMaker.VideoType.Receta){
					Engine.Get().missions.SetProgressByObjective("mis_upload_recipe", 1 );
				}
				else if (video.videoType == VideoMaker.VideoType.Kyaraben){
					Engine.Get().missions.SetProgressByObjective("mis_upload_kyaraben", 1 );
				}
				else if (video.videoType == VideoMaker.VideoType.SpeedCook){
					Engine.Get().missions.SetProgressByObjective("mis_upload_speed_cook", 1 );
				}
				else if (video.videoType == VideoMaker.VideoType.MenuDegustacion){
					Engine.Get().missions.SetProgressByObjective("mis_upload_tasting_menu", 1 );
				}
				else if (video.videoType == VideoMaker.VideoType.RepasandoTecnica){
					Engine.Get().missions.SetProgressByObjective("mis_upload_culinary_technique", 1 );
				}

				boolCompletedMission = true;
			}
		}
		
		textNViews.text = LocaleManager.formatNumberShortDigits(video.data.Views, 0, 5);

		// Emits one particle per new like, capped at 10 per call. For example, likes going from
		// 120 to 135 emit 10, and from 120 to 123 emit 3. A falling count emits nothing.
		long auxLikes = video.data.Likes - lastLikes;
		if (auxLikes > 0){
			if (auxLikes > 10) auxLikes = 10;
			int num = (int)auxLikes;
			particlesLikes.Emit(num);
		}

		auxLikes = video.data.Dislikes - lastDislikes;
		if (auxLikes > 0){
			if (auxLikes > 10) auxLikes = 10;
			particlesDislikes.Emit((int)auxLikes);
		}

		lastLikes = video.data.Likes;
		lastDislikes = video.data.Dislikes;
	}
		
	void OnPromote(){
		if (Engine.Get().tutorial.istutorialActive) return;		
		UIPromocionar.promoted_video = video;
		UIController.instance.ShowScreen(UIController.EPopup.Promocionar);		
	}

	/// <summary>
	/// Shows the youtuber box only when current_house is 2 or more.
	/// </summary>
	public void AnimationEndEvent(){
		if (Engine.Get().current_house >= 2){
			boxYoutuber.SetActive(true);
		}
		else {
			boxYoutuber.SetActive(false);
		}
	}

	/// <summary>
	/// Counts down scaled time with Time.deltaTime, so the wait stalls while deltaTime is 0, for
	/// example at a time scale of 0. It then invokes the callback if there is one.
	/// </summary>
	IEnumerator WaitAndExecute(float seconds, UnityAction callback) {
		float timeLeft = seconds;
		while( timeLeft > 0 ) {
			if ( Time.deltaTime > 0 )
				timeLeft -= Time.deltaTime;
			yield return null;
		}
		if ( callback != null ) {
			callback();
		}
	}

}
