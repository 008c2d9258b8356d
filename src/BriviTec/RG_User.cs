/*
 * Player and profile models built from server JSON. RG_User.From is the single path from JSON. It
 * strips the nested parts the flat model cannot hold, reads the clan id from either of two forms,
 * and copies the name fields into the profile scores. RG_Player adds login, wallet, sessions and
 * clan to the profile, and its update methods send changes through PBManager or the clan state
 * call. RG_Login is the device-side login and can produce a bare RG_User.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace BriviTec
{
    public enum ClanRole { none, member, elder, co_leader, owner }
    public enum ClanPrivacy { open, closed, invite_only }

    /// <summary>
    /// Scores kept on a profile (or a clan); x1..x13 are the game's own score slots.
    /// </summary>
    public class RG_ProfileScores
    {
        public string userName, name;
        public int level, xp, rank, aWins, played;
        public int x1, x2, x3, x4, x5, x6, x7, x8, x9, x10, x11, x12, x13;

        public Dictionary<string, object> ToDictionary()
        {
            // Round-trips through a JObject, so each public field becomes a key, for example level
            // and x1 to x13.
            return JObject.FromObject(this).ToObject<Dictionary<string, object>>();
        }
    }

    public class RG_Wallet
    {
        public Dictionary<string, float> currencies = new Dictionary<string, float>();
    }

    /// <summary>
    /// A profile as the server hands it out.
    /// </summary>
    public class RG_User
    {
        public string userName, name, firstName, lastName, email, country, customData, clanId, fbId;
        public bool bIsGuest, bIsBot;
        public ClanRole clanRole;
        public RG_ProfileScores profileScores = new RG_ProfileScores();
        public Dictionary<string, string> groups = new Dictionary<string, string>();
        public Dictionary<string, string> extras = new Dictionary<string, string>();

        public static T From<T>(JToken data) where T : RG_User
        {
            if (data == null) return null;
            // Works on a clone so the caller's JSON keeps its sessions, clan and wallet.
            JObject o = (JObject)data.DeepClone();
            JToken clan = o["clan"];
            // These keys are removed before mapping, so they never reach T's fields. On RG_Player,
            // wallet, sessions and clan therefore keep their initial values.
            foreach (string k in new[] { "sessions", "clan", "wallet" }) o.Remove(k);
            T u = o.ToObject<T>();
            // The clan can arrive either as an object with an id or as a plain id string.
            u.clanId = clan is JObject ? (string)clan["id"] : (string)clan;
            // A JSON null for profileScores would leave the field null, so a fresh one is put in
            // its place.
            if (u.profileScores == null) u.profileScores = new RG_ProfileScores();
            // The name fields are copied so the scores carry who they belong to.
            u.profileScores.userName = u.userName;
            u.profileScores.name = u.name;
            return u;
        }

        public Texture GetPic() { return null; }

        public bool IsMatched(string other)
        {
            // The comparison ignores case only when RG_ServerLayer.IgnoreUserNameCase is set.
            return string.Equals(userName, other, RG_ServerLayer.IgnoreUserNameCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
        }
    }

    /// <summary>
    /// The logged-in player: the profile with its login, wallet, sessions and clan.
    /// </summary>
    public class RG_Player : RG_User
    {
        public string pb_id;
        public RG_Login login = new RG_Login();
        public RG_Wallet wallet = new RG_Wallet();
        public RG_Sessions sessions = new RG_Sessions();
        public RG_Clan clan;
        public Dictionary<string, string> existingEvents = new Dictionary<string, string>();

        /// <summary>
        /// Holding an RG_Clan is not enough; the clan must also report IsValid.
        /// </summary>
        public bool HasJoinedClan { get { return clan != null && clan.IsValid; } }
        public bool IsFBLinked { get { return !string.IsNullOrEmpty(fbId); } }
        public bool IsFBLinkedWith(string id) { return IsFBLinked && fbId == id; }
        public bool IsJoinedToClan(string id) { return HasJoinedClan && clan.id == id; }

        public RG_User CreateUser()
        {
            // Goes through JSON and From, so login, wallet, sessions and clan are dropped and only
            // the profile fields reach the new object.
            return RG_User.From<RG_User>(JObject.FromObject(this));
        }

        public void UpdateAttribute(string key, string value, string tag = null)
        {
            // Sends one key as a profile update, passing the tag through to PBManager.
            Playblazer.PBManager.UpdateProfile(userName, new Dictionary<string, object> { { key, value } }, tag);
        }

        // The reply names the event (its league) unless the caller tagged it.
        public void UpdateExistingEventsData(string leagueId, string data, string leagueTag, string tag)
        {
            // The local map is updated first and then sent whole, so each call also re-sends every
            // other event's data.
            existingEvents[leagueId] = data;
            // A null tag with leagueId "L1" gives "ExistingEventsL1"; tag "T" gives
            // "ExistingEventsT".
            Playblazer.PBManager.UpdateProfile(userName, new Dictionary<string, object> { { "existingEvents", existingEvents } }, "ExistingEvents" + (tag ?? leagueId));
        }

        public void UpdateClanExistingEventsData(string leagueId, string data)
        {
            // Without a valid clan nothing is stored or sent.
            if (!HasJoinedClan) return;
            // Each league gets its own key, "existingEvents_" plus the league id, both locally and
            // in the clan state.
            clan.savedData["existingEvents_" + leagueId] = data;
            com.rg.groups.Clan.UpdateState(clan.id, new Dictionary<string, string> { { "existingEvents_" + leagueId, data } }, false, "ClanExistingEvents");
        }
    }

    /// <summary>
    /// The login kept on the device, and the login part of a profile.
    /// </summary>
    public class RG_Login
    {
        public string userName, name, FB_ID, deviceID, rg_device_id, rg_version, prev_rg_version, customData;
        public bool IsGuest;
        public BriviTecMultiplayer.RG_Login_Type type;

        public bool IsMatched(string other)
        {
            // Unlike RG_User.IsMatched, this always ignores case.
            return string.Equals(userName, other, StringComparison.OrdinalIgnoreCase);
        }

        public RG_User CreateUser()
        {
            // Only the login's own fields carry over; scores, clan and groups keep their defaults.
            return new RG_User { userName = userName, name = name, bIsGuest = IsGuest, fbId = FB_ID, customData = customData };
        }
    }
}
