/*
 * Runs the game twice on one data directory. The first run must log in with a new profile, and the
 * second must log in under the same name without creating one.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class ServerTests
{
    [Fact]
    public void AFirstRunCreatesAProfileAndTheNextRunLogsItInAgain()
    {
        string dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Match first = Regex.Match(GameWorld.RunStart(dataDir), @"logged in as (\S+) \(new profile\)");
        Assert.True(first.Success);

        string second = GameWorld.RunStart(dataDir);
        // The trailing newline stops a longer name that starts with the same text from passing.
        Assert.Contains("logged in as " + first.Groups[1].Value + "\n", second);
        Assert.DoesNotContain("(new profile)", second);
    }
}
