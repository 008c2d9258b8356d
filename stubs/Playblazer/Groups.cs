// Stand-in for the Playblazer SDK's group requests (com.rg.groups): clans with members, saved data, scores, activity, wallet and locks, and league groups, answered by the server stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Playblazer;
using G = Playblazer.Events.Groups;

namespace com.rg.groups
{
    public static class Clan
    {
        static JObject Find(string clanId, Func<PBFailure> fail, string tag)
        {
            JObject c = string.IsNullOrEmpty(clanId) ? null : PBManager.Clans[clanId] as JObject;
            if (c == null) PBManager.Fail(fail, 404, "unknown clan", tag);
            return c;
        }

        public static void Details(string clanId, string tag)
        {
            JObject c = Find(clanId, () => G.Clan.OnClanDetailsFailed, tag);
            if (c != null) PBManager.Reply(() => G.Clan.OnClanDetailsRetrieved, c, tag);
        }

        public static void Members(string clanId, string tag)
        {
            JObject c = Find(clanId, () => G.Clan.OnClanMemberListFailed, tag);
            if (c == null) return;
            JArray list = new JArray(((JObject)c["members"]).Properties().Select(p => { JObject u = (JObject)PBManager.User(p.Name).DeepClone(); u["clanRole"] = p.Value; return u; }));
            PBManager.Reply(() => G.Clan.OnClanMemberListRetrieved, new JObject { ["clan"] = c, ["members"] = list }, tag);
        }

        // An invite of a member to the clan, kept with the invited profile (once a clan).
        public static void Invite(string clanId, string userName, string invitee, string tag)
        {
            JObject c = Find(clanId, () => G.Clan.OnClanInvitesFailed, tag), u = PBManager.User(invitee);
            if (c == null) return;
            if (c["members"][userName] == null || u == null)
            {
                PBManager.Fail(() => G.Clan.OnClanInvitesFailed, 404, "unknown user", tag);
                return;
            }
            JArray invites = u["clanInvites"] as JArray ?? new JArray();
            JObject invite = new JObject { ["clanId"] = clanId, ["name"] = c["name"], ["from"] = userName,
                ["time"] = PBManager.Now };
            if (!invites.Any(i => (string)i["clanId"] == clanId)) invites.Add(invite);
            u["clanInvites"] = invites;
            PBManager.Reply(() => G.Clan.OnClanInvitesSent, invite, tag);
        }

        public static void GetState(string clanId, IEnumerable<string> keys, string tag)
        {
            JObject c = Find(clanId, () => G.Storage.OnGroupStateRetrievalFailed, tag);
            if (c == null) return;
            JObject data = PBManager.Obj(c, "savedData");
            if (keys != null) data = new JObject(data.Properties().Where(p => keys.Contains(p.Name)));
            PBManager.Reply(() => G.Storage.OnGroupStateRetrieved, new JObject { ["clan"] = c, ["data"] = data }, tag);
        }

        public static void UpdateState(string clanId, IDictionary<string, string> data, bool replace, string tag)
        {
            JObject c = Find(clanId, () => G.Storage.OnGroupStateUpdateFailed, tag);
            if (c == null) return;
            if (replace) c["savedData"] = new JObject();
            PBManager.Merge(c, "savedData", data);
            PBManager.Reply(() => G.Storage.OnGroupStateUpdated, new JObject { ["clan"] = c, ["data"] = c["savedData"] }, tag);
        }

        public static void UpdateScores(string clanId, string userName, IDictionary<string, string> scores, string tag)
        {
            JObject c = Find(clanId, () => G.Scores.OnGroupScoreUpdateFailed, tag);
            if (c == null) return;
            JObject s = PBManager.Merge(PBManager.Obj(c, "scores"), userName, scores);
            PBManager.Reply(() => G.Scores.OnGroupScoreUpdated, new JObject { ["clanId"] = clanId, ["userName"] = userName, ["scores"] = s }, tag);
        }

        public static void PostActivity(string clanId, string userName, string type, string message, string tag)
        {
            JObject c = Find(clanId, () => G.Clan.OnClanActivityPostFailed, tag);
            if (c == null) return;
            JObject a = new JObject { ["id"] = PBManager.NewId("a"), ["type"] = type, ["userName"] = userName, ["message"] = message, ["time"] = PBManager.Now };
            JArray feed = c["activity"] as JArray ?? new JArray();
            feed.Add(a);
            c["activity"] = feed;
            PBManager.Reply(() => G.Clan.OnClanActivityPosted, a, tag);
        }

        public static void UpdateMember(string clanId, string userName, string key, string value, string tag)
        {
            JObject c = Find(clanId, () => G.Clan.OnClanUpdateFailed, tag);
            if (c == null) return;
            PBManager.Merge(PBManager.Obj(c, "memberData"), userName, new Dictionary<string, string> { { key, value } });
            PBManager.Reply(() => G.Clan.OnClanUpdated, c, tag);
        }

        public static void ChangeWallet(string clanId, IDictionary<string, float> amounts, int sign, string tag)
        {
            JObject c = string.IsNullOrEmpty(clanId) ? null : PBManager.Clans[clanId] as JObject;
            if (c == null || !PBManager.Add(PBManager.Obj(c, "wallet"), amounts, sign))
            {
                if (sign > 0) PBManager.Fail(() => G.Wallet.OnGroupWalletCreditFailed, c == null ? 404 : 400, "credit failed", tag);
                else PBManager.Fail(() => G.Wallet.OnGroupWalletDebitFailed, c == null ? 404 : 400, c == null ? "unknown clan" : "insufficient balance", tag);
                return;
            }
            JObject w = new JObject { ["clanId"] = clanId, ["currencies"] = c["wallet"] };
            if (sign > 0) PBManager.Reply(() => G.Wallet.OnGroupWalletCredited, w, tag);
            else PBManager.Reply(() => G.Wallet.OnGroupWalletDebited, w, tag);
        }

        // A lock is held by one user until it expires or is released; a lock held by another user refuses.
        public static void Lock(string clanId, string userName, int seconds, string tag)
        {
            JObject c = Find(clanId, () => G.Lock.OnGroupLockFailed, tag);
            if (c == null) return;
            JObject l = c["lock"] as JObject;
            JObject res = new JObject { ["clanId"] = clanId, ["userName"] = userName, ["expiry"] = PBManager.Now + seconds };
            if (l != null && (string)l["userName"] != userName && (long)l["expiry"] > PBManager.Now) { PBManager.Fail(() => G.Lock.OnGroupLockFailed, 423, "locked by " + l["userName"], tag); return; }
            c["lock"] = res;
            PBManager.Reply(() => G.Lock.OnGroupLockSuccess, res, tag);
        }

        public static void Unlock(string clanId, string userName, string tag)
        {
            JObject c = Find(clanId, () => G.Lock.OnGroupUnlockFailed, tag);
            if (c == null) return;
            JObject l = c["lock"] as JObject;
            if (l == null || (string)l["userName"] != userName) { PBManager.Fail(() => G.Lock.OnGroupUnlockFailed, 409, "not locked by user", tag); return; }
            c["lock"] = null;
            PBManager.Reply(() => G.Lock.OnGroupUnlockSuccess, l, tag);
        }

        // The clan joins the league's group with room (groupSize clans each, from the league's groupConfigs); the reply is
        // the group. In a league grouped by user, a player without a clan is first put into one of its clans with room (or a
        // new one; groupSize members each), and the reply carries the clan.
        public static void JoinLeague(string leagueId, string clanId, string tag)
        {
            JObject league = (JObject)PBManager.LeagueInstances(-1, 1).FirstOrDefault(x => (string)x["id"] == leagueId);
            JObject u = PBManager.User(PBManager.SessionUser);
            JObject groups = PBManager.Obj((JObject)PBManager.DB["groups"], leagueId);
            int size = (int)(league?.SelectToken("groupConfigs[0].groupSize") ?? 0);
            bool auto = clanId == null && u != null && league != null && (bool)(league["bIsUserGroupingBased"] ?? false);
            if (auto)
            {
                clanId = groups.Properties().SelectMany(p => p.Value["clanList"]).Select(t => (string)t).FirstOrDefault(id => ((JObject)PBManager.Clans[id]["members"]).Count < size);
                if (clanId == null) { clanId = PBManager.NewId("c"); PBManager.Clans[clanId] = new JObject { ["id"] = clanId, ["name"] = league["name"], ["members"] = new JObject() }; }
                PBManager.Clans[clanId]["members"][(string)u["userName"]] = "member";
                u["clan"] = clanId;
                u["clanRole"] = "member";
            }
            JObject c = Find(clanId, () => Playblazer.Events.Leagues.OnLeagueJoinFailed, tag);
            if (c == null) return;
            JObject g = groups.Properties().Select(p => (JObject)p.Value).FirstOrDefault(x => ((JArray)x["clanList"]).Any(y => (string)y == clanId))
                ?? groups.Properties().Select(p => (JObject)p.Value).FirstOrDefault(x => ((JArray)x["clanList"]).Count < size);
            if (g == null) { string id = leagueId + "_g" + groups.Count; g = new JObject { ["id"] = id, ["clanList"] = new JArray() }; groups[id] = g; }
            if (!((JArray)g["clanList"]).Any(y => (string)y == clanId)) ((JArray)g["clanList"]).Add(clanId);
            JObject res = new JObject { ["leagueId"] = leagueId, ["group"] = g };
            if (auto) res["clan"] = c;
            PBManager.Reply(() => Playblazer.Events.Leagues.OnLeagueJoined, res, tag);
        }
    }
}
