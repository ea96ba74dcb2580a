namespace DAO
{
    public class Video : Row
    {
        /// <summary>
        /// The id columns are longs that point at rows elsewhere, scoped by Id_savegame.
        /// </summary>
        public long Id_savegame;
        public long Id_channel;
        public long Id_youtuber;
        public long Id_interviewed;
        public long Id_group_pc;
        public long Channel_type;
        public long Video_type;
        public string Title;
        public long Status;
        public long Automatic;
        public long Publish_asap;
        public long Scene;
        public long Extra_id;
        public long Extra_id2;
        public long Extra_id3;
        public long Collaborator_extra;
        public long Cam_resolution;
        public long Mic_filter;
        public long Mic_recording;
        public long Croma;
        public long Audio_effects;
        public long Video_effects;
        public long Num_clips;
        public long Render_points;
        public long Puntos_puzzle_edicion;
        public long Energy_points;
        /// <summary>
        /// These are float scores for script, acting, audio, video and edition, followed by grouped
        /// totals, an absolute score and a percent score.
        /// </summary>
        public float Score_script;
        public float Score_acting;
        public float Score_audio;
        public float Score_video;
        public float Score_edition;
        public float Total_score_contents;
        public float Total_score_quality;
        public float Total_score_edition;
        public float Absolute_score;
        public float Percent_score;
        /// <summary>
        /// These are float audience targets, adequation and interest values.
        /// </summary>
        public float Target_serious_humour;
        public float Target_knowledge_entertainment;
        public float Target_age;
        public float Target_sex;
        public float Target_adequation;
        public float Interest;
        public float Trending_video_type;
        public float Bufmodificator;
        public long Colab_interest;
        public long Starting_trending_1;
        public long Starting_trending_2;
        public float Promo_factor;
        /// <summary>
        /// Progress_values and Views_graf hold their series as text, so readers must parse them.
        /// </summary>
        public string Progress_values;
        public string Views_graf;
        /// <summary>
        /// These float times mark the render, upload, phase start and publish steps.
        /// </summary>
        public float Render_time;
        public float Rendered_time;
        public float Upload_time;
        public float Uploaded_time;
        public float Start_phase_time;
        public float Publish_date;
        public float Published_time;
        public float Video_age;
        /// <summary>
        /// View tallies are longs, with Subscribers_views the float exception.
        /// </summary>
        public long Views;
        public long Views_organic;
        public long Views_subcribers;
        public float Subscribers_views;
        public long Last_total_views;
        public long Last_subscribers_views;
        public long Subscribers;
        /// <summary>
        /// Like and dislike counts sit here alongside Like_ratio and an external factor.
        /// </summary>
        public long Likes;
        public long Dislikes;
        public float Like_ratio;
        public float Like_ratio_external_factor;
        public long Num_likes_comments;
        public long Reply_comments;
        public long Virality;
        /// <summary>
        /// Money is a float, while Money_spent is a long.
        /// </summary>
        public float Money;
        public long Money_spent;
        public float Money_crowdfunding;
        public long Copyright;
        public long Strike;
        public long Strike_fixed;

        /// <summary>
        /// The values are set explicitly and leave out 1, so reordering the members does not change
        /// the stored numbers.
        /// </summary>
        public enum EStrikeFix
        {
            None = 0,
            Network_failed = 2,
            Tryied = 3
        }
    }

    public class Videos : Rows<Video> { }
}
