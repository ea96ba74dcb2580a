/*
 * Tests the profile and talents screens: each test seeds the next start, plays a new game through
 * Play, changes the youtuber's data directly, then clicks HUD buttons and reads the Text at UI
 * paths. Play.Seed must come before Play.NewGame, because the start uses the seed once and resets
 * it to 1. Dispose clears the store's static instance after every test, so a product marked bought
 * by the music or cooking test does not carry into the next one. Most tests compare the exception
 * count at their end with a snapshot taken after the start.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

// J27: the profile shows the chosen youtuber's skills, personality, channel, balance and relation, and the instrument or
// cooking tab of those channels. J28: the talents screen.
public class ProfileTests : IDisposable
{
    const string Profile = "UIController/Screens/UIMyInfo(Clone)/";
    const string Talents = "UIController/Screens/UITalents(Clone)/";

    // The store forgets what a test marked bought
    public void Dispose()
    {
        // Nulls the private static field by reflection; xUnit disposes each test's instance of
        // this class after that test runs.
        typeof(Purchaser).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    // J27
    [Fact]
    public void TheProfileShowsThePlayersSkillsPersonalityChannelAndBalance()
    {
        // Seeds only the next start; any test that does not call Seed starts from 1.
        Play.Seed(271);
        Play.NewGame();
        // Snapshot taken after the new game, so exceptions from the start itself do not count
        // against the test.
        int exceptions = PlayerLoop.exceptionCount;
        // A fractional value, expected to show as "12" below rather than 12.5 or 13.
        Engine.Get().youtuber.scripting = 12.5f;

        Play.Do("click UIController/HUD/UIGame/OptionsBar/Profile", "frames 30");
        Assert.Equal("Marc", Play.Text(Profile + "Team/Content/Item(Clone)/Name"));
        Assert.Equal("12", Play.Text(Profile + "Profile/Skills/Scripting/Value"));
        Assert.Equal("1", Play.Text(Profile + "Profile/Skills/Effects/Value"));
        Assert.Equal("No personality", Play.Text(Profile + "Profile/Personality/Name"));
        Assert.Equal("Gaming", Play.Text(Profile + "Profile/Channel/Name"));
        Assert.Equal("Income last month: $0", Play.Text(Profile + "Profile/Balance/Label"));
        Assert.Null(Host.Find(Profile + "Profile/Relation"));
        // Opening the profile pauses the game, and closing it must resume play.
        Assert.True(Engine.Get().game_paused);

        Play.Do("click " + Profile + "Close", "frames 30");
        Assert.Null(Host.Find(Profile));
        Assert.False(Engine.Get().game_paused);
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }

    // J27: the music channel's tab shows the instrument skills and the favourite one
    [Fact]
    public void TheMusicChannelsProfileHasTheInstrumentsTab()
    {
        Purchaser.instance.MarkBoughtForTest(Purchaser.kProductIDNonConsumableMusic);
        Play.Seed(272);
        Play.NewGame("Music");
        // The drums skill row of this youtuber is raised to 9 and saved before the profile opens.
        DAO.Youtuber_skill drums = YoutuberSkillDAO.getAllYoutuberSkills(Engine.Get().youtuber.GetID()).Find(s => s.Skill_type == (long)YoutuberSkillDAO.SkillType.Drums);
        drums.Skill_amount = 9;
        drums.Save();

        Play.Do("click UIController/HUD/UIGame/OptionsBar/Profile", "frames 30", "click " + Profile + "TopMenu/Specific", "frames 10");
        // The Specific tab replaces the Profile panel rather than stacking over it.
        Assert.Null(Host.Find(Profile + "Profile"));
        Assert.Equal("Drums", Play.Text(Profile + "Instruments/Skills/Drums/Name"));
        Assert.Equal("9", Play.Text(Profile + "Instruments/Skills/Drums/Amount"));
        Assert.Equal("1", Play.Text(Profile + "Instruments/Skills/Guitars/Amount"));
        // Drums, at 9, is expected as the favourite over the instruments left at 1.
        Assert.Equal("Drums", Play.Text(Profile + "Instruments/Skills/Favourite/Name"));

        Play.Do("click " + Profile + "TopMenu/Profile", "frames 10");
        Assert.Null(Host.Find(Profile + "Instruments/Skills"));
        Assert.Equal("Music", Play.Text(Profile + "Profile/Channel/Name"));
    }

    // J27: the cooking channel's tab shows the cooking skills and the utensils each one uses
    [Fact]
    public void TheCookingChannelsProfileHasTheCookingTab()
    {
        Purchaser.instance.MarkBoughtForTest(Purchaser.kProductIDNonConsumableCooking);
        Play.Seed(273);
        Play.NewGame("Cooking");

        Play.Do("click UIController/HUD/UIGame/OptionsBar/Profile", "frames 30", "click " + Profile + "TopMenu/Specific", "frames 10");
        Assert.Equal("1", Play.Text(Profile + "Cooking/Skills/Boil/Amount"));
        Assert.Null(Host.Find(Profile + "Instruments/Skills"));
        // Each cooking skill carries a Hover child with one hovertextN Text per utensil, in order.
        Transform hover = Host.Find(Profile + "Cooking/Skills/Bind").transform.Find("Hover");
        Assert.Equal("Pots", hover.Find("hovertext0").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal("Mixers", hover.Find("hovertext1").GetComponent<UnityEngine.UI.Text>().text);
    }

    // J28
    [Fact]
    public void TheTalentsScreenShowsTheChannelsTalentsAndSpendsATalentPoint()
    {
        Play.Seed(274);
        Play.NewGame();
        int exceptions = PlayerLoop.exceptionCount;
        Assert.Contains("UIController/HUD/UIGame/OptionsBar/Talents [Button, disabled]", Play.Ui());
        YoutuberController me = Engine.Get().youtuber;
        // Adds experience 100 at a time and recomputes the level until it reaches 3; the test then
        // expects exactly one talent point.
        while (me.mainLevel < 3)
        {
            me.data.Main_exp += 100;
            me.UpdateMainLevel();
        }
        // The option bar's alerts are refreshed after the direct data change, before its Talents
        // button is clicked.
        UIController.instance.uiGame.UpdateBoxOptionsAlerts();
        Assert.Equal(1, me.talentPoints);

        Play.Do("click UIController/HUD/UIGame/OptionsBar/Talents", "frames 30");
        Assert.Equal("Gaming talents", Play.Text(Talents + "Title"));
        Assert.Equal("Publishers' friend", Play.Text(Talents + "ActivesGaming/AmigoDeLasEditoras/Name"));
        Assert.Equal("Level 5", Play.Text(Talents + "ActivesGaming/PrimerasImpresiones/Level"));
        Assert.Contains(Talents + "ActivesGaming/PrimerasImpresiones/Learn [Button, disabled]", Play.Ui());
        Assert.Null(Host.Find(Talents + "ActivesMusic"));
        Assert.Null(Host.Find(Talents + "PassivesGaming"));

        // Learning must spend the point both on the controller (talentPoints) and in its saved
        // data (Talent_points).
        Play.Do("click " + Talents + "ActivesGaming/AmigoDeLasEditoras/Learn");
        Assert.Equal("1 / 1", Play.Text(Talents + "ActivesGaming/AmigoDeLasEditoras/Rank"));
        Assert.True(Engine.Get().talentController.talentTree.getProgress(TalentTree.TalentType.AmigoDeLasEditoras));
        Assert.Equal(0, me.talentPoints);
        Assert.Equal(0, me.data.Talent_points);
        // With no points left, this other talent's Learn button is expected to stay disabled.
        Assert.Contains(Talents + "ActivesGaming/AmistadesMarket/Learn [Button, disabled]", Play.Ui());

        // The Passives tab swaps the actives panel out for the passives one.
        Play.Do("click " + Talents + "Tabs/Passives");
        Assert.Null(Host.Find(Talents + "ActivesGaming"));
        Assert.Equal("Bargain hunter", Play.Text(Talents + "PassivesGaming/OffPrice/Name"));
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }
}
