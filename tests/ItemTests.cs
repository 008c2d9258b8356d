using System;
using System.Linq;
using System.IO;
using Xunit;

public class ItemTests
{
    [Fact]
    public void TheItemsTabOfLootShowsTheInventoryWithItsFilters()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        string o = GameWorld.RunStart(dir, GameWorld.Home.Concat(new[] { "call Nav_6 OnButton_Select", "wait 2",
            "call PanelMenuSubNavigationObject(Clone)#2 OnButton_Select", "wait 2", "screen" }).ToArray());
        string s = o.Substring(o.LastIndexOf("> screen", StringComparison.Ordinal));
        Assert.Contains("[UIManager/panelLoot/panelInventory] PanelBase", s);
        Assert.Contains("PanelMenuFilterObject(Clone)/gridSort/0_Sort/labelSort: Type", s);
        Assert.Contains("labelFilterEmpty: No items", s);
        Assert.DoesNotContain("panelGacha", s);
    }

    [Fact]
    public void ABoostBoughtInTheStoreIsUsedBeforeAStoryFightAndTurnsActive()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        string o = GameWorld.RunStart(dir, GameWorld.BuyItemAndOpenACase("objGroups/01_Group/gridItems/01_Item").Concat(new[] {
            "call Nav_2 OnButton_Select", "wait 3", "call objNodes/02_Node OnButton_Select", "wait 3", "call PanelMenuSquadSelect OnButton_Boosts", "wait 3", "screen",
            "call gridBoosts/01_Boost OnButton_Add", "call gridBoosts/01_Boost OnButton_Use", "wait 3", "screen" }).ToArray());
        string[] s = o.Split("> screen");
        Assert.Contains("gridBoosts/01_Boost/labelOwned: 1", s[1]);
        Assert.DoesNotContain("gridBoostsActive/01_Boost", s[1]);
        Assert.Contains("gridBoosts/01_Boost/labelOwned: 0", s[2]);
        Assert.Contains("gridBoostsActive/01_Boost/objItem/PanelMenuItemObject(Clone)/labelInfo: +10%", s[2]);
    }
}
