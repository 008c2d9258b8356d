/*
 * Reads a player's saved game data from the server and replaces the current player's "summary"
 * entry. Each reply is relayed to the matching AsyncMessageManager event with the caller's tag.
 * The constructor subscribes to four server events and UnSubscribeListener removes them, so an
 * instance should be unsubscribed before it is dropped.
 */
using System.Collections.Generic;
using BriviTec;

/// <summary>
/// A player's game data kept on the server (the summary others read) and the replies to it.
/// </summary>
public class AsyncSaveData
{
    public AsyncSaveData()
    {
        BriviTecMultiplayer.OnGetUserSavedDataSuccessEvent += OnGetSuccess;
        BriviTecMultiplayer.OnGetUserSavedDataFailureEvent += OnGetFailure;
        BriviTecMultiplayer.OnUpdateUserSavedDataSuccessEvent += OnUpdateSuccess;
        BriviTecMultiplayer.OnUpdateUserSavedDataFailureEvent += OnUpdateFailure;
    }

    public void GetuserGameData(string userName, string key, string tag)
    {
        // No version is given, and a null userName falls back to the logged-in player inside
        // BriviTecMultiplayer.GetUserSavedData.
        BriviTecMultiplayer.Instance.GetUserSavedData(new List<string> { key }, null, tag, userName);
    }

    public void UpdatePlayerGameData(string tag, string data)
    {
        // Always writes to the logged-in player under the key "summary", so data must hold the
        // whole summary text.
        BriviTecMultiplayer.Instance.UpdateUserSavedData(new Dictionary<string, string> { { "summary", data } }, tag);
    }

    void OnGetSuccess(RG_User user, Dictionary<string, string> data, string version, string tag)
    {
        if (AsyncMessageManager.GetUserSaveDataSuccessEvent != null) AsyncMessageManager.GetUserSaveDataSuccessEvent(user, data, version, tag);
    }

    void OnGetFailure(int code, string msg, string tag)
    {
        // The error code is dropped; the screens get only the message and the tag.
        if (AsyncMessageManager.GetUserSaveDataFailureEvent != null)
            AsyncMessageManager.GetUserSaveDataFailureEvent(msg, tag);
    }
    void OnUpdateSuccess(string userName, string tag)
    {
        if (AsyncMessageManager.UpdateUserSaveDataSuccessEvent != null)
            AsyncMessageManager.UpdateUserSaveDataSuccessEvent(userName, tag);
    }
    void OnUpdateFailure(int code, string msg, string tag)
    {
        if (AsyncMessageManager.UpdateUserSaveDataFailureEvent != null)
            AsyncMessageManager.UpdateUserSaveDataFailureEvent(msg, tag);
    }

    public void UnSubscribeListener()
    {
        BriviTecMultiplayer.OnGetUserSavedDataSuccessEvent -= OnGetSuccess;
        BriviTecMultiplayer.OnGetUserSavedDataFailureEvent -= OnGetFailure;
        BriviTecMultiplayer.OnUpdateUserSavedDataSuccessEvent -= OnUpdateSuccess;
        BriviTecMultiplayer.OnUpdateUserSavedDataFailureEvent -= OnUpdateFailure;
    }
}
