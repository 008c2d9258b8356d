using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

public class EventTests
{
    // A node's fight, won by taps and a special: fight, results, back to the node map.
    static readonly string[] FightWonByTaps = { "call PanelMenuSquadSelect OnButton_Fight", "wait 2", "call PanelGameInput OnButton_Tap", "wait 0.5",
        "call PanelGameInput OnButton_Special3", "wait 0.5", "call PanelGameInput OnButton_Tap", "wait 0.5", "call PanelGameInput OnButton_Tap", "wait 5", "screen",
        "call PanelGameResults OnButton_Continue", "wait 5", "screen" };

    // A registered player with a character from a loot case, in a later run, opens the events (locked below level 3), goes
    // home (the offer closed), up three levels (each level-up popup closed), sees the server's PvE leagues and picks the
    // given event's team: its node map, then the given commands.
    static string NodeMap(out string dir, string ev, params string[] then)
    {
        dir = GameWorld.Registered(GameWorld.OpenACase);
        return GameWorld.RunAgain(dir, new[] { "call PanelMenuNavigation OnAttemptNavigation EVENTS", "wait 2", "screen",
            "call PanelMenuNavigation OnAttemptNavigation HOME", "wait 2", "call PanelPopupStoreBundleInfo OnButton_Close" }
            .Concat(GameWorld.LevelUps(3)).Concat(new[] { "call PanelMenuNavigation OnAttemptNavigation EVENTS", "wait 2", "screen",
            "call " + ev + " OnButton_Select", "wait 2",
            "call gridTeam/0_Team OnButton_Select", "call 01_List OnButton_Select", "call PanelMenuSquadSelectTeam OnButton_SelectList",
            "call PanelMenuSquadSelectTeam OnButton_SelectTeam", "call PanelPopupRatingMismatch OnButton_Right", "wait 3", "screen" }).Concat(then).ToArray());
    }
    // The events open at their unlock level with the server's PvE leagues; with a character in the team, the event's
    // team select leads to its node map (the event's name and the nodes' opponents) and the server keeps the event joined.
    [Fact]
    public void TheEventListComesFromTheServersLeaguesAndAnEventsTeamSelectLeadsToItsNodeMap()
    {
        string dir;
        string[] s = NodeMap(out dir, "Event_01").Split("\n> screen\n");
        Assert.Contains("labelInfo: Unlocks at level 3", s[1]);
        Assert.Contains("objEvents/Event_00/labelName: Daily Challenge", s[2]);
        Assert.Contains("objEvents/Event_01/labelName: Weekly Event", s[2]);
        Assert.Contains("[UIManager/panelNodeSelect] PanelMenuNodeSelect", s[3]);
        Assert.Contains("labelEvent: Weekly Event", s[3]);
        Assert.Contains("objNodes/01_Node/widgetFight/gridFight/PanelMenuSquadObject(Clone)/labelName:", s[3]);
        Assert.Contains("gridTeam/Team_0/objSquad/PanelMenuSquadObject(Clone)/labelName: ACE MARLOW", s[3]);
        JObject user = (JObject)((JProperty)JObject.Parse(File.ReadAllText(Path.Combine(dir, "playblazer.json")))["users"].First).Value;
        Assert.Contains(((JObject)user["existingEvents"]).Properties(), p => p.Name.StartsWith("pve_event_") && ((string)p.Value).Contains("\"selected\":1"));
    }
    // An event node's fight won by taps gives the event's shards and comes back to its node map, the shard counted; the next
    // node shows its fight's rewards from the event's episode. With that node won too, the reward node, showing the energy
    // it costs, takes that much, credits its reward (the path reward popup, the header holding it back until the popup
    // counts it in on its close, then at the wallet's figures), and opens node 3, whose tag fight comes next.
    [Fact]
    public void EventFightsWonByTapsComeBackToTheNodeMapAndItsRewardNodeCreditsItsRewardAndOpensTheNext()
    {
        string dir;
        string[] s = NodeMap(out dir, "Event_01", new[] { "call objNodes/00_Node OnButton_Select", "wait 3" }.Concat(FightWonByTaps)
            .Concat(new[] { "call objNodes/01_Node OnButton_Select", "wait 3", "call PanelMenuSquadSelect OnButton_Rewards", "wait 1", "screen",
                "call PanelPopupRewards OnButton_Close", "wait 1" }).Concat(FightWonByTaps)
            .Concat(new[] { "call objNodes/02_Node OnButton_Select", "wait 3", "screen", "call PanelPopupItemReward OnButton_Close", "wait 3",
                "call objNodes/03_Node OnButton_Select", "wait 3", "screen" }).ToArray()).Split("\n> screen\n");
        Assert.Contains("gridRewards/Reward_0/objInfo/labelInfo: Event shards", s[4]);
        Assert.Contains("[UIManager/panelNodeSelect] PanelMenuNodeSelect", s[5]);
        Assert.Contains("shardObject/labelCount: 1/20", s[5]);
        Assert.DoesNotContain("PanelBlocker", s[5]);
        Assert.Contains("labelTitle: Fight rewards", s[6]);
        Assert.Contains("gridEpisodeRewards/1_Reward/objInfo/labelInfo: 150", s[6]);
        Assert.Contains("shardObject/labelCount: 2/20", s[8]);
        int gold = int.Parse(System.Text.RegularExpressions.Regex.Match(s[8], "labelSoftCurrency: ([0-9,]+)").Groups[1].Value.Replace(",", ""));
        int cash = int.Parse(System.Text.RegularExpressions.Regex.Match(s[8], "labelHardCurrency: ([0-9,]+)").Groups[1].Value.Replace(",", ""));
        Assert.Contains("objNodes/02_Node/labelNode: 2\n", s[8]);
        Assert.Equal(Energy(s[8]) - 2, Energy(s[9]));
        Assert.Contains("PanelPopupItemReward\n  labelTitle: PATH REWARD\n", s[9]);
        Assert.Contains("labelSoftCurrency: " + gold.ToString("N0") + "\n  labelHardCurrency: " + cash.ToString("N0") + "\n", s[9]);
        Assert.Contains("[UIManager/panelSquadSelect] PanelMenuSquadSelect", s[10]);
        Assert.Contains("[UIManager/panelSquadSelect/panelTag] PanelBase", s[10]);
        Assert.Contains("gridVSTag/1_Versus/objSquad/PanelMenuSquadObject(Clone)/labelName:", s[10]);
        JObject user = (JObject)((JProperty)JObject.Parse(File.ReadAllText(Path.Combine(dir, "playblazer.json")))["users"].First).Value;
        Assert.Equal(gold + 250, (int)user["wallet"]["currency_1"]);
        Assert.Equal(cash + 2, (int)user["wallet"]["currency_2"]);
        Assert.Contains("labelSoftCurrency: " + (gold + 250).ToString("N0") + "\n  labelHardCurrency: " + (cash + 2).ToString("N0") + "\n", s[10]);
    }
    static int Energy(string screen)
    {
        return int.Parse(System.Text.RegularExpressions.Regex.Match(screen, "objEnergy/labelEnergy: ([0-9]+) /").Groups[1].Value);
    }
    // A clanless player on the co-op event's node map is put into a clan by the server's user-grouped league; a co-op node
    // fight won by taps deals the target's health as the event's score: the league's leaderboard keeps it, the results lead
    // back to the node map with the target beaten, and the clan's next target starts on the next node. Back on the node map,
    // the clan's chat opens with another member's line, and a line typed there goes to that member.
    [Fact]
    public void ACoopEventPutsThePlayerIntoAClanAndAWonNodeFightScores()
    {
        string dir;
        string[] s = NodeMap(out dir, "Event_02", "wait 12", "call objNodes/00_Node OnButton_Select", "wait 3", "call PanelMenuSquadSelect OnButton_Fight", "wait 2",
            "call PanelGameInput OnButton_Tap", "wait 0.5", "call PanelGameInput OnButton_Tap", "wait 0.5", "call PanelGameInput OnButton_Special3", "wait 7",
            "call PanelGameResults OnButton_Continue", "wait 5", "screen", "call objNodes/01_Node OnButton_Select", "wait 3", "screen").Split("\n> screen\n");
        Assert.Contains("objNodes/00_Node/widgetFight/gridFight/PanelMenuSquadGiantObject(Clone)/labelHealth: 60 / 60", s[3]);
        Assert.Contains("objNodes/00_Node/widgetFight/gridFight/PanelMenuSquadGiantObject(Clone)/labelHealth: 0\n", s[4]);
        Assert.DoesNotContain("PanelMenuSquadSelect", s[4]);
        Assert.Contains("objVS/Versus/labelHealth: 120 / 120", s[5]);
        JObject server = JObject.Parse(File.ReadAllText(Path.Combine(dir, "playblazer.json")));
        JProperty user = (JProperty)server["users"].First;
        JToken clan = server["clans"][(string)user.Value["clan"]];
        Assert.NotNull(clan["members"][user.Name]);
        Assert.Contains("\"current\":\"2\"", (string)((JProperty)clan["savedData"].First).Value);
        Assert.True((double)((JProperty)user.Value["leagueScores"].First).Value["score"] > 0);

        JObject other = (JObject)user.Value.DeepClone();
        other["userName"] = "rival_1";
        other["name"] = "Rival One";
        other["deviceID"] = "other";
        server["users"]["rival_1"] = other;
        clan["members"]["rival_1"] = "member";
        server["chat"][(string)user.Value["clan"]] = new JArray(new JObject { ["id"] = "m900", ["from"] = "rival_1", ["fromName"] = "rival_1",
            ["channel"] = user.Value["clan"], ["message"] = "Ready when you are", ["time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 60 });
        File.WriteAllText(Path.Combine(dir, "playblazer.json"), server.ToString());
        string[] c = GameWorld.RunAgain(dir, "call PanelMenuNavigation OnAttemptNavigation EVENTS", "wait 2", "call Event_02 OnButton_Select", "wait 3",
            "call PanelMenuNodeSelect OnButton_Chat", "wait 1", "screen", "type inputChat Going in now", "call PanelMenuNodeSelectChat OnButton_Chat", "wait 1",
            "screen").Split("\n> screen\n");
        Assert.Contains("tableChat/Chat_000/labelName: Rival One\n  tableChat/Chat_000/labelMessage: Ready when you are", c[1]);
        Assert.Contains("tableChat/Chat_001/labelMessage: Going in now", c[2]);
        server = JObject.Parse(File.ReadAllText(Path.Combine(dir, "playblazer.json")));
        Assert.Equal("Going in now", (string)server["users"]["rival_1"]["inbox"].Last["message"]);
    }
}
