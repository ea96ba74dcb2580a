/*
 * Reads and updates radio station data for the game: which stations exist and have launched, which
 * songs each one plays, and which ones the player subscribes to. Station rows are cached in a
 * static list that Init clears, while song links and subscriptions are queried again on each call.
 * The song methods work as a cycle: hasToAddSongs says how many songs a station needs and trims
 * old ones, getActiveSongsNotInRadio supplies candidates, and setRadioSong stores the chosen link.
 * CheckNewRadios posts a news notification on a station's launch day, and its callback sends the
 * first player to a free computer to shop.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RadioDAO : MonoBehaviour
{
    public const int min_song_per_radio = 3;

    /// <summary>
    /// Static cache shared by every caller. It stays null until the first GetAllRadios call and is
    /// null again after Init.
    /// </summary>
    static private DAO.Radio_station_datas _allRadios = null;

    /// <summary>
    /// Loads all station rows once and then returns the same cached list object, so a caller that
    /// changes the returned list also changes the cache.
    /// </summary>
    public static List<DAO.Radio_station_data> GetAllRadios()
    {
        if (_allRadios != null)
            return _allRadios;

        _allRadios = new DAO.Radio_station_datas();
        _allRadios.GetAll();

        return _allRadios;
    }
    
    /// <summary>
    /// Drops the cache so that the next GetAllRadios call reloads the station rows.
    /// </summary>
    public static void Init()
    {
        _allRadios = null;
    }

    /// <summary>
    /// FindAll returns a new list of stations whose launch date is on or before current_date, so
    /// filtering here leaves the cache untouched.
    /// </summary>
    public static List<DAO.Radio_station_data> GetActiveRadios(float current_date)
    {
        return GetAllRadios().FindAll(r => r.Launch_date <= current_date);
    }

    /// <summary>
    /// Genres is a '#'-separated list of integers, for example "2#5" gives {2, 5}. Each piece must
    /// parse as an int, or int.Parse throws.
    /// </summary>
    public static int[] getRadioGenres(DAO.Radio_station_data radio)
    {
        string[] sgenres = radio.Genres.Split('#');
        List<int> ints = new List<int>();

        for (int i = 0; i < sgenres.Length; i++)
        {
            ints.Add(int.Parse(sgenres[i]));
        }

        return ints.ToArray();
    }

    public static void CheckNewRadios(float dia)
    {
        List<DAO.Radio_station_data> radios = GetActiveRadios(dia);

        foreach (DAO.Radio_station_data radio in radios)
        {
            // Both dates are truncated to whole days, so a station launched at 12.0 is announced
            // for any dia from 12.0 up to just under 13.
            if ((int)radio.Launch_date == (int)dia)
            {
                Sprite image = Resources.Load<Sprite>("GUI/Musica/MusicStations/" + radio.Image);

                UINotification.Data data = new UINotification.Data(UINotification.EType.NEWS);
                data.title = LocaleManager.getLiteral("_notification_radio_new_title");
                data.des = LocaleManager.getLiteral("_notification_radio_new_desc", "radio_name", LocaleManager.getLiteral(radio.Name));
                data.sprite = image;
                // Difference between the day being checked and the engine's current day.
                data.resting = dia - Engine.Get().current_day;
                data.waitTime = 10.0f;
                data.type = UINotification.EType.NEWS;
                // Runs when the notification is used. It opens the store on the music tab, sends
                // the first player to the closest usable computer, removes the tutorial outline
                // from that computer's group and then hides the notification.
                data.callback = (ubox) =>
                {
                    UIWebShopScreen.directOpenStore = UIWebShopScreen.StoreType.Music;

                    TComputer computer = Game.instance.GetCloser(Game.instance.player[0],
                        typeof(TComputer),
                        (obj) =>
                        {
                            if (obj == null || Game.instance == null)
                            {
                                return false;
                            }
                            // A computer is usable only if nobody is using it, it is free for the
                            // first player and its PC group is complete.
                            return !obj.isBeingUsed && Game.instance.IsComputerFree((TComputer)obj, Game.instance.player[0]) && Game.instance.IsPCGroupComplete(obj.GetGroup());
                        }) as TComputer;

                    Game.instance.player[0].EnqueueAction(new OrderQueue(EOrderActions.OA_Shop, Game.instance.player[0], computer));

                    if (computer != null)
                    {
                        // Takes the first TComputer in the scene list whose group matches the
                        // chosen computer, which is not always the chosen object itself.
                        TComputer pcCompleteInteract = (TComputer)Game.instance.tObjects.Find(item => item is TComputer && (item as TComputer).group == computer.group);

                        if (pcCompleteInteract != null)
                        {
                            OutlineObject outline = pcCompleteInteract.GetComponent<OutlineObject>();

                            outline.DisableTutorialOutline();
                        }
                    }

                    ubox.HideNotification();
                };
                UIController.instance.uiNotificationsManager.EnqueueNotification(data);
            }
        }
    }

    public static void setRadioSong(long idRadio, long idSong, float current_date)
    {
        DAO.Radio_station_song radioSong = new DAO.Radio_station_song();

        radioSong.Id_radio = idRadio;
        radioSong.Id_song = idSong;
        radioSong.Date_added = current_date;

        radioSong.Save();
    }

    /// <summary>
    /// Works out how many songs a station should get now. It returns 3 (min_song_per_radio) when
    /// the station has no songs, and 3 minus the count when it has fewer than 3. Otherwise it
    /// returns 1 once Update_frequency days have passed since the newest song, and 0 before that.
    /// This method also deletes rows, so calling it has side effects.
    /// </summary>
    public static int hasToAddSongs(DAO.Radio_station_data radio, float current_date)
    {
        DAO.Radio_station_songs songsFromRadio = new DAO.Radio_station_songs();
        songsFromRadio.FillData(o => { return o.Id_radio == radio.Id; }, (p1, p2) =>
        {
            // Sorts in descending order, so index 0 is the newest song and the last index is the
            // oldest.
            int r = p2.Date_added.CompareTo(p1.Date_added);
            return r;
        });

        if (songsFromRadio.Count == 0)
        {
            return min_song_per_radio;
        }
        else if (songsFromRadio.Count < min_song_per_radio)
        {
            return min_song_per_radio - songsFromRadio.Count;
        }

        // Example: newest song added on day 10 with a frequency of 5. On day 15 the result is 15 -
        // 15 = 0, so an update is due.
        if (current_date - (songsFromRadio[0].Date_added + radio.Update_frequency) >= 0)
        {
            // Deletes the oldest songs from the store and from the local list until there are
            // fewer than Limit_songs, which leaves room for the one song this returns.
            while (songsFromRadio.Count >= radio.Limit_songs)
            {
                songsFromRadio[songsFromRadio.Count - 1].Delete();
                songsFromRadio.RemoveAt(songsFromRadio.Count - 1);

            }

            return 1;
        }

        return 0;
    }

    /// <summary>
    /// Removes the radio links of every song whose retire date has passed, across all stations at
    /// once. Songs are first limited to those that sit on some station.
    /// </summary>
    public static void removeRetiredSongsFromRadios(float current_date)
    {
        List<DAO.Radio_station_song> radiosSongs = DAO.DAOExcel.Radio_station_song.fill();
        List<long> radioSongsIds = new List<long>();
        foreach (DAO.Radio_station_song radioSong in radiosSongs)
        {
            radioSongsIds.Add(radioSong.Id_song);
        }

        List<long> retiredSongsIds = DAO.DAOExcel.Music_song.GetIdsList(o => { return radioSongsIds.Contains(o.Id) && o.Retire_date <= current_date; });
        DAO.DAOExcel.Radio_station_song.DeleteData(o => { return retiredSongsIds.Contains(o.Id_song); });
    }

    /// <summary>
    /// Builds the list of candidate songs for a station. A song qualifies when Composed is 0, it
    /// has launched and not yet retired, its genre is in the station's genres, its rating falls
    /// inside the station's window and it is not already on the station.
    /// </summary>
    public static DAO.Music_songs getActiveSongsNotInRadio(DAO.Radio_station_data radio, float current_date, int[] genres)
    {
        DAO.Music_songs songs = new DAO.Music_songs();
        string sGenre = string.Empty;

        // Joins the genres with commas, for example {2, 5} gives "2,5", for DAOExcel.valueInList.
        foreach (int g in genres)
        {
            if (sGenre != string.Empty)
                sGenre += ",";

            sGenre += g;
        }

        DAO.Radio_station_songs radio_songs = new DAO.Radio_station_songs();
        radio_songs.FillData(o => { return o.Id_radio == radio.Id; });
        List<long> radio_songs_ids = new List<long>();
        foreach (DAO.Radio_station_song rs in radio_songs)
        {
            radio_songs_ids.Add(rs.Id_song);
        }

        // The rating window is centred on twice the value after the (int) cast. For example, Value
        // 3 accepts ratings from 5 to 7, and a negative Value turns the rating check off.
        int ratMin = (int)radio.Value * 2 - 1;
        int ratMax = (int)radio.Value * 2 + 1;

        songs.FillData(o => {
            return o.Composed == 0
            && o.Launch_date <= current_date
            && o.Retire_date > current_date
            && DAO.DAOExcel.valueInList(o.Id_genre, sGenre)
            && (radio.Value < 0 || (o.Rating >= ratMin && o.Rating <= ratMax))
            && !radio_songs_ids.Contains(o.Id);
        });

        return songs;
    }

    /// <summary>
    /// Sorts in ascending order, oldest first, which is the reverse of hasToAddSongs. Each link is
    /// then resolved to its song with a separate lookup.
    /// </summary>
    public static DAO.Music_songs getSongsFromRadio(int idRadio)
    {
        DAO.Radio_station_songs radioSongs = new DAO.Radio_station_songs();
        radioSongs.FillData(o => { return o.Id_radio == idRadio; }, (x, y) =>
        {
            return x.Date_added.CompareTo(y.Date_added);
        });

        DAO.Music_songs songs = new DAO.Music_songs();

        foreach (DAO.Radio_station_song radioSong in radioSongs)
        {
            songs.Add(DAO.DAOExcel.Music_song.getByid(radioSong.Id_song));
        }

        return songs;
    }

    /// <summary>
    /// Adds one station for each subscription row, so a station with two rows appears twice.
    /// </summary>
    public static DAO.Radio_station_datas getSubscribedRadios()
    {
        DAO.Radio_station_subscribeds subscribes = new DAO.Radio_station_subscribeds();
        subscribes.GetAll();

        DAO.Radio_station_datas radios = new DAO.Radio_station_datas();
        foreach (DAO.Radio_station_subscribed s in subscribes)
        {
            radios.Add(DAO.DAOExcel.Radio_station_data.getByid(s.Id_radio));
        }

        return radios;
    }

    /// <summary>
    /// Lists stations that have launched by current_date and have no subscription row.
    /// </summary>
    public static DAO.Radio_station_datas getActiveNotSubscribedRadios(float current_date)
    {
        DAO.Radio_station_subscribeds stations_subscribeds = new DAO.Radio_station_subscribeds();
        stations_subscribeds.GetAll();
        List<long> stations_subs = new List<long>();
        foreach (DAO.Radio_station_subscribed s in stations_subscribeds)
        {
            stations_subs.Add(s.Id_radio);
        }

        DAO.Radio_station_datas radios = new DAO.Radio_station_datas();
        radios.FillData(o => { return o.Launch_date <= current_date && !stations_subs.Contains(o.Id); });

        return radios;
    }

    public static void subscribeToRadio(DAO.Radio_station_data radio)
    {
        DAO.Radio_station_subscribed subscribe = new DAO.Radio_station_subscribed();
        subscribe.Id = 0;
        subscribe.Id_radio = radio.Id;

        subscribe.Save();
    }

    public static void unsubscribeFromRadio(DAO.Radio_station_data radio)
    {
        // Deletes every subscription row for this station, duplicates included.
        DAO.DAOExcel.Radio_station_subscribed.DeleteData(o => { return o.Id_radio == radio.Id; });
    }
}
