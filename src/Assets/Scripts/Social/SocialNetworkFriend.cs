/*
 * Wraps the youtuber controller fetched by ID in the constructor and returns its name on request.
 */
using UnityEngine;

public class SocialNetworkFriend
{
    public YoutuberController youtuber;

    public SocialNetworkFriend(int youtuberID)
    {
        youtuber = YoutuberDAO.GetYoutuberController(youtuberID);
    }
    public string GetName()
    {
        return youtuber.name;
    }

}
