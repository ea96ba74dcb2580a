/*
 * Models a cooking-channel video made from one recipe and up to two utensils. It turns those items
 * into interest, trending values, subscriber and talent multipliers, company actions and viewer
 * comments. The full constructor stores the items and writes their ids into data.Extra_id,
 * Extra_id2 and Extra_id3, which LoadSpecific reads back to restore them. It also derives audience
 * targets from the recipe's gastronomy. getInterestSpecific scores the video from how many earlier
 * videos the channel made on the same recipe per type, and the static getVideoComboAdequation
 * applies similar rules to return a -1/0/1 hint rating. loadBaseTrending fills Starting_trending_1
 * and Starting_trending_2, which generateTrendingComments reads, so trending must be loaded before
 * those comments are generated.
 */
using System.Collections.Generic;
using System.Linq;

using DAO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Cooking specialisation of VideoMaker; the three public item fields are what the interest,
/// trending, reward and comment formulas read, and their ids are what gets persisted in data.
/// </summary>
public sealed class VideoMakerCocina : VideoMaker
{
    /// <summary>
    /// Recipe the video is about; its Id is saved as data.Extra_id, and the formulas read its video
    /// counts, Trending_current, Valoracion and Id_gastronomia.
    /// </summary>
    public Cocina_receta       receta;
    /// <summary>
    /// First utensil, saved as Extra_id2; technique videos compare earlier videos by this id, and
    /// skill, trending and trending-comment lookups all read it.
    /// </summary>
    public Cocina_utensilio_data utensilio1;
    /// <summary>
    /// Second utensil, saved as Extra_id3; only the non-technique trending, reward, skill-list and
    /// adequation-comment code reads it.
    /// </summary>
    public Cocina_utensilio_data utensilio2;


    // Para saber cual de los tacticos del receta.
    private int tacticNum = 0;


    //-----------------------
    //	Defaults::::
    //-----------------------

    const int CONSEJO_CULINARIO_INT_BASE = 70;
    const int CONSEJO_CULINARIO_MAX_VIDS_PENAL = 60;
    /// <summary>
    /// Subtracted per earlier video of the same type on the recipe in the id 17 branch: with 3
    /// earlier videos and no Receta video, 70 - 3*10 = 40.
    /// </summary>
    const int CONSEJO_CULINARIO_REPEAT_PENAL = 10;
    const int CONSEJO_CULINARIO_BONUS = 30;

    /*Explicar Receta:
    Base Interés: 100
    Explicar 1 vez la receta: - 20
    Explicar 2 veces la receta: -40
    Explicar 3 veces la receta: -60
    Explicar 4 veces la receta: -80 -> Nada más.
     */

    const int EXPLICAR_RECETA_INT_BASE = 100;
    const int EXPLICAR_RECETA_MAX_VIDS_PENAL = 80;
    /// <summary>
    /// Subtracted per earlier video of any type on the recipe in the id 18 branch, floored at 0:
    /// two earlier videos give 100 - 2*20 = 60.
    /// </summary>
    const int EXPLICAR_RECETA_VIDEOS_PENAL = 20;

    /*Kyaraben:
    Base Interés: 60
    Si ha hecho consejo + speed cook + explicar rec: + 40.
    Si no ha hecho uno de los 3 : -20
    */
    const int KYARABEN_INT_BASE = 60;
    const int KYARABEN_MAX_VIDS_PENAL = 60;
    /// <summary>
    /// Added to the base of 60 when the recipe already has ConsejoCulinario, SpeedCook and Receta
    /// videos, giving 100.
    /// </summary>
    const int KYARABEN_BONUS = 40;
    /// <summary>
    /// Subtracted once for each of those three types that has no video yet, so missing all three
    /// gives 60 - 3*20 = 0.
    /// </summary>
    const int KYARABEN_VIDEOS_PENAL = 20;

    /*Speed Cook
    Cock with me: 30 Interés
    Si ha hecho Explicar receta: +60
    Si no ha hecho Explicar receta: -25 -> no incentivar receta.
    */
    const int SPEED_COOK_INT_BASE = 30;
    const int SPEED_COOK_MAX_VIDS_PENAL = 30;

    /// <summary>
    /// With at least one Receta video on the recipe the id 20 branch scores 30 + 60 = 90.
    /// </summary>
    const int SPEED_COOK_BONUS = 60;
    /// <summary>
    /// Without a Receta video the same branch scores 30 - 25 = 5.
    /// </summary>
    const int SPEED_COOK_VIDEOS_PENAL = 25;

    const int MENU_INT_BASE = 60;
    const int MENU_MAX_VIDS_PENAL = 60;
    /// <summary>
    /// Added when the recipe has at least two ConsejoCulinario videos and one Receta video, giving
    /// 60 + 40 = 100.
    /// </summary>
    const int MENU_BONUS = 40;
    /// <summary>
    /// Subtracted per missing prerequisite out of the three required videos; one tip video and no
    /// Receta video leave two missing, so 60 - 2*20 = 20.
    /// </summary>
    const int MENU_VIDEOS_PENAL = 20;

    const int COCINANDO_CON_INT_BASE = 30;
    const int COCINANDO_CON_MAX_VIDS_PENAL = 50;

    const int COCINANDO_CON_RANK_MULT = 1;

    /// <summary>
    /// Bonus on top of the base 30, picked by rank difference in buckets of width 2 starting at
    /// -10; bucket i covers rankdif below -10 + 2*(i+1), and the last entry (90) also covers 12 and
    /// above.
    /// </summary>
    int[] COCINANDO_CON_RANK_BONUS = new int[]{0, 10, 20, 25, 30, 30, 40, 50, 60, 70, 90};

    /*Repasando Tecnica
    Interés Base: 40
    Bonus Base Interés por elemento
    */
    const int REPASANDO_INT_BASE = 40;
    /// <summary>
    /// Bonus by the index of the first matching technique video in the recent-videos list; the
    /// array length (5) also sets how many recent videos are fetched, and the last entry (30) is
    /// the no-match default.
    /// </summary>
    int[] REPASANDO_DIST_BONUS = new int[]{-30, 0, 15, 25, 30};
    /// <summary>
    /// Lower and upper skill bounds per house, indexed by Engine.Get().current_house; both arrays
    /// have six entries, so the house index must be 0 to 5.
    /// </summary>
    int[] REPASANDO_NIVELES_CASAS_MIN = new int[] { 4, 8, 16, 24, 32, 40 };
    int[] REPASANDO_NIVELES_CASAS_MAX = new int[] { 10, 18, 26, 32, 40, 100 };
    /// <summary>
    /// Multiplied by the house index, so house 0 earns nothing and house 3 earns 15.
    /// </summary>
    const int REPASANDO_BONUS_POR_CASA = 5;

    /// <summary>
    /// Leaves receta and both utensils null; LoadSpecific can fill them later from the saved Extra
    /// ids.
    /// </summary>
    public VideoMakerCocina () : base ()
    {
    }

    public VideoMakerCocina (VideoType vType, int id_chanel, long yt_id) : base(vType, id_chanel, yt_id)
    {

    }

    /// <summary>
    /// Chains to the three-argument constructor first, then fixes channel type and state, stores
    /// the items and records their ids before anything reads data.
    /// </summary>
    public VideoMakerCocina (VideoType vType, int id_chanel, long yt_id, Cocina_receta _receta, Cocina_utensilio_data _utensilio1, Cocina_utensilio_data _utensilio2) : this (vType, id_chanel, yt_id)
    {
        this.channelType = ChannelDAO.ChannelType.Cocina;
        this.status = EState.None;
        Debug.Log("cambiando status:" + this.status);
        this.receta = _receta;
        this.utensilio1 = _utensilio1;
        this.utensilio2 = _utensilio2;

        // Datos extra de exclusividad del video.
        this.data.Extra_id = this.receta != null ? this.receta.Id : 0;
        this.data.Extra_id2 = this.utensilio1 != null ? this.utensilio1.Id : 0;
        this.data.Extra_id3 = this.utensilio2 != null ? this.utensilio2.Id : 0;

        // Must follow the receta assignment, because loadTarget reads the recipe's gastronomy to
        // set the audience targets.
        this.loadTarget ();
        this.data.Id_youtuber = yt_id;
        // The youtuber is looked up from the id just written into data.
        this.youtuber = YoutuberDAO.GetYoutuber (this.data.Id_youtuber);

        // videoComments is built last, from data that already holds the Extra ids and targets.
        videoComments = new VideoComments(data);
    }

    /// <summary>
    /// Nothing extra to save: the item ids are already in data's Extra fields, written by the
    /// constructor.
    /// </summary>
    public override void SaveSpecific ()
    {
    }

    /// <summary>
    /// Restores items from the saved Extra ids; an id of 0, which the constructor writes for a null
    /// item, leaves that field unchanged.
    /// </summary>
    public override void LoadSpecific ()
    {
        if (this.data.Extra_id > 0)
            this.receta = DAOExcel.Cocina_receta.getByid (this.data.Extra_id);
        if (this.data.Extra_id2 > 0)
            this.utensilio1 = DAOExcel.Cocina_utensilio_data.getByid (this.data.Extra_id2);
        if (this.data.Extra_id3 > 0)
            this.utensilio2 = DAOExcel.Cocina_utensilio_data.getByid (this.data.Extra_id3);
    }

    /// <summary>
    /// Rates choosing vType for id_item as 1, -1 or 0 against the current channel's history; a
    /// nonzero result is returned only when ChannelDAO.existsHint confirms the matching hint id and
    /// sign, otherwise control falls through to 0.
    /// </summary>
    public static int getVideoComboAdequation (VideoMaker.VideoType vType, long id_item) 
    {
        // Repeat limit per item for this type, taken from the type's data row.
        long MAX_VIDEOS_REPEAT = VideoMaker.GetVideoTypeDAO(vType).Max_videos_per_item;
        // Videos of exactly this type the current channel has already made on this item.
        int numVideos = ChannelDAO.GetNumberVideosDone(ChannelDAO.getChannel().Id, id_item, vType);
        if (vType == VideoMaker.VideoType.ConsejoCulinario)
        {
            // At or past the repeat limit only a negative rating is possible.
            if (numVideos >= MAX_VIDEOS_REPEAT) {
                if (ChannelDAO.existsHint(23, -1, UICommentBox.CommentHintType.Video))
                    return -1;
            }
            else {
                // A tip is rated positively once the item already has a Receta video, negatively
                // otherwise.
                int numRecetVideos = ChannelDAO.GetNumberVideosDone(ChannelDAO.getChannel().Id, id_item, VideoMaker.VideoType.Receta);
                if (numRecetVideos > 0) {
                    if (ChannelDAO.existsHint(24, 1, UICommentBox.CommentHintType.Video))
                        return 1;
                }
                else {
                    if (ChannelDAO.existsHint(24, -1, UICommentBox.CommentHintType.Video))
                        return -1;
                }
            }
        }
        else if (vType == VideoMaker.VideoType.Receta)
        {
            if (numVideos >= MAX_VIDEOS_REPEAT) {
                if (ChannelDAO.existsHint(25, -1, UICommentBox.CommentHintType.Video))
                    return -1;
            }
            else {
                // This count covers every video type on the item, so any earlier video makes this
                // choice negative.
                int numRecetVideos = ChannelDAO.GetNumberVideosDonePerEntity(ChannelDAO.getChannel().Id, id_item);
                if (numRecetVideos == 0) {
                    if (ChannelDAO.existsHint(26, 1, UICommentBox.CommentHintType.Video))
                        return 1;
                }
                else {
                    if (ChannelDAO.existsHint(26, -1, UICommentBox.CommentHintType.Video))
                        return -1;
                }
            }
        }
        else if (vType == VideoMaker.VideoType.Kyaraben)
        {
            if (numVideos >= MAX_VIDEOS_REPEAT) {
                if (ChannelDAO.existsHint(27, -1, UICommentBox.CommentHintType.Video))
                    return -1;
            }
            else {
                int[] numRecetVideos = new int[3];
                VideoMaker.VideoType[] types = new VideoType[3] { VideoMaker.VideoType.ConsejoCulinario, VideoMaker.VideoType.SpeedCook, VideoMaker.VideoType.Receta };
                numRecetVideos[0] = ChannelDAO.GetNumberVideosDone(ChannelDAO.getChannel().Id, id_item, types[0]);
                numRecetVideos[1] = ChannelDAO.GetNumberVideosDone(ChannelDAO.getChannel().Id, id_item, types[1]);
                numRecetVideos[2] = ChannelDAO.GetNumberVideosDone(ChannelDAO.getChannel().Id, id_item, types[2]);
                // Positive only when all three prerequisite types have at least one video; a
                // single missing type leads to the negative hint.
                if (numRecetVideos[0] != 0 && numRecetVideos[1] != 0 && numRecetVideos[2] != 0) {
                    if (ChannelDAO.existsHint(28, 1, UICommentBox.CommentHintType.Video))
                        return 1;
                }
                else {
                    if (ChannelDAO.existsHint(28, -1, UICommentBox.CommentHintType.Video))
                        return -1;
                }
            }
        }
        else if (vType == VideoMaker.VideoType.SpeedCook)
        {
            if (numVideos >= MAX_VIDEOS_REPEAT) {
                if (ChannelDAO.existsHint(29, -1, UICommentBox.CommentHintType.Video))
                    return -1;
            }
            else {
                int numRecetVideos = ChannelDAO.GetNumberVideosDone(ChannelDAO.getChannel().Id, id_item, VideoMaker.VideoType.Receta);
                if (numRecetVideos > 0) {
                    if (ChannelDAO.existsHint(30, 1, UICommentBox.CommentHintType.Video))
                        return 1;
                }
                else {
                    if (ChannelDAO.existsHint(30, -1, UICommentBox.CommentHintType.Video))
                        return -1;
                }
            }
        }
        else if (vType == VideoMaker.VideoType.MenuDegustacion)
        {
            if (numVideos >= MAX_VIDEOS_REPEAT) {
                if (ChannelDAO.existsHint(31, -1, UICommentBox.CommentHintType.Video))
                    return -1;
            }
            else {
                int numCulinarioVideos = ChannelDAO.GetNumberVideosDone(ChannelDAO.getChannel().Id, id_item, VideoMaker.VideoType.ConsejoCulinario);
                int numRecetaVideos = ChannelDAO.GetNumberVideosDone(ChannelDAO.getChannel().Id, id_item, VideoMaker.VideoType.Receta);
                // Needs two tip videos and one Receta video for 1; when either is short, the tip
                // shortfall's hint is checked first.
                if (numCulinarioVideos >= 2 && numRecetaVideos >= 1) {
                    if (ChannelDAO.existsHint(32, 1, UICommentBox.CommentHintType.Video))
                        return 1;
                }
                else {
                    if (numCulinarioVideos < 2) {
                        if (ChannelDAO.existsHint(33, -1, UICommentBox.CommentHintType.Video))
                            return -1;
                    }
                    if (numRecetaVideos < 1) {
                        if (ChannelDAO.existsHint(34, -1, UICommentBox.CommentHintType.Video))
                            return -1;
                    }
                }
            }
        }
        else if (vType == VideoMaker.VideoType.CocinandoCon)
        {
            // Only the repeat limit is rated for this type.
            if (numVideos >= MAX_VIDEOS_REPEAT) {
                if (ChannelDAO.existsHint(35, -1, UICommentBox.CommentHintType.Video))
                    return -1;
            }
        }
        // Reached when no hint matched or the type has no rule here.
        return 0;
    }

    /// <summary>
    /// Chooses a formula by vTypeDAO.Id and saves explanatory comments to videoComments as a side
    /// effect; the id 23 branch returns directly, the others share the final clamp to 0.
    /// </summary>
    public override float getInterestSpecific ()
    {
        Debug.Log ("getInterestSpecific => " + this.vTypeDAO.Name);
        if (this.vTypeDAO.Id == 23)
        {
            // RepasandoTecnica
            List<Video> last_5_videos = ChannelDAO.GetLastVideos(this.data.Id_channel, REPASANDO_DIST_BONUS.Length);
            // Starts from the best case 40 + 30 = 70, kept when no recent video is a technique
            // video on this same first utensil.
            float interes = REPASANDO_INT_BASE + REPASANDO_DIST_BONUS[REPASANDO_DIST_BONUS.Length - 1];
            //Heartbreaker: Si ha hecho un repasando tecnica con ese mismo utensilio recientemente no aporta nada. Se le recomienda hacer 2-3 videos entremedio antes de repetir.
            int dist = 0;
            // The first recent technique video with the same Extra_id2, at index i, sets interest
            // to 40 + bonus[i]: index 0 gives 10, index 2 gives 55.
            for (int i = 0; i < last_5_videos.Count; ++i)
            {
                if (last_5_videos[i].Video_type == 23
                    && last_5_videos[i].Extra_id2 == this.data.Extra_id2)
                {
                    interes = REPASANDO_INT_BASE + REPASANDO_DIST_BONUS[i];
                    break;
                }
                // dist ends equal to the matching index, or to the number of videos fetched when
                // nothing matches.
                dist += 1;
            }

            string vtype = VideoMaker.GetVideoTypeName(VideoMaker.VideoType.RepasandoTecnica);
            string skillname = string.Empty;
            List<Cocina_utensilio_skill> utensilioSkills = getUtensilioSkillsFromVideo();
            // Skill name for the comments comes from the first utensil skill bonus and stays empty
            // if there is none.
            if (utensilioSkills.Count > 0 && utensilioSkills[0] != null)
            {
                skillname = UtensilioDAO.GetSkillName(utensilioSkills[0].Id_skill);
            }
            // dist 0-1 saves a bad comment, 2-3 a plain good one, 4 or more a good one that names
            // the type and skill.
            if (dist < 2)
            {
                videoComments.saveComment("cook_comment_video_bad_tool_0", 1, 1, vtype, "", "", -1, -1, VideoComments.CommentExtraInfoType.None);
            } else if (dist < 4)
            {
                videoComments.saveComment("cook_comment_video_good_tool_0", 1, 1, "", "", "", 1, -1, VideoComments.CommentExtraInfoType.None);
            } else
            {
                videoComments.saveComment("cook_comment_video_good_tool_0", 2, 2, vtype, "", skillname, 1, -1, VideoComments.CommentExtraInfoType.None);
            }

            // AdecuacionAlNivel: +5 por cada nivel.
            int level = Engine.Get().current_house;
            // Player's best skill tied to utensilio1, so technique videos need utensilio1 set.
            float skill_val = UtensilioDAO.getBestYoutuberSkillFromUtensilio(this.utensilio1.Id);
            // At house 2 the range is 16 to 26: a skill of 20 adds 5*2 = 10 with a good comment,
            // 12 saves the below-range comment and 30 the above-range one.
            if (skill_val >= REPASANDO_NIVELES_CASAS_MIN[level]
                && skill_val <= REPASANDO_NIVELES_CASAS_MAX[level])
            {
                interes += REPASANDO_BONUS_POR_CASA * level;
                videoComments.saveComment("cook_comment_video_good_tool_0", 3, 3, "", "", skillname, 1, -1, VideoComments.CommentExtraInfoType.None);
            } else if (skill_val < REPASANDO_NIVELES_CASAS_MIN[level])
            {
                videoComments.saveComment("cook_comment_video_bad_tool_0", 2, 2, "", "", skillname, -1, -1, VideoComments.CommentExtraInfoType.None);
            } else
            {
                videoComments.saveComment("cook_comment_video_bad_tool_0", 3, 3, "", "", skillname, -1, -1, VideoComments.CommentExtraInfoType.None);
            }
            
            return interes;
        }

        long MAX_VIDEOS_REPEAT = this.vTypeDAO.Max_videos_per_item;
        // Earlier videos of this same type on the recipe; every remaining branch compares it with
        // the repeat limit first.
        int numVideos = ChannelDAO.GetNumberVideosDone(this.data.Id_channel, (int)this.receta.Id, this.videoType);

        string recipeName = string.Empty;
        // recipeName only feeds comment text.
        if (this.receta != null)
            recipeName = this.receta.Name;

        float ret;
        // Past the limit this branch gives a flat 10; otherwise its starting value depends on
        // whether the recipe has a Receta video.
        if (this.vTypeDAO.Id == 17) 
        {
            if (numVideos >= MAX_VIDEOS_REPEAT) 
            {
                ret = 10;
                videoComments.saveComment("cook_comment_video_toomuch_tips_0", 1, 3,
                    LocaleManager.getLiteral(VideoMaker.GetVideoTypeName(videoType)), recipeName, "",
                    -1, -1, VideoComments.CommentExtraInfoType.VideoTypeAdecuationConsejoCulinarioNum);
            } else 
            {
                int numRecetVideos = ChannelDAO.GetNumberVideosDone(this.data.Id_channel, (int)this.receta.Id, VideoType.Receta);
                if (numRecetVideos > 0) 
                {
                    // With a Receta video the start is 100, minus 10 per earlier video of this
                    // type: 2 earlier give 80.
                    ret = EXPLICAR_RECETA_INT_BASE - numVideos * CONSEJO_CULINARIO_REPEAT_PENAL;
                    videoComments.saveComment("cook_comment_video_good_tips_0", 1, 3,
                        LocaleManager.getLiteral(VideoMaker.GetVideoTypeName(videoType)), recipeName, "",
                        1, -1, VideoComments.CommentExtraInfoType.VideoTypeAdecuationConsejoCulinarioNumRecetas);
                } else
                {
                    // Without one the start is 70: 2 earlier give 50.
                    ret = CONSEJO_CULINARIO_INT_BASE - numVideos * CONSEJO_CULINARIO_REPEAT_PENAL;
                    videoComments.saveComment("cook_comment_video_bad_tips_0", 1, 3,
                        LocaleManager.getLiteral(VideoMaker.GetVideoTypeName(videoType)), recipeName, "",
                        -1, -1, VideoComments.CommentExtraInfoType.VideoTypeAdecuationConsejoCulinarioNumRecetas);
                }
            }
        }
        else if (this.vTypeDAO.Id == 18) 
        {
            if (numVideos >= MAX_VIDEOS_REPEAT) 
            {
                videoComments.saveComment("cook_comment_video_toomuch_recipe_0", 1, 3,
                    MAX_VIDEOS_REPEAT.ToString(), LocaleManager.getLiteral(VideoMaker.GetVideoTypeName(videoType)), recipeName,
                    -1, -1, VideoComments.CommentExtraInfoType.VideoTypeAdecuationRecetaNum);
                // Past the limit the result is a flat 20 after the comment.
                ret = 20;
            } else 
            {
                // Counts earlier videos of every type on the recipe, not just this type.
                int numRecetVideos = ChannelDAO.GetNumberVideosDonePerEntity(this.data.Id_channel, (int)this.receta.Id);
                // Floored at 0, so five or more earlier videos give 0.
                ret = Mathf.Max(EXPLICAR_RECETA_INT_BASE - numRecetVideos * EXPLICAR_RECETA_VIDEOS_PENAL, 0);
                if (numRecetVideos == 0) 
                {
                    videoComments.saveComment("cook_comment_video_good_recipe_0", 1, 3,
                        LocaleManager.getLiteral(VideoMaker.GetVideoTypeName(videoType)), recipeName, "",
                        1, -1, VideoComments.CommentExtraInfoType.VideoTypeAdecuationRecetaNumVideos);
                } else 
                {
                    videoComments.saveComment("cook_comment_video_bad_recipe_0", 1, 3,
                        LocaleManager.getLiteral(VideoMaker.GetVideoTypeName(videoType)), recipeName, "",
                        -1, -1, VideoComments.CommentExtraInfoType.VideoTypeAdecuationRecetaNumVideos);
                }
            }
        }
        else if (this.vTypeDAO.Id == 19) 
        {
            if (numVideos >= MAX_VIDEOS_REPEAT) 
            {
                videoComments.saveComment("cook_comment_video_toomuch_kyaraben_0", 1, 3,
                    LocaleManager.getLiteral(VideoMaker.GetVideoTypeName(videoType)), recipeName, "",
                    -1, -1, VideoComments.CommentExtraInfoType.VideoTypeAdecuationKyarabenNum);
                ret = 0;
            } else 
            {
                int[] numRecetVideos = new int[3];
                VideoType[] types = new VideoType[3] { VideoMaker.VideoType.ConsejoCulinario, VideoMaker.VideoType.SpeedCook, VideoMaker.VideoType.Receta };
                numRecetVideos[0] = ChannelDAO.GetNumberVideosDone(this.data.Id_channel, (int)this.receta.Id, types[0]);
                numRecetVideos[1] = ChannelDAO.GetNumberVideosDone(this.data.Id_channel, (int)this.receta.Id, types[1]);
                numRecetVideos[2] = ChannelDAO.GetNumberVideosDone(this.data.Id_channel, (int)this.receta.Id, types[2]);
                if (numRecetVideos[0] != 0 && numRecetVideos[1] != 0 && numRecetVideos[2] != 0) 
                {
                    ret = KYARABEN_INT_BASE + KYARABEN_BONUS;
                    videoComments.saveComment("cook_comment_video_good_kyaraben_0", 1, 3,
                        LocaleManager.getLiteral(VideoMaker.GetVideoTypeName(videoType)), recipeName, "",
                        1, -1, VideoComments.CommentExtraInfoType.VideoTypeAdecuationKyarabenNumVideos);
                } 
                else 
                {
                    ret = KYARABEN_INT_BASE;
                    // Each missing type saves its own bad comment naming that type and costs 20,
                    // so one missing type gives 40.
                    for (int i = 0; i < numRecetVideos.Length; ++i) 
                    {
                        if (numRecetVideos[i] == 0) 
                        {
                            videoComments.saveComment("cook_comment_video_bad_kyaraben_0", 1, 3,
                                LocaleManager.getLiteral(VideoMaker.GetVideoTypeName(videoType)),
                                recipeName, LocaleManager.getLiteral(VideoMaker.GetVideoTypeName(types[i])),
                                -1, -1, VideoComments.CommentExtraInfoType.VideoTypeAdecuationKyarabenNumVideos);
                            ret -= KYARABEN_VIDEOS_PENAL;
                        }
                    }
                }
            }
        }
        else if (this.vTypeDAO.Id == 20) 
        {
            if (numVideos >= MAX_VIDEOS_REPEAT) 
            {
                videoComments.saveComment("cook_comment_video_toomuch_speedcook_0", 1, 3,
                    LocaleManager.getLiteral(VideoMaker.GetVideoTypeName(videoType)), recipeName, "",
                    -1, -1, VideoComments.CommentExtraInfoType.VideoTypeAdecuationSpeedCookNum);
                ret = 0;
            } else 
            {
                // The Receta count alone decides between 90 and 5, using the SPEED_COOK constants.
                int numRecetVideos = ChannelDAO.GetNumberVideosDone(this.data.Id_channel, (int)this.receta.Id, VideoType.Receta);
                if (numRecetVideos > 0) 
                {
                    videoComments.saveComment("cook_comment_video_good_speedcook_0", 1, 3,
                        LocaleManager.getLiteral(VideoMaker.GetVideoTypeName(videoType)), recipeName, "",
                        1, -1, VideoComments.CommentExtraInfoType.VideoTypeAdecuationSpeedCookNumVideos);
                    ret = SPEED_COOK_INT_BASE + SPEED_COOK_BONUS;
                } 
                else 
                {
                    videoComments.saveComment("cook_comment_video_bad_speedcook_0", 1, 3,
                        "", "", LocaleManager.getLiteral(VideoMaker.GetVideoTypeName(VideoType.Receta)),
                        -1, -1, VideoComments.CommentExtraInfoType.VideoTypeAdecuationSpeedCookNumVideos);
                    ret = SPEED_COOK_INT_BASE - SPEED_COOK_VIDEOS_PENAL;
                }
            }
        }
        else if (this.vTypeDAO.Id == 21) 
        {
            if (numVideos >= MAX_VIDEOS_REPEAT) 
            {
                videoComments.saveComment("cook_comment_video_toomuch_menu_0", 1, 3,
                    LocaleManager.getLiteral(VideoMaker.GetVideoTypeName(videoType)), recipeName, "",
                    -1, -1, VideoComments.CommentExtraInfoType.VideoTypeAdecuationMenuDegustacionNum);
                ret = 0;
            } else 
            {
                int numCulinarioVideos = ChannelDAO.GetNumberVideosDone(this.data.Id_channel, (int)this.receta.Id, VideoType.ConsejoCulinario);
                int numRecetVideos = ChannelDAO.GetNumberVideosDone(this.data.Id_channel, (int)this.receta.Id, VideoType.Receta);

                ret = MENU_INT_BASE;
                if (numCulinarioVideos >= 2 && numRecetVideos >= 1) 
                {
                    ret += MENU_BONUS;
                    string recipevtype = LocaleManager.getLiteral(VideoMaker.GetVideoTypeName(VideoType.ConsejoCulinario));
                    // The prerequisite named in the good comment is chosen by recipe id parity, so
                    // a given recipe always gets the same wording: even ids name Receta, odd ids
                    // ConsejoCulinario.
                    if (this.receta.Id % 2 == 0) 
                    {// No confiar en el RNG
                        recipevtype = LocaleManager.getLiteral(VideoMaker.GetVideoTypeName(VideoType.Receta));
                    }
                    videoComments.saveComment("cook_comment_video_good_menu_0", 1, 3,
                        LocaleManager.getLiteral(VideoMaker.GetVideoTypeName(videoType)), recipeName, recipevtype,
                        1, -1, VideoComments.CommentExtraInfoType.VideoTypeAdecuationMenuDegustacionNumVideos);
                } else 
                {
                    if (numCulinarioVideos < 2) 
                    {
                        videoComments.saveComment("cook_comment_video_bad_menu_0", 1, 3,
                            LocaleManager.getLiteral(VideoMaker.GetVideoTypeName(videoType)), recipeName,
                            LocaleManager.getLiteral(VideoMaker.GetVideoTypeName(VideoType.ConsejoCulinario)),
                            -1, -1, VideoComments.CommentExtraInfoType.VideoTypeAdecuationMenuDegustacionNumCulinarios);
                    }
                    if (numRecetVideos < 1) 
                    {
                        videoComments.saveComment("cook_comment_video_bad_menu_0", 1, 3,
                            LocaleManager.getLiteral(VideoMaker.GetVideoTypeName(videoType)), recipeName,
                            LocaleManager.getLiteral(VideoMaker.GetVideoTypeName(VideoType.Receta)),
                            -1, -1, VideoComments.CommentExtraInfoType.VideoTypeAdecuationMenuDegustacionNumRecetas);
                    }
                    // Each prerequisite is capped at its requirement, so 3 - count is the number
                    // still missing: 5 tips and no Receta give count 2 and 60 - 20 = 40.
                    int count = Mathf.Min(numCulinarioVideos, 2) + Mathf.Min(numRecetVideos, 1);
                    ret -= MENU_VIDEOS_PENAL * (3 - count);
                }
            }
        }
        else if (this.vTypeDAO.Id == 22) 
        {
            if (numVideos >= MAX_VIDEOS_REPEAT) 
            {
                videoComments.saveComment("cook_comment_video_toomuch_cookwith_0", 1, 1,
                    MAX_VIDEOS_REPEAT.ToString(), recipeName, "",
                    -1, -1, VideoComments.CommentExtraInfoType.VideoTypeAdecuationCocinandoConNum);
                // The -20 is raised to 0 by the clamp at the end of the method.
                ret = -20;
            } else 
            {
                Engine engine = Engine.Get();
                // The collaborator comes from the in-progress video with this data id; without one
                // rank stays 99 and collabName empty.
                VideoMaker currentVideo = engine.GetVideoInProgressByID(data.Id);
                int rank = 99;
                string collabName = string.Empty;
                if (currentVideo != null && currentVideo.collaborator != null)
                {
                    Youtuber collabYoutuber = YoutuberDAO.GetYoutuber(currentVideo.collaborator.GetID());
                    if(collabYoutuber != null)
                    {
                        rank = YoutuberDAO.GetRanking(collabYoutuber);
                        collabName = collabYoutuber.Name;
                    }
                }
                int playerRank = YoutuberDAO.GetRanking(Engine.Get().youtuber.data);
                // rankdif is the player's ranking number minus the collaborator's: player 20 and
                // collaborator 5 give 15, while the default 99 usually makes it strongly negative.
                int rankdif = playerRank - rank;

                int failStart = -10;
                ret = COCINANDO_CON_INT_BASE;
                // Stops at the first bucket whose bound -10 + 2*(i+1) exceeds rankdif: rankdif 5
                // stops at i = 7 for 30 + 50 = 80, rankdif -11 at i = 0 for 30; the else keeps the
                // top value 120 when no bucket matches.
                for (int i = 0; i < COCINANDO_CON_RANK_BONUS.Length; ++i)
                {
                    if(rankdif < failStart + (i+1)*2)
                    {
                        ret = COCINANDO_CON_INT_BASE + COCINANDO_CON_RANK_BONUS[i];
                        break;
                    } else 
                    {
                        ret = COCINANDO_CON_INT_BASE + COCINANDO_CON_RANK_BONUS[COCINANDO_CON_RANK_BONUS.Length - 1];
                    }
                }

                // Comment tiers use their own bounds: -10 or less bad, -9 to 2 neutral, above 2
                // good.
                if (rankdif <= -10)
                {
                    videoComments.saveComment("cook_comment_video_bad_cookwith_0", 1, 3,
                            LocaleManager.getLiteral(VideoMaker.GetVideoTypeName(videoType)),
                            recipeName, collabName,
                            -1, -1, VideoComments.CommentExtraInfoType.None);
                }
                else if (rankdif <= 2)
                {
                    videoComments.saveComment("cook_comment_video_neutral_cookwith_0", 1, 3,
                            LocaleManager.getLiteral(VideoMaker.GetVideoTypeName(videoType)),
                            recipeName, collabName,
                            1, -1, VideoComments.CommentExtraInfoType.None);
                }
                else
                {
                    videoComments.saveComment("cook_comment_video_good_cookwith_0", 1, 3,
                            LocaleManager.getLiteral(VideoMaker.GetVideoTypeName(videoType)),
                            recipeName, collabName,
                            2, -1, VideoComments.CommentExtraInfoType.None);
                }
            }
        } else {
            Debug.LogError("Calculando el Interest Especifico en canal cocina, no ha entrado en ningun tipo de Video!");
            // Unknown type ids log an error and fall back to a middle value of 50.
            ret = 50; // Para que no casque.
        }

        // Negative results such as the repeat penalty of the collaboration branch end as 0.
        if (ret < 0)
            ret = 0;
        return ret;
    }

    /// <summary>
    /// Returns 0 for every cooking video.
    /// </summary>
    public override int getChannelSpecificFilter()
    { // Que items se pueden subir y cuales no.
        return 0;
    }

    // Ganancias extra por utilizar un item de la empresa.
    protected override void setVideoCompanyRewards ()
    {
        // Gathers the company of each ingredient whose id is above 0 and of each utensil that is
        // set.
        List<int> comp_ids = new List<int>();
        if (this.receta != null) {
            if (this.receta.Id_ingrediente1 > 0)
                comp_ids.Add((int)IngredienteDAO.getById (this.receta.Id_ingrediente1).Id_companyia);
            if (this.receta.Id_ingrediente2 > 0)
                comp_ids.Add((int)IngredienteDAO.getById (this.receta.Id_ingrediente2).Id_companyia);
            if (this.receta.Id_ingrediente3 > 0)
                comp_ids.Add((int)IngredienteDAO.getById (this.receta.Id_ingrediente3).Id_companyia);
            if (this.receta.Id_ingrediente4 > 0)
                comp_ids.Add((int)IngredienteDAO.getById (this.receta.Id_ingrediente4).Id_companyia);
        }

        if (this.utensilio1 != null)
            comp_ids.Add((int)this.utensilio1.Id_companyia);

        if (this.utensilio2 != null)
            comp_ids.Add((int)this.utensilio2.Id_companyia);

        // Duplicates are removed so a company behind several items gets a single RecordVideo
        // action.
        List<int> comp_dis = comp_ids.Distinct ().ToList ();

        for (int i = 0; i < comp_dis.Count; ++i) {
            CompanyDAO.SetCompanyAction (CompanyDAO.CompanyAction.RecordVideo, comp_dis [i]);
        }
    }

    /// <summary>
    /// Lists the skill bonuses of utensilio1 followed by those of utensilio2; with both null the
    /// list is empty.
    /// </summary>
    public List<Cocina_utensilio_skill> getUtensilioSkillsFromVideo ()
    {
        List<Cocina_utensilio_skill> ret = new List<Cocina_utensilio_skill> ();
        if(this.utensilio1 != null)
        {
            ret = UtensilioDAO.getUtensilioSkillsBonus (this.utensilio1.Id);
        }
        if(this.utensilio2 != null){
            List<Cocina_utensilio_skill> utens_skills2 = UtensilioDAO.getUtensilioSkillsBonus (this.utensilio2.Id);
            for (int i = 0; i < utens_skills2.Count; ++i) {
                ret.Add (utens_skills2 [i]);
            }
        }

        return ret;
    }

    // Retorna la subida calculada al subir este video
    public float getUtensilioSkillIncrementFromVideo (Cocina_utensilio_skill utensilioSkill)
    {
        // Player's current level in the skill this utensil bonus targets.
        Youtuber_skill youtuberSkill = YoutuberSkillDAO.getYoutuberSkill (Engine.Get().youtuber.GetID(),(int)utensilioSkill.Id_skill);
        // Index 3 is used without a recipe; with one, the utensil's fit to the recipe gastronomy
        // decides it.
        int chefAdecuationIdx = 3;
        if (this.receta != null) {
            Cocina_utensilio_data util = UtensilioDAO.GetUtensilio (utensilioSkill.Id_utensilio);
            chefAdecuationIdx = UtensilioDAO.GetUtensilioGastronomiaAdecuation (util, this.receta.Id_gastronomia);
        }

        const float rec_inc_skill_mult = 1;
        float inc_skill = YoutuberSkillDAO.getCocinaSkillIncrement (utensilioSkill, youtuberSkill, chefAdecuationIdx);
        inc_skill *= rec_inc_skill_mult;
        // Technique videos multiply the gain by 5.
        if (this.data.Video_type == (int)VideoType.RepasandoTecnica)
            inc_skill *= 5;

        float skillhousecap = YoutuberSkillDAO.getSkillHouseCap();
        // Caps the gain at the house cap: amount 95, gain 10 and cap 100 give 5.
        if (youtuberSkill.Skill_amount + inc_skill > skillhousecap)
            inc_skill = skillhousecap - youtuberSkill.Skill_amount;

        return inc_skill;
    }

    /// <summary>
    /// Copies knowledge, humour, age and sex targets from the Gaming_genre row whose id equals the
    /// recipe's gastronomy id; a lookup exception is logged and leaves the targets unchanged.
    /// </summary>
    public override void loadTarget ()
    {
        Gaming_genre genre = null;
        if (this.receta != null) {
            try {
                genre = DAOExcel.Gaming_genre.getByid (this.receta.Id_gastronomia);
            } catch (System.Exception e) {
                Debug.LogError (e.Message + " -> " + e.StackTrace);
            }
        }
        if (genre != null) {
            this.data.Target_knowledge_entertainment = genre.Target_know_entertain;
            this.data.Target_serious_humour = genre.Target_serious_humor;
            this.data.Target_age = genre.Target_age;
            this.data.Target_sex = genre.Target_sex;
        }
    }

    /// <summary>
    /// Sets trending 1 from the recipe and trending 2 from the utensils, or from skill for
    /// technique videos; both are scaled by the same recipe trending percentage.
    /// </summary>
    public override void loadBaseTrending (float current_time)
    {
        float local_trending = 100;
        if(this.videoType != VideoType.RepasandoTecnica){
            local_trending = receta.Trending_current;
            // Non-technique videos average current trending with 30 + Valoracion*14: trending 60
            // and Valoracion 5 give (60 + 30 + 70) / 2 = 80.
            local_trending += 30 + receta.Valoracion * 20 * 0.7f;
            local_trending /= 2;
        }

        this.data.Starting_trending_1 = (long)local_trending;
        // Scaled as a percentage: 80 with a multiplier of 50 becomes 40.
        this.data.Starting_trending_1 = (long)(this.data.Starting_trending_1 * (DAOExcel.Game_balance.videomaker_trending_recipe_mult.Value / 100.0f));

        if (this.videoType == VideoType.RepasandoTecnica) 
        {
            float skill = UtensilioDAO.getBestYoutuberSkillFromUtensilio (utensilio1.Id);
            float skillcap = YoutuberSkillDAO.getSkillHouseCap();
            // A zero house cap is replaced by the skill itself, at least 1, so any skill of 1 or
            // more maps to 100 instead of dividing by zero.
            if (skillcap == 0)
                skillcap = Mathf.Max (1, skill);

            // Skill as a percent of the cap, clamped to 0..100: 30 of 60 gives 50.
            skill = Mathf.Clamp ((skill / skillcap) * 100, 0, 100);

            this.data.Starting_trending_2 = (long)skill;
        } else 
        {
            // Calculo de trending del instrumento.
            int adequation_chef_utensilio1 = UtensilioDAO.GetUtensilioGastronomiaAdecuation (utensilio1, this.receta.Id_gastronomia);
            int adequation_chef_utensilio2 = UtensilioDAO.GetUtensilioGastronomiaAdecuation (utensilio2, this.receta.Id_gastronomia);

            // Averages the two adequation indexes and multiplies by 20, so index 5 maps to 100 and
            // indexes 3 and 4 give 70.
            float avg_adequation = (float)(adequation_chef_utensilio1 + adequation_chef_utensilio2) / 2 * 20;// *20 -> 20 % * 5 adequation index.

            float skill1 = UtensilioDAO.getBestYoutuberSkillFromUtensilio (utensilio1.Id);
            float skill2 = UtensilioDAO.getBestYoutuberSkillFromUtensilio (utensilio2.Id);
            
            float skillcap = YoutuberSkillDAO.getSkillHouseCap();
            float skillcap2 = skillcap;
            // Each utensil's cap falls back separately when the house cap is zero.
            if (skillcap == 0)
                skillcap = Mathf.Max (1, skill1);
            if (skillcap2 == 0)
                skillcap2 = Mathf.Max (1, skill2);

            skill1 = ((float)skill1 / skillcap) * 100;
            skill1 = Mathf.Clamp (skill1, 0, 100);

            skill2 = ((float)skill2 / skillcap2) * 100;
            skill2 = Mathf.Clamp (skill2, 0, 100);

            float avg_skill = (float)(skill1 + skill2) / 2;

            float mix_adeq = DAOExcel.Game_balance_channels.cooking_instrument_influence_adeq.Value / 100.0f;
            float mix_skill = DAOExcel.Game_balance_channels.cooking_instrument_influence_skill.Value / 100.0f;
            // Weighted mix with percentage weights from the channel balance: weights 50 and 50
            // with adequation 70 and skill 50 give 60.
            this.data.Starting_trending_2 = (long)(mix_adeq * avg_adequation + mix_skill * avg_skill);
        }
        // Same percentage scaling as trending 1.
        this.data.Starting_trending_2 = (long)(this.data.Starting_trending_2 * (DAOExcel.Game_balance.videomaker_trending_recipe_mult.Value / 100.0f));
    }

    /// <summary>
    /// Scales recipe trending, 100 without a recipe, by 0.3 + 0.7 * Interest/100 and then by the
    /// recipe multiplier; trending 80 at interest 50 gives 80 * 0.65 = 52 before the multiplier.
    /// </summary>
    public override float loadSpecificTrending (float current_date)
    {
        float trending = 100;
        if (this.receta != null)
            trending = receta.Trending_current;

        trending *= 0.3f + 0.7f * (data.Interest / 100.0f);
        trending *= (DAOExcel.Game_balance.videomaker_trending_recipe_mult.Value / 100.0f);
        return trending;
    }

    /// <summary>
    /// Above 1 only with a recipe, Channel_type 3 and the GuruCocina talent unlocked: +5% per
    /// ConsejoCulinario video on the recipe, capped at +20%, so 3 videos give 1.15 and 6 give 1.2.
    /// </summary>
    public override float GetModifyPercentTalent ()
    {
        if (this.receta != null) {
            if (this.vTypeDAO.Channel_type == 3) {// Cocina
                if (Engine.Get ().talentController.talentTree.GetUnlockedValue (TalentTree.TalentType.GuruCocina)) {
                    // -> Cocinan con variedad y siempre guardan consejos y tambien logran mucho éxito con ello.
                    int numCulinarioVideos = ChannelDAO.GetNumberVideosDone (this.data.Id_channel, (int)this.receta.Id, VideoType.ConsejoCulinario);
                    int csmod = Mathf.Min (numCulinarioVideos * 5, 20);
                    return (float)(csmod + 100) / 100.0f;
                }
            }
        }

        return 1;
    }

    /// <summary>
    /// Reloads the recipe, adds Views / 1,000,000 to Trending_current, clamped to 0..100, and to
    /// Trending_date_change, then saves it; 2,500,000 views add 2.5. If the reload returns null,
    /// receta is left null.
    /// </summary>
    public override void RetroAlimentarTrending ()
    {
        if (this.receta != null) {
            this.receta = CocinaLibraryDAO.GetRecetaForID (this.receta.Id);
            if (this.receta != null) {
                const int trendingRetroFactor = 1000000;
                float video_trend = data.Views / (float)trendingRetroFactor;
                this.receta.Trending_current += video_trend;
                this.receta.Trending_current = Mathf.Clamp (this.receta.Trending_current, 0, 100);
                this.receta.Trending_date_change += video_trend;
                this.receta.Save ();
            }
        }
    }

    /// <summary>
    /// Returns 1 for every cooking video.
    /// </summary>
    public override float CalculeTalentLikeModifier ()
    {
        float mod = 1;

        return mod;
    }

    /// <summary>
    /// Saves one positive comment with the localized type name and recipe name.
    /// </summary>
    public override void generateGoodInterestComment() {
        if (this.receta == null) {return;}
        if (this.vTypeDAO.Id == 23) {return;}// Si es Repasando tecnica lo gestiona el propio bloque de comentario de tool con skill/tipo. Asi podemos usar distintas strings.
        
        // Si el interés es bueno se crean 1 de estos.
        videoComments.saveComment (
            "cook_comment_video_good_interest_0",
            1, 8,
            LocaleManager.getLiteral (VideoMaker.GetVideoTypeName (this.videoType)), this.receta.Name, "",
            1, -1, VideoComments.CommentExtraInfoType.None);
    }
    /// <summary>
    /// Negative counterpart of the good-interest comment, with the same arguments apart from the
    /// key and the -1 sign.
    /// </summary>
    public override void generateBadInterestComment() {
        if (this.receta == null) {return;}
        if (this.vTypeDAO.Id == 23) {return;}// Si es Repasando tecnica lo gestiona el propio bloque de comentario de tool con skill/tipo. Asi podemos usar distintas strings.
        
        // Si el interés es malo se crean 1 de estos.
        videoComments.saveComment (
            "cook_comment_video_bad_interest_0",
            1, 8,
            LocaleManager.getLiteral (VideoMaker.GetVideoTypeName (this.videoType)), this.receta.Name, "",
            -1, -1, VideoComments.CommentExtraInfoType.None);
    }

    /// <summary>
    /// Nothing here; the repeat-limit comments are saved inside getInterestSpecific.
    /// </summary>
    public override void generateTooMuchVideosComment() {
    }

    /// <summary>
    /// Reads the starting trending values, so loadBaseTrending must run first. Utensil trending
    /// above 90 gives a good comment and below 50 a bad one only once the channel type has 5
    /// videos; recipe trending above 75 or below 25 gives its comment. Both use utensilio1's name,
    /// so it must be set.
    /// </summary>
    public override void generateTrendingComments() {
        // Se genera si el trending de instrumento es bueno.
        if (this.data.Starting_trending_2 > 90) {
            videoComments.saveComment(
                "cook_comment_video_trending_tool_0",
                1, 1,
                "", UtensilioDAO.GetUtensilioName (this.utensilio1.Id), "",
                1, 0, VideoComments.CommentExtraInfoType.None);
        } else if (this.data.Starting_trending_2 < 50 && VideoMaker.GetVideosDone((int)Engine.GetChannelType()).Count >= 5) {
            // Se genera si el trending de instrumento es malo.
            videoComments.saveComment(
                "cook_comment_video_not_trending_tool_0",
                1, 1,
                "", UtensilioDAO.GetUtensilioName (this.utensilio1.Id), "",
                -1, 0, VideoComments.CommentExtraInfoType.None);
        }

        if (this.data.Starting_trending_1 > 75) {
            videoComments.saveComment(
                "cook_comment_video_trending_recipe_0",
                1, 1,
                UtensilioDAO.GetUtensilioName (this.utensilio1.Id), "", "",
                1, 0, VideoComments.CommentExtraInfoType.None);
        } else if (this.data.Starting_trending_1 < 25) {
            videoComments.saveComment(
                "cook_comment_video_not_trending_recipe_0",
                1, 1,
                UtensilioDAO.GetUtensilioName (this.utensilio1.Id), "", "",
                -1, 0, VideoComments.CommentExtraInfoType.None);
        }
    }

    /// <summary>
    /// For non-technique videos, rates each utensil's fit to the recipe gastronomy: below 2 saves
    /// the bad comment, 2-3 the neutral one, 4 or more the good one.
    /// </summary>
    public override void generateSpecificComments() {
        // Se genera un comentario de equipamiento adecuado/inadecuado para cada utensilio.
        if (this.videoType != VideoType.RepasandoTecnica) {
            // Equipamiento 1
            int utensilio1Adeq = UtensilioDAO.GetUtensilioGastronomiaAdecuation (this.utensilio1, this.receta.Id_gastronomia);
            if (utensilio1Adeq < 2) {
                videoComments.saveComment (
                    "cook_comment_video_bad_tool_adeq_0",
                    1, 5,
                    "", UtensilioDAO.GetUtensilioName (this.utensilio1.Id), "",
                    -1, -1, VideoComments.CommentExtraInfoType.Utensilio1GastronomiaAdecuation);
            } else if (utensilio1Adeq < 4) {
                videoComments.saveComment (
                    "cook_comment_video_neutral_tool_adeq_0",
                    1, 5,
                    "", UtensilioDAO.GetUtensilioName (this.utensilio1.Id), "",
                    -1, -1, VideoComments.CommentExtraInfoType.Utensilio1GastronomiaAdecuation);
            } else {
                videoComments.saveComment (
                    "cook_comment_video_good_tool_adeq_0",
                    1, 5,
                    "", UtensilioDAO.GetUtensilioName (this.utensilio1.Id), "",
                    1, -1, VideoComments.CommentExtraInfoType.Utensilio1GastronomiaAdecuation);
            }

            // Equipamiento 2
            int utensilio2Adeq = UtensilioDAO.GetUtensilioGastronomiaAdecuation (this.utensilio2, this.receta.Id_gastronomia);
            if (utensilio2Adeq < 2) {
                videoComments.saveComment (
                    "cook_comment_video_bad_tool_adeq_0",
                    1, 5,
                    "", UtensilioDAO.GetUtensilioName (this.utensilio2.Id), "",
                    -1, -1, VideoComments.CommentExtraInfoType.Utensilio2GastronomiaAdecuation);
            } else if (utensilio2Adeq < 4) {
                videoComments.saveComment (
                    "cook_comment_video_neutral_tool_adeq_0",
                    1, 5,
                    "", UtensilioDAO.GetUtensilioName (this.utensilio2.Id), "",
                    -1, -1, VideoComments.CommentExtraInfoType.Utensilio2GastronomiaAdecuation);
            } else {
                videoComments.saveComment (
                    "cook_comment_video_good_tool_adeq_0",
                    1, 5,
                    "", UtensilioDAO.GetUtensilioName (this.utensilio2.Id), "",
                    1, -1, VideoComments.CommentExtraInfoType.Utensilio2GastronomiaAdecuation);
            }
        }
    }

    /// <summary>
    /// Applies the Goloso talent to Carnivoros, Pastalovers and PasionCupcake recipes and Sibarita
    /// to Veggies, Healthies and Creativos, as (100 + value) / 100, so 15 gives 1.15; other
    /// gastronomies and no recipe give 1.
    /// </summary>
    public override float CalculeTalentSubsModifier ()
    {
        float amt = 1;

        if (this.receta != null) {
            CocinaLibraryDAO.Gastronomia gastr = (CocinaLibraryDAO.Gastronomia)(int)this.receta.Id_gastronomia;
            if (gastr == CocinaLibraryDAO.Gastronomia.Carnivoros ||
                gastr == CocinaLibraryDAO.Gastronomia.Pastalovers ||
                gastr == CocinaLibraryDAO.Gastronomia.PasionCupcake) {
                // Goloso
                amt = (100.0f + Engine.Get ().talentController.talentTree.getValue (TalentTree.TalentType.Goloso)) / 100.0f;
            }

            if (gastr == CocinaLibraryDAO.Gastronomia.Veggies ||
                gastr == CocinaLibraryDAO.Gastronomia.Healthies ||
                gastr == CocinaLibraryDAO.Gastronomia.Creativos) {
                // Sibarita
                amt = (100.0f + Engine.Get ().talentController.talentTree.getValue (TalentTree.TalentType.Sibarita)) / 100.0f;
            }
        }

        return amt;
    }

    /// <summary>
    /// Channel-wide subscriber multiplier read as a percentage: 120 gives 1.2.
    /// </summary>
    public override float CalculeChannelSubsModifier ()
    {
        return (DAOExcel.Game_balance.videomaker_subs_cooking_mult.Value) / 100.0f;
    }

    /// <summary>
    /// Icon of the recipe's gastronomy, or null without a recipe.
    /// </summary>
    public override Sprite getItemIconSpecific() {
        if (this.receta != null) {
            return CocinaLibraryDAO.GetGenereSprite(this.receta.Id_gastronomia);
        }

        return null;
    }
}
