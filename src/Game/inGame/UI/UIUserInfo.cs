/*
 * Runs the HUD's youtuber panel: name, photo, level and experience bar, money, the expenses alert
 * and one button per collaborator place. Init fills it at Start and whenever the game asks the UI
 * to init. Money and the alert are polled once per unscaled second and also redrawn on each money
 * event, which spawns a floating delta text. The experience bar rises toward its target in Update.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIUserInfo : MonoBehaviour
{
	[Header("Youtuber")]
	public Image avatar;
	public Text textName;
	public Text textLevel;
	public Image expBar;
	public Text textExp;
	public GameObject animEffectEXP;

	[Header("Money")]
	public Text textMoney;
	public GameObject UIHUDEffectText;

	[Header("Alerts")]
	public GameObject talentAlert;
	public GameObject cardsAlert;
	public GameObject expensesAlert;
	[HideInInspector]
	public bool showExpensesAlert;

	[Header("Collaborators")]
	public UIGameCollaboratorButton originalCollaboratorButton;
	public Transform trCollaborators;

	private List<UIGameCollaboratorButton> collaboratorButtons = new List<UIGameCollaboratorButton>();

	/// <summary>
	/// This is the fill the experience bar moves toward. Update raises the bar at expFillSpeed per
	/// unscaled second, so an empty bar fills in one second.
	/// </summary>
	private float expFillTarget;
	private const float expFillSpeed = 1f;
	private float timeCount;

	void Awake()
	{
		originalCollaboratorButton.gameObject.SetActive(false);
		Game.eventUIShouldInit += Init;
		Game.eventYoutuberSelected += UpdateSelectedCollaborator;
		EventMessagingManager.AddListener<EventMoneyChange>(OnMoneyChange);
	}

	void OnDestroy()
	{
		Game.eventUIShouldInit -= Init;
		Game.eventYoutuberSelected -= UpdateSelectedCollaborator;
		EventMessagingManager.RemoveListener<EventMoneyChange>(OnMoneyChange);
	}

	void Start()
	{
		Init();
	}

	public void Init()
	{
		if (Game.instance == null || Engine.Get() == null || Engine.Get().youtuber == null)
		{
			return;
		}

		YoutuberController youtuber = Engine.Get().youtuber;
		textName.text = youtuber.name;
		if (Game.instance.youtubeGen != null)
		{
			// The photo arrives through a callback, which checks that the avatar image still
			// exists.
			Game.instance.youtubeGen.GetPhoto(youtuber, (photo, data) =>
			{
				if (avatar != null)
				{
					avatar.sprite = photo;
				}
			});
		}

		UpdateXP(true);
		UpdateMoney();
		UpdateExpensesAlert();
	}

	void Update()
	{
		if (Game.instance == null || !Game.instance.loaded || Engine.Get() == null || Engine.Get().youtuber == null)
		{
			return;
		}

		if (expBar.fillAmount != expFillTarget)
		{
			// Mathf.Min keeps the bar from passing its target, and a lower target is reached at
			// once.
			expBar.fillAmount = Mathf.Min(expFillTarget, expBar.fillAmount + expFillSpeed * Time.unscaledDeltaTime);
		}

		timeCount -= Time.unscaledDeltaTime;
		if (timeCount <= 0f)
		{
			timeCount = 1f;
			UpdateMoney();
			UpdateExpensesAlert();
		}
	}

	//Nivel y barra de experiencia del youtuber; sin instant la barra va subiendo hasta su valor
	public void UpdateXP(bool instant)
	{
		if (Engine.Get() == null || Engine.Get().youtuber == null)
		{
			return;
		}

		YoutuberController youtuber = Engine.Get().youtuber;
		int level = youtuber.GetLevel();
		float exp = youtuber.GetCurrentMainExp();
		long expLevel = YoutuberController.getExperienciePerLevel(level);
		long expNext = YoutuberController.getExperienciePerLevel(level + 1);

		textLevel.text = level.ToString();
		textExp.text = LocaleManager.formatNumber(exp) + " / " + LocaleManager.formatNumber(expNext);

		if (exp <= 0f)
		{
			expFillTarget = 0f;
		}
		else
		{
			// This is the progress within the level. With expLevel 1000, expNext 2000 and exp
			// 1500, the target is 0.5. If the next level needs no more than this one, the bar is
			// full.
			expFillTarget = expNext > expLevel ? Mathf.Clamp01((exp - expLevel) / (float)(expNext - expLevel)) : 1f;
		}

		// Drops are shown at once; rises animate unless instant is set.
		if (instant || expFillTarget < expBar.fillAmount)
		{
			expBar.fillAmount = expFillTarget;
		}
	}

	void OnMoneyChange(EventMoneyChange ev)
	{
		UpdateMoney();
		UpdateExpensesAlert();
		// The floating text is parented to the money text and shows the change carried by the
		// event.
		GameObject effect_instance = GameObject.Instantiate(UIHUDEffectText, textMoney.transform);
		effect_instance.GetComponent<UIHUDEffectText>().InitMoney(ev.deltaMoney);
	}

	void UpdateMoney()
	{
		if (Engine.Get() == null)
		{
			return;
		}
		textMoney.text = LocaleManager.formatMoney(Engine.Get().Money);
	}

	//Aviso de gastos: hay un mes sin pagar o no llegamos a pagar los gastos del mes
	void UpdateExpensesAlert()
	{
		Engine engine = Engine.Get();
		if (engine == null || engine.weeklyexpenses == null || engine.savegameData == null)
		{
			return;
		}
		float expenses = engine.weeklyexpenses.GetMonthlyExpensesLite();
		// With no unpaid month, expenses of 500 and money of 300 turn the alert on; money of 500
		// keeps it off.
		bool show = engine.savegameData.Unpayed > 0 || (expenses > 0 && expenses > engine.Money);
		// The options alerts are updated only when the value changes.
		if (show != showExpensesAlert)
		{
			showExpensesAlert = show;
			UIController.instance.uiGame.UpdateBoxOptionsAlerts();
		}
	}

	//Un boton por youtuber de la casa (el primero el jugador) y los puestos libres vacios
	public void InitCollaborators()
	{
		foreach (UIGameCollaboratorButton b in collaboratorButtons)
		{
			if (b != null)
			{
				Destroy(b.gameObject);
			}
		}
		collaboratorButtons.Clear();

		PlayerStateManager[] players = Game.instance.player;
		int places = players.Length;
		int house = Engine.Get().current_house;
		// In the house, its puestos entry can add places: 2 players and an entry of 4 give 4
		// buttons, the last two empty.
		if (Loader.IsInHouse() && house >= 0 && house < HouseData.puestos.Length)
		{
			places = Mathf.Max(places, HouseData.puestos[house]);
		}

		for (int i = 0; i < places; i++)
		{
			// Places past the player array get a null youtuber and the name Empty.
			YoutuberController youtuber = i < players.Length && players[i] != null ? players[i].youtuber : null;
			GameObject go = Instantiate(originalCollaboratorButton.gameObject, Vector3.zero, Quaternion.identity);
			go.transform.SetParent(trCollaborators, false);
			go.name = youtuber != null ? youtuber.name : "Empty";
			UIGameCollaboratorButton button = go.GetComponent<UIGameCollaboratorButton>();
			collaboratorButtons.Add(button);
			button.Init(i, youtuber, this);
		}

		UpdateSelectedCollaborator();
	}

	void UpdateSelectedCollaborator()
	{
		if (Engine.Get() == null)
		{
			return;
		}
		YoutuberController selected = Engine.Get().GetSelectedYoutuber();
		// With no selected youtuber, every button gets -1.
		int selectedId = selected != null ? selected.GetID() : -1;
		foreach (UIGameCollaboratorButton b in collaboratorButtons)
		{
			if (b != null)
			{
				b.UpdateSelectState(selectedId);
			}
		}
	}
}
