using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

// J48: an invitation to record a video outside as another youtuber's guest (StoryMakeVideoOutside): his call, the
// brief; accepted, the player goes out through the door, and back home is paid with money, subscribers, experience
// and a chance of a card.
public class OutsideTests
{
    const string Popup = "UIController/Popups/PopupBi/";
    const string Brief = "UIController/Screens/UIInfoMission(Clone)/";

    // J48: a youtuber of the episodes' level (19, the talent Capitulos learned on the talents screen; the first
    // house's level cap then keeps the experience back), the story past its first commission; the invitations come
    // on the way back home (the school here), the first one some days after the first way back
    [Fact]
    public void AnInvitationOutsideIsAcceptedAndPaidOnTheWayBack()
    {
        Play.Seed(13);
        Play.NewGame("Gaming");
        int exceptions = PlayerLoop.exceptionCount;
        Play.Do("frames 60");
        // The story's steps up to the end of the first commission are completed directly, in their
        // order.
        foreach (NarrativaGaming.EPaso paso in new[] { NarrativaGaming.EPaso.Casa1_Inicio, NarrativaGaming.EPaso.Casa1_Trabajar, NarrativaGaming.EPaso.Casa1_FinTutorial, NarrativaGaming.EPaso.Casa1_ConsigueSubs, NarrativaGaming.EPaso.Casa1_Encargo, NarrativaGaming.EPaso.Casa1_EncargoFin })
        {
            Engine.Get().narrativa.CompletarPaso((int)paso);
        }
        YoutuberController me = Engine.Get().youtuber;
        // One point more than the level-19 amount.
        me.AddMainExp(YoutuberController.getExperienciePerLevel(19) + 1);
        CommissionTests.AwaitPopup(null, 2);
        UIController.instance.uiGame.UpdateBoxOptionsAlerts();
        Play.Do("click UIController/HUD/UIGame/OptionsBar/Talents", "frames 30", "click UIController/Screens/UITalents(Clone)/ActivesGaming/Capitulos/Learn", "frames 10");
        Assert.True(Engine.Get().talentController.talentTree.GetUnlockedValue(TalentTree.TalentType.Capitulos));
        Play.PastTheTutorial();
        Play.Do("click UIController/Screens/UITalents(Clone)/Close", "frames 30");

        // nextStory is private and static. Writing -1 means the value read after the trip is the
        // one the trip itself set, which must be more than 7 days ahead.
        FieldInfo next = typeof(StoryMakeVideoOutside).GetField("nextStory", BindingFlags.NonPublic | BindingFlags.Static);
        next.SetValue(null, -1f);
        MissionTests.GoToSchool();
        float due = (float)next.GetValue(null);
        Assert.True(due > Engine.Get().current_day + 7);
        Play.Do("key Alpha2");
        // Time runs until the invitation's day, bounded at 3000 waits.
        for (int i = 0; i < 3000 && Engine.Get().current_day < due; i++)
        {
            CommissionTests.AwaitPopup(null, 1);
        }
        Play.Do("key Alpha1");
        CommissionTests.AwaitPopup(null, 3);
        MissionTests.GoToSchool();
        Assert.True(CommissionTests.AwaitPopup("Video with another youtuber"));
        Assert.Equal("Marc, do you want to come and record a video with me?", Play.Text(Popup + "Description"));
        Play.Do("click " + Popup + "OK", "frames 30");
        Assert.Equal("Video with another youtuber", Play.Text(Brief + "Title"));
        // The invitation's row is the savegame's Story of Type 5. Its Complete must turn to 1 on
        // the way back.
        DAO.Story story = DAO.Database.Select<DAO.Story>(s => s.Id_savegame == Engine.GetSavegame() && s.Type == 5)[0];
        float money = Engine.Get().Money;
        long subscribers = ChannelDAO.getChannel().Subscribers;
        Play.Do("click " + Brief + "Accept", "frames 30");
        // he walks to the door from where he stands, and goes out through it
        PlayerStateManager player = Game.instance.player[0];
        Assert.Equal(EOrderActions.OA_VideoOutside, player.currentOrder);
        // Walks for up to 600 frames. The state that follows the walk must be the exit through the
        // door.
        for (int i = 0; i < 600 && player.currentStateEnum == EPlayerStates.PS_Walk; i++)
        {
            Play.Do("frames 1");
        }
        Assert.Equal(EPlayerStates.PS_ExitHouse, player.currentStateEnum);

        Assert.True(CommissionTests.AwaitPopup("Video with another youtuber"));
        // The pay is 5 x level x 5. At level 19 that is 475.
        Assert.Equal("Video done! You earned " + LocaleManager.formatMoney((int)(5 * me.GetLevel() * 5), 0) + ". Subscribers: "
            + LocaleManager.formatNumber(ChannelDAO.getChannel().Subscribers - subscribers) + ".", Play.Text(Popup + "Description"));
        Assert.Equal(money + (int)(5 * me.GetLevel() * 5), Engine.Get().Money);
        Assert.True(ChannelDAO.getChannel().Subscribers > subscribers);
        Assert.Equal(1, DAO.Database.Select<DAO.Story>(s => s.Id == story.Id)[0].Complete);
        Play.Do("click " + Popup + "OK", "frames 30");
        Assert.Equal(exceptions, PlayerLoop.exceptionCount);
    }
}
