using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Runs the game in this process: one test at a time with the other such tests.
[Collection("In process")]
public class DataTests
{
    // The start's boot and a story fight read the data through the game's own loaders (JsonUtility, iSOResource) made strict: a text path
    // with no file, or a key that no reader of its file takes, fails. A read by name (JObject, MiniJSON) flags nothing; m_Script names an asset's class.
    [Fact]
    public void TheGamesLoadersFindEveryFileTheyAskForAndReadEveryKeyInIt()
    {
        List<string> faults = new List<string>();
        List<(string, HashSet<string>)> reads = new List<(string, HashSet<string>)>();
        HashSet<string> read = null;
        Host.Loading = (path, type, file) =>
        {
            read = null;
            if (file == null && type == typeof(TextAsset)) faults.Add(path + ": no file");
            else if (file != null && (file.EndsWith(".json") || file.EndsWith(".txt"))) reads.Add((file, read = new HashSet<string>()));
        };
        EventHandler<ErrorEventArgs> strict = (s, e) =>
        {
            if (e.ErrorContext.Member as string != "m_Script") read?.Add(e.ErrorContext.Path + ": " + e.ErrorContext.Error.Message.Split(". Path")[0]);
            e.ErrorContext.Handled = true;
        };
        JsonSerializerSettings unity = (JsonSerializerSettings)typeof(JsonUtility).GetField("Settings", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        JsonSerializerSettings so = new JsonSerializerSettings { MissingMemberHandling = MissingMemberHandling.Error, Error = strict };
        unity.MissingMemberHandling = MissingMemberHandling.Error;
        unity.Error += strict;
        JsonConvert.DefaultSettings = () => new StackTrace().GetFrames().Any(f => f.GetMethod()?.DeclaringType == typeof(iSOResource)) ? so : null;
        try
        {
            GameWorld.Boot();
            GameWorld.Run(GameWorld.BuyItemAndOpenACase("objGroups/00_Group/gridItems/03_Item"));
            GameWorld.Run("call PanelPopupItemReward ClosePopup", "call Nav_2 OnButton_Select", "wait 3", "call objNodes/02_Node OnButton_Select", "wait 3",
                "call PanelMenuSquadSelect OnButton_Fight", "wait 2", "call PanelGameInput OnButton_Tap", "wait 1");
        }
        finally { unity.MissingMemberHandling = MissingMemberHandling.Ignore; unity.Error -= strict; JsonConvert.DefaultSettings = null; Host.Loading = null; }
        foreach (var file in reads.GroupBy(r => r.Item1))
            faults.AddRange(file.Select(r => r.Item2).Aggregate((a, b) => new HashSet<string>(a.Intersect(b))).Select(k => file.Key + " " + k));
        faults.AddRange(GameWorld.Log.Where(l => l.StartsWith("No field ")));
        Assert.True(faults.Count == 0, string.Join("\n", faults));
    }
}
