using System.Collections.Generic;
using UnityEngine;
using DAO;

/// <summary>
/// Makes the covers of the songs and the recipes: the colour of the genre (or cuisine) crossed by the stripes
/// of the song (or recipe). With the title band, the texture is 28 pixels taller at the top for the title the
/// screens crop off. A cover is made once and kept.
/// </summary>
public class CaratulaGenerator : SingletonBehaviour<CaratulaGenerator>
{
    public delegate void OnGetCaratulaCompleted(Texture tex, object data);

    public const int titleBand = 28;

    public int caratulaSize = 128;

    Dictionary<string, Texture2D> caratulas = new Dictionary<string, Texture2D>();

    public void GetCaratulaForSong(Music_song song, object data, OnGetCaratulaCompleted callback, bool withTitle = false)
    {
        long id = song != null ? song.Id : 0;
        long genre = song != null ? song.Id_genre : 0;
        string name = song != null ? song.Name : string.Empty;
        Texture2D tex = GetCaratula("song_" + id, genre, name, withTitle);
        if (callback != null)
        {
            callback(tex, data);
        }
    }

    public void GetCaratulaForReceta(Cocina_receta receta, object data, OnGetCaratulaCompleted callback, bool withTitle = false)
    {
        long id = receta != null ? receta.Id : 0;
        long cuisine = receta != null ? receta.Id_gastronomia : 0;
        string name = receta != null ? receta.Name : string.Empty;
        Texture2D tex = GetCaratula("receta_" + id, cuisine, name, withTitle);
        if (callback != null)
        {
            callback(tex, data);
        }
    }

    Texture2D GetCaratula(string key, long family, string name, bool withTitle)
    {
        key += withTitle ? "_title" : string.Empty;
        Texture2D tex;
        if (caratulas.TryGetValue(key, out tex) && tex != null)
        {
            return tex;
        }
        int size = caratulaSize;
        int height = size + (withTitle ? titleBand : 0);
        tex = new Texture2D(size, height);
        tex.name = key;
        Paint(tex, size, size, ColorOf(family * 7919 + 13), ColorOf(name.GetHashCode()), (name.Length % 5) + 3);
        if (withTitle)
        {
            for (int y = size; y < height; y++)
            {
                for (int x = 0; x < size; x++)
                {
                    tex.SetPixel(x, y, Color.black);
                }
            }
        }
        tex.Apply();
        caratulas[key] = tex;
        return tex;
    }

    /// <summary>
    /// Fills width x height pixels from the bottom with the back colour crossed by diagonal stripes.
    /// </summary>
    public static void Paint(Texture2D tex, int width, int height, Color back, Color stripes, int numStripes)
    {
        int period = Mathf.Max(4, (width + height) / Mathf.Max(1, numStripes));
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                bool stripe = ((x + y) % period) < period / 3;
                tex.SetPixel(x, y, stripe ? stripes : back);
            }
        }
    }

    public static Color ColorOf(long seed)
    {
        uint h = (uint)(seed * 2654435761L);
        return new Color(((h >> 16) & 0xFF) / 255f, ((h >> 8) & 0xFF) / 255f, (h & 0xFF) / 255f, 1f);
    }
}
