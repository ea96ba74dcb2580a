/*
 * Holds collaborator balance values that Balance_table reads from Resources/Data/Collaborator_keys
 * when the object is constructed; DAOExcel.Collaborator_keys is the shared instance.
 */
namespace DAO
{
    public class Collaborator_keys_table : Balance_table
    {
        /// <summary>
        /// A field is set only by a file line whose first cell spells its name exactly, case
        /// included, and whose value is a whole number. Otherwise it stays null, and reading .Value
        /// throws.
        /// </summary>
        public long? collaborator_decremental_mood_points_by_day;
        public long? collaborator_duration_contract_maximum;
        public long? collaborator_duration_contract_medium;
        public long? collaborator_duration_contract_minimum;
        public long? collaborator_fire_cost_month_1;
        public long? collaborator_fire_cost_month_2;
        public long? collaborator_fire_cost_month_3;
        public long? collaborator_fire_cost_month_4;
        public long? collaborator_fire_cost_month_5;
        public long? collaborator_fire_cost_month_6;
        public long? collaborator_hollidays_days;
        public long? collaborator_initial_mood_points;
        public long? collaborator_maximum_mood_points;
        public long? collaborator_mood_angry;
        public long? collaborator_mood_demotivated;
        public long? collaborator_mood_happy;
        public long? collaborator_mood_points_hollidays;
        public long? collaborator_skiller_angry;
        public long? collaborator_skiller_demotivated;
        public long? collaborator_skiller_happy;
        public long? collaborator_skiller_motivated;

        /// <summary>
        /// The string passed to base selects the file, so it must match the asset name.
        /// </summary>
        public Collaborator_keys_table() : base("Collaborator_keys")
        {
        }
    }
}
