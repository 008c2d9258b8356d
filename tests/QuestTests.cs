using System;
using System.IO;
using Xunit;

public class QuestTests
{
    [Fact]
    public void AnOpenedLootCaseCountsForTheQuestsAndTheAchievementsAndIsKept()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        string s = GameWorld.RunStart(dir, "call panelEula OnButton_Accept", "wait 3", "call PanelPopupNewsEvent OnButton_Close", "wait 1",
            "call PanelMenuNavigation OnAttemptNavigation STORE", "wait 3",
            "call objGroups/00_Group/gridItems/00_Item OnButton_Purchase", "call PanelPopupStoreItemInfo OnButton_Purchase", "wait 3",
            "call PanelMenuNavigation OnAttemptNavigation LOOT", "wait 3",
            "call wrapGachaList/Gacha_02 OnButton_Open", "wait 3", "call Chest_006 OnButton_Open", "wait 6",
            "call PanelMenuNavigation OnAttemptNavigation HOME", "wait 3", "call panelHome OnButton_Quests", "wait 2", "screen",
            "call PanelMenuPlayer OnButton_Inbox", "wait 2", "screen");
        Assert.Contains("Task_00/labelProgress: 1/2", s);
        Assert.Contains("Inbox_00/labelName: Starman I", s);
        Assert.Contains("\\\"Ach_2\\\":\\\"2$$;1$$;1$$;1$$;", File.ReadAllText(Path.Combine(dir, "playerprefs.json")));

        string again = GameWorld.RunStart(dir, "call panelHome OnButton_Quests", "wait 2", "screen");
        Assert.Contains("Task_00/labelProgress: 1/2", again);
        Assert.Contains("Milestone_01/labelLimit: 80", again);
        Assert.Contains("labelNext: Next reward at 30", again);
    }
}
