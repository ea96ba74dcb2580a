/*
 * Keeps the music shop's stock of songs for sale over game time, along with the player's shelf of
 * bought songs. createLibrary seeds a new game. The coroutine Update then moves each on-sale
 * song's trending, retires faded songs, tops the shop up with generated songs and refills the
 * radio stations, yielding one frame between steps. Generated songs draw their genre and name from
 * the lazily cached Generes and GenerationNames, which Init clears so they are read again. Prices
 * follow the star rating and the royalty level kept in Player_data, and recalculateSongPrices
 * reapplies them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using DAO;

public class MusicLibraryDAO
{
    /// <summary>
    /// The music genres, valued with their id in Gaming_genre
    /// </summary>
    public enum MusicSongGenre
    {
        Pop = 14,
        Rock = 15,
        HipHop = 16,
        Electronica = 17,
        Indie = 18,
        Jazz = 19
    }

    //Company_type de las discograficas
    const long RecordCompanyType1 = 7;
    const long RecordCompanyType2 = 8;

    const float song_life = 200.0f; //Days. Days from launch to retire
    const float trending_grow = 2.0f; //Trending per day while the song rises
    const float trending_decrease = 1.5f; //Trending per day after its change date
    const float trending_retire = 20.0f; //Songs under this trending are retired, as the games are
    /// <summary>
    /// Floor on songs for sale; Update raises it by the current house number, while createLibrary
    /// fills only up to this base value.
    /// </summary>
    const int min_active_songs = 6;

    //Precio base de una cancion segun sus estrellas, por nivel de licencia
    static float[] prices_song = new float[] { 4.99f, 7.99f, 9.99f, 14.99f, 19.99f };
    /// <summary>
    /// Each royalty level above 1 adds half of the base price: at level 3 the factor is 1 + 0.5 * 2
    /// = 2, so a 9.99 song costs 19.98.
    /// </summary>
    const float price_royalty_level_factor = 0.5f;

    //Clave en Player_data del nivel de licencia de royalties
    const string KeyRoyaltyLevel = "music_royalty_level";

    static Gaming_genres _generes;
    public static Gaming_genres Generes
    {
        get
        {
            if (_generes == null)
            {
                _generes = new Gaming_genres();
                _generes.FillData(delegate (Gaming_genre o) { return o.Channel_type == (long)ChannelDAO.ChannelType.Music; });
            }
            return _generes;
        }
    }

    static Gaming_name_generations _generationNames;
    static Gaming_name_generations GenerationNames
    {
        get
        {
            if (_generationNames == null)
            {
                _generationNames = new Gaming_name_generations();
                _generationNames.FillData(delegate (Gaming_name_generation o) { return o.Channel_type == (long)ChannelDAO.ChannelType.Music; });
                // The fallback only runs when no music-specific rows exist; generic rows are the
                // ones with Genre 0.
                if (_generationNames.Count == 0)
                {
                    //Sin nombres propios de la musica usamos los genericos
                    _generationNames.FillData(delegate (Gaming_name_generation o) { return o.Genre == 0; });
                }
            }
            return _generationNames;
        }
    }

    /// <summary>
    /// Reads the genres and names again, for a new or loaded game
    /// </summary>
    public static void Init()
    {
        _generes = null;
        _generationNames = null;
    }

    //Nueva partida: canciones a la venta, la primera cancion y el primer micro del jugador
    public static void createLibrary(Engine eng, int savegame)
    {
        // Runs first because GenerateNewRandomSong prices each new song with the stored royalty
        // level.
        setRoyaltyLevel(1);

        Music_songs active = GetActiveSongs(eng.current_day);
        // Starts from the songs already on sale, so a reloaded library with 4 active songs gets
        // only 2 more. The Generes check keeps GenerateNewRandomSong from indexing an empty genre
        // list.
        for (int i = active.Count; i < min_active_songs && Generes.Count > 0; i++)
        {
            GenerateNewRandomSong(eng.current_day, Generes);
        }

        // Re-read so the gift song below can come from the songs just generated.
        active = GetActiveSongs(eng.current_day);
        if (active.Count > 0 && MusicSongsOwnedDAO.GetSongsOwned().Count == 0)
        {
            MusicSongsOwnedDAO.AddPurchasedSong((int)active[0].Id, StoreDAO.PuchaseState.Purchased);
        }
        UpdateRadios(eng.current_day);

        if (InstrumentDAO.GetAllOwnedInstruments().Count == 0)
        {
            // GetAllInstruments is sorted by family and then by price, so this picks the cheapest
            // microphone.
            Instrument_data first = InstrumentDAO.GetAllInstruments().Find(o => o.Instrument_family == (long)InstrumentDAO.InstrumentFamilyType.Micros);
            if (first != null)
            {
                InstrumentDAO.SetInstrumentOwnedState((int)first.Id, StoreDAO.PuchaseState.Purchased);
            }
        }
    }

    /// <summary>
    /// Update the songs of the day
    /// </summary>
    public static IEnumerator Update(float current_date, int day, int savegame, float delta_time)
    {
        //Trending of the songs on sale
        DAOExcel.Music_song.UpdateData((o) =>
        {
            // delta_time scales the per-day rates. For example, a song at 30 that is past its
            // change date loses 1.5 per day, reaching 28.5 after one day. The result never leaves
            // 0..100.
            o.Trending_current = Mathf.Clamp(o.Trending_current + delta_time * (current_date > o.Launch_date + o.Trending_date_change ? -trending_decrease : trending_grow), 0, 100);
        }, (o) => { return o.Launch_date <= current_date && o.Retire_date > current_date; });
        yield return null;

        //Retire the forgotten ones
        DAOExcel.Music_song.UpdateData((o) =>
        {
            // Setting Retire_date to today takes the song off sale at once, because every
            // active-song filter needs Retire_date strictly after the date. Only songs past their
            // change date with trending at or below 20 qualify.
            o.Retire_date = current_date;
        }, (o) => { return o.Launch_date + o.Trending_date_change < current_date && o.Retire_date > current_date && o.Trending_current <= trending_retire; });
        yield return null;

        //New songs
        int minimum = min_active_songs + Engine.Get().current_house;
        // Adds at most one song per call, so a shortfall of several songs is filled over several
        // updates.
        if (GetActiveSongs(current_date).Count < minimum && Generes.Count > 0)
        {
            GenerateNewRandomSong(current_date, Generes);
        }
        yield return null;

        UpdateRadios(current_date);
        yield return null;
    }

    //Las emisoras de Radiofy: quitan las canciones retiradas y ponen las que les tocan de sus generos
    static void UpdateRadios(float current_date)
    {
        // Retired songs are removed before new ones are chosen, so freed places can be refilled in
        // the same pass.
        RadioDAO.removeRetiredSongsFromRadios(current_date);
        foreach (Radio_station_data radio in RadioDAO.GetActiveRadios(current_date))
        {
            Music_songs candidates = RadioDAO.getActiveSongsNotInRadio(radio, current_date, RadioDAO.getRadioGenres(radio));
            // Each pick is removed from candidates, so a radio never gets the same song twice in
            // one pass. It stops early when candidates run out.
            for (int n = RadioDAO.hasToAddSongs(radio, current_date); n > 0 && candidates.Count > 0; n--)
            {
                int i = MathFuncs.RandomRange(0, candidates.Count);
                RadioDAO.setRadioSong(radio.Id, candidates[i].Id, current_date);
                candidates.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// genres must not be empty, since a genre is indexed at random. The song is saved before
    /// returning, so callers that change it must save again.
    /// </summary>
    public static Music_song GenerateNewRandomSong(float current_date, List<Gaming_genre> genres)
    {
        Music_song song = new Music_song();
        song.Id_genre = genres[MathFuncs.RandomRange(0, genres.Count)].Id;
        song.Name = MathFuncs.toTitleCase(getRandomName((int)song.Id_genre));

        Company_datas labels = new Company_datas();
        labels.FillData(delegate (Company_data o) { return o.Company_type == RecordCompanyType1 || o.Company_type == RecordCompanyType2; });
        // Id 0 is stored when no record label rows exist.
        song.Id_company_discografica = labels.Count > 0 ? labels[MathFuncs.RandomRange(0, labels.Count)].Id : 0;

        // Rounded and clamped, so the rating is a whole number from 1 to 10.
        song.Rating = (long)Mathf.Clamp(Mathf.Round(MathFuncs.NormalizedRandom(1, 10, 3)), 1, 10);
        song.Launch_date = current_date;
        song.Retire_date = current_date + song_life;
        // Higher ratings start hotter. A rating of 10 gives 60 plus the random offset, while a
        // rating of 1 gives 6 plus the offset and is lifted to the retire threshold of 20, so a
        // new song is never below it.
        song.Trending_start = Mathf.Clamp(30 + (song.Rating - 5) * 6 + MathFuncs.RandomRange(-10, 10), trending_retire, 100);
        song.Trending_current = song.Trending_start;
        song.Trending_date_change = MathFuncs.RandomRange(10, 30);
        song.Duration = 30;
        // Composed 0 marks a song from the shop; GetActiveSongs and the price updates only
        // consider these.
        song.Composed = 0;
        song.Core_data = string.Empty;
        song.Price = getSongPrice(song, getRoyaltyLevel());
        song.Save();

        return song;
    }

    public static Music_song GetSongForID(long id)
    {
        return DAOExcel.Music_song.getByid(id);
    }

    //Una cancion cualquiera de las que estan a la venta
    public static Music_song GetRandomSong()
    {
        Music_songs active = GetActiveSongs(Engine.Get().current_day);
        if (active.Count == 0)
        {
            // With nothing on sale a new song is generated and stored rather than returning
            // nothing; null comes back only when there are no music genres.
            return Generes.Count > 0 ? GenerateNewRandomSong(Engine.Get().current_day, Generes) : null;
        }
        return active[MathFuncs.RandomRange(0, active.Count)];
    }

    public static Music_song_artists GetArtists()
    {
        Music_song_artists list = new Music_song_artists();
        list.GetAll();
        return list;
    }

    //Canciones compradas (y en casa), del genero indicado o de todos (-1)
    public static Music_songs GetOwnedSongs(int start = 0, int limit = -1, int genre = -1)
    {
        Music_songs list = new Music_songs();
        foreach (Music_song_owned owned in MusicSongsOwnedDAO.GetSongsOwned())
        {
            // Songs still on their way are skipped, so only songs already at home are listed.
            if (MusicSongsOwnedDAO.IsSongOwned(owned.Id_song) != StoreDAO.PuchaseState.Purchased)
            {
                continue;
            }
            Music_song song = GetSongForID(owned.Id_song);
            if (song != null && (genre < 0 || song.Id_genre == genre))
            {
                list.Add(song);
            }
        }
        // start and limit page through the filtered list. With 10 songs, start 4 and limit 3
        // return the fifth to seventh songs; a start past the end leaves an empty list.
        if (start > 0)
        {
            list.RemoveRange(0, Mathf.Min(start, list.Count));
        }
        if (limit >= 0 && list.Count > limit)
        {
            list.RemoveRange(limit, list.Count - limit);
        }
        return list;
    }

    //Canciones compradas que no son nuestras (tienen licencia)
    public static Music_songs GetOwnedSongsNotComposed()
    {
        Music_songs list = GetOwnedSongs();
        list.RemoveAll(o => o.Composed != 0);
        return list;
    }

    //Los generos de las canciones que tenemos
    public static MusicSongGenre[] GetGeneresOwned()
    {
        List<MusicSongGenre> genres = new List<MusicSongGenre>();
        foreach (Music_song song in GetOwnedSongs())
        {
            if (!genres.Contains((MusicSongGenre)song.Id_genre))
            {
                genres.Add((MusicSongGenre)song.Id_genre);
            }
        }
        // Sorted by enum value, so the genres come in order from Pop up to Jazz.
        genres.Sort();
        return genres.ToArray();
    }

    //Canciones a la venta que no tenemos
    public static Music_songs GetActiveNotOwnedSongs()
    {
        Music_songs list = GetActiveSongs(Engine.Get().current_day);
        // Any owned row excludes the song, including songs still being delivered.
        list.RemoveAll(o => MusicSongsOwnedDAO.GetSongOwnedById((int)o.Id) != null);
        return list;
    }

    //La discografica regala una de sus canciones (o una nueva) si cabe en la estanteria
    public static bool SendCompanyPresent(int idCompany)
    {
        // FreeSongsSpace counts songs still in delivery, so a full shelf plus pending deliveries
        // also blocks the present.
        if (MusicSongsOwnedDAO.FreeSongsSpace() < 1)
        {
            // The alert is suppressed while another popup is open or the tutorial runs, but the
            // present is refused either way.
            if (!UIController.instance.IsTherePopupVisible() && !Engine.Get().tutorial.istutorialActive)
            {
                UIController.instance.ShowAlertPopup(LocaleManager.getLiteral("_shop_no_song_space_text"), null);
            }
            return false;
        }

        Music_songs songs = GetActiveNotOwnedSongs();
        songs.RemoveAll(o => o.Id_company_discografica != idCompany);
        Music_song song;
        if (songs.Count > 0)
        {
            song = songs[MathFuncs.RandomRange(0, songs.Count)];
        }
        else if (Generes.Count > 0)
        {
            // With none of the label's songs left on sale, a new song is made and re-saved under
            // this label.
            song = GenerateNewRandomSong(Engine.Get().current_day, Generes);
            song.Id_company_discografica = idCompany;
            song.Save();
        }
        else
        {
            return false;
        }

        // The present is collected only once a song has been found, and it arrives after the
        // delivery system's delay.
        CompanyDAO.CollectCompanyPresent(idCompany);
        DeliveryDataDAO.AddSongDelivery(song, Engine.Get().current_day + Engine.Get().deliverySystem.GetDeliveryTime());
        Engine.Get().CompanySongPresent(song);
        return true;
    }

    public static string getGenreName(MusicSongGenre genre)
    {
        return LocaleManager.getLiteral("music_genre_" + genre.ToString().ToLower());
    }

    public static Sprite GetGenereSprite(long genreID)
    {
        return Resources.Load<Sprite>("Generes/Music/" + ((MusicSongGenre)genreID).ToString());
    }

    public static int getNumStarsRating(long rating)
    {
        // Integer halving with a floor of one star: ratings 1 to 3 give 1 star, 7 gives 3 and 10
        // gives 5.
        int ss = (int)Mathf.Floor((int)rating / 2);
        if (ss == 0) { ss = 1; }
        return ss;
    }

    //Nombre aleatorio de cancion (o de concierto) para el genero indicado
    public static string getRandomName(int genre)
    {
        // Three words in about three tenths of draws, otherwise two.
        int name_lenght = MathFuncs.RandomRange(0, 10) > 6 ? 3 : 2;
        string name = string.Empty;
        for (int i = 0; i < name_lenght; ++i)
        {
            // Word n is drawn from rows with Position n that are generic or belong to this genre.
            // A position with no rows is skipped, and spaces go only between words actually added.
            List<Gaming_name_generation> posiblenames = GenerationNames.FindAll(gn => gn.Position == i + 1 && (gn.Genre == 0 || gn.Genre == genre));
            if (posiblenames.Count > 0)
            {
                if (name != string.Empty)
                {
                    name += " ";
                }
                name += posiblenames[UnityEngine.Random.Range(0, posiblenames.Count)].Name;
            }
        }
        return CultureInfo.CurrentCulture.TextInfo.ToTitleCase(name);
    }

    public static Royalty_data getRoyaltyData(int id)
    {
        Rows<Royalty_data> list = new Rows<Royalty_data>();
        list.FillData(o => o.Id == id, null, 1);
        return list.Count > 0 ? list[0] : null;
    }

    public static int getRoyaltyLevel()
    {
        Player_data data = PlayerDataDAO.Get(KeyRoyaltyLevel);
        // Defaults to level 1 when no level has been stored; a stored value that is not a number
        // makes int.Parse throw.
        return data != null ? int.Parse(data.Value_field) : 1;
    }

    public static void setRoyaltyLevel(int level)
    {
        PlayerDataDAO.Set(KeyRoyaltyLevel, level.ToString());
    }

    //Los precios de las canciones dependen de sus estrellas y del nivel de licencia
    public static void recalculateSongPrices()
    {
        int level = getRoyaltyLevel();
        // Only shop songs are repriced, retired ones included, and composed songs keep their
        // price.
        DAOExcel.Music_song.UpdateData((o) => { o.Price = getSongPrice(o, level); }, (o) => { return o.Composed == 0; });
    }

    static float getSongPrice(Music_song song, int royalty_level)
    {
        // Clamped so the star count always indexes prices_song; a 7-point rating gives 3 stars and
        // 9.99 at level 1.
        int stars = Mathf.Clamp(getNumStarsRating(song.Rating), 1, prices_song.Length);
        return prices_song[stars - 1] * (1 + price_royalty_level_factor * (royalty_level - 1));
    }

    static Music_songs GetActiveSongs(float current_date)
    {
        Music_songs list = new Music_songs();
        // A song retiring today already counts as retired, because the retire date must be
        // strictly later.
        list.FillData(delegate (Music_song o) { return o.Launch_date <= current_date && o.Retire_date > current_date && o.Composed == 0; });
        return list;
    }
}
