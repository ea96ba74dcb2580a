namespace YoutubersEnums
{
    // The kind of an agenda row; kept as a number in DAO.Agenda.Type (SocialNetworkDAO reads 2 as an event).
    public enum AgendaDAORowType
    {
        release_game = 0,
        release_platform = 1,
        evento = 2,
        aviso = 3,
        exam = 4,
        mision = 5,
        wedding = 6,
        delivery = 7,
        boost_house = 8
    }
}
