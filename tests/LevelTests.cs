using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// J12: experience (a published video's reward) raises the level and, on odd levels, the talent points; the level-up
// notification opens the popup that lists what the level unlocked.
public class LevelTests
{
    const string Popup = "UIController/Popups/PopupLevelup";

    // The level-up notification, once the old me's tips on the new levels (the rival's popups) are answered, opens the
    // popup
    static UIGenericPopupLevelup OpenTheLevelUp()
    {
        // The notification is found by its title's line in the interface dump, and its path is
        // that line up to "/Title: ".
        string title = Array.Find(Play.Ui().Split('\n'), line => line.EndsWith("/Title: Level up!"));
        Assert.NotNull(title);
        // The rival's popups come over the notification, so they are answered before its button is
        // clicked.
        Play.AnswerPopups();
        // For a line "A/B/Title: Level up!", the click goes to "A/B/Button".
        Play.Do("click " + title.Substring(0, title.IndexOf("/Title: ")) + "/Button", "frames 30");
        Assert.True(UIController.instance.popLevelup.isVisible);
        return UIController.instance.popLevelup;
    }

    // J12: level 2 gives no talent point, and its popup lists none; level 3 gives one; the level-up notification opens
    // the popup with the level's clothes, card and talent; its button closes it.
    [Fact]
    public void ExperienceRaisesTheLevelAndTheNotificationOpensWhatItUnlocked()
    {
        Play.NewGame();
        int exceptions = PlayerLoop.exceptionCount;
        YoutuberController youtuber = Engine.Get().youtuber;
        Assert.Equal("1", Play.Text("UIController/HUD/UIGame/UserInfo/Level"));

        // One more than level 2's threshold is enough for exactly one level.
        youtuber.AddMainExp(YoutuberController.getExperienciePerLevel(2) + 1);
        Play.Do("frames 10");
        Assert.Equal(2, youtuber.mainLevel);
        Assert.Equal(0, youtuber.talentPoints);
        UIGenericPopupLevelup popup = OpenTheLevelUp();
        Assert.Equal("2", Play.Text(Popup + "/Level"));
        // No active item carries the talent sprite, since level 2 gives no talent point.
        Assert.DoesNotContain(popup.list, item => item.activeSelf && item.GetComponent<UILevelUpItem>().image.sprite == popup.listSprites[(int)UIGenericPopup.Data.DataLevelUpItem.IconTypes.Talent]);
        Play.Do("click " + Popup + "/Close", "frames 90");
        // This tops up to one past level 3's threshold: with a threshold of 300 and 151 held, it
        // adds 150.
        youtuber.AddMainExp(YoutuberController.getExperienciePerLevel(3) - youtuber.GetCurrentMainExp() + 1);
        Play.Do("frames 30");
        Assert.Equal(3, youtuber.mainLevel);
        Assert.Equal(1, youtuber.talentPoints);
        Assert.Equal("3", Play.Text("UIController/HUD/UIGame/UserInfo/Level"));
        Assert.Contains("/Title: New talent point", Play.Ui());

        OpenTheLevelUp();
        Assert.Equal("3", Play.Text(Popup + "/Level"));
        long sex = youtuber.data.Sex;
        int clothes = DAO.DAOExcel.Cloth_item.GetIdsList(o => o.Level == 3 && o.Sex == sex).Count;
        List<KeyValuePair<UIGenericPopup.Data.DataLevelUpItem.IconTypes, int>> unlocked = new List<KeyValuePair<UIGenericPopup.Data.DataLevelUpItem.IconTypes, int>>();
        // Clothes are listed only when level 3 has some for the player's sex; the order is
        // clothes, card, then talent.
        if (clothes > 0)
        {
            unlocked.Add(new KeyValuePair<UIGenericPopup.Data.DataLevelUpItem.IconTypes, int>(UIGenericPopup.Data.DataLevelUpItem.IconTypes.Ropa, clothes));
        }
        unlocked.Add(new KeyValuePair<UIGenericPopup.Data.DataLevelUpItem.IconTypes, int>(UIGenericPopup.Data.DataLevelUpItem.IconTypes.Cartas, 1));
        unlocked.Add(new KeyValuePair<UIGenericPopup.Data.DataLevelUpItem.IconTypes, int>(UIGenericPopup.Data.DataLevelUpItem.IconTypes.Talent, 1));
        for (int i = 0; i < unlocked.Count; i++)
        {
            UILevelUpItem item = popup.list[i].GetComponent<UILevelUpItem>();
            Assert.True(popup.list[i].activeSelf);
            Assert.Same(popup.listSprites[(int)unlocked[i].Key], item.image.sprite);
            Assert.Equal(unlocked[i].Value.ToString(), Play.Text(Popup + "/Content/Item" + (i + 1) + "/Count/Number"));
        }
        // The first item after the expected ones must be hidden, so the popup lists nothing more.
        Assert.False(popup.list[unlocked.Count].activeSelf);

        Play.Do("click " + Popup + "/Close", "frames 90");
        Assert.False(popup.isVisible);
        Assert.DoesNotContain("/Title: Level up!", Play.Ui());
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }
}
