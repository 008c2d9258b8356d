using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class TutorialTests
{
    static int Soft(string screen) { return int.Parse(Regex.Match(screen, @"labelSoftCurrency: ([\d,]+)").Groups[1].Value.Replace(",", "")); }

    [Fact]
    public void TheLootTutorialAdvancesWithTheTapsItAsksFor()
    {
        // A player past the first fight; the next tutorial in the order is the loot one.
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "playerprefs.json"), "{\"PlayerSaveData\":\"{\\\"progression\\\":{\\\"tutorial\\\":[0]}}\"}");
        string[] s = Regex.Split(GameWorld.RunStart(dir, "call panelEula OnButton_Accept", "wait 3", "call PanelPopupNewsEvent OnButton_Close", "wait 1",
            "call PanelMenuPlayer OnButton_Settings", "wait 2", "call PanelMenuSettings OnButton_LevelUp", "wait 4", "screen",
            "call PanelTutorial OnButton_Skip", "wait 1", "call PanelTutorial OnButton_Skip", "wait 3", "screen",
            "call PanelPopupItemReward OnButton_Close", "wait 2", "screen",
            "call PanelPopupStoreItemInfo OnButton_Purchase", "wait 3", "call PanelPopupItemReward OnButton_Close", "wait 4", "screen",
            "call Chest_009 OnButton_Open", "wait 8", "screen"), "\n> screen\n");
        Assert.Equal(6, s.Length);
        Assert.Contains("[UIManager/panelTutorial] PanelTutorial\n  labelTutorial: Open loot cases to get superstars.", s[1]);
        Assert.Contains("PanelPopupItemReward(Clone)] PanelPopupItemReward\n  labelTitle: Gold", s[2]);
        Assert.Equal(Soft(s[1]) + 100, Soft(s[2]));
        Assert.Contains("PanelPopupStoreItemInfo(Clone)] PanelPopupStoreItemInfo\n  labelTitle: Starter loot case", s[3]);
        Assert.Contains("labelTutorial: Tap the case to open it.", s[4]);
        Assert.Contains("Chest_009/labelTitle: Starter loot case", s[4]);
        Assert.Equal(Soft(s[1]), Soft(s[4]));
        Assert.Contains("Analytics FTUE: Lootcase_Open1;Lootcase_Type1;Lootcase_FTUE1;CHARACTERS;", s[4]);
        Assert.Contains("labelTutorial: You got a new superstar!", s[5]);
    }
}
