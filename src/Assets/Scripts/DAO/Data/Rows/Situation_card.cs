/*
 * Holds a row with a single int Section, where the other rows use long columns.
 */
namespace DAO
{
    public class Situation_card : Row
    {
        public int Section;
    }
}
