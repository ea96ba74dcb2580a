/*
 * Draws a simple portrait of a youtuber into a texture and caches the sprite under a key built
 * from his ID, his sex and every avatar piece. Skin, hair and torso colours come from the cloth
 * items of the matching pieces, with fixed fallbacks. GetPhoto runs its callback at once, passing
 * a null sprite when no youtuber is given.
 */
using System.Collections.Generic;
using UnityEngine;
using DAO;

/// <summary>
/// Makes the photo of a youtuber's face the UI shows (popups, phone, profiles, rankings...): his skin, hair and
/// clothes drawn in the colours of his avatar. A photo is made once for a look and kept.
/// </summary>
public class GenerateYoutubers : MonoBehaviour
{
    public delegate void OnComplete(Sprite s, Object data);

    public int photoSize = 128;
    public Color background = new Color(0.85f, 0.9f, 0.95f, 1f);

    /// <summary>
    /// Entries are never removed; a changed look gets a new key and a new photo.
    /// </summary>
    Dictionary<string, Sprite> photos = new Dictionary<string, Sprite>();

    public void GetPhoto(YoutuberController youtuber, OnComplete callback, Object data = null)
    {
        Sprite photo = null;
        if (youtuber != null)
        {
            string key = GetKey(youtuber);
            // A cached sprite that reads as null, as Unity reports destroyed objects, is rebuilt.
            if (!photos.TryGetValue(key, out photo) || photo == null)
            {
                photo = MakePhoto(youtuber);
                photos[key] = photo;
            }
        }
        if (callback != null)
        {
            callback(photo, data);
        }
    }

    string GetKey(YoutuberController youtuber)
    {
        // The key changes with any piece's type, cloth or colour, so the photo is remade after the
        // youtuber changes clothes.
        string key = youtuber.GetID() + ":" + (int)youtuber.avatar.sex;
        foreach (Avatar_piece piece in youtuber.avatar.pieces)
        {
            key += ":" + piece.Enum_type + "_" + piece.Id_cloth + "_" + piece.Color;
        }
        return key;
    }

    Sprite MakePhoto(YoutuberController youtuber)
    {
        int size = photoSize;
        Texture2D texture = new Texture2D(size, size);
        texture.name = "photo_" + youtuber.name;

        Color skin = GetColor(youtuber.avatar, CustomizerDAO.ClothType.head, new Color(0.96f, 0.8f, 0.69f));
        Color hair = GetColor(youtuber.avatar, CustomizerDAO.ClothType.hair, new Color(0.3f, 0.2f, 0.1f));
        Color torso = GetColor(youtuber.avatar, CustomizerDAO.ClothType.torso, youtuber.avatar.sex == AvatarData.ESex.Male ? new Color(0.2f, 0.3f, 0.8f) : new Color(0.8f, 0.2f, 0.3f));

        float cx = size * 0.5f;
        float cy = size * 0.55f;
        float faceRadius = size * 0.28f;
        Color[] pixels = new Color[size * size];
        // Rows start at the bottom of the texture, so a low y is the bottom of the picture.
        for (int y = 0; y < size; y++)
        {
            for (int x = 0; x < size; x++)
            {
                Color c = background;
                float dx = x - cx;
                float dy = y - cy;
                float d = Mathf.Sqrt(dx * dx + dy * dy);
                // The torso fills the bottom quarter and 0.8 of the width: for 128 pixels, rows
                // below 32 and columns 13 to 115.
                if (y < size * 0.25f && Mathf.Abs(dx) < size * 0.4f)
                {
                    c = torso;
                }
                else if (d <= faceRadius)
                {
                    // Inside the face circle, the part more than 0.45 radius above the centre is
                    // hair: at size 128 the radius is 35.84 and the centre row is 70.4, so rows
                    // above about 86.5 are hair.
                    c = dy > faceRadius * 0.45f ? hair : skin;
                }
                else if (d <= faceRadius * 1.15f && dy > 0f)
                {
                    // A ring out to 1.15 radius, only above the centre, draws the hair's outline
                    // around the head.
                    c = hair;
                }
                pixels[y * size + x] = c;
            }
        }
        texture.SetPixels(pixels);
        texture.Apply();

        Sprite sprite = Sprite.Create(texture, new Rect(0, 0, size, size), new Vector2(0.5f, 0.5f));
        sprite.name = texture.name;
        return sprite;
    }

    static Color GetColor(AvatarData avatar, CustomizerDAO.ClothType type, Color fallback)
    {
        Avatar_piece piece = avatar.pieces.Find(p => p.Enum_type == (int)type);
        // A missing piece, or a cloth Id of zero or less, keeps the fallback colour.
        if (piece == null || piece.Id_cloth <= 0)
        {
            return fallback;
        }
        Cloth_item cloth = DAOExcel.Cloth_item.getByid(piece.Id_cloth);
        if (cloth == null || string.IsNullOrEmpty(cloth.Color_hex))
        {
            return fallback;
        }
        return CustomizerDAO.hexToColor(cloth.Color_hex);
    }
}
