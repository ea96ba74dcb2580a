/*
 * Runs the closet screen, where the selected youtuber browses purchased clothing by section,
 * previews pieces on the 3D avatar and watches dress-code and dress-colour tallies change. In
 * builds currentPieces per cloth type, then FillData recounts the tallies from the equipped items,
 * sets the buttons and fills the current section through FillGeneric and FillBox. Each box's hover
 * handlers move the totals and paint green or red bar segments, and its click handler equips the
 * piece and sets a flag that Update turns into an animator trigger. The tallies live only in Text
 * components and are reread with int.Parse, so those texts must always hold integers.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;

public class UIClosetScreen : UIGenericScreen
{
	/// <summary>
	/// Template cloned once per listed piece by GetBoxItem, under trContent.
	/// </summary>
	public GameObject prefabEditorBoxItem;

	public ScrollRect scrollParent;
	public Transform trContent;

	/// <summary>
	/// Indexed by section number; FillData maps indices 0 to 6 to hat, torso, legs, shoes, glasses,
	/// neck and piercing, and RBClick uses its Length as the upper bound.
	/// </summary>
	public Button[] sectionsButtonsSelected;

	public Button shopButton;

	public Sprite iconParties;

	public Text sectionTitle;
	/// <summary>
	/// In resets this to 0; OnButtonSectionClicked does nothing when asked for the value already
	/// held.
	/// </summary>
	int current_section = 0;

	/// <summary>
	/// Built in In; FillGeneric indexes it directly, so every type a section can show must be among
	/// CustomizerDAO.ClothDataValuesHelper or the lookup throws.
	/// </summary>
	Dictionary<CustomizerDAO.ClothType, DAO.Cloth_items> currentPieces;

	/// <summary>
	/// Boxes currently on screen; emptyList destroys their GameObjects before a section is
	/// refilled.
	/// </summary>
	List<UICCEditorBox> shownItems = new List<UICCEditorBox>();

	/// <summary>
	/// Set by the Customize callback in the click handler and consumed by Update, which fires the
	/// trigger for typeToTrigger.
	/// </summary>
	bool triggerClothanimWhenPossible;
	CustomizerDAO.ClothType typeToTrigger;

	YoutuberController yc;
	PlayerCustomizer customizer;

	/// <summary>
	/// Working set of equipped pieces, one per Type; the click handler replaces the entry of the
	/// clicked type and the hover handlers search it for the piece being swapped out.
	/// </summary>
	List<DAO.Cloth_item> equippedClothItems = new List<DAO.Cloth_item>();

	[Header("Dresscode")]
	public List<Text> dresscodeTotals = new List<Text> ();
	/// <summary>
	/// Four entries each, index equal to the item's Dresscode_color or Dresscode minus one; the
	/// Totals texts hold running counts and the Sums texts show labels such as "(+1)" or "(-1)".
	/// </summary>
	public List<Text> dresscolorTotals = new List<Text> ();
	public List<Text> dresscodeSums = new List<Text>();
	public List<Text> dresscolorSums = new List<Text>();

	public Color neededDresscodeColorMakr;

	/// <summary>
	/// Neutral colour for the Sums labels, copied in FillData from the first dress-code total
	/// before any label is recoloured.
	/// </summary>
	Color startingColorSum;
	public Color colorGreen;
	public Color colorRed;

	public GameObject buttonStore;
	public GameObject buttonAccept;
	public GameObject buttonParty;
	public GameObject buttonCancelParty;
	public GameObject shophint;
	public GameObject eventhint;

	/// <summary>
	/// Each array is a row of segment images: the number of enabled segments shows a tally, and the
	/// sprite (Blue, Green or Red) marks kept, gained or lost points.
	/// </summary>
	public Image [] WhiteBar;
	public Image [] BlackBar;
	public Image [] GreenBar;
	public Image [] RedBar;
	public Image [] FormalBar;
	public Image [] InformalBar;
	public Image [] DisfrazBar;
	public Image [] SportBar;

	/// <summary>
	/// One star per code or colour; checkEvent shows the star at the event's value minus one.
	/// </summary>
	public Image [] DressCodeColorStars;
	public Image [] DressCodeStars;

	public Sprite Blue;
	public Sprite Green;
	public Sprite Red;

	/// <summary>
	/// Points each matching item adds to a tally; FillData raises it to 2 once the
	/// ActividadConEstilo progress element is reached, and nothing shown sets it back.
	/// </summary>
	int dressCodeTalentMultiplier = 1;


	public override void OnDisable ()
	{
		base.OnDisable ();
	}

	/// <summary>
	/// Destroys every shown box and empties the list so the next FillGeneric starts from an empty
	/// content area.
	/// </summary>
	void emptyList()
	{
		foreach (UICCEditorBox item in shownItems) {
			Destroy (item.gameObject);
		}
		shownItems.Clear();
	}

	public void reset()
	{
		emptyList();
	}

	UICCEditorBox lastItemSelected;

	/// <summary>
	/// Returns false when there is no future party; otherwise it prepares the dress-rule popup and
	/// stars for that event and returns true. Values -1 and 0 mean "no rule". Example: Dresscode 3
	/// and Dresscode_color 0 give the only-dresscode popup and show DressCodeStars[2].
	/// </summary>
	bool checkEvent ()
	{
		DAO.Event currentEvent = Game.instance.GetEngine ().youtuber.GetFutureParty ();

		if ( currentEvent == null )
			return false;

		DAO.Event_data eventData = EventDAO.GetEventData ((int)currentEvent.Id_event);

		// Runs after FillData has set the party buttons, so a videogames party ends up with the
		// cancel button hidden.
		if ( eventData.Type == (long)EVENT_TYPE.VideogamesParty )
			buttonCancelParty.SetActive (false);

		// Writes the fallback name onto the event object so the popup text has a title.
		if ( string.IsNullOrEmpty ( currentEvent.Name ) )
			currentEvent.Name = LocaleManager.getLiteral ("Event");

		// All stars are hidden first so only the current event's markers remain visible.
		for (int i = 0; i < DressCodeColorStars.Length; i++) {
			DressCodeColorStars [i].gameObject.SetActive (false);
		}

		for (int i = 0; i < DressCodeStars.Length; i++) {
			DressCodeStars [i].gameObject.SetActive (false);
		}

		if ( eventData.Dresscode != -1 && eventData.Dresscode != 0 )
		{
			if ( eventData.Dresscode_color != -1 && eventData.Dresscode_color != 0 ) 
			{
				UIController.instance.ShowGenericPopupHomoForced (LocaleManager.getLiteral("event_dress_title", "nameParty", currentEvent.Name.ToUpper()), LocaleManager.getLiteral("event_dress_bothCodecolor", "dresscode", LocaleManager.getLiteral("_dress_code_"+eventData.Dresscode).ToUpper(), "dresscolor", LocaleManager.getLiteral("_dress_code_color_"+eventData.Dresscode_color).ToUpper()), iconParties);


				// A colour rule with a code rule shows both stars; the colour value must be
				// between 1 and the star count.
				DressCodeColorStars[(int)eventData.Dresscode_color-1].gameObject.SetActive (true);
			}
			else 
			{
				UIController.instance.ShowGenericPopupHomoForced (LocaleManager.getLiteral("event_dress_title", "nameParty", currentEvent.Name.ToUpper()), LocaleManager.getLiteral("event_dress_onlyDresscode", "dresscode", LocaleManager.getLiteral("_dress_code_"+eventData.Dresscode).ToUpper()), iconParties);


			}
				
			DressCodeStars [(int)eventData.Dresscode-1].gameObject.SetActive (true);
		}
		else if ( eventData.Dresscode_color != -1 && eventData.Dresscode_color != 0  )
		{
			UIController.instance.ShowGenericPopupHomoForced (LocaleManager.getLiteral("event_dress_title", "nameParty", currentEvent.Name.ToUpper()), LocaleManager.getLiteral("event_dress_onlyDresscolor", "dresscolor", LocaleManager.getLiteral("_dress_code_color_"+eventData.Dresscode_color).ToUpper()), iconParties);
			DressCodeColorStars[(int)eventData.Dresscode_color-1].gameObject.SetActive (true);
		}
		return true;
	}

	#region GENERIC_FUNCTIONS_FOR_FILLING_CLOTH_PIECES
	/// <summary>
	/// Recomputes the whole screen from saved data: button mode, equipped list, tallies, section
	/// boxes, shop button and bars. It is called again on every section switch, so it also discards
	/// tally changes made by earlier hovers.
	/// </summary>
	protected override void FillData ()
	{
		// Returns early while the game is loading, before any UI is touched.
		if (Game.instance.loading)
			return;

		// Captured before the loop below recolours the labels, so it holds the designer-set colour
		// of the first total.
		startingColorSum = dresscodeTotals [0].color;

		// While the player's current order is the pre-party clothing step, store and accept are
		// swapped for the party and cancel-party buttons.
		if ( Game.instance.player[0].currentOrderQueue != null && Game.instance.player[0].currentOrderQueue.order == EOrderActions.OA_ClothingPreparty )
		{
			buttonStore.SetActive (false);
			buttonAccept.SetActive (false);
			buttonParty.SetActive (true);
			buttonCancelParty.SetActive (true);
		}
		else
		{
			buttonStore.SetActive (true);
			buttonAccept.SetActive (true);
			buttonParty.SetActive (false);
			buttonCancelParty.SetActive (false);
		}

		UIController.instance.uiGame.HideVideos();
		equippedClothItems.Clear();
		// The equipped list is reloaded from ClothDAO each time, replacing whatever the click
		// handlers had put in it.
		equippedClothItems.AddRange(ClothDAO.GetClothEquipped(Game.instance.GetEngine ().youtuber));

		if ( Game.instance.GetEngine().progress.CheckProgressElement( ProgressController.ProgressElement.ActividadConEstilo ) )
			dressCodeTalentMultiplier = 2;

		//Clean Text Dresscode
		for (int i = 0; i < dresscolorTotals.Count; i++) {
			// The loop bound is dresscolorTotals.Count but it writes all four lists, so they must
			// be at least that long.
			dresscodeSums[i].text = string.Empty;
			dresscodeSums[i].color = startingColorSum;
			dresscodeTotals [i].text = "0";

			dresscolorSums [i].text = string.Empty;
			dresscolorSums [i].color = startingColorSum;
			dresscolorTotals [i].text = "0";
		}

		// Each equipped item with a value from 1 to 4 adds dressCodeTalentMultiplier to its tally.
		// Example: two items with Dresscode_color 2 and multiplier 2 give dresscolorTotals[1] the
		// text "4".
		for (int i = 0; i < equippedClothItems.Count; i++) {
			int numb = 0;

			if ( equippedClothItems[i].Dresscode_color != -1 && 
				equippedClothItems[i].Dresscode_color != 0 && 
				equippedClothItems [i].Dresscode_color < 5 ) 
			{
				numb = int.Parse (dresscolorTotals [(int)equippedClothItems [i].Dresscode_color - 1].text) + dressCodeTalentMultiplier;
				dresscolorTotals [(int)equippedClothItems [i].Dresscode_color - 1].text = numb.ToString ();
			}
			if ( equippedClothItems[i].Dresscode != -1 && 
				equippedClothItems[i].Dresscode != 0 && 
				equippedClothItems [i].Dresscode < 5 ) 
			{
				numb = int.Parse (dresscodeTotals [(int)equippedClothItems [i].Dresscode - 1].text) + dressCodeTalentMultiplier;
				dresscodeTotals [(int)equippedClothItems [i].Dresscode - 1].text = numb.ToString ();
			}
		}
			
		// Only the button of the current section is selected and filled; the others stay
		// interactable so they can be clicked.
		for (int i = 0; i < sectionsButtonsSelected.Length; i++) {
			if (i == current_section) {
				sectionsButtonsSelected [i].Select ();

				if (current_section == 0) {
					FillGeneric (CustomizerDAO.ClothType.hat);
				} else if (current_section == 1) {
					FillGeneric (CustomizerDAO.ClothType.torso);
				} else if (current_section == 2) {
					FillGeneric (CustomizerDAO.ClothType.legs);
				} else if (current_section == 3) {
					FillGeneric (CustomizerDAO.ClothType.shoes);
				} else if (current_section == 4) {
					FillGeneric (CustomizerDAO.ClothType.glasses);
				} else if (current_section == 5) {
					FillGeneric (CustomizerDAO.ClothType.neck);
				} else if (current_section == 6) {
					FillGeneric (CustomizerDAO.ClothType.piercing);
				}
			} else {
				sectionsButtonsSelected [i].interactable = true;
			}
		}

		// The shop button shows only once the ClothShop progress element is reached and the screen
		// is not in pre-party mode.
		if ( !Game.instance.loading && Engine.Get().progress.CheckProgressElement( ProgressController.ProgressElement.ClothShop )  ){

			if ( Game.instance.player[0].currentOrderQueue != null && Game.instance.player[0].currentOrderQueue.order == EOrderActions.OA_ClothingPreparty )
			{
				if (shopButton != null) {
					shopButton.gameObject.SetActive (false);
				}
			}
			else if (shopButton != null) {
				shopButton.gameObject.SetActive (true);
			}
		}
		else if (shopButton != null) {
			shopButton.gameObject.SetActive (false);
		}

		//Contar Barritas Marca Dresscode Colores
		fillbars (WhiteBar, int.Parse (dresscolorTotals [0].text));
		fillbars (BlackBar, int.Parse (dresscolorTotals [1].text));
		fillbars (RedBar, int.Parse (dresscolorTotals [2].text));
		fillbars (GreenBar, int.Parse (dresscolorTotals [3].text));
		fillbars (FormalBar, int.Parse (dresscodeTotals [0].text));
		fillbars (InformalBar, int.Parse (dresscodeTotals [1].text));
		fillbars (DisfrazBar, int.Parse (dresscodeTotals [2].text));
		fillbars (SportBar, int.Parse (dresscodeTotals [3].text));
	}

	/// <summary>
	/// Builds one box for a piece: chooses and tints its icon, then wires the click, pointer-enter
	/// and pointer-exit handlers that drive the preview and the tallies.
	/// </summary>
	private void FillBox (DAO.Cloth_item iItemNC, CustomizerDAO.ClothType _type)
	{
		UICCEditorBox box = GetBoxItem ();

		string storeIconPath = "store_";
		if ( iItemNC != null )
			storeIconPath = iItemNC.Store_icon_path;
	
		string loadIconPath = "Store/Cloth/" + iItemNC.Store_icon_path;

		// A missing icon path falls back to a per-type empty placeholder; torso, legs and shoes
		// have no placeholder and keep the path built above.
		if (storeIconPath == string.Empty || storeIconPath == "store_") {
			if (_type == CustomizerDAO.ClothType.hair) {
				loadIconPath = "Store/Cloth/store_hair_b_empty";
			} else if (_type == CustomizerDAO.ClothType.beard) {
				loadIconPath = "Store/Cloth/store_beard_m_00_empty";
			} else if (_type == CustomizerDAO.ClothType.glasses) {
				loadIconPath = "Store/Cloth/store_comple_gafas_b_00_empty";
			} else if (_type == CustomizerDAO.ClothType.hat) {
				loadIconPath = "Store/Cloth/store_hat_b_00_empty";
			} else if (_type == CustomizerDAO.ClothType.neck) {
				loadIconPath = "Store/Cloth/store_neck_b_00_empty";
			} else if (_type == CustomizerDAO.ClothType.piercing) {
				loadIconPath = "Store/Cloth/store_piercing_b_empty";
			}
		}

		box.image.sprite = AssetsLoader.Instance.GetImage (loadIconPath, string.Empty).sprite;
		box.image.color = Color.white;

		Color[] colors = CustomizerDAO.GetColors (_type, (AvatarData.ESex)iItemNC.Sex, (int)iItemNC.Model, (int)iItemNC.Variation);
		// The tint is applied only when the piece's Color is a valid index into the palette for
		// its sex, model and variation; otherwise the icon stays white.
		if (colors != null && iItemNC.Color >= 0 && iItemNC.Color < colors.Length) {
			box.image.color = new Color (colors [iItemNC.Color].r, colors [iItemNC.Color].g, colors [iItemNC.Color].b, 1);
		}

		// Click handler: receives the piece, previews it on the avatar, makes it the equipped
		// entry for its type and redraws the bars. Nothing is saved until OnButtonAccept.
		box.Fill (iItemNC, ( object data ) => {

			DAO.Cloth_item theItem_selected= (DAO.Cloth_item)data;

			if (theItem_selected == null) {
				if ( iItemNC != null )
					Debug.LogError ("The cloth data does not exist! ->" + iItemNC.Id);
				else
					Debug.LogError ("The cloth data does not exist! -> Nothing!!!");
				return;
			}

			// Re-enables the previously chosen box's button before this box becomes the tracked
			// one.
			if ( lastItemSelected != null)
				lastItemSelected.button.interactable = true;
			
			lastItemSelected = box;

			//Change the 3D model
			yc.avatar.SetPiece (_type, (int)theItem_selected.Model);
			yc.avatar.SetVariation (_type, (int)theItem_selected.Variation);
			yc.avatar.SetColor (_type, (int)theItem_selected.Color);
			// Find returns null when no piece of this type is equipped, and List.Remove(null) then
			// does nothing, so the list still ends with exactly one entry for the type.
			equippedClothItems.Remove (equippedClothItems.Find (c => c.Type==(int)_type));
			equippedClothItems.Add (theItem_selected);

			try
			{
				// The callback only raises the flag; Update fires the animator trigger once the
				// customizer's basic animators exist.
				customizer.Customize(yc.avatar, delegate {
					triggerClothanimWhenPossible = true;
					typeToTrigger = _type;
				});
			}
			catch(Exception e)
			{
				// Errors from Customize are logged with the piece details so the label and bar
				// updates below still run.
				Debug.Log ("Piece: "+_type+" Model: "+theItem_selected.Model+" Variation: "+theItem_selected.Variation+" Color:"+theItem_selected.Color);
				Debug.LogError (e.Message);
				Debug.LogError (e.StackTrace);
			}

			//Itero para comparar y poner color en los números
			for (int i = 0; i < dresscolorTotals.Count; i++) {

				// No tally is recounted here: the pointer-enter handler has already moved the
				// totals to include this piece, so redrawing from them shows the new outfit.
				dresscodeSums[i].text = string.Empty;
				dresscodeSums[i].color = startingColorSum;
				dresscolorSums[i].text = string.Empty;
				dresscolorSums[i].color = startingColorSum;
			}

			//Contar Barritas Marca Dresscode Colores
			fillbars (WhiteBar, int.Parse (dresscolorTotals [0].text));
			fillbars (BlackBar, int.Parse (dresscolorTotals [1].text));
			fillbars (RedBar, int.Parse (dresscolorTotals [2].text));
			fillbars (GreenBar, int.Parse (dresscolorTotals [3].text));
			fillbars (FormalBar, int.Parse (dresscodeTotals [0].text));
			fillbars (InformalBar, int.Parse (dresscodeTotals [1].text));
			fillbars (DisfrazBar, int.Parse (dresscodeTotals [2].text));
			fillbars (SportBar, int.Parse (dresscodeTotals [3].text));

		}, equippedClothItems);

		// Pointer enter previews a swap: the equipped piece of the same Type is taken out of the
		// totals, the hovered piece is added, and the labels and bars show the difference.
		box.SetPointerEnter( ( object data) => {
			DAO.Cloth_item theItem_selected= (DAO.Cloth_item)data;

			DAO.Cloth_item itemEquipped = null;
			for (int i = 0; i < equippedClothItems.Count; i++) {
				if ( equippedClothItems[i].Type == theItem_selected.Type ){
					itemEquipped = equippedClothItems[i];
					break;
				}
			}
			checkDressCodeColorTexts( itemEquipped, theItem_selected);
			checkDressCodeTexts(itemEquipped, theItem_selected);
		});
		// Pointer exit swaps the roles to undo the preview. If the piece was clicked while
		// hovered, the lookup now finds it as equipped, so subtract and add cancel and the click's
		// totals remain. Example: multiplier 1, colour 1 equipped, hover colour 3: totals[0] goes
		// 2 to 1 and totals[2] 0 to 1; leaving without a click restores 2 and 0.
		box.SetPointerExit ( (object data) => {
			DAO.Cloth_item theItem_selected= (DAO.Cloth_item)data;

			DAO.Cloth_item itemEquipped = null;
			for (int i = 0; i < equippedClothItems.Count; i++) {
				if ( equippedClothItems[i].Type == theItem_selected.Type ){
					itemEquipped = equippedClothItems[i];
					break;
				}
			}
			// Resets the preview colours first: red segments turn blue and green ones are disabled
			// before the labels are cleared.
			allBarBlue (WhiteBar);
			allBarBlue (BlackBar);
			allBarBlue (GreenBar);
			allBarBlue (RedBar);
			allBarBlue (FormalBar);
			allBarBlue (InformalBar);
			allBarBlue (DisfrazBar);
			allBarBlue (SportBar);
			checkDressCodeColorTexts( theItem_selected, itemEquipped, false);
			checkDressCodeTexts(theItem_selected, itemEquipped, false);
		});
		shownItems.Add (box);
	}

	/// <summary>
	/// Rebuilds the list for one type with one box per purchased piece and sets the title from the
	/// locale key "name_" plus the type name.
	/// </summary>
	void FillGeneric(CustomizerDAO.ClothType _type)
	{
		emptyList();

		DAO.Cloth_items cloth = currentPieces[_type];

		for (int i = 0; i < cloth.Count; i++) {
			DAO.Cloth_item c = cloth[i];
			FillBox (c, _type);
		}
			
		sectionTitle.text = LocaleManager.getLiteral ( "name_"+_type.ToString() ).ToUpper();
	}
	#endregion

	#region DRESSCODE_FUNCTIONS
	//Logica for showing the text about +3, -1...
	void checkDressCodeColorTexts( DAO.Cloth_item itemEquipped, DAO.Cloth_item theItem_selected, bool isEntering = true )
	{
		int itemEquippedIdx = -1;
		int itemSelectedColorIdx = -1;

		int numb = 0;
		//Itero para comparar y poner color en los números

		if ( itemEquipped.Dresscode_color != -1 &&
			itemEquipped.Dresscode_color != 0 &&
			itemEquipped.Dresscode_color < 5) 
		{
			numb = int.Parse (dresscolorTotals [(int)itemEquipped.Dresscode_color-1].text) - dressCodeTalentMultiplier;
			dresscolorTotals [(int)itemEquipped.Dresscode_color-1].text = numb.ToString ();

			itemEquippedIdx = (int)itemEquipped.Dresscode_color - 1;
		}

		if ( theItem_selected.Dresscode_color != -1 &&
			theItem_selected.Dresscode_color != 0 &&
			theItem_selected.Dresscode_color < 5) 
		{
			numb = int.Parse (dresscolorTotals [(int)theItem_selected.Dresscode_color-1].text) + dressCodeTalentMultiplier;
			dresscolorTotals [(int)theItem_selected.Dresscode_color-1].text = numb.ToString ();

			itemSelectedColorIdx = (int)theItem_selected.Dresscode_color - 1;
		}

		// Both indices at -1, or both the same, leave the labels untouched even though the totals
		// were already adjusted.
		if ( itemEquippedIdx != itemSelectedColorIdx && isEntering ) 
		{
			if ( itemSelectedColorIdx != -1 ) {
				dresscolorSums [itemSelectedColorIdx].text = "(+"+dressCodeTalentMultiplier+")";
				dresscolorSums [itemSelectedColorIdx].color = colorGreen;
				fillWithColor (theItem_selected, dressCodeTalentMultiplier, true);
			}

			if ( itemEquippedIdx != -1 ) {
				dresscolorSums [itemEquippedIdx].text = "(-"+dressCodeTalentMultiplier+")";
				dresscolorSums [itemEquippedIdx].color = colorRed;
				fillWithColor (itemEquipped, dressCodeTalentMultiplier, false);
			}
		}
		else if ( !isEntering ) 
		{
			//cleaning and return to default
			if ( itemEquippedIdx != -1 ) {
				dresscolorSums[itemEquippedIdx].text = string.Empty;
				dresscolorSums [itemEquippedIdx].color = startingColorSum;
			}
			if ( itemSelectedColorIdx != -1 ) {
				dresscolorSums[itemSelectedColorIdx].text = string.Empty;
				dresscolorSums [itemSelectedColorIdx].color = startingColorSum;
			}
		}
	}

	/// <summary>
	/// Keeps the kept segments and drops the previewed gains: enabled non-green segments become
	/// Blue, and green or already disabled ones are disabled.
	/// </summary>
	void allBarBlue( Image [] bar )
	{
		for (int i = 0; i < bar.Length; i++) {
			if ( bar [i].enabled && bar [i].sprite != Green)
				bar [i].sprite = Blue;
			else
				bar [i].enabled = false;
		}
	}

	//dresscolor logic
	void fillWithColor(DAO.Cloth_item itemEquipped, int tempNumber, bool add)
	{
		if (itemEquipped.Dresscode_color >= 1 && itemEquipped.Dresscode_color <= 4) {
			switch ((int)itemEquipped.Dresscode_color -1) {
			case 0:
				if (add)
					AddGreen (WhiteBar, tempNumber);
				else
					SubRed( WhiteBar, tempNumber);		
				break;
			case 1:
				if (add)
					AddGreen (BlackBar, tempNumber);
				else
					SubRed( BlackBar, tempNumber);	
				break;
			case 2:
				if (add)
					AddGreen (RedBar, tempNumber);
				else
					SubRed( RedBar, tempNumber);	
				break;
			case 3:
				if (add)
					AddGreen (GreenBar, tempNumber);
				else
					SubRed( GreenBar, tempNumber);	
				break;
			}
		}
	}

	//dresscode logic
	void fillWithColorDesscode(DAO.Cloth_item itemEquipped, int tempNumber, bool add)
	{
		if (itemEquipped.Dresscode >= 1 && itemEquipped.Dresscode <= 4) {
			switch ((int)itemEquipped.Dresscode -1) {
			case 0:
				if (add)
					AddGreen (FormalBar, tempNumber);
				else
					SubRed( FormalBar, tempNumber);		
				break;
			case 1:
				if (add)
					AddGreen (InformalBar, tempNumber);
				else
					SubRed( InformalBar, tempNumber);	
				break;
			case 2:
				if (add)
					AddGreen (DisfrazBar, tempNumber);
				else
					SubRed( DisfrazBar, tempNumber);	
				break;
			case 3:
				if (add)
					AddGreen (SportBar, tempNumber);
				else
					SubRed( SportBar, tempNumber);	
				break;
			}
		}
	}

	//All logic functions and barrits interactions
	void fillbars( Image [] bar, int numberBlue)
	{
		clean (bar);
		fillBar (bar, numberBlue);
	}

	void clean( Image [] bar )
	{
		for (int i = 0; i < bar.Length; i++) {
			if (i < bar.Length) {
				bar [i].enabled = false;
				bar [i].sprite = Blue;
			}
		}
	}

	void fillBar( Image [] bar, int number )
	{
		// Counts above the bar length are capped at its segments; zero or negative counts show
		// none.
		for (int i = 0; i < number; i++) {
			if ( i < bar.Length ) {
				bar [i].enabled = true;
				bar [i].sprite = Blue;
			}
		}
	}

	/// <summary>
	/// Starts at the first disabled segment and paints numbersecond segments green, stopping at the
	/// end of the bar. Example: five segments with three enabled and a gain of 2 turns segments 3
	/// and 4 green. With every segment enabled, firstEmpty stays 0 and painting starts at the first
	/// segment.
	/// </summary>
	void AddGreen( Image [] bar , int numbersecond)
	{
		int firstEmpty = 0;
		for (int i = 0; i < bar.Length; i++) {
			if ( (i < bar.Length) && (!bar [i].enabled) ) {
				firstEmpty = i;
				break;
			}
		}

		for (int i = firstEmpty; i < firstEmpty+numbersecond; i++) {
			if ( i < bar.Length ) {
				if ( (i < bar.Length) ) {
					bar [i].enabled = true;
					bar [i].sprite = Green;
				}
			}
		}
	}

	/// <summary>
	/// Paints red the last numbersecond enabled segments before the first disabled one, never below
	/// index 0. Example: four enabled and a loss of 2 recolour segments 2 and 3. With every segment
	/// enabled, firstEmpty is 0 and nothing is painted.
	/// </summary>
	void SubRed ( Image [] bar , int numbersecond)
	{
		int firstEmpty = 0;
		for (int i = 0; i < bar.Length; i++) {
			if ( (i < bar.Length) && (!bar [i].enabled) ) {
				firstEmpty = i;
				break;
			}
		}

		int subnumb = System.Math.Max(firstEmpty - numbersecond, 0);

		for (int i = subnumb; i < firstEmpty; i++) {
			if ( i < bar.Length ) {
				bar [i].enabled = true;
				bar [i].sprite = Red;
			}
		}
	}

	/// <summary>
	/// Dress-code counterpart of checkDressCodeColorTexts: same moves on dresscodeTotals and
	/// dresscodeSums, with bars drawn by fillWithColorDesscode.
	/// </summary>
	void checkDressCodeTexts(DAO.Cloth_item itemEquipped, DAO.Cloth_item theItem_selected, bool isEntering = true )
	{
		int itemEquippedIdx = -1;
		int itemSelectedDCIdx = -1;
		int numb = 0;
		//Itero para comparar y poner color en los números
		if ( itemEquipped.Dresscode != -1 &&
			itemEquipped.Dresscode != 0 &&
			itemEquipped.Dresscode < 5) 
		{
			numb = int.Parse (dresscodeTotals [(int)itemEquipped.Dresscode-1].text) - dressCodeTalentMultiplier;
			dresscodeTotals [(int)itemEquipped.Dresscode-1].text = numb.ToString ();

			itemEquippedIdx = (int)itemEquipped.Dresscode - 1;
		}

		if ( theItem_selected.Dresscode != -1 &&
			theItem_selected.Dresscode != 0 &&
			theItem_selected.Dresscode < 5) 
		{
			numb = int.Parse (dresscodeTotals [(int)theItem_selected.Dresscode-1].text) + dressCodeTalentMultiplier;
			dresscodeTotals [(int)theItem_selected.Dresscode-1].text = numb.ToString ();

			itemSelectedDCIdx = (int)theItem_selected.Dresscode - 1;
		}

		if ( itemEquippedIdx != itemSelectedDCIdx && isEntering ) 
		{
			if ( itemSelectedDCIdx != -1 ) {
				dresscodeSums [itemSelectedDCIdx].text = "(+"+dressCodeTalentMultiplier+")";
				dresscodeSums [itemSelectedDCIdx].color = colorGreen;
				fillWithColorDesscode (theItem_selected, dressCodeTalentMultiplier, true);
			}

			if ( itemEquippedIdx != -1 ) {
				dresscodeSums [itemEquippedIdx].text = "(-"+dressCodeTalentMultiplier+")";
				dresscodeSums [itemEquippedIdx].color = colorRed;
				fillWithColorDesscode (itemEquipped, dressCodeTalentMultiplier, false);
			}
		}
		else if ( !isEntering ) 
		{
			//cleaning
			if ( itemEquippedIdx != -1 ) {
				dresscodeSums [itemEquippedIdx].text = string.Empty;
				dresscodeSums [itemEquippedIdx].color = startingColorSum;
			}
			if ( itemSelectedDCIdx != -1 ) {
				dresscodeSums[itemSelectedDCIdx].text = string.Empty;
				dresscodeSums [itemSelectedDCIdx].color = startingColorSum;
			}
		}
	}
	#endregion


	void Update()
	{
		// Waits until the customizer has basic animators; the flag is then cleared on this first
		// check whatever the outcome.
		if (triggerClothanimWhenPossible && customizer.animatorsBasic.Count > 0) {
			triggerClothanimWhenPossible = false;
			bool waitForAnimsFinish = true;

			Animator[] animsBasic = customizer.animatorsBasic.ToArray ();

			for (int i = 0; i < animsBasic.Length; i++) {
				AnimatorStateInfo stateInfo = animsBasic [i].GetCurrentAnimatorStateInfo (0);
				// If any animator is already playing a change clip, no trigger is sent for this
				// change.
				if( stateInfo.shortNameHash == Animator.StringToHash ("anim_changeLegs") ||
					stateInfo.shortNameHash == Animator.StringToHash ("anim_changeShoes") ||
					stateInfo.shortNameHash == Animator.StringToHash ("anim_changeTorso") ||
					stateInfo.shortNameHash == Animator.StringToHash ("anim_changeHair")){
					waitForAnimsFinish = false;
				}
			}

			if (waitForAnimsFinish) {
				// Only torso, legs, shoes and hat have triggers; hat uses "changed_hair", and
				// other types end without an animation.
				if (typeToTrigger == CustomizerDAO.ClothType.torso) {
					for (int i = 0; i < animsBasic.Length; i++) {
						animsBasic [i].SetTrigger ("changed_torso");
					}
				} else if (typeToTrigger == CustomizerDAO.ClothType.legs) {
					for (int i = 0; i < animsBasic.Length; i++) {
						animsBasic [i].SetTrigger ("changed_legs");
					}
				} else if (typeToTrigger == CustomizerDAO.ClothType.shoes) {
					for (int i = 0; i < animsBasic.Length; i++) {
						animsBasic [i].SetTrigger ("changed_shoes");
					}
				} else if (typeToTrigger == CustomizerDAO.ClothType.hat) {
					for (int i = 0; i < animsBasic.Length; i++) {
						animsBasic [i].SetTrigger ("changed_hair");
					}
				}
			}
		}
	}

	#region BUTTONS
	/// <summary>
	/// Switching section closes any popup and rebuilds the screen through FillData; then, through
	/// Utils.DelayedFunction, gamepad focus is reset and moved to the first box when the section
	/// has any.
	/// </summary>
	public void OnButtonSectionClicked(int i)
	{
		UIController.instance.ClosePopupForced ();
		if (i == current_section)
			return;

		current_section = i;
		FillData();
		StartCoroutine (Utils.DelayedFunction (() => {
			GamepadGUIController.instance.ResetPanel ();
			if (shownItems.Count > 0)
				GamepadGUIController.instance.SetFirstItem (shownItems [0].GetComponent<UnityEngine.UI.Button> ());
		}, 0));
	}

	/// <summary>
	/// Discards the preview: it returns early while the gamepad is inside an item, the game is
	/// paused or a tutorial is active; otherwise it restores the youtuber's stored pieces,
	/// re-customizes the model and restores videos and colliders before Out.
	/// </summary>
	public void OnButtonClose()
	{
		UIController.instance.ClosePopupForced ();
		if ( (GamepadGUIController.instance != null && GamepadGUIController.instance.InItem(gameObject)) || UIController.instance.IsPauseActive() )
			return;

		if ( Engine.Get ().tutorial.istutorialActive )
			return;

		//Change the 3D model back to original
		yc.avatar.BackToOriginalPieces ((int)yc.data.Id);
		if (customizer != null) {
			customizer.Customize (yc.avatar);
		}

		UIController.instance.uiGame.ShowVideos();
		PlayerStateManager p = Game.instance.GetPlayerFromId (Engine.Get().youtuberSelected);
		p.SetUpColliders ();

		Out ();
	}

	/// <summary>
	/// Keeps the preview: yc.Save stores the current outfit, then the screen closes and colliders,
	/// renderers and the offset attributes are refreshed from it.
	/// </summary>
	public void OnButtonAccept()
	{
		UIController.instance.ClosePopupForced ();
		if (UIController.instance.IsPauseActive())
			return;				
		
		yc.Save ();

		Out ();
		UIController.instance.uiGame.ShowVideos();
		PlayerStateManager p = Game.instance.GetPlayerFromId (Engine.Get ().youtuberSelected);
		p.SetUpColliders ();
		p.UpdateRenderers ();

		Game.instance.GetEngine().youtuber.SetOffsetAttributes();
	}

	/// <summary>
	/// Asks for confirmation and, on yes, cancels every queued pre-party or go-party order, closes
	/// the screen, marks the future event unpaid, reports it to the event system and clears the
	/// future party.
	/// </summary>
	public void OnButtonCancelParty ()
	{
		if (UIController.instance.popBi.isVisible)
			return;

		UIController.instance.ClosePopupForced ();
		if ( UIController.instance.IsPauseActive() )
			return;

		UIController.instance.ShowConfirmPopup( LocaleManager.getLiteral("_CancelParty"), LocaleManager.getLiteral("_aceptar"), LocaleManager.getLiteral("_cancelar"),
			(bool ok) => {
				if ( ok ) {

					PlayerStateManager p = Game.instance.GetPlayerFromId (Engine.Get ().youtuberSelected);

					List<OrderQueue> queue = p.actionQueue.FindAll (o => o.order == EOrderActions.OA_ClothingPreparty || o.order == EOrderActions.OA_GoParty);

					for (int i = 0; i < queue.Count; i++) {
						p.CancelCurrentAction (queue [i].id);
					}
					OnButtonClose ();
					DAO.Event currentEvent = Engine.Get().youtuber.GetFutureParty();

					if (currentEvent != null)
					{
						currentEvent.Payed = 0;
						currentEvent.Save();

						Game.instance.GetEngine().events.PlayerAssistedToEvent((int)currentEvent.Id);
						// Trophies gala events also complete pending prizes through
						// SubscriberTrophies.
						if ( currentEvent.Id_event == (long)EVENT_TYPE.TrophiesGala )
							SubscriberTrophies.SetCompletePendingPrized ();

						DAO.Event_data eventData = EventDAO.GetEventData ((int)currentEvent.Id_event);
						if ( eventData != null ) 
						{
							if (eventData.Type == (long)EVENT_TYPE.SmallConcert || eventData.Type == (long)EVENT_TYPE.MediumConcert || eventData.Type == (long)EVENT_TYPE.BigConcert) 
							{
								DAO.Concert_data concert = ConcertDAO.GetConcertById((int)currentEvent.Param1);

								// For a concert with Id_organizer -1 and Is_game 1, the amount
								// from ConcertDAO.getMoneySpent is added back to the player's
								// money.
								if (concert.Id_organizer == -1 && currentEvent.Is_game == 1) {
									float moneySpend = ConcertDAO.getMoneySpent (concert);
									Engine.Get().AddMoney ((int)moneySpend);
								}
							}
						}
					}
					Game.instance.GetEngine().youtuber.SetFutureParty(null);

					Engine.Get().narrativa.OnLoadSceneEvent();
					Game.instance.player[0].root_animator_player.Play("Idle.anim_stand_idle");
				}
			}
		);
	}
	#endregion

	#region SCREEN_Functions
	public void ScrollDown()
	{

	}

	public void ScrollUp()
	{

	}

	/// <summary>
	/// base.In is called without the callback, which is invoked only after the screen is set up.
	/// Selecting youtuber 0 happens before the loading check.
	/// </summary>
	public override void In(delegate_InFinished callback = null)
	{
		base.In();

		Engine.Get().SelectYoutuberAt(0);

		if ( Game.instance.loading )
			return;
		
		//Getting data for the avatar closet
		currentPieces = new Dictionary<CustomizerDAO.ClothType, DAO.Cloth_items>();

		// The piece lists are filtered by the youtuber's sex and by what the savegame shows as
		// purchased.
		PlayerStateManager p = Game.instance.GetPlayerFromId( Engine.Get().youtuberSelected );
		yc = p.youtuber;
		customizer = p.customizer;

		CustomizerDAO.ClothType clothType;
		for (int i = 0; i < CustomizerDAO.ClothDataValuesHelper.Length; i++) {
			clothType = CustomizerDAO.ClothDataValuesHelper[i];
			DAO.Cloth_items cloth = ClothDAO.GetClothPurchased(clothType, true, (int)yc.data.Sex, Engine.GetSavegame());
			currentPieces.Add(clothType, cloth);
		}

		//Update the view to show the avatar closet
		current_section = 0;
		// FillData must run before checkEvent, since checkEvent can hide the cancel button that
		// FillData shows.
		FillData();

		bool isEvent = checkEvent ();
		// Event mode binds Alt1 to accept and Cancel to cancelling the party; otherwise Alt2 opens
		// the store and Cancel closes. Out removes both sets, and removing an unsubscribed handler
		// is a no-op.
		if ( isEvent ) {
			if( shophint != null )
				shophint.SetActive (false);
			if( eventhint != null )
				eventhint.SetActive (true);
			
			InputEventManager.OnAlt1 += XAction;
			InputEventManager.OnCancel += OnButtonCancelParty;
		} else {
			if( shophint != null && Game.instance.GetEngine().progress.CheckProgressElement( ProgressController.ProgressElement.ClothShop ))
				shophint.SetActive (true);
			else if( shophint != null )
				shophint.SetActive (false);

			if( eventhint != null )
				eventhint.SetActive (false);
			
			InputEventManager.OnAlt2 += YAction;
			InputEventManager.OnCancel += OnButtonClose;
		}

		InputEventManager.OnTabRight += RBClick;
		InputEventManager.OnTabLeft += LBClick;
		if ( callback != null )
		{
			callback();
		}

		UIController.instance.uiGame.EnableHUDMobile (false);
	}

	/// <summary>
	/// Closes popups and, when not loading, cancels the player's current order and checks the
	/// closet achievement before input handlers are released.
	/// </summary>
	public override void Out(delegate_OutFinished callback = null)
	{
		base.Out();
		UIController.instance.ClosePopupForced ();

		if (!Game.instance.loading) {
			UIController.instance.uiGame.ShowVideos ();

			if ( Game.instance.player [0].currentOrderQueue != null )
				Game.instance.player [0].CancelCurrentAction ();

			#region Achievement Yo Futuro
			YoutuberController oldMeController = Narrativa.GetOldMeController ();
			YoutuberController youtuber = Engine.Get().youtuber;

			DAO.Avatar_piece torso_oldme = oldMeController.avatar.GetPiece (CustomizerDAO.ClothType.torso);
			DAO.Avatar_piece legs_oldme = oldMeController.avatar.GetPiece (CustomizerDAO.ClothType.legs);
			DAO.Avatar_piece glasses_oldme = oldMeController.avatar.GetPiece (CustomizerDAO.ClothType.glasses);
			DAO.Avatar_piece hat_oldme = oldMeController.avatar.GetPiece (CustomizerDAO.ClothType.hat);
			DAO.Avatar_piece neck_oldme = oldMeController.avatar.GetPiece (CustomizerDAO.ClothType.neck);

			DAO.Avatar_piece torso_mc = youtuber.avatar.GetPiece (CustomizerDAO.ClothType.torso);
			DAO.Avatar_piece legs_mc = youtuber.avatar.GetPiece (CustomizerDAO.ClothType.legs);
			DAO.Avatar_piece glasses_mc = youtuber.avatar.GetPiece (CustomizerDAO.ClothType.glasses);
			DAO.Avatar_piece hat_mc = youtuber.avatar.GetPiece (CustomizerDAO.ClothType.hat);
			DAO.Avatar_piece neck_mc = youtuber.avatar.GetPiece (CustomizerDAO.ClothType.neck);

			bool unlockAchievement = true;
			// The achievement unlocks only when torso, legs, glasses, hat and neck all share
			// Id_cloth with the old-me controller's avatar from Narrativa.
			if (torso_mc.Id_cloth != torso_oldme.Id_cloth)
				unlockAchievement = false;
			if (legs_mc.Id_cloth != legs_oldme.Id_cloth)
				unlockAchievement = false;
			if (glasses_mc.Id_cloth != glasses_oldme.Id_cloth)
				unlockAchievement = false;
			if (hat_mc.Id_cloth != hat_oldme.Id_cloth)
				unlockAchievement = false;
			if (neck_mc.Id_cloth != neck_oldme.Id_cloth)
				unlockAchievement = false;

			if (unlockAchievement)
				Logros.Unlock (Logros.LogroID.ACH_YO_FUTURO);
			#endregion

			UIController.instance.uiGame.EnableHUDMobile (true);
		}


		InputEventManager.OnTabRight -= RBClick;
		InputEventManager.OnTabLeft -= LBClick;
		InputEventManager.OnAlt1 -= XAction;
		InputEventManager.OnAlt2 -= YAction;
		InputEventManager.OnCancel -= OnButtonClose;
		InputEventManager.OnCancel -= OnButtonCancelParty;

		if ( callback != null )
		{
			callback();
		}
	}
	#endregion

	#region INPUT_FUNCTIONS
	/// <summary>
	/// Gamepad shortcut for accept, ignored while paused.
	/// </summary>
	public void XAction()
	{
		if ( ! UIController.instance.IsPauseActive() )
			OnButtonAccept ();
	}

	/// <summary>
	/// Gamepad shortcut for the store, ignored while paused.
	/// </summary>
	public void YAction()
	{
		if ( ! UIController.instance.IsPauseActive() )
			OnButtonStore ();
	}

	public void LBClick()
	{
		// Moves one section left, never below index 0.
		if ( (current_section - 1) >= 0 && ! UIController.instance.IsPauseActive())
			OnButtonSectionClicked (current_section - 1);
	}

	public void RBClick()
	{
		// Moves one section right, never past the last section button.
		if ( (current_section + 1) < sectionsButtonsSelected.Length && ! UIController.instance.IsPauseActive() )
			OnButtonSectionClicked (current_section + 1);
	}
	#endregion


	/// <summary>
	/// Clones the box template under trContent; worldPositionStays false lets the layout place it
	/// instead of keeping a world position.
	/// </summary>
	UICCEditorBox GetBoxItem()
	{
		GameObject item = Instantiate (prefabEditorBoxItem, Vector3.zero, Quaternion.identity) as GameObject;
		item.transform.SetParent (trContent, false);
		item.gameObject.SetActive (true);
		return item.GetComponent<UICCEditorBox>();
	}

	public void OnButtonStore()
	{
		UIController.instance.ClosePopupForced();

		// Does nothing before the ClothShop progress element; otherwise it closes this screen,
		// sets UIWebShopScreen.directOpenStore to Clothing and queues a shop order for the player.
		if ( Game.instance.GetEngine().progress.CheckProgressElement( ProgressController.ProgressElement.ClothShop ) ) {
			Game.instance.player [0].CancelCurrentAction ();
			Out ();
			UIController.instance.HideAllScreens ();
			UIWebShopScreen.directOpenStore = UIWebShopScreen.StoreType.Clothing;
			Game.instance.player [0].EnqueueAction (new OrderQueue (EOrderActions.OA_Shop, Game.instance.player [0]));
		}
	}
}
