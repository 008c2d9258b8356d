using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;
using Xunit;

public class SocialSearchTests
{
    // A signed-in player finds another player by name and sends a private message, which the server keeps.
    [Fact]
    public void ASearchedPlayerGetsAPrivateMessage()
    {
        string dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        GameWorld.RunStart(dataDir, GameWorld.Home);
        string file = Path.Combine(dataDir, "playblazer.json");
        JObject server = JObject.Parse(File.ReadAllText(file));
        JObject me = (JObject)((JProperty)server["users"].First).Value;
        me["bIsGuest"] = false;
        JObject rival = (JObject)me.DeepClone();
        rival["userName"] = "rival_1";
        rival["name"] = "Rival One";
        rival["deviceID"] = "other";
        server["users"]["rival_1"] = rival;
        File.WriteAllText(file, server.ToString());

        string output = GameWorld.RunAgain(dataDir, "call PanelMenuPlayer OnButton_Inbox", "call PanelMenuSocial OnAttemptSubNavigation 2",
            "call PanelMenuSocialChat OnButton_Search", "type inputUserName Rival", "call PanelMenuSocialSearch OnButton_Search", "screen",
            "call User_0 OnButton_Message", "type inputChat Hello rival", "call PanelMenuPlayerPrivateChat OnButton_Chat", "screen");
        Assert.Contains("gridUsers/User_0/labelName: Rival One", output);
        Assert.Contains("labelMessage: Hello rival", output);
        JToken sent = JObject.Parse(File.ReadAllText(file))["chat"]["#Private"].Single();
        Assert.Equal("rival_1", (string)sent["to"]);
        Assert.Equal("Hello rival", (string)sent["message"]);
    }
}
