using System.Collections.Generic;
using UnityEngine;
using Xunit;

// J26: a friend hired from the second house on, with a contract's length and salary; renew, holiday and fire; the
// weekly mood; the collaborator's own work, and leaving to eat or sleep.
public class CollaboratorTests
{
    const string Profile = "UIController/Screens/UIMyInfo(Clone)/";
    const string Contract = Profile + "ContractPopup/";

    // The story lets the player move (its step Casa1_Cambiar) and he has the money: from the profile's inventory the
    // house screen moves him to the second house, whose tutorial is stepped around as Play.NewGame does
    public static void MoveToTheSecondHouse()
    {
        Engine.Get().narrativa.CompletarPaso((int)NarrativaGaming.EPaso.Casa1_Cambiar);
        Engine.Get().AddMoney(500);
        Play.Do("click UIController/HUD/UIGame/OptionsBar/Profile", "frames 30",
            "click " + Profile + "Profile/Inventory/House", "frames 30",
            "click UIController/Screens/UIInfoHouse(Clone)/Move", "frames 40",
            "click UIController/Popups/GlobalAlert/Accept");
        Assert.True(Host.RunUntilScene("habitacio_marc_house1", 3000));
        Play.Do("frames 300");
        for (int i = 0; i < 10 && Engine.Get().tutorial.istutorialActive; i++)
        {
            Engine.Get().tutorial.SkipTutorial();
            Play.Do("frames 10");
        }
    }
}
