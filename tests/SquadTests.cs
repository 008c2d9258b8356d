using System;
using System.Linq;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class SquadTests
{
    [Fact]
    public void TheRosterSortsAndOpensACharactersDetailsAndSynergies()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        string o = GameWorld.RunStart(dir, "call PanelMenuEula OnButton_Accept", "wait 3", "call Nav_1 OnButton_Select", "wait 2", "screen",
            "call PanelMenuFilterObject(Clone)/gridSort/1_Sort OnButton_Select", "wait 2", "screen",
            "call gridSquadUnowned/00_Select OnButton_Select", "wait 3", "screen", "call PanelMenuSquadInfoDetails OnButton_Synergy", "wait 2", "screen");
        string[] s = o.Split("> screen");
        Assert.Contains("[UIManager/panelSquad/panelSelect] PanelMenuSquadInfoSelect", s[1]);
        Assert.Contains("00_Select/objSquad/PanelMenuSquadListObject(Clone)/labelName: TITAN CROWE", s[1]);
        Assert.Contains("00_Select/objSquad/PanelMenuSquadListObject(Clone)/labelName: REX CANNON", s[2]);
        Assert.DoesNotContain("PanelMenuSquadInfoSelect", s[3]);
        Assert.Contains("labelNameFirst: REX", s[3]);
        Assert.Contains("labelRank: 1 / ", s[3]);
        Assert.Contains("labelSelected: k_SQUAD_NAV_OUTFITS", s[3]);
        Assert.Contains("PanelPopupSynergy", s[4]);
    }

    [Fact]
    public void AnOwnedCharacterLevelsUpWithBoughtMaterialsForItsCostAndIsRefusedWhenCashIsShort()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        string o = GameWorld.RunStart(dir, GameWorld.BuyItemAndOpenACase("objGroups/00_Group/gridItems/03_Item").Concat(new[] {
            "call Nav_1 OnButton_Select", "wait 2", "call gridSquadOwned/00_Select OnButton_Select", "wait 3", "screen",
            "call gridLevelUp/0000_List OnButton_Select", "wait 1", "call PanelMenuSquadInfoDetails OnButton_Upgrade", "wait 8", "screen",
            "call gridLevelUp/0000_List OnButton_Select", "call gridLevelUp/0001_List OnButton_Select", "wait 1", "call PanelMenuSquadInfoDetails OnButton_Upgrade", "wait 5", "screen" }).ToArray());
        Assert.DoesNotContain("no active object gridSquadOwned", o);
        string[] s = o.Split("> screen");
        Assert.Contains("labelLevel: 1 / 5", s[1]);
        Assert.Equal(3, Regex.Matches(s[1], @"gridLevelUp/\d+_List/labelAmount: 100").Count);
        Assert.Contains("labelLevel: 2 / 5", s[2]);
        Assert.Equal(2, Regex.Matches(s[2], @"gridLevelUp/\d+_List/labelAmount").Count);
        Assert.Equal(StoreTests.Figure(s[1], "labelHardCurrency") - 20, StoreTests.Figure(s[2], "labelHardCurrency"));
        Assert.Contains("labelUpgrade: 40", s[3]);
        Assert.Equal(StoreTests.Figure(s[2], "labelHardCurrency"), StoreTests.Figure(s[3], "labelHardCurrency"));
        Assert.Equal(2, Regex.Matches(s[3], @"gridLevelUp/\d+_List/labelAmount").Count);
    }
}
