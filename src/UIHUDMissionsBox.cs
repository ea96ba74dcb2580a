/*
 * Drives one HUD box that tracks a single goal of a given box type: a mission, life objective,
 * story, network, narrative objective or exam. Init must run first, because it creates the shared
 * BoxMissionData, wires the button and hides the box. One of the InitX methods then stores the
 * goal's source, sets the title and calls SetInitDisplay to style and activate the box, and each
 * InitX except InitExam runs the matching RefreshX afterwards. Each RefreshX rebuilds the progress
 * string and progressAmount and passes them to RefreshUIProgress. Story and exam boxes also
 * refresh from Update once a second, other types refresh through the On… handlers, and the
 * DoAnimationOut methods close the box.
 */
using UnityEngine;
using UnityEngine.UI;
using DAO;
using System.Collections.Generic;
using System;

public class UIHUDMissionsBox : MonoBehaviour {

	[Header("Mission Info")]
	public Image icon;
	public Image lineTopImage;
	public Text descriptionText;
	public Text progressText;
	public Slider progressSlider;
	public Button button;
	/// <summary>
	/// Chooses the icon, colours, reward split and refresh path; Init copies it into data.type.
	/// </summary>
	public UIHUDMissions.BoxType type;

	private Animator anim;
	/// <summary>
	/// Set by SetInitDisplay and DoAnimationIn_New and cleared when the box closes; while false,
	/// Update and every RefreshX except RefreshExam return without touching the UI.
	/// </summary>
	public bool IsActive;

	private UIHUDMissions uiParent;


	private string title;
	private bool completed;
	private string progress;
	private float progressAmount;

	/// <summary>
	/// Level time of the last timed refresh; Init resets it to zero, so the first timed refresh
	/// waits until one second after level load.
	/// </summary>
	private float timeCountUpdate = 0;

	public int mission_id;

	[HideInInspector]
	public BoxMissionData data;
    public GameObject contentGO;
    public GameObject rewardGO;


	/// <summary>
	/// Must run before any InitX call, since those write into the data object created here.
	/// Removing all listeners first keeps repeated calls from stacking click handlers, so one click
	/// opens one popup.
	/// </summary>
	public void Init(UIHUDMissions _uiParent)
	{
		timeCountUpdate = 0;

		uiParent = _uiParent;
		data = new BoxMissionData();
		data.type = type;
		anim = GetComponent<Animator> ();

		button.onClick.RemoveAllListeners ();
		button.onClick.AddListener (new UnityEngine.Events.UnityAction (OnButtonClicked));

        contentGO.SetActive(true);
        // Starts hidden and inactive; SetInitDisplay reactivates the box once a goal is assigned.
        Hide();
        IsActive = false;
	}

	/// <summary>
	/// Ignores clicks while paused, while a popup is visible or while the camera moves; otherwise
	/// opens the mission popup and, once it is shown, selects this box's data in it.
	/// </summary>
	private void OnButtonClicked(){
		if (UIController.instance.IsPauseActive () || UIController.instance.IsTherePopupVisible ()) {
			return;
		}

		if ( Game.instance.cameras.IsMovingCamera )
			return;
		
		UIController.instance.uiGame.fromMenuHud = false;

		UIController.instance.ShowScreen (UIController.EPopup.MissionPopup, () => {
			if(UIController.instance.GetScreen(UIController.EPopup.MissionPopup).GetComponent<UIMissions>() != null)
				UIController.instance.GetScreen(UIController.EPopup.MissionPopup).GetComponent<UIMissions>().selectMission(data);
		});
	}
		

	/// <summary>
	/// The RefreshX calls that follow depend on the IsActive set at the end here. A type outside
	/// the six listed keeps whatever icon and colours it had.
	/// </summary>
	private void SetInitDisplay()
	{
		descriptionText.text = title;

		if (type == UIHUDMissions.BoxType.Mission) {
			icon.sprite = uiParent.boxTypeSprites.weekIcon;
			icon.color = uiParent.boxTypeColors.weekColor;
			lineTopImage.color = uiParent.boxTypeColors.weekColor;
		} 
		else if (type == UIHUDMissions.BoxType.LifeObjective) {
			icon.sprite = uiParent.boxTypeSprites.personalityIcon;
			icon.color = uiParent.boxTypeColors.personalityColor;
			lineTopImage.color = uiParent.boxTypeColors.personalityColor;
		} 
		else if (type == UIHUDMissions.BoxType.Story) {
			icon.sprite = uiParent.boxTypeSprites.historyIcon;
			icon.color = uiParent.boxTypeColors.historyColor;
			lineTopImage.color = uiParent.boxTypeColors.historyColor;
		}
		else if (type == UIHUDMissions.BoxType.Network) {
			icon.sprite = uiParent.boxTypeSprites.missionIcon;
			icon.color = uiParent.boxTypeColors.missionColor;
			lineTopImage.color = uiParent.boxTypeColors.missionColor;
		}
		else if (type == UIHUDMissions.BoxType.Narrativa) {
			icon.sprite = uiParent.boxTypeSprites.objectiveIcon;
			icon.color = uiParent.boxTypeColors.objectiveColor;
            lineTopImage.color = uiParent.boxTypeColors.objectiveColor;
        }
        else if (type == UIHUDMissions.BoxType.Exam)
        {
            icon.sprite = uiParent.boxTypeSprites.examIcon;
            icon.color = uiParent.boxTypeColors.examColor;
            lineTopImage.color = uiParent.boxTypeColors.examColor;
        }

		gameObject.SetActive(true);
		IsActive = true;
	}

	/// <summary>
	/// An empty progress string hides the slider and text, which is how goals with nothing to
	/// measure are shown.
	/// </summary>
	private void RefreshUIProgress(){
		if (string.IsNullOrEmpty (progress)) {
			progressSlider.gameObject.SetActive (false);
			progressText.enabled = false;
		} else {
			progressSlider.gameObject.SetActive (true);
			progressText.enabled = true;

			progressSlider.value = progressAmount;
			progressText.text = progress;
		}

		// Brings back a box that is still meant to be active but whose object was switched off.
		if (IsActive && !gameObject.activeSelf)
			gameObject.SetActive (true);
	}


	void Update(){
		if (!IsActive)
			return;

		// Example: last refresh at 10.0 s; frames at 10.5 s skip, the first frame at or after 11.0
		// s refreshes and stores its time, so refreshes run at most once per second.
		if (timeCountUpdate + 1f <= Time.timeSinceLevelLoad) {
			if (type == UIHUDMissions.BoxType.Story) {
				RefreshStory ();
			} else if (type == UIHUDMissions.BoxType.Exam) {
				if(data != null)
				{
					// Stores the next exam in data, which is the object the button passes to the
					// mission popup.
					data.nextExam = RefreshExam();
				}
				else
				{
					RefreshExam();
				}
			}
			timeCountUpdate = Time.timeSinceLevelLoad;
		}
	}

	public void Hide()
	{
		gameObject.SetActive (false);
	}

	//Fill BOX by type

	public void InitMission(DAO.Mission _mission, DAO.Mission_data _mData)
	{
		// Keeps both the mission row and its static data; RefreshMission falls back to Value_min
		// from the static data when the row has no milestone.
		data.mData = _mData;
		data.mission = _mission;

		mission_id = (int)data.mission.Id_mission;

		title = LocaleManager.getLiteral( _mData.Objective + "_title" );

		SetInitDisplay ();

		RefreshMission ();
	}
		
	public void InitObjective(KeyValuePair<string, Mission_life_data> obj)
	{
		data.lifeObjective = obj;

		title = LocaleManager.getLiteral( obj.Key + "_title" );

		SetInitDisplay ();

		RefreshObjective ();
	}

	public void InitStory(Story _s)
	{
        
		data.story = _s;

        // Caso especial de la misión video de gaming, musica y cocina
        List<long> specialstories = new List<long>();
        // Collects the ids of three video-making story types; a story whose Type matches one of
        // them gets the literal plus the video type name taken from Param2 as its title.
        DAO.Story_data stdata = StoryDAO.GetStoryData(StoryDAO.EStoryType.MakeVideoGaming);
        specialstories.Add(stdata.Id);
        stdata = StoryDAO.GetStoryData(StoryDAO.EStoryType.MakeVideoMusic);
        specialstories.Add(stdata.Id);
        stdata = StoryDAO.GetStoryData(StoryDAO.EStoryType.MakeVideoCocina);
        specialstories.Add(stdata.Id);

        if (specialstories.Contains(data.story.data.Type))
        {
            title = LocaleManager.getLiteral("history_game_coming_title") + ": " + VideoMaker.GetVideoTypeName((VideoMaker.VideoType)(int)data.story.data.Param2);
        }
        else
        {
            title = data.story.GetBrief();
        }
		progressAmount = 0;
		SetInitDisplay();

		RefreshStory ();
	}

	/// <summary>
	/// The title comes from the narrative engine instead of the locale keys used by the other
	/// types.
	/// </summary>
	public void InitNarrativa(Narrativa.EObjetivo obj){
		data.narrativaObjective = obj;
		title = Engine.Get().narrativa.GetObjectiveTitle (obj);
		SetInitDisplay();

		RefreshNarrativa ();
	}

    public void InitNetwork(DAO.Network net, DAO.Network_user member)
    {
		data.net = net;
		data.member = member;
		title = NetworkDAO.getTitle(net);
		SetInitDisplay ();

		RefreshNetwork ();
	}

    /// <summary>
    /// The box is hidden with title, data and display left untouched when House is above zero.
    /// RefreshExam runs before SetInitDisplay here, which works because it has no IsActive check.
    /// </summary>
    public void InitExam()
    {
        if (Engine.Get().savegameData.House > 0)
        {
            Hide();
            return;
        }
        title = LocaleManager.getLiteral("obj_school_title");
        data.type = UIHUDMissions.BoxType.Exam;

        data.nextExam = RefreshExam();

        SetInitDisplay();

    
    }

	//Refresh Info

	public void RefreshMission(){
		if (!IsActive)
			return;

		// Reloads the mission by id so progress reflects the stored row; if none is found the
		// cached copy is kept.
		DAO.Mission saved = DAO.Mission.getByid(data.mission.Id);
		if (saved != null)
			data.mission = saved;

		int missionMilestone = (int)data.mission.Milestone;

		// A zero milestone falls back to the static Value_min. Example: Progress 350, Milestone 0,
		// Value_min 1000 gives progressAmount 0.35.
		if (missionMilestone == 0)
			missionMilestone = (int)data.mData.Value_min;


		progress = LocaleManager.formatNumberShort_Floor( (float)data.mission.Progress, 0) 
			+ " / " + LocaleManager.formatNumberShort( missionMilestone, 0);

		// Not clamped here; Unity's Slider clamps the value it receives to its range, so progress
		// past the milestone shows as a full bar.
		progressAmount = (float)data.mission.Progress / (float)missionMilestone;

		RefreshUIProgress ();
	}

	public void RefreshObjective()
	{
		if (!IsActive)
			return;
		

		LifeObjectivesDAO objDAO = Game.instance.GetEngine ().lifeObjectives;

		Life_objective_count objCount = objDAO.GetObjectiveCount (data.lifeObjective.Key);

		// No count record leaves the progress string empty, so the bar and text are hidden.
		if (objCount == null) {
			progress = "";
			progressAmount = 0;

		} else {

			// objCurrent is the milestone shown as the denominator; the bar fill comes separately
			// from GetObjectivePercentage.
			int objCurrent = Game.instance.GetEngine ().lifeObjectives.getMilestone (data.lifeObjective.Value);

			progressAmount = objDAO.GetObjectivePercentage (data.lifeObjective.Key);

			// When Rasgo is 2 both numbers are formatted as money with up to five digits;
			// otherwise as floored short numbers.
			if (data.lifeObjective.Value.Rasgo == 2) {
				progress = LocaleManager.formatMoneyShortDigits(objCount.Progress, 0, 5) + " / " + LocaleManager.formatMoneyShortDigits( (int)objCurrent, 0, 5);
			} else {
				progress = LocaleManager.formatNumberShort_Floor(objCount.Progress, 0) + " / " + LocaleManager.formatNumberShort_Floor( (int)objCurrent, 0);
			}
			
		}

		RefreshUIProgress ();
	}

	public void RefreshStory()
	{
		if (!IsActive)
			return;		

		if (data != null && data.story != null) {
			// The bar empties as the deadline nears. Example: created on day 10, due on day 20,
			// today day 15 gives 5 / 10 = 0.5; past the due day it clamps to 0 and the text
			// switches to the right-now literal.
			float remainingDays = data.story.data.Finish_date - Engine.Get ().current_day;

			progressAmount = remainingDays / (data.story.data.Finish_date - data.story.data.Creation_date);
			progressAmount = Mathf.Clamp01 (progressAmount);

			if (remainingDays < 0)
				progress = LocaleManager.getLiteral ("time_right_now");
			else
				progress = LocaleManager.formatTimeLeft (remainingDays);
		}
		RefreshUIProgress ();
	}

	public void RefreshNarrativa(){
		if (!IsActive)
			return;

        // Each known objective shows current / required and their ratio; the requirement comes
        // from the balance table or the narrative engine.
        if (data.narrativaObjective == Narrativa.EObjetivo.narrativa_preencargo_1)
        {
            int milestone = (int)DAOExcel.Game_balance_narrativa.RequisitoSubscriptores_PrimerEncargo.Value;

            progress = LocaleManager.formatNumberShort_Floor((float)ChannelDAO.total_subscribers, 0)
                + " / " + LocaleManager.formatNumberShort(milestone, 0);

            progressAmount = (float)ChannelDAO.total_subscribers / (float)milestone;
        }

        else if (data.narrativaObjective == Narrativa.EObjetivo.Casa2_100KSubs) {
            progress = LocaleManager.formatNumberShort_Floor((float)ChannelDAO.total_subscribers, 0)
						+ " / " + LocaleManager.formatNumberShort((float)Engine.Get().narrativa.RequisiteSubs_EndCasa2(), 0);

            progressAmount = (float)ChannelDAO.total_subscribers / (float)Engine.Get().narrativa.RequisiteSubs_EndCasa2();
		}
		else if (data.narrativaObjective == Narrativa.EObjetivo.Casa3Colaborador_5videos) {
            int videos_collab = 0;
            // Counts videos done with collaborators on the player's own channel; a null list
            // counts as zero.
            List<DAO.Video> videoscollab = Engine.Get().narrativa.GetVideosDoneFromCollaborators(ChannelDAO.getYoutuberChannel(Engine.Get().youtuber.GetID()).Id, Engine.Get().youtuber.GetID());
            if (videoscollab != null) videos_collab = videoscollab.Count;

            progress = LocaleManager.formatNumberShort_Floor((float)videos_collab, 0)
						+ " / " + LocaleManager.formatNumberShort((float)Engine.Get().narrativa.RequisiteVideos_ColabCasa3(), 0);

            progressAmount = (float)videos_collab / (float)Engine.Get().narrativa.RequisiteVideos_ColabCasa3();
		}
		else if (data.narrativaObjective == Narrativa.EObjetivo.Casa3NuevoPC_10videos) {
            int videos_cases3 = 0;
            // Criterio de videos ciclo 3
            DAO.Channel channel = ChannelDAO.getChannel();
            if (channel != null)
            {
                // Videos are counted from the date of narrative step 19, or step 21 for Cocina and
                // Music channels; with no channel the count stays zero.
                int paso_criterio_ciclo3 = 19;
                if (Engine.GetChannelType() == ChannelDAO.ChannelType.Cocina)
                {
                    paso_criterio_ciclo3 = 21;
                }else if (Engine.GetChannelType() == ChannelDAO.ChannelType.Music)
                {
                    paso_criterio_ciclo3 = 21;
                }
                float fecha = Engine.Get().narrativa.GetDateOfPaso(paso_criterio_ciclo3);
                List<DAO.Video> videoscaso3 = Engine.Get().narrativa.GetVideosDoneSinceDate(channel.Id, fecha);
                    if (videoscaso3 != null) videos_cases3 = videoscaso3.Count;
            }

            progress = LocaleManager.formatNumberShort_Floor((float)videos_cases3, 0)
						+ " / " + LocaleManager.formatNumberShort((float)Engine.Get().narrativa.RequisiteVideos_EndCasa3(), 0);

            progressAmount = (float)videos_cases3 / (float)Engine.Get().narrativa.RequisiteVideos_EndCasa3();
		}

		else if (data.narrativaObjective == Narrativa.EObjetivo.Casa2_PublicacionesMobil) {
			progress = LocaleManager.formatNumberShort_Floor( (float)Engine.Get ().narrativa.SocialMediaPublishCount(), 0)
						+ " / " + LocaleManager.formatNumberShort( (float)Engine.Get ().narrativa.RequisiteMessagePublish_Casa2 (), 0);

			progressAmount = (float)Engine.Get ().narrativa.SocialMediaPublishCount() / (float)Engine.Get ().narrativa.RequisiteMessagePublish_Casa2 ();
		}

		else if (data.narrativaObjective == Narrativa.EObjetivo.Casa4_PublicacionesMobil) {
			progress = LocaleManager.formatNumberShort_Floor( (float)Engine.Get ().narrativa.NumSelfiesMade (), 0)
						+ " / " + LocaleManager.formatNumberShort( (float)Engine.Get ().narrativa.RequisiteSelfies_Casa4 (), 0);

			progressAmount = (float)Engine.Get ().narrativa.NumSelfiesMade () / (float)Engine.Get ().narrativa.RequisiteSelfies_Casa4 ();
		}

        // El resto no tiene mision
        else
        {
            progress = "";
            progressAmount = 0;
        }


        RefreshUIProgress ();
	}

	public void RefreshNetwork(){
		if (!IsActive)
			return;

		if (data.net == null)
			return;

		//es un continuo
		if (data.net.Cond_views_month == 0 && data.net.Cond_events_month == 0 && data.net.Cond_encargos_month == 0) {
			IsActive = false;
			Hide();

			return;
		}
			

		int cond_level = NetworkDAO.NetworkCondition (data.net);
		bool canUpgrade = false;


		// This default means a condition level other than 0, 1 or 2 closes the box below.
		progressAmount = 1;

		switch (cond_level) {
			case 0://views
				canUpgrade = data.net.Cond_views_month <= data.member.Month_views;

				progress = LocaleManager.formatNumberShort_Floor( (float)data.member.Month_views, 0) 
						+ " / " + LocaleManager.formatNumberShort( (float)data.net.Cond_views_month, 0);

				progressAmount = (float)data.member.Month_views / (float)data.net.Cond_views_month;

				break;
			case 1://events
				canUpgrade = data.net.Cond_events_month <= data.member.Month_events;

				progress = LocaleManager.formatNumberShort_Floor( (float)data.member.Month_events, 0) 
						+ " / " + LocaleManager.formatNumberShort( (float)data.net.Cond_events_month, 0);

				progressAmount = (float)data.member.Month_events / (float)data.net.Cond_events_month;

				break;
			case 2://encargs
				canUpgrade = data.net.Cond_encargos_month <= data.member.Month_encargos;

				progress = LocaleManager.formatNumberShort_Floor( (float)data.member.Month_encargos, 0) 
						+ " / " + LocaleManager.formatNumberShort( (float)data.net.Cond_encargos_month, 0);

				progressAmount = (float)data.member.Month_encargos / (float)data.net.Cond_encargos_month;
				break;
			}


		RefreshUIProgress ();

		// A met condition closes the box. Example: 12,000 month views against a 10,000 condition
		// gives 1.2, so IsActive clears and the box hides.
		if (progressAmount >= 1) {
			IsActive = false;
			Hide();
		}
	}

    /// <summary>
    /// Returns the next exam, or null after hiding when House is above zero, or null when none is
    /// scheduled; with no exam the previous progress values are redisplayed.
    /// </summary>
    Exam RefreshExam()
    {
        if (Engine.Get().savegameData.House > 0)
        {
            Hide();
            return null;
        }

        Exam exam = ExamDAO.GetNext();

        if (exam != null)
        {
            int month_idx = Engine.Get().agendaDAO.GetMonthFromDate(Engine.Get().current_day);
            // Only the month length matters, so a fixed year is used; 2000 is a leap year, so
            // February counts 29 days. month_idx must lie in 1..12 or the DateTime constructor
            // throws. Example: month 4 gives 30 days, and an exam 6 days away gives 6 / 30 = 0.2.
            DateTime d = new DateTime(2000, month_idx, 1);
            DateTime d2 = d.AddMonths(1);
            float days_in_month = (float)((TimeSpan)(d2 - d)).TotalDays;
            float remainingDays = (exam.Day - Engine.Get().current_day) ;
            progressAmount = remainingDays / days_in_month;
            progressAmount = Mathf.Clamp01(progressAmount);

            if (remainingDays < 0)
                progress = LocaleManager.getLiteral("time_right_now");
            else
                progress = LocaleManager.formatTimeLeft(remainingDays);
        }
        
        RefreshUIProgress();

        return exam;
    }

	/// <summary>
	/// The event handlers route to the refresh for this box's type and ignore the rest.
	/// </summary>
	public void OnChannelSubsChange(EventChannelSubsChange channelChange)
	{
		if (type == UIHUDMissions.BoxType.Network && data != null) {
			RefreshNetwork ();
		} else if (type == UIHUDMissions.BoxType.Narrativa && data != null) {
			RefreshNarrativa ();
		}
		else if (type == UIHUDMissions.BoxType.LifeObjective && data != null) {
            RefreshObjective();
        }
	}

	public void OnChannelViewsChange(EventChannelViewsChange channelChange)
	{
		if (type == UIHUDMissions.BoxType.Network && data != null) {
			RefreshNetwork ();
		}
	}

	public void OnVideoStateChanged(int idVideo)
	{
		if (type == UIHUDMissions.BoxType.Narrativa && data != null) {
			RefreshNarrativa ();
		}
	}

	public void OnVideoCompleted(int idVideo)
	{
		if (type == UIHUDMissions.BoxType.Narrativa && data != null) {
			RefreshNarrativa ();
		}
	}

	public void OnSocialNetworkPost(int idPost)
	{
		if (type == UIHUDMissions.BoxType.Narrativa && data != null) {
			RefreshNarrativa ();
		}
	}

	public void OnMisionCompleted(EventMissionComplete missionEv)
	{
	}

	public void OnMissionRefresh(EventMissionRefresh missionsRefresh)
	{
		if (type == UIHUDMissions.BoxType.Mission && data != null && data.mission != null) {
			RefreshMission ();
		}
		else if (type == UIHUDMissions.BoxType.LifeObjective && data != null) {
            RefreshObjective();
        }
	}

    /// <summary>
    /// When House is above zero, an active exam box re-runs InitExam, which hides it; otherwise the
    /// countdown is refreshed without storing the returned exam.
    /// </summary>
    public void OnExamDone()
    {
        if (type == UIHUDMissions.BoxType.Exam)
        {
            if (Engine.Get().savegameData.House > 0)
            {
                if (IsActive)
                {
                    InitExam();
                }
            }
            else
            {
                RefreshExam();
            }            
        }
    }


	//Anim

	public void DoAnimationIn_New()
	{
        contentGO.SetActive(true);
        rewardGO.SetActive(false);
        gameObject.SetActive(true);
        contentGO.SetActive(true);
        rewardGO.SetActive(false);
        // Clears the out triggers so one left set while the box was closing cannot fire right
        // after In; Unity keeps a trigger set until a transition consumes it.
        anim.ResetTrigger("Success");
        anim.ResetTrigger("Fail");
        anim.ResetTrigger("Normal");
        anim.SetTrigger("In");

        IsActive = true;
    }

	/// <summary>
	/// Yields each frame until IsActive is cleared.
	/// </summary>
	private System.Collections.IEnumerator new_mission()
	{

		//abrirse cuando se cierre la recompensa (si hay)
		while( IsActive )
			yield return null;
	}

	/// <summary>
	/// Fills the reward panel with money, experience and personality for the type, then plays
	/// Success. IsActive stays true here; the reward component clears it when its sequence ends, or
	/// at once if it cannot run.
	/// </summary>
	public void DoAnimationOut_Success()
	{
		gameObject.SetActive(true);

		//Init rewards
		switch (type) {
		case UIHUDMissions.BoxType.Exam:
			rewardGO.GetComponent<UIHUDMissionsBoxRewards> ().init (anim, 0, 0, 0);
			break;
		case UIHUDMissions.BoxType.LifeObjective:
			// Life objectives grant their reward amount as personality plus experience, with no
			// money.
			int rewLife = Game.instance.GetEngine ().lifeObjectives.getReward (data.lifeObjective.Value);
			int expLife = Game.instance.GetEngine ().lifeObjectives.getRewardXP (data.lifeObjective.Value);
			rewardGO.GetComponent<UIHUDMissionsBoxRewards> ().init (anim, 0, expLife, rewLife);
			break;
		case UIHUDMissions.BoxType.Mission:
			Mission_data mdata = DAOExcel.Mission_data.getByid (data.mission.Id_mission);
			// Experience and personality scale with the static Milestone. Example: Milestone 5
			// with Reward_mult_xp 20 gives 100 experience.
			rewardGO.GetComponent<UIHUDMissionsBoxRewards> ().init (anim, (int)mdata.Rewardcash, 
				(int)mdata.Milestone * (int)mdata.Reward_mult_xp, 
				(int)mdata.Milestone * (int)mdata.Reward_mult_personality);
			break;
		case UIHUDMissions.BoxType.Narrativa:
			rewardGO.GetComponent<UIHUDMissionsBoxRewards> ().init (anim, 0, 0, 0);
			break;
		case UIHUDMissions.BoxType.Network:
			rewardGO.GetComponent<UIHUDMissionsBoxRewards> ().init (anim, 0, 0, 0);
			break;
		case UIHUDMissions.BoxType.Story:
			rewardGO.GetComponent<UIHUDMissionsBoxRewards> ().init (anim, (int)data.story.data.Money, (int)data.story.data.Experience, 0);
			break;
		}


		// The trigger is only set while the animator's object is active in the hierarchy.
		if(anim.gameObject.activeInHierarchy)
			anim.SetTrigger ("Success");
	}
		
	public void DoAnimationOut_Fail()
	{
		// Cleared first so Update and the RefreshX methods stop before the out animation.
		IsActive = false;
		if(anim.gameObject.activeInHierarchy)
			anim.SetTrigger ("Fail");
	}

	public void DoAnimationOut_Normal()
	{
		IsActive = false;

		if(anim.gameObject.activeInHierarchy)
			anim.SetTrigger ("Normal");
	}
}

/// <summary>
/// Holds the source of a box's goal; each InitX fills only the fields for its type, so the others
/// keep their defaults.
/// </summary>
public class BoxMissionData
{
	public UIHUDMissions.BoxType type;

	public Narrativa.EObjetivo narrativaObjective;
	public Story story;
	public KeyValuePair<string, Mission_life_data> lifeObjective;
	public Mission mission;
	public Mission_data mData;
	public Network net;
	public Network_user member;
    public Exam nextExam;
}
