using DAO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The act of a presentation, after the photocall: the audience sits and the product is presented on stage.
/// What is presented is set before going (Game, from the event's Param1): a game, a console or a technology item.
/// </summary>
public class Actes : PlaceEvent
{
    public static int consoleToPresent = -1;
    public static int indexGameToPresentInGames = -1;
    public static int idTechToPresent = -1;

    public override IEnumerator cSetup()
    {
        yield return StartCoroutine(base.cSetup());
        UIController.instance.uiGame.EnableHUD(true);

        // the audience
        List<PlayerSpawn> spawnsAvailable = Game.instance.spawns != null ? Game.instance.spawns.FindAll(s => !s.isMainPlayer) : new List<PlayerSpawn>();
        for (int i = 0; i < totalOpenPositions - 1 && spawnsAvailable.Count > 0; ++i)
        {
            PlayerSpawn seat = spawnsAvailable[Random.Range(0, spawnsAvailable.Count)];
            spawnsAvailable.Remove(seat);

            Youtuber youtuber = GetRandomYoutuber(ref currentnumProfessionals, ref currentnumNoProfessionals, totalProfessionals, totalNoProfessionals);
            if (youtuber == null)
                continue;

            yield return StartCoroutine(Game.instance.SpawnOtherYoutuber(youtuber, seat, dresscode, dresscode_color));
            people.Add(youtuber);
        }

        string presented = GetPresentedName();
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
