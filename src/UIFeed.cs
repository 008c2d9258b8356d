using System;
using UnityEngine;
using BriviTec;
using ZalreLia.NewsFeedPlugin;

/// <summary>
/// One tile of the home-screen news feed or of the more-games list. Remote tiles are read with
/// JsonUtility from a news feed entry's callOfAction; the built-in ones are filled in by
/// UIFeedController. Times are in seconds, endTime 0 meaning no end.
/// </summary>
[Serializable]
public class UIFeed
{
    public UIFeedCategory category;
    public UIFeedNavigation navigate;
    public string text, subtext, tag, packname, url, leagueID, eventname;
    public bool showtimer, onetime, showUpcoming, alwayspresents;
    public int position, stayDuration;
    public int xp_min = -1, xp_max = -1;
    public long startTime, endTime, elapsetime;

    [NonSerialized] public Texture banner, thumbnail, preview;
    [NonSerialized] public NewsFeed newFeed;
    [NonSerialized] public RG_League league;

    public bool hasDetails { get { return !string.IsNullOrEmpty(text) || !string.IsNullOrEmpty(subtext); } }

    public bool hasTime { get { return showtimer && TimeLeft > 0; } }

    public string timeLeftTxt { get { return BriviTecMultiplayer.FormattedTime(Math.Max(0, TimeLeft)); } }

    long TimeLeft { get { return endTime - GameManager.TimeInSeconds; } }

    public bool isExpired()
    {
        return endTime > 0 && TimeLeft <= 0;
    }

    /// <summary>
    /// Takes the times of the event running under leagueID. False when no such event is known or
    /// it has ended; leagueChecked tells whether the league was looked up at all.
    /// </summary>
    public bool InitFromLeague(out bool leagueChecked)
    {
        leagueChecked = GameManager.Instance.EventManager != null;
        EventData evt = leagueChecked ? GameManager.Instance.EventManager.GetEventWRTLeagueID(leagueID) : null;
        if (evt == null || evt.league == null || evt.league.endTimeStamp <= GameManager.TimeInSeconds)
            return false;
        league = evt.league;
        startTime = league.startTimeStamp;
        endTime = league.endTimeStamp;
        return true;
    }
}
