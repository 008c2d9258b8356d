/*
 * Holds the static delegates through which the async layer reports to the screens. Screens add
 * handlers to the fields. The layer raises them either through the On... wrappers here or, for
 * events without a wrapper such as the save-data and profile-score results, by invoking the field
 * itself behind its own null check. Every wrapper does nothing when no handler is attached, so a
 * result that arrives before a screen subscribes is dropped, not queued. The fields are public and
 * assignable, so a screen that assigns with = instead of += replaces every other listener.
 */
using System;
using System.Collections.Generic;
using BriviTec;

/// <summary>
/// The async layer's messages to the screens: the handlers call the On... methods, the screens
/// subscribe to the events.
/// </summary>
public static class AsyncMessageManager
{
    public static Action AsyncLoginCreatedEvent;
    public static Action<string> AsyncUserNameEvent;
    public static Action<object, int> AsyncUserInventoryEvent;
    /// <summary>
    /// Typed by AsyncUserInventory's own delegate, so its parameters match OnAsyncUserInventory:
    /// the inventory call, the success flag, the inventory and the item.
    /// </summary>
    public static AsyncUserInventory.AsyncUserInventoryEvent UserInventoryEvent;
    public static Action<string, string> ShowLoginMessageEvent, ShowDisplayNameChoiceEvent;
    public static Action<string, string, string> ShowLoginMessageEventWithTag;
    public static Action<Action<string>> ShowLoginPopUpEvent;
    public static Action<RG_Login> ShowUserChoiceSelectionEvent;
    public static Action<BriviTecMultiplayer.RG_Login_Type, RG_Login> SyncSocialAccount;
    public static Action<BriviTecMultiplayer.RG_Login_Type, string, bool> LinkingSocialAccount;
    public static Action<RG_User, string> MatchMakingSuccessEvent;
    /// <summary>
    /// All share (string, string). The failure events pass the server's message and the caller's
    /// tag, while UpdateUserSaveDataSuccessEvent passes the user name and tag.
    /// </summary>
    public static Action<string, string> MatchMakingFailureEvent, SendsessionFailureEvent, GetUserSaveDataFailureEvent, UpdateUserSaveDataSuccessEvent, UpdateUserSaveDataFailureEvent, UpdateProfileScoresFailureEvent, GetMatchLogsFailureEvent;
    public static Action<RG_Session> SelectOpponentEvent;
    public static Action<bool, string> SendsessionSuccessEvent, UpdateProfileScoresSuccessEvent;
    public static Action<List<RG_Session>, string> GetMatchLogsSuccessEvent;
    public static Action<RG_ProfileScores, string> GetProfileScoresSuccessEvent;
    public static Action<RG_User, Dictionary<string, string>, string, string> GetUserSaveDataSuccessEvent;

    public static void OnAsyncUserName(string userName)
    {
        if (AsyncUserNameEvent != null) AsyncUserNameEvent(userName);
    }
    public static void OnAsyncLoginCreated() { if (AsyncLoginCreatedEvent != null) AsyncLoginCreatedEvent(); }

    public static void OnAsyncUserInventory(AsyncUserInventory.InventoryAPI api, bool success, RG_UserInventory inventory, RG_Item item)
    {
        if (UserInventoryEvent != null) UserInventoryEvent(api, success, inventory, item);
    }

    public static void OnMatchMakingSuccess(RG_User user, string tag)
    {
        if (MatchMakingSuccessEvent != null) MatchMakingSuccessEvent(user, tag);
    }
    public static void OnMatchMakingFailure(string msg, string tag)
    {
        if (MatchMakingFailureEvent != null) MatchMakingFailureEvent(msg, tag);
    }
    public static void OnSelectOpponent(RG_Session session)
    {
        if (SelectOpponentEvent != null) SelectOpponentEvent(session);
    }
    public static void OnGetMatchLogsSuccess(List<RG_Session> sessions, string tag)
    {
        if (GetMatchLogsSuccessEvent != null) GetMatchLogsSuccessEvent(sessions, tag);
    }
    public static void OnGetMatchLogsFailure(string msg, string tag)
    {
        if (GetMatchLogsFailureEvent != null) GetMatchLogsFailureEvent(msg, tag);
    }
    /// <summary>
    /// val is whatever success flag the caller passes; the wrapper only forwards it with the tag.
    /// </summary>
    public static void OnSendsessionSuccess(bool val, string tag)
    {
        if (SendsessionSuccessEvent != null) SendsessionSuccessEvent(val, tag);
    }
    public static void OnSendsessionFailure(string msg, string tag)
    {
        if (SendsessionFailureEvent != null) SendsessionFailureEvent(msg, tag);
    }
}
