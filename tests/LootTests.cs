using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class LootTests
{
    [Fact]
    public void ABoughtLootCaseIsListedAndOpened()
    {
        string dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        string[] s = Regex.Split(GameWorld.RunStart(dataDir, GameWorld.Home.Concat(new[] {
            "call PanelMenuNavigation OnAttemptNavigation STORE", "wait 3",
            "call objGroups/00_Group/gridItems/00_Item OnButton_Purchase", "call PanelPopupStoreItemInfo OnButton_Purchase", "wait 3",
            "call PanelMenuNavigation OnAttemptNavigation LOOT", "wait 3", "screen",
            "call wrapGachaList/Gacha_02 OnButton_Open", "wait 3", "screen", "call Chest_006 OnButton_Open", "wait 3", "screen" }).ToArray()), "\n> screen\n");
        Assert.Equal(4, s.Length);
        Assert.True(Regex.Matches(s[1], @"wrapGachaList/Gacha_\d+/labelTitle: ").Count > 1);
        Assert.Contains("Gacha_02/labelTitle: One-star loot case", s[1]);
        Assert.Contains("Gacha_02/labelCount: x1", s[1]);
        Assert.Contains("gridGachaClaim/Chest_006/labelCount: x1", s[2]);
        Assert.Contains("Lootcase_Open: STAR1", s[2]);
        Assert.Contains("Gacha_02/labelCount: x0", s[3]);
        Assert.DoesNotContain("Chest_006", s[3]);
    }
}
