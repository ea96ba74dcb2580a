/*
 * Checks the game's data layer: a slot saved and loaded back, static table rows and balance values
 * read from their files, and the fallback for a missing text. The constructor points the
 * persistent data path at a new temporary folder and loads the default game, so each test starts
 * from its own store. The slot test keeps an order: rows saved, slot written, default game
 * reloaded, then the last slot loaded.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The game's data: the saved tables in a slot, the static tables and balance values from their files, the texts.
public class DataTests
{
    public DataTests()
    {
        // The "N" format gives the Guid's 32 hex digits without hyphens, so each test's folder
        // name is new.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "yl-tests-" + Guid.NewGuid().ToString("N"));
        SaveGameDataManager.Instance.LoadDefaultGame(ok => { });
    }

    [Fact]
    public void ASavedSlotLoadsBackTheSameRows()
    {
        new DAO.Savegame { Id = 1, Name = "Marc", Money = 100, Current_date = 3.5f, Random_hash = "abc" }.Save();
        DAO.Story story = new DAO.Story { Id_savegame = 1, Type = 5, Money = 20.5f };
        story.Save();
        bool saved = false;
        SaveGameDataManager.Instance.SaveSlot("marc_plays", ok => saved = ok,
            new SaveGameDataManager.SaveMetadata { alias = "Marc", channel_name = "Marc Plays", channel_type = 0, level = 3 });

        SaveGameDataManager.Instance.LoadDefaultGame(ok => { });
        // Read before the last slot is loaded, so it shows the store the reload left: the test
        // expects no savegame rows there.
        DAO.Savegames empty = new DAO.Savegames();
        empty.GetAll();
        bool loaded = false;
        SaveGameDataManager.Instance.LoadLastGame(ok => loaded = ok);

        Assert.True(saved);
        Assert.Empty(empty);
        Assert.True(loaded);
        DAO.Savegames savegames = new DAO.Savegames();
        savegames.GetAll();
        Assert.Equal("Marc", savegames[0].Name);
        Assert.Equal(100f, savegames[0].Money);
        Assert.Equal(3.5f, savegames[0].Current_date);
        DAO.Storys storys = new DAO.Storys();
        storys.FillData(o => o.Id_savegame == 1);
        Assert.Equal(story.Id, storys[0].Id);
        Assert.Equal(20.5f, storys[0].Money);
        SaveGameDataManager.SaveMetadata meta = SaveGameDataManager.SaveMetadata.parse("marc_plays");
        Assert.Equal("Marc Plays", meta.channel_name);
        Assert.Equal(3, meta.level);
        // Deleting the slot is expected to return the Random_hash saved with it, "abc".
        Assert.Equal("abc", SaveGameDataManager.Instance.DeleteSlot("marc_plays"));
        Assert.False(SaveGameDataManager.Instance.ExistsAnySlot());
    }

    [Fact]
    public void StaticTablesAndBalanceValuesComeFromTheirFiles()
    {
        DAO.Story_data presentation = DAO.DAOExcel.Story_data.getByid(2);
        DAO.Story_datas byName = new DAO.Story_datas();
        byName.FillData(o => o.Name == "DesafioCocina");

        Assert.Equal("EventPresentation", presentation.Name);
        Assert.Equal(10, byName[0].Id);
        Assert.Equal(19, DAO.DAOExcel.Game_balance.low_energy.Value);
        Assert.Equal(300, DAO.DAOExcel.Game_balance_narrativa.Casa3_PrecioPC.Value);
    }

    [Fact]
    public void ALiteralTheLanguageFileLacksComesBackAsItsKey()
    {
        Assert.Equal("_no_such_literal_", LocaleManager.getLiteral("_no_such_literal_"));
    }
}
