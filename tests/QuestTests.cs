using System;
using System.IO;
using System.Linq;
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
        Assert.Contains("labelName: Starman I", s);
        Assert.Contains("\\\"Ach_2\\\":\\\"2$$;1$$;1$$;1$$;", File.ReadAllText(Path.Combine(dir, "playerprefs.json")));

        string again = GameWorld.RunAgain(dir, "call panelHome OnButton_Quests", "wait 2", "screen");
        Assert.Contains("Task_00/labelProgress: 1 - 1/2", again);
        Assert.Contains("Milestone_01/labelLimit: 80", again);
        Assert.Contains("labelNext: Next reward at 80", again);
    }
}
