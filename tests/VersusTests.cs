using System;
using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;

public class VersusTests
{
    // Versus opens at its unlock level with the modes, the server's tag event and the season's
    // milestones; 1v1 leads to team select at the balancing's find cost.
    [Fact]
    public void VersusListsItsModesAndSeasonAndOneVersusOneLeadsToTeamSelectAtItsCost()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        GameWorld.RunStart(dir, "call PanelMenuEula OnButton_Accept", "wait 3");
        string file = Path.Combine(dir, "playblazer.json");
        JObject server = JObject.Parse(File.ReadAllText(file));
        ((JObject)((JProperty)server["users"].First).Value)["bIsGuest"] = false;
        File.WriteAllText(file, server.ToString());

        string o = GameWorld.RunStart(dir, "call PanelMenuNavigation OnAttemptNavigation VERSUS", "wait 2", "screen",
            "call PanelMenuNavigation OnAttemptNavigation HOME", "wait 2", "call PanelMenuPlayer OnButton_Settings", "wait 2",
            "call PanelMenuSettings OnButton_LevelUp", "wait 1", "call PanelMenuSettings OnButton_LevelUp", "wait 1",
            "call PanelMenuSettings OnButton_LevelUp", "wait 1", "call PanelMenuNavigation OnAttemptNavigation HOME", "wait 2",
            "call PanelMenuNavigation OnAttemptNavigation VERSUS", "wait 3", "screen", "call Mode_00 OnButton_Select", "wait 3", "screen");
        Assert.Contains("labelInfo: Unlocks at level 4", o);
        Assert.Contains("objModes/Mode_00/labelName: k_VS_EVENT_1V1", o);
        Assert.Contains("objModes/Mode_01/labelName: k_VS_EVENT_RIVALS", o);
        Assert.Contains("objModes/Event_00/labelName: Tag Team Showdown", o);
        Assert.Contains("barMilestone/PanelMenuVersusSeasonMilestoneObject(Clone)/labelRespect: 300", o);
        Assert.Contains("[UIManager/panelSquadSelectTeam] PanelMenuSquadSelectTeam", o);
        Assert.Contains("labelCost: 50", o); // m_PvP_1v1_Config.FindCostAmount
    }
}
