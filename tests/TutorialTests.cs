using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

public class TutorialTests
{
    // The shared list with a screen after the first command that is the given one.
    static List<string> ScreenAfter(List<string> commands, string command)
    {
        commands.Insert(commands.IndexOf(command) + 1, "screen");
        return commands;
    }

    // From a fresh start the first fight teaches its moves; the tutorials then run in order from the screens (two loot cases,
    // a story fight won by a pin, one whose special is reversed, an upgrade), are kept as complete, and home follows.
    [Fact]
    public void TheFirstFightAndTheTutorialsLeadToTheHomeScreen()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        List<string> c = new List<string>(GameWorld.Home);
        ScreenAfter(c, "wait 3");
        c.Insert(c.IndexOf("call PanelGameInput OnButton_Special1"), "screen");
        ScreenAfter(c, "call PanelPopupEpisodeUnlocked OnButton_Close");
        ScreenAfter(c, "call PanelPopupLevelUp OnButton_Close");
        c.Insert(c.IndexOf("call panelSwing OnButton_Set"), "screen");
        c.Insert(c.IndexOf("call PanelGameInput OnButton_Reversal"), "screen");
        c.Add("screen");
        string o = GameWorld.RunStart(dir, c.ToArray());
        string[] s = Regex.Split(o, "\n> screen\n");
        Assert.Equal(8, s.Length);
        Assert.Contains("[UIManager/panelGamePlayer] PanelGamePlayer", s[1]);
        Assert.Contains("[UIManager/panelTutorial] PanelTutorial\n  labelTutorial: Tap the screen to attack.", s[1]);
        // The fight lasts to its last lesson: the special, filled in free play, is the one move left.
        Assert.Contains("labelTutorial: Your special is ready. Tap it!", s[2]);
        // The first fight's XP makes level 2: its popup comes before the next tutorial.
        Assert.Contains("] PanelPopupLevelUp\n", s[3]);
        Assert.DoesNotContain("labelTutorial: Open loot cases", s[3]);
        Assert.Contains("labelTutorial: Open loot cases to get superstars.", s[4]);
        Assert.Contains("labelLevel: 2\n", s[4]);
        Assert.Contains("labelTutorial: Tap when the marker is in the middle to pin your opponent!", s[5]);
        Assert.Contains("labelTutorial: Tap your special now to reverse the move!", s[6]);
        Assert.Contains("[UIManager/panelHome] PanelMenuHome", s[7]);
        Assert.Contains("Analytics FTUE: Lootcase_Open2;", o);
        Assert.Contains("Analytics Choose_Faction: ", o);
        Assert.Contains("Analytics Daily_Reward: ", o);
        Assert.DoesNotContain("Exception", o);
        JObject save = JObject.Parse((string)JObject.Parse(File.ReadAllText(Path.Combine(dir, "playerprefs.json")))["PlayerSaveData"]);
        Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 6 }, save["progression"]["tutorial"].ToObject<int[]>());
    }

    // A player who quits with the chain unfinished (the loot tutorial next) meets that tutorial on the next launch's menu;
    // one who quits in the story tutorial's pin fight meets the story tutorial again (its node pointed at), and the chain
    // then runs to its end.
    [Fact]
    public void AnUnfinishedTutorialChainGoesOnAtTheNextLaunch()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        List<string> first = new List<string>(GameWorld.Home);
        int loot = first.IndexOf("call PanelPopupLevelUp OnButton_Close") + 1, node = first.IndexOf("call 00_Node OnButton_Select");
        GameWorld.RunStart(dir, first.Take(loot).ToArray());
        string o = GameWorld.RunStart(dir, new[] { "call panelIntro OnButton_Skip", "wait 3", "screen" }.Concat(first.Skip(loot).Take(node - loot))
            .Concat(new[] { "call 00_Node OnButton_Select", "call PanelMenuSquadSelect OnButton_Fight", "wait 2" }).ToArray());
        Assert.Contains("labelTutorial: Open loot cases to get superstars.", o);
        Assert.Contains("FightTime : Start Fight", o);
        o = GameWorld.RunStart(dir, new[] { "call panelIntro OnButton_Skip", "wait 3", "screen" }.Concat(first.Skip(node)).ToArray());
        Assert.Contains("[UIManager/panelTutorial] PanelTutorial\n  00_Node/", o);
        Assert.Contains("Analytics FTUE: Intro_Fight2_Complete;", o);
        Assert.Contains("Analytics Choose_Faction: ", o);
        JObject save = JObject.Parse((string)JObject.Parse(File.ReadAllText(Path.Combine(dir, "playerprefs.json")))["PlayerSaveData"]);
        Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 6 }, save["progression"]["tutorial"].ToObject<int[]>());
    }

    // A story fight whose XP raises the level (node 02's 200 XP takes the player to level 3): back on the node map the
    // level-up popup shows the new level, its close shows the mode that level unlocks (events), and that one's close the map.
    // The season then goes on to its end (node 03's fight, node 04's reward, the header at the wallet's figures once the
    // reward popup closes), which frees the story team; the saved tutorials gain the heal tutorial that the hurt team met
    // and nothing from the story fights. On the next launch Story opens its modes, the season's rival choice, the difficulty
    // and team select, and Season 2's first episode, whose first fight is won.
    [Fact]
    public void AFightThatRaisesTheLevelShowsTheLevelUpThenTheUnlockedModeAndTheStoryGoesOnToSeason2()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        List<string> c = new List<string>(GameWorld.Home);
        c.AddRange(new[] { "call Nav_2 OnButton_Select", "wait 3", "call objNodes/02_Node OnButton_Select", "wait 3", "call PanelMenuSquadSelect OnButton_Fight",
            "wait 2" });
        c.AddRange(GameWorld.Win);
        c.AddRange(new[] { "call PanelGameResults OnButton_Continue", "wait 5", "screen", "call PanelPopupLevelUp OnButton_Close", "screen",
            "call PanelPopupModeUnlocked OnButton_Close", "screen" });
        c.AddRange(new[] { "call objNodes/03_Node OnButton_Select", "wait 3", "call PanelMenuSquadSelect OnButton_Fight", "wait 2" });
        c.AddRange(GameWorld.Win);
        c.AddRange(new[] { "call PanelGameResults OnButton_Continue", "wait 5", "call objNodes/04_Node OnButton_Select", "wait 3", "screen",
            "call PanelPopupItemReward OnButton_Close", "wait 3", "screen" });
        string[] s = Regex.Split(GameWorld.RunStart(dir, c.ToArray()), "\n> screen\n");
        Assert.Equal(6, s.Length);
        Assert.Contains(";Win;", s[0]);
        Assert.Contains("] PanelPopupLevelUp\n  labelLevel: 3\n  labelExperience: 0 / 900\n", s[1]);
        Assert.Contains("labelInfoTitle: Events unlocked!", s[2]);
        Assert.DoesNotContain("PanelPopupLevelUp", s[2]);
        Assert.DoesNotContain("PanelPopup", s[3]);
        Assert.Contains("[UIManager/panelNodeSelect] PanelMenuNodeSelect", s[3]);
        Assert.Contains("labelLevel: 3\n", s[3]);
        Assert.Contains("Analytics PVE_Fight_End: SEO0_EP1_NODE3|EASY;", s[3]);
        Assert.Contains(";Win;", s[3]);
        Assert.Contains("labelTitle: PATH REWARD", s[4]);
        JObject wallet = (JObject)((JProperty)JObject.Parse(File.ReadAllText(Path.Combine(dir, "playblazer.json")))["users"].First).Value["wallet"];
        Assert.Contains("labelSoftCurrency: " + ((int)wallet["currency_1"]).ToString("N0") + "\n  labelHardCurrency: " + ((int)wallet["currency_2"]).ToString("N0") + "\n", s[5]);
        JObject prefs = JObject.Parse(File.ReadAllText(Path.Combine(dir, "playerprefs.json")));
        Assert.Equal(1, (int)prefs["Team_STORY_MODE_Editable"]);
        Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 6, 7 }, JObject.Parse((string)prefs["PlayerSaveData"])["progression"]["tutorial"].ToObject<int[]>());

        // The next launch: its popups (the news, the day's streak reward, the offer) closed, then Story.
        c = new List<string> { "call panelIntro OnButton_Skip", "call PanelPopupNewsEvent OnButton_Close", "call PanelPopupDailyRewardsClaim OnButton_Claim",
            "call PanelPopupItemReward OnButton_Close", "call PanelPopupStoreBundleInfo OnButton_Close", "call Nav_2 OnButton_Select", "wait 3", "screen",
            "call 00_Mode OnButton_Select", "wait 3", "screen", "call PanelPopupRivalChoiceObject OnButton_Select", "wait 2", "call PanelPopupRivalInfo OnButton_Close",
            "wait 3", "screen", "call 00_Episode OnButton_Select", "wait 3", "screen", "call gridTeam/0_Team OnButton_Select", "call 01_List OnButton_Select",
            "call PanelMenuSquadSelectTeam OnButton_SelectList", "call PanelMenuSquadSelectTeam OnButton_SelectTeam", "call PanelPopupRatingMismatch OnButton_Right",
            "wait 3", "screen", "call objNodes/00_Node OnButton_Select", "wait 3", "call PanelMenuSquadSelect OnButton_Fight", "wait 2" };
        c.AddRange(GameWorld.Win);
        string o = GameWorld.RunStart(dir, c.ToArray());
        s = Regex.Split(o, "\n> screen\n");
        Assert.Equal(6, s.Length);
        Assert.Contains("[UIManager/panelStory/panelModes] PanelBase", s[1]);
        Assert.DoesNotContain("PanelMenuNodeSelect", s[1]);
        Assert.Contains("] PanelPopupRivalChoice\n", s[2]);
        Assert.Contains("gridEpisodes/00_Episode/labelTitle: Easy", s[3]);
        Assert.Contains("[UIManager/panelSquadSelectTeam] PanelMenuSquadSelectTeam", s[4]);
        Assert.Contains("objStory/labelStorySeason: Season 2\n  objStory/labelStoryEpisode: Episode 1/2", s[5]);
        Assert.Contains("Analytics PVE_Fight_End: SEO1_EP0_NODE0|EASY;", o);
        Assert.Contains(";Win;", s[5]);
        Assert.DoesNotContain("Exception", o);
    }
}
