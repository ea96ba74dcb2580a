using System.Collections.Generic;
using System.IO;
using DAO;
using UnityEngine;

/// <summary>
/// The scene of the cloth editor: a character dressed with an avatar, the cloth items by type for the editor,
/// and their saving to a data file (Cloth_item.csv under the persistent data path, a tab between fields).
/// </summary>
public class CharacterCustomizerTest : MonoBehaviour {
	public PlayerCustomizer customizer;
	public UIClothPropertiesEditor editor;
	public AvatarData avatar;

	/// <summary>
	/// Filled by LoadDataExcel with one list per cloth type, sorted by Id. It is null until then,
	/// which notifyEditor checks.
	/// </summary>
	public static Dictionary<CustomizerDAO.ClothType, List<Cloth_item>> dClothItems;

	// the fields of Cloth_item.formatData, lower case
	public static List<string> fieldNames = new List<string> {
		"id", "title", "type", "sex", "model", "variation", "color", "color_hex", "price", "level", "num_house",
		"buy_location", "season", "is_in_character_creation", "dresscode", "dresscode_color", "reward_script",
		"reward_interpret", "reward_audio", "reward_edition", "reward_social", "reward_motivation",
		"store_icon_path", "path_prefab", "path_texture"
	};

	void Start()
	{
		// Loaded first, because notifyEditor below looks the worn cloth up in dClothItems.
		LoadDataExcel();
		avatar = AvatarData.CreateRandom();
		if (customizer != null)
			customizer.Customize(avatar, null, true);
		if (editor != null)
			StartCoroutine(editor.InitEditor());
		notifyEditor();
	}

	public static void LoadDataExcel()
	{
		dClothItems = new Dictionary<CustomizerDAO.ClothType, List<Cloth_item>>();
		foreach (CustomizerDAO.ClothType type in CustomizerDAO.ClothDataValuesHelper)
		{
			Cloth_items items = new Cloth_items();
			// Only the rows of this type, sorted by Id.
			items.FillData(c => c.Type == (long)type, (a, b) => a.Id.CompareTo(b.Id));
			dClothItems.Add(type, new List<Cloth_item>(items));
		}
	}

	public static void SaveExcel()
	{
		Cloth_items all = new Cloth_items();
		all.FillData(null, (a, b) => a.Id.CompareTo(b.Id));
		List<string> lines = new List<string>();
		// The header row comes first, its names joined by tabs like the rows. File.WriteAllLines
		// overwrites any earlier file.
		lines.Add(string.Join("\t", fieldNames.ToArray()));
		foreach (Cloth_item item in all)
			lines.Add(item.formatData());
		File.WriteAllLines(Path.Combine(Application.persistentDataPath, "Cloth_item.csv"), lines.ToArray());
	}

	/// <summary>
	/// Shows in the editor the cloth the avatar wears of the type (the type chosen in the editor by default).
	/// </summary>
	public void notifyEditor()
	{
		if (editor != null && editor.dropdownSelection != null)
			notifyEditor((CustomizerDAO.ClothType)editor.dropdownSelection.value);
	}

	public void notifyEditor(CustomizerDAO.ClothType type)
	{
		if (editor == null || avatar == null || dClothItems == null || !dClothItems.ContainsKey(type))
			return;
		Avatar_piece piece = avatar.GetPiece(type);
		Cloth_item cloth = dClothItems[type].Find(c => c.Id == piece.Id_cloth);
		// A worn piece whose Id is not in the list leaves the editor as it was.
		if (cloth != null)
			editor.ClothItemChanged(cloth);
	}
}
