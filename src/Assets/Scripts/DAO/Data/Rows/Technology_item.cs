/*
 * Holds a technology definition: model and level, price, lifetime and its cost, an image path, two
 * feature codes and four reward amounts, plus a collection.
 */
namespace DAO
{
    public class Technology_item : Row
    {
        public long Model;
        public long Model_level;
        public long Price;
        public long Life_time;
        public long Life_time_cost;
        public string Image_path;
        public long Special_feature_1;
        public long Special_feature_2;
        public long Reward_audio;
        public long Reward_edition;
        public long Reward_interpret;
        public long Reward_script;
    }

    public class Technology_items : Rows<Technology_item> { }
}
