namespace YoutubersEnums
{
    // The kind of a social network message; kept as a number in DAO.Social_network.Type
    // (SocialNetworkDAO reads 0 as brand, 1 as influencer, 2 as fan) and looked up by name in the
    // publication data (Socialmedia_publication_data.fillByType(type.ToString())).
    public enum Socialmedia_Type
    {
        brand = 0,
        influencer = 1,
        fan = 2,
        own = 3,
        friends = 4,
        Unknown = 5,
        all = 6
    }
}
