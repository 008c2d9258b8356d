/*
 * Checks the inbox opened from the player header and its daily quest tab. It also checks an
 * achievement reward earned in one run, then read and collected in the next. The test reads screen
 * dumps, currency figures and the saved playerprefs.json.
 */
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
        // Dump lines give the panel path in brackets followed by the component name; the quest
        // panel is absent until sub-tab 1 is chosen.
        Assert.Contains("[UIManager/panelSocial/panelInbox] PanelMenuSocialInbox", s[1]);
        Assert.DoesNotContain("PanelMenuSocialQuest", s[1]);
        Assert.Contains("[UIManager/panelSocial/panelQuest] PanelMenuSocialQuest", s[2]);
        Assert.Contains("labelTitle: Daily Quests", s[2]);
        Assert.Contains("gridTask/Task_00/labelProgress: 1 - 0/2", s[2]);
    }

    // An achievement earned in one run (a loot case's character: Starman I) keeps its reward in the inbox for the next,
    // where it is read and claimed once; the achievement is saved as rewarded.
    [Fact]
    public void AnInboxRewardIsReadAndClaimedOnce()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        // The first run opens a case, which earns the achievement; RunAgain continues on the same
        // directory.
        GameWorld.RunStart(dir, GameWorld.OpenACase);
        string[] s = GameWorld.RunAgain(dir, "call PanelMenuPlayer OnButton_Inbox", "wait 1", "call Inbox_02 OnButton_Select", "wait 1",
            "screen", "call PanelMenuSocialInboxMessage OnButton_Collect", "wait 1", "screen",
            "call PanelMenuSocialInboxMessage OnButton_Collect", "wait 1", "screen").Split("> screen");
        Assert.Contains("inboxMessage/labelTitle: Starman I", s[1]);
        // The first Collect raises soft currency by 100, e.g. 500 becomes 600.
        Assert.Equal(StoreTests.Figure(s[1], "labelSoftCurrency") + 100, StoreTests.Figure(s[2], "labelSoftCurrency"));
        // The second Collect of the same message changes nothing.
        Assert.Equal(StoreTests.Figure(s[2], "labelSoftCurrency"), StoreTests.Figure(s[3], "labelSoftCurrency"));
        // Matched against the raw save text, where the nested JSON's quotes are escaped.
        Assert.Contains("\\\"Ach_2\\\":\\\"2$$;1$$;1$$;1$$;1$$;", File.ReadAllText(Path.Combine(dir, "playerprefs.json")));
        // A third run no longer lists the claimed message in the inbox.
        Assert.DoesNotContain("labelName: Starman I\n", GameWorld.RunAgain(dir, "call PanelMenuPlayer OnButton_Inbox", "wait 1", "screen"));
    }
}
