using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

public class AllianceTests
{
    // A registered player with a character who leads an alliance plans the alliance event's set (two battle groups on the
    // episode's maps), joins one, picks the team, wins the map's first fight and is back on its node map, the score sent;
    // the prefight's lock timer, past its minute by the fight's end, no longer moves the alliance screen during the fight.
    // Each node after the first shows the two energy that entering it takes.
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

        string o = GameWorld.RunAgain(dir, new[] { "call PanelMenuNavigation OnAttemptNavigation ALLIANCE", "wait 3", "call PanelMenuAllianceHome OnAttemptSubNavigation 3", "wait 3", "screen",
            "call Event_00 OnButton_Select", "wait 3", "call PanelMenuBattleGroupSelect OnButton_2", "call 00_Map OnButton_Select", "call 01_Map OnButton_Select",
            "call PanelMenuBattleGroupSelect OnButton_Next", "wait 3", "screen", "call 00_BattleGroup OnButton_Select", "wait 3",
            "call gridTeam/0_Team OnButton_Select", "call 01_List OnButton_Select", "call PanelMenuSquadSelectTeam OnButton_SelectList",
            "call PanelMenuSquadSelectTeam OnButton_SelectTeam", "call PanelPopupRatingMismatch OnButton_Right", "wait 3", "screen",
            "call objNodes/00_Node OnButton_Select", "wait 3", "call PanelMenuSquadSelect OnButton_Fight", "wait 2" }.Concat(GameWorld.Win).Concat(new[] {
            "wait 60", "call PanelGameResults OnButton_Continue", "wait 5", "screen" }).ToArray());
        string[] s = o.Split("\n> screen\n");
        Assert.DoesNotContain("Exception", o);
        Assert.Contains("objEvents/Event_00/labelName: Alliance Event", s[1]);
        Assert.Contains("labelStateTitle: JOIN BATTLEGROUP", s[2]);
        Assert.Contains("objBattleGroups/00_BattleGroup/labelRating: 300", s[2]);
        Assert.Contains("objBattleGroups/01_BattleGroup/labelRating: 450", s[2]);
        Assert.Contains("[UIManager/panelNodeSelect] PanelMenuNodeSelect", s[3]);
        Assert.Contains("objNodes/01_Node/labelNode: 2", s[3]);
        Assert.Contains("objNodes/02_Node/widgetItem/PanelMenuItemObject(Clone)/objInfo/labelInfo: 250", s[3]);
        Assert.Contains("shardObject/labelCount: 0/20", s[3]);
        Assert.Contains("[UIManager/panelNodeSelect] PanelMenuNodeSelect", s[4]);
        Assert.Contains("shardObject/labelCount: 2/20", s[4]);
        JObject saved = (JObject)((JProperty)JObject.Parse(File.ReadAllText(file))["users"].First).Value;
        Assert.Contains(saved["sessions"], x => ((string)x["league"]).StartsWith("alliance_event_") && (double)x["from_score"] > 0);
    }
    // A registered player in no alliance who opens an alliance event sees its maps and waits for a leader to start the set;
    // a set planned anyway is refused by the alliance's lock.
    [Fact]
    public void AClanlessPlayerSeesTheAllianceEventsMapsAndWaitsForItsSet()
    {
        string dir = GameWorld.Registered(GameWorld.Home);

        string o = GameWorld.RunAgain(dir, "call PanelMenuNavigation OnAttemptNavigation ALLIANCE", "wait 3", "call PanelMenuAllianceHome OnAttemptSubNavigation 3", "wait 3",
            "call Event_00 OnButton_Select", "wait 3", "screen", "call PanelMenuBattleGroupSelect OnButton_2", "call 00_Map OnButton_Select",
            "call 01_Map OnButton_Select", "call PanelMenuBattleGroupSelect OnButton_Next", "wait 3");
        Assert.DoesNotContain("Exception", o);
        Assert.Contains("objMaps/01_Map/labelRating: 450", o);
        Assert.Contains("labelEventSetNotStarted: An alliance leader has not started this event set yet.", o);
    }

    // The leader of a two-member alliance starts the alliance event's set and joins a battle group; the other member, waiting
    // on the event, sees the started set on the next refresh of the alliance's data, goes on to its battle groups, each with
    // the players who joined it (the other group filled by five), is refused the full one and joins the leader's. The
    // leader's hurt superstar meets the heal tutorial at the first node, which heals it with the regular kit it gives and
    // ends. After a restart the leader is back on the group's node map; quitting it empties the team, and joining again
    // leads to team select, then to the map's nodes, where the alliance's heal list opens and its 3XL kit, listed at 600 gold,
    // takes that from the gold and heals in full; knocked out, the superstar meets the revive tutorial, which revives it and
    // ends, and team select takes it again.
    [Fact]
    public void AMemberJoinsTheSetThatTheLeaderStarted()
    {
        string leader = GameWorld.Registered(GameWorld.Home), member = GameWorld.Registered(GameWorld.Home);
        string file = Path.Combine(leader, "playblazer.json");
        JObject server = JObject.Parse(File.ReadAllText(file));
        JProperty m = (JProperty)JObject.Parse(File.ReadAllText(Path.Combine(member, "playblazer.json")))["users"].First;
        JProperty l = (JProperty)server["users"].First;
        m.Value["clanRole"] = "member";
        l.Value["clanRole"] = "owner";
        l.Value["clan"] = m.Value["clan"] = "c1";
        server["users"][m.Name] = m.Value;
        server["clans"]["c1"] = new JObject { ["id"] = "c1", ["name"] = "Iron Fists", ["members"] = new JObject { [l.Name] = "owner", [m.Name] = "member" } };
        File.WriteAllText(file, server.ToString());
        string[] events = { "call PanelMenuNavigation OnAttemptNavigation ALLIANCE", "wait 3", "call PanelMenuAllianceHome OnAttemptSubNavigation 3", "wait 3",
            "call Event_00 OnButton_Select", "wait 3" };
        string[] team = { "call gridTeam/0_Team OnButton_Select", "call 01_List OnButton_Select", "call PanelMenuSquadSelectTeam OnButton_SelectList",
            "call PanelMenuSquadSelectTeam OnButton_SelectTeam", "call PanelPopupRatingMismatch OnButton_Right", "wait 3" };
        // The heal or revive tutorial's steps (each runs on while the tutorial waits): its text, the heal button, the kit it
        // gives used, its last text; short, as team select's lock timer goes back to the node map a minute after the node's lock.
        string[] tutorial = { "call PanelTutorial OnButton_Skip", "call PanelMenuSquadSelect OnButton_Heal", "call gridHealRevives/02_HealRevive OnButton_Use",
            "call PanelTutorial OnButton_Skip", "screen" };

        string heal = GameWorld.RunAgain(leader, events.Concat(new[] { "call PanelMenuBattleGroupSelect OnButton_2", "call 00_Map OnButton_Select",
            "call 01_Map OnButton_Select", "call PanelMenuBattleGroupSelect OnButton_Next", "wait 3", "call 01_BattleGroup OnButton_Select", "wait 3" })
            .Concat(team.Select(c => c.Replace("01_List", "02_List"))).Append("call objNodes/00_Node OnButton_Select").Append("wait 3").Concat(tutorial)
            .ToArray()).Split("\n> screen\n")[1];
        Assert.Contains("objVS/Versus/labelHealth: 75 / 75", heal);
        Assert.DoesNotContain("labelTutorial", heal);
        server = JObject.Parse(File.ReadAllText(file));
        JArray feed = (JArray)server["clans"]["c1"]["activity"];
        JToken join = feed.First(a => (string)a["type"] == "CLAN_CUSTOM_MSG");
        for (int i = 0; i < 5; i++)
            feed.Add(new JObject { ["type"] = "CLAN_CUSTOM_MSG", ["userName"] = "other" + i, ["message"] = ((string)join["message"]).TrimEnd('1') + "0", ["time"] = join["time"] });
        File.WriteAllText(Path.Combine(member, "playblazer.json"), server.ToString());
        string o = GameWorld.RunAgain(member, events.Concat(new[] { "screen", "wait 15", "call PanelMenuBattleGroupSelect OnButton_ContinueToEvent",
            "wait 1", "screen", "call 00_BattleGroup OnButton_Select", "wait 3", "call 01_BattleGroup OnButton_Select", "wait 3", "screen" }).ToArray());
        string[] s = o.Split("\n> screen\n");
        Assert.Contains("labelEventSetNotStarted: An alliance leader has not started this event set yet.", s[1]);
        Assert.Contains("labelStateTitle: JOIN BATTLEGROUP", s[2]);
        Assert.Contains("objBattleGroups/01_BattleGroup/labelRating: 450", s[2]);
        Assert.Contains("objBattleGroups/00_BattleGroup/labelNumberUsers: Players: 5/2", s[2]);
        Assert.Contains("objBattleGroups/01_BattleGroup/labelNumberUsers: Players: 1/2", s[2]);
        Assert.DoesNotContain("labelEventSetNotStarted", s[2]);
        Assert.DoesNotContain("Joining map 0", o);
        Assert.Contains("[UIManager/panelSquadSelectTeam] PanelMenuSquadSelectTeam", s[3]);
        Assert.Contains("labelRatingTarget: 450", s[3]);

        File.Copy(Path.Combine(member, "playblazer.json"), file, true);
        s = GameWorld.RunAgain(leader, events.Concat(new[] { "screen", "call PanelMenuNodeSelect OnButton_Quit", "call PanelPopupYesNo OnButton_Right", "wait 3",
            "call Event_00 OnButton_Select", "wait 3", "call PanelMenuBattleGroupSelect OnButton_ContinueToEvent", "wait 1", "screen",
            "call 01_BattleGroup OnButton_Select", "wait 3" }).Concat(team).Concat(new[] { "screen", "call objNodes/00_Node OnButton_Select", "wait 3",
            "call PanelMenuSquadSelect OnButton_Heal", "wait 3", "call gridHealRevives/03_HealRevive OnButton_Add", "screen", "call gridHealRevives/03_HealRevive OnButton_Buy",
            "wait 2", "call gridHealRevives/03_HealRevive OnButton_Add", "call gridHealRevives/03_HealRevive OnButton_Use", "wait 3", "call UIManager OnBack",
            "wait 3", "screen", "call PanelMenuSquadSelect OnButton_Fight", "wait 3", "call PanelGamePlayer OnButton_Pause", "call PanelGamePauseNew OnButton_Menu",
            "call PanelPopupYesNo OnButton_Right", "wait 5", "call PanelGameResults OnButton_Continue" }).Concat(tutorial).ToArray()).Split("\n> screen\n");
        Assert.Contains("[UIManager/panelNodeSelect] PanelMenuNodeSelect", s[1]);
        Assert.Contains("objNodes/00_Node/widgetFight/gridFight/PanelMenuSquadObject(Clone)/labelRating: 310", s[1]);
        Assert.DoesNotContain("labelStateTitle", s[1]);
        Assert.Contains("objBattleGroups/01_BattleGroup/labelNumberUsers: Players: 2/2", s[2]);
        Assert.DoesNotContain("Exception", s[2]);
        Assert.Contains("objNodes/00_Node/widgetFight/gridFight/PanelMenuSquadObject(Clone)/labelRating: 310", s[3]);
        Assert.DoesNotContain("Exception", s[3]);
        Assert.Contains("gridHealRevives/03_HealRevive/labelBuy: 600", s[4]);
        Assert.Equal(StoreTests.Figure(s[4], "labelSoftCurrency") - 600, StoreTests.Figure(s[5], "labelSoftCurrency"));
        Assert.Contains("objVS/Versus/labelHealth: 79 / 79", s[5]);
        Assert.Contains("objVS/Versus/labelHealth: 59 / 79", s[6]);
        Assert.DoesNotContain("labelTutorial", s[6]);
        Assert.DoesNotContain("Pick a superstar", s[6]);
    }
}
