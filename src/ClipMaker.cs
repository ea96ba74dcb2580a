/*
 * Drives one clip card in the video editor: Init binds a ClipData and its card, fills name,
 * preview, skill icons and cost, and shows in and out labels from the data's per-slot character
 * strings. While the cards-game popup is open, skill points start coroutine effects that fly from
 * the card to the matching score in UIPanelTopPasosVideo. Under gamepad control, OnButtonClick
 * starts an imitated drag and subscribes input handlers; OnNavigate shifts the clip among its
 * siblings, and OnOk, OnCancel or OnCancelClick end the drag and unsubscribe. VideoEditManager
 * supplies remaining render points, clip count and point recalculation, and the label-colouring
 * methods take a neighbouring clip to show how transitions match.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using UnityEngine.UI;
using DAO;
using YoutubersEnums;


public class ClipMaker : MonoBehaviour
{
    /// <summary>
    /// Cap checked by isAvailable; once the manager counts 7 clips, no further clip can be bought.
    /// </summary>
    public const int MAX_CLIPS_IN_VIDEO = 7;

    /// <summary>
    /// Set in Init from Utils.Md5Sum over the concatenated skill points, out and in label strings
    /// and a random number from 1111 to 9998, so clips with identical data are unlikely to share an
    /// id.
    /// </summary>
    public string id;

    /// <summary>
    /// Transition colours: label_ok marks next-clip inputs coded 'v', label_ko marks this clip's
    /// outputs coded 'r'.
    /// </summary>
    public Color label_ok;
    public Color label_ko;

    /// <summary>
    /// Neutral label colours, restored for slots coded 'n' and by resetColors.
    /// </summary>
    public Color label_normal_in;
    public Color label_normal_out;

    /// <summary>
    /// label_start_end colours inputs coded 'a' on the starting clip and outputs coded 'r' on the
    /// ending clip.
    /// </summary>
    public Color label_start_end;
    public Color label_transition;

    /// <summary>
    /// Parallel per-slot label images; slot i matches character i of the data's in_val, out_val,
    /// in_col and out_col strings, so those strings and labels_in must be at least
    /// labels_out.Length long.
    /// </summary>
    public UnityEngine.UI.Image[] labels_in;
    public UnityEngine.UI.Image[] labels_out;

    public RawImage video_preview;
    public Sprite[] video_previews;

    public Text cardText;

    /// <summary>
    /// Indexed by card skill minus one, so skill 1 uses element 0.
    /// </summary>
    public Sprite[] skillIcons;
    public Image skillIcon;
    public Text skillValue;

    public Image copyrightIcon;

    /// <summary>
    /// Two backgrounds, element 0 for the first skill and element 1 for the second; skillColor is
    /// indexed the same way as skillIcons.
    /// </summary>
    public Image[] skillImageColor;
    public Sprite[] skillColor;


    public GameObject disabledImage;

    public UnityEngine.UI.Image skill2Icon;
    public UnityEngine.UI.Text skill2Value;

    public UnityEngine.UI.Text renderPoints;
    /// <summary>
    /// Copied from data.cost in Init and compared against the manager's remaining render points in
    /// isAvailable.
    /// </summary>
    public int renderPointsCost;

    public Action_card card;

    public ClipData data;

    public UnityEngine.UI.Image situationIcon;

    public RectTransform backgroundTransform;

    public VideoEditManager videoManager;

    public Camera cameraUI;

    bool hasChanged = false;

    [Space(5)]
    public GameObject ArrowsMoveIntimeline;
    /// <summary>
    /// Fetched from this GameObject in Init; the gamepad handlers, Update and CheckCanBuy read it,
    /// so Init must run first.
    /// </summary>
    [HideInInspector] public DragHandler dragHandlerClip;

    public GameObject editPointPrevGO;
    public GameObject editPointNextGO;

    public UnityEngine.UI.Text editPointPrev;
    public UnityEngine.UI.Text editPointNext;

    /// <summary>
    /// Throttles gamepad navigation: cleared after each move and set again 0.15 s later.
    /// </summary>
    bool canMove = true;
    /// <summary>
    /// Sibling index to restore on cancel; -1 means nothing to restore, and OnCancelClick then
    /// falls back to OnCancel.
    /// </summary>
    int iniinxex = -1;
    void Start()
    {
        if (editPointPrevGO != null)
        {
            editPointPrevGO.SetActive(false);
        }

        if (editPointNextGO != null)
        {
            editPointNextGO.SetActive(false);
        }
    }

    /// <summary>
    /// Adopts the UI camera of the first active TMonitor among the game's objects, skipped while
    /// the light game instance is missing or the game is still loading.
    /// </summary>
    private void OnEnable()
    {
        if (Game.instanceLight == null || Game.instance.loading) return;
        TMonitor monitor = (Game.instance.tObjects.Find(o=> o!=null && o as TMonitor != null && o.isActiveAndEnabled)) as TMonitor;
        if (monitor != null)
        {
            this.cameraUI = monitor.uiCam;
        }
    }

    /// <summary>
    /// Gamepad only, and only when the clip is draggable: starts an imitated drag and subscribes
    /// navigation, OK and cancel handlers until the drag ends.
    /// </summary>
    public void OnButtonClick()
    {
        if (this.dragHandlerClip.enabled && InputEventManager.IsGamePadControlled)
        {
            this.iniinxex = this.transform.GetSiblingIndex();
            this.dragHandlerClip.ImitateOnBeginDrag();
            // When the clip is still under its original parent after ImitateOnBeginDrag, iniinxex
            // stays -1 so a later cancel goes through OnCancel; otherwise the index after the drag
            // start is kept for OnCancelClick to restore.
            if (this.dragHandlerClip.originalParent == this.transform.parent)
            {
                this.iniinxex = -1;
            }
            else
            {
                this.iniinxex = this.transform.GetSiblingIndex();
            }

            if (GamepadGUIController.instance != null)
            {
                
                // Suspends panel navigation on the editor and hides the pad cursor while this clip
                // is being moved.
                GamepadGUIController.instance.EndPanel(videoManager.ui_video_editor.gameObject);
            }

            if (UIBoxCursorPad.instance)
            {
                UIBoxCursorPad.instance.ShowCursor(false);
            }

            AddListenersBeginDrag();

            // The arrow child is looked up by its instantiated name; a missing arrow only logs an
            // error and the drag continues.
            Transform controllerArrow = this.transform.Find("FlechaGamepad(Clone)");
            if (controllerArrow)
                controllerArrow.gameObject.SetActive(true);
            else
                Debug.LogError("Flecha NULL");

            videoManager.ui_video_editor.OnClipSelectionChange(true);
            return;
        }
        
    }

    /// <summary>
    /// With a recorded index, puts the clip back there, recalculates points and ends the drag with
    /// false instead of the true that OnCancel passes; with no recorded index it delegates to
    /// OnCancel.
    /// </summary>
    public void OnCancelClick() //Canceled by clip
    {
        if (this.dragHandlerClip.enabled && InputEventManager.IsGamePadControlled && this.iniinxex != -1)
        {
            this.transform.SetSiblingIndex(this.iniinxex);
            this.iniinxex = this.transform.childCount;
            this.videoManager.recalculatePoints();
            this.videoManager.ui_video_editor.UpdatePublishButton();
            this.dragHandlerClip.ImitateOnEndDrag(false);
            RemoveListenersEndDrag();
            if (GamepadGUIController.instance != null)
            {
                GamepadGUIController.instance.StartPanel(videoManager.ui_video_editor.gameObject);
            }

            videoManager.ui_video_editor.OnClipSelectionChange(false);
        }
        else if (iniinxex == -1)
        {
            this.OnCancel();
        }
    }

    /// <summary>
    /// These are static events, so each subscription here is undone by RemoveListenersEndDrag,
    /// which the OK and cancel handlers call when the drag ends.
    /// </summary>
    public void AddListenersBeginDrag()
    {
        InputEventManager.OnNavigateUINoRetard += this.OnNavigate;
        InputEventManager.OnCancel += this.OnCancelClick; 
        InputEventManager.OnOK += this.OnOk;
        InputEventManager.OnAlt2 += this.OnCancel;
    }

    public void RemoveListenersEndDrag()
    {
        InputEventManager.OnNavigateUINoRetard -= this.OnNavigate;
        InputEventManager.OnCancel -= this.OnCancelClick;
        InputEventManager.OnOK -= this.OnOk;
        InputEventManager.OnAlt2 -= this.OnCancel;
    }



    /// <summary>
    /// Moves the clip one sibling slot when left or right exceeds 0.15, clamped to the parent's
    /// children; e.g. at index 0 with left pressed, newIndex -1 is clamped back to 0.
    /// </summary>
    private void OnNavigate(float up, float down, float left, float right)
    {
        if (InputEventManager.IsGamePadControlled)
        {
            if (!canMove)
            {
                return;
            }

            int newIndex = this.transform.GetSiblingIndex();
            if (left > 0.15f)
            {
                newIndex -= 1;
            }
            else if (right > 0.15f)
            {
                newIndex += 1;
            }

            if (newIndex > this.transform.parent.childCount - 1)
                newIndex = this.transform.parent.childCount - 1;

            if (newIndex < 0)
                newIndex = 0;


            this.transform.SetSiblingIndex(newIndex);
            // The order changed, so the manager's scores and the publish button state are
            // refreshed.
            this.videoManager.recalculatePoints();
            this.videoManager.ui_video_editor.UpdatePublishButton();
            // Blocks further moves until the delayed callback re-enables them, so a held stick
            // moves at most one slot per 0.15 s.
            canMove = false;
            this.StartCoroutine(Utils.DelayedFunction(() => { canMove = true; }, 0.15f));
        }
    }

    /// <summary>
    /// Ends the imitated drag with the true flag and restarts panel navigation only after the
    /// controller's firstDelay.
    /// </summary>
    private void OnCancel()
    {
        if (InputEventManager.IsGamePadControlled)
        {
            this.dragHandlerClip.ImitateOnEndDrag(true);
            RemoveListenersEndDrag();
            if (GamepadGUIController.instance != null)
            {
                StartCoroutine(Utils.DelayedFunction(() =>
                {
                    GamepadGUIController.instance.StartPanel(videoManager.ui_video_editor.gameObject);
                }, GamepadGUIController.instance.firstDelay));
            }

            videoManager.ui_video_editor.OnClipSelectionChange(false);
        }
    }

    /// <summary>
    /// Confirms the clip's new place: clears the restore index, ends the drag, and moves the cursor
    /// to the first available clip, else the first effect, else the publish button.
    /// </summary>
    private void OnOk()
    {
        if (InputEventManager.IsGamePadControlled)
        {
            this.iniinxex = -1;
            this.dragHandlerClip.ImitateOnEndDrag(false);
            RemoveListenersEndDrag();
            if (GamepadGUIController.instance != null)
            {
                GamepadGUIController.instance.StartPanel(videoManager.ui_video_editor.gameObject);
            }

            if (!videoManager.ui_video_editor.MoveCursorToFirstClipAvailable() && !videoManager.ui_video_editor.MoveCursorToFirstEffectAvailable())
            {
                videoManager.ui_video_editor.MoveCursorToPublishVideo();
            }

            videoManager.ui_video_editor.OnClipSelectionChange(false);
        }
    }

    public void setVideoManager( VideoEditManager _vManager ) {
		this.videoManager = _vManager;
	}

	public void ChangeSituationIcon( Sprite icon )
    {
		situationIcon.sprite = icon;
	}

	/// <summary>
	/// Applies bonuses and returns through the ref parameters how far the clip's points exceed the
	/// card's base points; e.g. card 10 and data 14 after ApplyBonus gives incr1 = 4.
	/// </summary>
	public void IncrementSkillMultiplier( ref long incr1, ref long incr2 )
    {
		incr1 = 0;
		incr2 = 0;

		data.ApplyBonus();
		
		incr1 = data.Skill_points - card.Skill_points;
		incr2 = data.Skill2_points - card.Skill2_points;

		// Copies for the FX callbacks, because ref parameters cannot be captured by lambdas.
		long incr1_in = incr1; 	
		long incr2_in = incr2; 	

		// The value text always updates, but only a non-zero change animates, and only while the
		// cards-game popup is open.
		if( card.Skill > 0 ){

			skillValue.text = "" + data.Skill_points;

			if (incr1 != 0 && UIController.instance.activePopup != null && UIController.instance.activePopup as UIVideoCardsGame != null)
			{
				IEnumerator coroutine = StartFx(this.skillImageColor[0].gameObject, card.Skill - 1, () => {
					UIPanelTopPasosVideo.instance.AnimBubbleBox(card.Skill - 1, incr1_in);
				}, 0f);
				// Started on UIController, so deactivating this clip does not stop the effect.
				UIController.instance.StartCoroutine(coroutine);
			}
		}

		if( card.Skill2 > 0 ){

			skill2Value.text = "" + data.Skill2_points;

			if (incr2 != 0 && UIController.instance.activePopup != null && UIController.instance.activePopup as UIVideoCardsGame != null)
			{
				IEnumerator coroutine = StartFx(this.skillImageColor[1].gameObject, card.Skill2 - 1, () => {
					UIPanelTopPasosVideo.instance.AnimBubbleBox(card.Skill2 - 1, incr2_in);
				}, 0f);

				UIController.instance.StartCoroutine(coroutine);
			}
		}
	}

    

    


    /// <summary>
    /// Must run before the gamepad handlers and CheckCanBuy: binds data and card, keeps dragging
    /// off until CheckCanBuy allows it, and sets up up to two skill displays, cost, id and labels.
    /// </summary>
    public void Init( ClipData _data ){

        this.data = _data;
		this.card = data.card;
		if( card == null)
		{
			Debug.Log("clipmaker is null");
		}
		cardText.text = CardsDAO.GetCardName (card.Id);
		
		video_preview.texture = data.texture;

		dragHandlerClip = this.GetComponent<DragHandler>();
		dragHandlerClip.enabled = false;

		// Both skill backgrounds start hidden and are shown only for skills above 0.
		this.skillImageColor[0].gameObject.SetActive(false);
		this.skillImageColor[1].gameObject.SetActive(false); 

		if( card.Skill > 0 ){

			this.skillImageColor[0].gameObject.SetActive(true);

			skillIcon.gameObject.SetActive(true);
			skillValue.text = "" + data.Skill_points;
			// Card skills are 1-based, so skill 3 uses skillIcons[2] and skillColor[2].
			skillIcon.sprite = skillIcons[card.Skill-1];
			this.skillImageColor[0].sprite = this.skillColor[card.Skill - 1];

            // Animates the full point value after 0.5 s, whereas IncrementSkillMultiplier animates
            // only the bonus difference with no delay.
            if (data.Skill_points != 0 && UIController.instance.activePopup != null && UIController.instance.activePopup as UIVideoCardsGame != null)
            {
				IEnumerator coroutine = StartFx(this.skillImageColor[0].gameObject, card.Skill - 1, () => {
					UIPanelTopPasosVideo.instance.AnimBubbleBox(card.Skill - 1, data.Skill_points);
				}, 0.5f);

				UIController.instance.StartCoroutine(coroutine);
			}
			
		}else{
			skillValue.text = "";
			skillIcon.gameObject.SetActive(false);
		}

		if( card.Skill2 > 0 ){

			this.skillImageColor[1].gameObject.SetActive(true);

			skill2Icon.gameObject.SetActive(true);
			skill2Value.text = "" + data.Skill2_points;
			skill2Icon.sprite = skillIcons[card.Skill2-1];
			this.skillImageColor[1].sprite = this.skillColor[card.Skill2-1];
			if (data.Skill2_points != 0 && UIController.instance.activePopup != null && UIController.instance.activePopup as UIVideoCardsGame != null)
			{
				IEnumerator coroutine = StartFx(this.skillImageColor[1].gameObject, card.Skill2 - 1, () => {
					UIPanelTopPasosVideo.instance.AnimBubbleBox(card.Skill2 - 1, data.Skill2_points);
				}, 0.5f);
				UIController.instance.StartCoroutine(coroutine);
			}
		}else{
			skill2Value.text = "";
			skill2Icon.gameObject.SetActive(false);
		}

        if (copyrightIcon != null)
        {
            copyrightIcon.gameObject.SetActive(false);
        }

        this.renderPointsCost = data.cost;
		this.renderPoints.text = "" + data.cost;

        this.id = Utils.Md5Sum(data.Skill_points + data.out_val + data.in_val + UnityEngine.Random.Range(1111, 9999));

        this.ShowLabels();
    }

    /// <summary>
    /// Waits delay seconds, then asks UISpawner for an effect from origin to the score matching the
    /// 0-based skill type, handing _callback on; 0 green, 1 orange, 2 brown, 3 magenta, 4 blue,
    /// anything else green.
    /// </summary>
    private System.Collections.IEnumerator StartFx(GameObject origin, long type, ParticleFX.OnAnimFinish _callback, float delay)
    {
        yield return new WaitForSeconds(delay);
		GameObject destination = null;
		YoutubersEnums.FXType fxtype;
		switch (type)
        {
			case 0:
				destination = UIPanelTopPasosVideo.instance.GreenScore.gameObject;
				fxtype = FXType.green;
				break;
			case 1:
				destination = UIPanelTopPasosVideo.instance.OrangeScore.gameObject;
				fxtype = FXType.orange;

				break;

			case 2:
				destination = UIPanelTopPasosVideo.instance.BrownScore.gameObject;
				fxtype = FXType.brown;

				break;
			case 3:
				destination = UIPanelTopPasosVideo.instance.MagentaScore.gameObject;
				// The magenta score pairs with the violet effect type.
				fxtype = FXType.violet;

				break;
			case 4:
				destination = UIPanelTopPasosVideo.instance.BlueScore.gameObject;
				fxtype = FXType.blue;

				break;
			default:
				destination = UIPanelTopPasosVideo.instance.GreenScore.gameObject;
				fxtype = FXType.green;

				break;
		}
		UISpawner.StartGUIExpFX(origin, destination, fxtype, _callback);
        yield return null;
    }

    /// <summary>
    /// Shows the disabled overlay and blocks dragging whenever isAvailable fails, and reverses both
    /// when it passes.
    /// </summary>
    public void CheckCanBuy() {
		
		if(this.isAvailable()){

			if( this.disabledImage != null )
				this.disabledImage.SetActive(false);

			dragHandlerClip.enabled = true;

		}else{

			if( this.disabledImage != null )
				this.disabledImage.SetActive(true);

			dragHandlerClip.enabled = false;

		}
	}

	/// <summary>
	/// Fails when the cost exceeds the remaining render points or the timeline already holds
	/// MAX_CLIPS_IN_VIDEO clips; e.g. cost 3 with 2 points left fails, cost 2 with 2 left passes.
	/// </summary>
	public bool isAvailable(){

		// Check that we have enough points.
		if( renderPointsCost > videoManager.GetRestingRenderPoints() ){
			return false;
		}

		if( videoManager.GetClipCount() >= MAX_CLIPS_IN_VIDEO ){
			// Only X clips are allowed in a video. If there is not space, there is no chance.
            return false;
        }

		return true;
	}

	/// <summary>
	/// Labels are hidden through their shared parent, reached via element 0 of each array.
	/// </summary>
	public void HideLabels() {
		this.labels_out[0].transform.parent.gameObject.SetActive (false);
		this.labels_in[0].transform.parent.gameObject.SetActive (false);
	}
	public void ShowLabels() {

        if (editPointPrevGO != null)
        {
            editPointPrevGO.SetActive(false);
        }

        if (editPointNextGO != null)
        {
            editPointNextGO.SetActive(false);
        }

        if (copyrightIcon != null)
        {
            if (this.data.card.Copyright > 0)
            {
                copyrightIcon.gameObject.SetActive(true);
            }
            else
            {
                copyrightIcon.gameObject.SetActive(false);
            }
        }

        this.labels_out[0].transform.parent.gameObject.SetActive (true);
		this.labels_in[0].transform.parent.gameObject.SetActive (true);

		for( int i = 0; i < labels_out.Length; i++){
			
			if( this.data.out_val[i] == '1' ){
				this.labels_out[i].gameObject.SetActive( true );
			}else{
				this.labels_out[i].gameObject.SetActive( false );
			}

			if( this.data.in_val[i] == '1' ){
				this.labels_in[i].gameObject.SetActive( true );
				this.labels_in[i].color = this.label_normal_in;
			}else{
				this.labels_in[i].gameObject.SetActive( false );
			}

		}

	}

	public void ChangeToBinCursor() 
	{
		GameCursor.instance.SetCursor(GameCursor.CursorType.BIN, false);
    }
    public void ChangeToNormalCursor() 
    {
		GameCursor.instance.SetCursor(GameCursor.CursorType.GRAB, false);
    }

	
	/// <summary>
	/// Each frame in gamepad mode, shows the timeline move arrows only while this clip is being
	/// dragged and sits directly under the video manager.
	/// </summary>
	void Update()
	{
		if (InputEventManager.IsGamePadControlled && ArrowsMoveIntimeline != null)
		{
			if (dragHandlerClip != null && dragHandlerClip.dragging && this.videoManager.transform == this.transform.parent)
			{
                if (!ArrowsMoveIntimeline.activeSelf)
                {
					ArrowsMoveIntimeline.SetActive(true);
				}
			}
			else
            {
                if (ArrowsMoveIntimeline.activeSelf)
                {
					ArrowsMoveIntimeline.SetActive(false);
				}
			}
		}
    }

    /// <summary>
    /// Colours this clip's outputs coded 'r' as ko and the next clip's inputs coded 'v' as ok,
    /// resetting 'n' slots to normal; any other code keeps the current colour.
    /// </summary>
    public void applyCombinationLabels( ClipMaker next_clip ){
		for( int i = 0; i < labels_out.Length; i++){
			
			if( this.data.out_col[i] == 'r' ){
				this.labels_out[i].color = this.label_ko;
			}else if( this.data.out_col[i] == 'n' ){
				this.labels_out[i].color = this.label_normal_out;
			}
			
			if( next_clip.data.in_col[i] == 'v' ){
				next_clip.labels_in[i].color = this.label_ok;
			}else if( next_clip.data.in_col[i] == 'n' ){
				next_clip.labels_in[i].color = this.label_normal_in;
			}
		}

        this.editPointNext.text = "" + this.data.getCombinationPoints( next_clip.data );
    }

	/// <summary>
	/// Treats this clip as the first in the video: inputs coded 'a' take the start/end colour and
	/// editPointPrev shows the starting-clip points.
	/// </summary>
	public void applyStartingLabels(){
		for( int i = 0; i < labels_out.Length; i++){
			
			if( this.data.in_col[i] == 'a' ){
				this.labels_in[i].color = this.label_start_end;
			}else if( this.data.in_col[i] == 'n' ){
				this.labels_in[i].color = this.label_normal_in;
			}
						
		}
        this.editPointPrev.text = "" + this.data.getStartingClipPoints();

    }

	/// <summary>
	/// Counterpart of applyStartingLabels for the last clip, using outputs coded 'r' and the
	/// ending-clip points.
	/// </summary>
	public void applyEndingLabels(){
		for( int i = 0; i < labels_out.Length; i++){
			
			if( this.data.out_col[i] == 'r' ){
				this.labels_out[i].color = this.label_start_end;
			}else if( this.data.out_col[i] == 'n' ){
				this.labels_out[i].color = this.label_normal_out;
			}
						
		}

        this.editPointNext.text = "" + this.data.getEndingClipPoints();
    }

	/// <summary>
	/// Both transition resets simply redraw the labels through ShowLabels.
	/// </summary>
	public void resetLeftTransitions(){
		this.ShowLabels();
	}

	public void resetRightTransitions(){
		this.ShowLabels();
	}

	/// <summary>
	/// Returns every label to its neutral colour, hides the edit point badges, redraws the labels
	/// and refreshes the publish button.
	/// </summary>
	public void resetColors(){
        if(editPointPrevGO != null)
        {
			editPointPrevGO.SetActive(false);
        }

        if (editPointNextGO != null)
        {
            editPointNextGO.SetActive(false);
        }

        for ( int i = 0; i < labels_out.Length; i++){
			this.labels_out[i].color = this.label_normal_out;
			this.labels_in[i].color = this.label_normal_in;
		}
		this.ShowLabels();
		this.videoManager.ui_video_editor.UpdatePublishButton();
	}
}
