using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

public class AllianceTests
{
    // A registered player with a character who leads an alliance plans the alliance event's set (two battle groups on the
    // episode's maps), joins one, picks the team, wins the map's first fight and is back on its node map, the score sent.
    [Fact]
    public void AnAllianceEventsBattleGroupLeadsToItsNodeMapAndAWonFightScores()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        GameWorld.RunStart(dir, GameWorld.BuyItemAndOpenACase("objGroups/00_Group/gridItems/03_Item"));
        string file = Path.Combine(dir, "playblazer.json");
        JObject server = JObject.Parse(File.ReadAllText(file));
        JProperty user = (JProperty)server["users"].First;
        user.Value["bIsGuest"] = false;
        user.Value["clan"] = "c1";
        user.Value["clanRole"] = "owner";
        server["clans"]["c1"] = new JObject { ["id"] = "c1", ["name"] = "Iron Fists", ["members"] = new JObject { [user.Name] = "owner" } };
        File.WriteAllText(file, server.ToString());

        string[] s = GameWorld.RunAgain(dir, "call PanelMenuNavigation OnAttemptNavigation ALLIANCE", "wait 3", "call PanelMenuAllianceHome OnAttemptSubNavigation 3", "wait 3", "screen",
            "call Event_00 OnButton_Select", "wait 3", "call PanelMenuBattleGroupSelect OnButton_2", "call 00_Map OnButton_Select", "call 01_Map OnButton_Select",
            "call PanelMenuBattleGroupSelect OnButton_Next", "wait 3", "screen", "call 00_BattleGroup OnButton_Select", "wait 3",
            "call gridTeam/0_Team OnButton_Select", "call 01_List OnButton_Select", "call PanelMenuSquadSelectTeam OnButton_SelectList",
            "call PanelMenuSquadSelectTeam OnButton_SelectTeam", "call PanelPopupRatingMismatch OnButton_Right", "wait 3", "screen",
            "call objNodes/00_Node OnButton_Select", "wait 3", "call PanelMenuSquadSelect OnButton_Fight", "wait 2", "call PanelGameInput OnButton_Tap", "wait 0.5",
            "call PanelGameInput OnButton_Tap", "wait 0.5", "call PanelGameInput OnButton_Special3", "wait 7", "call PanelGameResults OnButton_Continue", "wait 5", "screen").Split("\n> screen\n");
        Assert.Contains("objEvents/Event_00/labelName: Alliance Event", s[1]);
        Assert.Contains("labelStateTitle: JOIN BATTLEGROUP", s[2]);
        Assert.Contains("objBattleGroups/00_BattleGroup/labelRating: 300", s[2]);
        Assert.Contains("objBattleGroups/01_BattleGroup/labelRating: 450", s[2]);
        Assert.Contains("[UIManager/panelNodeSelect] PanelMenuNodeSelect", s[3]);
        Assert.Contains("objNodes/02_Node/widgetItem/PanelMenuItemObject(Clone)/labelInfo: 250", s[3]);
        Assert.Contains("shardObject/labelCount: 0/20", s[3]);
        Assert.Contains("[UIManager/panelNodeSelect] PanelMenuNodeSelect", s[4]);
        Assert.Contains("shardObject/labelCount: 2/20", s[4]);
        JObject saved = (JObject)((JProperty)JObject.Parse(File.ReadAllText(file))["users"].First).Value;
        Assert.Contains(saved["sessions"], x => ((string)x["league"]).StartsWith("alliance_event_") && (double)x["from_score"] > 0);
    }
    // A registered player in no alliance who opens an alliance event sees its maps and waits for a leader to start the set.
    [Fact]
    public void AClanlessPlayerSeesTheAllianceEventsMapsAndWaitsForItsSet()
    {
        string dir = GameWorld.Registered(GameWorld.Home);

        string o = GameWorld.RunAgain(dir, "call PanelMenuNavigation OnAttemptNavigation ALLIANCE", "wait 3", "call PanelMenuAllianceHome OnAttemptSubNavigation 3", "wait 3",
            "call Event_00 OnButton_Select", "wait 3", "screen");
        Assert.DoesNotContain("Exception", o);
        Assert.Contains("objMaps/01_Map/labelRating: 450", o);
        Assert.Contains("labelEventSetNotStarted: An alliance leader has not started this event set yet.", o);
    }
}
