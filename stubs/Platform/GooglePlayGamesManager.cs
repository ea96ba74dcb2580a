// Stand-in for the Google Play Games sign-in service: there is no Google account here, so nobody is ever signed in;
// it keeps the calls the game made.
using System.Collections.Generic;

public class GooglePlayGamesManager
{
    private static GooglePlayGamesManager instance;

    public static GooglePlayGamesManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GooglePlayGamesManager();
            }
            return instance;
        }
    }

    // The calls the game made, in order
    public readonly List<string> calls = new List<string>();

    public bool Authenticating { get; private set; }

    public bool Authenticated { get; private set; }

    // The sign-in fails at once: the service can't be reached
    public void Authenticate()
    {
        calls.Add("Authenticate");
        Authenticating = false;
        Authenticated = false;
    }

    public void SignOut()
    {
        calls.Add("SignOut");
        Authenticated = false;
    }

    // Only shown to a signed-in player, which never happens here
    public void ShowAchievementsUI()
    {
        calls.Add("ShowAchievementsUI");
    }
}
