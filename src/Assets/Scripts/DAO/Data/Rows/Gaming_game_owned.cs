/*
 * A Row with an Id_game and a Purchasestate, plus its collection.
 */
namespace DAO
{
    public class Gaming_game_owned : Row
    {
        public long Id_game;
        public long Purchasestate;
    }

    public class Gaming_game_owneds : Rows<Gaming_game_owned> { }
}
