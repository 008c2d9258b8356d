using System;
using System.Linq;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class SquadTests
{
    [Fact]
    public void TheRosterFiltersSortsAndOpensACharactersDetailsAndSynergies()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        string o = GameWorld.RunStart(dir, GameWorld.Home.Concat(new[] { "call Nav_1 OnButton_Select", "wait 2", "screen",
            "call PanelMenuFilterObject(Clone) OnButton_FilterToggle", "wait 1", "call objClassGrid/TECHNICAL OnButton_Select",
            "call objFilterRarity/STAR_2 OnButton_Select", "wait 1", "screen", "call objFilterGender/FEMALE_ONLY OnButton_Select", "wait 1", "screen",
            "call PanelMenuFilterObject(Clone) OnButton_FilterReset", "call PanelMenuFilterObject(Clone)/gridSort/1_Sort OnButton_Select", "wait 2", "screen",
            "call gridSquadUnowned/00_Select OnButton_Select", "wait 3", "screen", "call PanelMenuSquadInfoDetails OnButton_Synergy", "wait 2", "screen" }).ToArray());
        string[] s = o.Split("> screen");
        Assert.Contains("[UIManager/panelSquad/panelSelect] PanelMenuSquadInfoSelect", s[1]);
        Assert.Contains("00_Select/objSquad/PanelMenuSquadListObject(Clone)/labelName: TITAN CROWE", s[1]);
        // Technical two-star superstars, then of those the women: none.
        Assert.Equal("TITAN CROWE VANCE RIDLEY", string.Join(" ", Regex.Matches(s[2], "ListObject\\(Clone\\)/labelName: (.*)").Select(m => m.Groups[1].Value)));
        Assert.DoesNotContain("ListObject(Clone)/labelName: ", s[3]);
        Assert.Contains("labelFilterEmpty: No superstars", s[3]);
        Assert.Contains("00_Select/objSquad/PanelMenuSquadListObject(Clone)/labelName: REX CANNON", s[4]);
        Assert.DoesNotContain("PanelMenuSquadInfoSelect", s[5]);
        Assert.Contains("labelNameFirst: REX", s[5]);
        Assert.Contains("labelRank: 1 / ", s[5]);
        Assert.Contains("labelSelected: Outfits", s[5]);
        Assert.Equal(2, Regex.Matches(s[6], "PanelPopupSynergyObject\\(Clone\\)/labelCharacter: ").Count);
        // Rex Cannon's energy synergy, enabled by Vance Ridley, reads as energy gain.
        Assert.Contains("labelDescription: Vance Ridley: energy gain +5%", s[6]);
    }

    [Fact]
    public void AnOwnedCharacterLevelsUpWithBoughtMaterialsForItsCostAndIsRefusedWhenCashIsShort()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        string o = GameWorld.RunStart(dir, GameWorld.BuyItemAndOpenACase("objGroups/00_Group/gridItems/03_Item").Concat(new[] {
            "call Nav_1 OnButton_Select", "wait 2", "call gridSquadOwned/00_Select OnButton_Select", "wait 3", "screen",
            "call gridLevelUp/0000_List OnButton_Select", "wait 1", "call PanelMenuSquadInfoDetails OnButton_Upgrade", "wait 8", "screen",
            "call gridLevelUp/0000_List OnButton_Select", "call PanelPopupOk OnButton_Center", "wait 1", "call PanelMenuSquadInfoDetails OnButton_Upgrade", "wait 5",
            "screen",
            "call PanelPopupCurrency OnButton_Close", "wait 2", "screen" }).ToArray());
        Assert.DoesNotContain("no active object gridSquadOwned", o);
        string[] s = o.Split("> screen");
        Assert.Contains("labelLevel: 3 / 5", s[1]);
        Assert.Equal(3, Regex.Matches(s[1], @"gridLevelUp/\d+_List/labelAmount: 100").Count);
        Assert.Contains("labelLevel: 4 / 5", s[2]);
        Assert.Equal(2, Regex.Matches(s[2], @"gridLevelUp/\d+_List/labelAmount").Count);
        Assert.Equal(StoreTests.Figure(s[1], "labelHardCurrency") - 20, StoreTests.Figure(s[2], "labelHardCurrency"));
        Assert.Contains("labelUpgrade: 20", s[3]);
        // The 20 cash short are offered for gold; declined, the level-up is refused.
        Assert.Contains("labelInfo: You need 20 more cash. Convert?", s[3]);
        Assert.DoesNotContain("PanelPopupCurrency", s[4]);
        Assert.Equal(StoreTests.Figure(s[2], "labelHardCurrency"), StoreTests.Figure(s[4], "labelHardCurrency"));
        Assert.Equal(2, Regex.Matches(s[4], @"gridLevelUp/\d+_List/labelAmount").Count);
    }

    [Fact]
    public void ACharacterAtItsRanksLastLevelRanksUpWithRankUpMaterialsBoughtForGold()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        string o = GameWorld.RunStart(dir, GameWorld.BuyItemAndOpenACase("objGroups/00_Group/gridItems/06_Item").Concat(GameWorld.LevelUps(6)).Concat(new[] {
            "call PanelMenuNavigation OnAttemptNavigation STORE", "wait 3",
            "call gridNav/03_Nav OnButton_Select", "wait 3", "call objGroups/00_Group/gridItems/07_Item OnButton_Purchase", "call PanelPopupStoreItemInfo OnButton_Purchase", "wait 3",
            "call PanelPopupItemReward ClosePopup", "call Nav_1 OnButton_Select", "wait 2", "call gridSquadOwned/01_Select OnButton_Select", "wait 3",
            "call gridLevelUp/0000_List OnButton_Select", "call gridLevelUp/0001_List OnButton_Select", "wait 1", "call PanelMenuSquadInfoDetails OnButton_Upgrade", "wait 8", "screen",
            "call PanelMenuSquadInfoDetails OnButton_Upgrade", "wait 12", "screen" }).ToArray());
        string[] s = o.Split("> screen");
        Assert.Contains("labelRank: 1 / 3", s[1]);
        Assert.Contains("labelLevel: 5 / 5", s[1]);
        Assert.Contains("gridRankUp/0_RankUp/labelAmount: 2", s[1]);
        Assert.Contains("gridRankUp/1_RankUp/labelAmount: 1", s[1]);
        Assert.Contains("labelRank: 2 / 3", s[2]);
        Assert.Equal(StoreTests.Figure(s[1], "labelHardCurrency") - StoreTests.Figure(s[1], "labelUpgrade"), StoreTests.Figure(s[2], "labelHardCurrency"));
    }

    [Fact]
    public void AnOutfitBoughtInTheStoreIsSelectedOnTheCharactersDetails()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        string o = GameWorld.RunStart(dir, GameWorld.BuyItemAndOpenACase("objGroups/02_Group/gridItems/00_Item").Concat(new[] {
            "call Nav_1 OnButton_Select", "wait 2", "call gridSquadOwned/00_Select OnButton_Select", "wait 3", "call PanelMenuSubNavigationObject(Clone)#2 OnButton_Select", "wait 2",
            "call gridOutfits/1_Outfit OnButton_Select", "wait 2", "screen", "call PanelPopupOutfitUse OnButton_Right", "wait 3",
            "call gridOutfits/1_Outfit OnButton_Select", "wait 2", "screen" }).ToArray());
        string[] s = o.Split("> screen");
        Assert.Contains("gridOutfits/1_Outfit/labelName: BLUE FLIGHT SHIRT", s[1]);
        Assert.Contains("labelStatus: Unlocked", s[1]);
        Assert.Contains("labelStatus: Selected", s[2]);
    }
}
