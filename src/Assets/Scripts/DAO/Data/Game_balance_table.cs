namespace DAO
{
    public class Game_balance_table : Balance_table
    {
        public Balance_value boardquest_event_max;
        public Balance_value boardquest_order_max;
        public Balance_value comment_report_bonus_buff;
        public Balance_value comment_report_bonus_chance_max;
        public Balance_value comment_report_bonus_chance_min;
        public Balance_value comment_report_bonus_debuff;
        public Balance_value comment_report_bonus_time_seconds;
        public Balance_value comment_report_discover_adeq;
        public Balance_value comment_report_discover_adeq_inc;
        public Balance_value comment_report_time;
        public Balance_value house_level_cap_1;
        public Balance_value house_level_cap_2;
        public Balance_value house_level_cap_3;
        public Balance_value house_level_cap_4;
        public Balance_value house_level_cap_5;
        public Balance_value low_content;
        public Balance_value low_energy;
        public Balance_value low_events;
        public Balance_value low_hunger;
        public Balance_value low_publication;
        public Balance_value min_console_price_reward;
        public Balance_value moral_content_friend_high;
        public Balance_value moral_content_friend_low;
        public Balance_value moral_content_friend_mid;
        public Balance_value moral_content_visualizaction_high;
        public Balance_value moral_content_visualizaction_low;
        public Balance_value moral_content_visualizaction_mid;
        public Balance_value moral_trendeing_high_value;
        public Balance_value moral_trendeing_low_value;
        public Balance_value music_concert_unlock_2;
        public Balance_value music_concert_unlock_3;
        public Balance_value pc_repair_dead;
        public Balance_value pc_repair_notification;
        public Balance_value skills_cooking_increment_mult;
        public Balance_value skills_music_increment_mult;
        public Balance_value socialmedia_fan_moral_bad;
        public Balance_value socialmedia_fan_moral_good;
        public Balance_value socialmedia_hourly_time;
        public Balance_value socialmedia_influencer_trending;
        public Balance_value socialmedia_publish_promo_high;
        public Balance_value socialmedia_publish_promo_low;
        public Balance_value socialmedia_publish_promo_medium;
        public Balance_value socialmedia_publish_score_bonus;
        public Balance_value socialmedia_publish_score_high;
        public Balance_value socialmedia_publish_score_mid;
        public Balance_value socialmedia_tweet_time_seconds;
        public Balance_value story_encargo_max_day_appear;
        public Balance_value story_encargo_min_day_appear;
        public Balance_value story_eventos_num_extra_events_network_month;
        public Balance_value story_max_accepted_encargos;
        public Balance_value story_max_friends_per_event;
        public Balance_value strike_probability_increment_per_points;
        public Balance_value strike_probability_max;
        public Balance_value strike_probability_min_subs;
        public Balance_value strike_probability_ramp_subs;
        public Balance_value talk_percent_bar_value;
        public Balance_value time_seconds_per_day_cine_actes;
        public Balance_value time_seconds_per_day_concert_mine;
        public Balance_value time_seconds_per_day_concert_public;
        public Balance_value time_seconds_per_day_default;
        public Balance_value time_seconds_per_day_default_house3;
        public Balance_value time_seconds_per_day_default_house4;
        public Balance_value time_seconds_per_day_default_house5;
        public Balance_value time_seconds_per_day_default_house6;
        public Balance_value time_seconds_per_day_outside_house;
        public Balance_value time_seconds_per_day_party_convention;
        public Balance_value time_seconds_per_day_party_disco;
        public Balance_value time_seconds_per_day_restaurante;
        public Balance_value time_seconds_per_day_resting;
        public Balance_value time_seconds_per_day_studying_house;
        public Balance_value time_seconds_per_day_waiting_for_pc;
        public Balance_value videomaker_score_target_mult;
        public Balance_value videomaker_subs_cooking_mult;
        public Balance_value videomaker_subs_music_mult;
        public Balance_value videomaker_trending_game_mult;
        public Balance_value videomaker_trending_recipe_mult;
        public Balance_value videomaker_trending_song_mult;

        public Game_balance_table() : base("Game_balance")
        {
        }
    }
}
