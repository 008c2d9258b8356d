using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

public class DailyRewardTests
{
    [Fact]
    public void TheDaysRewardIsClaimedOnceIntoTheWallet()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        string[] claim = { "call PanelMenuHome OnButton_DailyRewards", "wait 2", "screen", "call PanelPopupDailyRewards OnButton_Claim", "wait 2", "screen" };
        string[] s = GameWorld.RunStart(dir, new[] { "call PanelMenuEula OnButton_Accept", "wait 3" }.Concat(claim).ToArray()).Split("> screen");
        Assert.Contains("TimeForNextReward: Available now", s[1]);
        Assert.Contains("labelSoftCurrency: 1,000", s[1]);
        Assert.Contains("PanelPopupItemReward", s[2]);
        Assert.Contains("labelSoftCurrency: 1,500", s[2]);
        Assert.Equal(1, (int)JObject.Parse(File.ReadAllText(Path.Combine(dir, "playerprefs.json")))["DailyReward_monthly_claimed"]);

        // The same day again: nothing more to claim.
        s = GameWorld.RunStart(dir, claim).Split("> screen");
        Assert.DoesNotContain("Available now", s[1]);
        Assert.Contains("labelSoftCurrency: 1,500", s[2]);
    }
}
