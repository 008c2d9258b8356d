using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

public class EventTests
{
    // A registered player of level 4 opens the events, sees the server's PvE leagues and joins one.
    [Fact]
    public void TheEventListComesFromTheServersLeaguesAndAnEventLeadsToTeamSelect()
    {
        string dir = GameWorld.Registered(GameWorld.Home);
        string file = Path.Combine(dir, "playblazer.json");

        string o = GameWorld.RunAgain(dir, new[] { "call PanelMenuNavigation OnAttemptNavigation EVENTS", "wait 2", "screen", "call PanelMenuNavigation OnAttemptNavigation HOME",
            "wait 2" }.Concat(GameWorld.LevelUps(2)).Concat(new[] { "call PanelMenuNavigation OnAttemptNavigation HOME", "wait 2", "call PanelMenuNavigation OnAttemptNavigation EVENTS",
            "wait 2", "screen", "call Event_01 OnButton_Select", "wait 2", "screen" }).ToArray());
        Assert.Contains("labelInfo: Unlocks at level 3", o);
        Assert.Contains("objEvents/Event_00/labelName: Daily Challenge", o);
        Assert.Contains("objEvents/Event_01/labelName: Weekly Event", o);
        Assert.Contains("[UIManager/panelSquadSelectTeam] PanelMenuSquadSelectTeam", o);
        JObject user = (JObject)((JProperty)JObject.Parse(File.ReadAllText(file))["users"].First).Value;
        Assert.Contains(((JObject)user["existingEvents"]).Properties(), p => p.Name.StartsWith("pve_event_") && ((string)p.Value).Contains("\"selected\":1"));
    }
    // A player of level 4 with the tutorial's characters picks the given event's team: its node map, then the given commands.
    static string dir;
    static string NodeMap(string ev, params string[] then)
    {
        dir = GameWorld.Registered(GameWorld.Home);
        return GameWorld.RunAgain(dir, GameWorld.LevelUps(2).Concat(new[] {
            "call PanelMenuNavigation OnAttemptNavigation EVENTS", "wait 2", "call " + ev + " OnButton_Select", "wait 2",
            "call gridTeam/0_Team OnButton_Select", "call 01_List OnButton_Select", "call PanelMenuSquadSelectTeam OnButton_SelectList",
            "call PanelMenuSquadSelectTeam OnButton_SelectTeam", "call PanelPopupRatingMismatch OnButton_Right", "wait 3", "screen" }).Concat(then).ToArray());
    }
    // With a character in the team, the event's team select leads to its node map: the event's
    // name and the nodes' opponents.
    [Fact]
    public void AnEventsTeamSelectLeadsToItsNodeMap()
    {
        string o = NodeMap("Event_01");
        Assert.Contains("[UIManager/panelNodeSelect] PanelMenuNodeSelect", o);
        Assert.Contains("labelEvent: Weekly Event", o);
        Assert.Contains("objNodes/01_Node/gridFight/PanelMenuSquadObject(Clone)/labelName:", o);
        Assert.Contains("gridTeam/Team_0/objSquad/PanelMenuSquadObject(Clone)/labelName: ACE MARLOW", o);
    }
    // An event node's fight won by taps gives the event's shards and comes back to its node map, the shard counted;
    // the next node shows its fight's rewards from the event's episode.
    [Fact]
    public void AnEventFightWonByTapsComesBackToItsNodeMapWithTheShard()
    {
        string[] s = System.Text.RegularExpressions.Regex.Split(NodeMap("Event_01", "call objNodes/00_Node OnButton_Select", "wait 3", "call PanelMenuSquadSelect OnButton_Fight", "wait 2",
            "call PanelGameInput OnButton_Tap", "wait 0.5", "call PanelGameInput OnButton_Tap", "wait 0.5", "call PanelGameInput OnButton_Special3", "wait 7", "screen",
            "call PanelGameResults OnButton_Continue", "wait 5", "screen", "call objNodes/01_Node OnButton_Select", "wait 3", "call PanelMenuSquadSelect OnButton_Rewards", "wait 1", "screen"), "\n> screen\n");
        Assert.Contains("shardObject/labelCount: 0/20", s[1]);
        Assert.Contains("gridRewards/Reward_0/labelInfo: Event shards", s[2]);
        Assert.Contains("labelTitle: Fight rewards", s[4]);
        Assert.Contains("gridEpisodeRewards/1_Reward/labelInfo: 150", s[4]);
        Assert.Contains("[UIManager/panelNodeSelect] PanelMenuNodeSelect", s[3]);
        Assert.Contains("shardObject/labelCount: 1/20", s[3]);
        Assert.DoesNotContain("PanelBlocker", s[3]);
    }
    // A clanless player on the co-op event's node map is put into a clan by the server's user-grouped league; a co-op node
    // fight won by taps deals the target's health as the event's score: the league's leaderboard keeps it, the results lead
    // back to the node map with the target beaten, and the clan's next target starts on the next node.
    [Fact]
    public void ACoopEventPutsThePlayerIntoAClanAndAWonNodeFightScores()
    {
        string[] s = NodeMap("Event_02", "wait 12", "call objNodes/00_Node OnButton_Select", "wait 3", "call PanelMenuSquadSelect OnButton_Fight", "wait 2",
            "call PanelGameInput OnButton_Tap", "wait 0.5", "call PanelGameInput OnButton_Tap", "wait 0.5", "call PanelGameInput OnButton_Special3", "wait 7",
            "call PanelGameResults OnButton_Continue", "wait 5", "screen", "call objNodes/01_Node OnButton_Select", "wait 3", "screen").Split("\n> screen\n");
        Assert.Contains("objNodes/00_Node/gridFight/PanelMenuSquadGiantObject(Clone)/labelHealth: 60 / 60", s[1]);
        Assert.Contains("objNodes/00_Node/gridFight/PanelMenuSquadGiantObject(Clone)/labelHealth: 0\n", s[2]);
        Assert.DoesNotContain("PanelMenuSquadSelect", s[2]);
        Assert.Contains("objVS/Versus/labelHealth: 120 / 120", s[3]);
        JObject server = JObject.Parse(File.ReadAllText(Path.Combine(dir, "playblazer.json")));
        JProperty user = (JProperty)server["users"].First;
        JToken clan = server["clans"][(string)user.Value["clan"]];
        Assert.NotNull(clan["members"][user.Name]);
        Assert.Contains("\"current\":\"2\"", (string)((JProperty)clan["savedData"].First).Value);
        Assert.True((double)((JProperty)user.Value["leagueScores"].First).Value["score"] > 0);
    }
}
