using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Xunit;

public class LootTests
{
    [Fact]
    public void ABoughtLootCaseIsListedAndOpened()
    {
        string dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        // The shared list, with the screen shown at the loot list, before the chest is opened and at the end.
        string[] commands = GameWorld.Home.Concat(GameWorld.OpenACase.Skip(GameWorld.Home.Length).SelectMany(c => c.StartsWith("call wrapGachaList/")
            || c.StartsWith("call Chest_") ? new[] { "screen", c } : new[] { c })).Append("screen").ToArray();
        string[] s = Regex.Split(GameWorld.RunStart(dataDir, commands), "\n> screen\n");
        Assert.Equal(4, s.Length);
        Assert.True(Regex.Matches(s[1], @"wrapGachaList/Gacha_\d+/labelTitle: ").Count > 1);
        Assert.Contains("Gacha_02/labelTitle: One-star loot case", s[1]);
        Assert.Contains("Gacha_02/labelCount: x1", s[1]);
        Assert.Contains("gridGachaClaim/Chest_006/labelCount: x1", s[2]);
        Assert.Contains("Lootcase_Open: STAR1", s[2]);
        Assert.Contains("Gacha_02/labelCount: x0", s[3]);
        Assert.DoesNotContain("Chest_006", s[3]);
    }

    // A stash's list, handed out, keeps its items when the stash (or the inventory holding it) is collected.
    [Fact]
    public void AStashListHandedOutKeepsItsItemsWhenItsInventoryIsCollected()
    {
        List<OwnedItem>[] lists = HandedOutStashLists();
        GC.Collect();
        GC.WaitForPendingFinalizers();
        Assert.All(lists, l => Assert.Single(l));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static List<OwnedItem>[] HandedOutStashLists()
    {
        List<OwnedItem>[] lists = { new StashInventory().GetStashList(), new PlayerInventory().GetStashList() };
        foreach (List<OwnedItem> l in lists) l.Add(new OwnedItem(Was_Properties.eItemCategory.BOOSTS));
        return lists;
    }
}
