/*
 * Seeds a second player into the server file playblazer.json by cloning the player's own user
 * record. The test then runs the game again on the same directory to search for that player by
 * name, message them and invite them to an alliance, first without one and then as its owner.
 * Between runs the JSON is edited directly and reloaded after each run to check what the server
 * kept. The second test seeds two private messages and opens that conversation.
 */
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;
using Xunit;

public class SocialSearchTests
{
    // A signed-in player finds another player by name and sends a private message, which the server keeps; an invite to the
    // player's alliance is refused while the player has none, and kept with the other player's profile once the player leads one.
    [Fact]
    public void ASearchedPlayerGetsAPrivateMessage()
    {
        string dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        GameWorld.RunStart(dataDir, GameWorld.Home);
        string file = Path.Combine(dataDir, "playblazer.json");
        JObject server = JObject.Parse(File.ReadAllText(file));
        // The first property under "users" is taken as the player's own record, the one the first
        // run created.
        JObject me = (JObject)((JProperty)server["users"].First).Value;
        // The player must not be a guest for this flow.
        me["bIsGuest"] = false;
        // DeepClone keeps the rival's edits off the player's record; a new userName, name and
        // deviceID make it a separate player.
        JObject rival = (JObject)me.DeepClone();
        rival["userName"] = "rival_1";
        rival["name"] = "Rival One";
        rival["deviceID"] = "other";
        server["users"]["rival_1"] = rival;
        File.WriteAllText(file, server.ToString());
        // Shared search script: inbox, social sub-tab 2, then a search for "Rival", which is the
        // start of the display name "Rival One".
        string[] search = { "call PanelMenuPlayer OnButton_Inbox", "call PanelMenuSocial OnAttemptSubNavigation 2",
            "call PanelMenuSocialChat OnButton_Search", "type inputUserName Rival", "call PanelMenuSocialSearch OnButton_Search" };

        // The invite comes before the message, while the player still has no alliance.
        string output = GameWorld.RunAgain(dataDir, search.Concat(new[] { "screen", "call User_0 OnButton_Invite",
            "call User_0 OnButton_Message", "type inputChat Hello rival", "call PanelMenuPlayerPrivateChat OnButton_Chat", "screen" }).ToArray());
        Assert.Contains("gridUsers/User_0/labelName: Rival One", output);
        Assert.Contains("labelMessage: Hello rival", output);
        server = JObject.Parse(File.ReadAllText(file));
        // Single() fails unless exactly one private message was stored.
        JToken sent = server["chat"]["#Private"].Single();
        Assert.Equal("rival_1", (string)sent["to"]);
        Assert.Equal("Hello rival", (string)sent["message"]);
        // No clanInvites key at all: the invite without an alliance left nothing behind.
        Assert.Null(server["users"]["rival_1"]["clanInvites"]);

        JProperty mine = (JProperty)server["users"].First;
        // Makes the player owner of c1 and adds that clan with the player as its only member; this
        // relies on the file already having a "clans" object.
        mine.Value["clan"] = "c1";
        mine.Value["clanRole"] = "owner";
        server["clans"]["c1"] = new JObject { ["id"] = "c1", ["name"] = "Iron Fists", ["members"] = new JObject { [mine.Name] = "owner" } };
        File.WriteAllText(file, server.ToString());
        // Invites again, now as clan owner, then searches for "Nobody" and dumps the screen.
        output = GameWorld.RunAgain(dataDir, search.Concat(new[] { "call User_0 OnButton_Invite",
            "type inputUserName Nobody", "call PanelMenuSocialSearch OnButton_Search", "screen" }).ToArray());
        // A search that finds no one leaves no row of the earlier search.
        Assert.DoesNotContain("gridUsers/User_0", output.Split("> screen").Last());
        // Exactly one invite, naming clan c1 and the inviter's own user key.
        JToken invite = JObject.Parse(File.ReadAllText(file))["users"]["rival_1"]["clanInvites"].Single();
        Assert.Equal("c1", (string)invite["clanId"]);
        Assert.Equal(mine.Name, (string)invite["from"]);
    }

    // A player opens the conversation with another player from the chat list: the other player's line shows with the
    // player's own earlier line.
    [Fact]
    public void AConversationShowsTheOtherPlayersLine()
    {
        // The directory returned by Registered is the one whose server file is edited below.
        string dir = GameWorld.Registered(GameWorld.Home);
        string file = Path.Combine(dir, "playblazer.json");
        JObject server = JObject.Parse(File.ReadAllText(file));
        JObject me = (JObject)((JProperty)server["users"].First).Value;
        JObject rival = (JObject)me.DeepClone();
        rival["userName"] = "rival_1";
        rival["name"] = "Rival One";
        rival["deviceID"] = "other";
        server["users"]["rival_1"] = rival;
        // Unix seconds: the player's line is 120 s old and the reply 60 s old, so the player's
        // line comes first.
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        server["chat"]["#Private"] = new JArray(
            new JObject { ["id"] = "m901", ["from"] = me["userName"], ["fromName"] = me["userName"], ["to"] = "rival_1", ["toName"] = "rival_1",
                ["channel"] = "#Private", ["message"] = "Hello rival", ["time"] = now - 120 },
            new JObject { ["id"] = "m902", ["from"] = "rival_1", ["fromName"] = "rival_1", ["to"] = me["userName"], ["toName"] = me["userName"],
                ["channel"] = "#Private", ["message"] = "Hello back", ["time"] = now - 60 });
        File.WriteAllText(file, server.ToString());

        // s[1] is the chat list and s[2] the opened conversation.
        string[] s = GameWorld.RunAgain(dir, "call PanelMenuPlayer OnButton_Inbox", "call PanelMenuSocial OnAttemptSubNavigation 2", "wait 1", "screen",
            "call gridChats/PanelMenuSocialUserObject(Clone) OnButton_Message", "wait 1", "screen").Split("\n> screen\n");
        Assert.Contains("gridChats/PanelMenuSocialUserObject(Clone)/labelName: rival_1", s[1]);
        // Rows follow message time: Chat_000 is the player's older line and Chat_001 the reply.
        Assert.Contains("tableChat/Chat_000/labelMessage: Hello rival", s[2]);
        Assert.Contains("tableChat/Chat_001/labelMessage: Hello back", s[2]);
    }
}
