using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

public class VersusTests
{
    // Versus opens at its unlock level with the modes, the server's tag event and the season's milestones; with a character
    // owned and another profile on the server, 1v1 leads to team select at the balancing's find cost, a tap on a character
    // already in the team shows its info, and finding a match debits the find cost and shows that profile as the opponent;
    // accepted, its heal opens the items screen with the 1v1 team's superstar, and back from it the match's fight starts.
    [Fact]
    public void VersusListsItsModesAndFindingAOneVersusOneMatchTakesItsCostAndNamesTheServersOtherProfile()
    {
        string dir = WithAnotherProfile();
        string[] s = Regex.Split(GameWorld.RunAgain(dir, new[] { "call PanelMenuNavigation OnAttemptNavigation VERSUS", "wait 2", "screen",
            "call PanelMenuNavigation OnAttemptNavigation HOME", "wait 2", "call PanelPopupDailyRewardsClaim OnButton_Claim",
            "call PanelPopupItemReward OnButton_Close", "call PanelPopupStoreBundleInfo OnButton_Close" }.Concat(GameWorld.LevelUps(3)).Concat(new[] {
            "call PanelMenuNavigation OnAttemptNavigation HOME", "wait 2",
            "call PanelMenuNavigation OnAttemptNavigation VERSUS", "wait 3", "screen", "call Mode_00 OnButton_Select", "wait 3",
            "call gridTeam/0_Team OnButton_Select", "call 01_List OnButton_Select", "call PanelMenuSquadSelectTeam OnButton_SelectList", "wait 1",
            "call gridTeam/0_Team OnButton_Select", "wait 1", "screen", "call PanelPopupTeamInfo OnButton_Close", "wait 1",
            "call PanelMenuSquadSelectTeam OnButton_SelectTeam", "wait 5", "screen", "call PanelMenuVersusMatch OnButton_Accept", "wait 3",
            "call PanelMenuSquadSelect OnButton_Heal", "wait 2", "screen", "call UIManager OnBack", "wait 2", "call PanelMenuSquadSelect OnButton_Fight",
            "wait 2", "screen" }).ToArray()), "\n> screen\n");
        Assert.Contains("labelInfo: Unlocks at level 4", s[1]);
        Assert.Contains("objModes/Mode_00/labelName: 1 vs 1", s[2]);
        Assert.Contains("objModes/Mode_01/labelName: Rivals", s[2]);
        Assert.Contains("objModes/Event_00/labelName: Tag Team Showdown", s[2]);
        Assert.Contains("barMilestone/PanelMenuVersusSeasonMilestoneObject(Clone)/labelRespect: 300", s[2]);
        Assert.Contains("[UIManager/panelSquadSelectTeam] PanelMenuSquadSelectTeam", s[3]);
        Assert.Contains("labelCost: 50", s[3]); // m_PvP_1v1_Config.FindCostAmount
        Assert.Contains("PanelPopupTeamInfo\n  labelTitle: ACE MARLOW\n", s[3]);
        int before = StoreTests.Figure(s[3], "labelSoftCurrency");
        Assert.Contains("labelSoftCurrency: " + (before - 50).ToString("N0"), s[4]);
        Assert.Contains("labelOpponentName: Ann Rival", s[4]);
        Assert.Contains("labelFindCost: 50", s[4]);
        Assert.Contains("[UIManager/panelItems/panelTeam] PanelBase\n  gridTeam/0_Squad/objSquad/PanelMenuSquadObject(Clone)/labelRating: 138\n"
            + "  gridTeam/0_Squad/objSquad/PanelMenuSquadObject(Clone)/labelName: ACE MARLOW\n", s[5]);
        Assert.Contains("] PanelGamePlayer\n", s[6]);
    }
    // With a second character bought for gold, the player at level 5 with 7 cash and another profile on the server, the
    // upcoming tag event's card takes no tap; the running one's team of two finds that profile as a two-character opponent
    // at the tag find cost, the match is fought as a tag fight (both sides' pairs on the fight screen) to its result. Its
    // superstars then rest: picked again, each opens the cooldown popup (under the one-star rest of 300 s), whose pay button
    // takes its cash cost and frees the pick, the second's cash short and covered with gold (100 a cash) in the currency
    // popup, and the next match screen counts the fight.
    [Fact]
    public void ATagMatchIsFoundWithATwoCharacterOpponentAndFoughtToItsCountedResult()
    {
        string dir = WithAnotherProfile(BuyASecondCharacter.Concat(GameWorld.LevelUps(3)).ToArray());
        JObject server = JObject.Parse(File.ReadAllText(Path.Combine(dir, "playblazer.json")));
        server["users"].First.First["wallet"]["currency_2"] = 7;
        File.WriteAllText(Path.Combine(dir, "playblazer.json"), server.ToString());
        string[] team = { "call gridTeam/0_Team OnButton_Select", "call 01_List OnButton_Select", "call PanelMenuSquadSelectTeam OnButton_SelectList",
            "call gridTeam/1_Team OnButton_Select", "call 02_List OnButton_Select", "call PanelMenuSquadSelectTeam OnButton_SelectList", "wait 1", "screen",
            "call PanelMenuSquadSelectTeam OnButton_SelectTeam", "wait 5", "screen" };
        string o = GameWorld.RunAgain(dir, new[] {
            "call PanelMenuNavigation OnAttemptNavigation VERSUS", "wait 3", "call Event_01 OnButton_Select", "wait 2", "screen",
            "call Event_00 OnButton_Select", "wait 3" }.Concat(team).Concat(new[] { "call PanelMenuVersusMatch OnButton_Accept", "wait 3",
            "call PanelMenuSquadSelect OnButton_Fight", "wait 2", "screen", "call PanelGameInput OnButton_Tap", "wait 0.5", "call PanelGameInput OnButton_Special3",
            "wait 12", "screen", "call PanelGameResults OnButton_Continue", "wait 5", "call PanelPopupUpgradeOffer OnButton_Close", "wait 1",
            "call PanelMenuVersusProgress OnButton_Next", "wait 3", "call gridTeam/0_Team OnButton_Select", "call 01_List OnButton_Select", "wait 1", "screen",
            "call PanelPopupCooldown OnButton_Center", "wait 1", "screen", "call 01_List OnButton_Select", "call PanelMenuSquadSelectTeam OnButton_SelectList",
            "call gridTeam/1_Team OnButton_Select", "call 02_List OnButton_Select", "call PanelPopupCooldown OnButton_Center", "wait 1",
            "call PanelPopupCurrency OnButton_Center", "wait 1", "call 02_List OnButton_Select",
            "call PanelMenuSquadSelectTeam OnButton_SelectList", "wait 1", "call PanelMenuSquadSelectTeam OnButton_SelectTeam", "wait 5", "screen" }).ToArray());
        string[] s = Regex.Split(o, "\n> screen\n");
        Assert.DoesNotContain("] PanelMenuSquadSelectTeam", s[1]);
        Assert.Contains("labelCost: 50", s[2]); // m_PvP_Tag_Config.FindCostAmount
        int before = StoreTests.Figure(s[2], "labelSoftCurrency");
        Assert.Contains("labelSoftCurrency: " + (before - 50).ToString("N0"), s[3]);
        Assert.Contains("labelOpponentName: Ann Rival", s[3]);
        Assert.Contains("gridSquadOpponent/Squad_01/labelName:", s[3]);
        Assert.Contains("playerTagObjs_1/labelName:", s[4]);
        Assert.Contains("opponentTagObjs_1/labelName:", s[4]);
        Assert.Matches("PvP_Fight_End: [^\n]*\\|Tag\\|pvp_event_[^\n]*;(Win|Loss);", o);
        Assert.Contains("] PanelGameResults\n", s[5]);
        Match popup = Regex.Match(s[6], "PanelPopupCooldown\n  labelCharacter: Ace Marlow\n  labelTimer: 00:0[0-4]:[0-5][0-9]\n  labelCost: ([1-9][0-9]*)\n");
        Assert.True(popup.Success, s[6]);
        int cost = int.Parse(popup.Groups[1].Value);
        int cash = StoreTests.Figure(s[6], "labelHardCurrency");
        Assert.DoesNotContain("] PanelPopupCooldown\n", s[7]);
        Assert.Contains("labelHardCurrency: " + (cash - cost).ToString("N0") + "\n", s[7]);
        Assert.Matches("labelPlayerWinRate: (1 - 0|0 - 1)\n", s[8]);
        int gold = StoreTests.Figure(s[7], "labelSoftCurrency");
        Assert.Contains("labelSoftCurrency: " + (gold - 100 * (2 * cost - cash) - 50).ToString("N0") + "\n", s[8]);
    }
    // With no other profile on the server, a rivals search finds the server's bot, builds its
    // defense (one character a slot of its level, drawn from the player's level and the next) and shows it on the match screen.
    [Fact]
    public void ARivalsSearchWithNoOtherPlayerFindsTheBotAndShowsItsDefense()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        File.WriteAllText(Path.Combine(dir, "playblazer.json"), SignedInWithACharacter(dir).ToString());
        string o = GameWorld.RunAgain(dir, GameWorld.LevelUps(3).Concat(new[] {
            "call PanelMenuNavigation OnAttemptNavigation VERSUS", "wait 3", "call Mode_01 OnButton_Select", "wait 3", "call 00_Defense OnButton_Select", "wait 2",
            "call 01_List OnButton_Select", "call PanelMenuSquadSelectTeam OnButton_SelectList", "wait 1", "call PanelMenuVersusRivals OnButton_AttemptFindMatch",
            "wait 3", "screen" }).ToArray());
        Assert.Contains("labelOpponentName: Sparring Bot", o);
        Assert.Matches("labelOpponentRivalsCount: [45]\n", o);
        Assert.Contains("statPlayerDefense/labelPlayerDefense: 138", o);
    }
    // With a second character bought for gold to attack with (the defender is refused), the rivals node map's next node
    // stays shut until the first is won by taps; then it opens its fight. The first node, left for the node map, opens again.
    [Fact]
    public void ARivalsFightWonByTapsOpensTheNextNode()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        File.WriteAllText(Path.Combine(dir, "playblazer.json"), SignedInWithACharacter(dir, BuyASecondCharacter).ToString());
        string[] s = Regex.Split(GameWorld.RunAgain(dir, GameWorld.LevelUps(3).Concat(new[] {
            "call PanelMenuNavigation OnAttemptNavigation VERSUS", "wait 3", "call Mode_01 OnButton_Select", "wait 3", "call 00_Defense OnButton_Select", "wait 2",
            "call 01_List OnButton_Select", "call PanelMenuSquadSelectTeam OnButton_SelectList", "wait 1", "call PanelMenuVersusRivals OnButton_AttemptFindMatch", "wait 3",
            "call PanelMenuVersusMatch OnButton_Accept", "wait 3", "call gridTeam/0_Team OnButton_Select", "call 01_List OnButton_Select", "wait 1", "screen",
            "call PanelPopupOk OnButton_Center", "call 02_List OnButton_Select", "call PanelMenuSquadSelectTeam OnButton_SelectList", "wait 1",
            "call PanelMenuSquadSelectTeam OnButton_SelectTeam", "wait 3", "call PanelPopupRatingMismatch OnButton_Right", "wait 3",
            "call objNodes/01_Node OnButton_Select", "wait 3", "screen", "call objNodes/00_Node OnButton_Select", "wait 3", "call UIManager OnBack", "wait 2",
            "call objNodes/00_Node OnButton_Select", "wait 3", "call PanelMenuSquadSelect OnButton_Fight", "wait 2",
            "call PanelGameInput OnButton_Tap", "wait 0.5", "call PanelGameInput OnButton_Tap", "wait 0.5", "call PanelGameInput OnButton_Special3", "wait 5", "screen",
            "call PanelGameResults OnButton_Continue", "wait 5", "call objNodes/01_Node OnButton_Select", "wait 3", "screen" }).ToArray()), "\n> screen\n");
        Assert.Contains("PanelPopupOk\n  labelTitle: In defense\n", s[1]);
        Assert.Contains("] PanelMenuNodeSelect\n  objRival/labelRivalName: Sparring Bot", s[2]);
        Assert.DoesNotContain("] PanelMenuSquadSelect\n", s[2]);
        Assert.Matches("Rival_Fight_End: [^\n]*;Win;", s[2]);
        Assert.Contains("gridRewards/Reward_0/objInfo/labelInfo: Versus shards", s[3]);
        Assert.Contains("[UIManager/panelSquadSelect] PanelMenuSquadSelect\n", s[4]);
    }
    // The store's character for gold bought, its reward closed.
    static readonly string[] BuyASecondCharacter = { "call PanelMenuNavigation OnAttemptNavigation STORE", "wait 3",
        "call gridNav/02_Nav OnButton_Select", "wait 3", "call objGroups/01_Group/gridItems/01_Item OnButton_Purchase", "wait 1",
        "call PanelPopupStoreItemInfo OnButton_Purchase", "wait 3", "call PanelPopupItemReward ClosePopup" };

    // A fresh data folder with a signed-in player who owns a character (and what the given commands add), and another
    // profile, Ann Rival, a copy of that player, on the server.
    static string WithAnotherProfile(params string[] more)
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        JObject server = SignedInWithACharacter(dir, more);
        JObject other = (JObject)((JProperty)server["users"].First).Value.DeepClone();
        other["userName"] = "rival_ann"; other["name"] = "Ann Rival"; other["deviceID"] = "other";
        server["users"]["rival_ann"] = other;
        File.WriteAllText(Path.Combine(dir, "playblazer.json"), server.ToString());
        return dir;
    }

    // A player who owns a character (bought and opened from the store) and is signed in.
    static JObject SignedInWithACharacter(string dir, params string[] more)
    {
        GameWorld.RunStart(dir, GameWorld.OpenACase.Concat(more).ToArray());
        JObject server = JObject.Parse(File.ReadAllText(Path.Combine(dir, "playblazer.json")));
        ((JObject)((JProperty)server["users"].First).Value)["bIsGuest"] = false;
        return server;
    }
}
