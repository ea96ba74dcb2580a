/*
 * Holds the general balance values that Balance_table reads from Resources/Data/Game_balance when
 * DAOExcel.Game_balance is created. Callers read them as DAOExcel.Game_balance.low_energy.Value,
 * which throws InvalidOperationException when the file had no usable line for that name.
 */
namespace DAO
{
    public class Game_balance_table : Balance_table
    {
        /// <summary>
        /// A field is found by GetType().GetField on the line's first cell. Names are therefore
        /// case-sensitive, and fields must stay public instance fields, because a private or
        /// renamed field is never set.
        /// </summary>
        public long? boardquest_event_max;
        public long? boardquest_order_max;
        public long? comment_report_bonus_buff;
        /// <summary>
        /// Paired _min and _max fields come from separate lines. Nothing here checks that min does
        /// not exceed max, so callers get whatever the file holds.
        /// </summary>
        public long? comment_report_bonus_chance_max;
        public long? comment_report_bonus_chance_min;
        public long? comment_report_bonus_debuff;
        public long? comment_report_bonus_time_seconds;
        public long? comment_report_discover_adeq;
        public long? comment_report_discover_adeq_inc;
        public long? comment_report_time;
        /// <summary>
        /// Each numbered field comes from its own line; for example, house_level_cap_3,40 sets
        /// house_level_cap_3 to 40. A house_level_cap_6 line has no field here and is dropped.
        /// </summary>
        public long? house_level_cap_1;
        public long? house_level_cap_2;
        public long? house_level_cap_3;
        public long? house_level_cap_4;
        public long? house_level_cap_5;
        public long? low_content;
        public long? low_energy;
        public long? low_events;
        public long? low_hunger;
        public long? low_publication;
        public long? min_console_price_reward;
        public long? moral_content_friend_high;
        public long? moral_content_friend_low;
        public long? moral_content_friend_mid;
        public long? moral_content_visualizaction_high;
        public long? moral_content_visualizaction_low;
        public long? moral_content_visualizaction_mid;
        public long? moral_trendeing_high_value;
        public long? moral_trendeing_low_value;
        public long? music_concert_unlock_2;
        public long? music_concert_unlock_3;
        public long? pc_repair_dead;
        public long? pc_repair_notification;
        /// <summary>
        /// Names ending in _mult still hold a long, so a fractional line such as
        /// skills_cooking_increment_mult,1.5 fails the integer parse and leaves the field null.
        /// </summary>
        public long? skills_cooking_increment_mult;
        public long? skills_music_increment_mult;
        public long? socialmedia_fan_moral_bad;
        public long? socialmedia_fan_moral_good;
        public long? socialmedia_hourly_time;
        public long? socialmedia_influencer_trending;
        public long? socialmedia_publish_promo_high;
        public long? socialmedia_publish_promo_low;
        public long? socialmedia_publish_promo_medium;
        public long? socialmedia_publish_score_bonus;
        public long? socialmedia_publish_score_high;
        public long? socialmedia_publish_score_mid;
        public long? socialmedia_tweet_time_seconds;
        public long? story_encargo_max_day_appear;
        public long? story_encargo_min_day_appear;
        public long? story_eventos_num_extra_events_network_month;
        public long? story_max_accepted_encargos;
        public long? story_max_friends_per_event;
        public long? strike_probability_increment_per_points;
        public long? strike_probability_max;
        public long? strike_probability_min_subs;
        public long? strike_probability_ramp_subs;
        public long? talk_percent_bar_value;
        public long? time_seconds_per_day_cine_actes;
        public long? time_seconds_per_day_concert_mine;
        public long? time_seconds_per_day_concert_public;
        /// <summary>
        /// If two lines share a name, both are applied in file order and the later value wins.
        /// </summary>
        public long? time_seconds_per_day_default;
        public long? time_seconds_per_day_default_house3;
        public long? time_seconds_per_day_default_house4;
        public long? time_seconds_per_day_default_house5;
        public long? time_seconds_per_day_default_house6;
        public long? time_seconds_per_day_outside_house;
        public long? time_seconds_per_day_party_convention;
        public long? time_seconds_per_day_party_disco;
        public long? time_seconds_per_day_restaurante;
        public long? time_seconds_per_day_resting;
        public long? time_seconds_per_day_studying_house;
        public long? time_seconds_per_day_waiting_for_pc;
        public long? videomaker_score_target_mult;
        public long? videomaker_subs_cooking_mult;
        public long? videomaker_subs_music_mult;
        public long? videomaker_trending_game_mult;
        public long? videomaker_trending_recipe_mult;
        public long? videomaker_trending_song_mult;

        /// <summary>
        /// The table name given to base selects the asset Data/Game_balance under a Resources
        /// folder.
        /// </summary>
        public Game_balance_table() : base("Game_balance")
        {
        }
    }
}
