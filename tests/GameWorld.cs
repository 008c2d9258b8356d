using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;


// Runs the game as the start does, in a fresh world and data folder, and keeps its log.
public static class GameWorld
{
    public static readonly List<string> Log = new List<string>();

    public static string Fresh(string dataDir = null)
    {
        dataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Host.Quit();
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
        Host.Reset();
        Log.Clear();
        Host.LogOutput = line => { lock (Log) Log.Add(line); };
        return dataDir;
    }

    public static string Boot(string dataDir = null)
    {
        dataDir = Fresh(dataDir);
        Program.Boot();
        return dataDir;
    }

    public static void Run(params string[] commands)
    {
        foreach (string c in commands) Program.Command(c);
    }

    // From a fresh start to the home screen, as a new player gets there: the first fight and the first tutorials.
    public static readonly string[] Home =
    {
        // The EULA, then the first fight as its tutorial asks: taps, swipes, a block, a charge, taps to fill the special, the special.
        "call panelEula OnButton_Accept", "wait 3", "call PanelGameInput OnButton_Tap", "wait 1", "call PanelGameInput OnButton_Tap",
        "wait 1", "call PanelGameInput OnButton_Tap", "wait 3", "call PanelGameInput OnButton_Swipe", "wait 1",
        "call PanelGameInput OnButton_Swipe", "wait 1", "call PanelGameInput OnButton_Swipe", "wait 3",
        "call PanelGameInput OnButton_Block", "wait 2", "call PanelGameInput OnButton_Charge", "wait 3",
        "call PanelGameInput OnButton_Tap", "wait 1", "call PanelGameInput OnButton_Tap", "wait 1", "call PanelGameInput OnButton_Tap",
        "wait 1", "call PanelGameInput OnButton_Tap", "wait 1", "call PanelGameInput OnButton_Tap", "wait 1",
        "call PanelGameInput OnButton_Tap", "wait 1", "call PanelGameInput OnButton_Special1", "wait 5",
        "call PanelGameResults OnButton_Continue", "call PanelPopupItemReward OnButton_Close",
        "call PanelPopupEpisodeUnlocked OnButton_Close",
        // The fight's XP raises the player to level 2: the level-up popup's tally, then its close.
        "wait 4", "call PanelPopupLevelUp OnButton_Close",
        // The loot tutorial: two cases, each given, bought and opened.
        "call PanelTutorial OnButton_Skip", "call PanelTutorial OnButton_Skip", "call PanelPopupItemReward OnButton_Close",
        "call PanelPopupStoreItemInfo OnButton_Purchase", "call PanelPopupItemReward OnButton_Close", "call Chest_009 OnButton_Open",
        "call PanelTutorial OnButton_Skip", "call PanelTutorial OnButton_Skip", "call PanelTutorial OnButton_Skip",
        "call PanelTutorial OnButton_Skip", "call PanelPopupItemReward OnButton_Close", "call PanelPopupStoreItemInfo OnButton_Purchase",
        "call PanelPopupItemReward OnButton_Close", "call Chest_008 OnButton_Open",
        // The first story tutorial: its node and a fight won by a pin.
        "call 00_Node OnButton_Select", "call PanelMenuSquadSelect OnButton_Fight", "wait 2", "call PanelGameInput OnButton_Tap",
        "wait 0.4", "call PanelGameInput OnButton_Tap", "wait 0.4", "call PanelGameInput OnButton_Tap", "wait 0.4",
        "call PanelGameInput OnButton_Tap", "wait 0.4", "call PanelGameInput OnButton_Special3", "wait 3", "call panelSwing OnButton_Set",
        "wait 2", "call panelSwing OnButton_Set", "wait 2", "call panelSwing OnButton_Set", "wait 6",
        "call PanelGameResults OnButton_Continue",
        // The second story tutorial: its node and a fight whose special is reversed.
        "call 01_Node OnButton_Select", "call PanelMenuSquadSelect OnButton_Fight", "call PanelGameInput OnButton_Tap", "wait 0.5",
        "call PanelGameInput OnButton_Tap", "wait 0.5", "call PanelTutorial OnButton_Skip", "wait 1", "call PanelTutorial OnButton_Skip",
        "wait 1", "call PanelTutorial OnButton_Skip", "wait 1", "call PanelTutorial OnButton_Skip", "wait 1",
        "call PanelGameInput OnButton_Reversal", "wait 5", "call PanelGameResults OnButton_Continue",
        // The upgrade tutorial, the brand choice, then home: the day's reward claimed, the offer closed.
        "call PanelTutorial OnButton_Skip", "call PanelTutorial OnButton_Skip", "call gridSquadOwned/00_Select OnButton_Select",
        "call 0000_List OnButton_Select", "call PanelMenuSquadInfoDetails OnButton_Upgrade", "wait 5",
        "call PanelPopupBrandEvent OnButton_Next", "call PanelPopupBrandEvent OnButton_Next", "call PanelPopupBrandEvent OnButton_Next",
        "call PanelPopupBrandEvent OnButton_Next", "call PanelPopupBrandEvent OnButton_Next", "call PanelPopupBrandEvent OnButton_Next",
        "call PanelPopupBrandEvent OnButton_Left", "call PanelMenuNavigation OnAttemptNavigation HOME",
        "call PanelPopupDailyRewardsClaim OnButton_Claim", "call PanelPopupItemReward OnButton_Close",
        "call PanelPopupStoreBundleInfo OnButton_Close"
    };

    // A fight's inputs that win it: taps and the shared special, six times over, then the fight's end.
    public static readonly string[] Win = Enumerable.Repeat(new[] { "call PanelGameInput OnButton_Tap", "wait 0.3", "call PanelGameInput OnButton_Tap", "wait 0.3",
        "call PanelGameInput OnButton_Special3", "wait 1" }, 6).SelectMany(x => x).Append("wait 5").ToArray();

    // A later run's start: the intro touched, the home screen's offer closed.
    public static readonly string[] Again = { "call panelIntro OnButton_Skip", "call PanelPopupStoreBundleInfo OnButton_Close" };

    // From the menu: the settings' debug button pressed the given number of times, each level-up's popup and unlocked mode closed.
    public static string[] LevelUps(int count)
    {
        return new[] { "call PanelMenuPlayer OnButton_Settings", "wait 2" }.Concat(Enumerable.Repeat(new[] { "call PanelMenuSettings OnButton_LevelUp", "wait 4",
            "call PanelPopupLevelUp OnButton_Close", "call PanelPopupModeUnlocked OnButton_Close" }, count).SelectMany(c => c)).ToArray();
    }

    // From a fresh start: home, the store's one-star loot case bought and opened, its reward closed.
    public static readonly string[] OpenACase = Home.Concat(new[] { "call PanelMenuNavigation OnAttemptNavigation STORE", "wait 3",
        "call objGroups/00_Group/gridItems/00_Item OnButton_Purchase", "call PanelPopupStoreItemInfo OnButton_Purchase", "wait 3",
        "call PanelMenuNavigation OnAttemptNavigation LOOT", "wait 3", "call wrapGachaList/Gacha_02 OnButton_Open", "wait 3", "call Chest_006 OnButton_Open",
        "wait 3", "call PanelPopupItemReward OnButton_Close", "wait 2" }).ToArray();

    // From a fresh start: home, the one-star loot case and the given item of the store's Items section bought, the case opened.
    public static string[] BuyItemAndOpenACase(string item)
    {
        return Home.Concat(new[] { "call PanelMenuNavigation OnAttemptNavigation STORE", "wait 3", "call objGroups/00_Group/gridItems/00_Item OnButton_Purchase",
            "call PanelPopupStoreItemInfo OnButton_Purchase", "wait 3", "call PanelPopupItemReward ClosePopup", "call gridNav/03_Nav OnButton_Select", "wait 3",
            "call " + item + " OnButton_Purchase", "call PanelPopupStoreItemInfo OnButton_Purchase", "wait 3", "call PanelPopupItemReward ClosePopup",
            "call PanelMenuNavigation OnAttemptNavigation LOOT", "wait 3", "call wrapGachaList/Gacha_02 OnButton_Open", "wait 3", "call Chest_006 OnButton_Open",
            "wait 3" }).ToArray();
    }

    // A fresh data folder where the start ran the given commands, its player then registered (no longer a guest) on the server.
    public static string Registered(params string[] commands)
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        RunStart(dir, commands);
        string file = Path.Combine(dir, "playblazer.json");
        Newtonsoft.Json.Linq.JObject server = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(file));
        server["users"].First.First["bIsGuest"] = false;
        File.WriteAllText(file, server.ToString());
        return dir;
    }

    public static string Screen() { return ScreenRenderer.Render(); }

    // Runs the start as its own process, as a player launches the game: commands in, log out.
    public static string RunStart(string dataDir, params string[] commands)
    {
        ProcessStartInfo info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Start.dll"))
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false, WorkingDirectory = AppContext.BaseDirectory
        };
        info.Environment["GAME_DATA_DIR"] = dataDir;
        using (Process p = Process.Start(info))
        {
            p.StandardInput.Write(string.Join("\n", commands) + "\nquit\n");
            p.StandardInput.Close();
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            Assert.Equal(0, p.ExitCode);
            return output;
        }
    }

    // A later run of the start in the given data folder: its start (Again), then the given commands.
    public static string RunAgain(string dataDir, params string[] commands)
    {
        return RunStart(dataDir, Again.Concat(commands).ToArray());
    }

    public static void Quit() { Host.Quit(); }
}
