/*
 * Drives an in-game editor for clothing catalogue entries worn by a customizable avatar.
 * ClothItemChanged copies a Cloth_item into the form and makes it current. Each field handler then
 * writes one form value back into current through ChangeField, which round-trips the item through
 * its tab-separated row. Arrow buttons step the avatar through the models, variations and colours
 * of the type picked in dropdownSelection. Plus buttons create an entry numbered one past the
 * highest existing model, variation or colour, then save and reload the catalogue. InitEditor
 * fills the dress-code dropdowns that ClothItemChanged indexes, so it must run first.
 */
using System.Collections;
using System.Collections.Generic;
using DAO;
using UnityEngine;
using UnityEngine.UI;

public class UIClothPropertiesEditor : MonoBehaviour {
	public Image imageColorPicker;
	public ColorPicker colorPicker;
	public GameObject goModel;
	public GameObject goVar;
	public GameObject goColor;
	public GameObject goPlusModel;
	public GameObject goPlusVar;
	public GameObject goPlusColor;
	public Image imageStore;

	public Dropdown dropdownPrefabPath;
	public Dropdown dropdownSex;
	public Dropdown dropdownSelection;
	public UIConfirmation uiconfirm;
	public InputField price;
	public InputField level;
	public InputField motivation;
	public InputField social;
	public InputField title;
	public InputField buy_location;
	public InputField prefabpath;
	public InputField texpath;
	public InputField colorhexa;
	public InputField inputStoreIcon;
	public Dropdown home;
	public Dropdown dresscode;
	public Dropdown dresscode_color;
	public Toggle available;
	public CharacterCustomizerTest cctest;
	public Text IDText;
	public Text textType;
	public Text textModel;
	public Text textVar;
	public Text textColor;
	public Button buttonDelete;

	/// <summary>
	/// Entry being edited. It is null until ClothItemChanged finishes, and while it is null the
	/// field handlers leave every item untouched.
	/// </summary>
	private Cloth_item current;

	/// <summary>
	/// Runs each frame. It enables delete only while an entry is loaded, and recomputes which
	/// model, variation and colour controls apply to the selected type and the avatar's sex.
	/// </summary>
	private void Update()
	{
		buttonDelete.interactable = current!=null;
		// The rest needs both the loaded catalogue and an avatar; the delete button above is
		// updated regardless.
		if (CharacterCustomizerTest.dClothItems == null || cctest.avatar == null)
			return;
		
		// The dropdown index is cast straight to ClothType, so option i must stand for enum value
		// i.
		CustomizerDAO.ClothType type = (CustomizerDAO.ClothType)dropdownSelection.value;
		List<DAO.Cloth_item> allModels_Type_Sex = CharacterCustomizerTest.dClothItems[type].FindAll(c=> c.Sex == (int)cctest.avatar.sex);
		Avatar_piece currentPiece = cctest.avatar.pieces.Find(o=> o.Enum_type == (int)type);

		// Mostramos modelos
		int maxModel = -1;
		foreach (DAO.Cloth_item it in allModels_Type_Sex)
			if (it.Model > maxModel) maxModel = it.Model;
		if (maxModel >= 0) {
			if (!goModel.activeSelf) goModel.SetActive (true);
		} else if (goModel.activeSelf)
			goModel.SetActive (false);

		DAO.Cloth_item currentEquippedCloth = allModels_Type_Sex.Find (c => c.Id == currentPiece.Id_cloth);
		// If the avatar wears nothing from this list, the plus buttons below keep whatever state
		// an earlier frame gave them.
		if (currentEquippedCloth == null)
			return;
		List<DAO.Cloth_item> allModels_Type_Sex_Model = allModels_Type_Sex.FindAll (c => c.Model == currentEquippedCloth.Model);

		// Mostramos variaciones
		int maxVar = -1;
		foreach (DAO.Cloth_item it in allModels_Type_Sex_Model) 
			if (it.Variation > maxVar) maxVar = it.Variation;
		// The variation plus needs at least one model. The colour plus also needs a variation
		// under the worn model.
		goPlusVar.SetActive ((maxModel >= 0));
		goPlusColor.SetActive ((maxModel >= 0) && (maxVar >= 0));
	}

	/// <summary>
	/// Finishes within its first step. Enum.GetValues lists the dress-code values in ascending
	/// numeric order. ClothItemChanged later uses an item's integer as the option index, which
	/// lines up only while the enum values run 0, 1, 2 without gaps.
	/// </summary>
	public IEnumerator InitEditor()
	{
		Debug.Log("init " + Application.dataPath);
		List<Dropdown.OptionData> types = new List<Dropdown.OptionData>();
		foreach(CustomizerDAO.ClothType t in CustomizerDAO.ClothDataValuesHelper)
			types.Add(new Dropdown.OptionData(t.ToString()));
		dropdownSelection.ClearOptions();
		dropdownSelection.AddOptions(types);
		dresscode.captionText.text = LocaleManager.getLiteral("dresscode");
		// Options are replaced rather than appended, so running InitEditor again does not
		// duplicate them.
		dresscode.options = new List<Dropdown.OptionData>();
		foreach (ClothDAO.Dresscode dress in System.Enum.GetValues(typeof(ClothDAO.Dresscode)))
		{
			Dropdown.OptionData dressdata = new Dropdown.OptionData(dress.ToString());
			dresscode.options.Add(dressdata);

		}
		dresscode_color.captionText.text = LocaleManager.getLiteral("dresscode_color");
		dresscode_color.options = new List<Dropdown.OptionData>();
		foreach (ClothDAO.DresscodeColor dress in System.Enum.GetValues(typeof(ClothDAO.DresscodeColor)))
		{
			Dropdown.OptionData dressdata = new Dropdown.OptionData(dress.ToString());
			dresscode_color.options.Add(dressdata);

		}
		colorPicker.gameObject.SetActive (false);
        yield break;
	}

	/// <summary>
	/// Writes the catalogue and then reloads it, so CharacterCustomizerTest.dClothItems is rebuilt
	/// from what was just saved.
	/// </summary>
	public void SaveAll()
	{
		Debug.LogError("save this");
		CharacterCustomizerTest.SaveExcel ();
		CharacterCustomizerTest.LoadDataExcel ();
	}
	/// <summary>
	/// Loads an entry into the form. The store preview, colour swatch, inputs, dropdowns and
	/// read-only labels are all taken from current_temp, and then the avatar descriptor is
	/// refreshed.
	/// </summary>
	public void ClothItemChanged(Cloth_item current_temp)
	{

		// Cleared first so that the field handlers, which all go through current, cannot write
		// into the previously loaded entry while the inputs are being filled.
		current = null;
		string store_path = "Store/Cloth/" + current_temp.Store_icon_path;
		// Type indices 6 and 2 reuse face icon names, with "face" swapped for "eyes" or "mouth".
		// For example, icon "face_01" under index 6 loads "Store/Cloth/eyes_01".
		if (dropdownSelection.value == 6) {
			store_path = store_path.Replace ("face", "eyes");
		} else if (dropdownSelection.value == 2) {
			store_path = store_path.Replace ("face", "mouth");
		}
		imageStore.sprite = Resources.Load<Sprite> (store_path);;
		imageStore.color = CustomizerDAO.hexToColor (current_temp.Color_hex);
		price.text = "" + current_temp.Price;
		level.text = "" + current_temp.Level;
		motivation.text = "" + current_temp.Reward_motivation;
		social.text = "" +current_temp.Reward_social;
		// Each dropdown takes the item's integer as its option index. A value at or past the
		// option count throws when the caption is read.
		home.value = (int)current_temp.Num_house;
		home.captionText.text = home.options [(int)current_temp.Num_house].text;
		dresscode.value = (int)current_temp.Dresscode;
		dresscode.captionText.text = dresscode.options [(int)current_temp.Dresscode].text;
		dresscode_color.value = (int)current_temp.Dresscode_color;
		dresscode_color.captionText.text = dresscode_color.options [(int)current_temp.Dresscode_color].text;
		// Only 1 counts as available; any other value turns the toggle off.
		available.isOn = current_temp.Is_in_character_creation == 1;
		buy_location.text = "" + current_temp.Buy_location;
		prefabpath.text = current_temp.Path_prefab;
		texpath.text = current_temp.Path_texture;
		colorhexa.text = current_temp.Color_hex;
		imageColorPicker.color = CustomizerDAO.hexToColor (current_temp.Color_hex);
		textType.text = current_temp.Type.ToString ();
		textModel.text = current_temp.Model.ToString ();
		textVar.text = current_temp.Variation.ToString ();
		textColor.text = current_temp.Color.ToString ();
		inputStoreIcon.text = current_temp.Store_icon_path;
		dropdownSex.value = (int)current_temp.Sex;
		if (current_temp.Title == null)
			ChangeField ("title", string.Empty);
		title.text = current_temp.Title;
		IDText.text = "" + current_temp.Id;
		// Set only after every widget is filled, so the entry becomes editable once the form
		// matches it.
		current = current_temp;
		UpdateAvatarDescriptor ();
	}

	private void ChangeField(string field, string newvalue) {
		ChangeField (current, field, newvalue);
	}

	/// <summary>
	/// Edits one column by a round trip. formatData gives the item as a tab-separated row, the
	/// column found for field is replaced, and parseData reads the row back. field is lower-cased
	/// before the lookup, so "Color_hex" finds the same column as "color_hex". A name missing from
	/// fieldNames gives index -1, and the assignment then throws. A null item is ignored.
	/// </summary>
	private void ChangeField(Cloth_item item, string field, string newvalue) {
		if (item == null)
			return;
		
		int num_field = CharacterCustomizerTest.fieldNames.IndexOf(field.ToLower());
		string data = item.formatData();
		string[] data_array = data.Split('\t');
		// Identity map: column i of the rebuilt row is handed to parseData as position i.
		int[] data_array_dictionary = new int[data_array.Length];
		for (int i = 0; i < data_array.Length; i++)
			data_array_dictionary[i] = i;
		data_array [num_field] = newvalue;
		item.parseData (string.Join("\t",data_array), data_array_dictionary, data_array.Length);
	}


	/// <summary>
	/// Six uppercase hex digits with alpha dropped. For example, (255, 79, 88) gives "FF4F58".
	/// </summary>
	string ColorToHex(Color32 color)
	{
		string hex = color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");
		return hex;
	}

	public void priceChanged() {
		if (current != null)
			ChangeField ("price", price.text);
	}

	public void titleChanged() {
		if (current != null)
			ChangeField ("title", title.text);
	}

	/// <summary>
	/// After the path is stored, the preview is reloaded using the same face-to-eyes/mouth rewrite
	/// as ClothItemChanged.
	/// </summary>
	public void storeIconchanged() {
		if (current != null) {
			ChangeField ("store_icon_path", inputStoreIcon.text);
			string store_path = "Store/Cloth/" + current.Store_icon_path;
			if (dropdownSelection.value == 6) {
				store_path = store_path.Replace ("face", "eyes");
			} else if (dropdownSelection.value == 2) {
				store_path = store_path.Replace ("face", "mouth");
			}
			imageStore.sprite = Resources.Load<Sprite> (store_path);
			imageStore.color = CustomizerDAO.hexToColor (current.Color_hex);
		}
	}

	public void buyLocationChanged() {
		if (current != null)
			ChangeField ("buy_location", buy_location.text);
	}

	public void motivationChanged() {
		if (current != null)
			ChangeField ("reward_motivation", motivation.text);
	}

	public void socialChanged() {
		if (current != null)
			ChangeField ("reward_social", social.text);
	}

	public void levelChanged() {
		if (current != null)
			ChangeField ("level", level.text);
	}

	public void houseChanged() {
		if (current != null)
			ChangeField ("num_house", home.value.ToString());
	}

	public void dresscodeChanged() {
		if (current != null)
			ChangeField ("dresscode", dresscode.value.ToString());
	}

	public void dresscodeColorChanged() {
		if (current != null)
			ChangeField ("dresscode_color", dresscode_color.value.ToString());
	}

	public void availableChanged() {
		if (current != null)
			ChangeField ("is_in_character_creation", available.isOn ? "1" :"0");
	}

	/// <summary>
	/// Prefab, texture and colour edits re-run Customize with the stored change so the avatar shows
	/// it at once.
	/// </summary>
	public void prefabchanged() {
		if (current != null) {
			ChangeField ("path_prefab", prefabpath.text);
			cctest.customizer.Customize (cctest.avatar, null, true);
		}
	}

	public void texturechanged() {
		if (current != null) {
			ChangeField ("path_texture", texpath.text);
			cctest.customizer.Customize (cctest.avatar, null, true);
		}
	}
	public void colorchanged() {
		if (current != null) {
			ChangeField ("color_hex", colorhexa.text);
			imageColorPicker.color = CustomizerDAO.hexToColor (current.Color_hex);
			cctest.customizer.Customize (cctest.avatar, null, true);
		}
	}

	/// <summary>
	/// The picker colour is written as hex. The hex input is then refilled from current so it shows
	/// the value as stored.
	/// </summary>
	public void colorPickerChanged() {
		if (current != null) {
			ChangeField ("Color_hex", CustomizerDAO.ColorToHex (colorPicker.CurrentColor));
			cctest.customizer.Customize (cctest.avatar, null, true);
			imageColorPicker.color = colorPicker.CurrentColor;
			colorhexa.text = current.Color_hex;
		}
	}

	/// <summary>
	/// There is no current check here; ChangeField does nothing when current is null.
	/// </summary>
	public void sexChanged() {
		ChangeField ("sex", dropdownSex.value.ToString ());
	}

	/// <summary>
	/// Asks for confirmation. On yes, it saves and reloads the catalogue, resets the avatar to its
	/// defaults, re-customizes it and notifies the editor with the selected type.
	/// </summary>
	public void DeleteEntry() {
		if (current != null)
		{
			uiconfirm.Show("Are you sure you want to delete this entry?", (bool ok) => {
				if (ok)
				{
					SaveAll();
					Debug.LogError ("falta delete");
					CharacterCustomizerTest.LoadDataExcel();
					cctest.avatar.Default();
					cctest.customizer.Customize (cctest.avatar, null, true);
					cctest.notifyEditor ((CustomizerDAO.ClothType)dropdownSelection.value);
				}
			});
		}
	}

	public void ButtonSexChange()
	{
		cctest.avatar.ChangeSex ();
		cctest.customizer.Customize (cctest.avatar, null, true);
		cctest.notifyEditor ();
	}

	/// <summary>
	/// Stepping to another model resets variation and colour to 0, so the avatar lands on the first
	/// variant of the new model. Variation steps reset only the colour.
	/// </summary>
	public void ButtonModelPrev()
	{
		cctest.avatar.ChangePiece ((CustomizerDAO.ClothType)dropdownSelection.value, -1);
		cctest.avatar.SetVariation ((CustomizerDAO.ClothType)dropdownSelection.value, 0);
		cctest.avatar.SetColor ((CustomizerDAO.ClothType)dropdownSelection.value, 0);
		cctest.customizer.Customize (cctest.avatar, null, false);
		cctest.notifyEditor ();
	}

	public void ButtonModelNext()
	{
		cctest.avatar.ChangePiece ((CustomizerDAO.ClothType)dropdownSelection.value, 1);
		cctest.avatar.SetVariation ((CustomizerDAO.ClothType)dropdownSelection.value, 0);
		cctest.avatar.SetColor ((CustomizerDAO.ClothType)dropdownSelection.value, 0);
		cctest.customizer.Customize (cctest.avatar, null, false);
		cctest.notifyEditor ();
	}

	public void ButtonVarPrev()
	{
		cctest.avatar.ChangeVariation ((CustomizerDAO.ClothType)dropdownSelection.value, -1);
		cctest.avatar.SetColor ((CustomizerDAO.ClothType)dropdownSelection.value, 0);
		cctest.customizer.Customize (cctest.avatar, null, false);
		dropdownSelection.value = dropdownSelection.value;
		cctest.notifyEditor ();
	}

	public void ButtonVarNext()
	{
		cctest.avatar.ChangeVariation ((CustomizerDAO.ClothType)dropdownSelection.value, 1);
		cctest.avatar.SetColor ((CustomizerDAO.ClothType)dropdownSelection.value, 0);
		cctest.customizer.Customize (cctest.avatar, null, false);
		dropdownSelection.value = dropdownSelection.value;
		cctest.notifyEditor ();
	}

	public void ButtonColorPrev()
	{
		cctest.avatar.ChangeColor ((CustomizerDAO.ClothType)dropdownSelection.value, -1);
		cctest.customizer.Customize (cctest.avatar, null, false);
		dropdownSelection.value = dropdownSelection.value;
		cctest.notifyEditor ();
	}

	public void ButtonColorNext()
	{
		cctest.avatar.ChangeColor ((CustomizerDAO.ClothType)dropdownSelection.value, 1);
		cctest.customizer.Customize (cctest.avatar, null, false);
		dropdownSelection.value = dropdownSelection.value;
		cctest.notifyEditor ();
	}

	/// <summary>
	/// Reads current directly, so an entry must be loaded before the picker is opened.
	/// </summary>
	public void OpenColorPicker() {
		colorPicker.CurrentColor = CustomizerDAO.hexToColor (current.Color_hex);
		colorPicker.gameObject.SetActive (true);
	}

	/// <summary>
	/// Adds an entry with the next free model number for this type and sex. For example, existing
	/// models 0 to 4 give model 5, with variation 0, colour 0 and starter paths "parts/" and
	/// "texture/". After saving, the avatar is set to that model, variation and colour.
	/// </summary>
	public void ButtonModelPlus()
	{
		List<DAO.Cloth_item> allModels_Type_Sex = CharacterCustomizerTest.dClothItems[(CustomizerDAO.ClothType)dropdownSelection.value].FindAll(c=> c.Sex == (int)cctest.avatar.sex);
		int maxModel = -1;
		foreach (DAO.Cloth_item it in allModels_Type_Sex)
			if (it.Model > maxModel) maxModel = it.Model;
		
		// Fields are set one at a time, and each call does a full format and parse round trip of
		// the new item.
		Cloth_item item = new Cloth_item();
		ChangeField (item, "type", ((int)dropdownSelection.value).ToString());
		ChangeField (item, "model", (maxModel+1).ToString());
		ChangeField (item, "variation", "0");
		ChangeField (item, "color", "0");
		ChangeField (item, "path_prefab", "parts/");
		ChangeField (item, "path_texture", "texture/");
		ChangeField (item, "sex", cctest.avatar.sex.ToString());

		item.Save();
		SaveAll ();
		cctest.avatar.SetPiece((CustomizerDAO.ClothType)dropdownSelection.value, (int)item.Model);
		cctest.avatar.SetVariation((CustomizerDAO.ClothType)dropdownSelection.value, (int)item.Variation);
		cctest.avatar.SetColor((CustomizerDAO.ClothType)dropdownSelection.value, (int)item.Color);
		dropdownSelection.value = dropdownSelection.value;
		cctest.notifyEditor ();
	}

	/// <summary>
	/// Adds the next variation of the worn model. It copies title, price, level, availability,
	/// dress codes, house, buy location and prefab from the worn entry, restarts colour at 0 and
	/// the texture path at "texture/". For example, worn model 2 with variations 0 and 1 yields
	/// variation 2. Nothing happens if the avatar wears no entry of this type and sex.
	/// </summary>
	public void ButtonVarPlus()
	{
		List<DAO.Cloth_item> allModels_Type_Sex = CharacterCustomizerTest.dClothItems[(CustomizerDAO.ClothType)dropdownSelection.value].FindAll(c=> c.Sex == (int)cctest.avatar.sex);
		Avatar_piece currentPiece = cctest.avatar.pieces.Find(o=> o.Enum_type == (int)dropdownSelection.value);
		DAO.Cloth_item currentEquippedCloth = allModels_Type_Sex.Find (c => c.Id == currentPiece.Id_cloth);
		if (currentEquippedCloth == null)
			return;
		List<DAO.Cloth_item> allModels_Type_Sex_Model = allModels_Type_Sex.FindAll (c => c.Model == currentEquippedCloth.Model);


		int maxVar = -1;
		foreach (DAO.Cloth_item it in allModels_Type_Sex_Model) 
			if (it.Variation > maxVar) maxVar = it.Variation;

		Cloth_item item = new Cloth_item();
		ChangeField (item, "title", currentEquippedCloth.Title);
		ChangeField (item, "price", currentEquippedCloth.Price.ToString());
		ChangeField (item, "level", currentEquippedCloth.Level.ToString());
		ChangeField (item, "is_in_character_creation", currentEquippedCloth.Is_in_character_creation.ToString());
		ChangeField (item, "dresscode", currentEquippedCloth.Dresscode.ToString());
		ChangeField (item, "dresscode_color", currentEquippedCloth.Dresscode_color.ToString());
		ChangeField (item, "num_house", currentEquippedCloth.Num_house.ToString());
		ChangeField (item, "buy_location", currentEquippedCloth.Buy_location.ToString());
		ChangeField (item, "type", ((int)dropdownSelection.value).ToString());
		ChangeField (item, "model", currentEquippedCloth.Model.ToString());
		ChangeField (item, "variation", (maxVar+1).ToString());
		ChangeField (item, "color", "0");
		ChangeField (item, "path_prefab", currentEquippedCloth.Path_prefab);
		ChangeField (item, "path_texture", "texture/");
		ChangeField (item, "sex", cctest.avatar.sex.ToString());

		item.Save();
		SaveAll ();
		cctest.avatar.SetPiece((CustomizerDAO.ClothType)dropdownSelection.value, (int)item.Model);
		cctest.avatar.SetVariation((CustomizerDAO.ClothType)dropdownSelection.value, (int)item.Variation);
		cctest.avatar.SetColor((CustomizerDAO.ClothType)dropdownSelection.value, (int)item.Color);
		dropdownSelection.value = dropdownSelection.value;
		cctest.notifyEditor ();
	}

	/// <summary>
	/// Adds the next colour of the worn model and variation, copying the worn entry's store icon,
	/// texture and the other fields set below. For example, colours 0 to 2 under model 2, variation
	/// 1 yield colour 3. Nothing happens if no worn entry is found.
	/// </summary>
	public void ButtonColorPlus()
	{
		List<DAO.Cloth_item> allModels_Type_Sex = CharacterCustomizerTest.dClothItems[(CustomizerDAO.ClothType)dropdownSelection.value].FindAll(c=> c.Sex == (int)cctest.avatar.sex);
		Avatar_piece currentPiece = cctest.avatar.pieces.Find(o=> o.Enum_type == (int)dropdownSelection.value);
		DAO.Cloth_item currentEquippedCloth = allModels_Type_Sex.Find (c => c.Id == currentPiece.Id_cloth);
		if (currentEquippedCloth == null)
			return;
		List<DAO.Cloth_item> allModels_Type_Sex_Model = allModels_Type_Sex.FindAll (c => c.Model == currentEquippedCloth.Model);

		int maxVar = -1;
		foreach (DAO.Cloth_item it in allModels_Type_Sex_Model) 
			if (it.Variation > maxVar) maxVar = it.Variation;

		// Colours are counted only within the worn variation, so each variation numbers its
		// colours from 0 on its own.
		List<DAO.Cloth_item> allModels_Type_Sex_Model_Variation = allModels_Type_Sex.FindAll (c => c.Model == currentEquippedCloth.Model && c.Variation== currentEquippedCloth.Variation);

		int maxColor = -1;
		foreach (DAO.Cloth_item it in allModels_Type_Sex_Model_Variation) 
			if (it.Color > maxColor) maxColor = it.Color;
		
		Cloth_item item = new Cloth_item();
		ChangeField (item, "store_icon_path", currentEquippedCloth.Store_icon_path);
		ChangeField (item, "title", currentEquippedCloth.Title);
		ChangeField (item, "price", currentEquippedCloth.Price.ToString());
		ChangeField (item, "level", currentEquippedCloth.Level.ToString());
		ChangeField (item, "is_in_character_creation", currentEquippedCloth.Is_in_character_creation.ToString());
		ChangeField (item, "dresscode", currentEquippedCloth.Dresscode.ToString());
		ChangeField (item, "dresscode_color", currentEquippedCloth.Dresscode_color.ToString());
		ChangeField (item, "num_house", currentEquippedCloth.Num_house.ToString());
		ChangeField (item, "buy_location", currentEquippedCloth.Buy_location.ToString());
		ChangeField (item, "type", ((int)dropdownSelection.value).ToString());
		ChangeField (item, "model", currentEquippedCloth.Model.ToString());
		ChangeField (item, "variation", currentEquippedCloth.Variation.ToString());
		ChangeField (item, "color", (maxColor+1).ToString());
		ChangeField (item, "path_prefab", currentEquippedCloth.Path_prefab);
		ChangeField (item, "path_texture", currentEquippedCloth.Path_texture);
		ChangeField (item, "sex", cctest.avatar.sex.ToString());

		item.Save();
		SaveAll ();
		cctest.avatar.SetPiece((CustomizerDAO.ClothType)dropdownSelection.value, (int)item.Model);
		cctest.avatar.SetVariation((CustomizerDAO.ClothType)dropdownSelection.value, (int)item.Variation);
		cctest.avatar.SetColor((CustomizerDAO.ClothType)dropdownSelection.value, (int)item.Color);
		dropdownSelection.value = dropdownSelection.value;
		cctest.notifyEditor ();
	}

	/// <summary>
	/// Walks each cloth type and joins the avatar's worn cloth ids with commas. For example, ids
	/// 12, 40 and 7 give "12,40,7". GetGenericPartAndTexture is also called for each type.
	/// </summary>
	public void UpdateAvatarDescriptor()
	{
		string description = string.Empty;
		AvatarData avatar = cctest.avatar;
		foreach(CustomizerDAO.ClothType cloth_type in CustomizerDAO.ClothDataValuesHelper)
		{
			string generic_part = string.Empty;
			string texture = string.Empty;
			generic_part = avatar.GetGenericPartAndTexture(ref texture, cloth_type);
			Avatar_piece current = avatar.GetPiece(cloth_type);
			// A comma goes before every id except the first.
			if (description != string.Empty)
				description += ",";
			description += current.Id_cloth;
		}
	}
}
