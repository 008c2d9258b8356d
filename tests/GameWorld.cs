using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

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

    // From a fresh start to the home screen, as a new player gets there.
    public static readonly string[] Home = { "call panelEula OnButton_Accept", "wait 3", "call PanelPopupNewsEvent OnButton_Close", "wait 1" };

    // A fight's inputs that win it: taps and the shared special, six times over, then the fight's end.
    public static readonly string[] Win = Enumerable.Repeat(new[] { "call PanelGameInput OnButton_Tap", "wait 0.3", "call PanelGameInput OnButton_Tap", "wait 0.3",
        "call PanelGameInput OnButton_Special3", "wait 1" }, 6).SelectMany(x => x).Append("wait 5").ToArray();

    // From a fresh start: the EULA, the store's one-star loot case bought and opened (it gives a character), its reward closed.
    public static readonly string[] OpenACase = { "call panelEula OnButton_Accept", "wait 3", "call PanelPopupNewsEvent OnButton_Close",
        "call PanelMenuNavigation OnAttemptNavigation STORE", "wait 3", "call objGroups/00_Group/gridItems/00_Item OnButton_Purchase",
        "call PanelPopupStoreItemInfo OnButton_Purchase", "wait 3", "call PanelMenuNavigation OnAttemptNavigation LOOT", "wait 3",
        "call wrapGachaList/Gacha_02 OnButton_Open", "wait 3", "call Chest_006 OnButton_Open", "wait 3", "call PanelPopupItemReward OnButton_Close", "wait 2" };

    // From a fresh start: the EULA, the one-star loot case and the given item of the store's Items section bought, the case opened (it gives a character).
    public static string[] BuyItemAndOpenACase(string item)
    {
        return new[] { "call panelEula OnButton_Accept", "wait 3", "call PanelPopupNewsEvent ClosePopup", "wait 1",
            "call PanelMenuNavigation OnAttemptNavigation STORE", "wait 3", "call objGroups/00_Group/gridItems/00_Item OnButton_Purchase",
            "call PanelPopupStoreItemInfo OnButton_Purchase", "wait 3", "call PanelPopupItemReward ClosePopup", "call gridNav/03_Nav OnButton_Select", "wait 3",
            "call " + item + " OnButton_Purchase", "call PanelPopupStoreItemInfo OnButton_Purchase", "wait 3", "call PanelPopupItemReward ClosePopup",
            "call PanelMenuNavigation OnAttemptNavigation LOOT", "wait 3", "call wrapGachaList/Gacha_02 OnButton_Open", "wait 3", "call Chest_006 OnButton_Open", "wait 3" };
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

    public static void Quit() { Host.Quit(); }
}
