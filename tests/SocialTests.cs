using System;
using System.IO;
using Xunit;

public class SocialTests
{
    [Fact]
    public void TheInboxOpensFromTheHeaderAndItsQuestTabListsTheDailyQuests()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        string[] s = GameWorld.RunStart(dir, "call PanelMenuEula OnButton_Accept", "wait 3", "call PanelMenuPlayer OnButton_Inbox", "wait 2", "screen",
            "call PanelMenuSubNavigation OnAttemptSubNavigation 1", "wait 2", "screen").Split("> screen");
        Assert.Contains("[UIManager/panelSocial/panelInbox] PanelMenuSocialInbox", s[1]);
        Assert.DoesNotContain("PanelMenuSocialQuest", s[1]);
        Assert.Contains("[UIManager/panelSocial/panelQuest] PanelMenuSocialQuest", s[2]);
        Assert.Contains("labelTitle: Daily Quests", s[2]);
        Assert.Contains("gridTask/Task_00/labelProgress: 0/2", s[2]);
    }

    [Fact]
    public void AnInboxRewardIsReadAndClaimedOnce()
    {
        GameWorld.Boot();
        GameWorld.Run("call panelEula OnButton_Accept", "wait 3");
        GameManager.Instance.AchivementManager.m_onEpisodeComplete(eGameMode.STORY_MODE);
        long gold = GameManager.Instance.MyPlayerData.MyWallet.Gold, cash = GameManager.Instance.MyPlayerData.MyWallet.Cash;
        GameWorld.Run("wait 1", "call PanelMenuPlayer OnButton_Inbox", "wait 1", "call Inbox_00 OnButton_Select", "wait 1");
        string read = GameWorld.Screen();
        GameWorld.Run("call PanelMenuSocialInboxMessage OnButton_Collect", "wait 1");
        long gained = GameManager.Instance.MyPlayerData.MyWallet.Gold + GameManager.Instance.MyPlayerData.MyWallet.Cash - gold - cash;
        GameWorld.Run("call PanelMenuSocialInboxMessage OnButton_Collect", "wait 1");
        long again = GameManager.Instance.MyPlayerData.MyWallet.Gold + GameManager.Instance.MyPlayerData.MyWallet.Cash - gold - cash;
        GameWorld.Quit();
        Assert.Contains("inboxMessage/labelTitle: Story Accomplished I", read);
        Assert.True(gained > 0);
        Assert.Equal(gained, again);
    }
}
