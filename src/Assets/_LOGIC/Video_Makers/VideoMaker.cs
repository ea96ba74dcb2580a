/*
 * Abstract base that drives one video through the game. It builds or reloads a DAO Video record,
 * scores its clips and effects, and advances an EState machine. It then simulates rendering,
 * uploading and a published phase in which views, likes, subscribers and money accrue. Subclasses
 * supply the channel-specific parts through abstract members: save/load hooks, interest and
 * trending values, talent modifiers and comment generation. A new video goes through the typed
 * constructor, then CreateVideo, then repeated NextStep calls; a stored one is rebuilt by Load,
 * and each tick UpdateCurrentState dispatches on status to the rendering, uploading or published
 * updater. Nearly all persistent state lives in the shared data record, which Save writes out in
 * full only once the video is past Editing.
 */
using System;
using System.Collections.Generic;
using DAO;
using UnityEngine;
using YoutubersEnums;
using Random = UnityEngine.Random;

public abstract class VideoMaker  {
	/// <summary>
	/// Selects which per-attribute multiplier getMaxPointsAttribute reads from the video type
	/// record; Edition does not read the record and uses a fixed multiplier instead.
	/// </summary>
	public enum VideoAttribute
	{
		Script,
		Acting,
		Audio,
		Video,
		Edition
	}

    public enum StrikeResolutionStatus
    {
        Pending,
        Ignored,
        NetworkTried,
        Resolved
    }


	/// <summary>
	/// Values are cast to and from the long Id of Video_type records and stored as data.Video_type,
	/// so each member's position is part of the saved data; GetVideoTypeName also numbers cooking
	/// literals by offset from ConsejoCulinario, which relies on the cooking members staying
	/// consecutive in this order.
	/// </summary>
	public enum VideoType {
		AllVideoTypes,
		Vlog,
		TAG,
		Interview,
		Gameplay,
		FirstImpressions,
		Review,
		Tutorial,
		Live_GamingWFriends,
		Proeza,
		Game_Unboxing,
		Cover,
		OriginalSong,
		Music_Lessons,
		VideoClip,
		Concert,
        Duet,
        ConsejoCulinario,
        Receta,
        Kyaraben,
        SpeedCook,
        MenuDegustacion,
        CocinandoCon,
        RepasandoTecnica
	}

	/// <summary>
	/// Save and IsVideoPublished compare states by numeric value, so the order matters: None is -1,
	/// Thinking 0, Recording 1, Editing 2, and every state declared after Editing counts as past
	/// production, including WaitingNeeds and Canceled.
	/// </summary>
	public enum EState {
		None = -1,
		Thinking,
		Recording,
		Editing,
		Rendering,
		Uploading,
		Pending,
		Published,
		Ended,
		Reward,
		Finish,
        Comments,
        WaitingNeeds,
        Canceled
	}

	public enum VideoResolutions {
		Off = 0,
		Low_Resolution = 1,
		Standard_resolution = 2,
		FullHD = 3,
		Video_2K = 4,
		Video_4K = 5,
		Video_360 = 6,
		Video_3D_true = 7,
		Holocam = 8
	}

	public enum MicFilters {
		Off = 0,
		No_filter = 1,
		Pop_filter = 2,
		Pop_filter_pro = 3,
		Ambient_noise_reduction = 4,
		Exterior_recording = 5
	}

	public enum MicRecording {
		Monodirectional = 1,
		Bidirectional = 2,
		Omnidirectional = 3,
		Cardiod_mode = 4,
		Stereo_recording = 5
	}


	/// <summary>
	/// Maximum age of a published video, in the same units as the delta_time added to
	/// data.Video_age; UpdatePublishedState caps the age here, and the subscriber-view term shrinks
	/// linearly to zero as the age approaches it.
	/// </summary>
	protected const float default_video_life_time = 4.0f;

	//Video life time
	protected const float factor_video_life_time = 1000f;

	//Time rendering per clip
	protected const float time_render_per_clip = 0.5f;

	//Time uploading per clip
	protected const float time_upload_per_clip = 0.1f;

    /// <summary>
    /// Clip list filled through addClip and emptied, together with scores, by ResetClips.
    /// </summary>
    public List<ClipData> clips;
	/// <summary>
	/// Per-clip scores; NextStep reads them when entering Editing, dividing each by 100.
	/// </summary>
	public List<float> scores;
	public float clip_stars;
	/// <summary>
	/// Sum of Render_points over the effects of the last calculateEditionScore call, which zeroes
	/// it before summing.
	/// </summary>
	public int render_points_used;
    /// <summary>
    /// Persistent record of the video; nearly all state this class reads and writes lives here and
    /// is written out through Save or data.Save.
    /// </summary>
    public Video data;
	public VideoType videoType;
    public Video_type vTypeDAO;
    public ChannelDAO.ChannelType channelType;

    /// <summary>
    /// Channel row, reassigned from ChannelDAO in Load, CreateVideo, readyToPublish, upload
    /// completion, each live published tick and the ended step.
    /// </summary>
    public Channel channel;
    /// <summary>
    /// Value from TechnologyDAO.GetPCGroupOwned for data.Id_group_pc, set in Load and CreateVideo;
    /// calculateEditionScore divides render time by it after raising it to at least 1, and
    /// CreateVideo also stores it as data.Render_points.
    /// </summary>
    long pc_data;

    /// <summary>
    /// Current lifecycle state; NextStep, finishPublish and the per-tick updaters move it forward,
    /// and Save copies it into data.Status only once it is past Editing.
    /// </summary>
    public EState status;
	/// <summary>
	/// Cleared once a promotion is bought through setPromoPercent, or when Load finds a stored
	/// promo factor other than 0 or 1.
	/// </summary>
	public bool isPromobable = true;
	/// <summary>
	/// Multiplier on organic views in UpdatePublishedState; 1 means no promotion, and
	/// setPromoPercent can set it below 1 when the publication-desire multiplier is small.
	/// </summary>
	protected float promote = 1.0f;
	/// <summary>
	/// CPM of the channel's network, or 1 when the channel has none; set by LoadNetworkCPM and
	/// multiplied into CalculateVideoMoney.
	/// </summary>
	private float network_cpm = 1.0f;
	/// <summary>
	/// Curve whose current_value, read as a percentage, scales organic views each published tick;
	/// Save writes its string form into data.Views_graf and Load parses it back.
	/// </summary>
	protected JumpingSharkGrafData views_graf;
	/// <summary>
	/// Views gained per sixth of a day in the published phase, one entry per slot;
	/// progress_values_subs holds the subscriber-view gains for the same slots, and both travel in
	/// data.Progress_values as two comma lists joined by '#'.
	/// </summary>
	public List<int> progress_values;
    public List<int> progress_values_subs;
    protected float default_audience;
	/// <summary>
	/// Trending used for audience growth, floored at 5 by loadTrending; trending_uncapped keeps the
	/// unfloored value so a low trend can still end the published phase.
	/// </summary>
	public float trending;
    protected float trending_uncapped;
    /// <summary>
    /// Five entries, one per market reference segment, allocated in Load and CreateVideo and filled
    /// when uploading completes.
    /// </summary>
    protected TargetPublic[] target_calc;
    /// <summary>
    /// Computer object whose group matches data.Id_group_pc, found on entering Pending;
    /// UpdateHealthPC wears it down while rendering or uploading.
    /// </summary>
    protected TComputer relatedComputer;

    protected DAO.Youtuber youtuber;
    public YoutuberController collaborator;
    protected DAO.Network network;

    /// <summary>
    /// Lazily built map from VideoType to its Video_type record, shared by all instances; see
    /// GetVideoTypeDAO.
    /// </summary>
    private static Dictionary<VideoType, Video_type> videoTypesDAO = null;
    /// <summary>
    /// Countdown of live published ticks between periodic saves in UpdatePublishedState.
    /// </summary>
    protected int timeSaveCount = 5;
    /// <summary>
    /// Comment generator bound to data; it is rebuilt whenever data is assigned in the typed
    /// constructor or Load, and its like and dislike counts are added to the video totals.
    /// </summary>
    protected VideoComments videoComments;

    protected PlayerStateManager _playerManager;
    /// <summary>
    /// The sentinel -1 means the score has not been computed yet; PercentualScore fills it once.
    /// </summary>
    private float _percentualScore = -1;
    public static VideoMaker.VideoType[] GamingVideoTypes = { 
        VideoType.Gameplay, 
        VideoType.FirstImpressions, 
        VideoType.Review, 
        VideoType.Tutorial , VideoType.Proeza, VideoType.Game_Unboxing
    };
    public static VideoMaker.VideoType[] MusicVideoTypes = { VideoType.Cover, VideoType.VideoClip, VideoType.Concert };
    public static VideoMaker.VideoType[] CocinaVideoTypes = { VideoType.ConsejoCulinario, VideoType.Receta, VideoType.Kyaraben, VideoType.SpeedCook, VideoType.MenuDegustacion };

    /// <summary>
    /// Cached result of GetVideotypeArray.
    /// </summary>
    private static VideoType[] videoTypeArray = null;
    /// <summary>
    /// First cooking member, used as the base when numbering cooking literal keys.
    /// </summary>
    private static VideoType firstCookVideo = VideoType.ConsejoCulinario;

    /// <summary>
    /// Picks a localized name by building a literal key from the type and, for cooking channels,
    /// from its position among the cooking types.
    /// </summary>
    public static string GetVideoTypeName(VideoType vt)
    {
        if (Engine.GetChannelType() == ChannelDAO.ChannelType.Cocina && vt != VideoType.Vlog && vt != VideoType.TAG && vt != VideoType.Interview)
        {
            // Cooking keys count from 1 with two digits: Receta is one past ConsejoCulinario, so
            // it maps to cook_video_type_02; other channels use video_type_ plus the lower-cased
            // member name, such as video_type_gameplay.
            return LocaleManager.getLiteral("cook_video_type_" + ((vt - firstCookVideo) + 1).ToString("00"));
        }
        return LocaleManager.getLiteral("video_type_" + vt.ToString().ToLower());
    }

    /// <summary>
    /// Casts the id straight to the enum; an id with no matching member yields a key built from its
    /// digits, since enum ToString returns the number for undefined values.
    /// </summary>
    public static string GetVideoTypeName(long vt_id)
    {
        return GetVideoTypeName((VideoType)vt_id);
    }
    
    /// <summary>
    /// Vlog, TAG and Interview share a generic icon folder whatever the channel; other types use
    /// the folder of the active channel type, whose file names follow a different pattern per
    /// folder, and any other channel type falls back to a fixed gaming icon.
    /// </summary>
    public static Sprite GetVideoTypeIcon(long type)
    {
        if (type == (long)VideoMaker.VideoType.Vlog ||
            type == (long)VideoMaker.VideoType.TAG ||
            type == (long)VideoMaker.VideoType.Interview)
        {
            return Resources.Load<Sprite>("GUI2.0/VideoTypes/Generic/icon_128_tipo_" + ((VideoType)type).ToString().ToLower());
        }

        if (Engine.GetChannelType() == ChannelDAO.ChannelType.Gaming)
        {
            return Resources.Load<Sprite>("GUI2.0/VideoTypes/Gaming/icon_128_tipo_" + ((VideoType)type).ToString().ToLower());
        }

        if (Engine.GetChannelType() == ChannelDAO.ChannelType.Music)
        {
            return Resources.Load<Sprite>("GUI2.0/VideoTypes/Musica/" + ((VideoType)type).ToString().ToLower());
        }

        if (Engine.GetChannelType() == ChannelDAO.ChannelType.Cocina)
        {
            return Resources.Load<Sprite>("GUI2.0/VideoTypes/Cocina/icon_tipovideo_" + ((VideoType)type).ToString().ToLower() + "_128");
        }

        return Resources.Load<Sprite>("GUI2.0/VideoTypes/Gaming/icon_128_tipo_firstimpressions");
    }

    /// <summary>
    /// Built once from EnumUtil.GetValues and then returned as the same array instance to every
    /// caller, so a caller that writes into it changes what later callers see.
    /// </summary>
    public static VideoType[] GetVideotypeArray()
    {
        if (videoTypeArray == null)
        {
            videoTypeArray = ((VideoType[])EnumUtil.GetValues<VideoType>());
        }
        return videoTypeArray;
    }

    /// <summary>
    /// Creates a fresh Video record tagged with the current scene and empty clip and score lists,
    /// with status None so the first NextStep decides the starting phase.
    /// </summary>
    public VideoMaker() {
		data = new Video ();
		data.Scene = (int)Loader.ActualScene;
		clips = new List<ClipData>();
		scores = new List<float>();
		status = EState.None;
	}

	/// <summary>
	/// Order matters here: the channel is loaded from the id before its type is copied into
	/// channelType and data.Channel_type, and data carries the youtuber id before the youtuber row
	/// and the comment generator are created from it.
	/// </summary>
	public VideoMaker( VideoType vType, int id_chanel, long yt_id ) : this()
    {
        videoType = vType; //kind video
		status = EState.None;
		Debug.Log( "cambiando status:" + status );
		data.Id_channel = id_chanel;
		data.Video_type = (int)videoType;
		channel = ChannelDAO.getChannel (data.Id_channel);
        vTypeDAO = GetVideoTypeDAO(videoType);
        channelType = (ChannelDAO.ChannelType)channel.Type;//channel kind
        data.Channel_type = channel.Type;        
		data.Id_youtuber = yt_id;
        youtuber = YoutuberDAO.GetYoutuber(data.Id_youtuber);
        videoComments = new VideoComments(data);
    }

    /// <summary>
    /// Direct table lookup by id with no caching, unlike GetVideoTypeDAO.
    /// </summary>
    public static Video_type getVideoType(VideoType type)
    {
        Video_type videoTypeByid = DAOExcel.Video_type.getByid((long)type);
        return videoTypeByid;
    }

    /// <summary>
    /// Builds the shared dictionary on first use from every Video_type row, keeping the first row
    /// when two rows share an Id; a type with no row returns null. Because the rebuild condition
    /// also checks for an empty map, an empty table causes a reload on every call.
    /// </summary>
    public static Video_type GetVideoTypeDAO(VideoType type)
    {
        if (videoTypesDAO == null || videoTypesDAO.Count == 0)
        {
            videoTypesDAO = new Dictionary<VideoType, Video_type>();
            Video_types videoTypes = new Video_types();
            videoTypes.GetAll();
            for (int i = 0; i < videoTypes.Count; ++i)
            {
                if (!videoTypesDAO.ContainsKey((VideoType)videoTypes[i].Id))
                {
                    videoTypesDAO.Add((VideoType)videoTypes[i].Id, videoTypes[i]);
                }
            }
        }

        if (videoTypesDAO.ContainsKey(type))
        {
            return videoTypesDAO[type];
        }

        return null;
    }


    /// <summary>
    /// Returns a key fragment for the first trending dimension: Vlog and Interview give "_events"
    /// and TAG gives "subscribers" on any channel; other types depend on the active channel type,
    /// with RepasandoTecnica on cooking and Music_Lessons on music giving an empty string, as does
    /// any other channel type.
    /// </summary>
    public static string getNameTrending1(long type) {
        if (type == (long)VideoType.Vlog) {
			return "_events";
		} else if (type == (long)VideoType.TAG) {
			return "subscribers";
		} else if (type == (long)VideoType.Interview) {
			return "_events";
		} else if (Engine.GetChannelType() == ChannelDAO.ChannelType.Cocina) {
            if(type == (long)VideoMaker.VideoType.RepasandoTecnica){
                return "";
            }
            return "_receta";
        }
		else if (Engine.GetChannelType() == ChannelDAO.ChannelType.Gaming) {
			return "_juego";
		}
		else if (Engine.GetChannelType() == ChannelDAO.ChannelType.Music) {
            if(type == (long)VideoType.Music_Lessons){
                return "";
            }
            return "_song";
		}

		return string.Empty;
	}

	/// <summary>
	/// Second trending dimension, chosen the same way: empty for Vlog and TAG, "_character" for
	/// Interview, and otherwise one fragment per channel type with no per-type exceptions.
	/// </summary>
	public static string getNameTrending2(long type) {
		if (type == (long)VideoType.Vlog) {
			return string.Empty;
		} else if (type == (long)VideoType.TAG) {
			return string.Empty;
		} else if (type == (long)VideoType.Interview) {
			return "_character";
        }else if (Engine.GetChannelType() == ChannelDAO.ChannelType.Cocina) {
            return "game_genre_cocina";
        }
		else if (Engine.GetChannelType() == ChannelDAO.ChannelType.Gaming) {
			return "game_genre_gamingplatform";
		}
		else  if  (Engine.GetChannelType() == ChannelDAO.ChannelType.Music) {
			return "_instrument";
		}

		return string.Empty;
	}

	//save function
	public void Save() {
		// SaveSpecific runs first so a subclass can update data before it is written; the
		// collaborator id is recorded in every state.
		SaveSpecific ();

		if(collaborator != null)
			data.Id_interviewed = collaborator.GetID();

		// Nothing else is written until the video is past Editing by enum order, so during None,
		// Thinking, Recording and Editing this method calls no data.Save. Example: progress [3,5]
		// and subscriber progress [1] become "3,5#1"; with both lists null the stored string is
		// "#".
		if (status > EState.Editing) {

			if (views_graf == null)
				data.Views_graf = string.Empty;
			else
				data.Views_graf = views_graf.ToString();

			data.Status = (int)status;

			//Progress
			System.Text.StringBuilder prg = new System.Text.StringBuilder ();
			if (progress_values != null) {
				for (int i = 0; i < progress_values.Count; i++) {
					if (i != 0)
						prg.Append( "," );
						
					prg.Append( progress_values [i] );
				}
			}
			// The separator is always written, even for empty lists, so Load can split the two
			// lists by position.
			prg.Append( "#" );
            if (progress_values_subs != null)
                for (int i = 0; i < progress_values_subs.Count; i++)
                {
                    if (i != 0)
                        prg.Append(",");

                    prg.Append(progress_values_subs[i]);
                }

            data.Progress_values = prg.ToString ();
			data.Promo_factor = promote;
			data.Save ();
		}
	}

	//specialize save
	public abstract void SaveSpecific();

	/// <summary>
	/// Subclass hook run by Load after the base fields and the views graph are restored but before
	/// status, trending and audience are loaded.
	/// </summary>
	public abstract void LoadSpecific();

	/// <summary>
	/// Resets to no network and a CPM of 1 before looking up the channel's membership, so a channel
	/// with no membership row keeps neither an earlier network nor its multiplier.
	/// </summary>
	protected void LoadNetworkCPM()
	{
		network = null;
		network_cpm = 1.0f;
		Network_user nu = NetworkDAO.GetNetworkChannel (channel.Id);
		if (nu != null) {
			network = NetworkDAO.GetNetwork (nu.Id_network);
			network_cpm = network.Cpm;
		}
	}

	//load function
	public void Load( Video _video, float current_date ) {
		// Rebuilds the maker from a stored record; channel, type record and comment generator are
		// restored first, ahead of LoadSpecific, loadTrending and loadAudience.
		data = _video;
		channel = ChannelDAO.getChannel (data.Id_channel);
        channelType = (ChannelDAO.ChannelType)data.Channel_type;
        videoType = (VideoType)data.Video_type;
        vTypeDAO = GetVideoTypeDAO(videoType);
        videoComments = new VideoComments(data);


        if (data.Id_interviewed > 0) {
            collaborator = YoutuberDAO.GetYoutuberController(data.Id_interviewed);
        }

		// An empty stored graph leaves views_graf null; UpdatePublishedState then creates a random
		// one on its first tick.
		if (data.Views_graf == string.Empty)
			views_graf = null;
		else
			views_graf = JumpingSharkGrafData.Parse( data.Views_graf );

		// Status is read from data only after LoadSpecific has run.
		LoadSpecific ();
		status = (EState)data.Status;

        loadTrending( current_date );
        loadAudience();

        // 0 and 1 both mean not promoted and reset promote to 1 without touching isPromobable; any
        // other stored factor is applied and blocks another promotion.
        if(data.Promo_factor != 0 && data.Promo_factor != 1)
        {
            promote = data.Promo_factor;
            isPromobable = false;
        }
        else {
            promote = 1.0f;
        }
		//Load progress
        progress_values = new List<int>();
        progress_values_subs = new List<int>();

        // Reverses the format written by Save: the text before '#' fills progress_values and the
        // text after it fills progress_values_subs. Empty pieces are skipped, so "#" gives two
        // empty lists and "4,,6#" gives [4,6] and []. int.Parse throws on any non-numeric piece.
        if (!string.IsNullOrEmpty(data.Progress_values)) {
            string[] arr = data.Progress_values.Split ("#".ToCharArray ());
            if (arr.Length >= 1) {
                string[] arr2 = arr[0].Split (",".ToCharArray ());
                foreach (string s in arr2) {
                    if (string.IsNullOrEmpty (s) == false)
                        progress_values.Add (int.Parse (s));
                }
            }
            if (arr.Length >= 2) {
                string[] arr2 = arr[1].Split (",".ToCharArray ());
                foreach (string s in arr2) {
                    if (string.IsNullOrEmpty (s) == false)
                        progress_values_subs.Add (int.Parse (s));
                }
            }

        }

		// PC value, youtuber row, target array and network CPM are restored as in CreateVideo;
		// stored comments are loaded last.
		pc_data = TechnologyDAO.GetPCGroupOwned( data.Id_group_pc );

		youtuber = YoutuberDAO.GetYoutuber (data.Id_youtuber);
        target_calc = new TargetPublic[5];
        LoadNetworkCPM();
        videoComments.LoadComments();
	}

	/// <summary>
	/// Static, so every listener hears the start of every video; raised from CreateVideo through
	/// FireEvent_VideoStart.
	/// </summary>
	public static event Action<VideoMaker> event_VideoStart;
	public void FireEvent_VideoStart() {
		if (event_VideoStart != null) {
			event_VideoStart (this);
		}
	}

	public static event Action<VideoMaker> event_VideoNextStep;
	public void FireEvent_VideoNextStep() {

		// Each step is published twice: first as an EventVideoStateChanged through
		// EventMessagingManager, then to the static event_VideoNextStep listeners.
		EventMessagingManager.TriggerEvent ( new EventVideoStateChanged(this) );


		if (event_VideoNextStep != null) {
			event_VideoNextStep (this);
		}
	}



	/// <summary>
	/// Initializes a new video for production: zeroes counters and scores, stores the equipment
	/// levels and PC group, and snapshots the youtuber's energy. It copies videoType, channelType,
	/// Id_channel and Id_youtuber from what the typed constructor set rather than looking them up.
	/// </summary>
	public void CreateVideo (float like_external, int id_group_pc, int cam_res,int mic_fil, int mic_rec, int croma) {
		data.Id_savegame = Game.instance.GetEngine ().savegameData.Id;
		data.Id_youtuber = data.Id_youtuber;
		data.Views = 0; // views per day
		data.Subscribers = 0;
		data.Likes = 0;
		data.Dislikes = 0;
		data.Money = 0;
		data.Money_crowdfunding = 0;
		data.Publish_asap = 0;
		data.Score_script = 0;//[0,200]
		data.Score_acting = 0;//[0,200]
		data.Score_audio = 0;//[0,200]
		data.Score_video = 0;//[0,200]
		data.Score_edition = 0;//[0,200

		data.Render_time = 0;
		data.Upload_time = 0;

		//Load PC Point
		data.Id_group_pc = id_group_pc;
        
		// The channel row is refreshed, but data.Channel_type is copied from the channelType field
		// rather than from the row.
		channel = ChannelDAO.getChannel (data.Id_channel);
        data.Channel_type = (long)channelType;
        data.Video_type = (long)videoType;

		data.Like_ratio_external_factor = like_external;

		data.Cam_resolution = cam_res;
		data.Mic_filter = mic_fil;
		data.Mic_recording = mic_rec;
        data.Croma = croma;

		pc_data = TechnologyDAO.GetPCGroupOwned( data.Id_group_pc );

		youtuber = YoutuberDAO.GetYoutuber (data.Id_youtuber);
		// VideoStart fires at this point, before target_calc, Energy_points and Render_points are
		// assigned below.
		FireEvent_VideoStart ();

		target_calc = new TargetPublic[5];


        //Energy points
        data.Energy_points = GetCurrentEnergyYoutuber(PlayerManager.youtuber);

        //Render points
        data.Render_points = pc_data;

        // Network CPM is loaded last; CalculateVideoMoney uses it once views accrue.
        LoadNetworkCPM ();
    }

    /// <summary>
    /// Resolved lazily from data.Id_youtuber and kept once non-null; a null result is looked up
    /// again on the next read.
    /// </summary>
    public PlayerStateManager PlayerManager {
        get {
            if (_playerManager == null) {
                _playerManager = Game.instance.GetPlayerFromId (data.Id_youtuber, true);
            }
            return _playerManager;
        }
    }

    /// <summary>
    /// Computed on first read and kept for the life of the instance, so score changes made
    /// afterwards do not reach setPromoPercent or the published-view formulas. getPercentualScore
    /// clamps to [0,1], so the -1 sentinel cannot come back.
    /// </summary>
    protected float PercentualScore {
        get {
            if (_percentualScore == -1f) {
                _percentualScore = getPercentualScore ();
            }
            return _percentualScore;
        }
    }

    /// <summary>
    /// Main level floored at 1, then cast through int.
    /// </summary>
    public static long getAnyYoutuberChannelLevel(DAO.Youtuber _you) {
        return (int)(Mathf.Max (1, _you.Main_level));
    }

	public long getYoutuberChannelLevel() {
		return (int)(Mathf.Max (1, youtuber.Main_level));
	}

	/// <summary>
	/// Base value 0; subclasses may override it.
	/// </summary>
	public virtual int getChannelSpecificFilter() {
	    return 0;
	}

    /// <summary>
    /// Uses the active engine youtuber's main level, not any particular video's youtuber.
    /// </summary>
    public static int GetMaxClipsMyChannel() {
        long ChannelLevel = Engine.Get().youtuber.mainLevel;
        return GetMaxClips((int)ChannelLevel);
    }

    /// <summary>
    /// Two clips plus one per two levels, clamped to 2..12: level 1 gives 2, level 7 gives 3 + 2 =
    /// 5, level 20 gives 12 and higher levels stay at 12.
    /// </summary>
    public static int GetMaxClips(int channel_level) {
        int max_clips = (channel_level / 2) + 2;
        max_clips = Mathf.Clamp(max_clips, 2, 12);
        return max_clips;
    }
    /// <summary>
    /// Same formula as the static overload, using this video's youtuber level through
    /// getYoutuberChannelLevel.
    /// </summary>
    public int GetMaxClips() {
        int max_clips = ((int)getYoutuberChannelLevel() / 2) + 2;
        max_clips = Mathf.Clamp(max_clips, 2, 12);
        return max_clips;
    }

    /// <summary>
    /// Cost grows with the square of the level: level 3 costs 9; negative levels cost 0.
    /// </summary>
    public int GetResolutionCost(int level) {
		if (level < 0)
			return 0;

		return level * level;
	}

	/// <summary>
	/// Scales with the clip cap, further limited to 7, and with the level above 1, using integer
	/// division: level 3 with 5 clips gives (2 × 5) / 2 = 5, level 1 gives 0 and level 0 with 4
	/// clips gives -2.
	/// </summary>
	public int GetResolutionBonus(int level) {

		if (level < 0)
			return 0;

		int num_clips = GetMaxClips();
        num_clips = Mathf.Clamp(num_clips, 1, 7);

		return ((level - 1) * num_clips) / 2;
	}

	/// <summary>
	/// Same shape as the resolution bonus but divided by 3: level 4 with 5 clips gives (3 × 5) / 3
	/// = 5.
	/// </summary>
	public int GetMicFilterBonus(int level) {
		if (level < 0)
			return 0;

		int num_clips = GetMaxClips();
        num_clips = Mathf.Clamp(num_clips, 1, 7);

        return ((level - 1) * num_clips) / 3;
	}

	/// <summary>
	/// Level 0 or below gives no bonus; otherwise the table entry at the level is multiplied by the
	/// capped clip count, so level 2 with 4 clips gives 2 × 4 = 8.
	/// </summary>
	public int GetCromaScriptBonus(int level) {
        if (level <= 0)
			return 0;

        int[] bonus = new int[]{ 0, 1, 2, 2, 3, 3 };

        int num_clips = GetMaxClips();
        num_clips = Mathf.Clamp(num_clips, 1, 7);

        return bonus[level] * num_clips;
	}

    /// <summary>
    /// Same lookup as the script bonus with its own table: level 3 with 4 clips gives 3 × 4 = 12.
    /// </summary>
    public int GetCromaActingBonus(int level)
    {
		if (level <= 0)
			return 0;

        int[] bonus = new int[] { 1, 2, 1, 3, 2, 3 };

        int num_clips = GetMaxClips();
        num_clips = Mathf.Clamp(num_clips, 1, 7);

        return bonus[level] * num_clips;
	}

    /// <summary>
    /// Rewards matching the type's Best_sound_set: an exact match gives i = 1, one step away 0 and
    /// further steps negative values. With best 3, level 5 and 4 clips, i is -1 and the bonus is -4
    /// / 2 = -2. Vlog returns 0 after that calculation.
    /// </summary>
    public int GetMicDirectionBonus(int level)
    {
        if (level < 0)
			return 0;

        int num_clips = GetMaxClips();
        num_clips = Mathf.Clamp(num_clips, 1, 7);

        int i = 1 - Mathf.Abs((int)vTypeDAO.Best_sound_set - level);
        if (videoType == VideoType.Vlog) return 0;
        return ( i * num_clips ) / 2;
    }

    //EnergyPoints
    public static float getMaxEnergyPoints(float current_channel_level) {
        	
        // Grows sublinearly with level and is capped at 100: level 2 gives floor(10 × 1^0.7) = 10
        // and level 4 gives floor(10 × 2^0.7) = 16.
        float pts = Mathf.Floor(10f * Mathf.Pow(current_channel_level * 0.5f, 0.7f));

        if (pts > 100f)
            pts = 100f;
        
        return pts;
    }

    /// <summary>
    /// Averages energy and hunger as percentages and passes the youtuber's main level as the first
    /// argument, which getEnergyPoints hands to getMaxEnergyPoints as a level. Example: energy 80
    /// and hunger 60 give 70, passed as 0.7.
    /// </summary>
    public static long GetCurrentEnergyYoutuber(YoutuberController ytb) {
        float energyPercent = (ytb.energy + ytb.hunger) / 2f;
        return getEnergyPoints(ytb.mainLevel, energyPercent / 100f);
    }

    /// <summary>
    /// The percent is capped at 0.9 and mapped linearly from 2 points up to the level maximum,
    /// which is reached at 90%; Mathf.Lerp clamps its factor, so a negative percent yields 2.
    /// Example: level 2 (maximum 10) at 0.45 gives Lerp(2, 10, 0.5) = 6, truncated to a long.
    /// </summary>
    public static long getEnergyPoints( float current_energy, float percent ) {

        float max_energy = getMaxEnergyPoints( current_energy );
        float min_value = 2f;
        float perc_max = 0.9f;
        float perc_min = 0f;

        if (percent > perc_max)
            percent = perc_max;

        return (long)(Mathf.Lerp (min_value, max_energy, (percent-perc_min)/(perc_max-perc_min)));
    }

    /// <summary>
    /// When any story matches VideoEnd for this video, returns the Add amount of the encargo
    /// content action; otherwise returns the video action's amount, positive when interest reaches
    /// high_value and negated below it.
    /// </summary>
    long ContentMod(int interest, long low_value, long high_value)
    {
		if (Engine.Get ().storyFactory.CheckSomeStories( Story.StoryEvent.VideoEnd, this )) {
			var mora_data = MoralSystemDAO.GetMoralAction (MoralSystemDAO.Type.content, MoralSystemDAO.Action.encargo, channel.Subscribers);
			return mora_data.Add;
		}

        Debug.Log("Video Libre!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!+  INTERES:" + interest + " high value=" + high_value);
		var data = MoralSystemDAO.GetMoralAction( MoralSystemDAO.Type.content, MoralSystemDAO.Action.video, channel.Subscribers );
		if (interest >= high_value) {
			return data.Add;
		}
		return -data.Add;
	}

    /// <summary>
    /// Computes trending first, then reloads the channel, stores that trending and a Video_needed
    /// of 100 on it, and saves both channel and video.
    /// </summary>
    public void readyToPublish()
    {
        int video_trending = getVideoTreding();
        channel = ChannelDAO.getChannel(data.Id_channel);
        channel.Video_needed = 100;
        channel.Trending = video_trending;
        channel.Save();
        Save();
    }

    /// <summary>
    /// Changes happen in two passes: the first picks the next status from the current one, leaving
    /// Pending, Rendering, Published, Finish and Canceled as they are; the second runs the actions
    /// of the resulting status, so calling this while Pending runs the Pending actions again. A
    /// missing youtuber controller aborts before any change.
    /// </summary>
    public void NextStep() {

        YoutuberController ytb = YoutuberDAO.GetYoutuberController(data.Id_youtuber);

        if (ytb == null)
            return;

		// Vlog and Interview record first and think afterwards, so their path is None → Recording
		// → Thinking → Editing; Concert goes None → Thinking → Editing; every other type goes None
		// → Thinking → Recording → Editing.
		if (status == EState.None) {
			if (videoType == VideoType.Vlog || videoType == VideoType.Interview) {
				status = EState.Recording;
			} else {
				status = EState.Thinking;
			}

		} else if (status == EState.WaitingNeeds)
        {
            status = EState.Thinking;

        }
        else if (status == EState.Thinking) {
            if (videoType == VideoType.Vlog || videoType == VideoType.Interview || videoType == VideoType.Concert) {
				status = EState.Editing;
			} else {
				status = EState.Recording;
			}


		} else if (status == EState.Recording) {
			if (videoType == VideoType.Vlog || videoType == VideoType.Interview) {
				status = EState.Thinking;
			} else {
				status = EState.Editing;
			}


		} else if (status == EState.Editing) {
			status = EState.Pending;


		} else if (status == EState.Uploading) {
			// Upload completion reaches this branch from UpdateUploadingState; entering Comments
			// runs the VideoEnd story check and the narrative publish event, and the next call
			// moves on to Published. Ended, set by UpdateEndedState, leads to Reward and then
			// Finish.
			status = EState.Comments;
        }
        else if (status == EState.Comments) {

            status = EState.Published;
        }  else if (status == EState.Ended) {
            status = EState.Reward;

        } else if (status == EState.Reward) {
            status = EState.Finish;
        }

        // Second pass: side effects for the status just entered.
        if (status == EState.Thinking) {
           
        } else if (status == EState.Recording) {
            Engine.Get().tutorial.CompleteObjective(TutorialState.EObjective.Bombillas);
        } else if (status == EState.Editing) {
            if (Engine.Get().tutorial.istutorialActive) { }
            // Example of this sum: scores 50 and 100 with acting 20 give (0.5 + 1.0) × 1.2 / 5 =
            // 0.36.
            float final_score = 0;
            foreach (float s in scores) {
                final_score += s / 100f;
            }
            final_score *= (1f + ytb.acting / 100f);
            final_score /= 5f;

        } else if (status == EState.Pending) {

            // Automatic videos get an AutomaticVideoCreator in both branches; only a video whose
            // youtuber is not the engine's youtuber also starts the collaborator post-tutorial.
            if(data.Automatic > 0){
                if(Engine.Get().youtuber.GetID() != data.Id_youtuber){
                    new AutomaticVideoCreator(this);
                    Engine.Get().tutorial.StartPostTutorial(TutorialManager.PostTutorial.ColaboradorVideoEnd);
                }else{
                    new AutomaticVideoCreator(this);
                }
            }

            // startPublish keeps the status at Pending; rendering begins only when finishPublish
            // is called.
            startPublish(Game.instance.GetEngine().current_day);
            
            ytb.AddVideoSkills( this );

            // Takes the first TComputer whose group equals the video's PC group, for later wear in
            // UpdateHealthPC.
            if (data != null)
                relatedComputer = (TComputer)Game.instance.tObjects.Find( o => (o is TComputer) && o.GetGroup () == data.Id_group_pc );

            // Both progress counters restart so rendering and uploading measure from zero.
            data.Rendered_time = 0;
            data.Uploaded_time = 0;

            this.setVideoCompanyRewards();

		} else if (status == EState.Comments) {
            //notify if network needed
            Engine.Get().storyFactory.CheckStories(Story.StoryEvent.VideoEnd, this, false);

            //notify story video uploaded
            Engine.Get().narrativa.OnVideoPublishEvent();
        }
        else if (status == EState.Published) {
			// Statistics and the video achievement are recorded on entering Published; the
			// collaboration achievement also requires a Live_GamingWFriends or Duet type.
			Statistics.UpdateStats ("NumVideos", 1);
			Logros.Unlock (Logros.LogroID.ACH_VIDEO);

            if(videoType == VideoType.Live_GamingWFriends || videoType == VideoType.Duet)
            {
				Logros.Unlock (Logros.LogroID.ACH_COLAB);
            }

        } else if (status == EState.Reward) {

			// With a player present, rewards are applied in the callback of the XP particle
			// effect, so RewardAndEndUploading, and with it the move to Finish, waits until the
			// effect completes; without a player they are applied at once.
			PlayerStateManager player_state = Game.instance.GetPlayerFromId (data.Id_youtuber, false);
            if (player_state != null)
            {
                //lauch fx particle
                UISpawner.StartExpFX( ((Component)Game.instance.player[0]).gameObject.GetComponentInChildren<BipedBones>().transform.position + new Vector3(0.0f,0.6f,0.0f), 
				delegate() {
					RewardAndEndUploading();
				}, FXType.xp ); 

				// Money, views and subscriber effects fly from the video's UI box to the HUD
				// counters only when that box exists.
				UIGameBoxVideo uiBox = UIController.instance.uiGame.uiBoxVideos.FindBoxVideo (data.Id);
				if (uiBox != null) {
					UISpawner.StartGUIExpFX( (uiBox.finishedMoney).gameObject,
						UIController.instance.uiGame.uiMoneyBox, FXType.money );

					UISpawner.StartGUIExpFX( (uiBox.finishedViews).gameObject,
						 (UIController.instance.uiGame.uiRec.views).gameObject, FXType.views );

					UISpawner.StartGUIExpFX( (uiBox.finishedSubs).gameObject,
						 (UIController.instance.uiGame.uiRec.subscribers).gameObject, FXType.subs );
				}
				
			} else {
				RewardAndEndUploading();
			}



        } else if (status == EState.Finish) {
            // data.Save writes the record directly, then Save runs the subclass hook and the full
            // serialization.
            data.Save();
            Save();

        }

        // Fired on every call that passed the youtuber check, even when the status did not change.
        FireEvent_VideoNextStep();


    }
    /// <summary>
    /// Hook run on entering Pending; the base does nothing.
    /// </summary>
    protected virtual void setVideoCompanyRewards()
    {

    }

	//Add rewards to your youtuber
	public void RewardAndEndUploading() {

        // Skipped entirely while the game is loading or absent, so no money, views or subscribers
        // are applied and the state does not advance.
        if (Game.instance == null || Game.instance.loading) {
			return;
		}

		YoutuberController ytb = YoutuberDAO.GetYoutuberController (data.Id_youtuber);
		if (ytb == null)
			return;


        // Any struck video on the channel zeroes this video's ad money, while crowdfunding money
        // is still paid.
        int numStrikes = ChannelDAO.GetStrikedVideos(data.Id_channel).Count;
        if (numStrikes > 0)
            data.Money = 0;

        Engine.Get().AddMoney((int)(data.Money + data.Money_crowdfunding));


        Engine.Get().lifeObjectives.SetValueObjective("_mission_personality_loaded", data.Money);

        // A loss larger than the channel's current count is dropped: a channel of 500 with a video
        // at -800 gets 0.
        if ( data.Subscribers < -channel.Subscribers)
        {
            data.Subscribers = 0;
        }

        // A gain above the video's views or above 100,000,000 is also reset to 0.
        if (data.Subscribers > data.Views || data.Subscribers > 100000000)//sanity check
        {
            data.Subscribers = 0;//this is normal in videos with really fake subs
        }

		// Views and subscribers go to the channel before its score check and the experience grant.
		ChannelDAO.IncreaseChannelViews (channel, data.Views);
		ChannelDAO.IncreaseChannelSubscribers (channel, data.Subscribers);
        ChannelDAO.checkChannelScores(channel);
        // Experience is granted only while the MaxHome progress element is not yet reached.
        if (!Engine.Get().progress.CheckProgressElement (ProgressController.ProgressElement.MaxHome))
		    ytb.AddVideoExp (this);
		
        
        // The same view, subscriber and money totals are reported to the network member stats.
        NetworkDAO.UpdateNetworkMemberStats( data.Id_channel, data.Views, data.Subscribers, data.Money );
        // After the mini-story check, NextStep moves the status from Reward to Finish.
        Engine.Get().miniHistorias.CheckKeyPoint(MiniHistorias.KeyPoint.FinVideo, this);

        //Go to next state
        NextStep();
	}

	//Percentual increment
	protected float getSkillIncrementFactor( float skill ) {
		// Diminishing returns for high skill: 100 − 0.00009·skill³, clamped to 10..100 and scaled
		// to 0.1..1. Skill 50 gives 100 − 11.25 = 88.75, so 0.8875; skill 100 gives 10, so 0.1,
		// and higher skills stay at 0.1.
		float factor = 100f - 0.00009f * Mathf.Pow( skill, 3 );
        factor = Mathf.Clamp( factor, 10f, 100f ) / 100f;
		return factor;
	}
    /// <summary>
    /// Calls GetBestSkillScore for levels 1 to 19 with each level's clip cap limited to 7.
    /// </summary>
    public static void testSkills() {
        for (int i = 1; i < 20; i++) {
            int max_clips = GetMaxClips(i);
            max_clips = Mathf.Clamp(max_clips, 1, 7);
            long Best_skill_score = CardsDAO.GetBestSkillScore(i, max_clips);
        }    
    }

	/// <summary>
	/// Gain = factor(youtuber skill) × (score / best possible score) × (interest / 100) × adjust ×
	/// 2. The channel level, held in numClips, is the first argument of GetBestSkillScore. Example:
	/// factor 0.8875, score 50 of best 100, interest 60 and adjust 1 give 0.8875 × 0.5 × 0.6 × 2 =
	/// 0.5325.
	/// </summary>
	public float getSkillIncrement( float skill_value, float youtuber_skill, float interest, float adjust ) {

		int max_clips = GetMaxClips();
        max_clips = Mathf.Clamp(max_clips, 1, 7);
        int numClips = (int)getYoutuberChannelLevel();
		long Best_skill_score = CardsDAO.GetBestSkillScore( numClips, max_clips );

		float skill_incr = getSkillIncrementFactor( youtuber_skill );
		// / experience min 0  | max 1
		// * 2  experience max 2
		return (skill_incr *(skill_value / (float)Best_skill_score) * (interest / 100f)) * adjust * 2f;
	}

	/// <summary>
	/// Equipment bonuses are subtracted first so only card points earn skill; each attribute has
	/// its own weight: script 0.9, acting 1.0, editing 0.5, sound and effects 1.5.
	/// </summary>
	public float getSkillIncrementScripting() {
		float skill_score = data.Score_script - GetCromaScriptBonus( (int)data.Croma );
		return getSkillIncrement( skill_score, youtuber.Scripting, data.Interest, 0.9f );
	}

	public float getSkillIncrementActing() {
		float skill_score = data.Score_acting - GetCromaActingBonus( (int)data.Croma );
		return getSkillIncrement( skill_score, youtuber.Acting, data.Interest, 1.0f );
	}

	public float getSkillIncrementEditing() {
		return getSkillIncrement( data.Score_edition, youtuber.Editing, data.Interest, 0.5f );
	}

	public float getSkillIncrementSound() {
		// Audio subtracts both microphone bonuses that calculateEditionScore put into Score_audio.
		float skill_score = data.Score_audio - (GetMicFilterBonus( (int)data.Mic_filter ) + GetMicDirectionBonus( (int)data.Mic_recording ));
		return getSkillIncrement( skill_score, youtuber.Sound, data.Interest, 1.5f );
	}

	public float getSkillIncrementEffects() {
		// Video subtracts the camera resolution bonus that calculateEditionScore put into
		// Score_video.
		float skill_score = data.Score_video  - GetResolutionBonus( (int)data.Cam_resolution );
		return getSkillIncrement( skill_score, youtuber.Effects, data.Interest, 1.5f );
	}

	/// <summary>
	/// Empties the clip and score lists; the scores stored in data are left as they are.
	/// </summary>
	public void ResetClips() {
		clips.Clear ();
		scores.Clear ();
	}

	public void addClip( ClipData card ) {
		clips.Add( card );
	}

    /// <summary>
    /// Skill ids 1 to 5 map to script, acting, video, audio and edition, an order that differs from
    /// VideoAttribute, where audio comes before video; any other id adds nothing.
    /// </summary>
    protected void AddCardPoints(long skill, long points)
    {
        switch (skill)
        {
            case 1:
                data.Score_script += points;
                break;
            case 2:
                data.Score_acting += points;
                break;
            case 3:
                data.Score_video += points;
                break;
            case 4:
                data.Score_audio += points;
                break;
            case 5:
                data.Score_edition += points;
                break;
        }
    }

	/// <summary>
	/// Scores the clip sequence through calculateEditionScore, then applies labels with the same
	/// neighbour rules: the first clip gets starting labels, each clip gets combination labels with
	/// its successor and the last gets ending labels, so a single clip gets both starting and
	/// ending labels.
	/// </summary>
	public void setEditionScore(List<ClipMaker> clips, List<Video_editor_effects> effects) {

		List<ClipData> stack = new List<ClipData> ();
        foreach (ClipMaker clip in clips)
            stack.Add(clip.data);

		calculateEditionScore (stack, effects);

		//labels
		for (int i = 0; i < clips.Count; i++){
			if (i == 0) {
				clips [i].applyStartingLabels ();
			}
			if (clips.Count > (i + 1)) {
				clips [i].applyCombinationLabels (clips [i + 1]);
			} else {
				clips [i].applyEndingLabels ();
			}
		}

	}

	/// <summary>
	/// Recomputes every score from scratch: attribute scores restart at the equipment bonuses, then
	/// clip and effect points are added. It also sets render and upload times, the three totals and
	/// the absolute score that startPublish reads.
	/// </summary>
	public void calculateEditionScore(List<ClipData> clips, List<Video_editor_effects> effects) {
		int Score_combo = 0;

        render_points_used = 0;

		data.Score_acting = GetCromaActingBonus( (int)data.Croma );
		data.Score_audio = GetMicFilterBonus( (int)data.Mic_filter ) + GetMicDirectionBonus( (int)data.Mic_recording );
		data.Score_edition = 0;
		data.Score_script = GetCromaScriptBonus( (int)data.Croma );
		data.Score_video = GetResolutionBonus( (int)data.Cam_resolution );

        data.Copyright = 0;

        // Combination points per sequence: the first clip adds starting points, each clip adds
        // points for its pairing with the next, and the last adds ending points, so three clips
        // give start(0) + comb(0,1) + comb(1,2) + end(2).
        for (int i = 0; i < clips.Count; i++){
			//Start // Comb // End
			if ( i == 0) {
				Score_combo += clips[i].getStartingClipPoints();
			}
			if (clips.Count > (i+1)) {
				Score_combo += clips[i].getCombinationPoints( clips[i+1] );
			} else {
				Score_combo += clips[i].getEndingClipPoints();
			}

			AddCardPoints (clips [i].card.Skill, clips [i].Skill_points);
			AddCardPoints (clips [i].card.Skill2, clips [i].Skill2_points);
            data.Copyright += clips[i].card.Copyright;
        }

        // Effects
        int total_effects = 0;
		// Each effect adds its render points to both the render-time load and render_points_used,
		// and its improvement to one skill.
		for (int i = 0; i < effects.Count; i++){
			total_effects += (int)(effects [i].Render_points);
            this.render_points_used += (int)(effects[i].Render_points);

			AddCardPoints (effects [i].Skill, effects [i].Improvement);
		}

        //Final Score
		if (Score_combo < 0)
			Score_combo = 0;

		// pc_data below 1 is raised to 1 before it divides render time.
		if (pc_data < 1)
			pc_data = 1;

		// Render time grows with clip count and effect load and shrinks with PC power: 4 clips, 25
		// effect points and pc_data 2 give 4 × (0.5 + 1) / 2 = 3, scaled by 100 /
		// Engine.seconds_per_day_default. Upload time uses 0.1 per clip divided by the current
		// house's internet value.
		data.Render_time = clips.Count * (time_render_per_clip + (float)total_effects / 25f) / pc_data * (100f / Engine.seconds_per_day_default);
		data.Upload_time = (clips.Count * time_upload_per_clip * (100f / Engine.seconds_per_day_default) / HouseData.internet[Game.instance.GetEngine().current_house]);

		var videos = new Videos();
		videos.GetAll ();


		// With no stored videos at all, this first video renders and uploads in a fifth of the
		// normal time.
		if (videos.Count == 0) {
			data.Render_time *= 0.2f;
			data.Upload_time *= 0.2f;
		}


		data.Video_effects = 0;
		data.Audio_effects = 0;
		data.Num_clips = clips.Count;
		data.Puntos_puzzle_edicion = Score_combo;


		// Combo points, floored at 0 above, join the effect improvements and card points already
		// in the edition score.
		data.Score_edition += Score_combo;

		// Each attribute is floored at 0, since negative equipment bonuses or card points can push
		// it below.
		if (data.Score_script < 0)
			data.Score_script = 0;
		if (data.Score_acting < 0)
			data.Score_acting = 0;
		if (data.Score_video < 0)
			data.Score_video = 0;
		if (data.Score_audio < 0)
			data.Score_audio = 0;
		if (data.Score_edition < 0)
			data.Score_edition = 0;

		// Each attribute is weighted by the matching youtuber skill, video by effects and audio by
		// sound; script and acting form the contents total, video and audio the quality total.
		float final_script = data.Score_script * PlayerManager.youtuber.scripting;
		float final_acting = data.Score_acting  * PlayerManager.youtuber.acting;
		float final_social = data.Score_video  * PlayerManager.youtuber.effects;
		float final_humour = data.Score_audio  * PlayerManager.youtuber.sound;
		float final_fight = data.Score_edition  * PlayerManager.youtuber.editing;
		//Totals
		data.Total_score_contents = final_acting + final_script;
		data.Total_score_quality = final_social + final_humour;
		data.Total_score_edition = final_fight;	

        // Weighted 0.4 contents, 0.3 edition and 0.3 quality.
        data.Absolute_score = getAbsoluteScore(data);

        // Music videos also check whether their licence has ended.
        if(Engine.GetChannelType() == ChannelDAO.ChannelType.Music && this is VideoMakerMusic)
        {
            ((VideoMakerMusic)this).checkLicenceEnded();
        }
    }

    /// <summary>
    /// Same weighting as calculateEditionScore for scores not stored in a record: contents 100,
    /// edition 50 and quality 50 give 40 + 15 + 15 = 70.
    /// </summary>
    public static float getAbsoluteScore(float _Score_script, float _Score_acting, float _Score_video, float _Score_audio, float _Score_edition, YoutuberController youtuber)
    {
		float final_script = _Score_script * youtuber.scripting;
		float final_acting = _Score_acting * youtuber.acting;
		float final_social = _Score_video * youtuber.effects;
		float final_humour = _Score_audio * youtuber.sound;
		float final_fight = _Score_edition * youtuber.editing;
		float Total_score_contents = final_acting + final_script;
		float Total_score_quality = final_social + final_humour;
		float Total_score_edition = final_fight;

		return Total_score_contents*0.4f + Total_score_edition*0.3f + Total_score_quality*0.3f;
    }

    /// <summary>
    /// Uses the totals already stored in the record, so it reflects the last scoring pass.
    /// </summary>
    public static float getAbsoluteScore(DAO.Video video)
    {
		return video.Total_score_contents * 0.4f + video.Total_score_edition * 0.3f + video.Total_score_quality * 0.3f;
    }

	//Percent score (0 a 1)
	public float getPercentualScore() {
		
		// Each attribute score is divided by its target from getMaxPointsAttribute and clamped to
		// [0,1], and the five ratios are averaged: ratios 1, 0.5, 0.5, 0 and 1 give 0.6.
		long maxPoints = getMaxPoints ();
		
		float p1 = Mathf.Clamp01(data.Score_script / getMaxPointsAttribute( maxPoints, VideoAttribute.Script ));
		float p2 = Mathf.Clamp01(data.Score_acting / getMaxPointsAttribute( maxPoints, VideoAttribute.Acting ));
		float p3 = Mathf.Clamp01(data.Score_audio / getMaxPointsAttribute( maxPoints, VideoAttribute.Audio ));
		float p4 = Mathf.Clamp01(data.Score_video / getMaxPointsAttribute( maxPoints, VideoAttribute.Video ));
		float p5 = Mathf.Clamp01(data.Score_edition / getMaxPointsAttribute( maxPoints, VideoAttribute.Edition ));
        return Mathf.Clamp01( (p1 + p2 + p3 + p4 + p5) / 5f );
	}

	//max points
	public long getMaxPoints() {
		// Best achievable card score for the youtuber's level and clip cap, with 0 replaced by 1
		// so callers can divide by it.
		int max_clips = GetMaxClips();
        max_clips = Mathf.Clamp(max_clips, 1, 7);
		
		int numClips = (int)getYoutuberChannelLevel();
		long Best_skill_score = CardsDAO.GetBestSkillScore( numClips, max_clips );
        if (Best_skill_score == 0)
            Best_skill_score = 1;
		return Best_skill_score;
	}

	//max points per attribute
	public long getMaxPointsAttribute( long max_points, VideoAttribute attr ) {
       
        // Without a type record the target is 0. Otherwise the multiplier comes from the record,
        // with Edition fixed at 80; a zero multiplier gives a target of 1, and the result is
        // scaled by the game-balance percentage and floored at 1. Example: max 200 for Edition
        // with balance 100 gives 200 × 80 × 1 / 100 = 160.
        if (vTypeDAO == null) return 0;
		long multiplier = 0;
		switch (attr) {
		case VideoAttribute.Script:
			multiplier = vTypeDAO.Script;
			break;
		case VideoAttribute.Acting:
			multiplier = vTypeDAO.Acting;
			break;
		case VideoAttribute.Audio:
			multiplier = vTypeDAO.Audio;
			break;
		case VideoAttribute.Video:
			multiplier = vTypeDAO.Video;
			break;
		case VideoAttribute.Edition:
			multiplier = 80;
			break;
		}

        if (multiplier == 0)
            return 1;

		max_points = (long)((max_points * multiplier * (DAOExcel.Game_balance.videomaker_score_target_mult.Value/100f)) / 100);
        if (max_points < 1)
            max_points = 1;

        return max_points;
	}

	/// <summary>
	/// Promo type 1 spans 20–40%, type 2 40–60% and any other 10–20%; the position in the span
	/// follows the cached PercentualScore.
	/// </summary>
	public void setPromoPercent( int promotype, int price ) {

		int min_percent = 10;
		int max_percent = 20;

		if (promotype == 1) {
			min_percent = 20;
			max_percent = 40;
		}
		else if (promotype == 2) {
			min_percent = 40;
			max_percent = 60;
		}

		// Example: type 1 with score 0.5 gives Lerp(1.2, 1.4, 0.5) = 1.3.
		float promo_percent = Mathf.Lerp( 1f + (min_percent / 100f), 1f + (max_percent / 100f), PercentualScore );
        // Reads the channel returned by ChannelDAO.getChannel() with no id, held in a local that
        // hides the channel field.
        var channel = ChannelDAO.getChannel();
        float promoMult = 100;
        // Publication desire above 66 uses the high multiplier, above 33 the medium one and
        // otherwise the low one, defaulting to 100, 50 and 10 when the balance entry is missing.
        // Example: 1.3 at the medium default gives 1.3 × 50 / 100 = 0.65.
        if ( channel.PublicationDesire > 33 )
        {
            if( channel.PublicationDesire > 66f)
            {
                promoMult = 100;
                if(DAOExcel.Game_balance.socialmedia_publish_promo_high != null)
                {
                    promoMult = DAOExcel.Game_balance.socialmedia_publish_promo_high.Value;
                }
            }
            else
            {
                promoMult = 50;
                if (DAOExcel.Game_balance.socialmedia_publish_promo_medium != null)
                {
                    promoMult = DAOExcel.Game_balance.socialmedia_publish_promo_medium.Value;
                }
            }
        }
        else
        {
            promoMult = 10;
            if (DAOExcel.Game_balance.socialmedia_publish_promo_low != null)
            {
                promoMult = DAOExcel.Game_balance.socialmedia_publish_promo_low.Value;
            }
        }

        promo_percent = (promo_percent * promoMult)/100f;
		// The price is added to spending, the factor replaces promote, further promotion is
		// blocked and the video is saved.
		data.Money_spent += price;
		promote = promo_percent;
		isPromobable = false;

		Save ();
	}

    /// <summary>
    /// The subclass interest is clamped to 0..100 and stored as Trending_video_type, then blended
    /// 3:1 with channel.Status: 80 with status 40 gives (240 + 40) / 4 = 70.
    /// </summary>
    public float getInterest()
    {
        float interest = getInterestSpecific();
        interest = Mathf.Clamp(interest, 0, 100);
        data.Trending_video_type = interest;

        interest = (((interest) * 3) + channel.Status) / 4f;

        interest = Mathf.Clamp(interest, 0, 100);

        return interest;
    }

    public abstract float getInterestSpecific();

    /// <summary>
    /// Collaboration interest; 0 unless IsWithFriend holds.
    /// </summary>
    public float getFriendInterest()
    {
		if (IsWithFriend() == false)
            return 0;

        // For types whose record has a channel type other than -1, the bonus follows the ranking
        // gap: current rank minus the collaborator's, clamped to -5..10 and times 5, giving
        // -25..50. A collaborator with rank 0 counts as rank 100.
        if (vTypeDAO.Channel_type != -1)
        {
            int number = YoutuberDAO.GetRanking(collaborator.data);
            int current = YoutuberDAO.GetRanking(youtuber);
            if (number == 0)
            {
                number = 100;
            }

            int delta = current - number;
            float interestFriend = (Mathf.Clamp(delta, -5, 10))*5;

            // A positive bonus fades with the videos already done for this item: below the type's
            // maximum it scales from 1 toward 0.7, at or above it from 0.35 toward 0.1 over the
            // next two videos. Example: ranks 8 and 3 give 25, and with maximum 4 and 2 done, 25 ×
            // 0.85 = 21.25. A zero or negative gap returns 0.
            if (interestFriend > 0)
            {
                long maxVideos = vTypeDAO.Max_videos_per_item;
                int num = ChannelDAO.GetNumberVideosDone(data.Id_channel, (int)data.Extra_id, videoType);

                if (maxVideos > num)
                {
                    interestFriend *= Mathf.Lerp(1f, 0.7f, (num / (float)maxVideos));
                }
                else
                {
                    interestFriend *= Mathf.Lerp(0.35f, 0.1f, ((num - maxVideos) / 2f));
                }
            }
            else
            {
                interestFriend = 0;
            }

            return interestFriend;
        }
        else
        {
            // For channel type -1: a collaborator with Is_professional 2 gives half the popularity
            // of the company it represents, 1 gives the ranking formula without fading, so the
            // result can be negative, and any other value returns 0 after setting
            // data.Starting_trending_2 to 20.
            float interestFriend = 0;
            //not current youtuber friend
            if (collaborator.data.Is_professional == 2)
            {
                Company_data compProfile = CompanyDAO.GetCompanyByRepresentant(collaborator.data.Id);
                if (compProfile != null)
                {
                    interestFriend = compProfile.Popularity / 2;
                }
            }
            else if (collaborator.data.Is_professional == 1)
            {
                int number = YoutuberDAO.GetRanking(collaborator.data);
                int current = YoutuberDAO.GetRanking(youtuber);
                if (number == 0)
                {
                    number = 100;
                }

                int delta = current - number;
                interestFriend = (Mathf.Clamp(delta, -5, 10)) * 5;
            }
            else
            {
                //by youtuber
                data.Starting_trending_2 = 20;
            }

            return interestFriend;
        }
    }

	//Initialize Stats
	public int getVideoTreding() {

        // Computes and stores the video's interest, which later drives like ratio, skill gains and
        // the strength of subscriber views; the two balance thresholds decide which interest
        // comments are generated.
        var moral_data_low = DAOExcel.Game_balance.moral_trendeing_low_value;
        var moral_data_high = DAOExcel.Game_balance.moral_trendeing_high_value;

        long reward_trending_low = moral_data_low.Value;
        long reward_trending_high = moral_data_high.Value;


        loadBaseTrending(Game.instance.GetEngine().current_day ); //this load the local trending
		float videoInterest = getInterest();

        // The collaborator share is stored truncated in Colab_interest.
        float friendInterest = getFriendInterest();
        data.Colab_interest = (int)friendInterest;

        float bufferInterest = 0;
		DAO.Channel channelData = ChannelDAO.getChannel();

       

        // The channel buffer modifier applies only while its duration is positive, and is stored
        // in data.Bufmodificator.
        if (channelData.Bufduration > 0)
        {
            bufferInterest = channelData.Bufmodificator;
        }

        float interest = videoInterest + friendInterest + bufferInterest;


        // The too-many-videos comment checks the type interest alone and never fires for
        // Music_Lessons; the bad and good comments below check the combined interest.
        if(videoType != VideoType.Music_Lessons && videoInterest < reward_trending_low )
            generateTooMuchVideosComment();

        // Interest is scaled by the average of the two starting trending values: video 60 + friend
        // 20 + buffer 0 = 80, with starting values 50 and 70, gives 80 × 0.6 = 48, floored at 0.
        float Starting_trending = (data.Starting_trending_1 + data.Starting_trending_2) / 2f;
        
        this.data.Interest = interest * (Starting_trending / 100f);
        data.Bufmodificator = bufferInterest;
		if (data.Interest < 0)
			data.Interest = 0;

        if(interest < reward_trending_low)
            generateBadInterestComment();

        // Music_Lessons keeps the unscaled sum, assigned after the zero floor.
        if (videoType == VideoType.Music_Lessons)
        {
            data.Interest = interest;
        }

        if(interest > reward_trending_high )
            generateGoodInterestComment();

        // Truncated toward zero when returned.
        return (int)data.Interest;

	}

    public abstract void generateBadInterestComment();
    public abstract void generateGoodInterestComment();
    public abstract void generateTooMuchVideosComment();
    public abstract void generateTrendingComments();
    public abstract void generateSpecificComments();

    /// <summary>
    /// Sets Pending, raises the channel's creativity record to this video's absolute score when
    /// higher, then checks publish stories.
    /// </summary>
    public void startPublish( float current_time ) {

		status = EState.Pending;

		channel.Record_creativity = (long)Mathf.Max( data.Absolute_score, channel.Record_creativity );

		Engine.Get().storyFactory.CheckCreateStories( Story.StoryEvent.VideoPublish );
	}

	/// <summary>
	/// Ends the Pending phase and starts rendering; the phase clock starts at current_time.
	/// </summary>
	public virtual void finishPublish( float current_time ) {
		data.Start_phase_time = current_time;
		//Max energy
		float max_energy = getMaxEnergyPoints( getYoutuberChannelLevel() );
		// Energy_points changes from absolute points to a percentage of the level maximum: 6 of a
		// maximum of 10 becomes 60.
		float perc = data.Energy_points / max_energy;
		data.Energy_points = (long)(perc * 100);

		status = EState.Rendering;
		float videoTypeInterest = 1.0f;
        if (data != null )
            videoTypeInterest = data.Trending_video_type / 100f;

		// The moral update uses the stored type interest as a 0..1 fraction.
		ChannelDAO.UpdateMoral( channel, MoralSystemDAO.Action.video, videoTypeInterest );
		Save ();
		FireEvent_VideoNextStep ();
	}

	//Main update function
	public void UpdateCurrentState( float current_time, float delta_time ) {

		// Per-tick dispatcher; only Rendering, Uploading and Published have time-driven work, and
		// other states wait for NextStep or finishPublish.
		switch (status) {
		case EState.Rendering:
			UpdateRenderingState( current_time, delta_time );
			break;
		case EState.Uploading:
			UpdateUploadingState( current_time, delta_time );
			break;
		case EState.Published:
			UpdatePublishedState( current_time, delta_time );
			break;
		}
	}

	//Render functions
	protected void UpdateRenderingState( float current_time, float delta_time ) {

		// Rendered time accumulates delta_time until it reaches Render_time, so a Render_time of 0
		// completes on the first tick. On completion the phase clock restarts, the state is saved
		// and listeners are notified.
		data.Rendered_time += delta_time;
		if (data.Rendered_time >= data.Render_time ) {
			//Go to next phase
            status = EState.Uploading;
			Debug.Log("cambiando status:" + status);
			//Save in phase time
			data.Start_phase_time = current_time;
			Save ();
			FireEvent_VideoNextStep ();
		}
	}

    /// <summary>
    /// Potential audience of the channel's language minus one unit per 10,000 subscribers, never
    /// below 50: 300 with 1,000,000 subscribers gives 200.
    /// </summary>
    protected void loadAudience() {
        default_audience = MarketData.PotentialAudience[(int)channel.Language] - channel.Subscribers / 10000f;
        if (default_audience < 50f)
            default_audience = 50f;
    }

	//Uploading functions
	protected void UpdateUploadingState( float current_time, float delta_time ) {
        // Uploaded time accumulates like rendering; when it reaches Upload_time the video is set
        // up for the published phase and advanced with NextStep, which moves it from Uploading to
        // Comments.
        if (data == null)
            return;

		data.Uploaded_time += delta_time;

		if (data.Uploaded_time >= data.Upload_time) {

			//calcule target score
			channel = ChannelDAO.getChannel (data.Id_channel);

            // If the channel cannot be loaded, completion is tried again on the next tick, since
            // Uploaded_time stays at or above the limit.
            if (channel == null)
                return;

            loadAudience();

			// Published counters and progress lists restart and the publish date is stamped before
			// the first save.
			progress_values = new List<int>();
            progress_values_subs = new List<int>();
			data.Video_age = 0;
			data.Subscribers = 0;
			data.Views = 0;
			data.Subscribers_views = 0;
			data.Virality = 0;
			data.Publish_date = Engine.Get().current_day;

			data.Save ();

			data.Target_adequation = 0;

			// For each of the five reference segments, closeness is 1 − |reference − target| in
			// each of four dimensions, times the channel's share in that segment; adequation is
			// the sum of all twenty products divided by 4.
			for (int i = 0; i < 5; i++) {

				target_calc [i] = new TargetPublic(
					  (1f - Mathf.Abs(MarketData.reference_values[i] - data.Target_serious_humour)) * ChannelDAO.getChannelSerious(channel, i)
					, (1f - Mathf.Abs(MarketData.reference_values[i] - data.Target_knowledge_entertainment)) * ChannelDAO.getChannelKnow( channel, i )
					, (1f - Mathf.Abs(MarketData.reference_values[i] - data.Target_age)) * ChannelDAO.getChannelAge( channel, i )
					, (1f - Mathf.Abs(MarketData.reference_values[i] - data.Target_sex)) * ChannelDAO.getChannelSex( channel, i )
					);

				data.Target_adequation += target_calc [i].serious_humour + target_calc [i].knowledge_entertainment + target_calc [i].age + target_calc [i].sex;
			}
			data.Target_adequation /= 4.0f;

			// Like ratio is (interest / 100)^0.4 times the external factor, capped at 1: interest
			// 50 with factor 1 gives about 0.758.
			if (data.Interest < 0)
				data.Like_ratio = 0;
			else
				data.Like_ratio = Mathf.Pow( data.Interest / 100f, 0.4f) *  data.Like_ratio_external_factor;

			if (data.Like_ratio > 1) data.Like_ratio = 1;


            // Absolute score comes from the stored totals; the percentual score is computed fresh
            // here rather than read from the PercentualScore cache.
            data.Absolute_score = getAbsoluteScore( data );
            data.Percent_score = getPercentualScore ();

            // Published time grows with absolute score and is capped at 2: score 500 gives (2 + 1)
            // × 0.4 = 1.2, and the cap is reached at 1500.
            data.Published_time = (2 + 2 * getAbsoluteScore(data) / factor_video_life_time) *0.4f; //0.4 activado
            if (data.Published_time > 2f) data.Published_time = 2f;


			// A flat graph is in place during the save and comment generation below and is
			// replaced once the like count is known.
			views_graf = new JumpingSharkGrafData( 0, 0, 0, 0 );

            //Strike fixed
            if (data.Copyright > 0 && MathFuncs.CheckProbability(calcStrikeProbability( (int)data.Copyright )) && ChannelDAO.num_strikes < 3 && data.Strike == 0) {
                data.Strike = 1;
                data.Strike_fixed = 0;
                ChannelDAO.num_strikes++;
                UINotification.Data n = new UINotification.Data(UINotification.EType.VIDEO_STRIKE);
                n.title = LocaleManager.getLiteral("_notification_strike_title");
                n.des = LocaleManager.getLiteral("_notification_strike_desc", "strike_value", ChannelDAO.num_strikes.ToString());
                n.color = UINotification.eventcolor.red;
                n.resting = 0;
                n.waitTime = 0;
                n.on_top = true;
                n.type = UINotification.EType.VIDEO_STRIKE;
                n.sprite = UIController.instance.uiNotificationsManager.notification.alert_icons[(int)n.type];
                // Tapping the notification opens the channel screen at its first tab and section
                // and asks it to locate the infraction.
                n.callback = (Box) => {
                    UIChannelScreen.current_tab = 0;
                    UIChannelScreen.current_section = 0;
                    ((UIChannelScreen)UIController.instance.GetScreen(UIController.EPopup.Channel)).findInfraction = true;
                    UIController.instance.ShowScreen(UIController.EPopup.Channel, null);
                    ((UIChannelScreen)UIController.instance.GetScreen(UIController.EPopup.Channel)).lateChange = true;
                    Box.HideNotification(2);
                };
                UIController.instance.uiNotificationsManager.EnqueueNotification(n);
                
            }

			// The record is saved before comments are generated.
			Save ();


            generateTrendingComments();
            generateSpecificComments();

            int numLikes =  videoComments.generateComments();
			// The like count is divided by 5 to give a weight; Mathf.Lerp clamps its factor, so 5
			// or more likes act as 1. More likes raise the first two graph parameters, lower the
			// third and lengthen the fourth from 0.3 to 0.7 of Published_time.
			float relativeLikes = numLikes / 5f;
			views_graf = new JumpingSharkGrafData(

                UnityEngine.Random.Range (30, 40) + Mathf.Lerp (0, 40, relativeLikes),
                UnityEngine.Random.Range (10, 20) + Mathf.Lerp (0, 20, relativeLikes),

                UnityEngine.Random.Range (30, 50) + Mathf.Lerp (0, 10, 1-relativeLikes),
                data.Published_time * ( 0.3f + relativeLikes * 0.4f )
			);

            // The like count is stored and saved, and NextStep then moves the status from
            // Uploading to Comments.
            data.Num_likes_comments = numLikes;
            data.Save ();

            //go to next phase
            NextStep();
		}
	}

	/// <summary>
	/// Wears down the matching computer once per call while rendering or uploading and the game is
	/// not paused.
	/// </summary>
	public void UpdateHealthPC() {

		if (Engine.Get () != null && false == Engine.Get ().game_paused) {

			if (relatedComputer != null) {

				if (status == EState.Rendering || status == EState.Uploading) {
					//decrease due  use
					relatedComputer.DecreaseHealthByUse ();
				}
			}
		}
	}
    int calcStrikeProbability(int copyright_points)
    {
		if (DAOExcel.Game_balance.strike_probability_min_subs != null &&
		    DAOExcel.Game_balance.strike_probability_increment_per_points != null &&
		    DAOExcel.Game_balance.strike_probability_max != null &&
		    DAOExcel.Game_balance.strike_probability_ramp_subs != null) {
			if ((ChannelDAO.total_subscribers >= DAOExcel.Game_balance.strike_probability_min_subs.Value) && (DAOExcel.Game_balance.strike_probability_ramp_subs.Value > 0)) {
				
				Debug.Log("Subs = " + ChannelDAO.total_subscribers + " copy=" + copyright_points);

				long sub_offset = ChannelDAO.total_subscribers - DAOExcel.Game_balance.strike_probability_min_subs.Value;
				float rampprob = ((float)sub_offset) / ((float)DAOExcel.Game_balance.strike_probability_ramp_subs.Value);
				rampprob += DAOExcel.Game_balance.strike_probability_increment_per_points.Value * copyright_points;

				if (rampprob > DAOExcel.Game_balance.strike_probability_max.Value)
					rampprob = DAOExcel.Game_balance.strike_probability_max.Value;

				Debug.Log("rampprob = " + rampprob);

				return (int)rampprob;
			}
			else {
				return 0;
			}
		}
		else {
			return 60 + 2 * copyright_points;
		}
    }

    /// <summary>
    /// Index of the current four-hour block of the day, -1 until the first published tick.
    /// </summary>
    private int last_tree_hours_block = -1;
    /// <summary>
    /// Views gained in the current block; a block that ends with none ends the published phase.
    /// </summary>
    private long num_views_last_three_hours = 0;

    /// <summary>
    /// Keeps the subclass trending unfloored in trending_uncapped and floors trending at 5.
    /// </summary>
    protected virtual void loadTrending(float current_date)
    {
        trending = loadSpecificTrending(current_date);
        trending_uncapped = trending;
        if (trending < 5f)
            trending = 5f;
    }

    public abstract float loadSpecificTrending (float current_date);
    public abstract float GetModifyPercentTalent();
    public abstract void RetroAlimentarTrending();
    public abstract float CalculeTalentSubsModifier();
    public abstract float CalculeChannelSubsModifier();
    public abstract float CalculeTalentLikeModifier();
    public abstract Sprite getItemIconSpecific();
    public abstract void loadTarget();
    public abstract void loadBaseTrending(float current_time);

    /// <summary>
    /// Level raised to 0.8, growing less than linearly: level 32 gives 16.
    /// </summary>
    protected float levelFactor( float lev ) {
		return Mathf.Pow( lev, 0.8f );
	}

	//Money
	public float CalculateVideoMoney() {

		// Money is rebuilt from total views on each call, not accumulated, and is 0 whenever the
		// narrative blocks video income.
		float money = 0;
		if (Engine.Get().narrativa.CanReceiveMoneyFromvideos()) {
			float market_cpm = MarketData.MarketCPM [(int)channel.Language];
			// For each of the four target dimensions: views times the CPM weight of the segment
			// holding the video's target, times the market CPM, divided by 1000; the four are
			// averaged below.
			float moneyMarketSerious = data.Views * MarketData.cpm_weight [MarketData.getReferenceSegment (data.Target_serious_humour)].serious_humour * market_cpm / factor_video_life_time;
			float moneyMarketKnow = data.Views * MarketData.cpm_weight [MarketData.getReferenceSegment (data.Target_knowledge_entertainment)].knowledge_entertainment * market_cpm / factor_video_life_time;
			float moneyMarketAge = data.Views * MarketData.cpm_weight [MarketData.getReferenceSegment (data.Target_age)].age * market_cpm / factor_video_life_time;
			float moneyMarketSex = data.Views * MarketData.cpm_weight [MarketData.getReferenceSegment (data.Target_sex)].sex * market_cpm / factor_video_life_time;

            float add_cpm = 1 + Game.instance.GetEngine().lifeObjectives.GetPerkPowerup(LifeObjectivesDAO.Recompensas.VideoRewrds);
			long current_channelLevel = youtuber.Main_level;
			if (current_channelLevel < 1)
				current_channelLevel = 1;
			// Equals 2 × level^−0.225: level 1 gives 2 and higher levels earn slightly less per
			// view.
			float LevelFactor = 2f * Mathf.Pow( 1f / Mathf.Pow( current_channelLevel*1f, 1.5f ), 0.15f ); 
			// Multiplied by network CPM and the perk bonus, raised to at least 1 and truncated to
			// a whole amount.
			money = ( int )Mathf.Max( network_cpm * LevelFactor * add_cpm * (moneyMarketSerious + moneyMarketKnow + moneyMarketAge + moneyMarketSex) / 4f, 1f );
		}

		data.Money = money;
		return data.Money;
	}

	//Decide states
	public float getPhaseElapsedTime( float current_time ) {
		// Time since Start_phase_time, which finishPublish and the end of rendering set.
		return current_time - data.Start_phase_time;
	}

	/// <summary>
	/// 0.9 × level^0.6, so level 1 gives 0.9; UpdatePublishedState divides by it, so higher levels
	/// turn fewer organic views into subscribers.
	/// </summary>
	protected float getNewSubscribersPerViewsFactor() {

		float SUB_DEFAULT_FACTOR = 0.9f;
		float SUB_LVL_VS_V = 0.6f;
		float SUB_SUBS_VS_V = 1f;

		float lev = getYoutuberChannelLevel();

		float mulfactor = SUB_DEFAULT_FACTOR * Mathf.Pow( lev * SUB_SUBS_VS_V, SUB_LVL_VS_V );

		return mulfactor;
	}

	/// <summary>
	/// Published tick: refreshes trending and keeps a views graph; while the video is live it adds
	/// subscriber and organic views, recomputes likes, subscribers and money, records progress and
	/// saves periodically, and otherwise it hands over to UpdateEndedState.
	/// </summary>
	protected void UpdatePublishedState( float current_time, float delta_time ) {
        
        loadTrending(current_time);

		// A graph missing after Load is rebuilt from random parameters, the last one scaled by
		// Published_time.
		if (views_graf == null)
        {
            Debug.Log("**************** genero aqui el views graf");
            views_graf = new JumpingSharkGrafData(
                UnityEngine.Random.Range (30, 80),
                UnityEngine.Random.Range (10, 40),
                UnityEngine.Random.Range (30, 60),
                Random.Range ( data.Published_time * time_upload_per_clip, data.Published_time * 0.7f)
            );
        }

		bool reset = false;

		// Hour of day from the fractional day, grouped in blocks of four hours: day 12.75 is hour
		// 18, block 4.
		int current_hour_int = (int)Mathf.Floor(Game.instance.GetEngine().current_day);
		float current_hour_frac = Game.instance.GetEngine().current_day - current_hour_int;
		current_hour_frac *= 24;
		int block = (int) current_hour_frac / 4;

        // On entering a new block, a previous block with no views sets reset, which ends the
        // published phase on this tick unless the video is younger than 1.
        if (block != last_tree_hours_block)
        {
			if (num_views_last_three_hours == 0)
				reset = true;
			
			num_views_last_three_hours = 0;
            last_tree_hours_block = block;
        }

		// By operator precedence the branch runs when the graph value and uncapped trending both
		// exceed 1 and no reset happened, or in any case while Video_age is below 1.
		if ( views_graf.current_value > 1f && trending_uncapped > 1f && false == reset || data.Video_age < 1f ) {

			// The channel is reloaded by channel type here, not by data.Id_channel.
			channel = ChannelDAO.getChannel(channelType);
			data.Video_age += delta_time;
			if (data.Video_age > default_video_life_time) {
				data.Video_age = default_video_life_time;
			}

			// Subscriber views aim at target adequation times score and shrink as
			// Subscribers_views accumulates.
			float refAudience = data.Target_adequation * PercentualScore - data.Subscribers_views;

			// Content desire above 66 uses the high balance value, above 33 the mid one and
			// otherwise the low one.
			long moral_data_influence_high = 100;
            if ( channel.ContentDesire > 33 )
            {
                if(channel.ContentDesire > 66f)
                {
                    moral_data_influence_high = DAOExcel.Game_balance.moral_content_visualizaction_high.Value;

                }
                else
                {
                    moral_data_influence_high = DAOExcel.Game_balance.moral_content_visualizaction_mid.Value;
                }

            }
            else
            {
                moral_data_influence_high = DAOExcel.Game_balance.moral_content_visualizaction_low.Value;
            }

            // Each factor stays in a fixed band: type interest 0.3..1, score 0.5..1, remaining age
            // from 1 down to 0, trending 0.75..1 over 0..100, moral 0.25..1; at full age the whole
            // term is 0.
            refAudience = refAudience
                                                          * (0.3f + 0.7f * (data.Trending_video_type / 100f))   //about the video
                                                          * (0.5f + 0.5f * (PercentualScore))//score
                                                          * ((default_video_life_time - data.Video_age) / default_video_life_time) //age
                                                          * (0.75f + 0.25f * (trending / 100f)) //videotrending                                                        
                                                          * (0.25f + 0.75f * (moral_data_influence_high / 100f));

            // Multiplying by delta_time makes the gain proportional to elapsed time.
            float subsViews = refAudience * delta_time;
			data.Subscribers_views += subsViews;

            // The organic audience below is default audience × levelFactor(channel level) ×
            // trending × 0.002.
            loadAudience();

			//adjust to level and channel affectation
			float inc_audience = default_audience * 
                levelFactor( Game.instance.GetEngine().youtuber.getChannelLevel((ChannelDAO.ChannelType)channel.Type)) * 
                trending * 0.002f;


			// Market fit is 1 minus the mean distance of the four targets from the market weights.
			float adequation = Mathf.Abs (data.Target_serious_humour - MarketData.market_weight.serious_humour);
			adequation += Mathf.Abs (data.Target_knowledge_entertainment - MarketData.market_weight.knowledge_entertainment);
			adequation += Mathf.Abs (data.Target_age - MarketData.market_weight.age);
			adequation += Mathf.Abs (data.Target_sex - MarketData.market_weight.sex);
			adequation /= 4f;
			adequation = 1f - adequation;

            float percent_views_add = 1 + Game.instance.GetEngine().lifeObjectives.GetPerkPowerup(LifeObjectivesDAO.Recompensas.PercentageVideoViews);
            

            // Organic gain: perk × audience × fit × delta_time × √(absolute score) × 5, then
            // scaled by the talent modifier.
            float views_add = percent_views_add * (inc_audience * adequation * delta_time) * Mathf.Pow(getAbsoluteScore( data ), 0.5f) * 5;

            float modifier_percent = GetModifyPercentTalent();
            views_add *= modifier_percent;

            // Organic views are scaled by promote and by the graph value as a percentage; both
            // parts are truncated separately, so Views_organic and Views_subcribers grow by the
            // same amount as Views.
            long totalViews = (long)(promote * views_add * (views_graf.current_value / 100f)) + (long)subsViews;
            data.Views_organic += (long)(promote * views_add * (views_graf.current_value / 100f));
            data.Views_subcribers += (long)subsViews;
            num_views_last_three_hours += totalViews;
			data.Views += totalViews;

			// Mlike = ratio^0.2 and LikeDislikeFactor = |Mlike − 0.5| + 0.5, which lies in 0.5..1;
			// a ratio of 1 gives Mlike 1, factor 1 and no dislikes.
			float powerLikeFactor = 0.2f;
			float Mlike = 0f;
			if (data.Like_ratio >= 0)
				Mlike = Mathf.Pow (data.Like_ratio, powerLikeFactor);
			float Mdislike = 1f - Mlike;
			if (Mdislike < 0) Mdislike = 0;
			float LikeDislikeFactor = Mathf.Abs(Mlike - 0.5f) * 2f * 0.5f + 0.5f;

            // Likes and dislikes are recomputed from total views each tick, around 1% of views,
            // plus the comment likes and dislikes.
            data.Likes = ((int)(LikeDislikeFactor * data.Like_ratio * data.Views * 0.01f)) + videoComments.comment_likes;
            data.Dislikes = ((int)Mathf.Max(0, LikeDislikeFactor * Mdislike * data.Views * 0.01f)) + videoComments.comment_dislikes;

            float likeMod = CalculeTalentLikeModifier();
			data.Likes += (int)(data.Likes * likeMod);
			//Subs
			float x = data.Like_ratio - 0.5f;
			// Subscribers = organic views × (like ratio − 0.5) / subscriber factor, so a ratio
			// below 0.5 gives a negative count. Example: 10,000 organic views, ratio 0.8, level 1
			// give 10,000 × 0.3 / 0.9 ≈ 3,333 before the two modifiers.
			float num = data.Views_organic * x / getNewSubscribersPerViewsFactor();

			num *= CalculeTalentSubsModifier();
            num *= CalculeChannelSubsModifier();

            long prevSubs = data.Subscribers;
			data.Subscribers = (long)(num);


            // Money follows the new view total.
            CalculateVideoMoney();
			if (progress_values == null)
				progress_values = new List<int> ();

			// Progress slots are sixths of a day from Start_phase_time: 0.5 elapsed gives slot 3.
			// A new slot records the current totals as baselines and at most one slot is appended
			// per tick; the value is written only when the index falls inside the list.
			int indx = (int)(getPhaseElapsedTime (current_time) * 6f); // 1/6 Days
			if (progress_values.Count < indx + 1) {
				//Add progress val
				data.Last_total_views = data.Views;
				progress_values.Add (0);
                data.Last_subscribers_views = (long)data.Subscribers_views;
                if(progress_values_subs != null)
                    progress_values_subs.Add(0);

            }

            if (indx < progress_values.Count && indx >= 0)
            {
                progress_values[indx] = ((int)(data.Views - data.Last_total_views));
                if(progress_values_subs != null)
                    progress_values_subs[indx] = ((int)(data.Subscribers_views - data.Last_subscribers_views));
            }

			// The graph advances after its current value has been used for this tick's views.
			views_graf.Update( delta_time );

            // The counter starts at 5 and resets to 8 after a save, so the first save comes on the
            // seventh live tick and then every ninth; the channel is saved with the video.
            if(timeSaveCount < 0)
            {
                Save();
			    channel.Save ();
                timeSaveCount = 8;
            }
            timeSaveCount--;
			
		} else {
            // Once the live condition fails, the ended step sets status to Ended, so the
            // dispatcher stops calling this method.
            UpdateEndedState(current_time);

		}
	}

    /// <summary>
    /// Sets and logs the status; nothing is saved here.
    /// </summary>
    public void SetAsCanceled()
    {
        status = EState.Canceled;
        Debug.Log("cambiando status:" + status);
    }

	void UpdateEndedState( float current_time ) {

		// Closes the published phase: money is recalculated, the video's subscribers are split
		// across the channel's audience segments, channel history and crowdfunding are updated,
		// everything is saved and listeners are notified.
		status = EState.Ended;
		Debug.Log( "cambiando status:" + status );
		//Calcule money
		channel = ChannelDAO.getChannel (data.Id_channel);
		CalculateVideoMoney ();

		float numSex = 0;
		float numSerious = 0;
		float numAge = 0;
		float numKnow = 0;

		// Sum of closeness over the five segments for each dimension, used as the divisor below.
		for (int i = 0; i < 5; i++) {

			numSerious += (1f - Mathf.Abs(MarketData.reference_values[i] - data.Target_serious_humour));
            numKnow += (1f - Mathf.Abs(MarketData.reference_values[i] - data.Target_knowledge_entertainment));
			numAge += (1f - Mathf.Abs(MarketData.reference_values[i] - data.Target_age));
			numSex += (1f - Mathf.Abs(MarketData.reference_values[i] - data.Target_sex));
		}

		// Each segment receives subscribers in proportion to its closeness, rounded: weights 0.8
		// and 0.2 out of a total of 1.0 give 80 and 20 of 100 subscribers. Negative subscriber
		// counts are split the same way.
		for (int i = 0; i < 5; i++) {

            if (numSerious > 0)
                ChannelDAO.incChannelSerious(channel, i, (int)Mathf.Round((1f - Mathf.Abs(MarketData.reference_values[i] - data.Target_serious_humour)) * data.Subscribers / numSerious));
            
            if (numKnow > 0 )
                ChannelDAO.incChannelKnow(channel, i, (int)Mathf.Round((1f - Mathf.Abs(MarketData.reference_values[i] - data.Target_knowledge_entertainment)) * data.Subscribers / numKnow));

            if (numAge > 0)
                ChannelDAO.incChannelAge(channel, i, (int)Mathf.Round((1f - Mathf.Abs(MarketData.reference_values[i] - data.Target_age)) * data.Subscribers / numAge));

			if ( numSex > 0)
				ChannelDAO.incChannelSex (channel, i, (int)Mathf.Round ((1f - Mathf.Abs (MarketData.reference_values[i] - data.Target_sex)) * data.Subscribers / numSex));
		}

		//Video Quality
		float moral_video_quality = 0f;
		// Quality in -1..1: 75 likes and 25 dislikes give 0.5.
		if ( ( data.Likes + data.Dislikes ) > 0)
			moral_video_quality = (data.Likes - data.Dislikes) / (float)(data.Likes + data.Dislikes);

        long numSubscribersPrev = data.Subscribers;
        if (channel.Subscribers > 0)
        {
        }

        // The channel stores this video's date and views and counts one more video.
        channel.Last_video_date = current_time;
        channel.Last_video_views = data.Views;
        channel.Num_videos++;

        channel.Save ();


        if (Engine.Get().progress.CheckProgressElement(ProgressController.ProgressElement.ActividadParaLaCaridad))
        {
            float yp = channel.Status / 100f;

            // Crowdfunding only after the ActividadParaLaCaridad progress element: total
            // subscribers^0.2 × status / 100 × 2.5, so 100,000 subscribers at status 50 give 10 ×
            // 0.5 × 2.5 = 12.5.
            data.Money_crowdfunding = Mathf.Pow(ChannelDAO.total_subscribers, 0.2f) * yp * 2.5f; 
        }
        else
        {
            data.Money_crowdfunding = 0;

        }
        //Save everything
        Save ();

        // The subclass trending feedback runs after the save, then network listeners are notified.
        RetroAlimentarTrending();

        var up = new EventUpdateNewNetwork();
        EventMessagingManager.TriggerEvent(up);

		//If user is on house patch state because he can improve seen stats
		if (Loader.IsInHouse () && UIController.instance.uiGame.uiBoxVideos.FindBoxVideo (data.Id) == null) {
			// Inside the house with no UI box for this video, NextStep moves it from Ended to
			// Reward at once.
			Debug.Log ("VideoMaker.UpdateEndedState -> no video in UI, going directly to Finis State");
			NextStep ();
		}
    }

	/// <summary>
	/// Fraction of Render_time done, clamped to 0..1, while rendering; every other status reports
	/// 1.
	/// </summary>
	public float getRenderProgress( float current_time ) {
		if (status == EState.Rendering) {
			float total_render = data.Rendered_time / data.Render_time;

			if (total_render < 0) total_render = 0;
			if (total_render > 1) total_render = 1;

			return total_render;
		}

		return 1;//Render completed
	}

	/// <summary>
	/// 0 while rendering, the clamped fraction while uploading and 1 in every other status,
	/// including those before rendering.
	/// </summary>
	public float getUploadingProgress( float current_time ) {

		if (status == EState.Rendering) {
			return 0; //Render not completed
		} else if (status == EState.Uploading) {
			float total_upload = data.Uploaded_time / data.Upload_time;

			if (total_upload < 0) total_upload = 0;
			if (total_upload > 1) total_upload = 1;

			return total_upload;
		}

		return 1;//Upload completed
	}

	/// <summary>
	/// True for any state from Rendering onward in enum order, which includes Pending, WaitingNeeds
	/// and Canceled; false for null.
	/// </summary>
	public static bool IsVideoPublished( VideoMaker v ) {
        if (v == null)
        {
            return false;
        }
        return ( v.status != EState.None && v.status != EState.Thinking && v.status != EState.Recording && v.status != EState.Editing );
	}

    /// <summary>
    /// False only for Thinking, Recording, Editing and WaitingNeeds.
    /// </summary>
    public static bool CanCreateNewVideo(EState _state)
    {
        return (_state == EState.None || _state == EState.Uploading || _state == EState.Rendering ||
            _state == EState.Pending || _state == EState.Published || _state == EState.Ended ||
            _state == EState.Reward || _state == EState.Finish || _state == EState.Comments ||
            _state == EState.Canceled);
    }

    public static bool IsVideoPostProducing( EState _state ) {
        return (_state == EState.Rendering || _state == EState.Uploading);
    }

    /// <summary>
    /// Needs both a collaboration type and a set collaborator.
    /// </summary>
    public bool IsWithFriend() {
        return ((videoType == VideoMaker.VideoType.Duet || 
            videoType == VideoMaker.VideoType.Live_GamingWFriends ||
                videoType == VideoMaker.VideoType.CocinandoCon ||
                videoType == VideoMaker.VideoType.Interview) && collaborator != null);
    }

	/// <summary>
	/// Automatic recording and edition both take a fixed 0.5.
	/// </summary>
	public float GetTimeRecordingAutomatic() {
		return 0.5f;
	}

	public float GetTimeEditionAutomatic() {
		return 0.5f;
	}

	/// <summary>
	/// Fills scores for a video made without clips, from random fractions of the best possible
	/// score and the skills of the record's youtuber.
	/// </summary>
	public void SetScoreVideoAutomatic() {
		//generates video based on the Collab youtuber skill level, some part of the score is the younber level

		YoutuberController Colab = YoutuberDAO.GetYoutuberController(data.Id_youtuber);
        int max_clips = GetMaxClips();
        max_clips = Mathf.Clamp(max_clips, 1, 7);
        int numChannelLevel = (int)getYoutuberChannelLevel();
        long Best_skill_score = CardsDAO.GetBestSkillScore(numChannelLevel, max_clips);

        float ChannelLevel = Engine.Get().youtuber.mainLevel;
        float colabLevel = Colab.mainLevel;

        // Clip count is the average level times a random 0.5..0.8, truncated and at least 3:
        // levels 10 and 6 give 8 × 0.5..0.8, so 4 to 6 clips.
        data.Num_clips = (int)Mathf.Min(((ChannelLevel + colabLevel) / 2) * Random.Range(0.5f, 0.8f));
        if (data.Num_clips< 3)
            data.Num_clips = 3; //more that 3 clips

        float averageLevel = (ChannelLevel + colabLevel) / 2;
        float micBonus = (GetMicFilterBonus((int)data.Mic_filter) + GetMicDirectionBonus((int)data.Mic_recording)) ;
        float gfxBonus = (GetResolutionBonus((int)data.Cam_resolution)) ;

		// Puzzle points are drawn within 15 of the average level, never below 0.
		data.Puntos_puzzle_edicion = (long)(GetAutoRandom(averageLevel, 15f));
		
        // Each attribute is the best possible score times a random factor; video and audio use a
        // lower range and add their equipment bonuses.
        data.Score_script =  (Best_skill_score *  Random.Range(0.5f, 1.1f));
        data.Score_acting =  (Best_skill_score *  Random.Range(0.5f, 1.1f));
        data.Score_video =  (Best_skill_score * Random.Range(0.4f, 1.0f)) + gfxBonus;
        data.Score_audio =  (Best_skill_score *  Random.Range(0.4f, 1.0f)) + micBonus;
        data.Score_edition =  (Best_skill_score *  Random.Range(0.5f, 1.1f));

        // Totals are weighted by the youtuber's skills as in calculateEditionScore; Absolute_score
        // is not updated here.
        float final_script = Colab.scripting * data.Score_script;
        float final_acting = Colab.acting * data.Score_acting;
        float final_social = Colab.effects * data.Score_video;
        float final_humour = Colab.sound * data.Score_audio;
        float final_fight = Colab.editing * data.Score_edition;

		//Totals
		data.Total_score_contents = final_acting + final_script;
		data.Total_score_quality = final_social + final_humour;
		data.Total_score_edition = final_fight;
            
		// Energy is drawn between 60 and 100.
		data.Energy_points = (long)(GetAutoRandom(80f, 20f));
        // Times follow the calculateEditionScore formulas without effects: 0.5 per clip divided by
        // pc_data, and 0.1 per clip divided by the house's internet value.
        data.Render_time = data.Num_clips * 0.5f / pc_data  * (100f / Engine.seconds_per_day_default);
        data.Upload_time = (data.Num_clips * time_upload_per_clip * (100f / Engine.seconds_per_day_default) / (HouseData.internet[Game.instance.GetEngine ().current_house]));
		data.Status = (int)status;
	}

	/// <summary>
	/// Uniform value within d of b with the lower bound clamped at 0: (80, 20) gives 60..100 and
	/// (5, 15) gives 0..20.
	/// </summary>
	protected float GetAutoRandom(float b, float d ) {
		return Random.Range (Mathf.Max( b - d, 0f ), b + d);
	}

    /// <summary>
    /// Published videos (Publish_date above 0) of a channel, highest id first; any non-positive
    /// maxResults is passed to FillData as -1.
    /// </summary>
    public static DAO.Videos GetVideosDone(long channelId, int maxResults = -1)
    {
		int maxResultsInt = -1;
		if (maxResults > 0) {
			maxResultsInt = maxResults;
		}

        Videos videos = new Videos();
		videos.FillData(
			delegate(Video o)
            {
				return o.Id_channel == channelId &&
                    o.Publish_date > 0;
            },
			delegate(Video p1, Video p2) {
				int retVal = p2.Id.CompareTo (p1.Id);
				return retVal; },
			maxResultsInt, false
		);

        return videos;
    }

    /// <summary>
    /// Same ordering, for videos published strictly after minDate, with -1 passed as the limit.
    /// </summary>
    public static DAO.Videos GetVideosDoneSinceDate(long channelId, float minDate)
    {
        Videos videos = new Videos();
        videos.FillData(
            delegate (Video o)
            {
                return o.Id_channel == channelId &&
                    o.Publish_date > minDate;
            },
            delegate (Video p1, Video p2) {
                int retVal = p2.Id.CompareTo(p1.Id);
                return retVal;
            },
            -1, false
        );

        return videos;
    }


    /// <summary>
    /// Published videos of the channel made by youtubers other than youtuberId, highest id first.
    /// </summary>
    public static DAO.Videos GetVideosDoneFromCollaborators(long channelId, long youtuberId)
    {
        Videos videos = new Videos();
		videos.FillData(
			delegate(Video o)
            {
				return o.Id_channel == channelId &&
                    o.Id_youtuber != youtuberId &&
                    o.Publish_date > 0;
            },
			delegate(Video p1, Video p2) {
				int retVal = p2.Id.CompareTo (p1.Id);
				return retVal; },
			-1, false
		);

        return videos;


    }

    /// <summary>
    /// Notifies the narrative of the video end, then lets the story factory create VideoEnd
    /// stories.
    /// </summary>
    public static void CheckEngineStuff_EndVideo()
    {
		Engine.Get().narrativa.OnVideoEndEvent ();
        Engine.Get().storyFactory.CheckCreateStories(Story.StoryEvent.VideoEnd);
    }

    /// <summary>
    /// Deletes every stored video row with this id.
    /// </summary>
    public static void DeleteVideoFromDatabase(long idVideo)
    {
        DAOExcel.Video.DeleteData(o => o.Id == idVideo);
    }

}
