using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

// The premium channels for a test: the test's own call marks one bought, and the store forgets it at the end, so the
// tests after it find it locked again.
public sealed class Premium : IDisposable
{
    /// <summary>
    /// The returned object clears every product marked bought, not only this one. Take it in a
    /// using so the clearing runs even when an assertion throws.
    /// </summary>
    public static Premium Bought(string product)
    {
        Purchaser.instance.MarkBoughtForTest(product);
        return new Premium();
    }

    /// <summary>
    /// Clears the private set "bought" by name. If that field is renamed, GetField returns null and
    /// this throws a NullReferenceException.
    /// </summary>
    public void Dispose()
    {
        ((HashSet<string>)typeof(Purchaser).GetField("bought", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Purchaser.instance)).Clear();
    }
}

// J40 to J42: the PC's web shop and its stores, Radiofy (music channel) and the in-app purchase screen.
public class ShopTests
{
    /// <summary>
    /// Every path built from this prefix appends a name straight after it, so the prefix keeps its
    /// trailing slash.
    /// </summary>
    const string Shop = "Room/Computer/Monitor/uiScaler/UIMonitorShop(Clone)/";

    // The player sits at the PC for the shop (the PC's menu); once seated, the PC's state puts the shop on the
    // monitor, as here
    static void OpenShop()
    {
        Play.Do("frames 100", "click Room/Computer", "frames 10", "click UIController/Extra/CircularMenu/Items/Item0", "frames 60");
        // The order is checked before the monitor is switched, so a change to the circular menu
        // fails here and not at a missing shop path.
        Assert.Equal(EOrderActions.OA_Shop, Game.instance.player[0].currentOrder);
        Assert.True(UIController.instance.openStore);
        ((TMonitor)Game.instance.tObjects.Find(o => o is TMonitor)).ActivateUI(TMonitor.UIType.Shop);
        Play.Do("frames 30");
    }

    // J40: the shop opens the stores of the gaming channel, finds items, refuses a purchase beyond the money and buys
    // with it, the item then on its way home.
    [Fact]
    public void TheWebShopOpensTheChannelsStoresSearchesAndBuysWithTheGameMoney()
    {
        Play.NewGame();
        // Counted after the new game, so only exceptions raised by the shop steps fail the last
        // assertion.
        int exceptions = PlayerLoop.exceptionCount;
        OpenShop();
        string ui = Play.Ui();
        foreach (string name in new[] { "Games", "Decoration", "Technology", "Clothing", "Consoles" })
        {
            Assert.Contains(Shop + "Main/" + name + "/Open [Button]", ui);
        }
        // A gaming game with nothing bought offers no Music or Ingredients store.
        Assert.DoesNotContain(Shop + "Main/Music/Open", ui);
        Assert.DoesNotContain(Shop + "Main/Ingredients/Open", ui);

        Play.Do("click " + Shop + "Main/Games/Open", "frames 5");
        Assert.NotNull(Host.Find(Shop + "UIAmazon(Clone)/Items"));
        Play.Do("click " + Shop + "Home", "frames 5", "click " + Shop + "Main/Clothing/Open", "frames 5");
        Assert.Equal("Gamer hoodie - $60", Play.Text(Shop + "UITobby(Clone)/Items/Gamer hoodie/Label"));
        Play.Do("click " + Shop + "Home", "frames 5", "type " + Shop + "Search Consoles", "frames 5");
        Assert.NotNull(Host.Find(Shop + "UIAllConsoles(Clone)/Items"));

        Play.Do("click " + Shop + "Home", "frames 5", "click " + Shop + "Main/Technology/Open", "frames 5");
        string store = Shop + "UINewejj(Clone)/";
        Play.Do("type " + store + "Search phone", "frames 5");
        // One child of Items is not counted as a result, so "phone" matches five items.
        Assert.Equal(5, Host.Find(store + "Items").transform.childCount - 1);
        Assert.Null(Host.Find(store + "Items/Chroma screen"));

        Play.Do("click " + store + "Items/BlackBerry phone", "frames 5");
        Assert.Equal("$250", Play.Text(store + "Total"));
        // $250 against the starting $100: the purchase is refused and the money stays at 100.
        Play.Do("click " + store + "Buy", "frames 10");
        Assert.Equal(100f, Engine.Get().Money);
        Assert.Equal("You don't have enough money.", Play.Text("UIController/Popups/GlobalAlert/Title"));
        // The alert gets 40 frames before its Accept is clicked, as every popup in these tests
        // does.
        Play.Do("frames 40", "click UIController/Popups/GlobalAlert/Accept", "frames 5");
        Assert.Null(Host.Find("UIController/Popups/GlobalAlert"));

        // The second click on BlackBerry takes it out of the cart, leaving only the Nokia. 100 -
        // 70 = 30 is its price, and the cart is empty afterwards.
        Play.Do("click " + store + "Items/BlackBerry phone", "click " + store + "Items/Nokia phone", "frames 5", "click " + store + "Buy", "frames 10");
        Assert.Equal(70f, Engine.Get().Money);
        Assert.Equal("0", Play.Text(store + "Cart"));
        long nokia = TechnologyDAO.GetMobile(TechnologyDAO.EMobiles.Nokia).Id;
        DAO.Technology_owneds owned = new DAO.Technology_owneds();
        // Owned rows are filtered by this save, so rows from other saves in the same database
        // don't count.
        owned.FillData(t => t.Id_savegame == Engine.GetSavegame() && t.Id_technology == nokia);
        Assert.Single(owned);
        // The delivery shows as an agenda row whose extra data is "tech_" plus the item's id.
        Assert.Contains(Engine.Get().agendaDAO.GetNextTen(Engine.Get().current_day), a => a.Extra_data == "tech_" + nokia);
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J40: a search made inside a store's page (Radiofy's list of stations) shows its results, and Back from them goes
    // to the shop's main page.
    [Fact]
    public void BackAfterASearchFromAStoresPageGoesToTheShopsMainPage()
    {
        using (Premium.Bought(Purchaser.kProductIDNonConsumableMusic))
        {
            // A music game can only be started while the music product is marked bought.
            Play.NewGame("Music");
            int exceptions = PlayerLoop.exceptionCount;
            OpenShop();
            string radiofy = Shop + "UIRadiofy(Clone)/";
            // The search is made with a store's subscribe window open, so Back has a store page it
            // could return to.
            Play.Do("click " + Shop + "Main/Music/Open", "frames 30", "click " + radiofy + "Radios/UIRadioPrefab(Clone)/Empty/BackgroundEmpty", "frames 10");
            Assert.NotNull(Host.Find(radiofy + "Subscribe/Window"));

            // "zzz" only has to open the Results page; no item needs to match.
            Play.Do("type " + Shop + "Search zzz", "frames 5");
            Assert.NotNull(Host.Find(Shop + "Results"));
            Play.Do("click " + Shop + "Back", "frames 5");
            Assert.Null(Host.Find(Shop + "Results"));
            Assert.NotNull(Host.Find(Shop + "Main/Music/Open"));
            Assert.Equal(exceptions, PlayerLoop.exceptionCount);
        }
    }

    // J42: the main menu's in-app purchase box offers the music and cooking channels as not bought; buying goes to the
    // billing stand-in and fails, the channel stays locked, and a music save made while it was bought can't be
    // continued nor loaded.
    [Fact]
    public void TheInAppPurchasesStayNotBoughtAndThePremiumSaveLocked()
    {
        // The save is made while music is bought. Leaving the block forgets it, so the save
        // belongs to a locked channel.
        using (Premium.Bought(Purchaser.kProductIDNonConsumableMusic))
        {
            Play.NewGame("Music");
            // the pause menu's save
            GameSaver.SaveGame(null);
            Play.Do("frames 60");
        }
        Assert.True(SaveGameDataManager.Instance.ExistsAnySlot());
        // Restarting goes back to the main menu with the save on disk but the product no longer
        // bought.
        Host.Start();
        Assert.True(Host.RunUntilScene(Host.MainMenu, 3000));

        string ui = Play.Ui();
        Assert.Contains("MainMenu/Main/Continue [Button, disabled]", ui);
        Assert.Contains("MainMenu/Main/IAPs/Music [Button]", ui);
        Assert.Contains("MainMenu/Main/IAPs/Cooking [Button]", ui);
        Assert.Equal("", Play.Text("MainMenu/Main/IAPs/Music/Price"));

        // Only requests made by the two clicks below are compared, in click order.
        int requests = Purchaser.instance.requests.Count;
        Play.Do("click MainMenu/Main/IAPs/Music", "frames 10", "click MainMenu/Main/IAPs/Cooking", "frames 10");
        Assert.Equal(new[] { Purchaser.kProductIDNonConsumableMusic, Purchaser.kProductIDNonConsumableCooking }, Purchaser.instance.requests.GetRange(requests, 2));
        Assert.False(Purchaser.instance.IsChannelPurchased(ChannelDAO.ChannelType.Music));
        Assert.False(Purchaser.instance.IsChannelPurchased(ChannelDAO.ChannelType.Cocina));
        Assert.NotNull(Host.Find("MainMenu/Main/IAPs/Music"));
        Assert.Contains("MainMenu/Main/Continue [Button, disabled]", Play.Ui());
        // nor loaded from the Load screen, by its slot or the slot's Load
        string slot = "MainMenu/Load/Slots/Contents/Slot(Clone)1";
        Play.Do("click MainMenu/Main/Load", "frames 30");
        Assert.Contains(slot + " [Button, disabled]", Play.Ui());
        // Both the disabled slot and its Load button are clicked; neither may load the house
        // within 600.
        Play.Do("click " + slot, "click " + slot + "/LoadButton");
        Assert.False(Host.RunUntilScene("habitacio_marc_house0", 600));
        Play.Do("click MainMenu/Load/Back", "frames 30");

        Play.Do("click MainMenu/Main/New");
        Assert.True(Host.RunUntilScene("characterCreation", 3000));
        Play.Do("click CharacterCreation/Music");
        Assert.StartsWith("This channel is locked", Play.Text("CharacterCreation/Message"));
    }

    // J41: Radiofy (music channel): subscribing to a station fills a slot; a station's song is heard, then bought (a
    // delivery and its agenda row follow); the licence upgrade is refused without its price and raises the royalty
    // level with it.
    [Fact]
    public void RadiofySubscribesAStationPreviewsAndBuysASongAndUpgradesTheLicence()
    {
        using (Premium.Bought(Purchaser.kProductIDNonConsumableMusic))
        {
            Play.NewGame("Music");
            OpenShop();
            Play.Do("click " + Shop + "Main/Music/Open", "frames 30");
            string radiofy = Shop + "UIRadiofy(Clone)/";
            string slots = radiofy + "Radios/UIRadioPrefab(Clone)";
            // "#2" picks the second slot of that name. It stays disabled until the first slot is
            // filled.
            Assert.Contains(slots + "#2/Empty/BackgroundEmpty [Button, disabled]", Play.Ui());

            Play.Do("click " + slots + "/Empty/BackgroundEmpty", "frames 10");
            // Read before subscribing: the first holder in the window is expected to be the first
            // of this list.
            DAO.Radio_station_data station = RadioDAO.getActiveNotSubscribedRadios(Engine.Get().current_day)[0];
            Play.Do("click " + radiofy + "Subscribe/Window/List/UIRadioSubscribeHolder(Clone)/Subscribe", "frames 10");
            Assert.Single(RadioDAO.getSubscribedRadios());
            Assert.Equal(station.Id, RadioDAO.getSubscribedRadios()[0].Id);
            Assert.Equal(LocaleManager.getLiteral(station.Name), Play.Text(slots + "/Full/Title"));
            Assert.Contains(slots + "#2/Empty/BackgroundEmpty [Button]", Play.Ui());

            Play.Do("click " + slots + "/Full/Open", "frames 10");
            // a song other than the one the station is playing
            string songs = radiofy + "Info/Window/Songs/";
            // Price up to 100 keeps the song within the starting money. Skipping the one already
            // playing makes the first Add switch the viewer to it.
            DAO.Music_song song = RadioDAO.getSongsFromRadio((int)station.Id).Find(x => x.Price <= 100 &&
                MusicSongsOwnedDAO.IsSongOwned(x.Id) == StoreDAO.PuchaseState.NotOwned && Host.Find(songs + x.Name + "/Playing") == null);
            string holder = songs + song.Name + "/";
            Play.Do("click " + holder + "Add", "frames 10");
            Assert.Equal(song.Name, Play.Text(radiofy + "Viewer/Holder/Song"));
            Assert.NotNull(Host.Find(holder + "Playing"));
            // The first Add only plays the song; nothing is charged.
            Assert.Equal(100f, Engine.Get().Money);

            // Add on the song already playing buys it: the money drops by its price, and a
            // delivery and its "song_" agenda row follow.
            Play.Do("click " + holder + "Add", "frames 10");
            Assert.Equal(100f - song.Price, Engine.Get().Money);
            Assert.Equal("Purchased", Play.Text(holder + "Add/Text"));
            Assert.Equal(StoreDAO.PuchaseState.Delivering, MusicSongsOwnedDAO.IsSongOwned(song.Id));
            Assert.Contains(Engine.Get().agendaDAO.GetNextTen(Engine.Get().current_day), a => a.Extra_data == "song_" + song.Id);

            Play.Do("click " + radiofy + "Licence/Upgrade", "frames 10");
            Assert.Equal("Silver licence", Play.Text(radiofy + "Licence/Panel/Name"));
            // The upgrade costs 500 and at most 100 is left, so it is refused and the royalty
            // level stays 1.
            Play.Do("click " + radiofy + "Licence/Panel/Buy", "frames 10");
            Assert.Equal(1, MusicLibraryDAO.getRoyaltyLevel());
            Assert.Equal("You don't have enough money.", Play.Text("UIController/Popups/GlobalAlert/Title"));
            Play.Do("frames 40", "click UIController/Popups/GlobalAlert/Accept", "frames 5");

            // the earnings of the channel's videos
            Engine.Get().AddMoney(1000);
            // Read after the top-up, so the check holds whatever the song cost.
            float money = Engine.Get().Money;
            Play.Do("click " + radiofy + "Licence/Panel/Buy", "frames 10");
            Assert.Equal(2, MusicLibraryDAO.getRoyaltyLevel());
            Assert.Equal(money - 500f, Engine.Get().Money);
            Assert.StartsWith("Copyright licence: <color=#00B7FF>Silver licence", Play.Text(radiofy + "Licence/Description"));
        }
    }

    // J41: once every station on the air is subscribed, the next empty slot, opened at the next visit, shows an empty
    // list of stations, and its Exit goes back to the slots.
    [Fact]
    public void RadiofysListOfStationsIsEmptyOnceEveryStationOnTheAirIsSubscribed()
    {
        using (Premium.Bought(Purchaser.kProductIDNonConsumableMusic))
        {
            Play.NewGame("Music");
            int exceptions = PlayerLoop.exceptionCount;
            OpenShop();
            Play.Do("click " + Shop + "Main/Music/Open", "frames 30");
            string radiofy = Shop + "UIRadiofy(Clone)/";
            string slots = radiofy + "Radios/UIRadioPrefab(Clone)";
            string holder = radiofy + "Subscribe/Window/List/UIRadioSubscribeHolder(Clone)";
            // the two stations on the air before day 20
            Play.Do("click " + slots + "/Empty/BackgroundEmpty", "frames 10", "click " + holder + "/Subscribe", "frames 10",
                    "click " + slots + "#2/Empty/BackgroundEmpty", "frames 10", "click " + holder + "/Subscribe", "frames 10");
            Assert.Equal(2, RadioDAO.getSubscribedRadios().Count);
            Assert.Empty(RadioDAO.getActiveNotSubscribedRadios(Engine.Get().current_day));

            // the shop closed and opened again, its lists made anew
            Play.Do("click " + Shop + "Close", "frames 30");
            OpenShop();
            Play.Do("click " + Shop + "Main/Music/Open", "frames 30", "click " + slots + "#3/Empty/BackgroundEmpty", "frames 10");
            Assert.NotNull(Host.Find(radiofy + "Subscribe/Window"));
            // With no station left, the window shows no holder and the slots are hidden behind it.
            Assert.Null(Host.Find(holder));
            Assert.Null(Host.Find(radiofy + "Radios"));
            Play.Do("click " + radiofy + "Subscribe/Window/Exit", "frames 10");
            Assert.Null(Host.Find(radiofy + "Subscribe/Window"));
            Assert.Contains(slots + "#3/Empty/BackgroundEmpty [Button]", Play.Ui());
            Assert.Equal(exceptions, PlayerLoop.exceptionCount);
        }
    }
}
