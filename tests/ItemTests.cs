using System;
using System.IO;
using Xunit;

public class ItemTests
{
    [Fact]
    public void TheItemsTabOfLootShowsTheInventoryWithItsFilters()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        string o = GameWorld.RunStart(dir, "call PanelMenuEula OnButton_Accept", "wait 3", "call Nav_6 OnButton_Select", "wait 2",
            "call PanelMenuSubNavigationObject(Clone)#2 OnButton_Select", "wait 2", "screen");
        string s = o.Substring(o.LastIndexOf("> screen", StringComparison.Ordinal));
        Assert.Contains("[UIManager/panelLoot/panelInventory] PanelBase", s);
        Assert.Contains("PanelMenuFilterObject(Clone)/gridSort/0_Sort/labelSort: k_TYPE", s);
        Assert.Contains("labelFilterEmpty: k_FILTER_EMPTY_ITEM", s);
        Assert.DoesNotContain("panelGacha", s);
    }
}
