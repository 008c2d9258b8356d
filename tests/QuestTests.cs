using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class QuestTests
{
    [Fact]
    public void AnOpenedLootCaseCountsForTheQuestsAndTheAchievementsAndIsKept()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        string s = GameWorld.RunStart(dir, GameWorld.OpenACase.Concat(new[] {
            "call PanelMenuNavigation OnAttemptNavigation HOME", "wait 3", "call panelHome OnButton_Quests", "wait 2", "screen",
            "call PanelMenuPlayer OnButton_Inbox", "wait 2", "screen" }).ToArray());
        Assert.Contains("Task_00/labelProgress: 1 - 1/2", s);
        Assert.Contains("Inbox_02/labelName: Starman I\n", s);
        Assert.Contains("\\\"Ach_2\\\":\\\"2$$;1$$;1$$;1$$;", File.ReadAllText(Path.Combine(dir, "playerprefs.json")));

        string again = GameWorld.RunAgain(dir, "call panelHome OnButton_Quests", "wait 2", "screen", "call PanelMenuSocialQuest OnButton_Next",
            "wait 2", "screen");
        Assert.Contains("Task_00/labelProgress: 1 - 1/2", again);
        Assert.Contains("Milestone_01/labelLimit: 80", again);
        Assert.Contains("labelNext: Next reward at 80", again);
        // The weekly quest's counts that earn no points yet: the first-time flow's two cases and level-ups, and this case.
        Assert.Contains("Task_00/labelProgress: 3/10", again);
        Assert.Contains("Task_01/labelProgress: 2/5", again);
    }

    // A registered player's quest score goes to the server as sessions: the 110 points earned as a guest go at the login,
    // once the quest's leaderboard is read, and reach both milestones (30, 80); the level-up's 30 and the second loot
    // case's 50 reach none; the server puts each milestone's reward in the inbox once.
    [Fact]
    public void TheServerGrantsEachQuestMilestoneOnceToTheInbox()
    {
        string dir = GameWorld.Registered(GameWorld.BuyItemAndOpenACase("objGroups/00_Group/gridItems/03_Item").Concat(new[] {
            "call PanelPopupItemReward ClosePopup", "call PanelMenuNavigation OnAttemptNavigation HOME", "wait 3",
            "call panelHome OnButton_Quests", "wait 2" }).ToArray());
        string[] s = Regex.Split(GameWorld.RunAgain(dir, "call Nav_1 OnButton_Select", "wait 2",
            "call gridSquadOwned/00_Select OnButton_Select", "wait 3", "call gridLevelUp/0000_List OnButton_Select", "wait 1",
            "call PanelMenuSquadInfoDetails OnButton_Upgrade", "wait 8", "call PanelMenuPlayer OnButton_Inbox", "wait 2", "screen",
            "call Inbox_02 OnButton_Select", "wait 1", "call PanelMenuSocialInboxMessage OnButton_Collect", "wait 1",
            "call PanelPopupItemReward ClosePopup", "call PanelMenuNavigation OnAttemptNavigation STORE", "wait 3",
            "call objGroups/00_Group/gridItems/00_Item OnButton_Purchase", "call PanelPopupStoreItemInfo OnButton_Purchase", "wait 3",
            "call PanelMenuNavigation OnAttemptNavigation LOOT", "wait 3", "call wrapGachaList/Gacha_02 OnButton_Open", "wait 3",
            "call Chest_006 OnButton_Open", "wait 3", "call PanelPopupItemReward ClosePopup", "call PanelMenuPlayer OnButton_Inbox", "wait 2",
            "screen", "call Inbox_00 OnButton_Select", "wait 1", "call PanelMenuSocialInboxMessage OnButton_Collect", "wait 1", "screen"),
            "\n> screen\n");
        Assert.Contains("Inbox_01/labelDesc: Milestone reached: 30 points", s[1]);
        Assert.Contains("Inbox_00/labelDesc: Milestone reached: 80 points", s[1]);
        Assert.Single(Regex.Matches(s[2], "labelDesc: Milestone reached: 30 points\n"));
        Assert.Single(Regex.Matches(s[2], "labelDesc: Milestone reached: 80 points\n"));
        Assert.Contains("Inbox_00/labelName: Daily Quests", s[2]);
        Assert.Equal(StoreTests.Figure(s[2], "labelHardCurrency") + 10, StoreTests.Figure(s[3], "labelHardCurrency"));
    }
}

// Reads the game's texts in this process: one test at a time with the other such tests.
[Collection("In process")]
public class QuestTextTests
{
    // A fight-type task that sets only the fight type, or only the rarity, names it in its text.
    [Fact]
    public void AFightTypeTaskWithOneFilterNamesIt()
    {
        TaskFightWinFightType task = new TaskFightWinFightType { m_TaskDefn = new TaskDefinition { m_EnumParam1 = (int)Gameplay.eFightType.FIGHT_TAG, m_EnumParam3 = (int)eRarity.NONE } };
        Assert.Equal("Win Tag team fights", task.TaskDescription);
        task.m_TaskDefn = new TaskDefinition { m_EnumParam1 = (int)Gameplay.eFightType.NONE, m_EnumParam3 = (int)eRarity.STAR_1 };
        Assert.Equal("Win fights against One star superstars", task.TaskDescription);
    }
}
