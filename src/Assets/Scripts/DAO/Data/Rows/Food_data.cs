/*
 * A Row with a Name, a Type, float hunger and energy rewards, a float Price, and long Endless,
 * Solid and Season fields.
 */
namespace DAO
{
    public class Food_data : Row
    {
        public string Name;
        public long Type;
        public float Hunger_reward;
        public float Energy_reward;
        public long Endless;
        public long Solid;
        public float Price;
        public long Season;
    }

    public class Food_datas : Rows<Food_data> { }
}
