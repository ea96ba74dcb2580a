/*
 * Declares relation level numbers as int constants: 2 for Fan_lv2 and 4 for Collaborator.
 */
namespace DAO
{
    public class Youtuber_relation_level : Row
    {
        public const int Fan_lv2 = 2;
        public const int Collaborator = 4;
    }
}
