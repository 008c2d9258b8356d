/*
 * Writes the player's level, xp and trophies to the server and reads another player's scores back,
 * relaying the results to AsyncMessageManager's events. Reads share the general profile reply, so
 * GetProfileScores prefixes the caller's tag with SCORES_TAG and OnProfile accepts only replies
 * carrying that prefix. OnProfile strips the prefix before passing the tag on. UnSubscribeListener
 * removes the three handlers the constructor adds.
 */
using System.Collections.Generic;
using BriviTec;

/// <summary>
/// The player's level, xp and trophies on the server, and reading another player's scores.
/// </summary>
public class AsyncProfileScores
{
    const string SCORES_TAG = "PROFILE_SCORES";

    public AsyncProfileScores()
    {
        BriviTecMultiplayer.OnUpdateProfileScoresSuccessEvent += OnUpdated;
        BriviTecMultiplayer.OnUpdateProfileScoresFailureEvent += OnUpdateFailed;
        BriviTecMultiplayer.OnGetProfileSuccessEvent += OnProfile;
    }

    // A negative trophy count leaves the trophies (rank) as they are.
    public void UpdatePlayerProfileScores(string userName, int level, long xp, long trophies, string tag)
    {
        // Example: level 5, xp 1200 and trophies -1 send only level "5" and xp "1200"; trophies 30
        // also adds rank "30".
        Dictionary<string, string> scores = new Dictionary<string, string> { { "level", level.ToString() }, { "xp", xp.ToString() } };
        if (trophies >= 0) scores.Add("rank", trophies.ToString());
        // A null or empty userName falls back to the logged-in player, and no league id is sent.
        BriviTecMultiplayer.Instance.UpdateProfileScores(string.IsNullOrEmpty(userName) ? BriviTecMultiplayer.UserName : userName, scores, null, tag);
    }

    public void GetProfileScores(string userName, string tag)
    {
        BriviTecMultiplayer.Instance.GetProfile(userName, SCORES_TAG + tag);
    }

    void OnProfile(RG_User user, string tag)
    {
        // A request tagged "abc" travels as PROFILE_SCORESabc and reaches the screen as abc.
        if (tag == null || !tag.StartsWith(SCORES_TAG)) return;
        if (AsyncMessageManager.GetProfileScoresSuccessEvent != null) AsyncMessageManager.GetProfileScoresSuccessEvent(user.profileScores, tag.Substring(SCORES_TAG.Length));
    }

    void OnUpdated(RG_ProfileScores scores, string tag)
    {
        if (AsyncMessageManager.UpdateProfileScoresSuccessEvent != null)
            AsyncMessageManager.UpdateProfileScoresSuccessEvent(true, tag);
    }
    void OnUpdateFailed(int code, string msg, string tag)
    {
        if (AsyncMessageManager.UpdateProfileScoresFailureEvent != null)
            AsyncMessageManager.UpdateProfileScoresFailureEvent(msg, tag);
    }

    public void UnSubscribeListener()
    {
        BriviTecMultiplayer.OnUpdateProfileScoresSuccessEvent -= OnUpdated;
        BriviTecMultiplayer.OnUpdateProfileScoresFailureEvent -= OnUpdateFailed;
        BriviTecMultiplayer.OnGetProfileSuccessEvent -= OnProfile;
    }
}
