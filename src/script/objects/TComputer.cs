/*
 * Runs one in-game computer station: it decides whether the station is fully assembled, tracks the
 * wear of its case in a savegame record, and shows smoke, sound and notifications as that wear
 * crosses thresholds. It also builds the radial menu whose choices OnActionClicked handles.
 * UpdateIsComplete has to run before any health logic, because it loads the owned case record and
 * the item data that the lifetime getters, thresholds and repair prices read. Each frame, MyUpdate
 * toggles the collider and, for complete stations, goes through UpdateBase to UpdateHealth, which
 * wears the case down while a user is making a video. Repair, Replace and NewDeliveryPC restore
 * lifetime through ResetRemainingLifetime, and the static helpers scan all complete computers for
 * ones below the repair threshold.
 */
using System.Collections.Generic;
using UnityEngine;

public class TComputer : TGenericConsole
{
	[Header("TComputer")]
	public bool canBreak;
	/// <summary>
	/// Set while remaining lifetime is below the dead threshold, both by UpdateHealth and when the
	/// menu opens; cleared only by stopSmoke.
	/// </summary>
	public bool isDead;
	long idTech;
	float hp;
	/// <summary>
	/// Smoke stage currently shown: -1 none, 1 dead, 2 below half the repair threshold, 3 below the
	/// repair threshold. UpdateHealth compares against it so each stage's effects start only once.
	/// </summary>
	int smokeShownLevel = -1;

	/// <summary>
	/// Set by forceStopSmoke when the floor is hidden, so that UpdateHealth does not restart the
	/// effects; recoverSmokeState clears it.
	/// </summary>
	bool overridingSmoke;
	bool hasGame;
	bool healthInitialized;
	/// <summary>
	/// Catalogue entry for the installed case; its Life_time, Life_time_cost and Price drive the
	/// thresholds and costs. It stays null until UpdateIsComplete finds a complete set of parts.
	/// </summary>
	protected DAO.Technology_item computerPartItem;
	/// <summary>
	/// Savegame record holding Remaining_lifetime and Num_reparations; all lifetime getters and
	/// setters quietly do nothing when it is null.
	/// </summary>
	protected DAO.Technology_owned computerCaseOwned;
	List<TComputerPart> parts;
	Collider myCollider;
	public ParticleSystem smoke1;
	public ParticleSystem smoke2;
	public ParticleSystem smoke3;
	public Transform trStartRepair;
	public Transform trStartShot;
	public Transform endCameraCreativityTransform;
	public Camera creativityCamera;
	public Animator animatorTaburete;
	public CameraWebCamRealtimeRT cameraWebcamRT;
	ObjectsLoaderComputer myObjectLoader;

	[Header("working state alert")]
	TComputer_AlertSign workingAlertsign = null;

	/// <summary>
	/// Percentages of the case's Life_time, read from the balance table in Start, below which the
	/// PC needs repair (pc_repair_value) or counts as dead (pc_dead_value).
	/// </summary>
	private long pc_repair_value;
	private long pc_dead_value;
	/// <summary>
	/// Limits the "computer broken" popup to once per breakdown; it is re-armed when the PC next
	/// enters smoke stage 3.
	/// </summary>
	private bool hasToShowPopupBroken = true;
	public override void Start()
	{
		base.Start();

		hasUpdate = true;

		// Cached once here, so UpdateBase stays inert for the life of this object if no Game
		// existed at Start.
		hasGame = Game.instance != null;
		myObjectLoader = GetComponent<ObjectsLoaderComputer>();

		// Display name is one-based, so group 0 shows as "PC 1".
		literalName = "PC " + (group + 1);

		myCollider = GetComponent<Collider>();
		if (animatorTaburete != null)
			animatorTaburete.gameObject.SetActive(false);

		// When the game finishes loading, any open radial menu is removed.
		Game.eventLoadingCompleted += Game_eventLoadingCompleted;

		workingAlertsign = GetComponentInChildren<TComputer_AlertSign>(true);
		if(workingAlertsign != null)
		{
			workingAlertsign.Init(this);
		}

		// These must be read before GetLifeTimeRepair or GetLifeTimeDead is called, or both
		// thresholds are zero.
		pc_repair_value = DAO.DAOExcel.Game_balance.pc_repair_notification.Value;
		pc_dead_value = DAO.DAOExcel.Game_balance.pc_repair_dead.Value;
	}

	void Game_eventLoadingCompleted()
	{
		UISpawner.RemoveMenu();
	}

	public override CameraWebCamRealtimeRT GetCameraWebcamController()
	{
		return cameraWebcamRT;
	}
	bool IAmcomplete;
	public bool IsComplete()
	{
		return IAmcomplete;
	}


	/// <summary>
	/// Builds a negative ID from the group, for example group 3 gives "-3" and then -3; group 0
	/// gives "-0", which parses to 0.
	/// </summary>
	public override int GetUniqueID()
	{
		return int.Parse("-" + group.ToString());
	}

	public override void MyUpdate()
	{
		base.MyUpdate();
		// Nothing runs while the game is loading.
		if (Game.instance == null || Game.instance.loading)
		{
			return;
		}

		if (IsComplete())
		{
			UpdateBase();
		}

		//Controla que sea visible el PC
		if (myObjectLoader == null || Game.instance.currentActiveFloor == myObjectLoader.floor)
		{
			if (IsComplete())
			{
				if (!myCollider.enabled)
				{
					myCollider.enabled = true;
				}
			}
			else
			{
				if (myCollider.enabled)
				{
					myCollider.enabled = false;
				}
			}
		}
		else
		{
			if (myCollider.enabled)
			{
				myCollider.enabled = false;
			}
		}
	}

	/// <summary>
	/// Update de PC
	/// </summary>
	public void UpdateBase()
	{
		// Health updates need a running game and engine, and they are skipped entirely for
		// computers that cannot break.
		if (!hasGame || Game.instance.loading || Engine.Get() == null)
		{
			return;
		}

		if (!canBreak)
		{
			return;
		}

		UpdateHealth();
	}

	bool initialized;
	public void UpdateIsComplete()
	{
		// Includes inactive children, but the checks below count a part only if its own GameObject
		// is active.
		parts = new List<TComputerPart>(gameObject.GetComponentsInChildren<TComputerPart>(true));

		if (parts == null)
		{
			IAmcomplete = false;
		}

		bool hasMonitor = parts.Find(o => (o is TMonitor) && o.gameObject.activeSelf) != null;
		bool hasMouse = parts.Find(o => (o is TMouse) && o.gameObject.activeSelf) != null;
		bool hasWebcam = parts.Find(o => (o is TWebcam) && o.gameObject.activeSelf) != null;
		bool hasMicro = parts.Find(o => (o is TMicro) && o.gameObject.activeSelf) != null;
		bool hasKeyboard = parts.Find(o => (o is TKeyboard) && o.gameObject.activeSelf) != null;
		bool hasCase = parts.Find(o => (o is TCase) && o.gameObject.activeSelf) != null;

		// All six part kinds must be present and active for the station to count as complete.
		IAmcomplete = hasMonitor && hasMouse && hasWebcam && hasMicro && hasKeyboard && hasCase;

		//Comprobamos los items de Technology
		if (IAmcomplete)
		{
			// Collects the ids of all technology items with Model 0; the owned entry for this
			// group whose technology is one of these is taken as the case.
			DAO.Technology_items ti = new DAO.Technology_items();
			ti.FillData(o => (o.Model == 0), null);
			List<long> ids = new List<long>();
			for (int i = 0; i < ti.Count; i++)
			{
				ids.Add(ti[i].Id);
			}

			DAO.Technology_owneds to = new DAO.Technology_owneds();
			to.FillData(o => (o.Id_savegame == Engine.GetSavegame()), null); //Pedimos todos los datos válidos
			// Keeps this savegame's active entries for this PC's group; the first match supplies
			// the case item, its price and the owned record that health reads and writes.
			to.FillData(o => (o.Id_savegame == Engine.GetSavegame() && o.Active == 1 && o.Id_group == GetGroup() && ids.Contains(o.Id_technology)), null);
			computerPartItem = DAO.DAOExcel.Technology_item.getByid(to[0].Id_technology);
			price = computerPartItem.Price;
			computerCaseOwned = to[0];
			// A case loaded below the dead threshold is restored to full (reset) lifetime, and any
			// smoke override is cleared.
			InitHealthForDeprecated();
			recoverSmokeState();
		}
		// UpdateHealth does nothing until this flag is set.
		initialized = true;
	}
	public override void ClickedObject(Vector3 world)
	{
		// When the HigherPay intruder is attached to this very PC, clicks are ignored;
		// CheckOutline suppresses the highlight in the same case.
		if (Engine.Get().unexpectedIntruders.currentIntruder == UnexpectedIntruders.IntruderType.HigherPay) //Pay out Bee (EASTER EGG)
		{
			TObject tObj = Engine.Get().unexpectedIntruders.tObject;
			TComputer pc = (TComputer)tObj;
			if (pc != null && pc.gameObject.GetInstanceID() == gameObject.GetInstanceID())
			{
				return;
			}
		}
		base.ClickedObject(world);
		if (!canDoClick)
		{
			return;
		}
		List<UICircularMenu.MenuData> mData = new List<UICircularMenu.MenuData>();
		bool canBeRepaired = false;
		bool canBeReplaced = false;
		float life = GetLifeTimeRepair();
		float lifeDead = GetLifeTimeDead();
		// During the repair tutorial objective, lifetime is pushed one unit under the repair
		// threshold so that the repair option and the health logic treat the PC as worn.
		if (Engine.Get().tutorial.IsActiveObjective(TutorialState.EObjective.Reparar))
		{
			SetRemainingLifetime(life - 1);
			canBeRepaired = true;
		}
		else
		{
			// Repair is offered only below the repair threshold and while fewer than three repairs
			// have been made; replacement needs at least one earlier repair.
			canBeRepaired = GetRemainingLifetime() < life && GetNumReparations() < 3f;
		}
		if (GetRemainingLifetime() < life && GetNumReparations() >= 1 && !Engine.Get().tutorial.IsActiveObjective(TutorialState.EObjective.Reparar))
		{
			canBeReplaced = true;
		}
		// Checked again here because the menu can be opened between UpdateHealth frames.
		if(GetRemainingLifetime() < lifeDead)
		{
			isDead = true;
		}

		if (!Engine.Get().tutorial.istutorialActive || Engine.Get().tutorial.IsActiveObjective(TutorialState.EObjective.AbreTienda))
		{
			mData.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral("OA_Shop"), 123, true));
		}

		// This is a price multiplier: a perk value of -0.1 gives 0.9, so a price of 150 is shown
		// and checked as 135.
		float shopDiscount = 1f + Engine.Get().lifeObjectives.GetPerkPowerup(LifeObjectivesDAO.Recompensas.ShopPrices); //Discount applied in level down of progress cam/scene/yt

		if (!Engine.Get().tutorial.istutorialActive || Engine.Get().tutorial.IsActiveObjective(TutorialState.EObjective.Reparar) || Engine.Get().tutorial.IsActiveObjective(TutorialState.EObjective.Reparar2))
		{
			mData.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral("_info"), 3));
		}

		if (!Engine.Get().tutorial.istutorialActive || Engine.Get().tutorial.IsActiveObjective(TutorialState.EObjective.MejorarPC))
		{
			if(Engine.Get().progress.CheckProgressElement(ProgressController.ProgressElement.TechShop))
				mData.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral("update_pc"), 4));
		}

		if (!Engine.Get().tutorial.istutorialActive)
		{
			if (canBeReplaced)
			{
				loadPrice();
				// Menu ids: 123 shop, 3 info, 4 tech shop, 1 replace, 0 repair, 2 create video, 5
				// continue video. The boolean greys out entries the player cannot afford.
				mData.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral("replace") + " (" + LocaleManager.formatMoney(price * shopDiscount, 0) + ")", 1, Engine.Get().Money >= price * shopDiscount));
			}
			if (canBeRepaired)
			{
				// Repair entries appear only when no friend is a technician and no one-time
				// technician is in effect; a free repair is always enabled, and a paid one is
				// hidden while the player has party, study or outside-video orders queued.
				if (Game.instance.friends.Find(f => f.isTechnician) == null && !Engine.Get().unexpectedIntruders.oneTimeTechnician)
				{
					if (freeRepair())
					{
						mData.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral("repair"), 0, true));
					}
					else if (!Game.instance.player[0].IsOrderEnqueued(EOrderActions.OA_GoParty) &&
						 !Game.instance.player[0].IsOrderEnqueued(EOrderActions.OA_Study) &&
						 !Game.instance.player[0].IsOrderEnqueued(EOrderActions.OA_VideoOutside))
					{
						mData.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral("repair") + " (" + LocaleManager.formatMoney(computerPartItem.Life_time_cost * shopDiscount, 0) + ")", 0, Engine.Get().Money >= computerPartItem.Life_time_cost * shopDiscount));
					}
				}
			}

			YoutuberController yt = Engine.Get().GetSelectedYoutuber();

			VideoMaker workingVideo = Engine.Get().GetCurrentWorkingVideo(yt.data.Id);
			// True when the selected youtuber is the player's own and their current video has not
			// yet gone past the editing stage.
			bool selectedVideoInThisPc = yt.data.Id == Engine.Get().youtuber.GetID() && workingVideo != null && workingVideo.status <= VideoMaker.EState.Editing;
			if (!selectedVideoInThisPc) //Solo mostramos crear un nuevo vídeo si no hay ningún vídeo en curso en ordenador
			{
				if (ChannelDAO.getChannel(ChannelDAO.ChannelType.Gaming) != null && !Engine.Get().tutorial.IsActiveObjective(TutorialState.EObjective.SeleccionarColaborador))
				{
					VideoMaker video = Engine.Get().GetMyYoutuberWorkingVideo();

					if (!Engine.Get().IsManualVideoInProgress())
					{
						mData.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral("create_video_gaming"), 2));
					}
					else if (video != null && !Game.instance.player[0].IsOrderEnqueued(EOrderActions.OA_CreateVideo))
					{
						mData.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral("continue_video"), 5));
					}
				}
				if (ChannelDAO.getChannel(ChannelDAO.ChannelType.Music) != null && !Engine.Get().tutorial.IsActiveObjective(TutorialState.EObjective.SeleccionarColaborador))
				{
					VideoMaker video = Engine.Get().GetMyYoutuberWorkingVideo();

					if (!Engine.Get().IsManualVideoInProgress())
					{
						mData.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral("create_video_music"), 2));
					}
					else if (video != null && !Game.instance.player[0].IsOrderEnqueued(EOrderActions.OA_CreateVideo))
					{
						mData.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral("continue_video"), 5));
					}
				}
				if (ChannelDAO.getChannel(ChannelDAO.ChannelType.Cocina) != null && !Engine.Get().tutorial.IsActiveObjective(TutorialState.EObjective.SeleccionarColaborador))
				{
					VideoMaker video = Engine.Get().GetMyYoutuberWorkingVideo();

					if (!Engine.Get().IsManualVideoInProgress())
					{
						mData.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral("create_video_cocina"), 2));
					}
					else if (video != null && !Game.instance.player[0].IsOrderEnqueued(EOrderActions.OA_CreateVideo))
					{
						mData.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral("continue_video"), 5));
					}
				}
			}
			else if (!Engine.Get().tutorial.IsActiveObjective(TutorialState.EObjective.SeleccionarColaborador))
			{
                VideoMaker video = Engine.Get().GetMyYoutuberWorkingVideo();
                if (video != null && !Game.instance.player[0].IsOrderEnqueued(EOrderActions.OA_CreateVideo))
                {
                    mData.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral("continue_video"), 5));
                }
			}
		}

		// OnActionClicked receives the id of the chosen entry.
		UISpawner.CreateMenu(world, mData.ToArray(), OnActionClicked, this, null, null, false);
	}

	public override bool CheckOutline() //EASTER EGG - Si es un no-clickable no comprobamos su outline
	{
		if (Engine.Get() == null || !canDoClick)
		{
			return false;
		}

		if (Engine.Get().unexpectedIntruders.currentIntruder == UnexpectedIntruders.IntruderType.HigherPay) //Pay out Bee (EASTER EGG)
		{
			TObject tObj = Engine.Get().unexpectedIntruders.tObject;
			TComputer pc = (TComputer)tObj;
			if (pc != null && pc.gameObject.GetInstanceID() == gameObject.GetInstanceID())
			{
				return false;
			}
		}

		if (!canDoClick)
		{
			return false;
		}

		return true; //continue with standard function
	}

	void OnActionClicked(int index)
	{
		NotClickedObject();
		if (index == -1) return;
		// Opens the main store through a queued player order and clears the tutorial outline on
		// the computer of the same group.
		if (index == 123) // Tienda
		{
			UIWebShopScreen.directOpenStore = UIWebShopScreen.StoreType.Main;
			Game.instance.player[0].EnqueueAction(new OrderQueue(EOrderActions.OA_Shop, Game.instance.player[0], this));

			TComputer tc = (TComputer)Game.instance.tObjects.Find(item => item is TComputer && (item as TComputer).group == group);
			if (tc != null)
			{
				OutlineObject outline = tc.GetComponent<OutlineObject>();
				outline.DisableTutorialOutline();
			}

		}
		if (index == 0) //Reparar
		{
			bool freRepair = freeRepair();
			float shopDiscount = 1f + Engine.Get().lifeObjectives.GetPerkPowerup(LifeObjectivesDAO.Recompensas.ShopPrices); //Discount applied in level down of progress cam/scene/yt

			// Outside the tutorial, a paid repair first spends the discounted cost, truncated to
			// an int; if that fails, a popup appears and nothing is queued.
			if (!Engine.Get().tutorial.istutorialActive)
			{
				//Miramos si tenemos los fondos para poder repararlo
				float price = computerPartItem.Life_time_cost;
				if (!freRepair && !Engine.Get().SpendMoney((int)(price * shopDiscount)))
				{
					UIController.instance.ShowGenericPopupHomoYoutuber(LocaleManager.getLiteral("_no_money_repair_desc"), LocaleManager.getLiteral("_no_money_repair_title"), Narrativa.GetYoutuberController());
					return;
				}
			}

			// A free repair sends the player to trStartRepair and counts toward the repair
			// mission; a paid repair calls in the technician instead.
			if (freRepair)
			{
				Game.instance.player[0].EnqueueAction(new OrderQueue(EOrderActions.OA_Repair, Game.instance.player[0], this, trStartRepair.position));
				Engine.Get().missions.SetProgressByObjective("mis_repair_pc", 1);
			}
			else
			{
				Engine.Get().unexpectedIntruders.MakeTechnicianAppearence(this);
			}

		}
		if (index == 1) //Reemplazar
		{
			Replace();
		}
		if (index == 2) //Colección
		{
			// Clears the pending multiplayer flags so that the collection screens open for a
			// single-player video on this PC's group.
			UIController.instance.pc_group_selected = GetGroup();
			UIGamesCollection.MultiplayerGamePending = false;
			UISongsCollection.MultiplayerGamePending = false;
			UICookingCollection.MultiplayerVideoPending = false;
			Game.instance.player[0].EnqueueAction(new OrderQueue(EOrderActions.OA_Collection, Game.instance.player[0], Game.instance.tObjects.Find(o => o is TCollectionGames), Engine.Get().youtuberSelected));
		}
		if (index == 3) //Info
		{
			OpenInfoMenu();
			Engine.Get().tutorial.CompleteObjective(TutorialState.EObjective.Reparar);
		}

		if (index == 4) //Tienda Tecnología
		{
			UIWebShopScreen.directOpenStore = UIWebShopScreen.StoreType.Technology;
			Game.instance.player[0].EnqueueAction(new OrderQueue(EOrderActions.OA_Shop, Game.instance.player[0], this));

			// Takes the first computer in the object list, not necessarily this one, to clear the
			// tutorial outline.
			TComputer tc = (TComputer)Game.instance.tObjects.Find(item => item is TComputer);
			OutlineObject outline = tc.GetComponent<OutlineObject>();
			outline.DisableTutorialOutline();
			Engine.Get().tutorial.CompleteObjective(TutorialState.EObjective.MejorarPC);
		}
		if (index == 5) //Seguir grabando en colección
		{
			UIController.instance.pc_group_selected = GetGroup();
			Game.instance.player[0].EnqueueAction(new OrderQueue(EOrderActions.OA_CreateVideo, Game.instance.player[0]));
		}
	}

	void OpenInfoMenu()
	{
		UIInfoPC ipc = (UIInfoPC)UIController.instance.GetScreen(UIController.EPopup.InfoPC);
		ipc.groupPC = GetGroup();
		UIController.instance.ShowScreen(UIController.EPopup.InfoPC);
	}

	private void InitHealthForDeprecated()
	{
		// Only cases below the dead threshold are reset; worn but living cases keep their saved
		// lifetime.
		float life_broken = GetLifeTimeDead();
		if (GetRemainingLifetime() < life_broken)
		{
			ResetRemainingLifetime();
		}
	}

	private void UpdateHealth()
	{
		if (!initialized)
		{
			return;
		}

		float life = GetLifeTimeRepair();
		float life_broken = GetLifeTimeDead();

		// The branches go from most to least severe. Example with repair threshold 60 and dead
		// threshold 20: remaining 15 gives stage 1, 25 gives stage 2, 45 gives stage 3, and 70
		// stops the smoke.
		if (GetRemainingLifetime() < life_broken)
		{
			isDead = true;

			//haz humo
			if (smokeShownLevel != 1)
			{
				// Effects play only when the active floor is at or below this PC's floor and no
				// override is set; otherwise smokeShownLevel stays unchanged, so the stage is
				// tried again on the next frame.
				if (!overridingSmoke && Game.instance.currentActiveFloor <= myObjectLoader.floor)
				{
					smoke1.Play();
					smoke2.Stop(true);
					smoke3.Stop(true);

					SoundManager.playSound("pc_xispes", transform.position);
					smokeShownLevel = 1;
					
					if(workingAlertsign != null)
                    {
						workingAlertsign.UpdateSignVisibility();
					}
				}

				// The broken popup appears only if StartPostTutorial returns false, and at most
				// once until the flag is re-armed.
				if (!Engine.Get().tutorial.StartPostTutorial(TutorialManager.PostTutorial.Reparar) && hasToShowPopupBroken)
                {
					hasToShowPopupBroken = false;
					UIController.instance.ShowGenericPopupHomoYoutuber(LocaleManager.getLiteral("_ordenador_roto_title"), LocaleManager.getLiteral("_ordenador_roto_desc"), Narrativa.GetYoutuberController());
				}
			}
		}
		else if (GetRemainingLifetime() < life / 2f && GetRemainingLifetime() >= life_broken)
		{
			if (smokeShownLevel != 2)
			{
				if (!overridingSmoke && Game.instance.currentActiveFloor <= myObjectLoader.floor)
				{
					smoke1.Stop(true);
					smoke2.Play();
					smoke3.Stop(true);
					SoundManager.playSound("pc_xispes", transform.position);
					smokeShownLevel = 2;
					
					if (workingAlertsign != null)
					{
						workingAlertsign.UpdateSignVisibility();
					}
				}
				Engine.Get().tutorial.StartPostTutorial(TutorialManager.PostTutorial.Reparar);
			}
		}
		else if (GetRemainingLifetime() < life && GetRemainingLifetime() >= life_broken)
		{
			//haz humo
			if (smokeShownLevel != 3)
			{
				if (!overridingSmoke && Game.instance.currentActiveFloor <= myObjectLoader.floor)
				{
					// Only one PC health notification is queued at a time; its update callback
					// keeps the broken count current and hides the box two seconds after the count
					// reaches zero, and clicking it opens the info screen of the first broken PC
					// found.
					if (!UIController.instance.uiNotificationsManager.notification.IsNotificationActive(UINotification.EType.PC_HEALTH))
					{
						UINotification.Data data = new UINotification.Data(UINotification.EType.PC_HEALTH);
						data.title = LocaleManager.getLiteral("_notification_brokenpc_title");
						data.des = LocaleManager.getLiteral("_notification_brokenpc_desc", "pc_value", GetNumberComputersBroken().ToString());
						data.resting = 0;
						data.waitTime = 0;

						data.on_top = true;
						data.type = UINotification.EType.PC_HEALTH;
						data.color = UINotification.eventcolor.red;
						data.sprite = UIController.instance.uiNotificationsManager.notification.alert_icons[(int)data.type];

						data.UpdateCallback = delegate (UINotificationBox box)
						{
							box.subjectDescription.text = LocaleManager.getLiteral("_notification_brokenpc_desc", "pc_value", GetNumberComputersBroken().ToString());
							if(GetNumberComputersBroken() <= 0)
                            {
								box.HideNotification(2f);
							}
						};

						data.callback = delegate (UINotificationBox box) //CallBack on UINotificationBox
						{
							TComputer pc = GetComputersBroken();
							if (pc != null)
							{
								pc.OpenInfoMenu();
							}
						};

						UIController.instance.uiNotificationsManager.EnqueueNotification(data);
					}

					smoke1.Stop(true);
					smoke2.Stop(true);
					smoke3.Play();
					smokeShownLevel = 1;

					SoundManager.playSound("pc_xispes", transform.position);
					smokeShownLevel = 3;
					
					if (workingAlertsign != null)
					{
						workingAlertsign.UpdateSignVisibility();
					}
				}

				Engine.Get().tutorial.StartPostTutorial(TutorialManager.PostTutorial.Reparar);
				// Re-arms the broken popup for the next time this PC drops below the dead
				// threshold.
				hasToShowPopupBroken = true; //On angry repair worker we already display one popup. Enabling this again
				Logros.Unlock(Logros.LogroID.ACH_CHISPITAS);
			}
		}
		else
		{
			stopSmoke();
		}

		// Wear applies only while the game is running outside the tutorial and the next user is
		// actually creating a video.
		PlayerStateManager user = NextUser();
		if (!Engine.Get().game_paused && !Engine.Get().tutorial.istutorialActive)
		{
			if (user != null)
			{
				if (user.currentOrder == EOrderActions.OA_CreateVideo)
				{
					DecreaseHealthByUse();
				}
			}
		}
	}

	public void stopSmoke()
	{
		// isDead is cleared even when no smoke is showing; the effects and the alert sign change
		// only when a stage was active.
		isDead = false;
		if (smokeShownLevel > 0)
		{
			Debug.Log("parando el humo");
			// Resetting to -1 lets UpdateHealth start the correct stage again once the override is
			// lifted.
			smokeShownLevel = -1;
			if (smoke1 != null)
			{
				smoke1.Stop(true);
			}
			if (smoke2 != null)
			{
				smoke2.Stop(true);
			}
			if (smoke3 != null)
			{
				smoke3.Stop(true);
			}

			if (workingAlertsign != null)
			{
				workingAlertsign.UpdateSignVisibility();
			}
		}
	}
	public bool IsShowingSmoke()
	{
		return smokeShownLevel > 0;
	}

	public void DecreaseHealthByUse()
	{
		float real_time = GetRemainingLifetime();
		if (real_time < 0f)
			return;

		// Subtracts one unit per real minute at SpeedFactor 1; at SpeedFactor 2, thirty seconds
		// cost one unit.
		real_time -= (Time.deltaTime / 60f) * Engine.Get().SpeedFactor;

		// SetRemainingLifetime then clamps the result again to between 0 and the case's Life_time.
		real_time = Mathf.Clamp(real_time, -0.01f, 100);

		SetRemainingLifetime(real_time);
	}

	public void Repair()
	{
		AddReparation();
		// Must come after AddReparation, because the reset lifetime shrinks with the repair count.
		ResetRemainingLifetime();
	}

	public void Replace()
	{
		float shopDiscount = 1f + Engine.Get().lifeObjectives.GetPerkPowerup(LifeObjectivesDAO.Recompensas.ShopPrices);
		// Nothing changes unless the discounted price can be paid; on success, the repair count
		// goes to zero, lifetime is restored in full and the game is saved.
		if (Engine.Get().SpendMoney((int)(price * shopDiscount)))
		{
			computerCaseOwned.Num_reparations = 0;
			ResetRemainingLifetime();
			Engine.Get().save();
		}
	}

	/// <summary>
	/// Same reset as Replace, but with no payment and no save.
	/// </summary>
	public void NewDeliveryPC()
	{
		computerCaseOwned.Num_reparations = 0;
		ResetRemainingLifetime();
	}

	public void ResetRemainingLifetime()
	{
		if (computerCaseOwned == null) return;
		// Each earlier repair removes 10% of the full lifetime: Life_time 100 with 2 repairs gives
		// 100 - 100 × 2 × 0.1 = 80.
		computerCaseOwned.Remaining_lifetime = computerPartItem.Life_time - computerPartItem.Life_time * computerCaseOwned.Num_reparations * 0.1f;
	}

	public void SetRemainingLifetime(float newHealth)
	{
		if (computerCaseOwned == null) return;
		computerCaseOwned.Remaining_lifetime = Mathf.Clamp(newHealth, 0, computerPartItem.Life_time);
	}

	public float GetRemainingLifetime()
	{
		if (computerCaseOwned == null) return 0;
		return computerCaseOwned.Remaining_lifetime;
	}

	public void AddReparation()
	{
		if (computerCaseOwned == null) return;
		computerCaseOwned.Num_reparations++;
	}

	public float GetNumReparations()
	{
		if (computerCaseOwned == null) return 0;
		return computerCaseOwned.Num_reparations;
	}

	public void OnFloorEnable()
	{
		recoverSmokeState();
	}

	public void OnFloorDisable()
	{
		// Hiding the floor stops the effects and sets the override; OnFloorEnable only clears the
		// override, and UpdateHealth then restarts the effects because the level was reset to -1.
		forceStopSmoke();
	}

	public void forceStopSmoke()
	{
		overridingSmoke = true;
		stopSmoke();
	}

	public void recoverSmokeState()
	{
		overridingSmoke = false;
	}

	public bool freeRepair()
	{
		//take into account tutorial for repair
		if (Engine.Get().tutorial.IsActiveObjective(TutorialState.EObjective.Reparar))
		{
			return true;
		}

		bool isfreerep = false;
		int coursecount = 0;
		// Courses count only in order: basic, then medium, then advanced. Someone with only the
		// advanced course counts zero.
		if (Engine.Get().courses.HasCourse(Courses.CourseType.TechPc_bas, Engine.Get().youtuber.GetID())) coursecount++;
		if (coursecount == 1 && Engine.Get().courses.HasCourse(Courses.CourseType.TechPc_med, Engine.Get().youtuber.GetID())) coursecount++;
		if (coursecount == 2 && Engine.Get().courses.HasCourse(Courses.CourseType.TechPc_adv, Engine.Get().youtuber.GetID())) coursecount++;
		float life_to_repair = GetLifeTimeRepair();
		// One course makes the repair free while remaining lifetime is at least half the repair
		// threshold; two make it free down to the dead threshold; three make it always free; zero
		// makes it never free.
		switch (coursecount)
		{
			case 1:
				isfreerep = GetRemainingLifetime() >= life_to_repair / 2f;
				break;
			case 2:
				isfreerep = GetRemainingLifetime() >= GetLifeTimeDead();
				break;
			case 3:
				isfreerep = true;
				break;
		}

		return isfreerep;
	}

	//***********************Static functions********************

	/// <summary>
	/// Gets the number of computers broken in the corporation
	/// </summary>
	/// <returns>The computers broken.</returns>
	public static int GetNumberComputersBroken()
	{
		// Counts complete computers below the repair threshold, and dead ones are included; the
		// notification text and its auto-hide use this count.
		List<TObject> pcs = Game.instance.tObjects.FindAll(to => to is TComputer && ((TComputer)to).IsComplete());
		int total = 0;
		for (int i = 0; i < pcs.Count; i++)
		{
			TComputer pc = (TComputer)pcs[i];
			float life_to_repair = pc.GetLifeTimeRepair();

			if (pc.GetRemainingLifetime() < life_to_repair)
				total++;
		}
		return total;
	}

	//get broken pc
	public static TComputer GetComputersBroken()
	{
		// Returns the first complete computer below the repair threshold, in object-list order, or
		// null if there is none.
		List<TObject> pcs = Game.instance.tObjects.FindAll(to => to is TComputer && ((TComputer)to).IsComplete());
		for (int i = 0; i < pcs.Count; i++)
		{
			TComputer pc = (TComputer)pcs[i];
			float life_to_repair = pc.GetLifeTimeRepair();

			if (pc.GetRemainingLifetime() < life_to_repair)
				return (TComputer)pcs[i];
		}
		return null;
	}

	public DAO.Technology_item GetComputerTechnologyItem()
	{
		return computerPartItem;
	}

	public float GetLifeTimeRepair()
	{
		// The threshold is a percentage of the case's Life_time: a Life_time of 120 with a value
		// of 50 gives 60. It needs computerPartItem, which is set by UpdateIsComplete.
		return (computerPartItem.Life_time * pc_repair_value) / 100f;
	}

	public float GetLifeTimeDead()
	{
		return (computerPartItem.Life_time * pc_dead_value) / 100f;
	}
}
