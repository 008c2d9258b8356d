/*
 * Drives scripted game runs and checks the text dumps of the screens against the server state
 * saved in playblazer.json. The tests edit that file, or delete playerprefs.json, between runs, so
 * each following run has to pick up the change. Together they cover the home figures, a store
 * grant, carrying the level over, the news feed's taps, and continuing or replacing a kept
 * profile.
 */
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;
using Xunit;

public class HomeTests
{
    /// <summary>
    /// Returns the first user under "users" and hands back the whole server object, so a caller can
    /// edit the user in place and write the full file back.
    /// </summary>
    static JObject SavedUser(string dataDir, out JObject server)
    {
        server = JObject.Parse(File.ReadAllText(Path.Combine(dataDir, "playblazer.json")));
        return (JObject)((JProperty)server["users"].First).Value;
    }

    [Fact]
    public void TheHomeScreenShowsThePlayersFiguresFromTheSavedState()
    {
        string dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        string first = GameWorld.RunStart(dataDir, GameWorld.Home.Append("screen").ToArray());
        Assert.Contains("[UIManager/panelHome] PanelMenuHome", first);
        JObject server;
        JObject user = SavedUser(dataDir, out server);
        // Both sides use the current culture's "N0" grouping, so 4321 would read "4,321" on an
        // English culture.
        Assert.Contains("labelSoftCurrency: " + ((int)user["wallet"]["currency_1"]).ToString("N0"), first);
        Assert.Contains("labelHardCurrency: " + ((int)user["wallet"]["currency_2"]).ToString("N0"), first);
        Assert.Contains("labelLevel: " + (int)user["profileScores"]["level"], first);
        // The saved xp is in-level|level|total: at level 2 the total adds level 1's 100 (the curve's first step) to the in-level xp.
        string[] xp = ((string)JObject.Parse((string)user["savedData"]["summary"])["xp"]).Split('|');
        Assert.Equal(new[] { "2", (100 + long.Parse(xp[0])).ToString() }, new[] { xp[1], xp[2] });

        user["wallet"]["currency_1"] = 4321;
        user["wallet"]["currency_2"] = 77;
        // A store product (1,000 gold) waiting in the server inventory is granted, then debited there.
        user["inventory"]["gold_pack_small"] = new JObject { ["name"] = "gold_pack_small", ["quantity"] = 1 };
        File.WriteAllText(Path.Combine(dataDir, "playblazer.json"), server.ToString());
        // The next run shows the intro over the home screen until it is touched.
        string[] second = GameWorld.RunStart(dataDir, new[] { "screen" }.Concat(GameWorld.Again).Append("screen").ToArray()).Split("> screen");
        Assert.Contains("[UIManager/panelIntro] PanelMenuIntro", second[1]);
        Assert.DoesNotContain("PanelMenuIntro", second[2]);
        // 4321 plus the pack's 1,000 gold gives 5,321. The line asserting the pack's quantity is 0
        // on the server checks that the pack was debited once granted.
        Assert.Contains("labelSoftCurrency: 5,321", second[2]);
        Assert.Contains("labelHardCurrency: 77", second[2]);
        Assert.DoesNotContain("PanelMenuEula", second[2]);
        Assert.Equal(0, (int)SavedUser(dataDir, out server)["inventory"]["gold_pack_small"]["quantity"]);
    }

    [Fact]
    public void TheLevelReachedInOneRunIsShownInTheNext()
    {
        string dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        string first = GameWorld.RunStart(dataDir, GameWorld.Home.Concat(GameWorld.LevelUps(2)).Concat(new[] { "call PanelMenuNavigation OnAttemptNavigation HOME",
            "wait 2", "screen" }).ToArray());
        // Takes the last level label of the first run, which is printed after two level-ups and
        // the return home, so it reflects the level reached.
        string level = first.Split('\n').Last(l => l.Contains("labelLevel: ")).Trim();
        Assert.NotEqual("labelLevel: 1", level);
        Assert.Contains(level, GameWorld.RunAgain(dataDir, "screen"));
    }

    // The feeds give the day's offer and the featured superstar, whose tap leads to the squad; the scan's screen opens and closes.
    [Fact]
    public void TheNewsFeedShowsTheDaysOfferInTextAndTheFeaturedSuperstar()
    {
        // The offer's day runs six hours behind UTC, so between 00:00 and 06:00 UTC the previous
        // weekday's special is expected.
        string day = DateTime.UtcNow.AddHours(-6).DayOfWeek.ToString();
        string[] s = GameWorld.RunStart(Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N")), GameWorld.Home.Concat(new[] { "screen",
            "call PanelMenuHome OnButton_ScanModel", "wait 2", "screen", "call PanelMenuTTL OnButton_Close", "wait 2",
            "call PanelMenuHome OnButton_Character", "wait 2", "screen" }).ToArray()).Split("> screen");
        Assert.Contains("featureNews/gridNews/00_Enemy/labelTitle: " + day + " Special", s[1]);
        Assert.Contains("labelSubtitle: Today's offer in the store", s[1]);
        Assert.DoesNotContain("k_NEWSFFED", s[1]);
        Assert.Contains("featureCharacter/labelNameFirst: ", s[1]);
        Assert.Contains("[UIManager/panelTTL] PanelMenuTTL", s[2]);
        Assert.Contains("[UIManager/panelSquad] PanelMenuSquadInfo", s[3]);
        Assert.DoesNotContain("Exception", string.Join("", s));
    }

    [Fact]
    public void WithTheSavedSettingsGoneTheKeptProfileIsContinuedOrANewOneMade()
    {
        string dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        GameWorld.RunStart(dataDir, GameWorld.Home);
        JObject server;
        string kept = (string)SavedUser(dataDir, out server)["userName"];
        // Only the prefs file goes; the server file still holds the profile, so the run must offer
        // Restart or Continue instead of starting new play.
        File.Delete(Path.Combine(dataDir, "playerprefs.json"));
        string o = GameWorld.RunStart(dataDir, GameWorld.Home.Take(1).Concat(new[] { "wait 3", "screen", "call PanelPopupYesNo OnButton_Right", "wait 3",
            "screen" }).ToArray());
        string[] s = o.Split("> screen");
        // Pressing the right button, Continue, must log in as the kept user without entering the
        // gameplay panel.
        Assert.Contains("labelButtonLeft: Restart\n  labelButtonRight: Continue\n", s[1]);
        Assert.DoesNotContain("PanelGamePlayer", s[1]);
        Assert.Contains("logged in as " + kept + "\n", o);
        // The kept profile's progress comes back from the server: the tutorials are done, home follows at level 2.
        Assert.Contains("[UIManager/panelHome] PanelMenuHome", s[2]);
        Assert.Contains("labelLevel: 2\n", s[2]);
        Assert.DoesNotContain("PanelGamePlayer", s[2]);

        File.Delete(Path.Combine(dataDir, "playerprefs.json"));
        // This time Restart is chosen and a new profile is created. The name typed with a space is
        // stored as AnaLi, and the server then holds two users.
        o = GameWorld.RunStart(dataDir, GameWorld.Home.Take(1).Concat(new[] { "wait 3", "call PanelPopupYesNo OnButton_Left",
            "call PanelPopupYesNo OnButton_Right", "wait 3", "type inputName Ana Li", "call PanelPopupLogin OnButton_Create", "wait 2",
            "call PanelPopupLogin OnButton_Close", "wait 3", "screen" }).ToArray());
        Assert.Contains("(new profile)", o);
        Assert.Contains("[UIManager/panelGamePlayer] PanelGamePlayer", o);
        Assert.DoesNotContain("] PanelConnecting", o);
        SavedUser(dataDir, out server);
        Assert.Equal(2, ((JObject)server["users"]).Count);
        Assert.Contains("\"name\": \"AnaLi\"", server.ToString());
    }
}
