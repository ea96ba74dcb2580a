/*
 * Drives the in-game HUD: subscriber and view totals, a channel status icon, the clock and date,
 * and the speed and pause controls. Subscriber, view and speed-factor events arrive through
 * EventMessagingManager listeners registered in OnEnable. Input events call the speed and pause
 * methods, and every speed request ends in SetSpeed, which maps the codes 0, 1 and 2 to engine
 * factors 0, 1 and 3. Each non-loading frame, Update clears the click latch, closes the local
 * pause if the engine is no longer paused, then refreshes stats and time. ChannelDAO is polled at
 * most once per whole second of real time, and the number labels are rewritten only when a polled
 * value differs from the one shown.
 */
using UnityEngine;
using UnityEngine.UI;


public class UIRec : MonoBehaviour
{
	public GameObject UIHUDEffectText;

	public GameObject alert_strikes;

	public Image[] subscribers_status;
	public Text subscribers_status_desc;

	public Text subscribers;
	public Text views;

	public GameObject viewsEffect;
	public GameObject subsEffect;

	public Animator subsAnimator;
	public Animator viewsAnimator;

	public Button buttonPause;
	public Button buttonFastNormal;

	public Button buttonPause_mobile;
	public Button buttonFastNormal_mobile;

	public Color color_green;
	public Color color_red;
	public Color color_normal;

	public GameObject channelAlertBox;
	public Text channelAlertText;
	/// <summary>
	/// Whole-second value of Time.realtimeSinceStartup at the last ChannelDAO poll; the starting
	/// value of -1 forces a poll on the first Update.
	/// </summary>
	int last_update = -1;

	/// <summary>
	/// old_* hold the numbers currently displayed and new_* the latest polled ones; old_subs of -1
	/// means nothing has been shown yet, which makes the first poll fill the labels directly.
	/// </summary>
	long old_subs = -1;
	long old_views = -1;
	long new_subs = -1;
	long new_views = -1;

	bool isPaused;
	string literal_pause;

	public Image icon_speed_paused, icon_speed_normal, icon_speed_fast;
	public Image icon_speed_paused_mobile, icon_speed_normal_mobile, icon_speed_fast_mobile;

	UIBoxCursorPad cursorPad;

	public float LastPauseToggle
	{
		get { return _lastPauseToggle; }
	}

	float elapsedTimeToShow = 0f;

	/// <summary>
	/// Set by ShowPause and HidePause and cleared at the start of each non-loading Update, so only
	/// one of them can run until the next Update. This stops the input that opened the pause from
	/// closing it in the same frame.
	/// </summary>
	bool clickedStartThisFrame = false;

	/// <summary>
	/// Real-time timestamp of the last successful show or hide of the pause, read through
	/// LastPauseToggle.
	/// </summary>
	float _lastPauseToggle;

	/// <summary>
	/// Each listener added here is removed in OnDisable. The time and date labels are blanked so
	/// old text is not visible before UpdateTime runs.
	/// </summary>
	private void OnEnable()
	{
		EventMessagingManager.AddListener<EventChannelSubsChange>(onSubsChange);
		EventMessagingManager.AddListener<EventChannelViewsChange>(onViewChange);
		EventMessagingManager.AddListener<EventSpeedFactorChange>(OnGameSpeedFactorChange);

		InputEventManager.OnStart += this.ShowPause;
		InputEventManager.OnSpeedToggle += this.ToggleSpeed;
		InputEventManager.OnSpeedChange += this.ChangeSpeed;
		InputEventManager.OnSpeedPauseToggle += this.SpeedPauseToggle;

		textTime.text = string.Empty;
		textDate.text = string.Empty;
	}

	private void OnDisable()
	{
		EventMessagingManager.RemoveListener<EventChannelSubsChange>(onSubsChange);
		EventMessagingManager.RemoveListener<EventChannelViewsChange>(onViewChange);
		EventMessagingManager.RemoveListener<EventSpeedFactorChange>(OnGameSpeedFactorChange);

		InputEventManager.OnStart -= this.ShowPause;
		InputEventManager.OnSpeedToggle -= this.ToggleSpeed;
		InputEventManager.OnSpeedChange -= this.ChangeSpeed;
		InputEventManager.OnSpeedPauseToggle -= this.SpeedPauseToggle;
	}

	// Use this for initialization
	void Start()
	{
		// These subscriptions last for the object's whole lifetime and are removed in OnDestroy,
		// not OnDisable.
		TutorialManager.OnTutorialLoaded += OnTutorialReady;
		TutorialManager.OnTutorialChange += OnTutorialChange;

		Game.eventLoadingCompleted += OnSceneLoaded;

		// Localised strings are looked up once and reused by UpdateTime every frame.
		literal_hora_short = LocaleManager.getLiteral("_hora_short");
		literal_pause = LocaleManager.getLiteral("pause_short");

		cursorPad = UIBoxCursorPad.instance;
	}

	/// <summary>
	/// After a load the speed resets to normal, and the fast button is enabled only when
	/// Loader.IsInHouse is true. The desktop button is changed if it is assigned; otherwise the
	/// mobile one is. SetSpeed still does nothing while the engine's game_paused flag is set.
	/// </summary>
	public void OnSceneLoaded()
	{
		SetSpeed(1);

		if (!Loader.IsInHouse())
		{
			if (buttonFastNormal)
				buttonFastNormal.interactable = false;
			else if (buttonFastNormal_mobile)
				buttonFastNormal_mobile.interactable = false;
		}
		else
		{
			if (buttonFastNormal)
				buttonFastNormal.interactable = true;
			else if (buttonFastNormal_mobile)
				buttonFastNormal_mobile.interactable = true;

		}
	}

	/// <summary>
	/// Refuses speed changes outside the house and while the TimeWait, CreateVideo or
	/// VideoCardsGame screen is active.
	/// </summary>
	private bool UserCanChangeSpeed()
	{
		if (!Loader.IsInHouse())
			return false;

		if (UIController.instance.IsScreenActive(UIController.EPopup.TimeWait) ||
			UIController.instance.IsScreenActive(UIController.EPopup.CreateVideo) ||
			UIController.instance.IsScreenActive(UIController.EPopup.VideoCardsGame))
			return false;

		return true;
	}

	/// <summary>
	/// Change to next value in the cycle 
	/// </summary>
	public void ToggleSpeed()
	{
		if (!UserCanChangeSpeed())
			return;

		// Cycles pause → normal → fast → pause: a factor of 3 or more goes to 0, 0 goes to 1, and
		// 1 goes to fast. Any other factor, such as 2, matches no branch and is left unchanged.
		if (Game.instance.GetEngine().SpeedFactor >= 3f)
			SetSpeed(0);
		else if (Game.instance.GetEngine().SpeedFactor == 0f)
			SetSpeed(1);
		else if (Game.instance.GetEngine().SpeedFactor == 1f)
			SetSpeed(2);
	}

	public void SpeedPauseToggle()
	{
		if (!UserCanChangeSpeed())
			return;

		// Any positive factor pauses; a factor of 0 or below resumes at normal speed.
		if (Game.instance.GetEngine().SpeedFactor > 0f)
			SetSpeed(0);
		else
			SetSpeed(1);
	}

	/// <summary>
	/// speed is the 0/1/2 code that SetSpeed understands; it ignores any other value.
	/// </summary>
	public void ChangeSpeed(int speed)
	{
		if (!UserCanChangeSpeed())
			return;

		SetSpeed(speed);
	}

	public void SetPauseSpeed()
	{
		if (!UserCanChangeSpeed())
			return;

		SetSpeed(0);
	}

	public void SetPlaySpeed()
	{
		if (!UserCanChangeSpeed())
			return;

		SetSpeed(1);
	}

	public void SetFastSpeed()
	{
		if (!UserCanChangeSpeed())
			return;

		SetSpeed(2);
	}

	/// <summary>
	/// Maps the speed code to an engine factor: 0→0, 1→1, 2→3. Returns early while game_paused is
	/// set, and silently ignores any other code.
	/// </summary>
	private void SetSpeed(int speed)
	{
		if (Engine.Get().game_paused)
			return;

		if (speed == 0)
		{
			Game.instance.GetEngine().SetSpeedFactor(0f);
		}
		else if (speed == 1)
		{
			Game.instance.GetEngine().SetSpeedFactor(1f);
		}
		else if (speed == 2)
		{
			Game.instance.GetEngine().SetSpeedFactor(3f);
		}
	}

	/// <summary>
	/// Drops fast speed back to normal. It skips the UserCanChangeSpeed check, so it works even
	/// where the user could not change speed.
	/// </summary>
	public void NormalSpeed()
	{
		if (Game.instance.GetEngine().SpeedFactor > 1f)
			SetSpeed(1);
	}

	public void TogglePause()
	{
		// Reads the engine's paused flag rather than trusting the local copy, then acts on its
		// opposite.
		isPaused = Engine.Get().game_paused;

		isPaused = !isPaused;
		if (isPaused)
			ShowPause();
		else
			HidePause();
	}

	/// <summary>
	/// Shows one speed icon: a factor of 0 or below selects paused, exactly 1 selects normal, and 3
	/// or more selects fast. A factor in between, such as 2, leaves the icons as they were. For
	/// each icon the desktop image is used if assigned, else the mobile one.
	/// </summary>
	void OnGameSpeedFactorChange(EventSpeedFactorChange speedEvent)
	{
		if (speedEvent.newSpeed <= 0f)
		{
			if (icon_speed_paused) icon_speed_paused.gameObject.SetActive(true);
			else if (icon_speed_paused_mobile) icon_speed_paused_mobile.gameObject.SetActive(true);

			if (icon_speed_normal) icon_speed_normal.gameObject.SetActive(false);
			else if (icon_speed_normal_mobile) icon_speed_normal_mobile.gameObject.SetActive(false);

			if (icon_speed_fast) icon_speed_fast.gameObject.SetActive(false);
			else if (icon_speed_fast_mobile) icon_speed_fast_mobile.gameObject.SetActive(false);
		}
		else if (speedEvent.newSpeed == 1f)
		{
			if (icon_speed_paused) icon_speed_paused.gameObject.SetActive(false);
			else if (icon_speed_paused_mobile) icon_speed_paused_mobile.gameObject.SetActive(false);

			if (icon_speed_normal) icon_speed_normal.gameObject.SetActive(true);
			else if (icon_speed_normal_mobile) icon_speed_normal_mobile.gameObject.SetActive(true);

			if (icon_speed_fast) icon_speed_fast.gameObject.SetActive(false);
			else if (icon_speed_fast_mobile) icon_speed_fast_mobile.gameObject.SetActive(false);
		}
		else if (speedEvent.newSpeed >= 3f)
		{
			if (icon_speed_paused) icon_speed_paused.gameObject.SetActive(false);
			else if (icon_speed_paused_mobile) icon_speed_paused_mobile.gameObject.SetActive(false);

			if (icon_speed_normal) icon_speed_normal.gameObject.SetActive(false);
			else if (icon_speed_normal_mobile) icon_speed_normal_mobile.gameObject.SetActive(false);

			if (icon_speed_fast) icon_speed_fast.gameObject.SetActive(true);
			else if (icon_speed_fast_mobile) icon_speed_fast_mobile.gameObject.SetActive(true);
		}
	}

	public void ShowPause()
	{
		// Click atenuation
		if (clickedStartThisFrame)
			return;

		// We must be not in a loading state
		if (UILoading.instance != null && UILoading.instance.IsShowing())
			return;

		if (Game.instance.loading)
			return;

		// Can't be in another popup
		if (UIController.instance.IsPauseActive())
			return;

		// Cannot be cooking
		if (DesafioCocina.Instance != null && DesafioCocina.Instance.IsCountingDown)
			return;

		// Cannot put in pause when playing a mini-game
		if (MiniJuego.instance != null)
			return;

		// Can't be in another popup
		if (UIController.instance.IsTherePopupVisible() || UIController.instance.IsThereScreenVisible() || UIController.instance.IsMiniGameVisible())
			return;

		// Box panel is open ?
		if (UIController.instance.uiGame.IsBoxOptionsOpen())
			return;

		// The encargo shoting
		if (UIController.instance.assignEncargo.gameObject.activeSelf)
			return;

		// Ok
		if (buttonPause)
		{
			// ColorBlock is a struct, so it is copied, edited and assigned back; editing
			// buttonPause.colors in place would not change the button.
			ColorBlock b = buttonPause.colors;

			b.normalColor = Color.cyan;
			b.highlightedColor = Color.cyan;
			b.pressedColor = Color.cyan;

			buttonPause.colors = b;
		}
		else if (buttonPause_mobile)
		{
			ColorBlock b = buttonPause_mobile.colors;

			b.normalColor = Color.cyan;
			b.highlightedColor = Color.cyan;
			b.pressedColor = Color.cyan;

			buttonPause_mobile.colors = b;
		}

		// The cyan tint and the latch are applied only after every guard above has passed.
		UIController.instance.ShowPause();

		clickedStartThisFrame = true;
		_lastPauseToggle = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Reverses ShowPause: clears isPaused, restores the white tint, hides the popup and sets the
	/// latch. Apart from the latch it has no guards.
	/// </summary>
	public void HidePause()
	{
		// Click atenuation
		if (clickedStartThisFrame)
			return;
		isPaused = false;

		if (buttonPause)
		{
			ColorBlock b = buttonPause.colors;

			b.normalColor = Color.white;
			b.highlightedColor = Color.white;
			b.pressedColor = Color.white;

			buttonPause.colors = b;
		}
		else if (buttonPause_mobile)
		{
			ColorBlock b = buttonPause_mobile.colors;

			b.normalColor = Color.white;
			b.highlightedColor = Color.white;
			b.pressedColor = Color.white;

			buttonPause_mobile.colors = b;
		}

		UIController.instance.HidePause();

		clickedStartThisFrame = true;
		_lastPauseToggle = Time.realtimeSinceStartup;
	}

	void OnTutorialReady()
	{
		if (!Engine.Get().tutorial.IsCompleted<TutorialStateVideo>())
		{
		}
	}

	void OnTutorialChange(TutorialState.EObjective objCompleted)
	{
		if (!Engine.Get().tutorial.IsCompleted<TutorialStateVideo>() && objCompleted == TutorialState.EObjective.Publicar)
		{
		}
	}

	private void OnDestroy()
	{
		TutorialManager.OnTutorialLoaded -= OnTutorialReady;
		TutorialManager.OnTutorialChange -= OnTutorialChange;

		Game.eventLoadingCompleted -= OnSceneLoaded;
	}

	public Text textDate;
	public Text textTime;
	private string literal_hora_short;

	/// <summary>
	/// current_day is split into a day part and a fraction; the fraction times 24 gives the hour.
	/// For example, 12.75 gives a fraction of 0.75, which is 18 hours, shown as "18 " plus the
	/// localised hour suffix. The variable hours actually holds the whole-day part.
	/// </summary>
	void UpdateTime()
	{
		int hours = (int)Mathf.Floor(Game.instance.GetEngine().current_day);
		float real_hour = Game.instance.GetEngine().current_day - (int)hours;
		real_hour = real_hour * 24;

		// While the engine is paused, the time label shows the pause literal and the date label
		// keeps its last value.
		if (Engine.Get().game_paused)
		{
			textTime.text = literal_pause;
		}
		else
		{
			textTime.text = Mathf.Floor(real_hour) + " " + literal_hora_short;
			textDate.text = LocaleManager.formatDate(Game.instance.GetEngine().current_day, "default", true);
		}
	}

	/// <summary>
	/// A poll runs when the integer second changes. For example, real times 7.2 and 7.9 share one
	/// poll, and 8.0 triggers the next.
	/// </summary>
	void UpdateChannelStats()
	{
		int t = (int)Time.realtimeSinceStartup;
		if (last_update != t)
		{
			RecalcStatusChannel();

			// On the first poll, old and new get the same values and the labels are written
			// directly, so no colour animation plays at start.
			if (old_subs == -1)
			{
				old_subs = ChannelDAO.total_subscribers;
				old_views = ChannelDAO.total_views;
				new_subs = ChannelDAO.total_subscribers;
				new_views = ChannelDAO.total_views;

				subscribers.text = LocaleManager.formatNumber(ChannelDAO.total_subscribers);
				views.text = LocaleManager.formatNumber(ChannelDAO.total_views);
			}
			else
			{
				new_subs = ChannelDAO.total_subscribers;
				new_views = ChannelDAO.total_views;
			}

			// Update View-Subs in BoxOptions
			UIController.instance.uiGame.UpdateBoxOptionsAlerts();

			last_update = t;
		}

		// Checked every frame but true only after a poll changed new_subs. The colour is set
		// before old_subs is overwritten because SetSubsColor compares old against new.
		if (old_subs != new_subs)
		{
			subscribers.text = LocaleManager.formatNumber(new_subs);
			// Change subs color red/gre
			SetSubsColor();
			old_subs = new_subs;
		}
		if (old_views != new_views)
		{
			views.text = LocaleManager.formatNumber(new_views);
			// Change views color red/gre
			SetViewsColor();
			old_views = new_views;
		}


	}

	public void RecalcStatusChannel()
	{
		// Scales average_status from a 0–100 range onto the icon array. With 6 icons, 50 gives
		// floor(0.5 × 6) = 3, and 100 gives 6, which is clamped to 5.
		int index = Mathf.Clamp((int)Mathf.Floor((ChannelDAO.average_status / 100f) * subscribers_status.Length), 0, subscribers_status.Length - 1);

		// With no subscribers, the description is cleared and the loop below hides every icon, so
		// index 2 has no visible effect. Otherwise the description key uses 5 − index, with 1
		// raised to 2 and 3 raised to 4. For example, index 3 gives "_fans_state_2" and index 2
		// gives "_fans_state_4".
		if (ChannelDAO.total_subscribers <= 0)
		{
			index = 2;
			subscribers_status_desc.text = string.Empty;
		}
		else
		{
			// Inverted, due the images
			int inverted_index = 5 - index;

			// Base on unappropiate images
			if (inverted_index == 1)
				inverted_index = 2;
			else if (inverted_index == 3)
				inverted_index = 4;

			// Set
			subscribers_status_desc.text = LocaleManager.getLiteral("_fans_state_" + inverted_index);
		}

		// When there are subscribers, exactly the icon at index is active and all others are
		// hidden.
		for (int i = 0; i < subscribers_status.Length; i++)
			if (i == index && ChannelDAO.total_subscribers > 0)
				subscribers_status[i].gameObject.SetActive(true);
			else
				subscribers_status[i].gameObject.SetActive(false);
	}

	void Update()
	{
		// While loading, Update returns before clearing the click latch and before any HUD
		// refresh.
		if (Game.instance.loading)
			return;

		// Click attenuation
		clickedStartThisFrame = false;

		// If the engine left its paused state by some other path, the local pause popup is closed
		// to match.
		if (isPaused && !Engine.Get().game_paused)
			HidePause();

		UpdateChannelStats();
		UpdateTime();
	}

	/// <summary>
	/// Fires "Verde" when views rose and "Rojo" when they fell, only if the Animator is
	/// initialised; equal values fire nothing.
	/// </summary>
	private void SetViewsColor()
	{
		if (viewsAnimator != null)
		{
			if (old_views < new_views)
			{
				if (viewsAnimator.isInitialized)
				{
					viewsAnimator.SetTrigger("Verde");
				}
			}
			else if (old_views > new_views)
			{
				if (viewsAnimator.isInitialized)
				{
					viewsAnimator.SetTrigger("Rojo");
				}
			}

		}
	}

	private void SetSubsColor()
	{
		if (subsAnimator != null)
		{
			if (old_subs < new_subs)
			{
				if (subsAnimator.isInitialized)
				{
					subsAnimator.SetTrigger("Verde");
				}
			}
			else if (old_subs > new_subs)
			{
				if (subsAnimator.isInitialized)
				{
					subsAnimator.SetTrigger("Rojo");
				}
			}

		}
	}

	/// <summary>
	/// Each nonzero delta spawns a floating number under the views label and plays "Good" or "Bad"
	/// on the effect animator. The label's total changes only at the next once-per-second poll.
	/// </summary>
	void onViewChange(EventChannelViewsChange viewsEvent)
	{
		if (viewsEvent.deltaViews == 0) return;

		if (viewsEvent.deltaViews > 0 || viewsEvent.deltaViews < 0)
		{
			GameObject effect_instance = GameObject.Instantiate(UIHUDEffectText, this.views.transform);
			UIHUDEffectText effectText = effect_instance.GetComponent<UIHUDEffectText>();
			if (viewsEvent.deltaViews > 0)
			{
				viewsEffect.GetComponent<Animator>().SetTrigger("Good");
			}
			else
			{
				viewsEffect.GetComponent<Animator>().SetTrigger("Bad");
			}
			effectText.InitNumber(viewsEvent.deltaViews);
		}
	}

	/// <summary>
	/// Same as onViewChange, but for subscriber deltas under the subscribers label.
	/// </summary>
	void onSubsChange(EventChannelSubsChange subsEvent)
	{
		if (subsEvent.deltaSubs == 0) return;

		if (subsEvent.deltaSubs > 0 || subsEvent.deltaSubs < 0)
		{
			GameObject effect_instance = GameObject.Instantiate(UIHUDEffectText, this.subscribers.transform);
			UIHUDEffectText effectText = effect_instance.GetComponent<UIHUDEffectText>();
			if (subsEvent.deltaSubs > 0)
			{
				subsEffect.GetComponent<Animator>().SetTrigger("Good");
			}
			else
			{
				subsEffect.GetComponent<Animator>().SetTrigger("Bad");
			}
			effectText.InitNumber(subsEvent.deltaSubs);
		}
	}
}
