using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

public class VersusTests
{
    // Versus opens at its unlock level with the modes, the server's tag event and the season's
    // milestones; 1v1 leads to team select at the balancing's find cost.
    [Fact]
    public void VersusListsItsModesAndSeasonAndOneVersusOneLeadsToTeamSelectAtItsCost()
    {
        string dir = GameWorld.Registered(GameWorld.Home);

        string o = GameWorld.RunAgain(dir, new[] { "call PanelMenuNavigation OnAttemptNavigation VERSUS", "wait 2", "screen",
            "call PanelMenuNavigation OnAttemptNavigation HOME", "wait 2" }.Concat(GameWorld.LevelUps(2)).Concat(new[] { "call PanelMenuNavigation OnAttemptNavigation HOME",
            "wait 2", "call PanelMenuNavigation OnAttemptNavigation VERSUS", "wait 3", "screen", "call Mode_00 OnButton_Select", "wait 3", "screen" }).ToArray());
        Assert.Contains("labelInfo: Unlocks at level 4", o);
        Assert.Contains("objModes/Mode_00/labelName: 1 vs 1", o);
        Assert.Contains("objModes/Mode_01/labelName: Rivals", o);
        Assert.Contains("objModes/Event_00/labelName: Tag Team Showdown", o);
        Assert.Contains("barMilestone/PanelMenuVersusSeasonMilestoneObject(Clone)/labelRespect: 300", o);
        Assert.Contains("[UIManager/panelSquadSelectTeam] PanelMenuSquadSelectTeam", o);
        Assert.Contains("labelCost: 50", o); // m_PvP_1v1_Config.FindCostAmount
    }
    // With a character owned and another profile on the server, finding a 1v1 match debits the
    // find cost and shows that profile as the opponent.
    [Fact]
    public void FindingAOneVersusOneMatchTakesItsCostAndNamesTheServersOtherProfile()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        string file = Path.Combine(dir, "playblazer.json");
        JObject server = SignedInWithACharacter(dir);
        JObject other = (JObject)((JProperty)server["users"].First).Value.DeepClone();
        other["userName"] = "rival_ann"; other["name"] = "Ann Rival"; other["deviceID"] = "other";
        server["users"]["rival_ann"] = other;
        File.WriteAllText(file, server.ToString());

        string[] s = Regex.Split(GameWorld.RunAgain(dir, GameWorld.LevelUps(2).Concat(new[] {
            "call PanelMenuNavigation OnAttemptNavigation VERSUS", "wait 3", "call Mode_00 OnButton_Select", "wait 3",
            "call gridTeam/0_Team OnButton_Select", "call 01_List OnButton_Select", "call PanelMenuSquadSelectTeam OnButton_SelectList", "screen",
            "call PanelMenuSquadSelectTeam OnButton_SelectTeam", "wait 5", "screen" }).ToArray()), "\n> screen\n");
        int before = int.Parse(Regex.Match(s[1], "labelSoftCurrency: ([0-9,]+)").Groups[1].Value.Replace(",", ""));
        Assert.Contains("labelSoftCurrency: " + (before - 50).ToString("N0"), s[2]);
        Assert.Contains("labelOpponentName: Ann Rival", s[2]);
        Assert.Contains("labelFindCost: 50", s[2]);
    }
    // With no other profile on the server, a rivals search finds the server's bot, builds its
    // defense (one character a slot of its level, drawn from the player's level and the next) and shows it on the match screen.
    [Fact]
    public void ARivalsSearchWithNoOtherPlayerFindsTheBotAndShowsItsDefense()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        File.WriteAllText(Path.Combine(dir, "playblazer.json"), SignedInWithACharacter(dir).ToString());
        string o = GameWorld.RunAgain(dir, GameWorld.LevelUps(2).Concat(new[] {
            "call PanelMenuNavigation OnAttemptNavigation VERSUS", "wait 3", "call Mode_01 OnButton_Select", "wait 3", "call 00_Defense OnButton_Select", "wait 2",
            "call 01_List OnButton_Select", "call PanelMenuSquadSelectTeam OnButton_SelectList", "wait 1", "call PanelMenuVersusRivals OnButton_AttemptFindMatch", "wait 3", "screen" }).ToArray());
        Assert.Contains("labelOpponentName: Sparring Bot", o);
        Assert.Matches("labelOpponentRivalsCount: [45]\n", o);
        Assert.Contains("statPlayerDefense/labelPlayerDefense: 138", o);
    }
    // With a second character bought for gold to attack with (the defender is refused), the rivals node map's next node
    // stays shut until the first is won by taps; then it opens its fight.
    [Fact]
    public void ARivalsFightWonByTapsOpensTheNextNode()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        File.WriteAllText(Path.Combine(dir, "playblazer.json"), SignedInWithACharacter(dir, "call PanelMenuNavigation OnAttemptNavigation STORE", "wait 3",
            "call gridNav/02_Nav OnButton_Select", "wait 3", "call objGroups/01_Group/gridItems/01_Item OnButton_Purchase", "wait 1",
            "call PanelPopupStoreItemInfo OnButton_Purchase", "wait 3", "call PanelPopupItemReward ClosePopup").ToString());
        string[] s = Regex.Split(GameWorld.RunAgain(dir, GameWorld.LevelUps(2).Concat(new[] {
            "call PanelMenuNavigation OnAttemptNavigation VERSUS", "wait 3", "call Mode_01 OnButton_Select", "wait 3", "call 00_Defense OnButton_Select", "wait 2",
            "call 02_List OnButton_Select", "call PanelMenuSquadSelectTeam OnButton_SelectList", "wait 1", "call PanelMenuVersusRivals OnButton_AttemptFindMatch", "wait 3",
            "call PanelMenuVersusMatch OnButton_Accept", "wait 3", "call gridTeam/0_Team OnButton_Select", "call 02_List OnButton_Select", "wait 1", "screen",
            "call PanelPopupOk OnButton_Center", "call 01_List OnButton_Select", "call PanelMenuSquadSelectTeam OnButton_SelectList", "wait 1",
            "call PanelMenuSquadSelectTeam OnButton_SelectTeam", "wait 3", "call PanelPopupRatingMismatch OnButton_Right", "wait 3",
            "call objNodes/01_Node OnButton_Select", "wait 3", "screen", "call objNodes/00_Node OnButton_Select", "wait 3", "call PanelMenuSquadSelect OnButton_Fight", "wait 2",
            "call PanelGameInput OnButton_Tap", "wait 0.5", "call PanelGameInput OnButton_Tap", "wait 0.5", "call PanelGameInput OnButton_Special3", "wait 7", "screen",
            "call PanelGameResults OnButton_Continue", "wait 5", "call objNodes/01_Node OnButton_Select", "wait 3", "screen" }).ToArray()), "\n> screen\n");
        Assert.Contains("PanelPopupOk\n  labelTitle: In defense\n", s[1]);
        Assert.Contains("] PanelMenuNodeSelect\n  labelRivalName: Sparring Bot", s[2]);
        Assert.DoesNotContain("] PanelMenuSquadSelect\n", s[2]);
        Assert.Matches("Rival_Fight_End: [^\n]*;Win;", s[2]);
        Assert.Contains("gridRewards/Reward_0/labelInfo: Versus shards", s[3]);
        Assert.Contains("[UIManager/panelSquadSelect] PanelMenuSquadSelect\n", s[4]);
    }
    // A tap on a character already in the versus team opens its info popup (its star row shown, its hero badge hidden).
    [Fact]
    public void ATapOnAVersusTeamMemberShowsItsInfo()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        File.WriteAllText(Path.Combine(dir, "playblazer.json"), SignedInWithACharacter(dir).ToString());
        string o = GameWorld.RunAgain(dir, GameWorld.LevelUps(2).Concat(new[] {
            "call PanelMenuNavigation OnAttemptNavigation VERSUS", "wait 3", "call Mode_00 OnButton_Select", "wait 3", "call gridTeam/0_Team OnButton_Select",
            "call 01_List OnButton_Select", "call PanelMenuSquadSelectTeam OnButton_SelectList", "wait 1", "call gridTeam/0_Team OnButton_Select", "wait 1", "screen" }).ToArray());
        Assert.Contains("PanelPopupTeamInfo\n  labelTitle: ACE MARLOW\n", o);
    }

    // A player who owns the tutorial's characters and is signed in.
    static JObject SignedInWithACharacter(string dir, params string[] more)
    {
        GameWorld.RunStart(dir, GameWorld.Home.Concat(more).ToArray());
        JObject server = JObject.Parse(File.ReadAllText(Path.Combine(dir, "playblazer.json")));
        ((JObject)((JProperty)server["users"].First).Value)["bIsGuest"] = false;
        return server;
    }
}
