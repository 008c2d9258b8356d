// Stand-in for the Playblazer SDK's event classes (Playblazer.Events): the replies of the server stand-in, one success and one failure event per request.
namespace Playblazer.Events
{
    public static class Timer
    {
        public static PBSuccess OnCurrentTimeRequestSuccess;
        public static PBFailure OnCurrentTimeRequestFailed;
    }
    public static class UserProfile
    {
        public static PBSuccess OnProfileCreated, OnLoginSucceeded, OnProfileRetrieved, OnProfileUpdated, OnProfileAttrsDeleted, OnProfileSearchCompleted, OnHistoryRetrieved;
        public static PBFailure OnProfileCreationFailed, OnLoginFailed, OnProfileRetrievalFailed, OnProfileUpdateFailed, OnProfileAttrsDeletionFailed, OnProfileSearchFailed, OnHistoryRequestFailed;
    }
    public static class Scores
    {
        public static PBSuccess OnProfileScoresUpdated, OnProfileScoresRetrieved;
        public static PBFailure OnProfileScoreUpdateFailed, OnProfileScoresRetrievalFailed;
    }
    public static class Wallet
    {
        public static PBSuccess OnWalletUpdated, OnWalletCreditSuccess, OnWalletDebitSuccess;
        public static PBFailure OnWalletUpdateFailed, OnWalletCreditFailed, OnWalletDebitFailed;
    }
    public static class Notifications
    {
        public static PBSuccess OnDeviceRegistrationSucceeded, OnDeviceUnregistrationSucceeded, OnNotificationMsgsReceived, OnPostNotificationSuccess;
        public static PBFailure OnDeviceRegistrationFailed, OnDeviceUnregistrationFailed, OnNotificationReqFailed, OnPostNotificationFailed;
    }
    public static class Leaderboards
    {
        public static PBSuccess OnClearLBSuccess, OnGlobalLBRetrieved, OnUserLBRetrieved, OnUserLBEntryRetrieved, OnUserLBNearbyEntriesRetrieved;
        public static PBFailure OnClearLBFailed, OnGlobalLBFailed, OnUserLBFailed, OnUserLBEntryFailed, OnUserLBNearbyEntriesFailed;
    }
    public static class Social
    {
        public static PBSuccess OnTokenUpdateSuccess, OnFriendListRetrieved, OnFriendRequestsSent, OnFriendRequestsRetrieved, OnFriendRequestReplied;
        public static PBFailure OnTokenUpdateFailed, OnFriendListRetrievalFailed, OnFriendRequestSendFailed, OnFriendRequestRetrievalFailed, OnFriendRequestReplyFailed;
    }
    public static class Gifts
    {
        public static PBSuccess OnNewGiftRequestSuccess, OnListGiftsSuccess, OnGiftReplySuccess;
        public static PBFailure OnNewGiftRequestFailed, OnListGiftsFailed, OnGiftReplyFailed;
    }
    public static class Sessions
    {
        public static PBSuccess OnNewCompletedSessionSent;
        public static PBFailure OnNewCompletedSessionFailed;
    }
    public static class Lobby
    {
        public static PBSuccess OnRandomOppnsFound;
        public static PBFailure OnRandomOppnSearchFailed;
    }
    public static class Leagues
    {
        public static PBSuccess OnRunningLeaguesRetrieved, OnFutureLeaguesRetrieved, OnLeagueDetailsRetrieved, OnLeagueJoined;
        public static PBFailure OnRunningLeaguesRequestFailed, OnFutureLeaguesRequestFailed, OnLeagueDetailsRetrievalFailed, OnLeagueJoinFailed;
    }
    public static class Storage
    {
        public static PBSuccess OnStateRetrieved, OnStateUpdated;
        public static PBFailure OnStateRetrievalFailed, OnStateUpdateFailed;
    }
    public static class Chat
    {
        public static PBSuccess OnChatJoinSuccess;
        public static PBFailure OnChatJoinFailed;
    }
    public static class Inventory
    {
        public static PBSuccess OnGlobalInventoryRetrieved, OnUserInventoryRetrieved, OnUserInventoryItemAcquired, OnUserInventoryItemDebited, OnUserInventoryItemUpdated, OnUserInventoryClearSuccess;
        public static PBFailure OnGlobalInventoryListFailed, OnUserInventoryListFailed, OnUserInventoryItemAcquisitionFailed, OnUserInventoryItemDebitFailed, OnUserInventoryItemUpdateFailed, OnUserInventoryClearFailed;
    }
}
namespace Playblazer.Events.Groups
{
    public static class Clan
    {
        public static PBSuccess OnClanCreated, OnClanDetailsRetrieved, OnClanLeft, OnClanMemberRemoved, OnClanDeleted, OnClanUpdated, OnClanAttrsDeleted, OnClanListRetrieved, OnClanJoined, OnClanMembershipRequestsRetrieved, OnClanMembershipsUpdated, OnClanMemberListRetrieved, OnClanMsgPosted, OnClanInvitesSent, OnClanInvitesRetrieved, OnClanSearchCompleted, OnClanOwnershipTransferred, OnClanPromotionSucceeded, OnClanDemotionSucceeded, OnClanRolesRetrieved, OnClanActivityFeedRetrieved, OnClanActivityPosted;
        public static PBFailure OnClanCreationFailed, OnClanDetailsFailed, OnClanLeaveFailed, OnClanMemberRemovalFailed, OnClanDeletionFailed, OnClanUpdateFailed, OnClanAttrsDeletionFailed, OnClanListFailed, OnClanJoinFailed, OnClanMembershipReqListingFailed, OnClanMembershipUpdateFailed, OnClanMemberListFailed, OnClanMsgPostFailed, OnClanInvitesFailed, OnClanInviteListFailed, OnClanSearchFailed, OnClanOwnershipTransferFailed, OnClanPromotionFailed, OnClanDemotionFailed, OnClanRoleListFailed, OnClanActivityFeedFailed, OnClanActivityPostFailed;
    }
    public static class Scores
    {
        public static PBSuccess OnGroupScoreUpdated;
        public static PBFailure OnGroupScoreUpdateFailed;
    }
    public static class Storage
    {
        public static PBSuccess OnGroupStateRetrieved, OnGroupStateUpdated;
        public static PBFailure OnGroupStateRetrievalFailed, OnGroupStateUpdateFailed;
    }
    public static class Lock
    {
        public static PBSuccess OnGroupLockSuccess, OnGroupUnlockSuccess;
        public static PBFailure OnGroupLockFailed, OnGroupUnlockFailed;
    }
    public static class Wallet
    {
        public static PBSuccess OnGroupWalletCredited, OnGroupWalletDebited, OnGroupWalletRetrieved;
        public static PBFailure OnGroupWalletCreditFailed, OnGroupWalletDebitFailed, OnGroupWalletRetrievalFailed;
    }
}
