using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class FightTests
{
    // The fight won, then the results' continue back to the node map.
    static readonly string[] WinAndContinue = new[] { "wait 2" }.Concat(GameWorld.Win)
        .Concat(new[] { "call PanelGameResults OnButton_Continue", "wait 5" }).ToArray();

    // From home (the tutorials gave the story team two characters), story's next node, where the heal tutorial heals the hurt
    // fighter with the kit it gives.
    static readonly string[] HealTutorial = { "call Nav_2 OnButton_Select", "wait 3", "call objNodes/02_Node OnButton_Select", "wait 3",
        "call PanelTutorial OnButton_Skip", "wait 1", "call PanelMenuSquadSelect OnButton_Heal", "wait 3", "call gridHealRevives/02_HealRevive OnButton_Use",
        "wait 3", "call PanelTutorial OnButton_Skip", "wait 3" };

    // From a fresh start: home, then the heal tutorial; its node's fight starts and runs the given commands.
    static string[] Fight(string dataDir, params string[] fight)
    {
        List<string> c = new List<string>(GameWorld.Home);
        c.AddRange(HealTutorial);
        c.AddRange(new[] { "call PanelMenuSquadSelect OnButton_Fight", "screen" });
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
        string[] s = Fight(Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N")), "wait 25", "screen",
            "call PanelGameResults OnButton_Continue", "wait 5", "screen", "call PanelMenuSquadSelect OnButton_Heal", "wait 3", "screen",
            "call PanelMenuSubNavigationObject(Clone)#1 OnButton_Select", "wait 3", "screen");
        Assert.Contains(";Loss;", s[1]);
        Assert.Contains("objDefeat/labelDefeat: Defeat! Try the node again.", s[2]);
        Assert.DoesNotContain("gridRewards", s[2]);
        Assert.Contains("Heal_Revive_Buy: REVIVE_KIT_XXL;0;1;Free", s[2]);
        Assert.DoesNotContain("Exception", s[2]);
        Assert.Contains("objVS/Versus/labelHealth: 0 / 75", s[3]);
        // The revive list opens with each revive kit up to the 3XL one, the kit given among them; the team's lists its team revive and heal kits.
        Assert.DoesNotContain("Exception", s[3]);
        Assert.Contains("gridHealRevives/02_HealRevive/labelOwned: 1", s[4]);
        Assert.Contains("gridHealRevives/03_HealRevive/objItem/PanelMenuItemObject(Clone)/objInfo/labelInfo: +100%", s[4]);
        Assert.DoesNotContain("Exception", s[4]);
        Assert.Contains("gridHealRevives/07_HealRevive/objItem/PanelMenuItemObject(Clone)/objInfo/labelInfo: +100%", s[5]);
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
        Assert.Contains("opponentObj/labelHealth: 77%", s[2]);
        // The shared special (its energy full from the hits) takes the opponent's last 77%.
        Assert.Contains(";Win;", s[2]);
        Assert.Contains("[UIManager/panelGameResults] PanelGameResults", s[3]);
    }

    [Fact]
    public void AKickedOutPinLetsTheFightGoOnWhereTheOpponentsMoveNoLongerLands()
    {
        // The heal tutorial, Ace Marlow picked; four taps leave the opponent at 23%, and the special cast then starts the pin just as
        // the opponent's own special is under way. The set two seconds in, outside the meter's middle (no longer held there, as it
        // was in the pin tutorial), is a kick-out.
        string dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        List<string> c = new List<string>(GameWorld.Home.Concat(HealTutorial));
        c.AddRange(new[] { "call gridTeam/0_Squad OnButton_Select", "call PanelMenuSquadSelect OnButton_Fight", "wait 2" });
        c.AddRange(Enumerable.Repeat(new[] { "call PanelGameInput OnButton_Tap", "wait 0.3" }, 4).SelectMany(x => x));
        c.AddRange(new[] { "screen", "call PanelGameInput OnButton_Special3", "wait 3", "call panelSwing OnButton_Set", "screen",
            "call PanelGameInput OnButton_Tap", "wait 0.3", "call PanelGameInput OnButton_Tap", "wait 0.3", "screen" });
        string[] s = Regex.Split(GameWorld.RunStart(dataDir, c.ToArray()), "\n> screen\n");
        Assert.Contains("playerTagObjs_0/labelName: Ace Marlow", s[1]);
        Assert.Contains("opponentObj/labelHealth: 23%", s[1]);
        // The fight goes on with Ace Marlow on his 26%: the opponent's special, held by the pin, does not land after it.
        Assert.DoesNotContain("PVE_Fight_End", s[1]);
        Assert.Contains("[UIManager/panelGamePlayer] PanelGamePlayer\n  playerObj/labelHealth: 26%", s[2]);
        // Two taps then take the opponent's last 28%.
        Assert.Contains("SEO0_EP1_NODE2|EASY;AjStyles|STAR_1;TripleH|STAR_1;1;Win;", s[2]);
    }

    [Fact]
    public void AButtonCastsOnlyItsOwnCardAndASwipeLandsMoreThanATapAndABlockedHitLessThanAClean()
    {
        string[] s = Fight(Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N")), "wait 2", "call PanelGameInput OnButton_Tap",
            "wait 0.5", "call PanelGameInput OnButton_SwipeFar", "wait 0.5", "screen", "call PanelGameInput OnButton_Swipe", "wait 0.5", "screen",
            "wait 2", "screen", "call PanelGameInput OnButton_Block", "call PanelGameInput OnButton_Block", "screen");
        // The tap took 22%; the far swipe, which has no card in the deck, cast nothing (not the tap again).
        Assert.Contains("opponentObj/labelHealth: 78%", s[2]);
        // The swipe's card takes more than the tap's.
        Assert.Contains("opponentObj/labelHealth: 42%", s[3]);
        // The opponent's clean hit takes 10% of the player's health; the hits on the player's blocks land a point each.
        Assert.Contains("playerObj/labelHealth: 96%", s[3]);
        Assert.Contains("playerObj/labelHealth: 86%", s[4]);
        Assert.Contains("labelDamageP1: -1\n", s[5]);
        Assert.Contains("playerObj/labelHealth: 85%", s[5]);
    }

    [Fact]
    public void TheTagNodesFightStartsWithBothTheTagSwitchesThemAndAKnockedOutOneIsReplaced()
    {
        List<string> c = new List<string>(WinAndContinue);
        c.AddRange(new[] { "call objNodes/03_Node OnButton_Select", "wait 3", "call PanelMenuSquadSelect OnButton_Fight", "screen",
            "wait 2", "call PanelGameInput OnButton_Tag", "wait 1", "screen", "wait 4.3", "screen", "wait 20", "screen" });
        string[] s = Fight(Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N")), c.ToArray());
        Assert.Equal(6, s.Length);
        Assert.Contains(";Win;", s[1]);
        Assert.Contains("SEO0_EP1_NODE3|EASY;AjStyles|STAR_1,BrockLesnar|STAR_1;", s[1]);
        // Ace Marlow fights first on the health node 1 left him (57 of 79), Duke Halberd waits with node 2's.
        Assert.Contains("playerObj/labelHealth: 72%", s[2]);
        Assert.Contains("playerTagObjs_0/labelName: Ace Marlow", s[2]);
        Assert.Contains("playerTagObjs_1/labelName: Duke Halberd\n  playerTagObjs_1/labelHealth: 90%", s[2]);
        // Tagged in, Duke Halberd fights on his own health (68 of 75); Ace Marlow keeps his, hit since the start.
        Assert.Contains("playerObj/labelHealth: 91%", s[3]);
        Assert.Contains("playerTagObjs_0/labelHealth: 60%", s[3]);
        // Knocked out, he is replaced by Ace Marlow on his 60%, and the fight goes on.
        Assert.Contains("playerTagObjs_1/labelHealth: 0%", s[4]);
        Assert.Contains("playerObj/labelHealth: 60%", s[4]);
        // Both down: the defeat, with no rewards of the wins before it.
        Assert.Contains(";Loss;", s[4]);
        Assert.Contains("objDefeat/labelDefeat: Defeat! Try the node again.", s[5]);
        Assert.DoesNotContain("gridRewards", s[5]);
    }

    [Fact]
    public void AStoryFightWonGivesItsRewardsAndTheNodeMapKeepsTheProgress()
    {
        string dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        List<string> c = new List<string> { "wait 2" };
        c.AddRange(GameWorld.Win);
        c.AddRange(new[] { "screen", "call PanelGameResults OnButton_Continue", "wait 5", "screen" });
        string[] s = Fight(dataDir, c.ToArray());
        Assert.Equal(4, s.Length);
        Assert.Contains("playerTagObjs_0/labelName: Duke Halberd", s[1]);
        Assert.Contains("opponentObj/labelHealth: 100%", s[1]);
        Assert.Contains(";Win;", s[1]);
        Assert.Contains("[UIManager/panelGameResults] PanelGameResults", s[2]);
        Assert.Contains("gridRewards/Reward_0/objInfo/labelInfo: Story shards", s[2]);
        Assert.Contains("[UIManager/panelNodeSelect] PanelMenuNodeSelect", s[3]);
        Assert.Contains("shardObject/labelCount: 4/10", s[3]);
        Assert.DoesNotContain("PanelBlocker", s[3]);

        // The next run goes on with the same team, from the node map, to the next node.
        string next = GameWorld.RunAgain(dataDir, "call Nav_2 OnButton_Select", "wait 3", "screen", "call objNodes/03_Node OnButton_Select", "wait 3", "screen");
        Assert.Contains("gridTeam/Team_0/objSquad/PanelMenuSquadObject(Clone)/labelName: ACE MARLOW", next);
        Assert.Contains("shardObject/labelCount: 4/10", next);
        Assert.Contains("PVE_Node_Selection: SEO0_EP1_NODE3|", next);
        // The header shows story's energy, the node's cost (2) taken at the select, and its refill timer. The energy refills a unit
        // every 180 s of the clock, so the figures before the select are read off the node map; a unit refilled since shows as its
        // timer starting again.
        string[] n = Regex.Split(next, "\n> screen\n");
        int before = StoreTests.Figure(n[1], "labelEnergy"), after = StoreTests.Figure(n[2], "labelEnergy");
        Match timer = Regex.Match(n[1], "labelEnergyTimer: (0[0-3]:[0-5][0-9])"), timerAfter = Regex.Match(n[2], "labelEnergyTimer: (0[0-3]:[0-5][0-9])");
        Assert.True(timerAfter.Success);
        Assert.Contains("PVE_Node_Selection: SEO0_EP1_NODE3|EASY;;;;;;3;;;2|" + (before - 2) + "|20;", n[1]);
        Assert.Equal(before - 2 + (timer.Success && string.CompareOrdinal(timerAfter.Groups[1].Value, timer.Groups[1].Value) > 0 ? 1 : 0), after);
        // The next node is the tag node: Duke Halberd, second in the team, with the health the fight left him.
        Match duke = Regex.Match(next, @"gridVSTag/1_Versus/labelHealth: (\d+) / 75\n.*\n  gridVSTag/1_Versus/labelName1: DUKE\n");
        Assert.True(duke.Success);
        Assert.InRange(int.Parse(duke.Groups[1].Value), 1, 74);
    }
}
