/*
 * Builds video thumbnails of width by height pixels: a band typeBand rows high along the bottom in
 * a colour taken from the video type, with the subject's cover scaled into the left half and the
 * youtuber's photo into the right half above the band. Song and recipe covers come from
 * CaratulaGenerator, while game covers are painted here. Each overload builds a key from what the
 * video shows, then Finish adds the youtuber's id, makes the texture once, keeps it and hands it
 * to the callback before returning.
 */
using System.Collections.Generic;
using UnityEngine;
using DAO;

/// <summary>
/// Makes the thumbnails of the videos: the cover of what the video is about (the game, the song, the recipe)
/// beside the photo of the youtuber, over a band in the colour of the video type. A thumbnail is made once and
/// kept.
/// </summary>
public class VideoCaratulaGenerator : SingletonBehaviour<VideoCaratulaGenerator>
{
    public delegate void OnGetCaratulaCompleted(Texture tex, object data);

    public int width = 256;
    public int height = 144;

    //height of the band of the video type
    public int typeBand = 16;

    /// <summary>
    /// Finished thumbnails by full key; a cached entry that compares equal to null is rebuilt.
    /// </summary>
    Dictionary<string, Texture2D> caratulas = new Dictionary<string, Texture2D>();

    /// <summary>
    /// Game covers by game id, with id 0 standing for a null game.
    /// </summary>
    Dictionary<long, Texture2D> gameCovers = new Dictionary<long, Texture2D>();

    /// <summary>
    /// The thumbnail of a video of the channels.
    /// </summary>
    public void GetCaratulaForVideo(YoutuberController youtuber, Video video, object data, OnGetCaratulaCompleted callback)
    {
        Texture2D cover = null;
        long type = 0;
        string key = "video_0";
        if (video != null)
        {
            type = video.Video_type;
            key = "video_" + video.Id + "_" + video.Channel_type + "_" + video.Extra_id;
            // Channel type 4 reads Extra_id as a song id, 3 as a recipe id, and any other value as
            // a game id.
            if (video.Channel_type == 4)
            {
                cover = GetSongCover(DAOExcel.Music_song.getByid(video.Extra_id));
            }
            else if (video.Channel_type == 3)
            {
                cover = GetRecetaCover(DAOExcel.Cocina_receta.getByid(video.Extra_id));
            }
            else
            {
                cover = GetGameCover(DAOExcel.Gaming_game.getByid(video.Extra_id));
            }
        }
        Finish(key, youtuber, cover, type, data, callback);
    }

    public void GetCaratulaForVideo(YoutuberController youtuber, Cocina_receta receta, VideoMaker.VideoType type, object data, OnGetCaratulaCompleted callback)
    {
        string key = "receta_" + (receta != null ? receta.Id : 0) + "_" + (int)type;
        Finish(key, youtuber, GetRecetaCover(receta), (long)type, data, callback);
    }

    public void GetCaratulaForVideo(YoutuberController youtuber, Music_song song, Instrument_data instrument, VideoMaker.VideoType type, object data, OnGetCaratulaCompleted callback)
    {
        string key = "song_" + (song != null ? song.Id : 0) + "_" + (instrument != null ? instrument.Id : 0) + "_" + (int)type;
        Finish(key, youtuber, GetSongCover(song), (long)type, data, callback);
    }

    public void GetCaratulaForVideo(YoutuberController youtuber, Gaming_game game, VideoMaker.VideoType type, object data, OnGetCaratulaCompleted callback)
    {
        string key = "game_" + (game != null ? game.Id : 0) + "_" + (int)type;
        Finish(key, youtuber, GetGameCover(game), (long)type, data, callback);
    }

    static Texture2D GetSongCover(Music_song song)
    {
        Texture2D cover = null;
        // CaratulaGenerator calls the callback before GetCaratulaForSong returns, so cover is
        // already set here.
        CaratulaGenerator.Instance.GetCaratulaForSong(song, null, (tex, d) => cover = tex as Texture2D);
        return cover;
    }

    static Texture2D GetRecetaCover(Cocina_receta receta)
    {
        Texture2D cover = null;
        CaratulaGenerator.Instance.GetCaratulaForReceta(receta, null, (tex, d) => cover = tex as Texture2D);
        return cover;
    }

    Texture2D GetGameCover(Gaming_game game)
    {
        // The cover is square and fills the height above the band: with the defaults, 144 - 16 =
        // 128 pixels.
        int size = height - typeBand;
        long id = game != null ? game.Id : 0;
        Texture2D cover;
        if (gameCovers.TryGetValue(id, out cover) && cover != null)
        {
            return cover;
        }
        cover = new Texture2D(size, size);
        long genre = game != null ? game.Id_genre : 0;
        // The stripe count id % 4 + 3 runs from 3 to 6 for non-negative ids; a game id of 6 gives
        // 5 stripes.
        CaratulaGenerator.Paint(cover, size, size, CaratulaGenerator.ColorOf(genre * 7919 + 29), CaratulaGenerator.ColorOf(id * 104729 + 7), (int)(id % 4) + 3);
        cover.Apply();
        gameCovers[id] = cover;
        return cover;
    }

    void Finish(string key, YoutuberController youtuber, Texture2D cover, long type, object data, OnGetCaratulaCompleted callback)
    {
        if (youtuber != null)
        {
            // The same video gets a thumbnail per youtuber: "game_12_2" for youtuber 7 becomes
            // "game_12_2_7".
            key += "_" + youtuber.GetID();
        }
        Texture2D tex;
        if (!caratulas.TryGetValue(key, out tex) || tex == null)
        {
            tex = new Texture2D(width, height);
            tex.name = key;
            Color band = CaratulaGenerator.ColorOf(type * 31 + 5);
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    // Rows below typeBand take the type colour; the rest start black and stay
                    // black wherever Blit draws nothing.
                    tex.SetPixel(x, y, y < typeBand ? band : Color.black);
                }
            }
            // With the defaults, half is 128: the cover fills x 0 to 127 and the photo x 128 to
            // 255, both on y 16 to 143.
            int half = width / 2;
            Blit(cover, tex, 0, typeBand, half, height - typeBand);

            Texture2D photo = null;
            if (youtuber != null && Game.instance != null && Game.instance.youtubeGen != null)
            {
                // The photo is used only if this callback has set it by the time the next line
                // runs; otherwise Blit gets null and the right half stays black.
                Game.instance.youtubeGen.GetPhoto(youtuber, (s, d) => photo = s != null ? s.texture : null);
            }
            Blit(photo, tex, half, typeBand, width - half, height - typeBand);
            tex.Apply();
            caratulas[key] = tex;
        }
        if (callback != null)
        {
            callback(tex, data);
        }
    }

    /// <summary>
    /// Copies the source, scaled, into the rectangle of the destination.
    /// </summary>
    static void Blit(Texture2D source, Texture2D destination, int x0, int y0, int w, int h)
    {
        // A missing cover or photo is skipped, leaving that rectangle as painted.
        if (source == null || w <= 0 || h <= 0)
        {
            return;
        }
        for (int y = 0; y < h; y++)
        {
            for (int x = 0; x < w; x++)
            {
                // Nearest-pixel scaling by integer division: a 128-wide source copied into 64
                // pixels takes every second column (x 10 reads sx 20).
                int sx = x * source.width / w;
                int sy = y * source.height / h;
                destination.SetPixel(x0 + x, y0 + y, source.GetPixel(sx, sy));
            }
        }
    }
}
