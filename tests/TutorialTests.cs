using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

public class TutorialTests
{
    // The shared list with a screen after the first command that is the given one.
    static List<string> ScreenAfter(List<string> commands, string command)
    {
        commands.Insert(commands.IndexOf(command) + 1, "screen");
        return commands;
    }

    // From a fresh start the first fight teaches its moves; the tutorials then run in order from the screens (two loot cases,
    // a story fight won by a pin, one whose special is reversed, an upgrade), are kept as complete, and home follows.
    [Fact]
    public void TheFirstFightAndTheTutorialsLeadToTheHomeScreen()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        List<string> c = new List<string>(GameWorld.Home);
        ScreenAfter(c, "wait 3");
        c.Insert(c.IndexOf("call PanelGameInput OnButton_Special1"), "screen");
        ScreenAfter(c, "call PanelPopupEpisodeUnlocked OnButton_Close");
        ScreenAfter(c, "call PanelPopupLevelUp OnButton_Close");
        c.Insert(c.IndexOf("call panelSwing OnButton_Set"), "screen");
        c.Insert(c.IndexOf("call PanelGameInput OnButton_Reversal"), "screen");
        c.Add("screen");
        string o = GameWorld.RunStart(dir, c.ToArray());
        string[] s = Regex.Split(o, "\n> screen\n");
        Assert.Equal(8, s.Length);
        Assert.Contains("[UIManager/panelGamePlayer] PanelGamePlayer", s[1]);
        Assert.Contains("[UIManager/panelTutorial] PanelTutorial\n  labelTutorial: Tap the screen to attack.", s[1]);
        // The fight lasts to its last lesson: the special, filled in free play, is the one move left.
        Assert.Contains("labelTutorial: Your special is ready. Tap it!", s[2]);
        // The first fight's XP makes level 2: its popup comes before the next tutorial.
        Assert.Contains("] PanelPopupLevelUp\n", s[3]);
        Assert.DoesNotContain("labelTutorial: Open loot cases", s[3]);
        Assert.Contains("labelTutorial: Open loot cases to get superstars.", s[4]);
        Assert.Contains("labelLevel: 2\n", s[4]);
        Assert.Contains("labelTutorial: Tap when the marker is in the middle to pin your opponent!", s[5]);
        Assert.Contains("labelTutorial: Tap your special now to reverse the move!", s[6]);
        Assert.Contains("[UIManager/panelHome] PanelMenuHome", s[7]);
        Assert.Contains("Analytics FTUE: Lootcase_Open2;", o);
        Assert.Contains("Analytics Choose_Faction: ", o);
        Assert.Contains("Analytics Daily_Reward: ", o);
        Assert.DoesNotContain("Exception", o);
        JObject save = JObject.Parse((string)JObject.Parse(File.ReadAllText(Path.Combine(dir, "playerprefs.json")))["PlayerSaveData"]);
        Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 6 }, save["progression"]["tutorial"].ToObject<int[]>());
    }

    // A player who quits with the chain unfinished (the loot tutorial next) meets that tutorial on the next launch's menu.
    [Fact]
    public void AnUnfinishedTutorialChainGoesOnAtTheNextLaunch()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        List<string> first = new List<string>(GameWorld.Home);
        GameWorld.RunStart(dir, first.Take(first.IndexOf("call PanelPopupLevelUp OnButton_Close") + 1).ToArray());
        string o = GameWorld.RunStart(dir, "call panelIntro OnButton_Skip", "wait 3", "screen");
        Assert.Contains("labelTutorial: Open loot cases to get superstars.", o);
    }

    // A story fight whose XP raises the level (node 02's 200 XP takes the player to level 3): back on the node map the
    // level-up popup shows the new level, its close shows the mode that level unlocks (events), and that one's close the map.
    [Fact]
    public void AFightThatRaisesTheLevelShowsTheLevelUpThenTheUnlockedMode()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        List<string> c = new List<string>(GameWorld.Home);
        c.AddRange(new[] { "call Nav_2 OnButton_Select", "wait 3", "call objNodes/02_Node OnButton_Select", "wait 3", "call PanelMenuSquadSelect OnButton_Fight",
            "wait 2" });
        c.AddRange(GameWorld.Win);
        c.AddRange(new[] { "call PanelGameResults OnButton_Continue", "wait 5", "screen", "call PanelPopupLevelUp OnButton_Close", "screen",
            "call PanelPopupModeUnlocked OnButton_Close", "screen" });
        string[] s = Regex.Split(GameWorld.RunStart(dir, c.ToArray()), "\n> screen\n");
        Assert.Equal(4, s.Length);
        Assert.Contains(";Win;", s[0]);
        Assert.Contains("] PanelPopupLevelUp\n  labelLevel: 3\n  labelExperience: 0 / 900\n", s[1]);
        Assert.Contains("labelInfoTitle: Events unlocked!", s[2]);
        Assert.DoesNotContain("PanelPopupLevelUp", s[2]);
        Assert.DoesNotContain("PanelPopup", s[3]);
        Assert.Contains("[UIManager/panelNodeSelect] PanelMenuNodeSelect", s[3]);
        Assert.Contains("labelLevel: 3\n", s[3]);
    }
}
