using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

// Runs the game in this process: one test at a time with the other such tests.
[Collection("In process")]
public class SettingsTests
{
    [Fact]
    public void UserNameKeepsLettersDigitsAndTheAllowedMarks()
    {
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
        Assert.DoesNotContain("PanelPopupLogin", s[2]);
        Assert.Contains("\"AnaLi7\"", File.ReadAllText(Path.Combine(dir, "playblazer.json")));
    }

    // Muted commentary stays a toggle that can be tapped again; the more-games popup lists the feed's games; the profile rates the five best superstars.
    [Fact]
    public void TheSoundTogglesAreKeptForTheNextRunAndMutedCommentaryCanBeTurnedBackOn()
    {
        string dir = GameWorld.Boot();
        GameWorld.Run(GameWorld.Home);
        GameWorld.Run("call PanelMenuPlayer OnButton_Settings", "wait 2", "call PanelMenuSettings OnButton_ToggleMusic",
            "call PanelMenuSettings OnButton_ToggleCommentary", "wait 1", "call UIManager OnBack", "wait 2",
            "call PanelPopupStoreBundleInfo OnButton_Close", "call PanelMenuPlayer OnButton_Settings", "wait 2");
        Assert.True(UnityEngine.Object.FindObjectOfType<PanelMenuSettings>().toggleCommentary.GetComponent<UnityEngine.BoxCollider>().enabled);
        GameWorld.Run("call PanelMenuSettings OnButton_MoreGames", "wait 1");
        Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<PanelPopupMoreGamesObject>().Length);
        Assert.DoesNotContain(GameWorld.Log, l => l.Contains("Exception"));
        // With six superstars, the profile sent to the server rates the five best: prestige, their count and their sum.
        PlayerData player = GameManager.Instance.MyPlayerData;
        foreach (eCharacterNames name in new[] { eCharacterNames.KevinOwens, eCharacterNames.BrockLesnar, eCharacterNames.AjStyles, eCharacterNames.TripleH })
            player.OwnedCharacters[name + "STAR_2"] = new COwnedCharacter(name, eRarity.STAR_2);
        long sum = player.OwnedCharacters.Values.Select(c => (long)c.CharacterRating).OrderByDescending(r => r).Take(5).Sum();
        Assert.Equal(new[] { (sum / 5).ToString(), "5", sum.ToString() }, player.ProfileSelectData.Pack().Split('|').Skip(5).Take(3));
        GameWorld.Quit();
        JObject prefs = JObject.Parse(File.ReadAllText(Path.Combine(dir, "playerprefs.json")));
        Assert.Equal(1, (int)prefs["muteMusic"]);
        Assert.Equal(1, (int)prefs["muteCommentary"]);
        Assert.Equal(0, (int)prefs["muteSFX"]);
    }
}
