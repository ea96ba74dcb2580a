/*
 * A Row for each Channel_type with four float target values, plus its Rows collection.
 */
namespace DAO
{
    public class Gaming_genre : Row
    {
        public long Channel_type;
        public float Target_know_entertain;
        public float Target_serious_humor;
        public float Target_age;
        public float Target_sex;
    }

    public class Gaming_genres : Rows<Gaming_genre> { }
}
