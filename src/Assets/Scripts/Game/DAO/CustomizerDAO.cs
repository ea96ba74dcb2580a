/*
 * Converts between hex strings and Unity Colors and queries the Cloth_item table. GetColors uses
 * hexToColor to build a palette for one model and variation, indexed by each item's Color number.
 * GetClothIDFromAvatarPieceOld maps an avatar piece's fields onto a cloth row and returns that
 * row's Id.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using DAO;

// The types of the avatar's pieces and the colours of the cloth items.
public class CustomizerDAO
{
    // Cloth_item.Type and Avatar_piece.Enum_type
    public enum ClothType
    {
        head = 0,
        hair = 1,
        beard = 2,
        hat = 3,
        glasses = 4,
        headset = 5,
        piercing = 6,
        neck = 7,
        torso = 8,
        legs = 9,
        shoes = 10
    }

    // every type, in the order of their values
    public static ClothType[] ClothDataValuesHelper = (ClothType[])System.Enum.GetValues(typeof(ClothType));

    // "RRGGBB" or "#RRGGBB"
    public static Color hexToColor(string hex)
    {
        // Empty input, or fewer than six hex digits after the '#', gives white. Example: "#FF8000"
        // gives (1, 0.502, 0, 1). Two more digits, if present, set alpha; otherwise the colour is
        // opaque. Non-hex characters make byte.Parse throw.
        if (string.IsNullOrEmpty(hex))
            return Color.white;

        hex = hex.Trim().TrimStart('#');
        if (hex.Length < 6)
            return Color.white;

        byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
        byte a = hex.Length >= 8 ? byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber) : (byte)255;
        return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
    }

    /// <summary>
    /// Alpha is dropped, so a round trip through hexToColor comes back opaque. Channels outside
    /// 0..1 are clamped to 00 or FF.
    /// </summary>
    public static string ColorToHex(Color color)
    {
        int r = Mathf.Clamp(Mathf.RoundToInt(color.r * 255f), 0, 255);
        int g = Mathf.Clamp(Mathf.RoundToInt(color.g * 255f), 0, 255);
        int b = Mathf.Clamp(Mathf.RoundToInt(color.b * 255f), 0, 255);
        return r.ToString("X2") + g.ToString("X2") + b.ToString("X2");
    }

    // the colours a model and variation comes in, by Cloth_item.Color
    public static Color[] GetColors(ClothType type, AvatarData.ESex sex, int model, int variation)
    {
        // Items come sorted by Color, so the last one holds the highest number and sets the array
        // size. Example: items with Color 0 and 2 give three entries, with index 1 left white.
        // Negative colours are skipped, and no matching items gives null.
        Cloth_items items = new Cloth_items();
        items.FillData(o => o.Type == (long)type && o.Sex == (long)sex && o.Model == model && o.Variation == variation,
            (a, b) => a.Color.CompareTo(b.Color));
        if (items.Count == 0)
            return null;

        long max = items[items.Count - 1].Color;
        Color[] colors = new Color[Mathf.Max(0, (int)max) + 1];
        for (int i = 0; i < colors.Length; i++)
        {
            colors[i] = Color.white;
        }
        foreach (Cloth_item item in items)
        {
            if (item.Color >= 0)
                colors[item.Color] = hexToColor(item.Color_hex);
        }
        return colors;
    }

    // the cloth item of a piece saved before pieces kept their Id_cloth
    public static long GetClothIDFromAvatarPieceOld(Avatar_piece piece, int sex)
    {
        // Matches the piece's Enum_type as the cloth Type and its Type as Model, plus variation
        // and colour. Returns 0 when the piece is null or no row matches.
        if (piece == null)
            return 0;

        Cloth_items items = new Cloth_items();
        items.FillData(o => o.Type == piece.Enum_type && o.Sex == sex && o.Model == piece.Type &&
            o.Variation == piece.Variation && o.Color == piece.Color, null, 1);
        return items.Count > 0 ? items[0].Id : 0;
    }
}
