/*
 * A character Row with an Id_savegame, Name, Sex, Player_controlled and other long codes, a
 * Main_level with float Main_exp and Talent_points, four floats from Energy to Social_life, and
 * five float skill values from Scripting to Sound.
 */
namespace DAO
{
    public class Youtuber : Row
    {
        public long Id_savegame;
        public string Name;
        public long Sex;
        public long Player_controlled;
        public long Is_professional;
        public long Perk;
        public long Voice_type;
        public long Main_level;
        public float Main_exp;
        public long Talent_points;
        public float Energy;
        public float Hunger;
        public float Motivation;
        public float Social_life;
        public float Scripting;
        public float Acting;
        public float Editing;
        public float Effects;
        public float Sound;
        /// <summary>
        /// Gaming, Music, Cooking, Fashion and Life are each a long level paired with the float
        /// _exp field that follows it.
        /// </summary>
        public long Gaming;
        public float Gaming_exp;
        public long Music;
        public float Music_exp;
        public long Cooking;
        public float Cooking_exp;
        public long Fashion;
        public float Fashion_exp;
        public long Life;
        public float Life_exp;
        public long Last_ranking_calculed;
    }
}
