/*
 * Shows one agenda row on the mobile calendar and runs its expandable detail panels. Init reads
 * the Agenda row and looks up its linked data (game, platform, event, concert, cooking challenge,
 * exam or story). It then fills the date labels, colours, icon, second line, dress code and friend
 * slots. Player actions go through toggleDetail, toggleAssistEvent, buttonFriendClicked,
 * buttonAddFriendClicked and buttonPromoteClicked, which write to the shared eventReference and
 * save it. Update re-checks the cost colour and the ticket count about once a second.
 * enableBuyButton and CheckAvaibility apply the same narrative and money gating to buyButton.
 */
using DAO;
using System;
using UnityEngine;
using UnityEngine.UI;
using YoutubersEnums;

public class UIMobileAgendaBox : MonoBehaviour
{
	private bool initialized;
	/// <summary>
	/// Agenda row shown by this box. It stays null until Init runs, so until then Update and
	/// toggleDetail return at once.
	/// </summary>
	private Agenda entry;
	/// <summary>
	/// Friend picker popup. buttonFriendClicked fills it and buttonAddFriendClicked hides it after
	/// a pick.
	/// </summary>
	public UIMobileEventFriends eventFriendsScreen;

	/// <summary>
	/// Init picks the background colour by row type. The NewEvent, AssistEvent and NotAssistEvent
	/// colours tint the second line in UpdateSecondLineEvent and toggleAssistEvent.
	/// </summary>
	public Color ExamColor;
	public Color NewConsoleColor;
	public Color NewGameColor;
	public Color EventColor;
	public Color MissionColor;
	public Color NewEventColor;
	public Color AssistEventColor;
	public Color NotAssistEventColor;

	public Text dayText;
	public Text monthText;

	public Text message;
	public Text second_line_message;

	public Image backgroundImage;

	public Image icon;
	/// <summary>
	/// Init indexes these icon sprites by fixed positions. Index 1 is the default for rows without
	/// their own icon, and the highest index used is 17.
	/// </summary>
	[Header("Event")]
	public Sprite[] eventImages;

	public GameObject eventDetails;
	public GameObject eventRewardsWithRequeriments;
	public GameObject InfoBox;
	public Toggle eventAssistToggle;
	public Toggle eventNotAssistToggle;
	/// <summary>
	/// relationIcons is indexed directly by a minimum relation value from 0 to 8. hoverRelations
	/// holds one tooltip per friend slot.
	/// </summary>
	public Sprite[] relationIcons;
	public Text[] hoverRelations;

	/// <summary>
	/// The three friend slots share indexes 0 to 2 across the buttons, relation images,
	/// avatarFriend and plusFriends. A slot shows either a friend avatar or the plus placeholder.
	/// </summary>
	public GameObject friendsBox;
	public Text titleFriends;
	public Button friend1Button;
	public Button friend2Button;
	public Button friend3Button;
	public Image friend1Relation;
	public Image friend2Relation;
	public Image friend3Relation;
	public GameObject friendsGObject;
	public Transform friendsparent;
	public System.Collections.Generic.List<Image> avatarFriend;
	public System.Collections.Generic.List<Text> plusFriends;

	/// <summary>
	/// dressCodes is indexed by Dresscode - 1 and dressColors by Dresscode_color - 1, so value 1
	/// maps to element 0.
	/// </summary>
	public Text durationText;
	public Text costText;

	public Text dressCodeText;
	public Text dressCodeText2;
	public Image dressCodeImage;
	public Image dressCodeImage2;
	public Sprite[] dressCodes;
	public Sprite[] dressColors;

	/// <summary>
	/// enableBuyButton re-enables this button. The narrative checks, the money checks and an
	/// already paid event switch it off again.
	/// </summary>
	public Button buyButton;
	public Text notAvaible;

	/// <summary>
	/// Panel shown in place of eventDetails for concerts whose Id_organizer is -1.
	/// </summary>
	[Header("ConcertPlay")]
	public GameObject eventConcertPlay;

	public Button promoteButton;
	public Text promoteButtonText;
	/// <summary>
	/// taquillaPrice shows the event cost. Update refreshes entradasSold once per second.
	/// </summary>
	public Text taquillaPrice;
	public Text anticipatedPrice;
	public Text entradasSold;

	/// <summary>
	/// Exam panel. examSlider shows the next exam's mark divided by 10, and examMonth shows its
	/// monthly study count.
	/// </summary>
	[Header("Exam")]
	public GameObject examDetails;

	public Text examMonth;
	public Slider examSlider;


	/// <summary>
	/// eventReference is the saved event instance found from the row's Extra_data. evRef is its
	/// definition row, and type caches evRef.Type for Update.
	/// </summary>
	private Event eventReference = null;
	private Event_data evRef = null;
	private EventDAO.EType type;
	private Exam examReference = null;
	/// <summary>
	/// Init loads eventData through EventDAO.GetEvent. concertData and desafioData are both looked
	/// up with the same eventData.Param1.
	/// </summary>
	private Event eventData;
	private Concert_data concertData;
	private Cocina_desafio_data desafioData;

	/// <summary>
	/// Holds three slots, rebuilt on each Init from the event's Friends_ids.
	/// </summary>
	public YoutuberController[] youtcontrollers;

	/// <summary>
	/// Slot index last chosen in buttonFriendClicked. buttonAddFriendClicked reads it to know where
	/// the picked friend goes.
	/// </summary>
	int buttonFriend = 0;
	/// <summary>
	/// Owning list whose asistirIcon marks attendance. It must be set by Init before
	/// UpdateSecondLineEvent or toggleAssistEvent run.
	/// </summary>
	private UIMobileAgendaBoxList abl;

	/// <summary>
	/// costText colour captured in Init, so it can be restored after the text turns red for lack of
	/// money.
	/// </summary>
	private Color originalEventColorCost;
	/// <summary>
	/// toggleAssistEvent returns at once while this is false. Init clears it at the start and sets
	/// it again at the end.
	/// </summary>
	bool initToggles = false;
	/// <summary>
	/// Countdown in seconds. It starts at 0, and 0 &lt; 0 is false, so the first refresh runs on
	/// the next frame once deltaTime has made it negative. After that it runs roughly every second.
	/// </summary>
	float timeCount;
	/// <summary>
	/// Skips while the game is loading, and until Init has set both entry and eventReference.
	/// </summary>
	void Update()
	{
		if (Game.instance.loading || eventReference == null || entry == null)
			return;

		if (timeCount < 0)
		{
			if (entry.Type == (long)YoutubersEnums.AgendaDAORowType.evento)
			{
				// Compares money with the event's base Cost. The text turns red only when money is
				// non-zero and no tutorial or post-tutorial is active.
				if (Engine.Get().Money != 0 && Engine.Get().Money < eventReference.Cost && !Engine.Get().tutorial.istutorialActive && !Engine.Get().tutorial.isPostTutorial)
					costText.color = Color.red;
				else
					costText.color = originalEventColorCost;

				if (evRef != null)
				{
					if (type == EventDAO.EType.Concierto1 || type == EventDAO.EType.Concierto2 || type == EventDAO.EType.Concierto3)
					{
						if (concertData != null)
						{
							// Only concerts the player organises (Id_organizer -1) show a live
							// count of tickets sold in advance.
							if (concertData.Id_organizer == -1)
							{
								entradasSold.text = ConcertDAO.GetAmountAnticipatedTicketsSold(concertData, -1).ToString();
							}
						}
						else
							Debug.LogError("Hemos perdido la entrada del concierto... no la encuentro en la BBDD");
					}
				}
			}

			// Re-arms the throttle for about one second.
			timeCount = 1f;
		}
		timeCount -= Time.deltaTime;
	}

	/// <summary>
	/// Makes the buy button interactable, then turns it off in three cases. The first is the music
	/// channel's first house concert before GrabarPrimerasCanciones is done. The second is the
	/// cooking channel's first restaurant under the same narrative steps. The third is a General
	/// channel where money is below the cost including the perk. eventReference is only
	/// dereferenced once the channel and narrative tests before it have passed.
	/// </summary>
	public void enableBuyButton()
	{
		buyButton.interactable = true;
		if (Engine.GetChannelType() == ChannelDAO.ChannelType.Music && Engine.Get().narrativa.IsPasoCompleted((int)VideosDAO.EPasos.PrimerasCancionesEInstrumentos) && !Engine.Get().narrativa.IsPasoCompleted((int)VideosDAO.EPasos.FinCasaPop) &&
		   eventReference.Id_event == DAO.DAOExcel.Game_balance_narrativa.Casa1_ConciertoId.Value && !Engine.Get().narrativa.IsPasoCompleted((int)VideosDAO.EPasos.GrabarPrimerasCanciones))
		{
			buyButton.interactable = false;
		}
		if (Engine.GetChannelType() == ChannelDAO.ChannelType.Cocina && Engine.Get().narrativa.IsPasoCompleted((int)VideosDAO.EPasos.PrimerasCancionesEInstrumentos) && !Engine.Get().narrativa.IsPasoCompleted((int)VideosDAO.EPasos.FinCasaPop) &&
			eventReference.Id_event == DAO.DAOExcel.Game_balance_narrativa.Casa1_RestauranteId.Value && !Engine.Get().narrativa.IsPasoCompleted((int)VideosDAO.EPasos.GrabarPrimerasCanciones))
		{
			buyButton.interactable = false;
		}

		if (Engine.GetChannelType() == ChannelDAO.ChannelType.General)
		{
			float cost = calculateEventCost();
			if (Engine.Get().Money < cost)
			{
				buyButton.interactable = false;
			}
		}
	}

	/// <summary>
	/// Tap handler for the row. For events it opens one of three panels, and for exams it toggles
	/// the exam panel. Other row types do nothing.
	/// </summary>
	public void toggleDetail()
	{
		if (entry == null)
			return;

		if (entry.Type == (long)YoutubersEnums.AgendaDAORowType.evento)
		{
			// A self-organised concert toggles the concert play panel. Opening it marks the event
			// read and saves it.
			if (concertData != null && concertData.Id_organizer == -1)
			{
				if (eventConcertPlay.activeSelf)
					eventConcertPlay.SetActive(false);
				else
				{
					eventConcertPlay.SetActive(true);
					eventReference.Read = 1;
					eventReference.Save();
					// Buy is switched off first and turned back on through enableBuyButton only
					// when the event is affordable and still unpaid.
					buyButton.interactable = false;

					if (Engine.Get().Money != 0 && Game.instance.GetEngine().Money < calculateEventCost() && !Game.instance.GetEngine().tutorial.istutorialActive && !Game.instance.GetEngine().tutorial.isPostTutorial)
						costText.color = Color.red;
					else
					{
						if (eventReference.Payed == 0)
							enableBuyButton();

						costText.color = originalEventColorCost;
					}
				}
			}
			else if (desafioData != null && desafioData.Id_organizador == -1)
			{
				Debug.Log("NO TENDRIAMOS QUE ENTRAR AQUI");
			}
			else
			{
				// Plain event details. When the event links a concert with Is_game 1, or a cooking
				// challenge, and FinCasaPop is done, the matching popup also opens, preset with
				// that data.
				if (eventDetails.activeSelf)
					eventDetails.SetActive(false);
				else
				{
					// eventData is safe to read here because concertData is only ever set when
					// eventData was found.
					if (concertData != null && eventData.Is_game == 1 && Engine.Get().narrativa.IsPasoCompleted((int)VideosDAO.EPasos.FinCasaPop))
					{
						UIConcert dlg = (UIConcert)UIController.instance.GetScreen(UIController.EPopup.Concert);
						dlg.setPredefinedConcert(concertData);
						UIController.instance.ShowScreen(UIController.EPopup.Concert);
					}
					else if (desafioData != null && Engine.Get().narrativa.IsPasoCompleted((int)VideosDAO.EPasos.FinCasaPop))
					{
						UIDesafioCocina dlg = (UIDesafioCocina)UIController.instance.GetScreen(UIController.EPopup.DesafioCocina);
						dlg.setPredefinedDesafio(desafioData);
						UIController.instance.ShowScreen(UIController.EPopup.DesafioCocina);
					}
					eventDetails.SetActive(true);
					if (eventReference != null)
						eventReference.Read = 1;
					buyButton.interactable = false;

					if (Engine.Get().Money != 0 && Game.instance.GetEngine().Money < calculateEventCost() && !Game.instance.GetEngine().tutorial.istutorialActive && !Game.instance.GetEngine().tutorial.isPostTutorial)
						costText.color = Color.red;
					else
					{
						if (eventReference != null && eventReference.Payed == 0)
							enableBuyButton();
						
						costText.color = originalEventColorCost;
					}
				}
			}
			// The AbreEvento tutorial objective is completed on every event tap, whether the panel
			// opens or closes.
			Engine.Get().tutorial.CompleteObjective(TutorialState.EObjective.AbreEvento);
		}
		else if (entry.Type == (long)YoutubersEnums.AgendaDAORowType.exam)
		{
			if (examDetails.activeSelf)
				examDetails.SetActive(false);
			else
				examDetails.SetActive(true);
		}
	}

	public void Init(Agenda ag, UIMobileAgendaBoxList _abl)
	{
		// Keeps toggleAssistEvent inert while the widgets are being set up.
		initToggles = false;
		abl = _abl;
		if (!initialized)
		{
			initialized = true;
		}

		// Collapses every panel so a reused box always starts closed.
		eventDetails.SetActive(false);
		examDetails.SetActive(false);
		eventConcertPlay.SetActive(false);
		entry = ag;
		// Captures the costText colour as it is at this moment. This is the colour Update and
		// toggleDetail restore later.
		originalEventColorCost = costText.color;

		// By default
		dayText.text = LocaleManager.formatDate(entry.Day, "dd");
		int month = Game.instance.GetEngine().agendaDAO.GetMonthFromDate((int)entry.Day);
		int relative_day = Game.instance.GetEngine().agendaDAO.GetYearFromDate(entry.Day);
		// Builds the month literal, " '" and a two-digit year, then keeps only the first three
		// characters. With a month literal "January" this gives "Jan", so the year part falls
		// away.
		monthText.text = LocaleManager.getLiteral(LocaleManager.months[month - 1]) + " '" + ((relative_day < 10 ? "0" : string.Empty) + (LocaleManager.formatDate(1, relative_day).Year - 2000));
		monthText.text = monthText.text.Substring(0, 3);

		// First-line text. For game and platform releases Extra_data holds a JSON int id, and E
		// stays empty if the lookup fails.
		string E = string.Empty;
		if (entry.Type == (int)YoutubersEnums.AgendaDAORowType.release_game)
		{
			Gaming_game g = GamingGameLibraryDAO.GetGameForID(Utils.GetFromJson<int>(entry.Extra_data));
			if (g != null)
				E = LocaleManager.getLiteral(entry.Literal, "game", g.Name);
		}
		else if (entry.Type == (int)YoutubersEnums.AgendaDAORowType.release_platform)
		{
			Gaming_platform g = GamingPlatformDAO.GetPlatformById(Utils.GetFromJson<int>(entry.Extra_data));
			if (g != null)
				E = LocaleManager.getLiteral(entry.Literal, "console", GamingGameLibraryDAO.getConsoleFullName(g.Name));
		}
		else if (entry.Type == (int)YoutubersEnums.AgendaDAORowType.evento)
		{
			// int.Parse throws if Extra_data is not numeric. The same string is parsed again below
			// with TryParse to find the engine's event instance.
			eventData = EventDAO.GetEvent(int.Parse(entry.Extra_data));
			if (eventData != null)
			{
				concertData = ConcertDAO.GetConcertById(eventData.Param1);
				desafioData = DesafioDAO.GetDesafioById(eventData.Param1);
			}
			E = LocaleManager.getLiteral(entry.Literal);
		}
		else
		{
			E = LocaleManager.getLiteral(entry.Literal);
		}

		message.text = E;

		// Defaults
		icon.sprite = eventImages[1];
		
		switch ((YoutubersEnums.AgendaDAORowType)(int)entry.Type)
		{
			case YoutubersEnums.AgendaDAORowType.release_platform:
				backgroundImage.color = NewConsoleColor;
				second_line_message.text = string.Empty;
				break;
			case YoutubersEnums.AgendaDAORowType.aviso:
				backgroundImage.color = NewConsoleColor;
				second_line_message.text = string.Empty;
				break;
			case YoutubersEnums.AgendaDAORowType.release_game:
				backgroundImage.color = NewGameColor;
				second_line_message.text = string.Empty;
				break;
			case YoutubersEnums.AgendaDAORowType.wedding:
				// Weddings hide the second line, while the release and notice types just clear it.
				second_line_message.gameObject.SetActive(false);
				icon.sprite = eventImages[15];
				break;
			case YoutubersEnums.AgendaDAORowType.delivery:
				second_line_message.gameObject.SetActive(true);
				// Extra_data has the form "kind_id", for example "game_12" gives kind "game" and
				// id 12. With fewer than two parts the second line and icon are left as they are.
				// A non-numeric id makes int.Parse throw, and an unknown kind leaves the text
				// unchanged.
				string[] extra_delivery = entry.Extra_data.Split('_');
				if(extra_delivery.Length != 0 && extra_delivery.Length != 1)
				{
					int ID_Delivery = int.Parse(extra_delivery[1]);
					if (extra_delivery[0] == "game")
					{
						Gaming_game g_delivery = GamingGameLibraryDAO.GetGameForID(ID_Delivery);
						if (g_delivery == null)
							second_line_message.text = string.Empty;
						else
							second_line_message.text = LocaleManager.getLiteral("agenda_delivery_game_name", "game", g_delivery.Name);
					}
					else if (extra_delivery[0] == "console")
					{
						string consoleName = GamingGameLibraryDAO.getConsoleFullName(GamingPlatformDAO.GetConsoleEnumName(ID_Delivery));
						second_line_message.text = LocaleManager.getLiteral("agenda_delivery_console_name", "console", consoleName);
					}
					else if (extra_delivery[0] == "deco")
					{
						Decoration_item di_delivery = DecorationDAO.GetItem(ID_Delivery);
						if (di_delivery == null)
							second_line_message.text = string.Empty;
						else
							second_line_message.text = LocaleManager.getLiteral("agenda_delivery_deco_name", "deco", DecorationDAO.GetItemName(di_delivery));
					}
					else if (extra_delivery[0] == "tech")
					{
						Technology_item te_delivery = TechnologyDAO.GetTechById(ID_Delivery);
						if (te_delivery == null)
							second_line_message.text = string.Empty;
						else
							second_line_message.text = LocaleManager.getLiteral("agenda_delivery_tech_name", "tech", TechnologyDAO.GetItemName(te_delivery));
					}
					else if (extra_delivery[0] == "song")
					{
						Music_song g_delivery = MusicLibraryDAO.GetSongForID(ID_Delivery);
						if (g_delivery == null)
							second_line_message.text = string.Empty;
						else
							second_line_message.text = LocaleManager.getLiteral("agenda_delivery_song_name", "name", g_delivery.Name);
					}
					else if (extra_delivery[0] == "instrument")
					{
						Instrument_data i_delivery = InstrumentDAO.GetInstrument(ID_Delivery);
						if (i_delivery == null)
							second_line_message.text = string.Empty;
						else
							second_line_message.text = InstrumentDAO.GetInstrumentName((InstrumentDAO.Instrument)i_delivery.Id);
					}
					else if (extra_delivery[0] == "receta")
					{
						Cocina_receta c_delivery = CocinaLibraryDAO.GetRecetaForID(ID_Delivery);
						if (c_delivery == null)
							second_line_message.text = string.Empty;
						else
							second_line_message.text = CocinaLibraryDAO.GetRecetaName(c_delivery.Id);
					}
					else if (extra_delivery[0] == "utensilio")
					{
						Cocina_utensilio_data u_delivery = UtensilioDAO.GetUtensilio(ID_Delivery);
						if (u_delivery == null)
							second_line_message.text = string.Empty;
						else
							second_line_message.text = UtensilioDAO.GetUtensilioName(u_delivery.Id);
					}
					icon.sprite = eventImages[14];
				}
				break;
			case YoutubersEnums.AgendaDAORowType.exam:
				backgroundImage.color = ExamColor;
				// The mark is truncated to an int and divided by 10 for the slider. For example,
				// mark 7 gives a slider value of 0.7.
				int amount = (int)ExamDAO.GetMark(ExamDAO.GetNext(), true);
				float x = (float)amount / 10;
				float a_x = x - 0.1f;
				float a_b = x + 0.1f;
				float q = x;
				a_b = Mathf.Clamp(a_b, 0f, 1f);
				a_x = Mathf.Clamp(a_x, 0f, 1f);

				examSlider.value = q;
				int s = (int)ExamDAO.GetNext().Times_study_month;
				examMonth.text = s.ToString();
				second_line_message.gameObject.SetActive(false);

				icon.sprite = eventImages[12];
				break;
			case YoutubersEnums.AgendaDAORowType.evento:
				long id;
				// A failed TryParse leaves id at 0. When no event is found, the box keeps the
				// default icon and no event colour.
				long.TryParse(ag.Extra_data, out id);
				eventReference = Game.instance.GetEngine().events.GetEvent((int)id);
				if (eventReference == null)
					break;

				backgroundImage.color = EventColor;
				evRef = DAO.DAOExcel.Event_data.getByid((int)eventReference.Id_event);
				type = (EventDAO.EType)evRef.Type;
				// Needs abl to be set, because it toggles the list's attendance icon.
				UpdateSecondLineEvent();
				#region TYPE_EVENT
				if (type == EventDAO.EType.Cine)
				{
					icon.sprite = eventImages[0];
				}
				else if (type == EventDAO.EType.Fiesta || type == EventDAO.EType.Yate)
				{
					// Party and yacht icons depend on the dress code. -1 uses index 5 and 4 uses
					// index 17; any other value uses 4 + Dresscode, so Dresscode 2 uses index 6
					// and 0 uses index 4.
					if (eventReference.Dresscode == -1)
						icon.sprite = eventImages[5];
					else
					if (eventReference.Dresscode == 4)
						icon.sprite = eventImages[17];
					else
						icon.sprite = eventImages[4 + eventReference.Dresscode];
				}
				else if (type == EventDAO.EType.Feria1)
				{
					icon.sprite = eventImages[2];
				}
				else if (type == EventDAO.EType.Feria2)
				{
					icon.sprite = eventImages[3];
				}
				else if (type == EventDAO.EType.Feria3)
				{
					icon.sprite = eventImages[4];
				}
				else if (type == EventDAO.EType.Presentacion)
				{
					icon.sprite = eventImages[13];
				}
				else if (type == EventDAO.EType.Concierto1 || type == EventDAO.EType.Concierto2 || type == EventDAO.EType.Concierto3)
				{
					if (concertData != null)
					{
						// For self-organised concerts this shows the box-office price and hides
						// the friend area. Promotion is offered only while Marketing_type is 0,
						// with its price on the button. These concerts keep the default icon.
						if (concertData.Id_organizer == -1)
						{
							taquillaPrice.text = LocaleManager.formatMoney((float)eventData.Cost, 0);
							titleFriends.gameObject.SetActive(false);
							friendsBox.SetActive(false);

							if (concertData.Marketing_type != 0)
							{
								promoteButton.interactable = false;
							}
							else
							{
								float marketingPrice = ConcertDAO.calculateMarketingPrice(concertData);
								promoteButtonText.text = LocaleManager.getLiteral("video_promote") + ": " + LocaleManager.formatMoney(marketingPrice, 0);
							}
						}
					}
					else
						Debug.LogError("Hemos perdido la entrada del concierto... no la encuentro en la BBDD");
				}
				else if(type == EventDAO.EType.Restaurante1 || type == EventDAO.EType.Restaurante2 || type == EventDAO.EType.Restaurante3)
				{
					icon.sprite = eventImages[16];
					if(desafioData.Id_organizador == -1)
					{

					}
				}
				#endregion TYPE_EVENT

				// The cost includes the shop-price perk. evRef.Time is divided by 24 before
				// formatting, so a Time of 12 is formatted as 0.5.
				costText.text = LocaleManager.formatMoney(calculateEventCost(), 0);
				durationText.text = LocaleManager.formatTime( ( evRef.Time) / 24f);

				// Dress code 0 or -1 hides the requirements panel. Otherwise Dresscode 3, for
				// example, shows literal "_dress_code_3" and sprite dressCodes[2], provided that
				// index exists.
				if (eventReference.Dresscode == 0 || eventReference.Dresscode == -1)
				{
					eventRewardsWithRequeriments.SetActive(false);
					dressCodeText.gameObject.SetActive(false);
					dressCodeImage.gameObject.SetActive(false);
				}
				else
				{
					eventRewardsWithRequeriments.SetActive(true);
					dressCodeText.gameObject.SetActive(true);
					dressCodeImage.gameObject.SetActive(true);
					dressCodeText.text = LocaleManager.getLiteral("_dress_code_" + eventReference.Dresscode);
					if (dressCodes.Length > (eventReference.Dresscode - 1))
					{
						dressCodeImage.sprite = dressCodes[eventReference.Dresscode - 1];
					}
				}

				// The colour requirement is shown only when it is set and its sprite index exists;
				// otherwise both widgets are hidden.
				if (eventReference.Dresscode_color == 0 || eventReference.Dresscode_color == -1)
				{
					dressCodeText2.gameObject.SetActive(false);
					dressCodeImage2.gameObject.SetActive(false);
				}
				else if (dressColors.Length > (eventReference.Dresscode_color - 1))
				{
					dressCodeText2.gameObject.SetActive(true);
					dressCodeImage2.gameObject.SetActive(true);
					dressCodeText2.text = LocaleManager.getLiteral("_dress_code_color_" + eventReference.Dresscode_color);
					dressCodeImage2.sprite = dressColors[eventReference.Dresscode_color - 1];
				}
				else
				{
					dressCodeText2.gameObject.SetActive(false);
					dressCodeImage2.gameObject.SetActive(false);
				}
				friend1Button.gameObject.SetActive(false);
				friend2Button.gameObject.SetActive(false);
				friend3Button.gameObject.SetActive(false);
				// Friends_ids is split on "_". Entries containing "x" in either case are empty
				// slots, and the others are packed into slots from 0 upward. For example, "12_X_X"
				// puts youtuber 12 in slot 0. Only three slots exist, and an unparsable id becomes
				// 0.
				string a = eventReference.Friends_ids;
				string[] youtbs = a.Split('_');
				
				youtcontrollers = new YoutuberController[3];
				int youtIndex = 0;
				for (int j = 0; j < youtbs.Length; j++)
				{
					if (!youtbs[j].ToLower().Contains("x"))
					{
						int ytbId = 0;
						int.TryParse(youtbs[j], out ytbId);
						youtcontrollers[youtIndex] = YoutuberDAO.GetYoutuberController(ytbId);
						youtIndex++;
					}
				}
				// Resets avatars and placeholders, since the box may be reused for another row.
				avatarFriend[0].sprite = null;
				avatarFriend[1].sprite = null;
				avatarFriend[2].sprite = null;
				plusFriends[0].gameObject.SetActive(true);
				plusFriends[1].gameObject.SetActive(true);
				plusFriends[2].gameObject.SetActive(true);
				activatefriendsButtons();
				// All photo callbacks share ImgPos through the closure and advance it, so photos
				// fill slots in the order the callbacks run. Each callback shows its slot's button
				// but disables it.
				int ImgPos = 0;
				for (int j = 0; j < youtcontrollers.Length; j++)
				{
					if (youtcontrollers[j] != null)
					{
						Game.instance.youtubeGen.GetPhoto(youtcontrollers[j], delegate (Sprite sprite, UnityEngine.Object u)
						{
							if (avatarFriend != null && avatarFriend.Count > ImgPos && avatarFriend[ImgPos] != null)
							{
								avatarFriend[ImgPos].sprite = sprite;
							}
							if (plusFriends != null && plusFriends.Count > ImgPos && plusFriends[ImgPos] != null)
							{
								plusFriends[ImgPos].gameObject.SetActive(false);
							}
							if (ImgPos == 0)
							{
								friend1Button.gameObject.SetActive(true);
								friend1Button.enabled = false; // User must pay to select
							}
							else if (ImgPos == 1)
							{
								friend2Button.gameObject.SetActive(true);
								friend2Button.enabled = false; // User must pay to select
							}
							else if (ImgPos == 2)
							{
								friend3Button.gameObject.SetActive(true);
								friend3Button.enabled = false; // User must pay to select
							}

							ImgPos++;
						}
						, null);
					}
				}
				
				// All three slots show the icon and tooltip for the event's single minimum
				// relation, and SFriendRelationDescriptions is indexed by that value.
				friend1Relation.sprite = getRelationIcon(evRef.Min_relation);
				friend2Relation.sprite = getRelationIcon(evRef.Min_relation);
				friend3Relation.sprite = getRelationIcon(evRef.Min_relation);

				hoverRelations[0].text = LocaleManager.getLiteral(FriendData.SFriendRelationDescriptions[evRef.Min_relation]);
				hoverRelations[1].text = LocaleManager.getLiteral(FriendData.SFriendRelationDescriptions[evRef.Min_relation]);
				hoverRelations[2].text = LocaleManager.getLiteral(FriendData.SFriendRelationDescriptions[evRef.Min_relation]);
				break;
			case YoutubersEnums.AgendaDAORowType.mision:
				backgroundImage.color = MissionColor;
				second_line_message.text = LocaleManager.getLiteral("_in_progress");

				// Loads the stories whose id, as a string, equals Extra_data. If the first match
				// has Complete 1, "_in_progress" is replaced with "_completed".
				Storys stoy = new Storys();
				stoy.FillData(delegate (DAO.Story o)
				{
					return o.Id.ToString() == ag.Extra_data;
				}
					, null
					);
				if (stoy != null && stoy.Count > 0)
				{
					DAO.Story mission = stoy[0];
					if (mission.Complete == 1)
						second_line_message.text = LocaleManager.getLiteral("_completed");
				}
				break;
		}
		// CheckAvaibility runs after setup so its notice and its buy-button lock override what the
		// switch set.
		initToggles = true;
		CheckAvaibility();
		gameObject.SetActive(true);
		GamepadGUIController.instance.ResetPanel();
	}

	/// <summary>
	/// Hides the notice, then shows a red notice and disables buy when the narrative gates of
	/// enableBuyButton hold. It does the same on the General channel when an unpaid event costs
	/// more than current money. When several checks match, the last one sets the text.
	/// </summary>
	public void CheckAvaibility()
	{
		notAvaible.gameObject.SetActive(false);

		if (eventReference == null)
			return;

		if (Engine.GetChannelType() == ChannelDAO.ChannelType.Music && Engine.Get().narrativa.IsPasoCompleted((int)VideosDAO.EPasos.PrimerasCancionesEInstrumentos) && !Engine.Get().narrativa.IsPasoCompleted((int)VideosDAO.EPasos.FinCasaPop) &&
			eventReference.Id_event == DAO.DAOExcel.Game_balance_narrativa.Casa1_ConciertoId.Value && !Engine.Get().narrativa.IsPasoCompleted((int)VideosDAO.EPasos.GrabarPrimerasCanciones))
		{
			notAvaible.color = new Color(255f, 0f, 0f);
			notAvaible.text = LocaleManager.getLiteral("narrativa_no_tool_first_event", "product_name", LocaleManager.getLiteral("_guitarra"));
			notAvaible.gameObject.SetActive(true);
			buyButton.interactable = false;
		}
		if (Engine.GetChannelType() == ChannelDAO.ChannelType.Cocina && Engine.Get().narrativa.IsPasoCompleted((int)VideosDAO.EPasos.PrimerasCancionesEInstrumentos) && !Engine.Get().narrativa.IsPasoCompleted((int)VideosDAO.EPasos.FinCasaPop) &&
			eventReference.Id_event == DAO.DAOExcel.Game_balance_narrativa.Casa1_RestauranteId.Value && !Engine.Get().narrativa.IsPasoCompleted((int)VideosDAO.EPasos.GrabarPrimerasCanciones))
		{
			notAvaible.color = new Color(255f, 0f, 0f);
			notAvaible.text = LocaleManager.getLiteral("narrativa_no_tool_first_event", "product_name", LocaleManager.getLiteral("cook_store_tool_knife_01"));
			notAvaible.gameObject.SetActive(true);
			buyButton.interactable = false;
		}
		if (Engine.GetChannelType() == ChannelDAO.ChannelType.General)
		{
			float	cost = calculateEventCost();
			if(Engine.Get().Money < cost && eventReference.Payed == 0)
			{
				notAvaible.color = new Color(255f, 0f, 0f);
				notAvaible.text = LocaleManager.getLiteral("narrativa_no_money_first_event", "money", LocaleManager.formatMoney(cost));
				notAvaible.gameObject.SetActive(true);
				buyButton.interactable = false;
			}
		}
	}

	/// <summary>
	/// Maps min_relation 0 to 8 onto the relationIcons element with the same index. Any other value
	/// returns null, which leaves the image without a sprite.
	/// </summary>
	private Sprite getRelationIcon(long min_relation)
	{
		if (min_relation == 0)
		{
			return relationIcons[0];
		}
		if (min_relation == 1)
		{
			return relationIcons[1];
		}
		if (min_relation == 2)
		{
			return relationIcons[2];
		}
		if (min_relation == 3)
		{
			return relationIcons[3];
		}
		if (min_relation == 4)
		{
			return relationIcons[4];
		}
		if (min_relation == 5)
		{
			return relationIcons[5];
		}
		if (min_relation == 6)
		{
			return relationIcons[6];
		}
		if (min_relation == 7)
		{
			return relationIcons[7];
		}
		if (min_relation == 8)
		{
			return relationIcons[8];
		}
		return null;
	}

	/// <summary>
	/// Re-evaluates buy and hides and locks all three friend buttons, then sets the second line
	/// from Read and Payed. An unread event shows "_new_event", and the attendance icon follows
	/// Payed. A read, paid event unlocks friends through activatefriendsButtons and blocks buy. A
	/// read, unpaid event shows "_not_assist_event".
	/// </summary>
	private void UpdateSecondLineEvent()
	{
		enableBuyButton();

		friend1Button.interactable = false;
		friend2Button.interactable = false;
		friend3Button.interactable = false;

		friend1Button.gameObject.SetActive(false);
		friend2Button.gameObject.SetActive(false);
		friend3Button.gameObject.SetActive(false);
		if (eventReference.Read == 0)
		{
			second_line_message.text = LocaleManager.getLiteral("_new_event");
			second_line_message.color = NewEventColor;
			if (eventReference.Payed == 1)
			{
				abl.asistirIcon.SetActive(true);
			}
			else
			{
				abl.asistirIcon.SetActive(false);
			}
		}
		else
		{
			if (eventReference.Payed == 1)
			{
				buyButton.interactable = false;
				friend1Button.interactable = true;
				friend2Button.interactable = true;
				friend3Button.interactable = true;
				activatefriendsButtons();
				abl.asistirIcon.SetActive(true);
				second_line_message.text = LocaleManager.getLiteral("_assist_event");
				second_line_message.color = AssistEventColor;
			}
			else
			{
				second_line_message.text = LocaleManager.getLiteral("_not_assist_event");
				second_line_message.color = NotAssistEventColor;
				abl.asistirIcon.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Called from the picker with the chosen youtuber. It does nothing if that id is already among
	/// the Friends_ids entries. Otherwise it writes the id into slot buttonFriend and saves. For
	/// example, "X_X_X" with slot 1 and id 7 becomes "X_7_X". The photo callback reads buttonFriend
	/// when it runs, not when it was queued.
	/// </summary>
	public void buttonAddFriendClicked(YoutuberController youtuber, Button b)
	{
		string a = eventReference.Friends_ids;
		string[] youtbs = a.Split('_');
		bool exist = Array.Exists(youtbs, delegate (String str) { return str == youtuber.GetID().ToString(); });
		if (!exist)
		{
			Game.instance.youtubeGen.GetPhoto(youtuber, delegate (Sprite s, UnityEngine.Object u)
			{
				if (avatarFriend != null && avatarFriend.Count > buttonFriend && avatarFriend[buttonFriend] != null)
				{
					avatarFriend[buttonFriend].sprite = s;
				}
				if (plusFriends != null && plusFriends.Count > buttonFriend && plusFriends[buttonFriend] != null)
				{
					plusFriends[buttonFriend].gameObject.SetActive(false);
				}
			}
			, null);
			youtbs[buttonFriend] = youtuber.GetID().ToString();
			a = string.Join("_", youtbs);
			eventReference.Friends_ids = a;
			eventReference.Save();
			eventFriendsScreen.gameObject.SetActive(false);

			// Locks the button that started the pick and shows InfoBox.
			b.interactable = false;
			InfoBox.SetActive(true);
		}

	}

	/// <summary>
	/// Reloads evRef, then handles each slot up to Num_friends. Each such slot is enabled, and it
	/// is visible only when the event is paid. Slot 1 is also hidden when the first entry is
	/// anything other than an exact "X". Slots beyond Num_friends are left untouched.
	/// </summary>
	private void activatefriendsButtons()
	{
		String a = eventReference.Friends_ids;
		string[] youtbs = a.Split('_');
		evRef = DAO.DAOExcel.Event_data.getByid((int)eventReference.Id_event);
		if (evRef.Num_friends > 0)
		{
			friend1Button.enabled = true;
			if (eventReference.Payed == 1)
			{
				if (youtbs.Length >= 1 && youtbs[0] != "X")
				{
					friend1Button.gameObject.SetActive(false);
				}
				else
				{
					friend1Button.gameObject.SetActive(true);
				}
			}
			else
			{
				friend1Button.gameObject.SetActive(false);
			}
		}
		if (evRef.Num_friends > 1)
		{
			if (eventReference.Payed == 1)
			{
				friend2Button.gameObject.SetActive(true);
			}
			else
			{
				friend2Button.gameObject.SetActive(false);
			}
			friend2Button.enabled = true;
		}
		if (evRef.Num_friends > 2)
		{
			if (eventReference.Payed == 1)
			{
				friend3Button.gameObject.SetActive(true);
			}
			else
			{
				friend3Button.gameObject.SetActive(false);
			}
			friend3Button.enabled = true;
		}
	}

	/// <summary>
	/// Handler for attending an event. It does nothing during Init, and it blocks buy and returns
	/// for a missing or past event. Only an unpaid event can change state.
	/// </summary>
	public void toggleAssistEvent()
	{
		if (!initToggles)
			return;

		if (eventReference == null || eventReference.Day < Engine.Get().current_day)
		{
			buyButton.interactable = false;
			return;
		}


		float cost = calculateEventCost();
		buyButton.interactable = false;
		if (eventReference.Payed == 0)
		{
			// The music channel's first house concert (and the cooking channel's first restaurant
			// below) is never charged. Before GrabarPrimerasCanciones is done it shows a rival
			// popup. After that it fills in the concert or challenge automatically and marks the
			// event paid.
			if (Engine.GetChannelType() == ChannelDAO.ChannelType.Music && Engine.Get().narrativa.IsPasoCompleted((int)VideosDAO.EPasos.PrimerasCancionesEInstrumentos) && !Engine.Get().narrativa.IsPasoCompleted((int)VideosDAO.EPasos.FinCasaPop) &&
				eventReference.Id_event == DAO.DAOExcel.Game_balance_narrativa.Casa1_ConciertoId.Value)
			{
				if (eventReference.Id_event == DAO.DAOExcel.Game_balance_narrativa.Casa1_ConciertoId.Value)
				{
					if (!Engine.Get().narrativa.IsPasoCompleted((int)VideosDAO.EPasos.GrabarPrimerasCanciones))
					{
						UIController.instance.ShowGenericPopupRival(LocaleManager.getLiteral("narrativa_no_concierto_sin_guitarra_title"), LocaleManager.getLiteral("narrativa_no_concierto_sin_guitarra_text"), Narrativa.GetOldMeController());
					}
					else
					{
						PopulateNarrativaConcertAutomatic();
						abl.asistirIcon.SetActive(true);
						eventReference.Payed = 1;
						eventReference.Save();
						second_line_message.text = LocaleManager.getLiteral("_assist_event");
						second_line_message.color = AssistEventColor;
					}
				}
			}else if(Engine.GetChannelType() == ChannelDAO.ChannelType.Cocina && Engine.Get().narrativa.IsPasoCompleted((int)VideosDAO.EPasos.PrimerasCancionesEInstrumentos) && !Engine.Get().narrativa.IsPasoCompleted((int)VideosDAO.EPasos.FinCasaPop) &&
				eventReference.Id_event == DAO.DAOExcel.Game_balance_narrativa.Casa1_RestauranteId.Value)
	{
				if (eventReference.Id_event == DAO.DAOExcel.Game_balance_narrativa.Casa1_RestauranteId.Value)
				{
					if (!Engine.Get().narrativa.IsPasoCompleted((int)VideosDAO.EPasos.GrabarPrimerasCanciones))
					{
						UIController.instance.ShowGenericPopupRival(LocaleManager.getLiteral("narrativa_no_restaurante_sin_utensilio_title"), LocaleManager.getLiteral("narrativa_no_restaurante_sin_utensilio_text"), Narrativa.GetOldMeController());
					}
					else
					{
						PopulateNarrativaRestauranteAutomatic();
						abl.asistirIcon.SetActive(true);
						eventReference.Payed = 1;
						eventReference.Save();
						second_line_message.text = LocaleManager.getLiteral("_assist_event");
						second_line_message.color = AssistEventColor;
					}
				}
			}
			else if (cost == 0 || Game.instance.GetEngine().SpendMoney((int)cost))
			{
				eventReference.Payed = 1;
				eventReference.Save();
				second_line_message.text = LocaleManager.getLiteral("_assist_event");
				second_line_message.color = AssistEventColor;
				friend1Button.interactable = true;
				friend2Button.interactable = true;
				friend3Button.interactable = true;
				activatefriendsButtons();
				abl.asistirIcon.SetActive(true);
				Event_data evRef2 = EventDAO.GetEventData((int)eventReference.Id_event);
				// Paying for a cinema or party cancels that post-tutorial. If ComprarEvento is
				// active, completing it also adds 50 motivation.
				if ((EventDAO.EType)evRef2.Type == EventDAO.EType.Cine)
				{
					Engine.Get().tutorial.CancelPostTutorial(TutorialManager.PostTutorial.Cine);
				}
				else if ((EventDAO.EType)evRef2.Type == EventDAO.EType.Fiesta)
				{
					Engine.Get().tutorial.CancelPostTutorial(TutorialManager.PostTutorial.Fiesta);
				}

				if (Engine.Get().tutorial.IsActiveObjective(TutorialState.EObjective.ComprarEvento))
				{
					Engine.Get().tutorial.CompleteObjective(TutorialState.EObjective.ComprarEvento);
					Game.instance.GetEngine().youtuber.motivationIncrease(50f);
				}
			}
		}
	}

	/// <summary>
	/// Multiplies the event's Cost by 1 plus the ShopPrices perk, so Cost 100 with a perk of 0.1
	/// gives 110. It returns 0 when no event is loaded.
	/// </summary>
	private float calculateEventCost()
	{
		float powerupMults = 1 + Engine.Get().lifeObjectives.GetPerkPowerup(LifeObjectivesDAO.Recompensas.ShopPrices);
		if (eventReference != null)
			return eventReference.Cost * powerupMults;
		else
			return 0;
	}

	/// <summary>
	/// Remembers the slot and opens the picker with this row's visuals. The picker is passed this
	/// box so it can call buttonAddFriendClicked.
	/// </summary>
	public void buttonFriendClicked(int numButton)
	{
		if (eventReference == null)
		{
			return;
		}
		buttonFriend = numButton;
		eventFriendsScreen.FillData(eventReference.Id, numButton, icon.sprite, message.text, second_line_message.text, dayText.text, backgroundImage.color, this);
	}
	/// <summary>
	/// Charges the marketing price, truncated to int. If payment fails nothing changes; otherwise
	/// the concert is promoted and the button is locked.
	/// </summary>
	public void buttonPromoteClicked()
	{
		if (!Game.instance.GetEngine().SpendMoney((int)ConcertDAO.calculateMarketingPrice(concertData)))
			return;

		ConcertDAO.promoteConcert(concertData);
		promoteButton.interactable = false;
	}

	/// <summary>
	/// For the music channel's first house concert only, assigns the player's youtuber and the
	/// first owned song to the concert. Nothing happens when no songs are owned.
	/// </summary>
	public void PopulateNarrativaConcertAutomatic()
	{
		if (Engine.GetChannelType() != ChannelDAO.ChannelType.Music)
			return;
		if (eventReference == null || concertData == null)
			return;
		if (eventReference.Id_event != DAO.DAOExcel.Game_balance_narrativa.Casa1_ConciertoId.Value)
			return;

		Music_songs songs = MusicLibraryDAO.GetOwnedSongs();
		if (songs.Count > 0)
		{
			Music_song song = songs[0];
			ConcertDAO.UpdateConcertData(concertData, new int[] { Engine.Get().youtuber.GetID() }, null, song);
		}
	}

	/// <summary>
	/// For the cooking channel's first restaurant only, fills the challenge with the player's
	/// youtuber id and the fixed arguments shown.
	/// </summary>
	public void PopulateNarrativaRestauranteAutomatic()
	{
		if (Engine.GetChannelType() != ChannelDAO.ChannelType.Cocina)
			return;
		if (eventReference == null || desafioData == null)
			return;
		if (eventReference.Id_event != DAO.DAOExcel.Game_balance_narrativa.Casa1_RestauranteId.Value)
			return;

		DesafioDAO.UpdateDesafioData(desafioData, new int[] { Engine.Get().youtuber.GetID() }, new int[] { 0, -1, -1 }, false, 0);
	}
}
