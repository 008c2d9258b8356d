using System;
using System.IO;
using System.Linq;
using Xunit;

public class SocialTests
{
    [Fact]
    public void TheInboxOpensFromTheHeaderAndItsQuestTabListsTheDailyQuests()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        string[] s = GameWorld.RunStart(dir, GameWorld.Home.Concat(new[] { "call PanelMenuPlayer OnButton_Inbox", "wait 2", "screen",
            "call PanelMenuSubNavigation OnAttemptSubNavigation 1", "wait 2", "screen" }).ToArray()).Split("> screen");
        Assert.Contains("[UIManager/panelSocial/panelInbox] PanelMenuSocialInbox", s[1]);
        Assert.DoesNotContain("PanelMenuSocialQuest", s[1]);
        Assert.Contains("[UIManager/panelSocial/panelQuest] PanelMenuSocialQuest", s[2]);
        Assert.Contains("labelTitle: Daily Quests", s[2]);
        Assert.Contains("gridTask/Task_00/labelProgress: 1 - 0/2", s[2]);
    }

    // The tutorial's first episode earned the story achievement: its reward waits in the inbox and is collected once.
    [Fact]
    public void AnInboxRewardIsReadAndClaimedOnce()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        string[] s = GameWorld.RunStart(dir, GameWorld.Home.Concat(new[] { "call PanelMenuPlayer OnButton_Inbox", "wait 1", "call Inbox_02 OnButton_Select",
            "wait 1", "screen", "call PanelMenuSocialInboxMessage OnButton_Collect", "wait 1", "screen", "call PanelMenuSocialInboxMessage OnButton_Collect", "wait 1",
            "screen" }).ToArray()).Split("> screen");
        Assert.Contains("inboxMessage/labelTitle: Story Accomplished I", s[1]);
        int[] wallet = new int[4];
        for (int i = 1; i < 4; i++) wallet[i] = StoreTests.Figure(s[i], "labelSoftCurrency") + StoreTests.Figure(s[i], "labelHardCurrency");
        Assert.True(wallet[2] > wallet[1]);
        Assert.Equal(wallet[2], wallet[3]);
    }
}
