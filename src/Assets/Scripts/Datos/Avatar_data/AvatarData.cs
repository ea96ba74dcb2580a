using System.Collections.Generic;
using DAO;

/// <summary>
/// The look of a character: its sex and one piece for each type of cloth (hair, face, torso, legs, shoes...).
/// Each piece keeps the model, variation and colour it wears, the cloth item they make (Id_cloth) and the
/// default ones it started with. The pieces are the Avatar_piece rows AvataDataDAO saves for the youtuber.
/// </summary>
public class AvatarData
{
	public enum ESex
	{
		Male,
		Female
	}

	public ESex sex = ESex.Male;
	public Avatar_pieces pieces = new Avatar_pieces();

	static List<Cloth_item> _allCloth;
	static List<Cloth_item> AllCloth
	{
		get
		{
			if (_allCloth == null)
			{
				Cloth_items items = new Cloth_items();
				items.GetAll();
				_allCloth = new List<Cloth_item>(items);
			}
			return _allCloth;
		}
	}

	#region creation
	/// <summary>
	/// A random avatar of a random sex.
	/// </summary>
	public static AvatarData CreateRandom()
	{
		return CreateRandom(UnityEngine.Random.Range(0, 2) == 0 ? ESex.Male : ESex.Female);
	}

	/// <summary>
	/// A random avatar: for each type of cloth, one of the items offered in the character creation.
	/// </summary>
	public static AvatarData CreateRandom(ESex _sex)
	{
		AvatarData avatar = new AvatarData();
		avatar.sex = _sex;
		foreach (CustomizerDAO.ClothType type in CustomizerDAO.ClothDataValuesHelper)
		{
			List<Cloth_item> possibles = avatar.GetClothes(type, true);
			Avatar_piece piece = avatar.GetPiece(type);
			if (possibles.Count > 0)
			{
				Cloth_item cloth = possibles[UnityEngine.Random.Range(0, possibles.Count)];
				piece.Type = cloth.Model;
				piece.Variation = cloth.Variation;
				piece.Color = cloth.Color;
				piece.Id_cloth = cloth.Id;
			}
			piece.Default_type = piece.Type;
			piece.Default_variation = piece.Variation;
			piece.Default_color = piece.Color;
		}
		return avatar;
	}

	public AvatarData GetCopy()
	{
		AvatarData copy = new AvatarData();
		copy.sex = sex;
		foreach (Avatar_piece piece in pieces)
		{
			copy.pieces.Add((Avatar_piece)piece.Copy());
		}
		return copy;
	}
	#endregion

	#region pieces
	public Avatar_piece GetPiece(CustomizerDAO.ClothType type)
	{
		Avatar_piece piece = pieces.Find(p => p.Enum_type == (int)type);
		if (piece == null)
		{
			piece = new Avatar_piece();
			piece.Enum_type = (int)type;
			pieces.Add(piece);
		}
		return piece;
	}

	public void SetPiece(CustomizerDAO.ClothType type, int model)
	{
		Avatar_piece piece = GetPiece(type);
		piece.Type = model;
		UpdateCloth(piece);
	}

	public void SetVariation(CustomizerDAO.ClothType type, int variation)
	{
		Avatar_piece piece = GetPiece(type);
		piece.Variation = variation;
		UpdateCloth(piece);
	}

	public void SetColor(CustomizerDAO.ClothType type, int color)
	{
		Avatar_piece piece = GetPiece(type);
		piece.Color = color;
		UpdateCloth(piece);
	}

	/// <summary>
	/// Moves to the previous (-1) or next (1) model of the type that the sex can wear.
	/// </summary>
	public void ChangePiece(CustomizerDAO.ClothType type, int direction)
	{
		Avatar_piece piece = GetPiece(type);
		List<long> models = new List<long>();
		foreach (Cloth_item c in GetClothes(type, false))
		{
			if (!models.Contains(c.Model)) models.Add(c.Model);
		}
		piece.Type = Step(models, piece.Type, direction);
		UpdateCloth(piece);
	}

	/// <summary>
	/// Moves to the previous (-1) or next (1) variation of the model the piece wears.
	/// </summary>
	public void ChangeVariation(CustomizerDAO.ClothType type, int direction)
	{
		Avatar_piece piece = GetPiece(type);
		List<long> variations = new List<long>();
		foreach (Cloth_item c in GetClothes(type, false))
		{
			if (c.Model == piece.Type && !variations.Contains(c.Variation)) variations.Add(c.Variation);
		}
		piece.Variation = Step(variations, piece.Variation, direction);
		UpdateCloth(piece);
	}

	/// <summary>
	/// Moves to the previous (-1) or next (1) colour of the model and variation the piece wears.
	/// </summary>
	public void ChangeColor(CustomizerDAO.ClothType type, int direction)
	{
		Avatar_piece piece = GetPiece(type);
		List<long> colors = new List<long>();
		foreach (Cloth_item c in GetClothes(type, false))
		{
			if (c.Model == piece.Type && c.Variation == piece.Variation && !colors.Contains(c.Color)) colors.Add(c.Color);
		}
		piece.Color = Step(colors, piece.Color, direction);
		UpdateCloth(piece);
	}

	/// <summary>
	/// The other sex, wearing the first item of each type that sex is offered.
	/// </summary>
	public void ChangeSex()
	{
		sex = sex == ESex.Male ? ESex.Female : ESex.Male;
		foreach (CustomizerDAO.ClothType type in CustomizerDAO.ClothDataValuesHelper)
		{
			Avatar_piece piece = GetPiece(type);
			List<Cloth_item> possibles = GetClothes(type, true);
			if (possibles.Count == 0)
			{
				possibles = GetClothes(type, false);
			}
			if (possibles.Count > 0)
			{
				piece.Type = possibles[0].Model;
				piece.Variation = possibles[0].Variation;
				piece.Color = possibles[0].Color;
			}
			piece.Default_type = piece.Type;
			piece.Default_variation = piece.Variation;
			piece.Default_color = piece.Color;
			UpdateCloth(piece);
		}
	}

	/// <summary>
	/// Every piece back to the model, variation and colour it started with.
	/// </summary>
	public void Default()
	{
		foreach (Avatar_piece piece in pieces)
		{
			piece.Type = piece.Default_type;
			piece.Variation = piece.Default_variation;
			piece.Color = piece.Default_color;
			UpdateCloth(piece);
		}
	}

	/// <summary>
	/// The pieces the youtuber has saved, dropping what was tried on since.
	/// </summary>
	public void BackToOriginalPieces(int id_youtuber)
	{
		Avatar_pieces saved = AvataDataDAO.GetAvatarPieces(id_youtuber);
		if (saved.Count > 0)
		{
			pieces = saved;
		}
	}

	/// <summary>
	/// Dresses the cook's clothes: the pieces of the kitchen dress code the sex can wear.
	/// </summary>
	public void SetRopaDeCocina()
	{
		foreach (CustomizerDAO.ClothType type in CustomizerDAO.ClothDataValuesHelper)
		{
			Cloth_item cloth = AllCloth.Find(c => c.Type == (int)type && c.Sex == (int)sex &&
				c.Dresscode == (int)EventDAO.DressCode.Arco_iris && c.Dresscode_color == (int)EventDAO.DressCodeColor.versatil);
			if (cloth != null)
			{
				Avatar_piece piece = GetPiece(type);
				piece.Type = cloth.Model;
				piece.Variation = cloth.Variation;
				piece.Color = cloth.Color;
				piece.Id_cloth = cloth.Id;
			}
		}
	}

	/// <summary>
	/// The prefab of the cloth the piece of the type wears, and in texture the path of its texture.
	/// </summary>
	public string GetGenericPartAndTexture(ref string texture, CustomizerDAO.ClothType type)
	{
		Cloth_item cloth = GetCloth(GetPiece(type));
		if (cloth == null)
		{
			texture = string.Empty;
			return string.Empty;
		}
		texture = cloth.Path_texture;
		return cloth.Path_prefab;
	}
	#endregion

	Cloth_item GetCloth(Avatar_piece piece)
	{
		Cloth_item cloth = null;
		if (piece.Id_cloth > 0)
		{
			cloth = AllCloth.Find(c => c.Id == piece.Id_cloth && c.Type == piece.Enum_type && c.Model == piece.Type &&
				c.Variation == piece.Variation && c.Color == piece.Color);
		}
		if (cloth == null)
		{
			cloth = AllCloth.Find(c => c.Type == piece.Enum_type && c.Sex == (int)sex && c.Model == piece.Type &&
				c.Variation == piece.Variation && c.Color == piece.Color);
		}
		return cloth;
	}

	void UpdateCloth(Avatar_piece piece)
	{
		Cloth_item cloth = GetCloth(piece);
		piece.Id_cloth = cloth != null ? cloth.Id : 0;
	}

	List<Cloth_item> GetClothes(CustomizerDAO.ClothType type, bool onlyCharacterCreation)
	{
		List<Cloth_item> clothes = AllCloth.FindAll(c => c.Type == (int)type && c.Sex == (int)sex &&
			(!onlyCharacterCreation || c.Is_in_character_creation == 1));
		clothes.Sort((a, b) => a.Model != b.Model ? a.Model.CompareTo(b.Model) :
			a.Variation != b.Variation ? a.Variation.CompareTo(b.Variation) : a.Color.CompareTo(b.Color));
		return clothes;
	}

	static long Step(List<long> values, long current, int direction)
	{
		if (values.Count == 0)
		{
			return current;
		}
		values.Sort();
		int index = values.IndexOf(current);
		if (index < 0)
		{
			return values[0];
		}
		index = (index + direction) % values.Count;
		if (index < 0)
		{
			index += values.Count;
		}
		return values[index];
	}
}
