/*
 * Finds and tracks a PvP opponent on top of BriviTecMultiplayer, which answers requests through
 * static success and failure events that are each forwarded to AsyncMessageManager. A fetched user
 * list is cached and consumed front to back. Repeated FindMatch calls step through the cached
 * candidates and go back to the server only when the list runs out or the tag is "rivals". Session
 * sends and session-log fetches follow the same request-then-event pattern. A separate path picks
 * one named user as opponent by chaining a profile request and a profile-score request.
 */
using System.Collections.Generic;
using BriviTec;
using UnityEngine;

public class AsyncMatchMaking : IAsyncListener
{
	public const string TagPvPRivals = "pvpsession";
	private RG_User _currentOpponent;

	private List<RG_User> OpponentList = new List<RG_User>();
	public RG_Session currentSession;
	public List<RG_Session> sessionList;


    /// <summary>
    /// Subscribing here means the static events hold a reference to this instance until
    /// UnSubscribeListener is called, so an instance no longer in use still receives and handles
    /// callbacks.
    /// </summary>
    public AsyncMatchMaking()
    {
        SubscribeListener();
    }
    public string callTag
    {
        get { return "MatchMaking"; }
    }
	public RG_User CurrentOpponent {
		get {
			return _currentOpponent;
		}
	}
	public void SubscribeListener() {
		BriviTecMultiplayer.OnGetUsersSuccessEvent += OnGetUsersSuccessEvent;
		BriviTecMultiplayer.OnGetUsersFailureEvent += OnGetUsersFailureEvent;
		BriviTecMultiplayer.OnOpponentSelectedSuccessEvent += OnOpponentSelectedSuccessEvent;
		BriviTecMultiplayer.OnOpponentSelectedFailureEvent += OnOpponentSelectedFailureEvent;
        BriviTecMultiplayer.OnGetSessionsSuccessEvent += OnGetSessionsSuccessEvent;
        BriviTecMultiplayer.OnGetSessionsFailureEvent += OnGetSessionsFailureEvent;
        BriviTecMultiplayer.OnSendSessionSuccessEvent += OnSendSessionSuccessEvent;
        BriviTecMultiplayer.OnSendSessionFailureEvent += OnSendSessionFailureEvent;

    }

    

    /// <summary>
    /// Must remove exactly the handlers added in SubscribeListener; any handler left attached keeps
    /// this object reachable from the static events.
    /// </summary>
    public void UnSubscribeListener()
    {
		BriviTecMultiplayer.OnGetUsersSuccessEvent -= OnGetUsersSuccessEvent;
		BriviTecMultiplayer.OnGetUsersFailureEvent -= OnGetUsersFailureEvent;
		BriviTecMultiplayer.OnOpponentSelectedSuccessEvent -= OnOpponentSelectedSuccessEvent;
		BriviTecMultiplayer.OnOpponentSelectedFailureEvent -= OnOpponentSelectedFailureEvent;
        BriviTecMultiplayer.OnGetSessionsSuccessEvent -= OnGetSessionsSuccessEvent;
        BriviTecMultiplayer.OnGetSessionsFailureEvent -= OnGetSessionsFailureEvent;
        BriviTecMultiplayer.OnSendSessionSuccessEvent -= OnSendSessionSuccessEvent;
        BriviTecMultiplayer.OnSendSessionFailureEvent -= OnSendSessionFailureEvent;
    }
	#region BriviTec_Service_Listeners

	// ---------------------------------------------------------- Match Making
	//---this will call after the list of users find is complete
	private void OnGetUsersSuccessEvent(List<RG_User> listOfusers,string tag) {
		// A null or empty result is reported as a success with a null opponent, not as a failure,
		// and it leaves the previous cache and current opponent untouched.
		if (listOfusers == null || listOfusers.Count <= 0) {
            AsyncMessageManager.OnMatchMakingSuccess(null,tag);
		} else {
			// The received list replaces the cache and its first entry becomes the opponent;
			// GetOpponent later removes entries from this same list.
			OpponentList = listOfusers;
            _currentOpponent = OpponentList[0];
			if (_currentOpponent!=null) {
				Debug.Log( " _currentOpponent Name= "+_currentOpponent.userName);
			} else {
				Debug.LogError(" Opponent Not Found!");
			}
            AsyncMessageManager.OnMatchMakingSuccess(_currentOpponent,tag);

        }

	}
	private void OnGetUsersFailureEvent(int err, string errmsg, string tag) {
        AsyncMessageManager.OnMatchMakingFailure(errmsg, tag);
    }

    private void OnOpponentSelectedSuccessEvent(RG_Session session, RG_User user, string tag)
    {
        currentSession = session;
        _currentOpponent = user;
        AsyncMessageManager.OnSelectOpponent(currentSession);
    }

    private void OnOpponentSelectedFailureEvent(int err, string errmsg, string tag)
    {
        
    }
    /// <summary>
    /// Example: with a cached list [A, B, C] and A current, any tag other than "rivals" moves to B
    /// without a server request, while "rivals" always asks the server for up to limit users.
    /// </summary>
    public void FindMatch(int limit = 5, Dictionary<string, string> customQueries = null, string tag = null) {
		// to find new opponent
		if(tag == "rivals" || OpponentList==null || OpponentList.Count == 0) {
			BriviTecMultiplayer.Instance.GetUsers(limit, customQueries, tag);
		} else {
            GetOpponent(limit, customQueries, tag);
        }
		
	}
	/// <summary>
	/// Drops the current opponent and promotes the next cached one. If the list is then empty,
	/// FindMatch sees Count 0 and requests new users, so the recursion ends after one step.
	/// </summary>
	public void GetOpponent(int limit, Dictionary<string, string> customQueries, string tag) {
		// to remove current oppenent
		if (_currentOpponent != null) {
            OpponentList.Remove(_currentOpponent);
        }

        if (OpponentList.Count > 0)
        {
            _currentOpponent = OpponentList[0];
            AsyncMessageManager.OnMatchMakingSuccess(_currentOpponent, tag);
        }
        else
        {
            OpponentList.Clear();
            FindMatch(limit, customQueries,tag); // find New Opponent
        }
    }
    /// <summary>
    /// The opponent is cleared only when the list has entries, so with an empty list a non-null
    /// current opponent is kept.
    /// </summary>
    public void RemoveCurrentOpponentUserInList()
    {
        if (OpponentList != null && OpponentList.Count > 0)
        {
            if (_currentOpponent != null)
            {
                OpponentList.Remove(_currentOpponent);
                _currentOpponent = null;
            }
        }
    }
    public void ClearOpponentUserList()
    {
        if (OpponentList != null)
        {
            OpponentList.Clear();
        }
    }
    public void TakeRevenge(RG_Session revenge, bool revengeLoop = false, string tag=null) {
		BriviTecMultiplayer.Instance.TakeRevenge(revenge, revengeLoop,tag);

	}


	#endregion

	#region BriviTec_SendSessions_Handling
	/// <summary>
	/// Any tag other than pvpsession makes this a no-op, and no event follows.
	/// </summary>
	public void SendCurrentSession(string tag) {
		// to save the current session
		if (tag == TagPvPRivals) {
			BriviTecMultiplayer.Instance.SendSession(currentSession, tag);
		}
	}
    private void OnGetSessionsSuccessEvent(RG_Sessions sessions, List<RG_Session> recentSessions, string tag) {
		// Only the sessions' own list is stored and forwarded; recentSessions is not read.
		sessionList = sessions.sessionList;


        AsyncMessageManager.OnGetMatchLogsSuccess(sessionList, tag);
    }
    private void OnGetSessionsFailureEvent(int errorCode, string errorMsg, string tag) {
        AsyncMessageManager.OnGetMatchLogsFailure(errorMsg,tag);
	}

	private void OnSendSessionSuccessEvent(RG_Session session, int list, string tag) {
		// After a successful pvpsession send, the opponent is dropped from the cache, so the next
		// FindMatch moves on to another candidate.
		if (tag == TagPvPRivals) {

            AsyncMessageManager.OnSendsessionSuccess(true,tag);
            RemoveCurrentOpponentUserInList();

        }

    }

    private void OnSendSessionFailureEvent(int err, string errmsg, string tag) {
		if (tag == TagPvPRivals) {
            AsyncMessageManager.OnSendsessionFailure(errmsg, tag);
        }
	}


	#endregion



    #region HackMmmoRPG



    public const string Hack_Tag = "GET_MATCHMAKING_HACK";
    private string _hackUserName;

    /// <summary>
    /// The handler is attached before the request, so a reply raised during GetProfile is still
    /// caught; it detaches itself on the first matching reply.
    /// </summary>
    public void FindMatch_Hack(string userName)
    {
        BriviTecMultiplayer.OnGetProfileSuccessEvent += OnGetProfileSuccessEvent;
        _hackUserName = userName;
        BriviTecMultiplayer.Instance.GetProfile(userName,Hack_Tag);
    }

    private void OnGetProfileSuccessEvent(RG_User user, string tag)
    {
        // Contains rather than equality also matches tags that embed Hack_Tag. The user may be
        // null, in which case the stored user name is used for the score request.
        if (tag.Contains(Hack_Tag))
        {
            BriviTecMultiplayer.OnGetProfileSuccessEvent -= OnGetProfileSuccessEvent;
            _currentOpponent = user;
            AsyncMessageManager.GetProfileScoresSuccessEvent += SelectHAckOpponent;
            AsyncGameManager.GetInstance.asyncProfileScores.GetProfileScores(user != null ? user.userName : _hackUserName,Hack_Tag);
        }
    }

    public void SelectHAckOpponent(RG_ProfileScores scores, string tag)
    {
        if (tag == Hack_Tag)
        {
            // With no profile, the opponent is built from the scores alone; "" + scores.userName
            // turns a null name into an empty string.
            if (_currentOpponent == null)
            {
                _currentOpponent = new RG_User();
                _currentOpponent.userName = "" + scores.userName;
                _currentOpponent.name = BriviTecMultiplayer.GetName(_currentOpponent.userName, _currentOpponent.firstName, _currentOpponent.lastName, _currentOpponent.email);
                _currentOpponent.profileScores = scores;
                _currentOpponent.profileScores.userName = "" + scores.userName;
                _currentOpponent.profileScores.name = BriviTecMultiplayer.GetName(_currentOpponent.userName, _currentOpponent.firstName, _currentOpponent.lastName, _currentOpponent.email);
            }
            else
            {
                _currentOpponent.profileScores = scores;
            }
            // Detaching here makes the score handler one-shot, like the profile handler, so later
            // score replies do not reselect an opponent.
            AsyncMessageManager.GetProfileScoresSuccessEvent -= SelectHAckOpponent;


            AsyncMessageManager.OnMatchMakingSuccess(_currentOpponent, Hack_Tag);
        }
    }

    #endregion
}
