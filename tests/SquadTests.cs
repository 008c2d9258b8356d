using System;
using System.IO;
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
}
