/*
 * Checks the energy pool in two ways. The first test runs the game, edits the saved pool inside
 * the prefs file, runs the game again and reads the pool back. The second test asks a fresh
 * default-mode pool for more energy than it holds.
 */
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using Xunit;

public class EnergyTests
{
    // The saved pool of the default mode: "0" 52; level 53; max 53; start of the refill period 53;
    static string Pool(JObject save) { return (string)save["energy"]; }

    [Fact]
    public void SpentEnergyRefillsOneUnitPerIntervalWhileTheGameWasAway()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        GameWorld.RunStart(dir, GameWorld.Home);
        string file = Path.Combine(dir, "playerprefs.json");
        JObject prefs = JObject.Parse(File.ReadAllText(file));
        // PlayerSaveData is a JSON string nested inside the prefs JSON, so it is parsed a second
        // time here and written back as a compact string before the next run.
        JObject save = JObject.Parse((string)prefs["PlayerSaveData"]);
        Assert.Matches("^052;[0-9]+53;2053;", Pool(save));

        // 5 of 20 left, the refill period began 3 intervals of 180 s and 10 s ago.
        save["energy"] = "052;553;2053;" + (DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 550) + "53;";
        prefs["PlayerSaveData"] = save.ToString(Newtonsoft.Json.Formatting.None);
        File.WriteAllText(file, prefs.ToString());
        GameWorld.RunAgain(dir, "wait 2");
        save = JObject.Parse((string)JObject.Parse(File.ReadAllText(file))["PlayerSaveData"]);
        // The 550 s hold three whole 180 s intervals, so 5 + 3 = 8 with the maximum still 20. Only
        // the prefix is compared because the run rewrites the period's start after the refill.
        Assert.StartsWith("052;853;2053;", Pool(save));
    }

    [Fact]
    public void AFightCostingMoreThanTheEnergyLeftIsRefusedAndTakesNothing()
    {
        ModeSpecificEnergy pool = new ModeSpecificEnergy(eEnergyMode.DEFAULT);
        // Asking for one more than the current level must be refused. The next line proves nothing
        // was taken, since a fresh default pool holds 10.
        Assert.False(pool.AttemptConsumeEnergy(pool.EnergyLevel + 1));
        Assert.Equal(10, (int)pool.EnergyLevel);
    }
}
