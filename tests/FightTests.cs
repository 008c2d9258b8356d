using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class FightTests
{
    // From a fresh start: home (the tutorials gave the story team two characters), then story's next node; the fight starts and
    // runs the given commands.
    static string[] Fight(string dataDir, params string[] fight)
    {
        List<string> c = new List<string>(GameWorld.Home);
        c.AddRange(new[] { "call Nav_2 OnButton_Select", "wait 3", "call objNodes/02_Node OnButton_Select", "wait 3", "call PanelMenuSquadSelect OnButton_Fight",
            "screen" });
        c.AddRange(fight);
        return Regex.Split(GameWorld.RunStart(dataDir, c.ToArray()), "\n> screen\n");
    }

    [Fact]
    public void QuittingAPausedFightIsADefeat()
    {
        string[] s = Fight(Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N")), "call PanelGameInput OnButton_Tap",
            "call PanelGamePlayer OnButton_Pause", "screen", "call PanelGamePauseNew OnButton_Menu", "call PanelPopupYesNo OnButton_Right", "wait 5", "screen");
        Assert.Contains("[UIManager/panelGamePause] PanelGamePauseNew", s[2]);
        Assert.Contains("labelDefeat: Defeat! Try the node again.", s[3]);
    }

    [Fact]
    public void AFightLostByKnockoutLeadsToTheReviveTutorialWhichGivesAReviveKit()
    {
        string[] s = Fight(Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N")), "wait 15", "screen",
            "call PanelGameResults OnButton_Continue", "wait 5", "screen");
        Assert.Contains(";Loss;", s[1]);
        Assert.Contains("labelDefeat: Defeat! Try the node again.", s[2]);
        Assert.Contains("Heal_Revive_Buy: REVIVE_KIT_XXL;0;1;Free", s[2]);
        Assert.DoesNotContain("Exception", s[2]);
        Assert.Contains("objVS/Versus/labelHealth: 0 / 79", s[3]);
    }

    [Fact]
    public void ASpecialCastsOnlyWhenItsEnergyIsFullAndLandsItsDamage()
    {
        string[] s = Fight(Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N")), "wait 2", "call PanelGameInput OnButton_Tap",
            "wait 0.5", "call PanelGameInput OnButton_Special2", "screen", "call PanelGameInput OnButton_Special3", "wait 5", "screen");
        Assert.Contains("gridSpecials/Special_1/labelCost: 60", s[1]);
        Assert.Contains("gridSpecials/Special_2/labelCost: 10", s[1]);
        // The signature's energy is not full: nothing is cast and the fight goes on.
        Assert.DoesNotContain("PVE_Fight_End", s[1]);
        Assert.Contains("opponentObj/labelHealth: 75%", s[2]);
        // The shared special (its energy full from the hits) takes the opponent's last 75%.
        Assert.Contains(";Win;", s[2]);
        Assert.Contains("[UIManager/panelGameResults] PanelGameResults", s[3]);
    }

    [Fact]
    public void AStoryFightWonByTapsGivesItsRewardsAndTheNodeMapKeepsTheProgress()
    {
        string dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        List<string> c = new List<string> { "wait 2" };
        for (int i = 0; i < 11; i++) c.AddRange(new[] { "call PanelGameInput OnButton_Tap", "wait 0.5" });
        c.AddRange(new[] { "wait 5", "screen", "call PanelGameResults OnButton_Continue", "wait 5", "screen" });
        string[] s = Fight(dataDir, c.ToArray());
        Assert.Equal(4, s.Length);
        Assert.Contains("playerObj/labelName: Ace Marlow", s[1]);
        Assert.Contains("opponentObj/labelHealth: 100%", s[1]);
        Assert.Contains(";Win;", s[1]);
        Assert.Contains("[UIManager/panelGameResults] PanelGameResults", s[2]);
        Assert.Contains("gridRewards/Reward_0/labelInfo: Story shards", s[2]);
        Assert.Contains("[UIManager/panelNodeSelect] PanelMenuNodeSelect", s[3]);
        Assert.Contains("shardObject/labelCount: 4/10", s[3]);
        Assert.DoesNotContain("PanelBlocker", s[3]);

        // The next run goes on with the same team, from the node map, to the next node.
        string next = GameWorld.RunAgain(dataDir, "call Nav_2 OnButton_Select", "wait 3", "screen", "call objNodes/03_Node OnButton_Select", "wait 3", "screen");
        Assert.Contains("gridTeam/Team_0/objSquad/PanelMenuSquadObject(Clone)/labelName: ACE MARLOW", next);
        Assert.Contains("shardObject/labelCount: 4/10", next);
        Assert.Contains("PVE_Node_Selection: SEO0_EP1_NODE3|", next);
        // The node shows the energy it costs.
        Assert.Contains("objNodes/03_Node/labelNode: 2", next);
        Assert.Contains("gridVSTag/0_Versus/labelName1: TITAN", next);
        // The health the fight left is kept for the next node.
        Assert.InRange(int.Parse(Regex.Match(next, @"labelHealth: (\d+) / 79").Groups[1].Value), 1, 78);
    }
}
