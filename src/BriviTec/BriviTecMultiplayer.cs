/*
 * Connects this component to the Playblazer SDK by attaching one of its handler methods to each
 * static result event the SDK exposes, grouped by service: global errors and server time, user
 * profile, scores, wallet, notifications, leaderboards, social, gifts, sessions, lobby, leagues,
 * saved data, chat, inventory, and clan groups with their storage, locks and wallet. Every event
 * except the four PBManager error events comes in a success and failure pair, and both halves are
 * subscribed so that either outcome of a request reaches a handler. RegisterEventHandlers only
 * subscribes; the SDK raises these events later when replies arrive, so a reply raised before this
 * method runs reaches no handler here. Because the events are static, each subscription keeps this
 * component referenced until it is removed with -=.
 */
using com.rg.groups;
using Playblazer;
using Playblazer.Events;
using ZalreLia.Utilities;
using UnityEngine;

namespace BriviTec
{
    /// <summary>
    /// The async multiplayer interface to use for all your async multiplayer needs
    /// </summary>
    public partial class BriviTecMultiplayer : MonoBehaviour
    {
        /// <summary>
        /// Subscribes with +=, which appends to each event's invocation list without checking for
        /// an earlier entry, so running this method twice makes every reply invoke its handler
        /// twice. Each handler is a method group converted to the event's delegate type, so its
        /// parameters must match that delegate or the line does not compile. The order of lines
        /// does not matter, since each line touches a different event.
        /// </summary>
        void RegisterEventHandlers()
        {
            #region NETWORK_LOGIC_ISSUE
            #region NETWORK_LOGIC_ISSUE
            // These four PBManager events are the only unpaired subscriptions in the method; they
            // cover network, server, locked-profile and maintenance errors rather than the outcome
            // of one particular request.
            PBManager.OnNetworkError += OnNetworkError;
            PBManager.OnServerError += OnServerError;
            PBManager.OnProfileLockedError += OnProfileLockedError;
            PBManager.OnServerMaintenanceError += OnServerMaintenanceError;

            // Server time results come through Timer rather than PBManager, with both the success
            // and failed handlers attached.
            Timer.OnCurrentTimeRequestSuccess += OnCurrentTimeRequestSuccessEvent;
            Timer.OnCurrentTimeRequestFailed += OnCurrentTimeRequestFailedEvent;
            #endregion
            #endregion

            #region USER_PROFILE
            // Each user profile operation (creation, login, retrieval, update, attribute deletion,
            // search and history) contributes one success and one failure event.
            UserProfile.OnProfileCreated += OnProfileCreatedEvent;
            UserProfile.OnProfileCreationFailed += OnProfileCreationFailedEvent;

            UserProfile.OnLoginSucceeded += OnLoginSucceededEvent;
            UserProfile.OnLoginFailed += OnLoginFailedEvent;

            UserProfile.OnProfileRetrieved += OnProfileRetrievedEvent;
            UserProfile.OnProfileRetrievalFailed += OnProfileRetrievalFailedEvent;

            UserProfile.OnProfileUpdated += OnProfileUpdatedEvent;
            UserProfile.OnProfileUpdateFailed += OnProfileUpdateFailedEvent;

            UserProfile.OnProfileAttrsDeleted += OnProfileAttrsDeleted;
            UserProfile.OnProfileAttrsDeletionFailed += OnProfileAttrsDeletionFailed;

            UserProfile.OnProfileSearchCompleted += OnProfileSearchCompletedEvent;
            UserProfile.OnProfileSearchFailed += OnProfileSearchFailedEvent;

            UserProfile.OnHistoryRetrieved += OnHistoryRetrievedEvent;
            UserProfile.OnHistoryRequestFailed += OnHistoryRequestFailedEvent;
            #endregion

            #region USER_PROFILE_SCORES

            // The short name Scores here means the player score events; the group score pair
            // further down is written as Playblazer.Events.Groups.Scores so the two are kept
            // apart.
            Scores.OnProfileScoresUpdated += OnProfileScoresUpdatedEvent;
            Scores.OnProfileScoreUpdateFailed += OnProfileScoreUpdateFailedEvent;

            Scores.OnProfileScoresRetrieved += OnProfileScoresRetrievedEvent;
            Scores.OnProfileScoresRetrievalFailed += OnProfileScoresRetrievalFailedEvent;
            #endregion

            #region WALLET
            // Player wallet events: a general update plus separate credit and debit outcomes.
            // Group wallet events are subscribed in a second WALLET region near the end.
            Wallet.OnWalletUpdated += OnWalletUpdatedEvent;
            Wallet.OnWalletUpdateFailed  += OnWalletUpdateFailedEvent;
            Wallet.OnWalletCreditSuccess += OnWalletCreditSuccessEvent;
            Wallet.OnWalletCreditFailed  += OnWalletCreditFailedEvent;
            Wallet.OnWalletDebitSuccess  += OnWalletDebitSuccessEvent;
            Wallet.OnWalletDebitFailed   += OnWalletDebitFailedEvent;
            #endregion

            #region NOTIFICATIONS
            // Notification events cover device registration and unregistration, fetching received
            // messages and posting a notification.
            Notifications.OnDeviceRegistrationSucceeded += OnDeviceRegistrationSucceededEvent;
            Notifications.OnDeviceRegistrationFailed += OnDeviceRegistrationFailedEvent;

            Notifications.OnDeviceUnregistrationSucceeded += OnDeviceUnregistrationSucceededEvent;
            Notifications.OnDeviceUnregistrationFailed += OnDeviceUnregistrationFailedEvent;

            Notifications.OnNotificationMsgsReceived += OnNotificationMsgsReceivedEvent;
            Notifications.OnNotificationReqFailed += OnNotificationReqFailedEvent;

			Notifications.OnPostNotificationSuccess += OnPostNotificationSuccess;
			Notifications.OnPostNotificationFailed += OnPostNotificationFailed;
            #endregion

            #region LEADERBOARDS
            // Leaderboard results are split by request: clearing a board, the global board, the
            // user's board, a single user entry and the entries near the user.
            Leaderboards.OnClearLBSuccess += OnClearLBSuccessEvent;
            Leaderboards.OnClearLBFailed += OnClearLBFailedEvent;

            Leaderboards.OnGlobalLBRetrieved += OnGlobalLBRetrievedEvent;
            Leaderboards.OnGlobalLBFailed += OnGlobalLBFailedEvent;

            Leaderboards.OnUserLBRetrieved += OnUserLBRetrievedEvent;
            Leaderboards.OnUserLBFailed += OnUserLBFailedEvent;

            Leaderboards.OnUserLBEntryRetrieved += OnUserLBEntryRetrievedEvent;
            Leaderboards.OnUserLBEntryFailed += OnUserLBEntryFailedEvent;

            Leaderboards.OnUserLBNearbyEntriesRetrieved += OnUserLBNearbyEntriesRetrieved;
            Leaderboards.OnUserLBNearbyEntriesFailed += OnUserLBNearbyEntriesFailed;
            #endregion

            #region SOCIAL_INTEGRATION
            // Social is written with its full namespace because UnityEngine, imported above, also
            // defines a Social class, so the short name would be ambiguous to the compiler.
            Playblazer.Events.Social.OnTokenUpdateSuccess += OnTokenUpdateSuccessEvent;
            Playblazer.Events.Social.OnTokenUpdateFailed += OnTokenUpdateFailedEvent;

            Playblazer.Events.Social.OnFriendListRetrieved += OnFriendListRetrievedEvent;
            Playblazer.Events.Social.OnFriendListRetrievalFailed += OnFriendListRetrievalFailedEvent;

            Playblazer.Events.Social.OnFriendRequestsSent += OnFriendRequestSentEvent;
            Playblazer.Events.Social.OnFriendRequestSendFailed += OnFriendRequestSendFailedEvent;

            Playblazer.Events.Social.OnFriendRequestsRetrieved += OnFriendRequestsRetrievedEvent;
            Playblazer.Events.Social.OnFriendRequestRetrievalFailed += OnFriendRequestRetrievalFailedEvent;

            Playblazer.Events.Social.OnFriendRequestReplied += OnFriendRequestRepliedEvent;
            Playblazer.Events.Social.OnFriendRequestReplyFailed += OnFriendRequestReplyFailedEvent;
            #endregion

            #region GIFTS
            // Gift handlers are named after friend requests rather than after the events: a new
            // gift request success goes to OnGiftRequestSentEvent, a successful listing to
            // OnGiftRequestsRetrievedEvent and a successful reply to OnGiftRequestRepliedEvent.
            Gifts.OnNewGiftRequestSuccess += OnGiftRequestSentEvent;
            Gifts.OnNewGiftRequestFailed += OnGiftRequestSendFailedEvent;

            Gifts.OnListGiftsSuccess += OnGiftRequestsRetrievedEvent;
            Gifts.OnListGiftsFailed += OnGiftRequestRetrievalFailedEvent;

            Gifts.OnGiftReplySuccess += OnGiftRequestRepliedEvent;
            Gifts.OnGiftReplyFailed += OnGiftRequestReplyFailedEvent;
            #endregion

            #region SESSIONS
            // Sessions has a single pair, for sending a completed session.
            Sessions.OnNewCompletedSessionSent += OnNewCompletedSessionSentEvent;
            Sessions.OnNewCompletedSessionFailed += OnNewCompletedSessionFailedEvent;
            #endregion

            #region LOBBY
            // Lobby has a single pair, for a random opponent search.
            Lobby.OnRandomOppnsFound += OnRandomOppnsFoundEvent;
            Lobby.OnRandomOppnSearchFailed += OnRandomOppnSearchFailedEvent;
            #endregion

            #region LEAGUES
            // League listing results: running leagues, future leagues and the details of one
            // league, whose events feed the OnLeagueInfo handlers. Joining a league is subscribed
            // separately under LEAGUES_EVENTS.
            Leagues.OnRunningLeaguesRetrieved += OnRunningLeaguesRetrievedEvent;
            Leagues.OnRunningLeaguesRequestFailed += OnRunningLeaguesRequestFailedEvent;

            Leagues.OnFutureLeaguesRetrieved += OnFutureLeaguesRetrievedEvent;
            Leagues.OnFutureLeaguesRequestFailed += OnFutureLeaguesRequestFailed;

            Leagues.OnLeagueDetailsRetrieved += OnLeagueInfoRetrievedEvent;
            Leagues.OnLeagueDetailsRetrievalFailed += OnLeagueInfoRequestFailedEvent;
            #endregion

            #region SAVED_DATA
            // Player saved state uses the short name Storage; group saved state further down is
            // written as Playblazer.Events.Groups.Storage.
            Storage.OnStateRetrieved += OnStateRetrievedEvent;
            Storage.OnStateRetrievalFailed += OnStateRetrievalFailedEvent;

            Storage.OnStateUpdated += OnStateUpdatedEvent;
            Storage.OnStateUpdateFailed += OnStateUpdateFailedEvent;
            #endregion

            #region CHAT
            // Chat has a single pair, for joining.
            Chat.OnChatJoinSuccess += OnChatJoinSuccessEvent;
            Chat.OnChatJoinFailed += OnChatJoinFailedEvent;
            #endregion

            #region INVENTORY

            // Inventory results cover listing the global inventory and, per user, listing,
            // acquiring, debiting, updating and clearing items.
            Inventory.OnGlobalInventoryRetrieved += OnGlobalInventoryRetrieved;
            Inventory.OnGlobalInventoryListFailed += OnGlobalInventoryListFailed;

            Inventory.OnUserInventoryRetrieved += OnUserInventoryRetrieved;
            Inventory.OnUserInventoryListFailed += OnUserInventoryListFailed;

            Inventory.OnUserInventoryItemAcquired += OnUserInventoryItemAcquired;
            Inventory.OnUserInventoryItemAcquisitionFailed += OnUserInventoryItemAcquisitionFailed;

            Inventory.OnUserInventoryItemDebited += OnUserInventoryItemDebited;
            Inventory.OnUserInventoryItemDebitFailed += OnUserInventoryItemDebitFailed;

            Inventory.OnUserInventoryItemUpdated += OnUserInventoryItemUpdated;
            Inventory.OnUserInventoryItemUpdateFailed += OnUserInventoryItemUpdateFailed;

            Inventory.OnUserInventoryClearSuccess += OnUserInventoryClearSuccess;
            Inventory.OnUserInventoryClearFailed += OnUserInventoryClearFailed;

            #endregion

            #region GROUPS

            #region GROUP_CLAN

            // Clan events cover the clan lifecycle (create, details, leave, member removal,
            // delete, update and attribute deletion), then listing, joining, membership requests,
            // members, messages, invites, search, ownership transfer, promotion, demotion, roles
            // and the activity feed.
            Playblazer.Events.Groups.Clan.OnClanCreated += OnClanCreatedSuccessEvent;
            Playblazer.Events.Groups.Clan.OnClanCreationFailed += OnClanCreationFailedEvent;

            Playblazer.Events.Groups.Clan.OnClanDetailsRetrieved += OnClanDetailsSuccessEvent;
            Playblazer.Events.Groups.Clan.OnClanDetailsFailed += OnClanDetailsFailedEvent;

            Playblazer.Events.Groups.Clan.OnClanLeft += OnClanLeaveSuccessEvent;
            Playblazer.Events.Groups.Clan.OnClanLeaveFailed += OnClanLeaveFailedEvent;

            Playblazer.Events.Groups.Clan.OnClanMemberRemoved += OnClanMemberRemovedSuccessEvent;
            Playblazer.Events.Groups.Clan.OnClanMemberRemovalFailed += OnClanMemberRemovedFailedEvent;

            Playblazer.Events.Groups.Clan.OnClanDeleted += OnClanDeleteSuccessEvent;
            Playblazer.Events.Groups.Clan.OnClanDeletionFailed += OnClanDeleteFailedEvent;

            Playblazer.Events.Groups.Clan.OnClanUpdated += OnClanUpdated;
            Playblazer.Events.Groups.Clan.OnClanUpdateFailed += OnClanUpdateFailed;

            Playblazer.Events.Groups.Clan.OnClanAttrsDeleted += OnClanAttrsDeleted;
            Playblazer.Events.Groups.Clan.OnClanAttrsDeletionFailed += OnClanAttrsDeletionFailed;

            // This group score pair sits inside the clan region but comes from Groups.Scores, not
            // from the clan class around it.
            Playblazer.Events.Groups.Scores.OnGroupScoreUpdated += OnGroupScoreUpdated;
            Playblazer.Events.Groups.Scores.OnGroupScoreUpdateFailed += OnGroupScoreUpdateFailed;

            Playblazer.Events.Groups.Clan.OnClanListRetrieved += OnClanListSuccessEvent;
            Playblazer.Events.Groups.Clan.OnClanListFailed += OnClanListFailedEvent;

            // Join and membership handlers use join-request names: OnClanJoined goes to
            // OnJoinClanRequestSuccessEvent, retrieved membership requests to
            // OnListJoinClanRequestSuccessEvent and updated memberships to
            // OnClanJoinRequestsUpdateSuccessEvent.
            Playblazer.Events.Groups.Clan.OnClanJoined += OnJoinClanRequestSuccessEvent;
            Playblazer.Events.Groups.Clan.OnClanJoinFailed += OnClanJoinRequestFailedEvent;

            Playblazer.Events.Groups.Clan.OnClanMembershipRequestsRetrieved += OnListJoinClanRequestSuccessEvent;
            Playblazer.Events.Groups.Clan.OnClanMembershipReqListingFailed += OnListClanJoinRequestFailedEvent;

            Playblazer.Events.Groups.Clan.OnClanMembershipsUpdated += OnClanJoinRequestsUpdateSuccessEvent;
            Playblazer.Events.Groups.Clan.OnClanMembershipUpdateFailed += OnClanJoinRequestsUpdateFailedEvent;

            Playblazer.Events.Groups.Clan.OnClanMemberListRetrieved += OnClanMembersListSuccessEvent;
            Playblazer.Events.Groups.Clan.OnClanMemberListFailed += OnClanMembersListFailedEvent;

            Playblazer.Events.Groups.Clan.OnClanMsgPosted += OnClanMsgSuccessEvent;
            Playblazer.Events.Groups.Clan.OnClanMsgPostFailed += OnClanMsgFailedEvent;

            Playblazer.Events.Groups.Clan.OnClanInvitesSent += OnClanInvitesSent;
            Playblazer.Events.Groups.Clan.OnClanInvitesFailed += OnClanInvitesFailed;

            Playblazer.Events.Groups.Clan.OnClanInvitesRetrieved += OnClanInvitesRetrieved;
            Playblazer.Events.Groups.Clan.OnClanInviteListFailed += OnClanInviteListFailed;

            Playblazer.Events.Groups.Clan.OnClanSearchCompleted += OnClanSearchSuccessEvent;
            Playblazer.Events.Groups.Clan.OnClanSearchFailed += OnClanSearchFailedEvent;

            // The ownership handlers are spelled Tranferred, and a rename has to match that
            // spelling where the methods are declared.
            Playblazer.Events.Groups.Clan.OnClanOwnershipTransferred += OnClanOwnershipTranferredSuccessEvent;
            Playblazer.Events.Groups.Clan.OnClanOwnershipTransferFailed += OnClanOwnershipTranferredFailedEvent;

            Playblazer.Events.Groups.Clan.OnClanPromotionSucceeded += OnClanPromotionSucceeded;
            Playblazer.Events.Groups.Clan.OnClanPromotionFailed += OnClanPromotionFailed;

            Playblazer.Events.Groups.Clan.OnClanDemotionSucceeded += OnClanDemotionSucceeded;
            Playblazer.Events.Groups.Clan.OnClanDemotionFailed += OnClanDemotionFailed;

            Playblazer.Events.Groups.Clan.OnClanRolesRetrieved += OnClanRolesRetrieved;
            Playblazer.Events.Groups.Clan.OnClanRoleListFailed += OnClanRoleListFailed;

            Playblazer.Events.Groups.Clan.OnClanActivityFeedRetrieved += OnClanActivityFeedRetrieved;
            Playblazer.Events.Groups.Clan.OnClanActivityFeedFailed += OnClanActivityFeedFailed;

            Playblazer.Events.Groups.Clan.OnClanActivityPosted += OnClanActivityPosted;
            Playblazer.Events.Groups.Clan.OnClanActivityPostFailed += OnClanActivityPostFailed;

            #endregion

            #region GROUP_STORAGE

            // Group state results go to handlers named for clan saved data, so retrieving or
            // updating a group's stored state is handled as the clan's saved data.
            Playblazer.Events.Groups.Storage.OnGroupStateRetrieved += OnClanSavedDataRetrievedEvent;
            Playblazer.Events.Groups.Storage.OnGroupStateRetrievalFailed += OnClanSavedDataRetrievalFailed;

            Playblazer.Events.Groups.Storage.OnGroupStateUpdated += OnClanSavedDataUpdated;
            Playblazer.Events.Groups.Storage.OnGroupStateUpdateFailed += OnClanSavedDataUpdateFailed;
            #endregion

            #region LEAGUES_EVENTS

            // Despite the region name, only the first pair is league related; the remaining two
            // pairs are group lock and unlock results from Groups.Lock.
            Playblazer.Events.Leagues.OnLeagueJoined += OnLeagueJoinedEvent;
            Playblazer.Events.Leagues.OnLeagueJoinFailed += OnLeagueJoinFailed;

            Playblazer.Events.Groups.Lock.OnGroupLockSuccess += OnGroupLockSuccess;
            Playblazer.Events.Groups.Lock.OnGroupLockFailed += OnGroupLockFailed;

            Playblazer.Events.Groups.Lock.OnGroupUnlockSuccess += OnGroupUnlockSuccess;
            Playblazer.Events.Groups.Lock.OnGroupUnlockFailed += OnGroupUnlockFailed;
            #endregion

            #region WALLET
            // This second WALLET region is for the group wallet (credit, debit and retrieval) and
            // uses the fully qualified Groups.Wallet, so it does not clash with the player wallet
            // events subscribed earlier under the same region name.
            Playblazer.Events.Groups.Wallet.OnGroupWalletCredited += OnGroupWalletCredited;
            Playblazer.Events.Groups.Wallet.OnGroupWalletCreditFailed += OnGroupWalletCreditFailed;

            Playblazer.Events.Groups.Wallet.OnGroupWalletDebited += OnGroupWalletDebited;
            Playblazer.Events.Groups.Wallet.OnGroupWalletDebitFailed += OnGroupWalletDebitFailed;

            Playblazer.Events.Groups.Wallet.OnGroupWalletRetrieved += OnGroupWalletRetrieved;
            Playblazer.Events.Groups.Wallet.OnGroupWalletRetrievalFailed += OnGroupWalletRetrievalFailed;
            #endregion

            #endregion
        }
    }
}
