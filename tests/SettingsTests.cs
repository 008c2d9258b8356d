using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

public class SettingsTests
{
    [Fact]
    public void UserNameKeepsLettersDigitsAndTheAllowedMarks()
    {
        Assert.Equal("AnaLi7", RegexCheck.ValidateUserName("Ana Li#7"));
        Assert.Equal("Ré_(x)|1", RegexCheck.ValidateUserName("Ré_(x)|1!"));
        Assert.Equal(string.Empty, RegexCheck.ValidateUserName(null));
    }

    [Fact]
    public void AGuestsNewNameIsCleanedCheckedAndSentToTheServer()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        string[] s = GameWorld.RunStart(dir, GameWorld.Home.Concat(new[] {
            "call PanelMenuPlayer OnButton_Settings", "wait 2", "call PanelMenuSettings OnButton_DebugLogin", "wait 1",
            "type inputName A#", "call PanelPopupLogin OnButton_Create", "wait 1", "screen",
            "type inputName Ana Li#7", "call PanelPopupLogin OnButton_Create", "wait 2", "screen" }).ToArray()).Split("> screen");
        Assert.Contains("inputName/label: A\n", s[1]);
        Assert.Contains("labelName: Guest", s[1]);
        Assert.Contains("labelName: AnaLi7", s[2]);
        Assert.Contains("\"AnaLi7\"", File.ReadAllText(Path.Combine(dir, "playblazer.json")));
    }

    [Fact]
    public void TheSoundTogglesAreKeptForTheNextRun()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        string o = GameWorld.RunStart(dir, GameWorld.Home.Concat(new[] { "call PanelMenuPlayer OnButton_Settings", "wait 2", "screen",
            "call PanelMenuSettings OnButton_ToggleMusic", "call PanelMenuSettings OnButton_ToggleCommentary", "wait 1" }).ToArray());
        Assert.Contains("[UIManager/panelSettings] PanelMenuSettings", o);
        JObject prefs = JObject.Parse(File.ReadAllText(Path.Combine(dir, "playerprefs.json")));
        Assert.Equal(1, (int)prefs["muteMusic"]);
        Assert.Equal(1, (int)prefs["muteCommentary"]);
        Assert.Equal(0, (int)prefs["muteSFX"]);
    }
}
