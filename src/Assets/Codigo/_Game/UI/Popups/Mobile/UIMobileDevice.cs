/*
 * Drives the in-game phone popup. In() reads the static screenToOpen and calls ShowMobile, which
 * picks the phone model from owned technology, sets the frame and button locks, and opens one
 * section: a social wall with highlights, filter tabs and preset posts, plus friends, agenda,
 * notifications or selfie. Row widgets for the wall, friends and agenda are pooled in dictionaries
 * keyed by record id and reused on later loads. HideAllScreens resets every section before another
 * is shown. HideMobile acts as a back button that steps out of nested views. Out() hides
 * everything and removes the input handlers that In and ShowWall added.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DAO;
using YoutubersEnums;

/// <summary>
/// A popup screen whose In/Out overrides add section selection, tutorial objectives and input
/// handler bookkeeping on top of the base show and hide.
/// </summary>
public class UIMobileDevice : UIGenericScreen {

    /// <summary>
    /// Phone sections. Start maps Main to the agenda button for initial gamepad focus, and the
    /// coroutine that opens a section shows the bare main screen for Main.
    /// </summary>
    public enum ScreenType
    {
        Wall = 0,
        Friends = 1,
        Agenda = 2,
        Selfie = 3,
        Notifications = 4,
        Main = 5,
    }

    /// <summary>
    /// Set by ShowMobile before anything else reads it. HideAllScreens and SetAllButtonsActive use
    /// it to lock the wall (Nokia) and the selfie button (anything but Iphone or Samsung).
    /// </summary>
    TechnologyDAO.EMobiles mobileType = TechnologyDAO.EMobiles.Nokia;
	/// <summary>
	/// Static, so other code can choose the section before the popup opens. It is read by Start for
	/// focus and by In to pick the section.
	/// </summary>
	public static ScreenType screenToOpen = ScreenType.Wall;

    // Variables de secciones del movil
    [Header("Buttons")]
	public Button wallButton;
	public Button friendsButton;
	public Button agendaButton;
	public Button selfieButton;
	public Button notificationsButton;
	public GameObject wallActive;
	public GameObject friendsActive;
	public GameObject agendaActive;
	public GameObject selfieActive;
	public GameObject notisActive;

    /// <summary>
    /// Lock overlays shown while the matching button is disabled, either because the model lacks
    /// the feature or because that section is the current one.
    /// </summary>
    public GameObject wallLock;
    public GameObject friendsLock;
    public GameObject agendaLock;
    public GameObject selfieLock;
    public GameObject notisLock;
   
    [Header("Mobile common")]
	public GameObject mainScreen;
	public GameObject wallScreen;
	public GameObject friendsScreen;
	public GameObject agendaScreen;
	public GameObject selfieScreen;
	public GameObject notificationsScreen;
    /// <summary>
    /// Sub-views of wallScreen: RecentScreen holds the three highlights, PublishScreen the
    /// preset-post composer and AllScreen the filterable feed.
    /// </summary>
    public GameObject RecentScreen;
    public GameObject PublishScreen;
    public GameObject AllScreen;

	[Header("Destacados")]
	public GameObject destacado1;
	public GameObject destacado2;
	public GameObject destacado3;

	[Header("Publish")]
	public Image Photo;
	public Image HappyImg;
	public Text publishText;
	public Button OtherOptions;
	public Button PublicshButton;

    public GameObject movil_instance;
	//eventos
	public UIMobileEventFriends eventFriendsScreen;
	/// <summary>
	/// Youtuber photo cached by LoadAllFuckingAsync through an asynchronous callback. It stays null
	/// until that callback fires, and PrepareNewMessage copies it into the new-message avatar.
	/// </summary>
	Sprite avatar;
	public Image frame;
	public Sprite KoniaFrame;
	public Sprite BlackberryFrame;
	public Sprite SamsungFrame;
	public Sprite IPhoneFrame;
	public GameObject option;
	public Text TitleDestacados;
    /// <summary>
    /// Needs at least four sprites, because FillNextPublishMessage indexes 0 to 3 by motivation
    /// band.
    /// </summary>
    public Sprite[] happyfaces;

	/// <summary>
	/// Rebuilt by FillPublishList. publishindex is not reset there, so the round-robin position
	/// carries over between openings of the composer.
	/// </summary>
	List<Socialmedia_publish_data> publishlist = new List<Socialmedia_publish_data>();
	int publishindex = 0;

    /// <summary>
    /// Wall filter tab, kept in 0..3 by leftTab/rightTab and mapped to a filter by loadTab.
    /// </summary>
    private int tab = 0;

    /// <summary>
    /// Set by PrepareNewMessage and read when the message is sent, to decide whether a selfie moral
    /// update applies.
    /// </summary>
    bool is_tweet_selfie;

    AnimatorStateInfo[] animatorInfos;

    /// <summary>
    /// Subscribes to tutorial events so button locks are recomputed when the tutorial loads or an
    /// objective changes; for example, the AbreSelfie objective unlocks the selfie button.
    /// </summary>
    private void Awake()
    {
        TutorialManager.OnTutorialLoaded += OnTutorialReady;
        TutorialManager.OnTutorialChange += OnTutorialChange;

    }

    /// <summary>
    /// Removes every handler this object may have added, including the input handlers added by In
    /// and ShowWall, so static events never call into a destroyed popup.
    /// </summary>
    private void OnDestroy()
    {
        TutorialManager.OnTutorialLoaded -= OnTutorialReady;
        TutorialManager.OnTutorialChange -= OnTutorialChange;
        InputEventManager.OnCancel -= HideMobile;
        InputEventManager.OnTabLeft -= leftTab;
        InputEventManager.OnTabRight -= rightTab;
    }

    private void OnTutorialReady()
    {
        SetAllButtonsActive();
    }

    private void OnTutorialChange(TutorialState.EObjective objCompleted)
    {
        SetAllButtonsActive();
    }

    /// <summary>
    /// Runs once per object lifetime, so the focus chosen here only applies to the first opening.
    /// Later openings rely on ResetPanel calls in each section.
    /// </summary>
    void Start() {

		// Created here because LoadNotifications and GetNotificationBox use this list without
		// creating it.
		notificationsBoxes = new List<UIMobileNotificationBox> ();

		Button fs = null;
		switch (screenToOpen) {
		case ScreenType.Wall:
			fs = wallButton;
			break;
		case ScreenType.Friends:
			fs = friendsButton;
			break;
		case ScreenType.Agenda:
			fs = agendaButton;
			break;
		case ScreenType.Notifications:
			fs = notificationsButton;
			break;
		case ScreenType.Selfie:
			fs = selfieButton;
			break;
		case ScreenType.Main:
			fs = agendaButton;
			break;
		}
		if (fs != null && GamepadGUIController.instance != null) {
			GamepadGUIController.instance.SetFirstItem (fs);
		}
	}

    //para publicar
    public void OnClickOpenPostScreen()
    {
        RecentScreen.SetActive(false);
        PublishScreen.SetActive(true);
        option.SetActive(false);

        FillPublishList();
        FillNextPublishMessage();

        // Control gamepad
        GamepadGUIController.instance.ResetPanel();
        GamepadGUIController.instance.SetFirstItem(OtherOptions);

    }

    /// <summary>
    /// Merges the preset posts tagged Undefined, which are offered to every channel, with the posts
    /// for the current channel's type, keeping only those at or below the player's level. For
    /// example, at level 3 with generic A (level 1) and B (level 5) and channel post C (level 2),
    /// the list becomes [A, C].
    /// </summary>
    public void FillPublishList()
    {
        //publish por tipo de canal
        string  chanelType = ChannelDAO.ChannelType.Undefined.ToString();
        List<Socialmedia_publish_data> lspd = DAOExcel.Socialmedia_publish_data.fillByChannelType(chanelType);

        Channel channel = ChannelDAO.getChannel();
        chanelType = ((ChannelDAO.ChannelType)channel.Type).ToString();
        List<Socialmedia_publish_data> lspd2 = DAOExcel.Socialmedia_publish_data.fillByChannelType(chanelType);
        
        int level =Game.instance.player[0].youtuber.GetLevel();

        publishlist = new List<Socialmedia_publish_data>();

        publishOpciones(lspd, level);
        publishOpciones(lspd2, level);
    }

    /// <summary>
    /// Shows the entry at publishindex, picks a mood face, binds the publish button to that entry
    /// and advances the index. It needs a non-empty publishlist.
    /// </summary>
    public void FillNextPublishMessage()
    {
        //img youtuber
        Game.instance.youtubeGen.GetPhoto(Game.instance.GetEngine().youtuber, (s, d) =>
        {
            if (avatar != null)
                Photo.sprite = s;
        });


        //read text
        if (publishlist[publishindex].Special == 1)
        {
            DAO.Event f = Game.instance.GetEngine().youtuber.GetFutureParty();
            Company_data company = CompanyDAO.GetCompanyById(f.Id_company);
            if(company != null)
                publishText.text = LocaleManager.getLiteral(publishlist[publishindex].Keys, "event", f.Name, "brand", CompanyDAO.GetCompanyName(company));
            else
                publishText.text = LocaleManager.getLiteral(publishlist[publishindex].Keys, "event", f.Name, "brand", CompanyDAO.GetCompanyName(CompanyDAO.GetRandomRecord()));



        }else
            publishText.text = LocaleManager.getLiteral(publishlist[publishindex].Keys);
        
        // Fallback thresholds used when the balance table leaves a value null.
        long mid = 5, high = 10, bonus = 15;

        if (DAOExcel.Game_balance.socialmedia_publish_score_mid != null)
            mid = (long)DAOExcel.Game_balance.socialmedia_publish_score_mid;

        if (DAOExcel.Game_balance.socialmedia_publish_score_high != null)
            high = (long)DAOExcel.Game_balance.socialmedia_publish_score_high;

        if (DAOExcel.Game_balance.socialmedia_publish_score_bonus != null)
            bonus = (long)DAOExcel.Game_balance.socialmedia_publish_score_bonus;

        // Bands with the defaults 5/10/15: motivation 3 gives face 0, 7 gives face 1, 12 gives
        // face 2, and 15 or more gives face 3.
        if (publishlist[publishindex].Motivation < mid)
        {
            HappyImg.sprite = happyfaces[0];
        }
        else if (publishlist[publishindex].Motivation < high)
        {
            HappyImg.sprite = happyfaces[1];
        }
        else if (publishlist[publishindex].Motivation < bonus)
        {
            HappyImg.sprite = happyfaces[2];
        }
        else
        {
            HappyImg.sprite = happyfaces[3];
        }

        //recogemos datos
        PublicshButton.onClick.RemoveAllListeners();
        // Copied to a local so the lambda keeps this entry after publishindex moves on.
        Socialmedia_publish_data spd = publishlist[publishindex];
		PublicshButton.onClick.AddListener(() =>Publicar(spd,spd.Motivation));

        //incremento indice
        publishindex++;
        if (publishindex >= publishlist.Count)
            publishindex = 0;
    }

    /// <summary>
    /// Appends rows whose Level is at or below the player level. Special rows are added only when
    /// their Event text parses, case-insensitively, to a Loader.Escenario equal to the current
    /// scene.
    /// </summary>
    private void publishOpciones(List<Socialmedia_publish_data> lspd, int level)
    {
        for (int i = 0; i < lspd.Count; i++)
        {
            //nivel item
            if (level >= lspd[i].Level)
            {
                bool add = true;

				//posibles publi especial
				if (lspd[i].Special == 1) {
					add = false;
					Loader.Escenario e = Loader.Escenario.Unknown;

					try {
						// On a parse failure e stays Unknown, so the row is still added when
						// Loader.ActualScene is Unknown.
						e = (Loader.Escenario)System.Enum.Parse (typeof(Loader.Escenario), lspd[i].Event, true);
					} catch (System.Exception) {
						add = false;
					}
					if (Loader.ActualScene==e)
						add = true;
				}

                if(add)
                {
                    // Specials go to the front so they are shown first. Several specials end up in
                    // reverse order of their appearance in lspd.
                    if (lspd[i].Special == 1)
                        publishlist.Insert(0, lspd[i]);
                    else
                        publishlist.Add(lspd[i]);
                }
            }
        }
    }

    /// <summary>
    /// Hides only the composer. RecentScreen is not re-shown here.
    /// </summary>
    public void CancelPost()
    {
        PublishScreen.SetActive(false);

        // Control gamepad
        GamepadGUIController.instance.ResetPanel();
    }
    
    /// <summary>
    /// Rebuilds the localized text the same way the preview does, then queues an OA_Tweeting order
    /// on player 0. The tweet itself is carried out by the player's action queue, not by this
    /// popup.
    /// </summary>
    public void Publicar(Socialmedia_publish_data data_publish, long motivation)
    {

        string text;
        if (data_publish.Special == 1)
        {
            DAO.Event f = Game.instance.GetEngine().youtuber.GetFutureParty();
            Company_data company = CompanyDAO.GetCompanyById(f.Id_company);
            if(company != null)
                text = LocaleManager.getLiteral(data_publish.Keys, "event", f.Name, "brand", CompanyDAO.GetCompanyName(company));
            else
                text = LocaleManager.getLiteral(data_publish.Keys, "event", f.Name, "brand", CompanyDAO.GetCompanyName(CompanyDAO.GetRandomRecord()));
        }else
            text = LocaleManager.getLiteral(data_publish.Keys);

        //publicar
        PlayerTweetState.StateData o = new PlayerTweetState.StateData();
        o.literal = text;
        o.motivacion = motivation;
        var order = new OrderQueue(EOrderActions.OA_Tweeting, Game.instance.player[0], o);
        Game.instance.player[0].EnqueueAction(order);


        HideMobile();
        Out();
    }

    //movil
    void ShowMobile(ScreenType where) {

        mobileType = TechnologyDAO.EMobiles.Nokia;

        if(TechnologyDAO.IsMobileOwned(TechnologyDAO.EMobiles.Samsung))
        {
            mobileType = TechnologyDAO.EMobiles.Samsung;
        }
        else if(TechnologyDAO.IsMobileOwned(TechnologyDAO.EMobiles.Iphone))
        {
            mobileType = TechnologyDAO.EMobiles.Iphone;
        }
        else if(TechnologyDAO.IsMobileOwned(TechnologyDAO.EMobiles.Blackberry))
        {
            mobileType = TechnologyDAO.EMobiles.Blackberry;
        }

        SetAllButtonsActive();

        SetMobileFrame();

        StartCoroutine(LoadAllFuckingAsync(where));

	}

	/// <summary>
	/// Does all its work before yield break, so everything runs inside the StartCoroutine call that
	/// starts it.
	/// </summary>
	public IEnumerator LoadAllFuckingAsync(ScreenType where){


		//cargar imagen del youtuber
		if (avatar == null) {
			Game.instance.youtubeGen.GetPhoto(Game.instance.GetEngine().youtuber, (s, d) =>
				{
					avatar = s;
				});	
		}

		// The wall is locked on Nokia, so a Wall request opens Friends instead.
		if (mobileType==TechnologyDAO.EMobiles.Nokia && where == ScreenType.Wall)
			where = ScreenType.Friends;

		
		wallActive.SetActive(false);
		friendsActive.SetActive(false);
		agendaActive.SetActive(false);
		notisActive.SetActive(false);
		selfieActive.SetActive(false);
        // Only the friends lock is cleared here. The other locks keep the state
        // SetAllButtonsActive gave them just before, in ShowMobile.
        friendsLock.SetActive(false);

        // The chosen section's button is disabled and its indicator and lock are shown to mark it
        // as current. Selfie instead hides its lock.
        switch (where) {
		case ScreenType.Wall:
			ShowWall();
            wallButton.interactable = false;
            wallLock.SetActive(true);
            wallActive.SetActive(true);
			break;
		case ScreenType.Friends:
			ShowFriends();
            friendsButton.interactable = false;
            friendsLock.SetActive(true);
            friendsActive.SetActive(true);
			break;
		case ScreenType.Agenda:
			ShowAgenda();
            agendaButton.interactable = false;
            agendaLock.SetActive(true);
            agendaActive.SetActive(true);
			break;
		case ScreenType.Notifications:
			ShowNotifications();
            notificationsButton.interactable = false;
            notisLock.SetActive(true);
            notisActive.SetActive(true);
			break;
		case ScreenType.Selfie:
			ShowSelfie();
			selfieActive.SetActive(true);
            selfieLock.SetActive(false);
			break;
		case ScreenType.Main:
			mainScreen.SetActive(true);
			break;
		default:
			mainScreen.SetActive(true);
			break;
		}

        // Control gamepad
        GamepadGUIController.instance.ResetPanel();
        yield break;
	}
	
	/// <summary>
	/// Uses the same priority result as ShowMobile. KoniaFrame is the default used for Nokia.
	/// </summary>
	void SetMobileFrame() 
    {
		Sprite s = KoniaFrame;

		if (mobileType == TechnologyDAO.EMobiles.Samsung ) {
			s = SamsungFrame;
		} else if(mobileType == TechnologyDAO.EMobiles.Iphone){
			s = IPhoneFrame;
		}else if(mobileType == TechnologyDAO.EMobiles.Blackberry){
			s = BlackberryFrame;
		}
		frame.sprite = s;
	}

	

    /// <summary>
    /// base.In receives no callback; the callback is invoked here after the section has been shown.
    /// The cancel handler added here is removed again by Out and OnDestroy.
    /// </summary>
    public override void In(delegate_InFinished callback = null)
    {
        // llamada base
        base.In();

		// Cached for Update, which appends it to the hour on the clock.
		literal_hora_short = LocaleManager.getLiteral ("_hora_short");

        //opciones de mobil
        ShowMobile(screenToOpen);

        Engine.Get().tutorial.CompleteObjective(TutorialState.EObjective.AbrirMobil);

        if (callback != null)
            callback();

        InputEventManager.OnCancel += HideMobile;
    }

    /// <summary>
    /// HideAllScreens runs before base.Out so every section and indicator is reset for the next
    /// opening.
    /// </summary>
    public override void Out(delegate_OutFinished callback = null)
    {
        HideAllScreens();

        // llamada base
        base.Out();

        Engine.Get().tutorial.CompleteObjective(TutorialState.EObjective.CerraraMobil);

        // Removes every FirstSelected component under the popup before it closes.
        FirstSelected[] lsFs = GetComponentsInChildren<FirstSelected>();
        foreach (FirstSelected item in lsFs)
        {
            DestroyImmediate(item);
        }

        if (callback != null)
            callback();

        // Unsubscribing a handler that was never added has no effect on a C# event, so these are
        // harmless when ShowWall never ran.
        InputEventManager.OnCancel -= HideMobile;
        InputEventManager.OnTabLeft -= leftTab;
        InputEventManager.OnTabRight -= rightTab;
    }

	[Header("Notifications")]
	public Transform notificationsContainer;
	public GameObject notificationsRowPrefab;

	List<UIMobileNotificationBox> notificationsBoxes;

	/// <summary>
	/// Destroys every existing row and rebuilds one per table entry. The list is reversed, so the
	/// last row of the table is shown first.
	/// </summary>
	void LoadNotifications() {
		// borrar los existentes si hubiera
		if(notificationsBoxes!=null) {
			foreach (UIMobileNotificationBox box in notificationsBoxes) {
				GameObject.Destroy(box.gameObject);
			}
			notificationsBoxes.Clear();
		}

		// Cargar notificaciones dependiendo del estado actual
		List<Notificaciones> data = DAOExcel.Notificaciones.fill();

		data.Reverse();
		foreach (var item in data) {
			GameObject newRow = Instantiate(notificationsRowPrefab,Vector3.one,Quaternion.identity,notificationsContainer);

            UIMobileNotificationBox mb = newRow.GetComponent<UIMobileNotificationBox>();
			mb.Fill(item.Title, item.Des, (UINotification.EType)item.Type, item.FromRelation, item.ToRelation, item.Waittime, item.Good_comment > 0, (UINotification.eventcolor)item.Color);
			notificationsBoxes.Add (mb);
		}
	}

	/// <summary>
	/// Position-based pool: it reuses and reactivates the box at index ida if there is one,
	/// otherwise it appends a new box. With 2 boxes and ida 5, the new box ends up at index 2, not
	/// 5.
	/// </summary>
	UIMobileNotificationBox GetNotificationBox(int ida)
	{
		if (notificationsBoxes.Count > ida) {
			//      ponemos a true (por si estuviera a false)
			notificationsBoxes [ida].gameObject.SetActive (true);
			return notificationsBoxes [ida];
		} else {

			GameObject i = GameObject.Instantiate(notificationsRowPrefab, Vector3.one, Quaternion.identity) as GameObject;
			i.transform.SetParent(notificationsContainer, false);
			UIMobileNotificationBox b = i.GetComponent <UIMobileNotificationBox>();
			notificationsBoxes.Add (b);
			return b;
		}
	}

	/// <summary>
	/// ResetPanel is skipped with an error log when no gamepad controller exists, so the section
	/// still opens.
	/// </summary>
	void ShowNotifications() {
		HideAllScreens ();
		notificationsScreen.SetActive (true);
		LoadNotifications ();

        if (GamepadGUIController.instance != null)
            GamepadGUIController.instance.ResetPanel();
        else
            Debug.LogError("GamepadGUIController NULL! en " + gameObject.name);

    }

	// Mobile Wall

	[Header("Facebook")]
	public Button sendWall;
	public Button cancelWall;
	public Image newWallAvatar;
	public Text newWallText;
	public Image newWallimage;
	public GameObject wallnewMessageContainer;
	public Transform wallContainer;
	public GameObject wallRowPrefab;
	public Button shareTwitterButton;

	/// <summary>
	/// Pooled wall rows keyed by Social_network Id, so the same post reuses its row across filter
	/// changes.
	/// </summary>
	Dictionary<int,UIMobileWallBox> wallBoxes;

	/// <summary>
	/// Keeps the prepared new-message container visible when the wall is reopened.
	/// </summary>
	bool hasPreparedMessage = false;
	/// <summary>
	/// Reset to 0 by every LoadWall; ButtonSendNewMessageWall picks its row color from its parity.
	/// </summary>
	int extraWallInserted = 0;

    public Text filterText;

	/// <summary>
	/// Fills the feed for one filter, waiting for each row's Init before starting the next, so rows
	/// appear one by one. Rows left from earlier loads are not hidden here; the tab loaders call
	/// HideAllBoxes first.
	/// </summary>
	public IEnumerator LoadWall(Socialmedia_Type filter) {

		// Skipped entirely while the game is loading.
		if(Game.instance.loading)
			yield break;

		if(wallBoxes==null) wallBoxes = new Dictionary<int, UIMobileWallBox> ();

		List<Social_network> socialEntries;
		
		if(filter==Socialmedia_Type.friends) {
			socialEntries = Game.instance.GetEngine().socialNetworkDAO.GetFriendMessages(filter);
		} else {
			socialEntries = Game.instance.GetEngine().socialNetworkDAO.GetMessages(filter);
		}

		int index = 0;
		extraWallInserted = 0;

		UnityEngine.Color colorRow = new Color32(231, 230, 230, 255);
		// crear nuevas cajas o reuitilizar
		foreach (var wd in socialEntries) {

            // In the All filter, entries whose company id resolves to nothing are skipped without
            // advancing index. For example, entries OK, missing, OK get sibling slots 0 and 1 with
            // colors pijamaGray and light gray.
            if (filter == Socialmedia_Type.all) {
				//INFO COMPANY
				Company_data comp=CompanyDAO.GetCompanyById(wd.Company_id);

				if(comp != null){

					UIMobileWallBox wb = GetWallBox((int)wd.Id);
					// Reorders the pooled row so its position matches its place in this list.
					wb.transform.SetSiblingIndex(index);

					if(index % 2 == 0){
						colorRow = pijamaGray;
					}else{
						colorRow = new Color32(231, 230, 230, 255);
					}

					yield return StartCoroutine (wb.Init(wd,colorRow));
					index++;
				}
			} else {
				UIMobileWallBox wb = GetWallBox((int)wd.Id);
				wb.transform.SetSiblingIndex(index);
				if(index % 2 == 0){
					colorRow = pijamaGray;
				}else{
					colorRow = new Color32(231, 230, 230, 255);
				}

				yield return StartCoroutine (wb.Init(wd,colorRow));
				index++;
			}
		}
	}

	/// <summary>
	/// Reactivates an existing row or creates a new one under wallContainer. Creating one needs
	/// wallBoxes to exist already, which LoadWall ensures.
	/// </summary>
	public UIMobileWallBox GetWallBox(int idw)
	{
		if(wallBoxes!=null && wallBoxes.ContainsKey (idw)) {
			wallBoxes [idw].gameObject.SetActive (true);
			return wallBoxes [idw];
		}
		GameObject i = GameObject.Instantiate(wallRowPrefab, Vector3.one, Quaternion.identity) as GameObject;
		i.transform.SetParent(wallContainer, false);
        i.SetActive(true);
		UIMobileWallBox b = i.GetComponent <UIMobileWallBox>();
		wallBoxes.Add(idw, b);
		return b;
	}

	/// <summary>
	/// Needs wallBoxes to exist, so LoadWall must have run once. StopAllCoroutines stops any
	/// LoadWall still filling rows, and also every other coroutine on this component, such as
	/// LoadFriends or LoadDestacados.
	/// </summary>
	public void HideAllBoxes()
	{
		foreach (KeyValuePair<int, UIMobileWallBox> item in wallBoxes){	
			item.Value.gameObject.SetActive(false);    
		}


		StopAllCoroutines();
	}

	//destacados
	public void OpenDestacados()
	{
		HideAllScreens();
		wallScreen.SetActive(true);
        RecentScreen.SetActive(true);
        PublishScreen.SetActive(false);
        AllScreen.SetActive(false);
		SetAllButtonsActive();
		wallButton.interactable = false;
		wallActive.SetActive(true);
        wallLock.SetActive(true);
		StartCoroutine(LoadDestacados());

		//tuto
		if(Engine.Get().tutorial.IsActiveObjective(TutorialState.EObjective.AbreMuro))
		{
			Engine.Get().tutorial.CompleteObjective(TutorialState.EObjective.AbreMuro);
		}

	}

	/// <summary>
	/// Fills up to three highlight slots from getDestacados; entries past the third are ignored.
	/// Slots with no entry or no UIMobileWallBox are hidden at the end. For example, two entries
	/// show slots 1 and 2 and hide slot 3.
	/// </summary>
	public IEnumerator LoadDestacados()
	{
		bool dd1 = false;
		bool dd2 = false;
		bool dd3 = false;

		TitleDestacados.text = Game.instance.player[0].youtuber.name;
		destacado1.SetActive(true);
		destacado2.SetActive(true);
		destacado3.SetActive(true);


		List<Social_network> socialEntries = Game.instance.GetEngine().socialNetworkDAO.getDestacados();
		
		
		UnityEngine.Color colorRow = new Color32(231, 230, 230, 255);

		for(int i = 0;i < socialEntries.Count; i++)
		{

			if(i == 0)
			{
				UIMobileWallBox md = destacado1.GetComponent <UIMobileWallBox>();

				if (md != null)
				{
					yield return StartCoroutine (md.Init(socialEntries[i],colorRow));
                    destacado1.SetActive(true);
                    dd1 = true;
                }

					
			}else
			if(i == 1)
            {
				UIMobileWallBox md = destacado2.GetComponent <UIMobileWallBox>();
				if (md != null)
				{ 
					yield return StartCoroutine (md.Init(socialEntries[i],colorRow)); 
                    destacado2.SetActive(true);
                    dd2 = true;
                }

			}else
			if(i == 2)
			{
				UIMobileWallBox md = destacado3.GetComponent <UIMobileWallBox>();
				if (md != null){ 
					yield return StartCoroutine (md.Init(socialEntries[i],colorRow));
                    destacado3.SetActive(true);
                    dd3 = true;
                }
			}

		}

        destacado1.SetActive(dd1);
        destacado2.SetActive(dd2);
        destacado3.SetActive(dd3);

        GamepadGUIController.instance.ResetPanel();
        yield return null;
    }

    /// <summary>
    /// Maps the post Type to a display name: 0 uses the company name and image, and 1 to 4 use the
    /// youtuber name. It writes into md as a side effect and returns an empty string when the
    /// lookup fails or the type is unknown.
    /// </summary>
    string getTitleTweet(Social_network s, UIMobileWallBox md)
    {
        long type = s.Type;

        switch (type)
        {
            case 0:
                Company_data c = CompanyDAO.GetCompanyById(s.Company_id);
                if(c!=null)
                { 
                    md.userName.text = c.Name;
                    md.avatar.sprite = CompanyDAO.GetCompanyImage(c);
                    return c.Name;
                }
                break;
            case 2:
                Youtuber yc = YoutuberDAO.GetYoutuber(s.Youtuber_id);
                if (yc != null)
                {
                    md.userName.text = yc.Name;
                    return yc.Name;
                }
                break;
            case 1:
                Youtuber yfan = YoutuberDAO.GetYoutuber(s.Youtuber_id);
                if (yfan != null)
                {
                    md.userName.text = yfan.Name;
                    return yfan.Name;
                }
                break;
            case 4:
                Youtuber yc2 = YoutuberDAO.GetYoutuber(s.Youtuber_id);
                if (yc2 != null)
                {
                    md.userName.text = yc2.Name;
                    return yc2.Name;
                }
                break;
            case 3:
                Youtuber y = YoutuberDAO.GetYoutuber(s.Youtuber_id);
                if (y != null)
                { 
                    md.userName.text = y.Name;
                    return y.Name;
                }
                break;

            default:
                break;
        }
        return string.Empty;
    }

	/// <summary>
	/// Shows the All feed. The tab handlers are removed before they are added, so repeated ShowWall
	/// calls leave each handler subscribed only once.
	/// </summary>
	public void ShowWall() {
		HideAllScreens();
		wallScreen.SetActive(true);
        AllScreen.SetActive(true);

        //ocultamos publicaste mientras subes
        if (!hasPreparedMessage) {
			wallnewMessageContainer.SetActive (false);
		}
		StartCoroutine(LoadWall(Socialmedia_Type.all));
        filterText.text = LocaleManager.getLiteral("_uiAll");

        InputEventManager.OnTabLeft -= leftTab;
        InputEventManager.OnTabRight -= rightTab;

        InputEventManager.OnTabLeft += leftTab;
        InputEventManager.OnTabRight += rightTab;

    }

    /// <summary>
    /// Stays at 0 instead of wrapping; rightTab likewise stops at 3.
    /// </summary>
    public void leftTab()
    {

        if (tab > 0)
        {
            tab--;
            loadTab(tab);
        }      
    }

    public void rightTab()
    {
        if (tab < 3)
        {
            tab++;
            loadTab(tab);
        }      
    }

    void loadTab(int index)
    {
        switch (index)
        {
            case 0:
                LoadWallAll();
                break;
            case 1:
                LoadWallFans();
                break;
            case 2:
                LoadWallBrand();
                break;
            case 3:
                LoadWallInfluencers();
                break;
        }
    }

    /// <summary>
    /// Hiding rows and stopping coroutines first keeps a still-running LoadWall from interleaving
    /// its rows with the new filter's rows.
    /// </summary>
    public void LoadWallAll()
    {
        HideAllBoxes();
        StartCoroutine(LoadWall(Socialmedia_Type.all));
        filterText.text = LocaleManager.getLiteral("_uiAll");
    }

    public void LoadWallFans()
    {
        HideAllBoxes();
        StartCoroutine(LoadWall(Socialmedia_Type.fan));
        filterText.text = LocaleManager.getLiteral("_uiFans");
    }

    public void LoadWallBrand()
    {
        HideAllBoxes();
        StartCoroutine(LoadWall(Socialmedia_Type.brand));
        filterText.text = LocaleManager.getLiteral("_uiBrand");
    }

    public void LoadWallInfluencers()
    {
        HideAllBoxes();
        StartCoroutine(LoadWall(Socialmedia_Type.influencer));
        filterText.text = LocaleManager.getLiteral("_uiInfluencers");
    }

	/// <summary>
	/// Stages a post for the wall: the text and image elements are shown only when present, and
	/// staging an image counts toward the mis_selfie mission. It opens the Mobile popup through
	/// UIController, then leaves only the new-message container visible.
	/// </summary>
	public void PrepareNewMessage(string text, Sprite img, bool is_selfie = false) {

        is_tweet_selfie = is_selfie;

		// Prepare new message
		if(!string.IsNullOrEmpty(text)) {
			newWallText.gameObject.SetActive (true);
		}
		else{
			newWallText.gameObject.SetActive (false);
		}
		newWallText.text = text;
		if(img!=null) {
			newWallimage.gameObject.SetActive(true);
			//misiones picar selfie
			Engine.Get().missions.SetProgressByObjective("mis_selfie", 1);
		} else {
			newWallimage.gameObject.SetActive(false);
		}
		newWallimage.sprite = img;
		// avatar can still be null here if the photo callback has not fired yet.
		newWallAvatar.sprite = avatar;

        UIController.instance.ShowScreen(UIController.EPopup.Mobile, null);

        // Show container
        HideAllScreens();
		wallnewMessageContainer.SetActive(true);
		hasPreparedMessage = true;


        // Control gamepad
        GamepadGUIController.instance.ResetPanel();
        GamepadGUIController.instance.SetFirstItem(null);
    }

	public void ButtonSendNewMessageWall() {
		
		Color colorRow = new Color32(231, 230, 230, 255);

		if(extraWallInserted % 2 == 0){
			colorRow = new Color32(231, 230, 230, 255);
		}else{
			colorRow = pijamaGray;
		}

		// Creates a text-and-image post when an image is staged, otherwise a text-only post when
		// there is text. With neither, no post is created, but the mis_publish_post progress below
		// is still recorded.
		if(newWallimage.sprite!=null) {
			// publicar texto + imagen
			Social_network nn = Game.instance.GetEngine().socialNetworkDAO.CreateNewRow(Game.instance.GetEngine().youtuber.GetID(), newWallText.text, newWallimage.sprite, 0L, Socialmedia_Type.own);
			newWallText.text = string.Empty;
			newWallimage.sprite = null;

        } else if (!string.IsNullOrEmpty(newWallText.text)) {
			// Publicar sólo el texto
			Social_network nn = Game.instance.GetEngine().socialNetworkDAO.CreateNewRow(Game.instance.GetEngine().youtuber.GetID(), newWallText.text, null, 0L, Socialmedia_Type.own);

			newWallText.text = string.Empty;
		}


		//mision
		Game.instance.GetEngine().missions.SetProgressByObjective("mis_publish_post", 1);
		
		wallnewMessageContainer.SetActive(false);
		hasPreparedMessage = false;

        //slider activo
        UIController.instance.uiGame.publicationslider.enabled = true;

        //actualizar moral
        if (is_tweet_selfie)
        {
            if(Loader.IsInHouse())
            {
                ChannelDAO.UpdateMoral(ChannelDAO.getChannel(), MoralSystemDAO.Action.selfie_in_house, 1);
            } else
            {
                ChannelDAO.UpdateMoral(ChannelDAO.getChannel(), MoralSystemDAO.Action.selfie_outside, 1);
            }
        }

        Out();
	}

    /// <summary>
    /// Clears the staged text and flags and hides the draft widgets.
    /// </summary>
    public void resetScreen()
    {
        newWallText.text = string.Empty;
        hasPreparedMessage = false;
        wallnewMessageContainer.SetActive(false);
        is_tweet_selfie = false;

        newWallText.gameObject.SetActive(false);
        newWallimage.gameObject.SetActive(false);
    }

	public void ButtonCancelMessageWall() {
        resetScreen();
        // Control gamepad
        GamepadGUIController.instance.ResetPanel();
    }

	//amigos

	[Header("Friends")]
	public Transform friendsContainer;
	public GameObject friendRowPrefab;
	public GameObject friendListBox;
	public GameObject friendInfoBox;
	public UIMobileFriendBoxInfo uiFriendInfoBox;

	/// <summary>
	/// Pooled friend rows keyed by youtuber id.
	/// </summary>
	Dictionary<int,UIMobileFriendBox> friendBoxes;

	/// <summary>
	/// Hides every pooled row, then fills one row per friend and waits for each Fill in turn.
	/// </summary>
	public IEnumerator LoadFriends() {

		if(friendBoxes==null) friendBoxes = new Dictionary<int, UIMobileFriendBox> ();

        List<SocialNetworkFriend> friends = Game.instance.GetEngine().socialNetworkDAO.friendList;

        foreach (UIMobileFriendBox fb in friendBoxes.Values)
        {
            if (fb == null)
                continue;

            if (fb.gameObject.activeSelf)
                fb.gameObject.SetActive(false);
        }

        // Works on a snapshot, so changes to friendList while the coroutine yields cannot break
        // the loop.
        var currentFriends = friends.ToArray();

        foreach(SocialNetworkFriend fd in currentFriends)
		{
			if (fd == null || fd.youtuber == null)
      			continue;

			UIMobileFriendBox fb = GetFriendBox(fd.youtuber.GetID());

            if (fb == null)
                continue;

            Color32 colorRow = new Color32 (231, 230, 230, 255);
			// isPairRow is a field that is never reset per load, so the stripe phase continues
			// from the previous load.
			if(isPairRow == false){
				colorRow = pijamaGray;
			}
			isPairRow = !isPairRow; 

            yield return StartCoroutine(fb.Fill(-1, fd.youtuber.GetID(), colorRow, false, null));
        }
    }

    //recuperar caja de linea de acmigo
    public UIMobileFriendBox GetFriendBox(int idf)
	{
		if(friendBoxes.ContainsKey (idf)) {
			return friendBoxes[idf];
		}else{
						
			GameObject i = GameObject.Instantiate(friendRowPrefab, Vector3.one, Quaternion.identity) as GameObject;
			i.transform.SetParent(friendsContainer, false);
			UIMobileFriendBox b = i.GetComponent <UIMobileFriendBox>();
			friendBoxes.Add(idf, b);
			return b;
		}
	}

	/// <summary>
	/// Does nothing while the game is loading.
	/// </summary>
	public void ShowFriends() {
		if(Game.instance.loading)
			return;

		HideAllScreens();
		friendsScreen.SetActive(true);
		StartCoroutine(LoadFriends());
	}

	//agenda
	[Header("Agenda")]
	public Transform agendaContainer;
	public GameObject agendaRowPrefab;
	public GameObject agendaListBox;
	public GameObject agendaInfoBox;
	public UIMobileAgendaBox uiMobileAgendaInfoBox;

	Dictionary<int,UIMobileAgendaBoxList> agendaBoxes;

	/// <summary>
	/// Month and year offsets moved by the agenda arrow buttons; the month starts at -1.
	/// </summary>
	int agendaMonth = -1, agendaYear = 0;

	[Header("Hora")]
	public Text textDate;
	public Text textTime;
	string literal_hora_short;

	/// <summary>
	/// Color of even rows, shared by the wall and friends striping.
	/// </summary>
	public Color pijamaGray = new Color32(216, 216, 216, 255);

	bool isPairRow = true;

	/// <summary>
	/// Hides pooled rows, switches to the list view and shows the next ten agenda entries from
	/// current_day, ordered as GetNextTen returns them, using sibling index.
	/// </summary>
	public void LoadAgenda() 
	{

		if(agendaBoxes==null)
			agendaBoxes = new Dictionary<int, UIMobileAgendaBoxList> ();
		else
		{
			foreach (UIMobileAgendaBoxList b in agendaBoxes.Values) {
				if (b.gameObject.activeSelf) b.gameObject.SetActive(false);
			}	
		}

		agendaListBox.SetActive (true);
		agendaInfoBox.SetActive (false);

		int i = 0;
		// mostramos siempre los 10 siguientes partys dados en orden cronológico segun la fecha actual
		List<DAO.Agenda> list = Game.instance.GetEngine().agendaDAO.GetNextTen(Game.instance.GetEngine().current_day);
		foreach (DAO.Agenda a in list) {
			UIMobileAgendaBoxList b = GetAgendaBox((int)a.Id);
			b.Init(a);
			b.transform.SetSiblingIndex(i);
			b.gameObject.SetActive(true);
			i++;
		}
	}

	/// <summary>
	/// Resets the container's y position to 0 so the list starts at the top, then completes the
	/// AbreFiestas and CalendarioSeleccionar tutorial objectives.
	/// </summary>
	public void ShowAgenda() {
		HideAllScreens();
		agendaContainer.localPosition = new Vector3 (agendaContainer.localPosition.x, 0, agendaContainer.localPosition.z);
		agendaScreen.SetActive(true);
		LoadAgenda();

        Debug.Log("Evaluamos tutorial agenda");
		//tuto
		Engine.Get().tutorial.CompleteObjective(TutorialState.EObjective.AbreFiestas);

		// Control gamepad
		if (GamepadGUIController.instance != null)
			GamepadGUIController.instance.ResetPanel ();
		else
			Debug.LogError ("GamepadGUIController NULL! en " + this.gameObject.name);

        //tuto
        Engine.Get().tutorial.CompleteObjective(TutorialState.EObjective.CalendarioSeleccionar);
    }

	/// <summary>
	/// Rows keyed by agenda Id. New rows are parented to agendaContainer without changing the
	/// prefab's active state; LoadAgenda activates them.
	/// </summary>
	public UIMobileAgendaBoxList GetAgendaBox(int ida)
	{
		if(agendaBoxes.ContainsKey (ida)) {
			return agendaBoxes[ida];
		}
		GameObject i = GameObject.Instantiate(agendaRowPrefab, Vector3.one, Quaternion.identity) as GameObject;
		i.transform.SetParent(agendaContainer, false);

        UIMobileAgendaBoxList b = i.GetComponent <UIMobileAgendaBoxList>();
		agendaBoxes.Add(ida, b);
		return b;
	}

	/// <summary>
	/// Cannot go earlier than month 1 of year 0. From month 1 of year 2 it wraps to month 12 of
	/// year 1.
	/// </summary>
	public void ButtonAgendaPrevMonth() {
		if(agendaMonth==1 && agendaYear==0)
			return;

		agendaMonth--;
		if(agendaMonth<1) {
			agendaMonth = 12;
			agendaYear--;
		}
		LoadAgenda();
	}

	/// <summary>
	/// From month 12 it wraps to month 1 of the next year.
	/// </summary>
	public void ButtonAgendaNextMonth() {
		agendaMonth++;
		if(agendaMonth>12) {
			agendaMonth = 1;
			agendaYear++;
		}
		LoadAgenda();
	}


	//Selfies

	public void LoadSelfie() 
	{
        Debug.Log("LoadSelfie");
        Game.instance.player[0].ChangeState(EPlayerStates.PS_Selfie);

        //tuto
        Engine.Get().tutorial.CompleteObjective(TutorialState.EObjective.AbreSelfie);

        //publi de selfies on
        SetAllButtonsActive();
        selfieActive.SetActive(true);

        //iniciar movil 
        LoadPhone();
    }

    /// <summary>
    /// Uses the same owned-phone priority as ShowMobile to load the matching model from Resources.
    /// The model is parented to the left hand bone with identity local transform, so it sits at the
    /// bone origin. Each call replaces the reference in movil_instance.
    /// </summary>
    public void LoadPhone()
    {
        TechnologyDAO.EMobiles tec = TechnologyDAO.EMobiles.Nokia;

        if (TechnologyDAO.IsMobileOwned(TechnologyDAO.EMobiles.Samsung))
        {
            tec = TechnologyDAO.EMobiles.Samsung;
        }
        else if (TechnologyDAO.IsMobileOwned(TechnologyDAO.EMobiles.Iphone))
        {
            tec = TechnologyDAO.EMobiles.Iphone;
        }
        else if (TechnologyDAO.IsMobileOwned(TechnologyDAO.EMobiles.Blackberry))
        {
            tec = TechnologyDAO.EMobiles.Blackberry;
        }

        GameObject phone = null;
        switch (tec)
        {
            case TechnologyDAO.EMobiles.Nokia:
                phone = Resources.Load<GameObject>("PC_PARTS/MOBILE/MOBILE_0");
                break;
            case TechnologyDAO.EMobiles.Samsung:
                phone = Resources.Load<GameObject>("PC_PARTS/MOBILE/MOBILE_3");
                break;
            case TechnologyDAO.EMobiles.Blackberry:
                phone = Resources.Load<GameObject>("PC_PARTS/MOBILE/MOBILE_1");
                break;
            case TechnologyDAO.EMobiles.Iphone:
                phone = Resources.Load<GameObject>("PC_PARTS/MOBILE/MOBILE_2");
                break;
        }

        movil_instance = Instantiate(phone);

        movil_instance.transform.SetParent(Game.instance.player[0].customizer.smc.root.GetComponent<BipedBones>().handBoneL);
        movil_instance.transform.localPosition = Vector3.zero;
        movil_instance.transform.localRotation = Quaternion.identity;
        movil_instance.transform.localScale = Vector3.one;
    }


    /// <summary>
    /// Running the coroutine on UIController.instance means it is not stopped when this popup's
    /// object is deactivated or its coroutines are stopped.
    /// </summary>
    public void DestroyMovil()
    {
        UIController.instance.StartCoroutine(DestoyPhone());
    }


    IEnumerator DestoyPhone()
    {

        // Real-time wait, so the phone is removed after 2 seconds even while Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(2);
        Destroy(movil_instance);

        

        yield return null;
    }

    /// <summary>
    /// Works only while player 0 has no current action; otherwise the call has no effect. The popup
    /// closes first, then the selfie mode starts.
    /// </summary>
    public void ShowSelfie()
    {

        if (Game.instance.player[0].currentAction == EPlayerActions.PA_None)
        {
            Out();
            LoadSelfie();
            selfieScreen.SetActive(true);
        }
    }

	//funciones de UI auxiliares

    //ocultar todoas los estados de publicaciones
    public void HideAllScreens() {
        PublishScreen.SetActive(false);

        wallScreen.SetActive(false);
		friendsScreen.SetActive(false);
		agendaScreen.SetActive(false);
		selfieScreen.SetActive(false);
		notificationsScreen.SetActive(false);
		mainScreen.SetActive(false);

        //desactivamos screens del wall
        RecentScreen.SetActive(false);
        PublishScreen.SetActive(false);
        AllScreen.SetActive(false);

		eventFriendsScreen.gameObject.SetActive(false);

		wallActive.SetActive(false);
		friendsActive.SetActive(false);
		agendaActive.SetActive(false);
		selfieActive.SetActive(false);
		notisActive.SetActive(false);

		wallButton.interactable = true;        
        wallLock.SetActive(false);
		friendsButton.interactable = true;
		agendaButton.interactable = true;
       
        if(mobileType==TechnologyDAO.EMobiles.Iphone || mobileType==TechnologyDAO.EMobiles.Samsung)
        {
            selfieButton.interactable = true;
            selfieLock.SetActive(false);
        }
        else
        {
            selfieButton.interactable = false;
            selfieLock.SetActive(true);
        }
     }

	/// <summary>
	/// SetAllButtonsActive runs after ShowWall to restore the model locks before the wall is marked
	/// as current; the other Open buttons follow the same pattern.
	/// </summary>
	public void ButtonOpenWall() {
        Debug.Log("a ver este wall");
		ShowWall();
		SetAllButtonsActive();
		wallButton.interactable = false;
		wallActive.SetActive(true);

        // Control gamepad
        GamepadGUIController.instance.ResetPanel();
    }

	public void ButtonOpenFriends() {
		ShowFriends();
		SetAllButtonsActive();
		friendsButton.interactable = false;
		friendsActive.SetActive(true);
		friendListBox.SetActive(true);
		friendInfoBox.SetActive(false);

        // Control gamepad
        GamepadGUIController.instance.ResetPanel();
    }

	public void ButtonOpenNotifications() {
		SetAllButtonsActive();
		notificationsButton.interactable = false;
		ShowNotifications();
		notisActive.SetActive(true);

        // Control gamepad
        GamepadGUIController.instance.ResetPanel();
    }

	public void ButtonOpenAgenda() {
		SetAllButtonsActive();
		agendaButton.interactable = false;
		ShowAgenda();
		agendaActive.SetActive(true);

        // Control gamepad
        GamepadGUIController.instance.ResetPanel();
    }

	public void ButtonOpenSelfie() {

		ShowSelfie();

        // Control gamepad
		GamepadGUIController.instance.ResetPanel ();
	}

	public void ButtonMainScreen() {
		HideAllScreens();
		mainScreen.SetActive(false);
	}

	/// <summary>
	/// The wall is locked only on Nokia. Selfie is unlocked for Iphone or Samsung, or while the
	/// AbreSelfie tutorial objective is active. Friends, agenda and notifications are always
	/// enabled. Indicators are left unchanged.
	/// </summary>
	public void SetAllButtonsActive() {

		//  coniaphone lo que sea
		if(mobileType!=TechnologyDAO.EMobiles.Nokia) {
			wallButton.interactable = true;
            wallLock.SetActive(false);
		} else {
			wallButton.interactable = false;
            wallLock.SetActive(true);
		}
		friendsButton.interactable = true;
		agendaButton.interactable = true;
        if (mobileType==TechnologyDAO.EMobiles.Iphone || mobileType==TechnologyDAO.EMobiles.Samsung || Engine.Get().tutorial.IsActiveObjective(TutorialState.EObjective.AbreSelfie))
        {
            selfieButton.interactable = true;
            selfieLock.SetActive(false);
        } else
        {
            selfieButton.interactable = false;
            selfieLock.SetActive(true);
        }

		notificationsButton.interactable = true;
	}

    //  actualiza la hora del mobil
    void Update()
    {
        if (Game.instance.loading)
        {
            return;
        }


        //  sacar decimales y calcular el mes
        float i = Mathf.Floor(Game.instance.GetEngine().current_day);
        float date = Game.instance.GetEngine().current_day - i;
        i = (int)i % 7;
        date = date * 24;

        textTime.text = Mathf.Floor(date) + " " + literal_hora_short;
        textDate.text = LocaleManager.formatDate(Game.instance.GetEngine().current_day);
    }

    /// <summary>
    /// Back-button handler, ignored while the gamepad controller reports an item open over this
    /// object. From the main screen it closes the popup; otherwise it steps back one level,
    /// checking in order agenda detail, friend detail, composer, All feed, event friends, then
    /// falls back to the main screen.
    /// </summary>
    public void HideMobile() {

        // Si estamos en popup de reemplazo, no salir
        if (GamepadGUIController.instance != null && GamepadGUIController.instance.InItem(gameObject))
        {
            return;
        }

        if (mainScreen.activeSelf)
        {
            Out();
        } else
        {
            // Tab handlers are removed for every back step and added again only in the All-feed
            // branch.
            InputEventManager.OnTabLeft -= leftTab;
            InputEventManager.OnTabRight -= rightTab;

            // Boton back interno
            if (agendaInfoBox.activeSelf)
            {
                uiMobileAgendaInfoBox.toggleDetail();
                agendaInfoBox.SetActive(false);
                agendaListBox.SetActive(true);
            } else if (friendInfoBox.activeSelf)
            {
                friendInfoBox.SetActive(false);
                friendListBox.SetActive(true);
            }
            else if (PublishScreen.activeSelf)
            {
                RecentScreen.SetActive(true);
                PublishScreen.SetActive(false);
                OpenDestacados();
            }
            else if (AllScreen.activeSelf)
            {
                RecentScreen.SetActive(true);
                AllScreen.SetActive(false);
                OpenDestacados();
                InputEventManager.OnTabLeft += leftTab;
                InputEventManager.OnTabRight += rightTab;
            }
            else if (eventFriendsScreen.gameObject.activeSelf)
            {
                eventFriendsScreen.gameObject.SetActive(false);
                // Leaving the event-friends view returns to the agenda detail it was opened from.
                agendaInfoBox.SetActive(true);
            } else
            {
                ButtonMainScreen();
                // Re-runs the model check and lock setup, then shows the bare main screen.
                ShowMobile(ScreenType.Main);
            }

            // Control gamepad
            GamepadGUIController.instance.ResetPanel();
        }
	}

	public void OtherMessage(){}

}
