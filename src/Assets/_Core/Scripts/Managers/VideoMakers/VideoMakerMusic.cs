using DAO;
using UnityEngine;
using static DAO.DAOExcel;
using System.Linq;
using UnityEngine.UI;

public sealed class VideoMakerMusic : VideoMaker
{
    /// <summary>
    /// Song the video is built on, with its Id stored in data.Extra_id. When the song is null,
    /// setVideoCompanyRewards and CheckSongViews stay silent only if the video type id is 13.
    /// </summary>
    public Music_song song = null;
    /// <summary>
    /// Main instrument, stored in data.Extra_id2. Its Instrument_family selects the youtuber skill
    /// row used by the trending, talent and skill-growth calculations.
    /// </summary>
    public Instrument_data instrument = null;
    /// <summary>
    /// Optional second instrument. SaveSpecific stores it in data.Collaborator_extra, and
    /// LoadSpecific restores it only when that id is positive.
    /// </summary>
    public Instrument_data instrument2 = null;

    /// <summary>
    /// Technique number for lesson videos. It drives calculateInterestMusicLesson and is recorded
    /// as learned in finishPublish.
    /// </summary>
    private int tacticNum = 0;
	/// <summary>
	/// The type 15 branch of getInterestSpecific reads this value without computing it, so callers
	/// must set it before scoring.
	/// </summary>
	public float LiveConcertInterest = 0f;

	#region constructors

	public VideoMakerMusic() { }

    /// <summary>
    /// Only the base constructor runs here, so song and instrument stay null until LoadSpecific or
    /// the full constructor sets them.
    /// </summary>
    public VideoMakerMusic(VideoType vType, int id_chanel, long yt_id)
        : base(vType, id_chanel, yt_id)
    { }

    /// <summary>
    /// The ids are stored into data before loadTarget runs, because loadTarget reads
    /// data.Extra_id3.
    /// </summary>
    public VideoMakerMusic(VideoType vType, int id_chanel, long yt_id, Music_song _song, Instrument_data _instrument, MusicLibraryDAO.MusicSongGenre _genre)
	   : this(vType, id_chanel, yt_id)
	{
        channelType = ChannelDAO.ChannelType.Music;

        song = _song;
		// A null song leaves data.Extra_id as the base constructor set it, so LoadSpecific skips
		// the song while that id is not positive.
		if (song != null)
			data.Extra_id = song.Id;

		instrument = _instrument;
		status = EState.None;

		// instrument is dereferenced here without a check, so this constructor requires a non-null
		// _instrument.
		data.Extra_id2 = instrument.Id;
		// The genre enum is stored as an int, and later code casts it back to
		// MusicLibraryDAO.MusicSongGenre or passes it on as a genre id.
		data.Extra_id3 = (int)_genre;

        // This must come after Extra_id3 is set, because the target audience profile is read from
        // the row with that id.
        loadTarget();

        // VideoComments is built from data only after every id is in place, so it receives the
        // completed record.
        data.Id_youtuber = yt_id;
        youtuber = YoutuberDAO.GetYoutuber(data.Id_youtuber);
        videoComments = new VideoComments(data);
    }
    #endregion

    /// <summary>
    /// Must be called before a lesson video is scored or published, because getInterestSpecific and
    /// finishPublish both read tacticNum.
    /// </summary>
    public void setTacticNum(int _tacticNum)
    {
        tacticNum = _tacticNum;
    }

    /// <summary>
    /// Only the second instrument needs saving here, because the constructor already writes the
    /// song, instrument and genre ids into data.
    /// </summary>
    public override void SaveSpecific()
    {
        if (instrument2 != null)
            data.Collaborator_extra = instrument2.Id;
    }

    /// <summary>
    /// Raises a strike when a song with Composed 0 has no remaining owned views. The counter grows
    /// only while the channel has fewer than three strikes and this video has Strike 0. The video
    /// then gets Strike 2, which CheckSongViews later turns into 1.
    /// </summary>
    public void checkLicenceEnded()
    {
        if (song != null && song.Composed == 0)
        {
            var my_song_owned = MusicSongsOwnedDAO.GetSongOwnedById((int)song.Id);
            if (my_song_owned != null && my_song_owned.Remaining_views <= 0)
            {
                data.Copyright = 5;
                
                if (ChannelDAO.num_strikes < 3 && data.Strike == 0)
                {
                    ChannelDAO.num_strikes++;

                    var not = new UINotification.Data(UINotification.EType.VIDEO_STRIKE);
                    not.title = LocaleManager.getLiteral("_notification_strike_title");
                    // The already incremented strike count fills the strike_value placeholder.
                    not.des = LocaleManager.getLiteral("_notification_strike_desc", "strike_value", ChannelDAO.num_strikes.ToString());
                    not.color = UINotification.eventcolor.red;
                    not.resting = 0f;
                    not.waitTime = 0f;
                    not.on_top = true;
                    not.type = UINotification.EType.VIDEO_STRIKE;
                    not.sprite = UIController.instance.uiNotificationsManager.notification.alert_icons[(int)not.type];
                    // Tapping the notification resets the channel screen to tab and section 0 and
                    // flags it to find the infraction. It then shows the screen, marks a late
                    // change and hides the notification.
                    not.callback = (Box) =>
                    {
                        UIChannelScreen.current_tab = 0;
                        UIChannelScreen.current_section = 0;
                        (UIController.instance.GetScreen(UIController.EPopup.Channel) as UIChannelScreen).findInfraction = true;
                        UIController.instance.ShowScreen(UIController.EPopup.Channel);
                        (UIController.instance.GetScreen(UIController.EPopup.Channel) as UIChannelScreen).lateChange = true;

                        Box.HideNotification(2);
                    };
                    UIController.instance.uiNotificationsManager.EnqueueNotification(not);

                    // Strike 2 marks a strike raised here, and Strike_fixed is reset to 0 together
                    // with it.
                    data.Strike = 2;
                    data.Strike_fixed = 0;
                }
            }
        }
    }
    
    /// <summary>
    /// Each field is restored only when its id is positive; otherwise the field keeps its current
    /// value, so a record with no song id leaves song as it was.
    /// </summary>
    public override void LoadSpecific()
    {
        if (data.Extra_id > 0)
        {
            song = DAOExcel.Music_song.getByid(data.Extra_id);
        }
        if (data.Extra_id2 > 0)
        {
            instrument = DAOExcel.Instrument_data.getByid(data.Extra_id2);
        }

        if (data.Collaborator_extra > 0)
        {
            instrument2 = DAOExcel.Instrument_data.getByid(data.Collaborator_extra);
        }
    }

    /// <summary>
    /// Returns a multiplier that penalises repeating a song with the same genre or instrument: 1
    /// when there is no repeat, otherwise 0.05 to 0.3, plus a saved negative comment. The genre
    /// check wins, so the instrument check runs only when there is no earlier video with the same
    /// song and genre.
    /// </summary>
    float applyFactorRepeatInstrumentOrGenre()
    {
        // song.Id is read directly, so this must only run when song is set.
        long num_videos_same_genre_with_song = ChannelDAO.GetNumberVideosSameExtraID(song.Id, videoType, data.Extra_id3, "3");
        long num_videos_same_instrument_with_song = ChannelDAO.GetNumberVideosSameExtraID(song.Id, videoType, data.Extra_id2, "2");
        float factor_repeat = 1;

        //factor dificultad exponencial con la repetición
        //Videos con misma cancion y mismo genero
        if (num_videos_same_genre_with_song >= 1)
        {
            // One earlier video gives 0.3 and four or more give 0.05. Two earlier videos give
            // Lerp(0.3, 0.05, 1/3) ≈ 0.217.
            factor_repeat = Mathf.Lerp(0.3f, 0.05f, (num_videos_same_genre_with_song - 1) / 3f);
            videoComments.saveComment("comment_music_bad_genre_repeat_", (int)1,(int)3, LocaleManager.getLiteral(GetVideoTypeName(videoType)), MusicLibraryDAO.getGenreName((MusicLibraryDAO.MusicSongGenre)data.Extra_id3), string.Empty, -1, -1, VideoComments.CommentExtraInfoType.None);
        }
        else if (num_videos_same_instrument_with_song >= 2)
        {
            // An instrument repeat needs at least two earlier videos: two give 0.3, three give
            // 0.175, and four or more give 0.05.
            factor_repeat = Mathf.Lerp(0.3f, 0.05f, (num_videos_same_instrument_with_song - 2) / 2f);
            videoComments.saveComment("comment_music_bad_instrument_repeat_", (int)1, (int)3, LocaleManager.getLiteral(GetVideoTypeName(videoType)), InstrumentDAO.GetInstrumentName((InstrumentDAO.Instrument)instrument.Id), string.Empty, -1, -1, VideoComments.CommentExtraInfoType.None);
        }

        return factor_repeat;
    }

    /// <summary>
    /// Static, hint-gated suitability check for a video type and item. It returns 1 or -1 only when
    /// ChannelDAO holds the matching hint with that sign. The +1 case needs the count under the
    /// per-item cap, the -1 case needs it at or over the cap, and every other path returns 0.
    /// </summary>
    public static int getVideoComboAdequation(VideoType vType, long id_item)
    {
        // Per-item cap from the video type's DAO. Each case compares the channel's count of videos
        // for id_item against it.
        long video_num_max = GetVideoTypeDAO(vType).Max_videos_per_item;

        //ACTUALIZADO A HINTS
        switch (vType)
        {
            case VideoType.Cover:
                // With a cap of 3 and two covers done, the result is 1 if hint 19 exists with
                // value 1, otherwise 0. With three done, it is -1 only if hint 19 exists with
                // value -1.
                int num_videos_done_with_song = ChannelDAO.GetNumberVideosDone(ChannelDAO.getChannel().Id, id_item, vType);
                if (num_videos_done_with_song < video_num_max) 
                {
                    //si existe el hint
                    if (ChannelDAO.existsHint(19, 1, UICommentBox.CommentHintType.Video))
                    {
                        return 1;
                    }
                }
                else if (ChannelDAO.existsHint(19, -1, UICommentBox.CommentHintType.Video))
                {
                    return -1;
                }
                break;
            case VideoType.OriginalSong:
                var song_info = DAOExcel.Music_song.getByid(id_item);
                // An unknown song id returns 0 before anything is counted.
                if (song_info == null) return 0;
                int num_originals_done = (int)ChannelDAO.GetNumberVideosDone(ChannelDAO.getChannel().Id, id_item, VideoType.OriginalSong);
                if (video_num_max > num_originals_done)
                {
                    // Below the cap, a positive result also needs a Trending_start of at least 50.
                    if (song_info.Trending_start >= 50 && ChannelDAO.existsHint(20, 1, UICommentBox.CommentHintType.Video))
                    {
                        return 1;
                    }
                }
                else if (ChannelDAO.existsHint(20, -1, UICommentBox.CommentHintType.Video))
                {
                    return -1;
                }
                break;
            // Lesson videos always fall through to 0.
            case VideoType.Music_Lessons:
                //NO PROCEDE, EL adecuation solo cuenta la cantidad de cada madafaka video, el interest calcula la qualidad.
                break;
            case VideoType.VideoClip:
                int num_vids_done = ChannelDAO.GetNumberVideosDone(ChannelDAO.getChannel().Id, id_item, vType);
                // A video clip can only be rated negative, and only once its count reaches the
                // cap.
                if (video_num_max <= num_vids_done && ChannelDAO.existsHint(21, -1, UICommentBox.CommentHintType.Video))
                {
                    return -1;
                }
                break;
            // Concerts never get a hint-based rating.
            case VideoType.Concert:
                break;
            // Same shape as the cover case, but with its own hint id.
            case VideoType.Duet:
                int num_duets_done = ChannelDAO.GetNumberVideosDone(ChannelDAO.getChannel().Id, id_item, vType);
                if (num_duets_done < video_num_max)
                {
                    if (ChannelDAO.existsHint(22, 1, UICommentBox.CommentHintType.Video))
                    {
                        return 1;
                    }
                }
                else if (ChannelDAO.existsHint(22, -1, UICommentBox.CommentHintType.Video))
                {
                    return -1;
                }
                break;
        }

        //dado que es neutro solo trae si no hay hint
        return 0;
    }

	/// <summary>
	/// Scores interest by branching on the video type DAO's id, 11 to 16, and saves comments that
	/// explain the score along the way. Any other id keeps the starting 100. Branches 11, 12 and 13
	/// return early, and the others fall through to the final return.
	/// </summary>
	public override float getInterestSpecific()
    {
        float interest = 100f;
        // Per-item cap for this type. The branches compare the channel's count of videos for the
        // song against it.
        long num_max = this.vTypeDAO.Max_videos_per_item;
        string song_name = string.Empty;

        // Only the comment text uses song_name. The branches other than 13 and 15 still read
        // song.Id directly.
        if (song != null)
            song_name = song.Name;

        if (this.vTypeDAO.Id == 11)
        {
            //COVER
            int videos_With_song = ChannelDAO.GetNumberVideosDone((int)data.Id_channel, (int)song.Id, videoType);

            if (videos_With_song < num_max)
            {
                videoComments.saveComment("comment_good_too_few_covers_", (int)1, (int)3, LocaleManager.getLiteral(GetVideoTypeName(videoType)), song_name, string.Empty, 1, -1, VideoComments.CommentExtraInfoType.VideoTypeAdecuationCoverNum);
                // Interest falls from 70 with no earlier covers toward 50 at the cap. With a cap
                // of 4 and one cover, Lerp(70, 50, 0.25) gives 65.
                interest = Mathf.Lerp(70, 50, (float)videos_With_song / (float)num_max);
            }
            else
            {
                videoComments.saveComment("comment_bad_too_much_covers_", (int)1, (int)3, LocaleManager.getLiteral(GetVideoTypeName(videoType)), song_name, string.Empty, -1, -1, VideoComments.CommentExtraInfoType.VideoTypeAdecuationCoverNum);
                // Past the cap, interest is 35 when the count equals the cap, 22.5 one over, and
                // 10 from two over onward.
                interest = Mathf.Lerp(35, 10, (float)(videos_With_song - num_max) / 2f);
            }

            // The repeat penalty is applied before the genre bonus, so the +15 is never reduced:
            // 65 * 0.3 + 15 = 34.5.
            interest *= applyFactorRepeatInstrumentOrGenre();

            // Compares the song's own genre id with the genre chosen for this video in Extra_id3.
            if (song.Id_genre == data.Extra_id3) interest += 15;

            return interest;
        }
        else if (this.vTypeDAO.Id == 12)
        {
            //ORIGINAL SONG
            int songs_created = (int)ChannelDAO.GetNumberVideosDone((int)data.Id_channel, (int)song.Id, VideoType.OriginalSong);
            
            // Below the cap, Trending_start picks the comment but not the score, which goes from
            // 80 at zero earlier songs toward 65 at the cap.
            if (num_max > songs_created)
            {
                if (song.Trending_start >= 50)
                {
                    videoComments.saveComment("comment_good_interest_music_", (int)1, (int)8, LocaleManager.getLiteral(GetVideoTypeName(videoType)), song_name, string.Empty, 1, -1, VideoComments.CommentExtraInfoType.VideoTypeAdecuationOriginalSongNum);
                }
                else
                {
                    videoComments.saveComment("comment_unknown_original_song_", (int)1, (int)3, LocaleManager.getLiteral(GetVideoTypeName(videoType)), song_name, string.Empty, -1, -1, VideoComments.CommentExtraInfoType.None);
                }

                interest = Mathf.Lerp(80, 65, (float)songs_created / (float)num_max);
            }
            else
            {
                videoComments.saveComment("comment_bad_interest_music_", (int)1, (int)8, LocaleManager.getLiteral(GetVideoTypeName(videoType)), song_name, string.Empty, -1, -1, VideoComments.CommentExtraInfoType.VideoTypeAdecuationOriginalSongNum);
                // At the cap this gives 45, one past gives 27.5, and two or more past gives 10.
                interest = Mathf.Lerp(45, 10, (float)(songs_created - num_max) / 2);
            }

            interest *= applyFactorRepeatInstrumentOrGenre();
            return interest;
        }
        else if (this.vTypeDAO.Id == 13)
        {
            //LESSON
            interest = calculateInterestMusicLesson(tacticNum, 0);

            string instrumentName = InstrumentDAO.GetInstrumentName((InstrumentDAO.Instrument)instrument.Id);
            // The label key joins the instrument family enum name and tacticNum.
            string tacticName = LocaleManager.getLiteral("tecnica_" + ((InstrumentDAO.InstrumentFamilyType)instrument.Instrument_family).ToString() + "_" + tacticNum);

            // Technique 1 always gets the beginner comment. Higher techniques are judged against
            // an interest of 60.
            if (tacticNum == 1)
            {
                videoComments.saveComment("comment_music_lesson_principiante_", (int)1, (int)3, instrumentName, tacticName, string.Empty, 1, -1, VideoComments.CommentExtraInfoType.None);
            }
            else if (interest < 60)
            {
                videoComments.saveComment("comment_music_lesson_bad_avanzado_", (int)1, (int)3, instrumentName, tacticName, string.Empty, -1, -1, VideoComments.CommentExtraInfoType.None);
            }
            else
            {
                videoComments.saveComment("comment_music_lesson_good_avanzado_", (int)1, (int)3, instrumentName, tacticName, string.Empty, 1, -1, VideoComments.CommentExtraInfoType.None);
            }
            return interest;
        }
        else if (this.vTypeDAO.Id == 14)
        {
            //VIDEOCLIP
            int videos_With_song = ChannelDAO.GetNumberVideosDone((int)data.Id_channel, (int)song.Id, videoType);
            long chroma = data.Croma;
            // The array's length bounds the clamp below to 0..5.
            float[] chromaAmounts = new float[] {30, 70, 70, 80, 80, 90 };

            chroma = Mathf.Clamp((int)chroma, 0, chromaAmounts.Length - 1);

            // Under the cap, any chroma above 0 scores 100 and chroma 0 scores 30. At or over the
            // cap, the clip scores 10 whatever the chroma.
            if (num_max > videos_With_song)
            {
                if (chroma == 0)
                {
                    videoComments.saveComment("comment_bad_videoclip_no_chroma_", (int)1, (int)3, LocaleManager.getLiteral(GetVideoTypeName(videoType)), song_name, string.Empty, -1, -1, VideoComments.CommentExtraInfoType.None);
                }
                else
                {
                    videoComments.saveComment("comment_good_videoclip_", (int)1, (int)3, LocaleManager.getLiteral(GetVideoTypeName(videoType)), song_name, string.Empty, 1, -1, VideoComments.CommentExtraInfoType.None);
                }

                if (chroma > 0)
                {
                    interest = 100;
                }
                else
                {
                    interest = 30;
                }
            }
            else
            {
                videoComments.saveComment("comment_bad_videoclip_repeated_", (int)1, (int)3, LocaleManager.getLiteral(GetVideoTypeName(videoType)), song_name, string.Empty, -1, -1, VideoComments.CommentExtraInfoType.VideoTypeAdecuationVideoclipNum);
                interest = 10;
            }
        }
        else if (this.vTypeDAO.Id == 15)
        {
            //CONCERT
            //viene dado cuando acabas de hacer el concierto
            interest = LiveConcertInterest;
        }
        else if (this.vTypeDAO.Id == 16)
        {
            //DUET
            var video = Engine.Get().GetVideoInProgressByID((int)data.Id);
            // With no in-progress video or collaborator, the ranking stays 51 and the bonus below
            // is 0. A ranking of 1 adds 50, a ranking of 30 adds 21, and 51 or more adds nothing.
            int collaboratorRanking = 51;
            if (video != null && video.collaborator != null)
            {
                collaboratorRanking = YoutuberDAO.GetRanking(video.collaborator.data);
            }                
            float collaboratorModifier = 51 - collaboratorRanking;
            if (collaboratorModifier < 0) collaboratorModifier = 0;

            //el DUET se comporta igual que el cover por detras
            int videos_With_song = ChannelDAO.GetNumberVideosDone((int)data.Id_channel, (int)song.Id, videoType);
           
            if (videos_With_song < num_max)
            {
                videoComments.saveComment("comment_good_too_few_duets_", (int)1, (int)1, LocaleManager.getLiteral(GetVideoTypeName(videoType)), song_name, string.Empty, 1, -1, VideoComments.CommentExtraInfoType.VideoTypeAdecuationDuetNum);
                // Under the cap, interest is 100 with no earlier duets and falls toward 70 at the
                // cap.
                interest = Mathf.Lerp(100, 70, (float)videos_With_song / (float)num_max);
            }
            else
            {
                videoComments.saveComment("comment_bad_too_much_dues_", (int)1, (int)1, LocaleManager.getLiteral(GetVideoTypeName(videoType)), song_name, string.Empty, -1, -1, VideoComments.CommentExtraInfoType.VideoTypeAdecuationDuetNum);
                interest = Mathf.Lerp(35, 10, (float)(videos_With_song - num_max) / 2f);
            }

            // Example: a first duet with a ranking-11 partner gives 100/2 + 40 = 90, times 1 when
            // there are no repeats.
            interest = interest / 2f + collaboratorModifier;
            interest *= applyFactorRepeatInstrumentOrGenre();
        }

        return interest;
    }
    
    /// <summary>
    /// Scores a lesson by technique progress. Technique 1 gives 60 plus the accumulated bonus. Any
    /// missing earlier technique gives MathFuncs.RandomRange(10, 20). If the last recorded
    /// technique is tacticNum - 1, it recurses with +10; otherwise it returns 60. The loop and the
    /// comparison read the field tacticNum, so each level repeats the same checks until
    /// tacticNumber reaches 1. Example: tacticNum 3 with techniques 1 and 2 recorded, last entry 2,
    /// runs (3,0) → (2,10) → (1,20) → 80.
    /// </summary>
    float calculateInterestMusicLesson(int tacticNumber, float interestRec)
    {
        //hasta 99%, el video más básico sería el de basics en principiante por 50%
        if (tacticNumber == 1)
        {
            return interestRec + 60f;
        }
        else
        {
            //Obtenemos el resto de técnicas
            Video_instrument_tactics instrumentTactic = InstrumentDAO.getInstrumentTacticsRecorded((int)instrument.Instrument_family);
            //dar interest en función ultima técnica aprendida y la posicion
            //Mientras menos tacticas vaya haciendo de un instrumento, se recomienda irse a otro instrumento
            for (int i = (tacticNum - 1); i > 0; i--)
            {
                // Every earlier technique number must appear among the tactics recorded for this
                // instrument family.
                var tat = instrumentTactic.Find((_t) => _t.Tecnica_num == i);
                //la tactica anterior no la hemos aprendido todavia
                if (tat == null)
                {
                    return MathFuncs.RandomRange(10, 20);
                }
            }
            // Last() comes from System.Linq and takes the final entry in the collection's order.
            Video_instrument_tactic lastTactic = instrumentTactic.Last();
            //ultima tecnica
            if (lastTactic.Tecnica_num == tacticNum - 1)
            {
                return calculateInterestMusicLesson(tacticNumber - 1, interestRec + 10f);
            }
        }

        return 60f;
    }

    /// <summary>
    /// Returns the instrument family as a channel filter. It returns 0 when there is no instrument
    /// or the type's Channel_type is -1.
    /// </summary>
    public override int getChannelSpecificFilter()
    {
        //Puede ser 0 debido al bug, aunque teoricamente no deberia, SIEMPRE DEBE SER NULL SI NO ES VIDEO DE INSTRUMENTO
        if (instrument != null && vTypeDAO.Channel_type != -1)
        {
            return (int)instrument.Instrument_family;
        }
        return 0;
    }

    /// <summary>
    /// Only songs with Composed 0 register a RecordVideo action for the song's record company. A
    /// missing song is logged as an error unless the type id is 13.
    /// </summary>
    protected override void setVideoCompanyRewards()
    {
        if (song == null)
        {
            if(vTypeDAO.Id != 13) UnityEngine.Debug.LogError("ESTAMOS EN CANAL DE MUSIC Y VIDEOMAKER NO TIENE SONG???");
            return;
        }

        if (song.Composed == 0)
        {
            CompanyDAO.SetCompanyAction(CompanyDAO.CompanyAction.RecordVideo, (int)song.Id_company_discografica);
        }
    }

    /// <summary>
    /// Returns the skill gain on this instrument family, capped so the skill never passes the lower
    /// of its own Skill_cap and the house cap. Returns 0 when there is no skill row.
    /// </summary>
    public float getSkillIncrementInstrument()
    {
        var youtuber_skill = YoutuberSkillDAO.getYoutuberSkill((int)data.Id_youtuber, (int)instrument.Instrument_family);
        if (youtuber_skill != null)
        {
            float adequation = 1;

            // Genre fit is added to a base of 1.
            adequation += InstrumentDAO.GetGenreAdecuation(instrument, data.Extra_id3);

            float current_skill = youtuber_skill.Skill_amount;
            float main_skill = YoutuberSkillDAO.getSkillHouseCap();
            // A house cap of 0 falls back to the current skill, at least 1, and that value then
            // limits the cap too.
            if (main_skill == 0) main_skill = Mathf.Max(1, current_skill);


            float skill_cap = youtuber_skill.Skill_cap;
            skill_cap = main_skill < skill_cap ? main_skill : skill_cap;

            // Adequation 4 with a base factor of 0.5 gives 0.5 * 4/6 * 2 ≈ 0.667, before the
            // percentage balance multiplier.
            float increment = getSkillIncrementFactor(current_skill) * (adequation / 6) * 2f;
            increment *= ((float)Game_balance.skills_music_increment_mult.Value / 100.0f);

            // Current 48, cap 50 and increment 3 yield 2. At 50 or above, the increment is 0.
            if (increment + current_skill > skill_cap)
            {
                if (current_skill >= skill_cap)
                {
                    increment = 0;
                }
                else
                {
                    increment = skill_cap - current_skill;
                }
            }

            return increment;
        }
        return 0;
    }

    /// <summary>
    /// Base publishing runs first. Lessons then record tacticNum for the instrument family, which
    /// later lesson scoring looks up.
    /// </summary>
    public override void finishPublish(float current_time)
    {
        base.finishPublish(current_time);

        if (videoType == VideoType.Music_Lessons)
        {
            InstrumentDAO.insertInstrumentTacticRecorded((int)instrument.Instrument_family, tacticNum);
        }
    }

    /// <summary>
    /// Copies four target audience values from the Gaming_genre row whose id is data.Extra_id3. The
    /// row is dereferenced, so it must exist.
    /// </summary>
    public override void loadTarget()
    {
        DAO.Gaming_genre genre = DAO.DAOExcel.Gaming_genre.getByid(data.Extra_id3);
        data.Target_knowledge_entertainment = genre.Target_know_entertain;
        data.Target_serious_humour = genre.Target_serious_humor;
        data.Target_age = genre.Target_age;
        data.Target_sex = genre.Target_sex;
    }

    /// <summary>
    /// Sets Starting_trending_1 from the song and Starting_trending_2 from the instrument, and
    /// scales both by the song trending balance multiplier.
    /// </summary>
    public override void loadBaseTrending(float current_time)
    {
        float song_start_tr = 100;

        // Lessons keep a fixed 100 here. Other types reload the song by id so its current trending
        // is used.
        if (videoType != VideoType.Music_Lessons)
        {
            song = DAO.DAOExcel.Music_song.getByid(song.Id);
            song_start_tr = song.Trending_current;
            //Parche de Trending Initial!
            song_start_tr += 30f + song.Rating * 10f * 0.7f;
            // Trending_current 60 with Rating 4 gives (60 + 30 + 28) / 2 = 59.
            song_start_tr /= 2;
        }

        data.Starting_trending_1 = (int)song_start_tr;
        // The multiplier is a percentage: a balance value of 120 turns 59 into 70.8, truncated to
        // 70.
        data.Starting_trending_1 = (int)((float)data.Starting_trending_1 * (DAO.DAOExcel.Game_balance.videomaker_trending_song_mult.Value / 100.0f));
        //ESTO PUEDE SER 0 POR BUG CHETADO, AUNQUE TEORICAMENTE NO HABRIA QUE COMPROBARLO.

        instrument = DAO.DAOExcel.Instrument_data.getByid(instrument.Id);
        // For lessons, the raw skill amount becomes the instrument trending without normalisation.
        if (videoType == VideoType.Music_Lessons)
        {
            //FUERA la formula complicada que tenia el profesor, bastante mas sencilla
            float current_skill_value = YoutuberSkillDAO.getYoutuberSkill(Engine.Get().youtuber.GetID(), (int)instrument.Instrument_family).Skill_amount;

            data.Starting_trending_2 = (int)current_skill_value;
        }
        else
        {
            // Genre fit times 20 is truncated to a whole number.
            float trending_instrument_add = (long)(InstrumentDAO.GetGenreAdecuation(instrument, data.Extra_id3) * 20);

            float current_skill_value = YoutuberSkillDAO.getYoutuberSkill(Engine.Get().youtuber.GetID(), (int)instrument.Instrument_family).Skill_amount;
            float main_skill_value = YoutuberSkillDAO.getSkillHouseCap();
            if (main_skill_value == 0) main_skill_value = Mathf.Max(1, current_skill_value);

            // Skill becomes a percentage of the house cap, clamped to 0..100.
            current_skill_value = Mathf.Clamp((current_skill_value / main_skill_value) * 100f, 0, 100);


            float factor_adecuacion = (float)Game_balance_channels.music_instrument_influence_adeq.Value / 100;
            float factor_skill = (float)Game_balance_channels.music_instrument_influence_skill.Value / 100;

            // Weighted sum whose weights are percentages from the channel balance table. Weights
            // 50 and 50 with a fit term of 60 and a skill of 80 give 70.
            data.Starting_trending_2 = 
            (int)(factor_adecuacion * trending_instrument_add +
            factor_skill * current_skill_value);
        }

        //Aplicar Multiplicadoor
        data.Starting_trending_2 = (int)((float)data.Starting_trending_2 * (DAO.DAOExcel.Game_balance.videomaker_trending_song_mult.Value / 100.0f));
        //Aplicar Multiplicadoor
    }

    /// <summary>
    /// Starts from the song's current trending, or 100 for lessons or outside a music channel.
    /// Interest then scales it so that 0 interest keeps 30% and 100 keeps all, and the balance
    /// multiplier is applied last.
    /// </summary>
    public override float loadSpecificTrending(float current_date)
    {
        float t = 100f;

        if (Engine.GetChannelType() == ChannelDAO.ChannelType.Music && videoType != VideoType.Music_Lessons)
        {
            song = DAO.DAOExcel.Music_song.getByid(song.Id);

            t = song.Trending_current;
        }

        // Trending 80 with interest 50 gives 80 * 0.65 = 52.
        t *= (0.3f + 0.7f * (data.Interest / 100f));

        //Aplicar Multiplicadoor
        t *= (DAO.DAOExcel.Game_balance.videomaker_trending_song_mult.Value / 100.0f);
        //Aplicar Multiplicadoor

        return t;
    }

	/// <summary>
	/// Gives the MastroInstrumental talent bonus only when the instrument skill reaches the house
	/// cap; otherwise it returns 1.
	/// </summary>
	public override float GetModifyPercentTalent()
	{
		float current_skill_value = YoutuberSkillDAO.getYoutuberSkill(Engine.Get().youtuber.GetID(), (int)instrument.Instrument_family).Skill_amount;
		float main_skill_value = YoutuberSkillDAO.getSkillHouseCap();
		if (main_skill_value == 0) main_skill_value = Mathf.Max(1, current_skill_value);

		current_skill_value = Mathf.Clamp((current_skill_value / main_skill_value) * 100f, 0, 100);

		// A talent value of 15 returns 1.15.
		if (current_skill_value >= 100f)
			return 1f + (Engine.Get().talentController.talentTree.getValue(TalentTree.TalentType.MastroInstrumental) / 100f);
		return 1f;
	}

    /// <summary>
    /// CheckSongViews runs first, so licensed views are spent before the song is refreshed and its
    /// trending is raised by the views.
    /// </summary>
    public override void RetroAlimentarTrending()
    {
        CheckSongViews();
        if (song != null)
        {
            song = MusicLibraryDAO.GetSongForID(song.Id);

            if (song != null)
            {
                // 2,500,000 views add 2.5 to Trending_current, which is clamped to 0..100, and to
                // Trending_date_change, which is not clamped.
                float data_views = (float)data.Views / 1000000f;
                song.Trending_current += data_views;
                song.Trending_current = Mathf.Clamp(song.Trending_current, 0, 100);
                song.Trending_date_change += data_views;
                song.Save();
            }
        }
    }

    void CheckSongViews()
    {
        if (song != null && data != null)
        {
            var my_song_owned = MusicSongsOwnedDAO.GetSongOwnedById((int)song.Id);
            if (my_song_owned == null)
            {
                if(vTypeDAO.Id != 13) UnityEngine.Debug.LogError("HEMOS HECHO UN VIDEO DE UNA CANCION QUE NO TENEMOS");
            }
            else
            {
                my_song_owned.Remaining_views -= data.Views;
                if (my_song_owned.Remaining_views <= 0 && song.Composed == 0)
                {
                    //Copyright STRIKE WARNING FINALIZADO.
                    int royalty_views = (int)MusicLibraryDAO.getRoyaltyData((int)my_song_owned.Id_royalty).Views;
                    float porcentaje = Mathf.Abs((float)my_song_owned.Remaining_views / (float)royalty_views);
                    if (ChannelDAO.num_strikes < 3)
                    {
                        // Strike 0 or 1 counts and notifies. A video already at Strike 2 is not
                        // counted again, but the fields below are still overwritten.
                        if (data.Strike <= 1)
                        {
                            ChannelDAO.num_strikes++;

                            var not = new UINotification.Data(UINotification.EType.VIDEO_STRIKE);
                            not.title = LocaleManager.getLiteral("_notification_strike_title");
                            not.des = LocaleManager.getLiteral("_notification_strike_desc", "strike_value", ChannelDAO.num_strikes.ToString());
                            not.color = UINotification.eventcolor.red;
                            not.resting = 0f;
                            not.waitTime = 0f;
                            not.on_top = true;
                            not.type = UINotification.EType.VIDEO_STRIKE;
                            not.sprite = UIController.instance.uiNotificationsManager.notification.alert_icons[(int)not.type];
                            not.callback = (Box) =>
                            {
                                UIChannelScreen.current_tab = 0;
                                UIChannelScreen.current_section = 0;
                                (UIController.instance.GetScreen(UIController.EPopup.Channel) as UIChannelScreen).findInfraction = true;
                                UIController.instance.ShowScreen(UIController.EPopup.Channel);
                                (UIController.instance.GetScreen(UIController.EPopup.Channel) as UIChannelScreen).lateChange = true;

                                Box.HideNotification(2);
                            };
                            UIController.instance.uiNotificationsManager.EnqueueNotification(not);
                        }

                        data.Strike = 1;
                        data.Copyright = (int)Mathf.Clamp(porcentaje, 1, 5);
                        data.Strike_fixed = 0;

                        data.Save();
                    }
                    // The reset also runs at the strike limit, so a negative balance is never
                    // saved.
                    my_song_owned.Remaining_views = 0;
                }

                // A Strike of 2 becomes 1 whether or not the views ran out on this call.
                if (data.Strike == 2)
                {
                    data.Strike = 1;
                }
                my_song_owned.Save();
            }
        }
        else
        {
            if(song == null && vTypeDAO.Id != 13) UnityEngine.Debug.LogError("ALERT!!! Video ended and SONG is NULL");
            if (data == null) UnityEngine.Debug.LogError("ALERT!!! Video ended and DATA is NULL");
        }
    }

    /// <summary>
    /// The Performance talent boosts likes only for concerts and video clips. A talent value of 20
    /// gives 1.2.
    /// </summary>
    public override float CalculeTalentLikeModifier()
    {
        float trendingModifier = 1f;

        if (videoType == VideoType.Concert || videoType == VideoType.VideoClip)
            trendingModifier = (100f + Engine.Get().talentController.talentTree.getValue(TalentTree.TalentType.Performance)) / 100;          
        return trendingModifier;
    }

    /// <summary>
    /// These comment hooks skip songless videos and type 12, because getInterestSpecific already
    /// saves those interest comments for type 12.
    /// </summary>
    public override void generateGoodInterestComment()
    {
        if ((song != null) && (vTypeDAO.Id != 12))
        {
            videoComments.saveComment("comment_good_interest_music_", (int)1, (int)8, LocaleManager.getLiteral(GetVideoTypeName(videoType)), song.Name, string.Empty, 1);
        }
    }

    public override void generateBadInterestComment()
    {
        if ((song != null) && (vTypeDAO.Id != 12))
        {
            videoComments.saveComment("comment_bad_interest_music_", (int)1, (int)8, LocaleManager.getLiteral(GetVideoTypeName(videoType)), song.Name, string.Empty, -1);
        }
    }

    public override void generateTooMuchVideosComment()
    {
        if ((song != null) && (vTypeDAO.Id != 12))
        {
            videoComments.saveComment("comment_bad_number_videos_music_", (int)1, (int)8, LocaleManager.getLiteral(GetVideoTypeName(videoType)), song.Name, string.Empty, -1);
        }
    }

    /// <summary>
    /// Comments on instrument trending above 90 or below 50, where the low case also needs five
    /// videos of the current channel type. Outside lessons, it also comments on song trending above
    /// 75 or below 25.
    /// </summary>
    public override void generateTrendingComments()
    {
        // Label used in the comments when the video has no song.
        string song_name = "video";
        if (song != null)
        {
            song_name = song.Name;
        }

        if (data.Starting_trending_2 > 90)
        {
            videoComments.saveComment("comment_music_instrument_trending", 0, 0, InstrumentDAO.GetInstrumentName((InstrumentDAO.Instrument)instrument.Id), string.Empty, string.Empty, 1, 0, VideoComments.CommentExtraInfoType.None);
        }
        else if (
            data.Starting_trending_2 < 50 &&
            GetVideosDone((int)Engine.GetChannelType()).Count >= 5)
        {
            videoComments.saveComment("comment_music_instrument_not_trending", 0, 0, InstrumentDAO.GetInstrumentName((InstrumentDAO.Instrument)instrument.Id), string.Empty, string.Empty, -1, 0, VideoComments.CommentExtraInfoType.None);
        }

        if (videoType != VideoType.Music_Lessons)
        {
            if (data.Starting_trending_1 > 75)
            {
                videoComments.saveComment("comment_music_song_trending", 0, 0, song_name, string.Empty, string.Empty, 1, 0, VideoComments.CommentExtraInfoType.None);
            }
            else if (data.Starting_trending_1 < 25)
            {
                videoComments.saveComment("comment_music_song_not_trending", 0, 0, song_name, string.Empty, string.Empty, -1, 0, VideoComments.CommentExtraInfoType.None);
            }
        }
    }

    /// <summary>
    /// Original songs get a rating comment, good when Rating is 5 or more. Videos other than
    /// lessons also get an instrument-genre fit comment.
    /// </summary>
    public override void generateSpecificComments()
    {
        if (song != null && (videoType == VideoType.OriginalSong))
        {
            if (song.Rating >= 5)
            {
                videoComments.saveComment("comment_good_original_song_", (int)1, (int)3, LocaleManager.getLiteral(GetVideoTypeName(videoType)), song.Name, string.Empty, 1);
            }
            else
            {
                videoComments.saveComment("comment_bad_original_song_", (int)1, (int)3, LocaleManager.getLiteral(GetVideoTypeName(videoType)), song.Name, string.Empty, -1);
            }
        }

        if (videoType != VideoType.Music_Lessons)
        {
            // Fit times 15 is bucketed: below 10 is bad, below 50 is medium, and the rest is good.
            // A fit of 3 gives 45, which is medium.
            long instrumentGenreAdecuation = InstrumentDAO.GetGenreAdecuation(instrument, data.Extra_id3) * 15;
            if (instrumentGenreAdecuation < 10)
            {
                videoComments.saveComment("comment_music_bad_instrument_adeq_", (int)1, (int)3, InstrumentDAO.GetInstrumentName((InstrumentDAO.Instrument)instrument.Id), MusicLibraryDAO.getGenreName((MusicLibraryDAO.MusicSongGenre)data.Extra_id3), string.Empty, -1, -1, VideoComments.CommentExtraInfoType.InstrumentGenreAdecuation);
            }
            else if (instrumentGenreAdecuation < 50)
            {
                videoComments.saveComment("comment_music_medium_instrument_adeq_", (int)1, (int)3, InstrumentDAO.GetInstrumentName((InstrumentDAO.Instrument)instrument.Id), MusicLibraryDAO.getGenreName((MusicLibraryDAO.MusicSongGenre)data.Extra_id3), string.Empty, -1, -1, VideoComments.CommentExtraInfoType.InstrumentGenreAdecuation);
            }
            else
            {
                videoComments.saveComment("comment_music_good_instrument_adeq_", (int)1, (int)3, InstrumentDAO.GetInstrumentName((InstrumentDAO.Instrument)instrument.Id), MusicLibraryDAO.getGenreName((MusicLibraryDAO.MusicSongGenre)data.Extra_id3), string.Empty, 1, -1, VideoComments.CommentExtraInfoType.InstrumentGenreAdecuation);
            }
        }
    }

    /// <summary>
    /// The Cantante talent applies to covers and duets, and the Cantautor talent to original songs
    /// and lessons. Other types return 1.
    /// </summary>
    public override float CalculeTalentSubsModifier()
    {
        float subsTalentModifier = 1f;
        if (videoType == VideoType.Cover || videoType == VideoType.Duet)
        {
            subsTalentModifier = (100f + Engine.Get().talentController.talentTree.getValue(TalentTree.TalentType.Cantante)) / 100;
        }
        else if (videoType == VideoType.OriginalSong || videoType == VideoType.Music_Lessons)
        {
            subsTalentModifier = (100f + Engine.Get().talentController.talentTree.getValue(TalentTree.TalentType.Cantautor)) / 100;
        }
        return subsTalentModifier;
    }

    /// <summary>
    /// The percentage balance value becomes the subscriber multiplier, so 110 gives 1.1.
    /// </summary>
    public override float CalculeChannelSubsModifier()
    {
        return (float)(DAO.DAOExcel.Game_balance.videomaker_subs_music_mult.Value / 100.0f);
    }

    /// <summary>
    /// Uses the song's genre sprite and returns null for songless videos.
    /// </summary>
    public override Sprite getItemIconSpecific()
    {
        if (song != null)
        {
            return MusicLibraryDAO.GetGenereSprite(song.Id_genre);
        }
        return null;
    }


}
