/*
 * Checks the gaming channel's game and console catalogue through the DAO queries that read it, on
 * a new "Gaming" game. Game looks a game up by name within the current savegame, and Names turns a
 * result list into names for the Contains checks. The first test lets the clock run to day 21 so
 * that the daily update can trend and retire games. The shelf test drives the UI by clicks, and
 * the price test unlocks a publisher and raises its affinity. The trend test calls no NewGame,
 * because it builds its Gaming_game in memory.
 */
using System.Collections.Generic;
using DAO;
using UnityEngine;
using Xunit;

// J60: the games catalogue of a gaming channel, as the new game makes it and the game's daily update moves it.
public class GamingCatalogueTests
{
    /// <summary>
    /// The filter includes Id_savegame because catalogue rows carry their savegame's id. It returns
    /// null when no row matches, so a misspelt name fails later on a null, not here.
    /// </summary>
    static Gaming_game Game(string name)
    {
        Gaming_games games = new Gaming_games();
        games.FillData(g => g.Name == name && g.Id_savegame == Engine.GetSavegame());
        return games.Count > 0 ? games[0] : null;
    }

    static List<string> Names(List<Gaming_game> games)
    {
        return games.ConvertAll(g => g.Name);
    }

    // J60: generated for a new game, trended and retired each day, owned and not owned lists with prices, a new console
    [Fact]
    public void TheCatalogueIsMadeForANewGameAndMovesEachDay()
    {
        Play.NewGame("Gaming");
        int exceptions = PlayerLoop.exceptionCount;
        int savegame = Engine.GetSavegame();

        // Each of these platforms needs at least one game that is active on day 0 and has
        // Id_default 0.
        foreach (long platform in new long[] { 3, 4, 7, 8, 32 })
        {
            Assert.Contains(GamingGameLibraryDAO.GetActiveGames(0, savegame), g => g.Id_platform == platform && g.Id_default == 0);
        }
        Assert.DoesNotContain(GamingGameLibraryDAO.GetActiveGames(30, savegame), g => g.Id_platform == 9);
        Assert.Equal(new[] { "Minecroft" }, Names(GamingGameLibraryDAO.GetOwnedGames()));
        List<string> forSale = Names(GamingGameLibraryDAO.GetActiveNotOwnedGames());
        Assert.Contains("Call of Honor", forSale);
        Assert.DoesNotContain("Minecroft", forSale);
        Assert.DoesNotContain("Legends of Zeldo", forSale);
        Assert.Contains("Legends of Zeldo", Names(GamingGameLibraryDAO.GetCommingNotOwnedGames()));
        Assert.Equal(60, GamingGameLibraryDAO.GetEditionPrice(Game("Call of Honor")));

        Play.Do("click UIController/HUD/UIGame/Rec/Speed");
        // The loop stops past day 21.3, whose floor is the 21 asserted below. The bound of 100
        // batches of 300 frames ends the loop if the clock stalls, and the assert then fails.
        for (int i = 0; i < 100 && Engine.Get().current_day < 21.3f; i++)
        {
            Play.Do("frames 300");
        }
        int days = Mathf.FloorToInt(Engine.Get().current_day);
        Assert.Equal(21, days);

        // With 21 days gone, the expected trend is 80 - 0.5 * 21 = 69.5, compared to two decimal
        // places.
        Assert.Equal(80f - 0.5f * days, Game("Minecroft").Trending_current, 2);
        Assert.Equal(100f, Game("Legends of Zeldo").Trending_current);
        Gaming_game faded = Game("Retro Kart");
        Assert.InRange(faded.Retire_date, 3f, 4f);
        Assert.DoesNotContain("Retro Kart", Names(GamingGameLibraryDAO.GetActiveGames(days, savegame)));
        Assert.Contains(GamingGameLibraryDAO.GetActiveGames(days, savegame), g => g.Anounce_date > 1f && g.Id_platform != 9);

        Gaming_games newConsole = new Gaming_games();
        newConsole.FillData(g => g.Id_platform == 9 && g.Id_savegame == savegame);
        Assert.NotEmpty(newConsole);
        // Every platform 9 game launches between days 25 and 26. The agenda row below holds that
        // platform's announcement for day 60, with its id as Extra_data.
        Assert.All(newConsole, g => Assert.InRange(g.Launch_date, 25f, 26f));
        Agendas agenda = new Agendas();
        agenda.FillData(a => a.Id_savegame == savegame && a.Literal == "_agenda_new_platform");
        Assert.Contains(agenda, a => a.Day == 60 && a.Extra_data == "9");
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J60: the consoles shelf beside the games shelf: its collection shows the consoles the player owns and closes back
    // to the running game; its store sends him to the PC's shop
    [Fact]
    public void TheConsolesShelfShowsTheOwnedConsolesAndOpensTheirStore()
    {
        Play.NewGame("Gaming");
        int exceptions = PlayerLoop.exceptionCount;
        // Gives the player platform 3 with no delivery step, so the collection lists it under
        // ConsoleB1G2.
        GamingPlatformDAO.PurchaseConsoleImmeadiate(3, 0);
        const string Menu = "UIController/Extra/CircularMenu/";
        const string Screen = "UIController/Screens/UIClosetConsoles(Clone)/";

        Play.Do("click Room/Consoles");
        Assert.Equal("View the collection", Play.Text(Menu + "Items/Item0/Label"));
        Assert.Equal("Shop", Play.Text(Menu + "Items/Item1/Label"));
        Play.Do("click " + Menu + "Items/Item0", "frames 100");
        Assert.True(Engine.Get().game_paused);
        Assert.Equal("Nexo Station 2", Play.Text(Screen + "Consoles/ConsoleB1G2"));
        Assert.Null(Host.Find(Screen + "Consoles/ConsoleB2G2"));
        Play.Do("click " + Screen + "Close", "frames 10");
        Assert.Null(Host.Find(Screen));
        Assert.False(Engine.Get().game_paused);

        Play.Do("click Room/Consoles", "click " + Menu + "Items/Item1", "frames 10");
        // The shop isn't opened here; the player's order and the store type that the shop will
        // open on are checked instead.
        Assert.Equal(EOrderActions.OA_Shop, global::Game.instance.player[0].currentOrder);
        Assert.Equal(UIWebShopScreen.StoreType.Consoles, UIWebShopScreen.directOpenStore);
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // A publisher's contract takes 15% off its games and consoles; a console never costs less than the balance's minimum
    [Fact]
    public void APublishersContractDiscountsItsGamesAndConsolesDownToTheMinimum()
    {
        Play.NewGame("Gaming");
        Gaming_game game = Game("Call of Honor");
        Gaming_platform console = DAOExcel.Gaming_platform.getByid(3);
        Gaming_platform tablet = DAOExcel.Gaming_platform.getByid(8);
        float today = Engine.Get().current_day;

        // These are the prices with no contract, the base that the discounted values below are
        // measured against; a date ten years on lowers the console's price.
        Assert.Equal(60, GamingGameLibraryDAO.GetEditionPrice(game));
        Assert.Equal(299f, GamingGameLibraryDAO.GetConsolePrice(console, today));
        Assert.True(GamingGameLibraryDAO.GetConsolePrice(console, today + 3650) < 299f);
        Assert.Equal(200f, GamingGameLibraryDAO.GetConsolePrice(tablet, today));

        CompanyDAO.UnlockCompany(1);
        CompanyDAO.getUnlockedCompanyById(1).Affinity = 100;
        // With full affinity, 60 less 15% is 51.
        Assert.Equal(51, GamingGameLibraryDAO.GetEditionPrice(game));
        Assert.Equal(255f, GamingGameLibraryDAO.GetConsolePrice(console, today));
        Assert.Equal(35, GamingGameLibraryDAO.GetEditionPrice(Game("Dark Quest")));
    }

    // The trend arrow: rising, flat or falling, by thresholds that change once the game passed its turning day
    [Fact]
    public void TheTrendArrowUsesTheTurningDay()
    {
        // Built in memory and never saved, so the test needs no running game.
        Gaming_game game = new Gaming_game { Launch_date = 10, Trending_date_change = 5 };

        // A trend of 45 reads flat on launch day, rising two days later and falling ten days
        // later. By day 20 a trend of 60 is needed to read flat, and a trend of 0 reads falling
        // even on day 12.
        game.Trending_current = 45;
        Assert.Equal(0, GamingGameLibraryDAO.GetCurrentTrending(game, 10));
        Assert.Equal(1, GamingGameLibraryDAO.GetCurrentTrending(game, 12));
        Assert.Equal(-1, GamingGameLibraryDAO.GetCurrentTrending(game, 20));
        game.Trending_current = 60;
        Assert.Equal(0, GamingGameLibraryDAO.GetCurrentTrending(game, 20));
        game.Trending_current = 0;
        Assert.Equal(-1, GamingGameLibraryDAO.GetCurrentTrending(game, 12));
    }
}
