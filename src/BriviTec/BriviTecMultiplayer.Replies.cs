/*
 * Turns each server reply into the game's own types and raises the matching game event. On the way
 * it keeps the local player, wallet, inventory, clan, sessions and leagues in step. Every request
 * has a success handler that takes the reply data and a tag, and a failure handler that takes a
 * code, a message and a tag; many of them are empty and raise nothing. Some callers put a prefix
 * in front of the tag, and Strip removes it so one reply can go to one of two events while the
 * rest of the tag passes on. League lists go through SetLeagues, which fills the shared leagues
 * and leagueStatus dictionaries that ToScores and OnLeagueJoinedEvent read later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace BriviTec
{
    /// <summary>
    /// The replies of the server: each converts the data and raises the game's event.
    /// </summary>
    public partial class BriviTecMultiplayer
    {
        void OnNetworkError(int code, string msg, string tag) { Fire(OnNetworkFailureEvent, code, msg, tag); }
        void OnServerError(int code, string msg, string tag) { Fire(OnServerErrorEvent, code, msg, tag); }
        /// <summary>
        /// A locked profile and server maintenance go out through the same event as any other
        /// server error, so only the code tells them apart.
        /// </summary>
        void OnProfileLockedError(int code, string msg, string tag) { Fire(OnServerErrorEvent, code, msg, tag); }
        void OnServerMaintenanceError(int code, string msg, string tag) { Fire(OnServerErrorEvent, code, msg, tag); }
        void OnCurrentTimeRequestSuccessEvent(JToken data, string tag)
        {
            // The offset is the reply's time minus timeAsked. For example, a server time of 1000
            // with timeAsked 990 stores 10.
            timeOffset = (long)data["time"] - timeAsked;
            // IsInitialized is set before initCallback runs, so the callback already sees the
            // client as ready.
            IsInitialized = true;
            if (initCallback != null) initCallback(true);
        }
        void OnCurrentTimeRequestFailedEvent(int code, string msg, string tag)
        {
            // A failure leaves IsInitialized and timeOffset untouched; only the callback hears
            // false.
            if (initCallback != null) initCallback(false);
        }
        /// <summary>
        /// A created profile and a login both end in SetPlayer and differ only in the second
        /// argument.
        /// </summary>
        void OnProfileCreatedEvent(JToken data, string tag) { SetPlayer(data, true, tag); }
        void OnProfileCreationFailedEvent(int code, string msg, string tag)
        {
            // A failed profile creation is reported through the login failure event.
            Fire(OnLoginFailureEvent, code, msg, tag);
        }
        void OnLoginSucceededEvent(JToken data, string tag) { SetPlayer(data, false, tag); }
        void OnLoginFailedEvent(int code, string msg, string tag) { Fire(OnLoginFailureEvent, code, msg, tag); }
        void OnProfileRetrievedEvent(JToken data, string tag)
        {
            RG_User u = RG_User.From<RG_User>(data);
            // A tag starting with SELECT_OPPONENT marks a lookup made to pick an opponent. The
            // profile becomes the current session's opponent and its scores are copied to
            // toProfileScores before the event fires, and only the rest of the tag goes on, so
            // SELECT_OPPONENTx passes on x.
            if (Strip(ref tag, "SELECT_OPPONENT"))
            {
                CurrentSession.OppnInfo = u;
                CurrentSession.toProfileScores = u.profileScores;
                Fire(OnOpponentSelectedSuccessEvent, CurrentSession, u, tag);
            }
            else Fire(OnGetProfileSuccessEvent, u, tag);
        }
        void OnProfileRetrievalFailedEvent(int code, string msg, string tag)
        {
            // Failures split on the same prefix, so the caller hears the event that matches its
            // request.
            if (Strip(ref tag, "SELECT_OPPONENT")) Fire(OnOpponentSelectedFailureEvent, code, msg, tag);
            else Fire(OnGetProfileFailureEvent, code, msg, tag);
        }
        void OnProfileUpdatedEvent(JToken data, string tag)
        {
            // Replies for another user, or those arriving with no player set, are ignored. Only
            // name, customData and bIsGuest are copied onto CurrentPlayer.
            if (CurrentPlayer == null || !CurrentPlayer.IsMatched((string)data["userName"])) return;
            CurrentPlayer.name = (string)data["name"];
            CurrentPlayer.customData = (string)data["customData"];
            CurrentPlayer.bIsGuest = (bool)data["bIsGuest"];
            // With the ExistingEvents prefix the player's existingEvents are passed on as held;
            // this handler does not change them.
            if (Strip(ref tag, "ExistingEvents")) Fire(OnUpdateExistingEventsDataSuccessEvent, CurrentPlayer.existingEvents, tag);
            else Fire(OnUpdateProfileSuccessEvent, CurrentPlayer, tag);
        }
        void OnProfileUpdateFailedEvent(int code, string msg, string tag)
        {
            if (Strip(ref tag, "ExistingEvents")) Fire(OnUpdateExistingEventsDataFailureEvent, code, msg, tag);
            else Fire(OnUpdateProfileFailureEvent, code, msg, tag);
        }
        void OnProfileAttrsDeleted(JToken data, string tag) { }
        void OnProfileAttrsDeletionFailed(int code, string msg, string tag) { }
        void OnProfileSearchCompletedEvent(JToken data, string tag)
        {
            // Each found profile becomes an RG_Login. deviceID fills both deviceID and
            // rg_device_id, and rg_version is read from the nested login object, giving null when
            // that path is absent.
            Fire(OnSearchProfilesSuccessEvent, data.Select(x => new RG_Login
            {
                userName = (string)x["userName"], name = (string)x["name"], FB_ID = (string)x["fbId"],
                IsGuest = (bool)x["bIsGuest"], deviceID = (string)x["deviceID"], rg_device_id = (string)x["deviceID"],
                rg_version = (string)x.SelectToken("login.rg_version"), customData = (string)x["customData"]
            }).ToList(), tag);
        }
        void OnProfileSearchFailedEvent(int code, string msg, string tag)
        {
            Fire(OnSearchProfilesFailureEvent, code, msg, tag);
        }
        void OnHistoryRetrievedEvent(JToken data, string tag)
        {
            List<RG_Session> all = data.Select(RG_Session.Create).ToList();
            // The new sessions are found by comparing against the list held before it is replaced
            // on the next line; swapping the two steps would leave fresh always empty.
            // CurrentPlayer and its sessions are read without a check, so they must be set when
            // this reply arrives.
            List<RG_Session> fresh = all.Where(s => !CurrentPlayer.sessions.sessionList.Exists(x => x.id == s.id)).ToList();
            CurrentPlayer.sessions.sessionList = all;
            // Listeners get the whole list and the new ones. For example, held ids 1 and 2 with a
            // reply of 1, 2 and 3 give a fresh list of just 3.
            Fire(OnGetSessionsSuccessEvent, CurrentPlayer.sessions, fresh, tag);
        }
        void OnHistoryRequestFailedEvent(int code, string msg, string tag)
        {
            Fire(OnGetSessionsFailureEvent, code, msg, tag);
        }
        void OnProfileScoresUpdatedEvent(JToken data, string tag)
        {
            // The scores object is read as is and userName is taken from the outer reply. The name
            // is filled in and the scores stored only when they belong to the current player, but
            // the event fires in either case.
            RG_ProfileScores s = data["scores"].ToObject<RG_ProfileScores>();
            s.userName = (string)data["userName"];
            if (CurrentPlayer != null && CurrentPlayer.IsMatched(s.userName))
            {
                s.name = CurrentPlayer.name;
                CurrentPlayer.profileScores = s;
            }
            Fire(OnUpdateProfileScoresSuccessEvent, s, tag);
        }
        void OnProfileScoreUpdateFailedEvent(int code, string msg, string tag)
        {
            Fire(OnUpdateProfileScoresFailureEvent, code, msg, tag);
        }
        void OnProfileScoresRetrievedEvent(JToken data, string tag) { }
        void OnProfileScoresRetrievalFailedEvent(int code, string msg, string tag) { }
        void OnWalletUpdatedEvent(JToken data, string tag) { }
        void OnWalletUpdateFailedEvent(int code, string msg, string tag) { }
        void OnWalletCreditSuccessEvent(JToken data, string tag)
        {
            // Credit and debit both report a wallet built from the reply, and SetWallet also puts
            // that wallet on the player.
            Fire(OnCreditWalletSuccessEvent, SetWallet(data), tag);
        }
        void OnWalletCreditFailedEvent(int code, string msg, string tag)
        {
            Fire(OnCreditWalletFailureEvent, code, msg, tag);
        }
        void OnWalletDebitSuccessEvent(JToken data, string tag)
        {
            Fire(OnDebitWalletSuccessEvent, SetWallet(data), tag);
        }
        void OnWalletDebitFailedEvent(int code, string msg, string tag)
        {
            Fire(OnDebitWalletFailureEvent, code, msg, tag);
        }
        void OnDeviceRegistrationSucceededEvent(JToken data, string tag) { }
        void OnDeviceRegistrationFailedEvent(int code, string msg, string tag) { }
        void OnDeviceUnregistrationSucceededEvent(JToken data, string tag) { }
        void OnDeviceUnregistrationFailedEvent(int code, string msg, string tag) { }
        void OnNotificationMsgsReceivedEvent(JToken data, string tag)
        {
            // Each notification is added to its channel and Add returns that channel. Distinct
            // keeps one entry per channel, so a channel with several new messages is reported once
            // when Add hands back the same channel object. The refresh event fires only if at
            // least one message arrived.
            List<RG_ChatChannel> changed = data.Select(ChatHandler.Add).Distinct().ToList();
            foreach (RG_ChatChannel c in changed) if (OnChatMessageReceivedEvent != null) OnChatMessageReceivedEvent(c);
            if (changed.Count > 0 && OnChatChannelsRefreshedEvent != null) OnChatChannelsRefreshedEvent(ChatHandler.channels);
        }
        void OnNotificationReqFailedEvent(int code, string msg, string tag) { }
        void OnPostNotificationSuccess(JToken data, string tag)
        {
            // lastSent takes the current time in whole seconds. The posted message is then added
            // and echoed to listeners in the same way as a received one.
            ChatHandler.lastSent = (ulong)TimeInSeconds;
            RG_ChatChannel c = ChatHandler.Add(data);
            if (OnChatMessageReceivedEvent != null) OnChatMessageReceivedEvent(c);
        }
        /// <summary>
        /// A failed post, like a failed chat join, is reported as a network failure.
        /// </summary>
        void OnPostNotificationFailed(int code, string msg, string tag) { Fire(OnNetworkFailureEvent, code, msg, tag); }
        void OnClearLBSuccessEvent(JToken data, string tag) { }
        void OnClearLBFailedEvent(int code, string msg, string tag) { }
        void OnGlobalLBRetrievedEvent(JToken data, string tag)
        {
            // ToScores also attaches these scores to any league leaderboard config with the same
            // id.
            Fire(OnGetGlobalGameScoresSuccessEvent, ToScores(data), tag);
        }
        void OnGlobalLBFailedEvent(int code, string msg, string tag)
        {
            Fire(OnGetGlobalGameScoresFailureEvent, code, msg, tag);
        }
        void OnUserLBRetrievedEvent(JToken data, string tag) { }
        void OnUserLBFailedEvent(int code, string msg, string tag) { }
        void OnUserLBEntryRetrievedEvent(JToken data, string tag) { }
        void OnUserLBEntryFailedEvent(int code, string msg, string tag) { }
        void OnUserLBNearbyEntriesRetrieved(JToken data, string tag)
        {
            Fire(OnGetNearByGameScoresSuccessEvent, ToScores(data), tag);
        }
        void OnUserLBNearbyEntriesFailed(int code, string msg, string tag)
        {
            Fire(OnGetNearByGameScoresFailureEvent, code, msg, tag);
        }
        void OnTokenUpdateSuccessEvent(JToken data, string tag) { }
        void OnTokenUpdateFailedEvent(int code, string msg, string tag) { }
        void OnFriendListRetrievedEvent(JToken data, string tag) { }
        void OnFriendListRetrievalFailedEvent(int code, string msg, string tag) { }
        void OnFriendRequestSentEvent(JToken data, string tag) { }
        void OnFriendRequestSendFailedEvent(int code, string msg, string tag) { }
        void OnFriendRequestsRetrievedEvent(JToken data, string tag) { }
        void OnFriendRequestRetrievalFailedEvent(int code, string msg, string tag) { }
        void OnFriendRequestRepliedEvent(JToken data, string tag) { }
        void OnFriendRequestReplyFailedEvent(int code, string msg, string tag) { }
        void OnGiftRequestSentEvent(JToken data, string tag) { }
        void OnGiftRequestSendFailedEvent(int code, string msg, string tag) { }
        void OnGiftRequestsRetrievedEvent(JToken data, string tag) { }
        void OnGiftRequestRetrievalFailedEvent(int code, string msg, string tag) { }
        void OnGiftRequestRepliedEvent(JToken data, string tag) { }
        void OnGiftRequestReplyFailedEvent(int code, string msg, string tag) { }
        void OnNewCompletedSessionSentEvent(JToken data, string tag)
        {
            RG_Session s = RG_Session.Create(data);
            // The new session is appended and its index passed on. For example, a list of four
            // becomes five and index 4 is reported. CurrentPlayer must be set here.
            CurrentPlayer.sessions.sessionList.Add(s);
            Fire(OnSendSessionSuccessEvent, s, CurrentPlayer.sessions.sessionList.Count - 1, tag);
        }
        void OnNewCompletedSessionFailedEvent(int code, string msg, string tag)
        {
            Fire(OnSendSessionFailureEvent, code, msg, tag);
        }
        void OnRandomOppnsFoundEvent(JToken data, string tag)
        {
            // Each opponent found is converted with RG_User.From, and the list keeps the reply's
            // order.
            Fire(OnGetUsersSuccessEvent, data.Select(RG_User.From<RG_User>).ToList(), tag);
        }
        void OnRandomOppnSearchFailedEvent(int code, string msg, string tag)
        {
            Fire(OnGetUsersFailureEvent, code, msg, tag);
        }
        /// <summary>
        /// Running and future league lists share SetLeagues, so both feed the same leagues
        /// dictionary.
        /// </summary>
        void OnRunningLeaguesRetrievedEvent(JToken data, string tag) { SetLeagues(data, tag); }
        void OnRunningLeaguesRequestFailedEvent(int code, string msg, string tag)
        {
            Fire(OnGetLeaguesFailureEvent, code, msg, tag);
        }
        void OnFutureLeaguesRetrievedEvent(JToken data, string tag) { SetLeagues(data, tag); }
        void OnFutureLeaguesRequestFailed(int code, string msg, string tag)
        {
            Fire(OnGetLeaguesFailureEvent, code, msg, tag);
        }
        void OnLeagueInfoRetrievedEvent(JToken data, string tag)
        {
            // League prefixes each leaderboard config id with the league id; the league built here
            // is not stored in leagues.
            Fire(OnGetLeagueInfoSuccessEvent, League(data), tag);
        }
        void OnLeagueInfoRequestFailedEvent(int code, string msg, string tag) { }
        void OnStateRetrievedEvent(JToken data, string tag)
        {
            // The user passed on is looked up by userName through PBManager rather than read from
            // the reply. The saved pairs come from data and the version string from version.
            if (OnGetUserSavedDataSuccessEvent != null)
                OnGetUserSavedDataSuccessEvent(RG_User.From<RG_User>(Playblazer.PBManager.User((string)data["userName"])),
                    Dict(data["data"]), (string)data["version"], tag);
        }
        void OnStateRetrievalFailedEvent(int code, string msg, string tag)
        {
            Fire(OnGetUserSavedDataFailureEvent, code, msg, tag);
        }
        /// <summary>
        /// The reply's content is not read; listeners get the current UserName.
        /// </summary>
        void OnStateUpdatedEvent(JToken data, string tag) { Fire(OnUpdateUserSavedDataSuccessEvent, UserName, tag); }
        void OnStateUpdateFailedEvent(int code, string msg, string tag)
        {
            Fire(OnUpdateUserSavedDataFailureEvent, code, msg, tag);
        }
        void OnChatJoinSuccessEvent(JToken data, string tag)
        {
            // The reply is an object keyed by channel name, with each value a list of messages.
            // GetChannel runs for every name, even one whose list is empty, before that channel's
            // messages are added.
            foreach (JProperty p in ((JObject)data).Properties())
            {
                ChatHandler.GetChannel(p.Name);
                foreach (JToken m in p.Value) ChatHandler.Add(m);
            }
            // The clan's chat counts as connected when the reply has a key equal to the clan id.
            if (Clan != null && data[Clan.id] != null) Clan.IsChatConnected = true;
            Fire(OnJoinChatServerSuccessEvent, ChatHandler.channels, tag);
        }
        void OnChatJoinFailedEvent(int code, string msg, string tag) { Fire(OnNetworkFailureEvent, code, msg, tag); }
        void OnGlobalInventoryRetrieved(JToken data, string tag)
        {
            // The global inventory is rebuilt from scratch on every reply, so items from earlier
            // lists are dropped.
            GlobalInventory = new RG_GlobalInventory();
            GlobalInventory.AddRange(data.ToObject<List<RG_Item>>());
            Fire(OnGlobalInventroySuccessEvent, GlobalInventory, tag);
        }
        void OnGlobalInventoryListFailed(int code, string msg, string tag)
        {
            Fire(OnGlobalInventroyFailureEvent, code, msg, tag);
        }
        void OnUserInventoryRetrieved(JToken data, string tag)
        {
            UserInventory = RG_UserInventory.Create(data);
            // A full listing raises both its own event and the general OnUserInventoryUpdated, as
            // each single item change does through InventoryChanged.
            Fire(OnUserInventroySuccessEvent, UserInventory, tag);
            Fire(OnUserInventoryUpdated, UserInventory, tag);
        }
        void OnUserInventoryListFailed(int code, string msg, string tag)
        {
            Fire(OnUserInventroyFailureEvent, code, msg, tag);
        }
        void OnUserInventoryItemAcquired(JToken data, string tag)
        {
            // Acquire, debit and update replies all carry the full inventory plus the changed
            // item, so they share InventoryChanged.
            InventoryChanged(OnUserInventoryCreditedEvent, data, tag);
        }
        void OnUserInventoryItemAcquisitionFailed(int code, string msg, string tag)
        {
            Fire(OnUserInventroyCreditFailureEvent, code, msg, tag);
        }
        void OnUserInventoryItemDebited(JToken data, string tag)
        {
            InventoryChanged(OnUserInventoryDebitedEvent, data, tag);
        }
        void OnUserInventoryItemDebitFailed(int code, string msg, string tag)
        {
            Fire(OnUserInventroyDebitFailureEvent, code, msg, tag);
        }
        void OnUserInventoryItemUpdated(JToken data, string tag)
        {
            InventoryChanged(OnUpdateUserItemSuccessEvent, data, tag);
        }
        void OnUserInventoryItemUpdateFailed(int code, string msg, string tag)
        {
            Fire(OnUpdateUserItemFailureEvent, code, msg, tag);
        }
        void OnUserInventoryClearSuccess(JToken data, string tag) { }
        void OnUserInventoryClearFailed(int code, string msg, string tag) { }
        void OnClanCreatedSuccessEvent(JToken data, string tag) { }
        void OnClanCreationFailedEvent(int code, string msg, string tag) { }
        void OnClanDetailsSuccessEvent(JToken data, string tag)
        {
            RG_Clan c = RG_Clan.Create(data);
            // Details of any clan are reported, but a clan is stored through SetClan only when its
            // id equals the player's clanId.
            if (CurrentPlayer != null && CurrentPlayer.clanId == c.id) SetClan(c);
            Fire(OnClanInfoSuccessEvent, c, tag);
        }
        void OnClanDetailsFailedEvent(int code, string msg, string tag)
        {
            Fire(OnClanInfoFailureEvent, code, msg, tag);
        }
        void OnClanLeaveSuccessEvent(JToken data, string tag) { }
        void OnClanLeaveFailedEvent(int code, string msg, string tag) { }
        void OnClanMemberRemovedSuccessEvent(JToken data, string tag) { }
        void OnClanMemberRemovedFailedEvent(int code, string msg, string tag) { }
        void OnClanDeleteSuccessEvent(JToken data, string tag) { }
        void OnClanDeleteFailedEvent(int code, string msg, string tag) { }
        void OnClanUpdated(JToken data, string tag) { }
        void OnClanUpdateFailed(int code, string msg, string tag) { }
        void OnClanAttrsDeleted(JToken data, string tag) { }
        void OnClanAttrsDeletionFailed(int code, string msg, string tag) { }
        void OnGroupScoreUpdated(JToken data, string tag)
        {
            // The reply holds only this player's scores, so the same entry serves as you and as
            // the single item in global.
            RG_GameScore you = new RG_GameScore { userName = (string)data["userName"], clanId = (string)data["clanId"], profileScores = data["scores"].ToObject<RG_ProfileScores>() };
            RG_ClanProfileScores s = new RG_ClanProfileScores { you = you };
            s.global.Add(you);
            Fire(OnUpdateClanProfileScoresSuccessEvent, s, tag);
        }
        void OnGroupScoreUpdateFailed(int code, string msg, string tag)
        {
            Fire(OnUpdateClanProfileScoresFailureEvent, code, msg, tag);
        }
        void OnClanListSuccessEvent(JToken data, string tag) { }
        void OnClanListFailedEvent(int code, string msg, string tag) { }
        void OnJoinClanRequestSuccessEvent(JToken data, string tag) { }
        void OnClanJoinRequestFailedEvent(int code, string msg, string tag) { }
        void OnListJoinClanRequestSuccessEvent(JToken data, string tag) { }
        void OnListClanJoinRequestFailedEvent(int code, string msg, string tag) { }
        void OnClanJoinRequestsUpdateSuccessEvent(JToken data, string tag) { }
        void OnClanJoinRequestsUpdateFailedEvent(int code, string msg, string tag) { }
        void OnClanMembersListSuccessEvent(JToken data, string tag)
        {
            RG_Clan c = RG_Clan.Create(data["clan"]);
            Fire(OnClanListMembersSuccessEvent, c, data["members"].Select(RG_User.From<RG_User>).ToList(), tag);
        }
        void OnClanMembersListFailedEvent(int code, string msg, string tag) { }
        void OnClanMsgSuccessEvent(JToken data, string tag) { }
        void OnClanMsgFailedEvent(int code, string msg, string tag) { }
        void OnClanInvitesSent(JToken data, string tag) { }
        void OnClanInvitesFailed(int code, string msg, string tag) { }
        void OnClanInvitesRetrieved(JToken data, string tag) { }
        void OnClanInviteListFailed(int code, string msg, string tag) { }
        void OnClanSearchSuccessEvent(JToken data, string tag) { }
        void OnClanSearchFailedEvent(int code, string msg, string tag) { }
        void OnClanOwnershipTranferredSuccessEvent(JToken data, string tag) { }
        void OnClanOwnershipTranferredFailedEvent(int code, string msg, string tag) { }
        void OnClanPromotionSucceeded(JToken data, string tag) { }
        void OnClanPromotionFailed(int code, string msg, string tag) { }
        void OnClanDemotionSucceeded(JToken data, string tag) { }
        void OnClanDemotionFailed(int code, string msg, string tag) { }
        void OnClanRolesRetrieved(JToken data, string tag) { }
        void OnClanRoleListFailed(int code, string msg, string tag) { }
        void OnClanActivityFeedRetrieved(JToken data, string tag) { }
        void OnClanActivityFeedFailed(int code, string msg, string tag) { }
        void OnClanActivityPosted(JToken data, string tag) { }
        void OnClanActivityPostFailed(int code, string msg, string tag) { }
        void OnClanSavedDataRetrievedEvent(JToken data, string tag)
        {
            // With the ClanExistingEvents prefix only the saved data is reported. Otherwise the
            // clan built from the reply goes out together with that data.
            if (Strip(ref tag, "ClanExistingEvents")) Fire(OnUpdateClanExistingEventsDataSuccessEvent, Dict(data["data"]), tag);
            else Fire(OnGetClanSavedDataSuccessEvent, RG_Clan.Create(data["clan"]), Dict(data["data"]), tag);
        }
        void OnClanSavedDataRetrievalFailed(int code, string msg, string tag)
        {
            if (Strip(ref tag, "ClanExistingEvents")) Fire(OnUpdateClanExistingEventsDataFailureEvent, code, msg, tag);
            else Fire(OnGetClanSavedDataFailureEvent, code, msg, tag);
        }
        void OnClanSavedDataUpdated(JToken data, string tag)
        {
            RG_Clan c = RG_Clan.Create(data["clan"]);
            // The held Clan keeps its other fields and takes only the new savedData, and only when
            // the ids match. The event gets the clan built from the reply.
            if (Clan != null && Clan.id == c.id) Clan.savedData = c.savedData;
            if (Strip(ref tag, "ClanExistingEvents")) Fire(OnUpdateClanExistingEventsDataSuccessEvent, c.savedData, tag);
            else Fire(OnUpdateClanSavedDataSuccessEvent, c, c.savedData, tag);
        }
        void OnClanSavedDataUpdateFailed(int code, string msg, string tag)
        {
            if (Strip(ref tag, "ClanExistingEvents")) Fire(OnUpdateClanExistingEventsDataFailureEvent, code, msg, tag);
            else Fire(OnUpdateClanSavedDataFailureEvent, code, msg, tag);
        }
        void OnLeagueJoinedEvent(JToken data, string tag)
        {
            RG_LeagueGroup g = RG_LeagueGroup.Create(data["group"]);
            RG_League l;
            // An unknown league id gives a stub holding only the id, which is not added to
            // leagues. The group set on it therefore reaches only the events raised here.
            if (!leagues.TryGetValue((string)data["leagueId"], out l)) l = new RG_League { id = (string)data["leagueId"] };
            l.groupInfo = g;
            Fire(OnGetLeagueGroupSuccessEvent, g, l, tag);
            // OnClanJoinedLeagueGroup fires on every join, whether or not the reply carries a
            // clan.
            if (OnClanJoinedLeagueGroup != null) OnClanJoinedLeagueGroup(l);
            // A player without a clan is put into one by a league grouped by user.
            if (data["clan"] == null || CurrentPlayer == null) return;
            // SetClan runs before the auto-join event, because that event reads the clan back from
            // CurrentPlayer.
            SetClan(RG_Clan.Create(data["clan"]));
            Fire(OnClanAutoJoinedSuccessEvent, CurrentPlayer.clan, tag);
        }
        void OnLeagueJoinFailed(int code, string msg, string tag)
        {
            Fire(OnGetLeagueGroupFailureEvent, code, msg, tag);
        }
        void OnGroupLockSuccess(JToken data, string tag)
        {
            // The lock's start is the local time in seconds when the reply arrives, while its
            // expiry comes from the server.
            if (OnAcquireClanLockSuccessEvent != null)
                OnAcquireClanLockSuccessEvent(new RG_ClanLock
                {
                    tag = tag, user = RG_User.From<RG_User>(Playblazer.PBManager.User((string)data["userName"])),
                    startTimeStamp = TimeInSeconds, expiryTimeStamp = (long)data["expiry"]
                });
        }
        // A refused lock names its holder and expiry as the server keeps them (a blank user where the clan holds no lock).
        void OnGroupLockFailed(int code, string msg, string tag)
        {
            // A null ClanId, a null clan entry, no lock field, or a lock that is not an object all
            // leave held null. The event then gets the blank user with an expiry of 0.
            JObject held = ClanId != null ? Playblazer.PBManager.Clans[ClanId]?["lock"] as JObject : null;
            RG_ClanLock l = new RG_ClanLock { tag = tag, user = new RG_User() };
            if (held != null)
            {
                l.user = RG_User.From<RG_User>(Playblazer.PBManager.User((string)held["userName"]));
                l.expiryTimeStamp = (long)held["expiry"];
            }
            if (OnAcquireClanLockFailureEvent != null) OnAcquireClanLockFailureEvent(l, code, msg, tag);
        }
        void OnGroupUnlockSuccess(JToken data, string tag) { }
        void OnGroupUnlockFailed(int code, string msg, string tag) { }
        void OnGroupWalletCredited(JToken data, string tag)
        {
            // ClanWallet builds the wallet from the reply and replaces the held clan's wallet only
            // when the clan ids match. Credit, debit and retrieval all report it the same way.
            Fire(OnClanWalletCreditSuccessEvent, ClanWallet(data), tag);
        }
        void OnGroupWalletCreditFailed(int code, string msg, string tag)
        {
            Fire(OnClanWalletCreditFailureEvent, code, msg, tag);
        }
        void OnGroupWalletDebited(JToken data, string tag)
        {
            Fire(OnClanWalletDebitSuccessEvent, ClanWallet(data), tag);
        }
        void OnGroupWalletDebitFailed(int code, string msg, string tag)
        {
            Fire(OnClanWalletDebitFailureEvent, code, msg, tag);
        }
        void OnGroupWalletRetrieved(JToken data, string tag)
        {
            Fire(OnGetClanWalletSuccessEvent, ClanWallet(data), tag);
        }
        void OnGroupWalletRetrievalFailed(int code, string msg, string tag) { }

        // The scores go to the leaderboard of a known league too.
        RG_GameScores ToScores(JToken data)
        {
            RG_GameScores s = RG_GameScores.Create((string)data["id"], data["entries"]);
            // League has already prefixed each config id with its league id, so the reply's id
            // must be in that form, such as L1_top, to match. Every matching config across all
            // leagues shares this one scores object.
            foreach (RG_LeaderboardConfig c in leagues.Values.SelectMany(l => l.leaderboardConfigs).Where(c => c.id == s.id)) c.gameScores = s;
            return s;
        }

        static bool Strip(ref string tag, string prefix)
        {
            // With the prefix ExistingEvents, the tag ExistingEvents7 becomes 7 and true is
            // returned. A tag equal to the prefix becomes null. A null tag, or one without the
            // prefix, is left as it is and false is returned.
            if (tag == null || !tag.StartsWith(prefix)) return false;
            tag = tag.Length == prefix.Length ? null : tag.Substring(prefix.Length);
            return true;
        }

        RG_Wallet SetWallet(JToken data)
        {
            // The whole reply is read as currency name to amount. The wallet is stored on the
            // player when one is set, and it is returned either way.
            RG_Wallet w = new RG_Wallet { currencies = data.ToObject<Dictionary<string, float>>() };
            if (CurrentPlayer != null) CurrentPlayer.wallet = w;
            return w;
        }

        RG_ClanWallet ClanWallet(JToken data)
        {
            RG_ClanWallet w = new RG_ClanWallet { clanID = (string)data["clanId"], currencies = data["currencies"].ToObject<Dictionary<string, float>>() };
            if (Clan != null && Clan.id == w.clanID) Clan.wallet = w;
            return w;
        }

        void InventoryChanged(Action<RG_UserInventory, RG_Item, string> ev, JToken data, string tag)
        {
            // The inventory is rebuilt from the reply before the item event fires, so listeners of
            // both events see the new inventory.
            UserInventory = RG_UserInventory.Create(data);
            Fire(ev, UserInventory, data["item"].ToObject<RG_Item>(), tag);
            Fire(OnUserInventoryUpdated, UserInventory, tag);
        }

        /// <summary>
        /// leagues keeps the latest copy of each league by id. leagueStatus keeps the last status
        /// seen for each id, so SetLeagues can tell when a status changes.
        /// </summary>
        Dictionary<string, RG_League> leagues = new Dictionary<string, RG_League>();
        Dictionary<string, RG_LeagueStatus> leagueStatus = new Dictionary<string, RG_LeagueStatus>();

        static RG_League League(JToken data)
        {
            RG_League l = data.ToObject<RG_League>();
            // For example, league L1 with config top gives L1_top, the form ToScores matches
            // against.
            foreach (RG_LeaderboardConfig c in l.leaderboardConfigs) c.id = l.id + "_" + c.id;
            return l;
        }

        // Keeps the leagues, reports the ones whose status changed and those completed.
        void SetLeagues(JToken data, string tag)
        {
            RG_Leagues all = new RG_Leagues();
            foreach (JToken d in data)
            {
                RG_League l = League(d);
                RG_League old;
                // The group set by an earlier league join is carried over to the new copy,
                // replacing whatever the list gave it.
                if (leagues.TryGetValue(l.id, out old)) l.groupInfo = old.groupInfo;
                // Each league is stored by id, replacing any earlier copy. The next line puts
                // Started leagues in running, UpComing in upcoming and any other status in
                // completed.
                leagues[l.id] = l;
                (l.Status == RG_LeagueStatus.Started ? all.running : l.Status == RG_LeagueStatus.UpComing ? all.upcoming : all.completed).Add(l);
                RG_LeagueStatus prev;
                // The status event fires only for a league seen before whose status has changed. A
                // league seen for the first time is only recorded.
                if (leagueStatus.TryGetValue(l.id, out prev) && prev != l.Status && OnLeagueStatusChangedEvent != null) OnLeagueStatusChangedEvent(l, prev, l.Status, tag);
                leagueStatus[l.id] = l.Status;
            }
            Fire(OnGetLeaguesSuccessEvent, all, tag);
            // Completed leagues are reported on every list that contains them, not only when they
            // first complete.
            if (all.completed.Count > 0) Fire(OnLeaguesCompletedEvent, all, all.completed, tag);
            // existingEvents are passed on as held; nothing in SetLeagues changes them.
            if (CurrentPlayer != null) Fire(OnUpdateExistingLeaguesSuccessEvent, CurrentPlayer.existingEvents, tag);
        }
    }
}
