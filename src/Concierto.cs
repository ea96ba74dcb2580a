using DAO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A concert hall. In the player's own concert (Is_game 1) the band plays the mini game (MiniJuego) and the
/// public cheers as well as it goes; its score is kept in the Concert_data of the event, and a recorded one gives the
/// channel its video. In someone else's concert the player is one more of the public.
/// </summary>
public class Concierto : PlaceEvent
{
    /// <summary>
    /// None is set on every spot when the concert ends.
    /// </summary>
    public enum EConcertQuality
    {
        None = 0,
        Bad = 1,
        Normal = 2,
        Good = 3,
    }

    // the concert the player goes to
    public class MusicBand
    {
        public DAO.Event evento;
        public Concert_data concert;
        public EventDAO.EType type;
    }

    /// <summary>
    /// Static, so it outlives the scene load. SetConcertData must fill it before the hall's cSetup
    /// reads it.
    /// </summary>
    public static MusicBand musicBand;

    public float publicMoodChangeTime = 5f;

    EConcertQuality quality = EConcertQuality.Normal;
    List<ConciertoPublicoSpot> spots = new List<ConciertoPublicoSpot>();
    List<PlayerStateManager> publico = new List<PlayerStateManager>();
    MiniJuego miniJuego;
    bool ended = false;
    float moodTime = 0;

    public static void SetConcertData(DAO.Event evento, EventDAO.EType type)
    {
        musicBand = new MusicBand();
        musicBand.evento = evento;
        musicBand.type = type;
        // Param1 of the event is the Concert_data id. With no event there is no concert data.
        musicBand.concert = evento != null ? DAOExcel.Concert_data.getByid(evento.Param1) : null;
    }

    public override IEnumerator cSetup()
    {
        yield return StartCoroutine(base.cSetup());
        ended = false;

        // Only the player's own concert looks for the mini game; any other is watched from the
        // public.
        bool myConcert = musicBand != null && musicBand.evento != null && musicBand.evento.Is_game == 1;

        // the public, one in each place
        spots.Clear();
        spots.AddRange(FindObjectsOfType<ConciertoPublicoSpot>());
        publico.Clear();
        foreach (ConciertoPublicoSpot spot in spots)
        {
            Youtuber youtuber = GetRandomYoutuber();
            // When no more youtubers are available the filling stops, and the remaining spots stay
            // empty.
            if (youtuber == null)
                break;

            people.Add(youtuber);
            // A local of its own for the callback, which runs once the spawn has finished.
            ConciertoPublicoSpot place = spot;
            yield return StartCoroutine(Game.instance.SpawnOtherYoutuber(youtuber, null, dresscode, dresscode_color, delegate (PlayerStateManager psm)
            {
                psm.chrMoveto.GetAgent().Warp(place.transform.position);
                psm.transform.rotation = place.transform.rotation;
                psm.concertPublicSpot = place;
                psm.currentAction = EPlayerActions.PA_PublicConcert;
                psm.ChangeState(EPlayerStates.PS_PublicConcert);
                publico.Add(psm);
            }));
        }

        // Every spot starts at Normal until the mini game or the random mood changes it.
        SetQuality(EConcertQuality.Normal);

        if (myConcert)
        {
            miniJuego = FindObjectOfType<MiniJuego>();
            if (miniJuego != null)
            {
                // Difficulty is 0 when the concert data is missing.
                int difficulty = musicBand.concert != null ? (int)musicBand.concert.Difficulty : 0;
                miniJuego.IniciarJuego(difficulty, OnConcertPlayed);
            }
        }
    }

    public override void Update()
    {
        base.Update();

        if (ended || Game.instance == null || Game.instance.loading)
            return;

        // Once the mini game has stopped, nothing changes the mood: the else branch only covers a
        // hall without one.
        if (miniJuego != null && miniJuego.juegoIniciado)
        {
            float precision = miniJuego.GetPrecision();
            // Precision of 0.75 or more is Good, 0.4 up to 0.75 is Normal, and anything lower is
            // Bad; e.g. 0.5 gives Normal. This is set every frame while the game runs.
            SetQuality(precision >= 0.75f ? EConcertQuality.Good : (precision >= 0.4f ? EConcertQuality.Normal : EConcertQuality.Bad));
        }
        else if (miniJuego == null)
        {
            // someone else's concert: the public goes up and down
            moodTime += Time.deltaTime;
            if (moodTime >= publicMoodChangeTime)
            {
                moodTime = 0;
                // Every publicMoodChangeTime seconds (5 by default) the mood is Good 60% of the
                // time, otherwise Normal.
                SetQuality(Random.value < 0.6f ? EConcertQuality.Good : EConcertQuality.Normal);
            }
        }
    }

    void SetQuality(EConcertQuality newQuality)
    {
        quality = newQuality;
        foreach (ConciertoPublicoSpot spot in spots)
        {
            spot.concertQuality = quality;
        }
    }

    // the band has played the whole song
    void OnConcertPlayed(float score)
    {
        // The score is stored and saved first; ShowResult and RecordConcert read it from this same
        // Concert_data.
        if (musicBand != null && musicBand.concert != null)
        {
            musicBand.concert.Score = score;
            musicBand.concert.Save();
        }

        // cEnd is started only while the concert has not ended.
        if (!ended)
        {
            StartCoroutine(cEnd());
        }
    }

    public void EndConcert()
    {
        // This runs once: ended is set straight away, so later calls and Update do nothing more.
        if (ended)
            return;

        ended = true;
        if (miniJuego != null && miniJuego.juegoIniciado)
        {
            miniJuego.Terminar();
        }

        // None on every spot stops the public's cheering.
        SetQuality(EConcertQuality.None);
        foreach (PlayerStateManager psm in publico)
        {
            if (psm != null)
            {
                psm.currentAction = EPlayerActions.PA_None;
            }
        }

        // miniJuego is only looked up for the player's own concert, so only that concert shows a
        // result or is recorded.
        if (miniJuego != null && musicBand != null && musicBand.concert != null)
        {
            ShowResult(musicBand.concert);
            if (musicBand.concert.Recorded != 0)
            {
                RecordConcert(musicBand.concert);
            }
        }
    }

    // The recording bought with the concert: the channel's video of the song live, its interest given by the concert
    // just played (VideoMakerMusic.LiveConcertInterest: its score of 1,000 as the interest's 0 to 100)
    void RecordConcert(Concert_data concert)
    {
        Music_song song = MusicLibraryDAO.GetSongForID(concert.Song);
        VideoMakerMusic video = new VideoMakerMusic(VideoMaker.VideoType.Concert, (int)ChannelDAO.getChannel().Id, Engine.Get().youtuber.GetID(),
            song, ConcertDAO.GetConcertInstruments(concert)[0], (MusicLibraryDAO.MusicSongGenre)(int)song.Id_genre);
        // The score divided by 10: e.g. a score of 750 gives an interest of 75.
        video.LiveConcertInterest = concert.Score / 10f;
        AutomaticVideoCreator.MakeRecordedAtEvent(video);
    }

    // The band's concert is over: its score and, in a concert the player organised, the tickets sold pay him. The
    // popup is the mini game's (estoyEnMinijuego): shown at once, it lets the held "event finished" popup follow it.
    void ShowResult(Concert_data concert)
    {
        string text = LocaleManager.getLiteral("_concert_result_message", "score", LocaleManager.formatNumber(concert.Score));
        // Id_organizer -1 is the concert the player organised; only that one pays him the
        // anticipated tickets.
        if (concert.Id_organizer == -1)
        {
            int tickets = ConcertDAO.GetAmountAnticipatedTicketsSold(concert, -1);
            // Each ticket pays the event's Cost: e.g. 120 tickets at 15 give 1,800.
            float takings = tickets * musicBand.evento.Cost;
            Engine.Get().AddMoney(takings);
            text += " " + LocaleManager.getLiteral("_concert_result_takings", "tickets", LocaleManager.formatNumber(tickets), "money", LocaleManager.formatMoney(takings, 0));
        }
        // The popup opens once the photo is ready, with the text built above.
        Game.instance.youtubeGen.GetPhoto(Engine.Get().youtuber, (Sprite photo, Object data) =>
            UIController.instance.ShowGenericPopupHomoForced(LocaleManager.getLiteral("_concert_result_title"), text, photo, null, 0f, true));
    }
}
