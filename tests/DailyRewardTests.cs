using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

public class DailyRewardTests
{
    // The home screen opens the day's reward on a new player's first visit; it is claimed into the wallet, once.
    [Fact]
    public void TheDaysRewardIsClaimedOnceIntoTheWallet()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        List<string> c = new List<string>(GameWorld.Home);
        c.Insert(c.IndexOf("call PanelPopupDailyRewardsClaim OnButton_Claim"), "screen");
        c.Add("screen");
        string[] s = GameWorld.RunStart(dir, c.ToArray()).Split("> screen");
        Assert.Contains("] PanelPopupDailyRewardsClaim\n", s[1]);
        int gold = StoreTests.Figure(s[1], "labelSoftCurrency");
        Assert.Equal(gold + 500, StoreTests.Figure(s[2], "labelSoftCurrency"));
        Assert.Equal(1, (int)JObject.Parse(File.ReadAllText(Path.Combine(dir, "playerprefs.json")))["DailyReward_monthly_claimed"]);

        // The same day again: nothing more to claim.
        s = GameWorld.RunAgain(dir, "call PanelMenuHome OnButton_DailyRewards", "wait 2", "screen", "call PanelPopupDailyRewards OnButton_Claim", "wait 2",
            "screen").Split("> screen");
        Assert.DoesNotContain("Available now", s[1]);
        Assert.Equal(gold + 500, StoreTests.Figure(s[2], "labelSoftCurrency"));
    }
}
