using UnityEngine;
using Xunit;

// The life in the house: sleep (J15), eat (J16), the wardrobe (J17), the PC (J18), deliveries (J19), the ghost PC of
// house 3 (J20), work (J21), study and Mom (J22) and the devices (J23).
public class HouseTests
{
    // J15: the bed's Rest walks the player to the bed, his energy refills and he gets up
    [Fact]
    public void RestingInTheBedRefillsTheEnergyAndThePlayerGetsUp()
    {
        Play.NewGame();
        int exceptions = PlayerLoop.exceptionCount;
        PlayerStateManager player = Game.instance.player[0];
        Engine.Get().youtuber.energy = 30f;

        Play.Do("click Room/Bed");
        Assert.Equal("bed", Play.Text("UIController/Extra/CircularMenu/CenterLabel"));
        Play.Do("click UIController/Extra/CircularMenu/Items/Item0", "frames 20");
        Assert.Equal(EPlayerStates.PS_Walk, player.currentStateEnum);
        Play.Do("frames 100");
        Assert.Equal(EPlayerStates.PS_BedUse, player.currentStateEnum);
        Assert.Equal(YoutuberController.YoutuberAction.Resting, Engine.Get().youtuber.action);
        Assert.True(Vector3.Distance(GameObject.Find("Room/Bed").transform.position, player.transform.position) < 0.1f);
        Play.Do("frames 200");

        Assert.True(Engine.Get().youtuber.energy > 95f);
        Assert.Equal(EPlayerStates.PS_Idle, player.currentStateEnum);
        Assert.Equal(EOrderActions.OA_None, player.currentOrder);
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }
}
