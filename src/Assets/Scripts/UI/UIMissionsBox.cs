/*
 * Drives one entry in a missions list: one of several Init methods fills the label, icon and tint
 * for a weekly mission, life objective, story, narrative objective, network or exam, stores that
 * source data and tags the box with a BoxType. Each Init also hooks selection so that a click or
 * pointer-down hands the box to the parent UIMissions through selectMission. Story boxes may need
 * a collaborator; the box then shows an empty or filled collaborator slot. OnAddColab and
 * OnRemoveColab keep that slot, the parent's collaborator panel and the game's queued actions in
 * step. An Init must run before any of the other handlers, because each of them uses the parent it
 * stores.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIMissionsBox : MonoBehaviour {

	public Button thisButton;
	public Image missionImage;
	public Text missionText;
	public GameObject collabEmptyGo;
	public GameObject collabFilledGo;
	public GameObject selectedGo;
	public Image collabImage;
    /// <summary>
    /// Life objective entry, set only by InitLifeObjective; the Type of its value forms the
    /// localization key for the title.
    /// </summary>
    public KeyValuePair<string, DAO.Mission_life_data> obj;

    public DAO.Mission mission;
    /// <summary>
    /// Set only by Init; the other Init variants leave it at its previous value.
    /// </summary>
    private DAO.Mission_data mData;
    public Story story;
	public Narrativa.EObjetivo narrativa;
    public DAO.Network net;
    public DAO.Network_user member;
    public DAO.Exam nextExam;
	/// <summary>
	/// Written by every Init, so the parent can tell which of the data fields on this box is
	/// filled.
	/// </summary>
	public UIHUDMissions.BoxType type;
	/// <summary>
	/// Stored by every Init; OnSelect, OnAddColab and OnRemoveColab call into it, so invoking them
	/// before any Init throws a NullReferenceException.
	/// </summary>
	private UIMissions controller;
	
	public Sprite objectiveIcon;
	public Sprite historyIcon;
	public Sprite missionIcon;
	public Sprite examIcon;
	public Sprite weekIcon;
	public Sprite personalityIcon;
	public Color32 objectiveColor;
	public Color32 historyColor;
	public Color32 missionColor;
	/// <summary>
	/// Opaque light blue used by Init for weekly mission boxes; because the field is public and
	/// serialized, a value set in the Inspector replaces this default.
	/// </summary>
	public Color32 weekColor = new Color32(0,183,255,255);
	public Color32 examColor;
	public Color32 personalityColor = new Color32(0, 149, 53, 255);

    /*VARIABLE PARA IR GUARDANDO LA INFORMACIÓN DE LAS MISIONES EN CASO DE NECESITARLAS EN EL PANEL DE MISIONES*/
    public long missionId = -1;
    /// <summary>
    /// Both ids stay at -1 unless Init runs, so -1 marks a box built by one of the other Init
    /// variants.
    /// </summary>
    public long dataId = -1;
	/* *********************************************************************************/

    /* INICIALIZAR CADA TIPO DE BOTON */
    public void Init(DAO.Mission _mission, DAO.Mission_data _mData, UIMissions parent, bool _complete)
    {
        mission = _mission;
        mData = _mData;
        missionId = mission.Id;
        dataId = mData.Id;
        type = UIHUDMissions.BoxType.Mission;

        controller = parent;
        missionText.text = LocaleManager.getLiteral(mData.Objective + "_title");

        // With a mouse or touch and an assigned button, the listeners are cleared first so that
        // re-initializing a reused box never stacks OnSelect calls. With a gamepad, or with no
        // button, a PointerDown EventTrigger entry is added instead. It is added only when the
        // object has no EventTrigger yet, so repeated Init calls register it at most once.
        if (thisButton != null && !InputEventManager.IsGamePadControlled) {
			thisButton.onClick.RemoveAllListeners();
			thisButton.onClick.AddListener(OnSelect);
		}
		else{
			//Gamepad ?
			EventTrigger eventTrigger = this.GetComponent<EventTrigger>();
			if(!eventTrigger){
				eventTrigger = this.gameObject.AddComponent<EventTrigger>();
				EventTrigger.Entry entry = new EventTrigger.Entry();
				entry.eventID = EventTriggerType.PointerDown;
				entry.callback.AddListener((data) => { OnSelect(); });
				eventTrigger.triggers.Add(entry);
			}
		}
		missionImage.sprite = weekIcon;
		missionImage.color = weekColor;
		collabEmptyGo.SetActive(false);
		collabFilledGo.SetActive(false);
		// Only this variant hides the selection highlight; the other Init methods leave its state
		// unchanged.
		selectedGo.SetActive(false);
	}
	
	/// <summary>
	/// Builds a life objective box with the personality icon and color; it never shows collaborator
	/// slots.
	/// </summary>
	public void InitLifeObjective(KeyValuePair<string, DAO.Mission_life_data> _obj, UIMissions parent, bool _complete = false)
    {
        type = UIHUDMissions.BoxType.LifeObjective;
        obj = _obj;
        controller = parent;
        missionText.text = LocaleManager.getLiteral(obj.Value.Type + "_title");
		if (thisButton != null && !InputEventManager.IsGamePadControlled) {
			thisButton.onClick.RemoveAllListeners();
			thisButton.onClick.AddListener(OnSelect);
		}
		else{
			//Gamepad ?
			EventTrigger eventTrigger = this.GetComponent<EventTrigger>();
			if(!eventTrigger){
				eventTrigger = this.gameObject.AddComponent<EventTrigger>();
				EventTrigger.Entry entry = new EventTrigger.Entry();
				entry.eventID = EventTriggerType.PointerDown;
				entry.callback.AddListener((data) => { OnSelect(); });
				eventTrigger.triggers.Add(entry);
			}
		}
		missionImage.sprite = personalityIcon;
		missionImage.color = personalityColor;
		collabEmptyGo.SetActive(false);
		collabFilledGo.SetActive(false);
	}

	/// <summary>
	/// Builds a story box: it finds the story's type row, lets the story factory fill a title and
	/// brief for that type, then rewrites the brief and decides whether a collaborator slot
	/// applies.
	/// </summary>
	public void InitStory(Story _s, UIMissions parent, bool _complete = false)
    {
        story = _s;
        controller = parent;
        string title = string.Empty;
        string brief = string.Empty;
        bool needCollab = false;

        collabImage.sprite = null;

        DAO.Story_datas sData = new DAO.Story_datas();
        // The predicate keeps the Story_data rows whose Id equals the story's Type; sData[0] below
        // requires at least one match.
        sData.FillData((DAO.Story_data d) => { return d.Id == story.data.Type; });

        // The row's Name is compared with enum names. Only the three in-house video types (gaming,
        // music, cooking) fetch a collaborator photo and set needCollab. A name that matches no
        // branch leaves title and brief empty.
        if (sData[0].Name == StoryDAO.EStoryType.MakeVideoGaming.ToString())
        {
            Engine.Get().storyFactory.FillStoryMakeVideoGaming(story.data, out title, out brief);
            collabImage.sprite = GetCollaboratorPhoto(story);
            needCollab = true;
        }
        else if (sData[0].Name == StoryDAO.EStoryType.EventPresentation.ToString())
        {
            Engine.Get().storyFactory.FillStoryEventPresentation(story.data, sData[0], out title, out brief);
        }
        else if (sData[0].Name == StoryDAO.EStoryType.MakeVideoOutside.ToString())
        {
            Engine.Get().storyFactory.FillStoryMakeVideoOutside(out title, out brief);
        }
        else if (sData[0].Name == StoryDAO.EStoryType.ConcertTelonero.ToString())
        {
            Engine.Get().storyFactory.FillStoryConcertTelonero(out title, out brief);
        }
        else if (sData[0].Name == StoryDAO.EStoryType.ConcertPublico.ToString())
        {
            Engine.Get().storyFactory.FillStoryConcertPublico(story.data, sData[0], out title, out brief);
        }
        else if (sData[0].Name == StoryDAO.EStoryType.MakeVideoMusic.ToString())
        {
            Engine.Get().storyFactory.FillStoryMakeVideoMusic(story.data, out title, out brief);
            collabImage.sprite = GetCollaboratorPhoto(story);
            needCollab = true;
        }
        else if (sData[0].Name == StoryDAO.EStoryType.MakeVideoCocina.ToString())
        {
            Engine.Get().storyFactory.FillStoryMakeVideoCocina(story.data, out title, out brief);
            collabImage.sprite = GetCollaboratorPhoto(story);
            needCollab = true;
        }
        else if (sData[0].Name == StoryDAO.EStoryType.MakeVideoCocinaOutside.ToString())
        {
            Engine.Get().storyFactory.FillStoryMakeVideoCocinaOutside(out title, out brief);
        }
        else if (sData[0].Name == StoryDAO.EStoryType.DesafioCocina.ToString())
        {
            Engine.Get().storyFactory.FillStoryDesafioCocina(story.data, out title, out brief);
        }

        // Ids of the same three in-house video types; the brief produced by the factory above is
        // replaced in both branches.
        var targets = new List<long>();
        var s = StoryDAO.GetStoryData(StoryDAO.EStoryType.MakeVideoGaming);
        targets.Add(s.Id);
        s = StoryDAO.GetStoryData(StoryDAO.EStoryType.MakeVideoMusic);
        targets.Add(s.Id);
        s = StoryDAO.GetStoryData(StoryDAO.EStoryType.MakeVideoCocina);
        targets.Add(s.Id);
        if (targets.Contains(story.data.Type))
        {
            // Param2 holds the video type, converted from long to int and then to VideoType; the
            // result reads as the localized prefix, ": " and the type name.
            brief = LocaleManager.getLiteral("history_game_coming_title") + ": " + VideoMaker.GetVideoTypeName((VideoMaker.VideoType)(int)story.data.Param2);
        }
        else
        {
            brief = LocaleManager.getLiteral(story.GetBrief());
        }
        missionText.text = brief;
        type = UIHUDMissions.BoxType.Story;

		if (thisButton != null && !InputEventManager.IsGamePadControlled) {
			thisButton.onClick.RemoveAllListeners();
			thisButton.onClick.AddListener(OnSelect);
		}
		else{			
			//Gamepad ?
			EventTrigger eventTrigger = this.GetComponent<EventTrigger>();
			if(!eventTrigger){
				eventTrigger = this.gameObject.AddComponent<EventTrigger>();
				EventTrigger.Entry entry = new EventTrigger.Entry();
				entry.eventID = EventTriggerType.PointerDown;
				entry.callback.AddListener((data) => { OnSelect(); });
				eventTrigger.triggers.Add(entry);
			}
		}

		missionImage.sprite = historyIcon;
		missionImage.color = historyColor;
		// A slot shows only while the story is incomplete, current_house is at least 2 and Param2
		// is not 16. The photo decides between the two slots. Example: house 3, no photo found,
		// not complete, so the empty slot shows and the filled one stays hidden.
		if (needCollab)
		{
            var level = Game.instance.GetEngine().current_house;
            var problema = story.data.Param2;
            collabEmptyGo.SetActive(!_complete && collabImage.sprite == null && level >= 2 && problema != 16);
            collabFilledGo.SetActive(!_complete && collabImage.sprite != null && level >= 2 && problema != 16);
        }
		else
		{
			collabEmptyGo.SetActive(false);
			collabFilledGo.SetActive(false);
        }
    }

	/// <summary>
	/// Narrative objective box; its title comes from the narrative engine instead of a localization
	/// key.
	/// </summary>
	public void InitNarrative(Narrativa.EObjetivo o, UIMissions parent, bool _complete = false)
    {
        narrativa = o;
        controller = parent;
        missionText.text = Engine.Get().narrativa.GetObjectiveTitle(o);
        type = UIHUDMissions.BoxType.Narrativa;
		if (thisButton != null && !InputEventManager.IsGamePadControlled) {
			thisButton.onClick.RemoveAllListeners();
			thisButton.onClick.AddListener(OnSelect);
		}
		else{
			//Gamepad ?
			EventTrigger eventTrigger = this.GetComponent<EventTrigger>();
			if(!eventTrigger){
				eventTrigger = this.gameObject.AddComponent<EventTrigger>();
				EventTrigger.Entry entry = new EventTrigger.Entry();
				entry.eventID = EventTriggerType.PointerDown;
				entry.callback.AddListener((data) => { OnSelect(); });
				eventTrigger.triggers.Add(entry);
			}
		}
		missionImage.sprite = objectiveIcon;
		missionImage.color = objectiveColor;
		collabEmptyGo.SetActive(false);
		collabFilledGo.SetActive(false);
	}

    /// <summary>
    /// Network box; its title comes from NetworkDAO.getTitle for the given network.
    /// </summary>
    public void InitNetWork(DAO.Network _net, DAO.Network_user _member, UIMissions parent, bool _complete)
    {
        net = _net;
        member = _member;
        controller = parent;
        missionText.text = NetworkDAO.getTitle(net);
        type = UIHUDMissions.BoxType.Network;
		if (thisButton != null && !InputEventManager.IsGamePadControlled) {
			thisButton.onClick.RemoveAllListeners();
			thisButton.onClick.AddListener(OnSelect);
		}
		else{
			//Gamepad ?
			EventTrigger eventTrigger = this.GetComponent<EventTrigger>();
			if(!eventTrigger){
				eventTrigger = this.gameObject.AddComponent<EventTrigger>();
				EventTrigger.Entry entry = new EventTrigger.Entry();
				entry.eventID = EventTriggerType.PointerDown;
				entry.callback.AddListener((data) => { OnSelect(); });
				eventTrigger.triggers.Add(entry);
			}
		}
		missionImage.sprite = missionIcon;
		missionImage.color = missionColor;
		collabEmptyGo.SetActive(false);
		collabFilledGo.SetActive(false);
	}

    /// <summary>
    /// Exam box with a fixed localized title; the exam itself is only stored for the parent to
    /// read.
    /// </summary>
    public void InitExam(UIMissions parent, DAO.Exam _nextExam)
    {
        nextExam = _nextExam;
        controller = parent;
        missionText.text = LocaleManager.getLiteral("obj_school_title");
        type = UIHUDMissions.BoxType.Exam;
		if (thisButton != null && !InputEventManager.IsGamePadControlled) {
			thisButton.onClick.RemoveAllListeners();
			thisButton.onClick.AddListener(OnSelect);
		}
		else{
			//Gamepad ?
			EventTrigger eventTrigger = this.GetComponent<EventTrigger>();
			if(!eventTrigger){
				eventTrigger = this.gameObject.AddComponent<EventTrigger>();
				EventTrigger.Entry entry = new EventTrigger.Entry();
				entry.eventID = EventTriggerType.PointerDown;
				entry.callback.AddListener((data) => { OnSelect(); });
				eventTrigger.triggers.Add(entry);
			}
		}
		missionImage.sprite = examIcon;
		missionImage.color = examColor;
		collabEmptyGo.SetActive(false);
		collabFilledGo.SetActive(false);
	}

    /*FUNCIÓN PARA ENVIAR DATOS RELATIVOS A UNA MISIÓN AL PANEL CORRESPONDIENTE*/
    void OnSelect()
    {
        controller.selectMission(this);
    }
		
	/// <summary>
	/// Looks up the collaborator by the story's Id_colaborator and asks the photo generator for a
	/// sprite. The sprite arrives through the callback, and prt is returned right after GetPhoto
	/// returns. So the result is non-null only when the callback has already run; callers treat
	/// null as an empty slot.
	/// </summary>
	Sprite GetCollaboratorPhoto(Story s)
    {
        YoutuberController ytc = null;
        ytc = YoutuberDAO.GetYoutuberController(s.data.Id_colaborator);
        if (ytc != null)
        {
            Sprite prt = null;
            Game.instance.youtubeGen.GetPhoto(ytc
            , delegate (Sprite sprite, UnityEngine.Object data)
            {
                prt = sprite;
            }
            , null);
            return prt;
        }
        return null;
    }

    /// <summary>
    /// Opens the assignment panel for this story. The callback receives the chosen collaborator id,
    /// and 0 leaves everything unchanged. The photo is then fetched from story.data.Id_colaborator,
    /// not from the callback argument.
    /// </summary>
    public void OnAddColab()
    {
        if(story != null)
        {
            UIController.instance.assignEncargo.Fill(story, delegate (long idCollaborator)
            {
                if (idCollaborator != 0)
                {
                    collabImage.sprite = GetCollaboratorPhoto(story);
                    collabEmptyGo.SetActive(collabImage.sprite == null);
                    collabFilledGo.SetActive(collabImage.sprite != null);

                    // The parent's panel is switched to the filled state whether or not a photo
                    // was found for this box.
                    controller.missionCollabGo.SetActive(true);
                    controller.missionCollabEmptyGo.SetActive(false);
                    controller.missionCollabFilledGo.SetActive(true);
                    controller.missionCollabImage.sprite = collabImage.sprite;

                    PlayerStateManager collaborator = Game.instance.GetPlayerFromId(story.data.Id_colaborator);
                    if(collaborator != null)
                    {
                        controller.missionCollabNameText.text = collaborator.youtuber.name;
                    }
                    else
                    {
                        Debug.LogError("PlayerStateManager collaborator NULL en story asignada");
                    }

					//-->Gamepad
					if(InputEventManager.IsGamePadControlled){
						// On a gamepad the button legend flips to the remove action, mirroring the
						// add legend set in OnRemoveColab.
						controller.addRemoveCollaboratorLegend.GetComponent<Text>().text = LocaleManager.getLiteral("_ui_button_remove_collaborator").ToUpper();
					}
					
                }
            }, false);
        }
        else
        {
            Debug.LogError("Encargo to assign NULL!");
        }
    }

	/// <summary>
	/// Removes the story's collaborator in a fixed order: cancel their video in the engine, cancel
	/// one queued action, cancel the current action if it is related, then clear the id and refresh
	/// the UI. story must be non-null, since nothing here checks it.
	/// </summary>
	public void OnRemoveColab()
    {
	    Engine engine = Engine.Get();
	    
        //1. Cancel current working video in all states from Semana
        engine.CancelCurrentWorkingVideo(story.data.Id_colaborator);

        var player = Game.instance.GetPlayerFromId(story.data.Id_colaborator);
        if (player != null) {
            //2. Encargos pendientes en la Cola
            var it = player.actionQueue.Find(a => a.order == EOrderActions.OA_WaitingNeedsEncargo);
            if (it != null) {
                player.CancelCurrentAction(it.id);
			} else {
				//2. Cancela Video en la Cola
				var it1 = player.actionQueue.Find(a => a.order == EOrderActions.OA_CreateVideo);
				if(it1 != null){
					player.CancelCurrentAction(it1.id);
				}
			}
            //3. Current
            if(player.currentOrderQueue != null){
                if(player.currentOrderQueue.order == EOrderActions.OA_WaitingNeedsEncargo 
                    || player.currentOrderQueue.order == EOrderActions.OA_CreateVideo){
                    player.CancelCurrentAction();
                }
            }
        }
        
        //4. Change UI and update Data
        story.data.Id_colaborator = 0;
	    // The photo is fetched again for the cleared id, and slot visibility follows whether a
	    // sprite comes back.
	    collabImage.sprite = GetCollaboratorPhoto(story);
        collabEmptyGo.SetActive(collabImage.sprite == null);
        collabFilledGo.SetActive(collabImage.sprite != null);

        controller.missionCollabGo.SetActive(true);
        controller.missionCollabEmptyGo.SetActive(true);
        controller.missionCollabFilledGo.SetActive(false);

		//--> Gamepad
		if(InputEventManager.IsGamePadControlled){
			// Gamepad legend returns to the add action once the slot is empty.
			controller.addRemoveCollaboratorLegend.GetComponent<Text>().text = LocaleManager.getLiteral("_ui_button_add_collaborator").ToUpper();
		}
    }
}
