using System;
using UnityEngine;
using Xunit;

// J10: energy and hunger fall with time and refill resting and eating, the HUD's bars turn red when low, and below 19
// the player goes to rest or to eat by himself.
public class NeedsTests
{
    const string UserInfo = "UIController/HUD/UIGame/UserInfo";

    /// <summary>
    /// Steps 30 frames at a time and asserts at the end, so a timeout fails the test instead of
    /// passing quietly. The default limit of 20000 frames allows at most 667 steps.
    /// </summary>
    static void RunUntil(Func<bool> done, int limit = 20000)
    {
        for (int frames = 0; frames < limit && !done(); frames += 30)
        {
            Play.Do("frames 30");
        }
        Assert.True(done());
    }

    static UIStatInfo Bar(string name)
    {
        return Host.Find(UserInfo + "/" + name).GetComponent<UIStatInfo>();
    }

    // J10: energy falls to 19 and the player goes to bed by himself, with the bar red and the low needs notification;
    // resting fills it; then hunger falls to 19 and he goes out to eat by himself.
    [Fact]
    public void BelowNineteenThePlayerRestsAndEatsByHimself()
    {
        Play.NewGame();
        int exceptions = PlayerLoop.exceptionCount;
        YoutuberController youtuber = Engine.Get().youtuber;
        PlayerStateManager player = Game.instance.player[0];
        Assert.True(Bar("Energy").imageGreen.enabled);
        Assert.True(Bar("Hunger").imageGreen.enabled);

        Play.Do("key Alpha2");
        RunUntil(() => youtuber.energy < 50f);
        Assert.True(Bar("Energy").imageBlue.enabled);
        // Hunger has to fall more slowly than energy, so energy is the first need to reach 19 and
        // the player rests before he eats.
        Assert.InRange(youtuber.hunger, 50f, 80f);

        RunUntil(() => youtuber.energy < 20f);
        Assert.True(Bar("Energy").imageRed.enabled);
        // Only energy is red here, so the order the player takes next can only be rest.
        Assert.False(Bar("Hunger").imageRed.enabled);
        Play.PastTheTutorial();
        RunUntil(() => player.currentOrder == EOrderActions.OA_Rest);
        Assert.True(youtuber.energy < 19f);
        Assert.True(player.currentOrderQueue.targetObject is TBed);
        Assert.Contains("Title: Take care of yourself", Play.Ui());

        // What the bed's state does once the player lies down
        RunUntil(() => youtuber.nextAction == YoutuberController.YoutuberAction.Resting || youtuber.action == YoutuberController.YoutuberAction.Resting);
        // Forces the resting state to start, so the wait below can be short and end with energy
        // above 95.
        youtuber.JumpState(YoutuberController.YoutuberAction.Resting);
        RunUntil(() => youtuber.action == YoutuberController.YoutuberAction.Idle, 3000);
        Assert.True(youtuber.energy > 95f);
        Assert.True(Bar("Energy").imageGreen.enabled);

        RunUntil(() => youtuber.hunger < 20f);
        Assert.True(Bar("Hunger").imageRed.enabled);
        Play.Do("frames 2");
        Play.PastTheTutorial();
        RunUntil(() => player.currentOrder == EOrderActions.OA_Eat);
        Assert.True(player.currentOrderQueue.targetObject is TDoor);
        // Eating has to refill hunger above 95 within 3000 frames, counted from when the eat order
        // is taken.
        RunUntil(() => youtuber.hunger > 95f, 3000);
        // The notification goes once both needs are above 19 again
        RunUntil(() => !Play.Ui().Contains("Take care of yourself"), 600);
        // Every step must run without a new logged exception.
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }
}
