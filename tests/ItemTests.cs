/*
 * Drives the game through scripted command lists in a fresh temp data directory and checks its
 * text output: the loot tab's item list and its tier sort, and a store-bought boost used before a
 * story fight. Each output is split on "> screen", so s[1] and s[2] are the dumps taken at the
 * first and second "screen" commands, and s[0] is what came before them.
 */
using System;
using System.Linq;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class ItemTests
{
    [Fact]
    public void TheItemsTabOfLootListsTheOwnedItemsAndSortsThemByTier()
    {
        // A new GUID-named folder per test means no save data from another run is picked up.
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        // Buys three store items (item 04 of group 00, items 01 and 00 of group 01), confirming
        // each and closing its reward popup. It then opens sub-tab 2 of the loot tab and dumps it,
        // picks sort 1 and dumps again.
        string o = GameWorld.RunStart(dir, GameWorld.Home.Concat(new[] {
            "call PanelMenuNavigation OnAttemptNavigation STORE", "wait 3", "call gridNav/03_Nav OnButton_Select", "wait 3",
            "call objGroups/00_Group/gridItems/04_Item OnButton_Purchase", "call PanelPopupStoreItemInfo OnButton_Purchase", "wait 3", "call PanelPopupItemReward ClosePopup",
            "call objGroups/01_Group/gridItems/01_Item OnButton_Purchase", "call PanelPopupStoreItemInfo OnButton_Purchase", "wait 3", "call PanelPopupItemReward ClosePopup",
            "call objGroups/01_Group/gridItems/00_Item OnButton_Purchase", "call PanelPopupStoreItemInfo OnButton_Purchase", "wait 3", "call PanelPopupItemReward ClosePopup",
            "call PanelMenuNavigation OnAttemptNavigation LOOT", "wait 3", "call PanelMenuSubNavigation OnAttemptSubNavigation 2", "wait 2", "screen",
            "call PanelMenuFilterObject(Clone)/gridSort/1_Sort OnButton_Select", "wait 1", "screen" }).ToArray());
        string[] s = o.Split("> screen");
        // By type the energy refill ("Max"), the heal kit (+100) and the attack boost (+10%); by tier the boost before the kit.
        Assert.Equal("Max +100 +10%", Shown(s[1]));
        // Only the sort changes between the two dumps, so the same three labels must come back
        // reordered.
        Assert.Equal("Max +10% +100", Shown(s[2]));
        // Checked on the whole run's output, not only on the screen dumps.
        Assert.DoesNotContain("Exception", o);
    }

    /// <summary>
    /// Collects each gridInventory entry's label in the order the dump lists them, keeping only the
    /// first non-space run of each label and joining them with spaces.
    /// </summary>
    static string Shown(string screen)
    {
        return string.Join(" ", Regex.Matches(screen, @"gridInventory/Inv_\d+/objInfo/labelInfo: (\S+)").Select(m => m.Groups[1].Value));
    }

    [Fact]
    public void ABoostBoughtInTheStoreIsUsedBeforeAStoryFightAndTurnsActive()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        // Buys item 01 of group 01 and opens a case, then goes to node 02 of nav 2 and opens the
        // squad select's boosts panel.
        string o = GameWorld.RunStart(dir, GameWorld.BuyItemAndOpenACase("objGroups/01_Group/gridItems/01_Item").Concat(new[] {
            "call Nav_2 OnButton_Select", "wait 3", "call objNodes/02_Node OnButton_Select", "wait 3", "call PanelMenuSquadSelect OnButton_Boosts", "wait 3", "screen",
            "call gridBoosts/01_Boost OnButton_Add", "call gridBoosts/01_Boost OnButton_Use", "wait 3", "screen" }).ToArray());
        string[] s = o.Split("> screen");
        // Before use the boost is owned once and absent from the active grid.
        Assert.Contains("gridBoosts/01_Boost/labelOwned: 1", s[1]);
        Assert.DoesNotContain("gridBoostsActive/01_Boost", s[1]);
        // After Add and Use the owned count drops from 1 to 0 and the boost shows in
        // gridBoostsActive with its +10% label.
        Assert.Contains("gridBoosts/01_Boost/labelOwned: 0", s[2]);
        Assert.Contains("gridBoostsActive/01_Boost/objItem/PanelMenuItemObject(Clone)/objInfo/labelInfo: +10%", s[2]);
    }
}
