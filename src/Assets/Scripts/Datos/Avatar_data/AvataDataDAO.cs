using System;
using UnityEngine;
using DAO;
using System.Linq;

/// <summary>
/// The avatar data data access object.
/// </summary>
public class AvataDataDAO
{
	#region constructors
	/// <summary>
	/// An empty constructor.
	/// </summary>
	public AvataDataDAO()
	{

	}
	#endregion
	#region methods

	/// <summary>
	/// Saves the avatar.
	/// </summary>
	/// <param name="avatar">Data from the avatar.</param>
	/// <param name="id_youtuber">Id youtuber of the avatar.</param>
	public static void SaveAvatar(AvatarData avatar, int id_youtuber)
	{
		// A null avatar saves nothing.
		if (avatar == null) return;

		// Each piece is stamped with the current savegame and the given youtuber before it is
		// saved.
		foreach (Avatar_piece ap in avatar.pieces)
		{
			ap.Id_savegame = Engine.GetSavegame();
			ap.Id_youtuber = id_youtuber;
			ap.Save();
		}
	}

	/// <summary>
	/// Gets list of avatar pieces.
	/// </summary>
	/// <returns>The list of avatar pieces.</returns>
	/// <param name="id">unique id of the avatar.</param>
	public static Avatar_pieces GetAvatarPieces(int id)
	{
		// The initial capacity of 15 matches the id count in each custom avatar entry.
		Avatar_pieces total = new Avatar_pieces(15);
		total.FillData(
			(o) =>
			o.Id_savegame == Engine.GetSavegame() && o.Id_youtuber == id);
		return total;
	}

	/// <summary>
	/// Creates the data of the avatar in a random way.
	/// </summary>
	/// <returns>The random.</returns>
	/// <param name="data">Basic data of the player.</param>
	public static Avatar_pieces CreateRandom(Youtuber data)
	{
		AvatarData temp = AvatarData.CreateRandom((AvatarData.ESex)data.Sex);
		Avatar_pieces avatarPieces = temp.pieces;
		foreach (var item in avatarPieces)
		{
			item.Id_youtuber = data.Id;
			item.Id_savegame = data.Id_savegame;
		}
		return avatarPieces;
	}

	/// <summary>
	/// Creates a customized avatar. Used for the tutorial.
	/// </summary>
	/// <returns>The random.</returns>
	/// <param name="data">Basic data of the player.</param>
	public static Avatar_pieces CreateCustom(Youtuber data, int num)
	{
		// num must index both custom arrays, 0 to 4. An entry is "sex#ids", with the ids separated
		// by commas.
		string[] cachos = custom_avatars_pieces[num].Split("#".ToCharArray());
		Avatar_pieces newList = new Avatar_pieces();
		Cloth_items _avatarClothDatabase = new Cloth_items();
		// Pieces follow the cloth table order, not the order of the listed ids.
		_avatarClothDatabase.FillData((o)=> DAOExcel.valueInList(o.Id, cachos[1]));
		foreach (Cloth_item cloth in _avatarClothDatabase)
		{
			Avatar_piece ap = new Avatar_piece();
			ap.Enum_type = cloth.Type;
			ap.Type = cloth.Model;
			ap.Variation = cloth.Variation;
			ap.Color = cloth.Color;
			ap.Default_type = 0;
			ap.Default_variation = 0;
			ap.Default_color = 0;
			ap.Id_youtuber = data.Id;
			ap.Id_savegame = data.Id_savegame;
			newList.Add(ap);
		}
		// Overwrites and saves the youtuber's sex and name. The returned pieces themselves are not
		// saved here.
		data.Sex = int.Parse(cachos[0]);
		data.Name = custom_avatars_names[num];
		data.Save();
		return newList;
	}

	/// <summary>
	/// The pieces of the customized avatar, in a string array.
	/// Sex # id1, id2, id3...
	/// Sex -> 0 -> Male
	/// Sex -> 1 -> Female
	/// </summary>
	public static string[] custom_avatars_pieces = {
		"1#1334,1338,832,1351,564,1105,777,590,591,602,603,604,613,633,646",
		"0#459,34,49,52,68,960,761,90,91,102,104,120,123,144,157",
		"1#1334,1336,530,533,564,679,776,590,591,602,603,604,613,633,646",
		"0#16,36,49,53,68,967,86,90,91,102,1274,120,127,144,157",
		"1#1334,1336,834,550,564,573,776,590,591,602,603,604,613,633,651"
	};

	/// <summary>
	/// Parallel to custom_avatars_pieces: the same index gives the name of that avatar.
	/// </summary>
	public static string[] custom_avatars_names = {
		"Miralune",
		"Dario",
		"Wild Zephyr",
		"Tortello",
		"LiaLia"
	};
	#endregion
	#region unity methods
	/// <summary>
	/// Gets the animator controller path.
	/// </summary>
	/// <returns>The animator controller path.</returns>
	public static string GetAnimatorControllerPath()
	{
		return "Animator/Bip Controller";
	}

	/// <summary>
	/// Gets the avatar path.
	/// </summary>
	/// <returns>The avatar path.</returns>
	public static string GetAvatarPath()
	{
		return "Animator/SKELETON";
	}
	#endregion
	public static Avatar_pieces InsertMultipleAvatarPieces(Avatar_pieces data)
	{
		foreach (var item in data)
		{
			Avatar_piece ap = new Avatar_piece();
			// Each copy is saved with Id 0. The method returns the input list, not the saved
			// copies.
			ap.Id = 0;
			ap.Color = item.Color;
			ap.Default_color = item.Default_color;
			ap.Default_type = item.Default_type;
			ap.Default_variation = item.Default_variation;
			ap.Enum_type = item.Enum_type;
			ap.Id_savegame = item.Id_savegame;
			ap.Id_youtuber = item.Id_youtuber;
			ap.Type = item.Type;
			ap.Variation = item.Variation;
			ap.Id_cloth = item.Id_cloth;
			ap.Save();
		}
		return data;
	}
}
