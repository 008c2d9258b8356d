/*
 * Tracks the player's alliance rival event for the current clan by reacting to callbacks from the
 * multiplayer service. The constructor attaches handlers to static events on BriviTecMultiplayer
 * and AllianceRivalData, and the finalizer detaches them. Rival history comes from the clan's
 * saved "RivalData" entry, a pipe-separated record of league id, segment id, leaderboard name and
 * result limit. That record drives global score requests, whose replies come back tagged
 * "RivalData" or "RivalCompleted" and are stored in RivalHistory. A league group reply records the
 * participated event id and may set the clan's x1 profile score. CrossCheckDefenders clears saved
 * defenders and resets x1 once the event is no longer running.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using BriviTec;

public class AllianceSquadManager
{	
	public const string Tag_AllianceSquadLock = "AllianceSquadLock";
	public const string Tag_AllianceParticipateLock = "AllianceParticipateLock";
	public const string serverKey = "allianceSquadData";
	public const string SquadIncomeClaimkey = "SquadIncomeClaimkey";
	public const string SquadIncomeCollectedkey = "SquadIncomeCollectedkey";
	public string prevOpponentClanName;
	#region PROPERTIES
	/// <summary>
	/// Wraps participatedEventID, which OnGetLeagueGroupSuccessEvent also overwrites with the
	/// selected event's league id; Reset leaves it untouched.
	/// </summary>
	public string ParticipationEventId {
		get {
			return participatedEventID;
		}
		set {
			participatedEventID = value;
		}
	}

	/// <summary>
	/// Static, so every instance shares it; only Initialize sets it to true, and only after passing
	/// its guards, while Reset does not clear it.
	/// </summary>
	public static bool IsReady {
		get {
			return _isReady;
		}
	}

	string participatedEventID = string.Empty;
	public AllianceSquadManager() {
		participatedEventID = string.Empty;
		SelectedEvent = null;		
		// These are static events, so this instance receives every callback the service raises;
		// handlers that care about one particular request filter on the tag string they are given.
		BriviTecMultiplayer.OnGetGlobalGameScoresSuccessEvent += OnGetGlobalGameScoresSuccessEvent;
		BriviTecMultiplayer.OnClanJoinedLeagueGroup += OnClanJoinedLeagueGroup;
		BriviTecMultiplayer.OnGetLeagueGroupSuccessEvent += OnGetLeagueGroupSuccessEvent;
		BriviTecMultiplayer.OnGetLeagueGroupFailureEvent += OnGetLeagueGroupFailureEvent;
		BriviTecMultiplayer.OnLeaguesCompletedEvent += OnLeaguesCompletedEvent;		
		BriviTecMultiplayer.OnGetClanSavedDataSuccessEvent += OnGetClanSavedDataSuccessEvent;
		BriviTecMultiplayer.OnGetClanSavedDataFailureEvent += OnGetClanSavedDataFailureEvent;
		BriviTecMultiplayer.OnUpdateClanSavedDataSuccessEvent += OnUpdateClanSavedDataSuccessEvent;
		BriviTecMultiplayer.OnUpdateClanSavedDataFailureEvent += OnUpdateClanSavedDataFailureEvent;
		BriviTecMultiplayer.OnLeaveClanSuccessEvent += OnLeaveClanSuccessEvent;
		BriviTecMultiplayer.OnClanAutoJoinedSuccessEvent += OnClanAutoJoinedSuccessEvent;
		BriviTecMultiplayer.OnCreateClanSuccessEvent += OnCreateClanSuccessEvent;
		BriviTecMultiplayer.OnRemoveClanMemberSuccessEvent += OnRemoveClanMemberSuccessEvent;
		BriviTecMultiplayer.OnDeleteClanSuccessEvent += OnDeleteClanSuccessEvent;
		AllianceRivalData.OnAllianceRivalRewarded += OnAllianceRivalRewarded;
		AllianceRivalData.OnAllianceRivalEventCompleted += OnAllianceRivalEventCompleted;
		BriviTecMultiplayer.OnLeagueStatusChangedEvent += OnLeagueStatusChangedEvent;
	}

	/// <summary>
	/// Detaches exactly the handlers the constructor attached; when a subscription is added or
	/// removed, both lists must change together.
	/// </summary>
	~AllianceSquadManager(){
		BriviTecMultiplayer.OnGetGlobalGameScoresSuccessEvent -= OnGetGlobalGameScoresSuccessEvent;
		BriviTecMultiplayer.OnClanJoinedLeagueGroup -= OnClanJoinedLeagueGroup;
		BriviTecMultiplayer.OnGetLeagueGroupSuccessEvent -= OnGetLeagueGroupSuccessEvent;
		BriviTecMultiplayer.OnGetLeagueGroupFailureEvent -= OnGetLeagueGroupFailureEvent;
		BriviTecMultiplayer.OnLeaguesCompletedEvent -= OnLeaguesCompletedEvent;
		BriviTecMultiplayer.OnGetClanSavedDataSuccessEvent -= OnGetClanSavedDataSuccessEvent;
		BriviTecMultiplayer.OnGetClanSavedDataFailureEvent -= OnGetClanSavedDataFailureEvent;
		BriviTecMultiplayer.OnUpdateClanSavedDataSuccessEvent -= OnUpdateClanSavedDataSuccessEvent;
		BriviTecMultiplayer.OnUpdateClanSavedDataFailureEvent -= OnUpdateClanSavedDataFailureEvent;
		BriviTecMultiplayer.OnLeaveClanSuccessEvent -= OnLeaveClanSuccessEvent;
		BriviTecMultiplayer.OnClanAutoJoinedSuccessEvent -= OnClanAutoJoinedSuccessEvent;
		BriviTecMultiplayer.OnCreateClanSuccessEvent -= OnCreateClanSuccessEvent;
		BriviTecMultiplayer.OnRemoveClanMemberSuccessEvent -= OnRemoveClanMemberSuccessEvent;
		BriviTecMultiplayer.OnDeleteClanSuccessEvent -= OnDeleteClanSuccessEvent;
		AllianceRivalData.OnAllianceRivalRewarded -= OnAllianceRivalRewarded;
		AllianceRivalData.OnAllianceRivalEventCompleted -= OnAllianceRivalEventCompleted;
		BriviTecMultiplayer.OnLeagueStatusChangedEvent -= OnLeagueStatusChangedEvent;
	}
	
	public EventData SelectedEvent { get; private set; }
	public AllianceRivalData RivalData {get;private set;}
	/// <summary>
	/// True as soon as RivalData holds any object, and false again after Reset.
	/// </summary>
	public bool IsParticipatedInRival{
		get{return RivalData != null;}
	}
	public RG_GameScores RivalHistory {get;private set;}
	#endregion

	#region MANUAL BRACKET
	
	/// <summary>
	/// Returns true on every call as written, so Initialize goes straight on to its participation
	/// check.
	/// </summary>
	public bool InitRivalEvent()
	{
		 return true;
	}

	/// <summary>
	/// Parses the saved record as "league|segment|leaderboard|limit"; for example "L7|S3|board|0"
	/// gives limit 10 and requests the top 10 of "board", filtered to clan segment S3, with tag
	/// "RivalData".
	/// </summary>
	void GetRivalHistory(){
		if (BriviTecMultiplayer.Instance.Clan.savedData != null && BriviTecMultiplayer.Instance.Clan.savedData.ContainsKey ("RivalData")) {
			string data = BriviTecMultiplayer.Instance.Clan.savedData ["RivalData"];
			if (!string.IsNullOrEmpty (data)) {
				string[] sep = { "|" };
				string[] asdata = data.Split (sep, StringSplitOptions.None);
				if (asdata != null && asdata.Length >= 4) {
					string lid = asdata [0];
					string segid = asdata [1];
					string re = asdata [2];
					// An empty or non-numeric fourth field makes Convert.ToInt32 throw
					// FormatException; zero or a negative value falls back to 10 below.
					int limit = Convert.ToInt32 (asdata[3]);
					if( limit <= 0)
						limit = 10;
					if (!string.IsNullOrEmpty(segid) && !string.IsNullOrEmpty(re)){
						Dictionary<string, string> data2 = new Dictionary<string, string>();
						data2.Add("user.groups.clan.segment.segment_id",segid);
						BriviTecMultiplayer.Instance.GetGlobalGameScores (re, limit, data2, "RivalData");
					}
				}
			}			
		}
	}

	/// <summary>
	/// Only triggers setup when no event is selected yet; it is a no-op once SelectedEvent is set.
	/// </summary>
	public void Participate(){		
		if (SelectedEvent == null) 	
			InitRivalEvent ();		
	}

	#endregion


	#region LEADERBOARD
	public void GetLeaderboards(string tag = null){

	}

	bool UpdateRivalData(){
		
		return false;
	}
	#endregion

	#region EVENTS
	void OnClanJoinedLeagueGroup(RG_League league){
		
	}

	/// <summary>
	/// Handles only clan-based groups; for other groups, or a null group, nothing happens.
	/// </summary>
	void OnGetLeagueGroupSuccessEvent(RG_LeagueGroup groupInfo, RG_League league, string tag){
		if (groupInfo != null && groupInfo.bIsClanBased) {
			if (BriviTecMultiplayer.Instance.CurrentPlayer.HasJoinedClan){
				// x1 acts as the clan's marker of the league it joined: it is written here only
				// while it is zero or below, and CrossCheckDefenders resets it to "0".
				if (BriviTecMultiplayer.Instance.Clan.profileScores.x1 <= 0){
					Dictionary<string, string> profileScores = new Dictionary<string, string>();
					profileScores.Add("x1", league.id);
					BriviTecMultiplayer.Instance.UpdateClanProfileScores(BriviTecMultiplayer.UserName, profileScores, null, tag);
				}
				UpdateRivalData ();
			}
			if (SelectedEvent != null) {
				bool isNew = false;
				// If the stored id is empty or differs from the selected league (say "L6" stored
				// while "L7" is selected), the id becomes "L7" and isNew is true; a matching id
				// leaves both unchanged.
				if (!string.IsNullOrEmpty (participatedEventID)) {
					if (participatedEventID != SelectedEvent.league.id) {
						string last_eventid = participatedEventID;
						
						isNew = true;
						participatedEventID = SelectedEvent.league.id;
					}
				} else {
					participatedEventID = SelectedEvent.league.id;
					isNew = true;
				}
				if (isNew) {
					
					
				}
				GetLeaderboards ();
			} 
			else{
				// With no selected event, falls back to Initialize, which can request the league
				// group again under the tag "AlreadyParticipated".
				Initialize();
			}
		}
	}

	void OnGetLeagueGroupFailureEvent(int errorCode, string msg, string tag){
		
	}

	/// <summary>
	/// Ignored for players outside a clan or when no league completed.
	/// </summary>
	void OnLeaguesCompletedEvent(RG_Leagues leagues, List<RG_League> completed, string tag){
		if (!BriviTecMultiplayer.Instance.CurrentPlayer.HasJoinedClan)
			return;
		if (completed != null && completed.Count > 0) {
			if (BriviTecMultiplayer.Instance.Clan.savedData != null && BriviTecMultiplayer.Instance.Clan.savedData.ContainsKey ("RivalData")) {
				string data = BriviTecMultiplayer.Instance.Clan.savedData ["RivalData"];
				if (!string.IsNullOrEmpty (data)) {
					string[] sep = { "|" };
					string[] asdata = data.Split (sep, StringSplitOptions.None);
					if (asdata != null && asdata.Length >= 4) {
						string lid = asdata [0];
						string segid = asdata [1];
						string re = asdata [2];
						int limit = Convert.ToInt32 (asdata[3]);
						if( limit <= 0)
							limit = 10;
						if (!string.IsNullOrEmpty(segid) && !string.IsNullOrEmpty(re)){
							// If the saved record's league is among those just completed, the
							// final standings are fetched under "RivalCompleted". Otherwise the
							// clan's saved data is refetched, because the local copy may be stale.
							RG_League completedLeague = completed.Find(x=>x.id == lid);
							if(completedLeague != null){
								Dictionary<string, string> data2 = new Dictionary<string, string>();
								data2.Add("user.groups.clan.segment.segment_id", segid);
								BriviTecMultiplayer.Instance.GetGlobalGameScores (re, limit, data2, "RivalCompleted");
							}else{
								string tag2 = "RivalData";
								BriviTecMultiplayer.Instance.GetClanSavedData(BriviTecMultiplayer.Instance.Clan, BriviTecMultiplayer.Instance.CurrentPlayer.CreateUser(), null, tag2);
							}
						}
					}
				}			
			}
		}
	}
	
	void OnAllianceRivalEventCompleted(EventData eventData, AllianceRivalData rivalData){
		CrossCheckDefenders ();
		AutoNavigate ();
	}
	
	/// <summary>
	/// Checks the selected event's own Status rather than the status argument, and reacts only when
	/// the changed league is the selected one.
	/// </summary>
	void OnLeagueStatusChangedEvent(RG_League league, BriviTecMultiplayer.RG_LeagueStatus prev, BriviTecMultiplayer.RG_LeagueStatus status, string tag){
		if (SelectedEvent != null && SelectedEvent.league.id == league.id) {
			if (SelectedEvent.Status == BriviTecMultiplayer.RG_LeagueStatus.Completed) {
				CrossCheckDefenders ();
				AutoNavigate ();
				GetRivalHistory();
			} else if (SelectedEvent.Status == BriviTecMultiplayer.RG_LeagueStatus.Started && !SelectedEvent.league.IsEligible) {
				BriviTecMultiplayer.Instance.GetRunningLeagues_RG ();
			}
		}
	}
	
	void OnEventsAdded(){		
		if (SelectedEvent == null)
			InitRivalEvent ();			
	}
	
	void OnEventManagerInitialized(){	
	}

	void OnAllianceRivalRewarded(AllianceRivalData rivalData){
		CrossCheckDefenders ();
		AutoNavigate ();
	}
	
	void OnGetGlobalGameScoresSuccessEvent(RG_GameScores gameScores, string tag){
		// && binds tighter than ||, so this reads as (non-empty and "RivalData") or
		// "RivalCompleted"; both tags store the scores as RivalHistory.
		if (!string.IsNullOrEmpty (tag) && tag == "RivalData" || tag == "RivalCompleted") {
			RivalHistory = gameScores;
			if(tag == "RivalCompleted"){
				// Assumes global holds at least one entry. The body has two forms: a rank of 1
				// gives the player-won text, and any other rank names the leader as well as the
				// player's rank and score.
				string winMsgTitle = string.Format(ScriptLocalization.Get("k_WIN_MSG_TITLE"), gameScores.global[0].name);
				string winMsgBody = string.Empty;
				if (gameScores.you.rank == 1){
					winMsgBody = string.Format(ScriptLocalization.Get("k_WIN_MSG_BODY_USER"), gameScores.you.name, gameScores.you.score);
				}
				else{
					winMsgBody = string.Format(ScriptLocalization.Get("k_WIN_MSG_BODY"), gameScores.global[0].name, gameScores.global[0].score, gameScores.you.name, gameScores.you.rank, gameScores.you.score);
				}
				
				// Raised only when a subscriber exists, so the inbox can refresh after a completed
				// rival.
				if (EventManager.OnInboxRewardsAdded != null)
					EventManager.OnInboxRewardsAdded ();
			}
		}
	}

	void SendRivalData(){
	}	

	
	/// <summary>
	/// On the "RivalCompleted" path, the record is read from
	/// BriviTecMultiplayer.Instance.Clan.savedData rather than from the clanSavedData argument.
	/// </summary>
	void OnGetClanSavedDataSuccessEvent(RG_Clan clan, Dictionary<string, string> clanSavedData, string tag){
		if (!string.IsNullOrEmpty (tag)) {
			if (tag == "RivalParticipation") {
				SendRivalData ();
			} else if (tag == "RivalCompleted") {
				if (BriviTecMultiplayer.Instance.Clan.savedData != null && BriviTecMultiplayer.Instance.Clan.savedData.ContainsKey ("RivalData")) {
					string data = BriviTecMultiplayer.Instance.Clan.savedData ["RivalData"];
					if (!string.IsNullOrEmpty (data)) {
						string[] sep = { "|" };
						string[] asdata = data.Split (sep, StringSplitOptions.None);
						if (asdata != null && asdata.Length >= 4) {
							string lid = asdata [0];
							string segid = asdata [1];
							string re = asdata [2];
							int limit = Convert.ToInt32 (asdata[3]);
							if (limit <= 0)
								limit = 10;
							if (!string.IsNullOrEmpty (segid) && !string.IsNullOrEmpty (re)) {								
								EventData completedLeague = null;
								if(completedLeague != null){
									Dictionary<string, string> data2 = new Dictionary<string, string>();
									data2.Add("user.groups.clan.segment.segment_id",segid);
									BriviTecMultiplayer.Instance.GetGlobalGameScores (re, limit, data2, "RivalCompleted");
								}								
							}
						}
					}			
				}
			}
		}
	}
	
	/// <summary>
	/// A failed fetch tagged "RivalParticipation" still calls SendRivalData, so sending goes ahead
	/// whether or not the fetch succeeded.
	/// </summary>
	void OnGetClanSavedDataFailureEvent(int errorCode, string msg, string tag){
		if (!string.IsNullOrEmpty (tag) && tag == "RivalParticipation") {
			SendRivalData();
		}
	}
	
	void OnUpdateClanSavedDataSuccessEvent(RG_Clan clan, Dictionary<string, string> clanSavedData, string tag){
	
	}
	
	void OnUpdateClanSavedDataFailureEvent(int errorCode, string msg, string tag){
		
	}
	
	void OnLeaveClanSuccessEvent(string tag){
		
	}
	
	void OnRemoveClanMemberSuccessEvent(RG_User user, string tag){
		
	}
	
	void OnDeleteClanSuccessEvent(string clanName, string clanID, string tag){
		
	}
	
	void OnClanAutoJoinedSuccessEvent(RG_Clan clan, string tag){
		
	}
	
	void OnCreateClanSuccessEvent(RG_Clan clan, string tag){
		
	}
	#endregion

	public void AutoNavigate(){
		
	}

	/// <summary>
	/// Cleanup runs when any of these holds: no rival data, no selected event, an event not in
	/// Started, or a player outside a clan. It then clears the defenders only if a character list
	/// exists.
	/// </summary>
	public void CrossCheckDefenders(){
		if (RivalData == null || SelectedEvent == null || SelectedEvent.Status != BriviTecMultiplayer.RG_LeagueStatus.Started || !BriviTecMultiplayer.Instance.CurrentPlayer.HasJoinedClan) {
			//Rival Expired //Or Completed
			if( RivalData != null && RivalData.IsCharacterListAvailable){
				RivalData.characterDataList.Clear ();
				// Saves with true after clearing, whereas the refresh methods below save with
				// false.
				RivalData.Save (true);
				// Resets the league marker only when it is positive, which pairs with the write in
				// OnGetLeagueGroupSuccessEvent.
				if (BriviTecMultiplayer.Instance.Clan.profileScores.x1 > 0){
					Dictionary<string, string> profileScores = new Dictionary<string, string>();
					profileScores.Add("x1", "0");
					BriviTecMultiplayer.Instance.UpdateClanProfileScores(BriviTecMultiplayer.UserName, profileScores, null, null);
				}
			}
		} else {
			
		}
	}

	public void OnQuittingOpponent(){
	}
	
	public Dictionary<string, object> Pack(){
		Dictionary<string, object> data = new Dictionary<string, object>();	
		return data;
	}
	
	public void Load(Dictionary<string, object> data){
		if (data != null && data.Count > 0) {
			foreach(var item in data){
				
			}
		}
	}

	public void Init(Dictionary<string, object> data){
	
	}

									
	/// <summary>
	/// Each guard returns before _isReady is set, so IsReady stays false until a clan member passes
	/// all three checks.
	/// </summary>
	public void Initialize(){
		if (BriviTecMultiplayer.Instance == null)
			return;
		if (BriviTecMultiplayer.Instance.CurrentPlayer == null)
			return;
		if (!BriviTecMultiplayer.Instance.CurrentPlayer.HasJoinedClan)
			return;
		if (InitRivalEvent ()){
			// The league group request's reply arrives in OnGetLeagueGroupSuccessEvent tagged
			// "AlreadyParticipated"; it is only sent when RivalData exists.
			if(IsParticipatedInRival)
				BriviTecMultiplayer.Instance.GetLeagueGroup(SelectedEvent.league, "AlreadyParticipated");		
		}
		_isReady = true;
	}
	
	/// <summary>
	/// Clears the event, rival data and history, but leaves participatedEventID and the static
	/// ready flag as they are.
	/// </summary>
	public void Reset() {
		SelectedEvent = null;
		RivalData = null;
		RivalHistory = null;
	}

	/// <summary>
	/// Any character upgrade rebuilds the saved defense list through RefreshDefenseCharacters.
	/// </summary>
	void OnCharacterUpgrade(object data, int debitedCards)
	{
		RefreshDefenseCharacters ();	
	}
	public void RefreshDefenseCharacters() {

		// Does nothing until RivalData exists and the UI has finished initializing; otherwise it
		// empties the defender list and saves it with false.
		if (RivalData == null || !UIManager.InitializationComplete) return;

		RivalData.characterDataList.Clear();
		RivalData.Save(false);
	}

	public void RefreshSquadData() {
		// Uses the same guard as RefreshDefenseCharacters; without rival data or a ready UI,
		// nothing is saved.
		if (RivalData == null || !UIManager.InitializationComplete) return;
		List<CharacterData> charList = RivalData.characterDataList;
		if(charList != null)
		{
			bool hasChr = false;
			if(hasChr)
				RivalData.Save(false);
		}
	}
	
	/// <summary>
	/// Backing store for IsReady; being static, it outlives any single manager instance.
	/// </summary>
	private static bool _isReady = false;
}
