using System;
using System.IO;
using Xunit;

public class StoryTests
{
    [Fact]
    public void StoryLeadsFromSeasonThroughDifficultyToTeamSelect()
    {
        string dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        string output = GameWorld.RunStart(dataDir, "call panelEula OnButton_Accept", "wait 3",
            "call Nav_2 OnButton_Select", "wait 3", "call 00_Mode OnButton_Select", "wait 3", "screen",
            "call 00_Episode OnButton_Select", "wait 3", "screen");
        Assert.Contains("labelStoryTitle: Season 1", output);
        Assert.Contains("labelStorySubtitle: Episode 1/2", output);
        Assert.Contains("gridEpisodes/00_Episode/labelTitle: k_DIFF_EASY", output);
        Assert.Contains("[UIManager/panelSquadSelectTeam] PanelMenuSquadSelectTeam", output);
        Assert.Contains("labelRatingTarget: 410", output);
    }
}
