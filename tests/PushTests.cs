/*
 * Checks the timed loot-case reminders. None are scheduled for a fresh profile, but once a seeded
 * save marks tutorial steps 0 to 6 done, accepting the EULA schedules id 0 about an hour ahead and
 * id 1 about a day ahead.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class PushTests
{
    static string NewDir() { return Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N")); }

    static void AssertScheduled(string log, int id, TimeSpan delay)
    {
        // The scheduled time is two space-separated tokens, read with DateTime.Parse in the
        // current culture.
        Match m = Regex.Match(log, "Push scheduled: id " + id + " at (\\S+ \\S+)");
        Assert.True(m.Success, log);
        // The gap between the logged time and now plus the expected delay may be up to two minutes
        // either way; e.g. with a 1-hour delay, a time 61 minutes ahead passes.
        Assert.InRange((DateTime.Parse(m.Groups[1].Value) - DateTime.Now - delay).Duration(), TimeSpan.Zero, TimeSpan.FromMinutes(2));
    }

    [Fact]
    public void TheTimedLootCaseRemindersAreScheduledOnceTheTutorialIsDone()
    {
        // Only the first Home command and a short wait, on a fresh profile whose tutorial is not
        // done.
        Assert.DoesNotContain("Push scheduled", GameWorld.RunStart(NewDir(), GameWorld.Home.Take(1).Append("wait 2").ToArray()));

        string dir = NewDir();
        Directory.CreateDirectory(dir);
        // PlayerSaveData is itself a JSON string inside the JSON file, hence the double escaping
        // of its quotes.
        File.WriteAllText(Path.Combine(dir, "playerprefs.json"), "{\"PlayerSaveData\":\"{\\\"progression\\\":{\\\"tutorial\\\":[0,1,2,3,4,5,6]}}\"}");
        string s = GameWorld.RunStart(dir, "call panelEula OnButton_Accept", "wait 2");
        AssertScheduled(s, 0, TimeSpan.FromHours(1));
        AssertScheduled(s, 1, TimeSpan.FromDays(1));
        Assert.Contains("\"Hourly loot case ready\" Your hourly loot case is ready to open.", s);
    }
}
