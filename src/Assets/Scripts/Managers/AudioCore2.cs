/*
 * Compose writes a random score, and Parse reads one back into genre, tempo and an array of
 * semitone offsets. CargarCancion parses a song's score into the fields and loads the genre's
 * clip. PlayMusic then starts a beat clock that Update advances, sounding each note as a
 * pitch-shifted one-shot of that same clip. CargarCancion must come before PlayMusic, which does
 * nothing while no score is loaded. CheckDificultad rates a score from its tempo and notes without
 * touching the playback state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

// The music channel's song player: a song's Core_data is its score ("genre|bpm|notes", the notes as semitones
// over the genre's base clip, -1 a rest), which this sequencer plays note by note on its AudioSource.
public class AudioCore2 : MonoBehaviour
{
    /// <summary>
    /// The genre number is appended, e.g. genre 2 loads "Music/Instruments/genre_2".
    /// </summary>
    public const string InstrumentsPath = "Music/Instruments/genre_";
    public const int MinBpm = 70;
    public const int MaxBpm = 180;
    /// <summary>
    /// Compose always writes exactly this many cells, notes or rests; Parse accepts any count.
    /// </summary>
    public const int NotesPerSong = 64;

    public AudioSource source;

    private int bpm = 120;
    /// <summary>
    /// Empty until a score is loaded; PlayMusic and Update check its length to do nothing.
    /// </summary>
    private int[] notes = new int[0];
    private AudioClip instrument;
    private int noteIndex;
    /// <summary>
    /// Due time of the next note in Time.unscaledTime seconds, so playback ignores Time.timeScale,
    /// even at 0.
    /// </summary>
    private float nextNoteTime;
    private bool playing;
    private bool paused;

    private void Awake()
    {
        // Uses an AudioSource already on the object, or adds one; loop stays off because each note
        // is its own one-shot.
        source = GetComponent<AudioSource>();
        if (source == null)
        {
            source = gameObject.AddComponent<AudioSource>();
        }
        source.playOnAwake = false;
        source.loop = false;
    }

    // Composes a new score for a genre.
    public static string GenerarCancion(MusicLibraryDAO.MusicSongGenre genre)
    {
        // The seed comes from Unity's random, so each call gives a different score.
        return Compose((int)genre, new System.Random(UnityEngine.Random.Range(0, int.MaxValue)));
    }

    private static string Compose(int genre, System.Random random)
    {
        // Next excludes its upper bound, so the +1 makes 180 reachable: the tempo is 70 to 180.
        int songBpm = random.Next(MinBpm, MaxBpm + 1);
        // Semitone offsets of a major scale over one octave; degree indexes into it.
        int[] scale = { 0, 2, 4, 5, 7, 9, 11, 12 };
        StringBuilder sb = new StringBuilder();
        sb.Append(genre.ToString(CultureInfo.InvariantCulture)).Append('|');
        sb.Append(songBpm.ToString(CultureInfo.InvariantCulture)).Append('|');
        int degree = 0;
        for (int i = 0; i < NotesPerSong; i++)
        {
            if (i > 0)
            {
                sb.Append(',');
            }
            // One chance in eight of a rest; degree is kept across the rest.
            if (random.Next(0, 8) == 0)
            {
                sb.Append("-1");
                continue;
            }
            // A random walk: the degree moves by -2 to 2 and is clamped to 0..7, e.g. degree 6
            // plus 2 gives 7 (semitone 12), and a further plus 2 stays at 7.
            degree = Mathf.Clamp(degree + random.Next(-2, 3), 0, scale.Length - 1);
            sb.Append(scale[degree].ToString(CultureInfo.InvariantCulture));
        }
        return sb.ToString();
    }

    /// <summary>
    /// TryParse writes 0 into its out value when it fails, so the outs may already be changed on a
    /// false return; callers must check the result.
    /// </summary>
    private static bool Parse(string coreData, out int genre, out int songBpm, out int[] songNotes)
    {
        genre = 0;
        songBpm = 120;
        songNotes = new int[0];
        if (string.IsNullOrEmpty(coreData))
        {
            return false;
        }
        // Parts after the third are ignored.
        string[] parts = coreData.Split('|');
        if (parts.Length < 3
            || !int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out genre)
            || !int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out songBpm))
        {
            return false;
        }
        List<int> list = new List<int>();
        // Cells that are not integers are dropped, e.g. "0,x,4" gives {0,4}, shifting the later
        // notes one beat earlier.
        foreach (string cell in parts[2].Split(','))
        {
            int note;
            if (int.TryParse(cell, NumberStyles.Integer, CultureInfo.InvariantCulture, out note))
            {
                list.Add(note);
            }
        }
        songNotes = list.ToArray();
        // Rejecting a bpm of 0 or less keeps the 60f / bpm in Update from dividing by zero.
        return songNotes.Length > 0 && songBpm > 0;
    }

    // The score of a song; a song saved without one gets the score its id always gives.
    private static string GetScore(DAO.Music_song song)
    {
        if (!string.IsNullOrEmpty(song.Core_data))
        {
            return song.Core_data;
        }
        // The composed score is not written back to the song, so it is composed again on every
        // call.
        return Compose((int)song.Id_genre, new System.Random((int)song.Id));
    }

    // 0 easy, 1 medium, 2 hard: how fast and how busy the score is to play in a concert.
    public int CheckDificultad(DAO.Music_song song)
    {
        int genre, songBpm;
        int[] songNotes;
        if (song == null || !Parse(GetScore(song), out genre, out songBpm, out songNotes))
        {
            return 0;
        }
        int played = 0;
        int jumps = 0;
        for (int i = 0; i < songNotes.Length; i++)
        {
            if (songNotes[i] < 0)
            {
                continue;
            }
            played++;
            // A jump is a step of more than two semitones between two consecutive played notes; a
            // rest in between breaks the pair.
            if (i > 0 && songNotes[i - 1] >= 0 && Math.Abs(songNotes[i] - songNotes[i - 1]) > 2)
            {
                jumps++;
            }
        }
        // Parse only succeeds with at least one note, so this division is never by zero.
        float density = (float)played / songNotes.Length;
        // Tempo maps 70..180 bpm to 0..1, plus half the density and half the jump rate. Example:
        // 125 bpm gives 0.5, 56 of 64 played gives 0.4375, 14 jumps in 56 gives 0.125; the total
        // of 1.0625 rates medium.
        float score = (songBpm - MinBpm) / (float)(MaxBpm - MinBpm) + density * 0.5f + (played > 0 ? (float)jumps / played : 0f) * 0.5f;
        if (score < 0.6f)
        {
            return 0;
        }
        if (score < 1.1f)
        {
            return 1;
        }
        return 2;
    }

    public void CargarCancion(DAO.Music_song song)
    {
        // Stopping first resets noteIndex, so the new song starts from its first note.
        StopMusic();
        int genre;
        // Parses straight into the bpm and notes fields; on failure notes is emptied so PlayMusic
        // and Update do nothing.
        if (song == null || !Parse(GetScore(song), out genre, out bpm, out notes))
        {
            notes = new int[0];
            return;
        }
        // If no clip exists, instrument is null and Update steps through the notes silently.
        instrument = Resources.Load<AudioClip>(InstrumentsPath + genre);
        source.clip = instrument;
    }

    public void PlayMusic()
    {
        if (notes.Length == 0)
        {
            return;
        }
        // PlayMusic continues from noteIndex rather than restarting; only an index past the end
        // goes back to the start.
        if (noteIndex >= notes.Length)
        {
            noteIndex = 0;
        }
        playing = true;
        paused = false;
        // The first note is due immediately.
        nextNoteTime = Time.unscaledTime;
    }

    public void StopMusic()
    {
        playing = false;
        paused = false;
        noteIndex = 0;
        if (source != null)
        {
            source.Stop();
        }
    }

    public void PauseMusic()
    {
        if (playing)
        {
            paused = true;
            // Update returns while paused, which freezes the beat clock; the source pause holds
            // the one-shots already sounding.
            source.Pause();
        }
    }

    public void UnPauseMusic()
    {
        if (playing && paused)
        {
            paused = false;
            // Restarting the clock from now keeps the paused time from being caught up in a burst
            // of notes.
            nextNoteTime = Time.unscaledTime;
            source.UnPause();
        }
    }

    private void Update()
    {
        if (!playing || paused || notes.Length == 0)
        {
            return;
        }
        source.volume = GameSettings.f_audioMusic;
        float beat = 60f / bpm;
        // The loop plays every note already due, so at 120 bpm (0.5 s beats) a 1.2 s frame sounds
        // three notes at once.
        while (playing && Time.unscaledTime >= nextNoteTime)
        {
            int note = notes[noteIndex];
            if (note >= 0 && instrument != null)
            {
                // Pitch doubles every 12 semitones: note 7 gives 2^(7/12), about 1.498.
                source.pitch = Mathf.Pow(2f, note / 12f);
                source.PlayOneShot(instrument, GameSettings.f_audioMusic);
            }
            // Adding the beat to the due time instead of to the current time keeps the tempo from
            // drifting with frame timing.
            nextNoteTime += beat;
            noteIndex++;
            if (noteIndex >= notes.Length)
            {
                // the song ends
                playing = false;
                noteIndex = 0;
            }
        }
    }
}
