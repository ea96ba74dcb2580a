using DAO;
using System.Collections;

/// <summary>
/// The act of a presentation, after the photocall: the audience sits and the product is presented on stage.
/// What is presented is set before going (Game, from the event's Param1): a game, a console or a technology item.
/// </summary>
public class Actes : CrowdPlaceEvent
{
    /// <summary>
    /// These are static, so they keep their value between acts, and -1 means nothing. Only the
    /// first one set is shown, checked as game, then console, then technology.
    /// </summary>
    public static int consoleToPresent = -1;
    public static int indexGameToPresentInGames = -1;
    public static int idTechToPresent = -1;

    public override IEnumerator cSetup()
    {
        yield return StartCoroutine(base.cSetup());
        UIController.instance.uiGame.EnableHUD(true);

        // the audience
        yield return cSpawnCrowd(GetFreeSpawns());

        string presented = GetPresentedName();
        // There is no popup when nothing is set or the id is not found.
        if (!string.IsNullOrEmpty(presented))
        {
            UIController.instance.ShowGenericPopupHomo(LocaleManager.getLiteral("presentacion"),
                LocaleManager.getLiteral("_presentacion_act", "name", presented), null);
        }
    }

    // The name of what is presented in the act
    string GetPresentedName()
    {
        if (indexGameToPresentInGames != -1)
        {
            Gaming_game game = GamingGameLibraryDAO.GetGameForID(indexGameToPresentInGames);
            return game != null ? game.Name : string.Empty;
        }
        if (consoleToPresent != -1)
        {
            Gaming_platform platform = GamingPlatformDAO.GetPlatformById(consoleToPresent);
            return platform != null ? platform.Name : string.Empty;
        }
        if (idTechToPresent != -1)
        {
            Technology_item item = TechnologyDAO.GetTechById(idTechToPresent);
            return item != null ? TechnologyDAO.GetItemName(item) : string.Empty;
        }
        return string.Empty;
    }
}
