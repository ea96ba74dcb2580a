namespace DAO
{
    public class Collaborator_keys_table : Balance_table
    {
        public Balance_value collaborator_decremental_mood_points_by_day;
        public Balance_value collaborator_duration_contract_maximum;
        public Balance_value collaborator_duration_contract_medium;
        public Balance_value collaborator_duration_contract_minimum;
        public Balance_value collaborator_fire_cost_month_1;
        public Balance_value collaborator_fire_cost_month_2;
        public Balance_value collaborator_fire_cost_month_3;
        public Balance_value collaborator_fire_cost_month_4;
        public Balance_value collaborator_fire_cost_month_5;
        public Balance_value collaborator_fire_cost_month_6;
        public Balance_value collaborator_hollidays_days;
        public Balance_value collaborator_initial_mood_points;
        public Balance_value collaborator_maximum_mood_points;
        public Balance_value collaborator_mood_angry;
        public Balance_value collaborator_mood_demotivated;
        public Balance_value collaborator_mood_happy;
        public Balance_value collaborator_mood_points_hollidays;
        public Balance_value collaborator_skiller_angry;
        public Balance_value collaborator_skiller_demotivated;
        public Balance_value collaborator_skiller_happy;
        public Balance_value collaborator_skiller_motivated;

        public Collaborator_keys_table() : base("Collaborator_keys")
        {
        }
    }
}
