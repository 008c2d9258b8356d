using System;
using System.Collections.Generic;
using System.IO;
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
        ScreenAfter(c, "wait 1");
        ScreenAfter(c, "call PanelPopupEpisodeUnlocked OnButton_Close");
        c.Insert(c.IndexOf("call panelSwing OnButton_Set"), "screen");
        c.Insert(c.IndexOf("call PanelGameInput OnButton_Reversal"), "screen");
        c.Add("screen");
        string o = GameWorld.RunStart(dir, c.ToArray());
        string[] s = Regex.Split(o, "\n> screen\n");
        Assert.Equal(6, s.Length);
        Assert.Contains("[UIManager/panelGamePlayer] PanelGamePlayer", s[1]);
        Assert.Contains("[UIManager/panelTutorial] PanelTutorial\n  labelTutorial: Tap the screen to attack.", s[1]);
        Assert.Contains("labelTutorial: Open loot cases to get superstars.", s[2]);
        Assert.Contains("labelTutorial: Tap when the marker is in the middle to pin your opponent!", s[3]);
        Assert.Contains("labelTutorial: Tap your special now to reverse the move!", s[4]);
        Assert.Contains("[UIManager/panelHome] PanelMenuHome", s[5]);
        Assert.Contains("Analytics FTUE: Lootcase_Open2;", o);
        Assert.Contains("Analytics Choose_Faction: ", o);
        Assert.Contains("Analytics Daily_Reward: ", o);
        Assert.DoesNotContain("Exception", o);
        JObject save = JObject.Parse((string)JObject.Parse(File.ReadAllText(Path.Combine(dir, "playerprefs.json")))["PlayerSaveData"]);
        Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 6 }, save["progression"]["tutorial"].ToObject<int[]>());
    }
}
