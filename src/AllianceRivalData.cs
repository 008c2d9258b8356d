/*
 * Holds one player's state for an alliance rival event: the opponent clan, fight counter, payment
 * flag and character lists, plus fight cost and bonus settings. The constructor seeds league and
 * group info from the EventData, then calls Load. Load reads config keys from a dictionary and the
 * packed '^' string under "data", and marks the event paid when its mode costs nothing. Pack
 * writes that same '^' string back. Save sends the packed JSON to the current player's event data,
 * keyed by leagueID, after optionally firing the reward callback and resetting. LoadRival ties the
 * stored opponent ID to a clan object, building a placeholder and requesting clan info when the
 * league group lacks it.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

using BriviTec;

public class AllianceRivalData
{
	public static Action<AllianceRivalData> OnAllianceRivalProgressionFinished = null;
	/// <summary>
	/// Raised by Save when called with bRewarded, but only if there is a character list or an
	/// active progression.
	/// </summary>
	public static Action<AllianceRivalData> OnAllianceRivalRewarded = null;

	public static Action<EventData, AllianceRivalData> OnAllianceRivalEventCompleted = null;

	private EventData _eventData = null;

	private string oppnName		= string.Empty;
	private string oppnID		= string.Empty;
	private string oppnIconName	= string.Empty;
	private string oppnPrivacy	= string.Empty;
	/// <summary>
	/// League key under which Save stores this object; the packed "data" string can overwrite it on
	/// Load.
	/// </summary>
	public string leagueID		= null;
	/// <summary>
	/// -1 means no progression. IsProgressionAvailable needs it above -1 along with an opponent
	/// name and opponent characters.
	/// </summary>
	private int fight			= -1;
	private int charMin			= 2;
	private int fightMin			= 2;
	private int fightMax			= 8;
	private string groupID		= string.Empty;
	private int groupCount		= 0;
	private float deltaPer		= 0.05f; 
	private float deltaMul		= 2f;	
	private int loopCnt			= 2;
	private int bonus			= 1;

	private int quitCost 								= 0;
	private NorneRex.eCurrency costType 	= NorneRex.eCurrency.None;
	private int cost					 					= -1;
	private int disc_cost				 				= -1;

	public List<CharacterData> characterDataList		= null;
	public List<CharacterData> botCharDataList			= null;
	public List<CharacterData> oppnCharDataList			= null;
	public CharacterData oppnBestDefender				= null;

	private string iconName								= string.Empty;
	private RG_Clan rival								= null;

	public RG_GameScores AllianceGlobalGameScores	{ get; set; }	= null;
	public RG_GameScores AllianceGameScores			{ get; set; }	= null;
	public RG_GameScores MembersGameScores			{ get; set; }	= null;

	private List<int> bonusList							= null;

	private bool bPaid									= false;

	private List<CharacterData> tempAllDefenderList		= null;
	private List<CharacterData> tempFilteredDefenderList	= null;

	public int CharMin							{ get { return charMin; } }
	public int Fight							{ get { return fight; } }
	public string OppnName						{ get { return oppnName; } }
	public string OppnID						{ get { return oppnID; } }
	public int FightBonus						{ get { return bonus; } }
	public int FightMin							{ get { return fightMin; } }
	public int FightMax							{ get { return fightMax; } }

	public string IconName						{ get { return iconName; } }
	public int FightDiscountedCost				{ get { return disc_cost; } }
	public NorneRex.eCurrency FightCostType	{ get { return costType; } }
	public RG_Clan Rival						{ get { return rival; } }

	public string GroupID						{ get { return groupID; } }
	public int GroupCount						{ get { return groupCount; } }

	/// <summary>
	/// Acts only on a real change. Turning it on also sets the event's IsPaidOnce if that is still
	/// false, and saves at once. Turning it off neither saves nor clears IsPaidOnce.
	/// </summary>
	public bool IsPaid				{	get { return bPaid; } 
		set { 
			if (value != bPaid) {
				bPaid = value;
				if (_eventData != null && !_eventData.IsPaidOnce) { _eventData.IsPaidOnce = value; }
				if (value) {
					Save ();
				}
			}
		} 
	}
	public bool IsCharacterListAvailable		{ get { return (characterDataList != null && characterDataList.Count > 0); } }
	public bool IsOppnCharacterListAvailable	{ get { return (oppnCharDataList != null && oppnCharDataList.Count > 0); } }
	
	/// <summary>
	/// True only while an opponent is chosen: fight counter set, opponent name present and at least
	/// one opponent character loaded.
	/// </summary>
	public bool IsProgressionAvailable				{ get { return (fight > -1 && !string.IsNullOrEmpty (oppnName) && oppnCharDataList != null && oppnCharDataList.Count > 0); } }
	/// <summary>
	/// Participation needs both payment and a non-empty own character list.
	/// </summary>
	public bool IsParticipated						{ get { return (IsPaid && IsCharacterListAvailable); } }
		
	/// <summary>
	/// Group ID and count default to empty and zero when the league has no group info. Load may
	/// replace leagueID and groupID from the saved "data" string.
	/// </summary>
	public AllianceRivalData (EventData eventData, Dictionary<string, object> data) {
		
		_eventData				= eventData;
		leagueID				= eventData.league.id;
		
		characterDataList		= new List<CharacterData>();
		oppnCharDataList		= new List<CharacterData>();
		botCharDataList			= new List<CharacterData>();
		oppnBestDefender		= null;
		AllianceGlobalGameScores	= null;
		AllianceGameScores			= null;
		MembersGameScores			= null;
		fight					= -1;
		oppnName				= string.Empty;
		oppnID					= string.Empty;
		oppnIconName			= string.Empty;
		oppnPrivacy				= string.Empty;
		quitCost				= 0;
		groupID					= (eventData.league.groupInfo != null ? eventData.league.groupInfo.id : string.Empty);
		groupCount				= (eventData.league.groupInfo != null ? eventData.league.groupInfo.Count : 0);
		Load (data);
	}
	
	/// <summary>
	/// Builds the save payload. "data" holds ten fields, each followed by '^', in the order
	/// Load(string) reads them. For example league "L1", paid, fight 3 begins "L1^1^3^...". The
	/// trailing '^' yields one extra empty element when split.
	/// </summary>
	public Dictionary<string, object> Pack() {
		
		Dictionary<string, object> rData = new Dictionary<string, object>();

		rData.Add ("data", string.Format("{0}^{1}^{2}^{3}^{4}^{5}^{6}^{7}^{8}^{9}^",
			leagueID, (bPaid ? "1" : "0"), fight, oppnName, oppnID, groupID, oppnIconName, oppnPrivacy, quitCost, bonus));
		
		if (characterDataList != null) {
			string listData = string.Empty;
			foreach (CharacterData data in characterDataList) {
			}
			
			rData.Add ("charList", listData);
		}

		// Opponent data is packed only while a progression is active.
		if (IsProgressionAvailable) {
		}

		return rData;
	}

	/// <summary>
	/// Each config key is applied only when present and non-null, so missing keys keep earlier
	/// values. Numbers go through ToString then Convert, so string and numeric JSON values both
	/// parse.
	/// </summary>
	public void Load (Dictionary<string, object> data) {
		
		if (data != null && data.Count > 0) {
			
			if (data.ContainsKey ("charMin") && data ["charMin"] != null) { charMin = System.Convert.ToInt32 (data ["charMin"].ToString()); }
			if (data.ContainsKey ("fightMin") && data ["fightMin"] != null) { fightMin = System.Convert.ToInt32 (data ["fightMin"].ToString()); }
			if (data.ContainsKey ("fightMax") && data ["fightMax"] != null) { fightMax = System.Convert.ToInt32 (data ["fightMax"].ToString()); }
			if (data.ContainsKey ("deltaPer") && data ["deltaPer"] != null) { deltaPer = System.Convert.ToSingle (data ["deltaPer"].ToString()); }
			if (data.ContainsKey ("deltaMul") && data ["deltaMul"] != null) { deltaMul = System.Convert.ToSingle (data ["deltaMul"].ToString()); }
			if (data.ContainsKey ("loopCnt") && data ["loopCnt"] != null) { loopCnt = System.Convert.ToInt32 (data ["loopCnt"].ToString()); }
			if (data.ContainsKey ("bonus") && data ["bonus"] != null) {
				if (bonusList == null) { bonusList = new List<int>(); }
				// Bonus values per opponent rank are rebuilt from scratch on each load rather than
				// appended.
				bonusList.Clear ();
				string bonusData = data ["bonus"].ToString();
			}
			if (data.ContainsKey ("fightCost") && data ["fightCost"] != null) {
				Dictionary<string, object> fightCost = data ["fightCost"] as Dictionary<string, object>;
				if (fightCost != null) {
					// The currency must name a defined member before it is parsed. Otherwise
					// costType keeps its previous value.
					if (fightCost.ContainsKey ("curr") && fightCost ["curr"] != null && Enum.IsDefined(typeof(NorneRex.eCurrency), fightCost ["curr"])) { costType = (NorneRex.eCurrency)Enum.Parse (typeof(NorneRex.eCurrency), fightCost ["curr"].ToString(), true); }
					if (fightCost.ContainsKey ("qty") && fightCost ["qty"] != null) { cost = System.Convert.ToInt32 (fightCost ["qty"].ToString()); }
					if (fightCost.ContainsKey ("disc_qty") && fightCost ["disc_qty"] != null) { disc_cost = System.Convert.ToInt32 (fightCost ["disc_qty"].ToString()); }
				}
			}
			// The packed state is read after the config keys, so saved values such as bonus
			// override nothing loaded above.
			if (data.ContainsKey ("data") && data ["data"] != null) {
				Load (data ["data"] as string);
			}
			if (data.ContainsKey ("charList") && data ["charList"] != null) {
				string [] charData = (data ["charList"] as string).Split (new char[] { ',' });
				// A list splits on ',' and is processed only when the split gives more than one
				// element. An entry written with a trailing comma, such as "a,", gives two
				// elements.
				if (charData != null && charData.Length > 1) {
					if (characterDataList == null) {
						characterDataList = new List<CharacterData> ();
					}
					characterDataList.Clear ();
					foreach (string characterData in charData) {
						if (!string.IsNullOrEmpty (characterData)) {
							string [] charSubData = characterData.Split (new char[] { '|' });
						}
					}
				}
			}
			if (data.ContainsKey ("botCharList") && data ["botCharList"] != null) {
				string [] charData = (data ["botCharList"] as string).Split (new char[] { ',' });
				if (charData != null && charData.Length > 1) {
					if (botCharDataList == null) {
						botCharDataList = new List<CharacterData> ();
					}
					botCharDataList.Clear ();
					// smod is a per-list counter declared before the loop.
					int smod = 0;
					foreach (string characterData in charData) {
						if (!string.IsNullOrEmpty (characterData)) {
							string [] charSubData = characterData.Split (new char[] { '|' });
						}
					}
				}
			}
			// Opponent-dependent work runs only when seed data arrives. The best defender is
			// computed first, and a rival clan is resolved only if an opponent ID is already
			// known.
			if (data.ContainsKey ("missionSeedData") && data ["missionSeedData"] != null) {
				FindOppnBestDefender ();
				if (_eventData != null && !string.IsNullOrEmpty (oppnID)) {
					LoadRival (_eventData.league.groupInfo);
				}
			}

			if (_eventData != null) {
				iconName = _eventData.modeData.iconName;
				// Payment is forced true when the mode has no currency or costs less than 1, so
				// free events count as paid without calling IsPaid or saving.
				if (!bPaid) {
					if (_eventData.modeData.costType == NorneRex.eCurrency.None || _eventData.modeData.cost < 1) {
						bPaid = true;
					}
				}
			}
		}
	}

	/// <summary>
	/// Needs at least four '^'-separated values. The first six are read in order, and icon,
	/// privacy, quit cost and bonus are read only if the string still has elements, so shorter
	/// strings keep the current or default values.
	/// </summary>
	public void Load (string data) {
		
		if (!string.IsNullOrEmpty (data)) {
			string [] values = data.Split (new char[] { '^' });
			if (values != null && values.Length >= 4) {
				int i = 0;
				leagueID = values [i++];
				// Only the exact text "1" counts as paid. Any other value, including "true", reads
				// as unpaid.
				bPaid = (values [i++] == "1");
				fight = System.Convert.ToInt32 (values [i++]);
				oppnName = values [i++];
				oppnID = values [i++];
				groupID = values [i++];
				if (i < values.Length) { oppnIconName = values [i++]; }
				if (i < values.Length) { oppnPrivacy = values [i++]; }
				if (i < values.Length) { quitCost = System.Convert.ToInt32 (values [i++]); }
				if (i < values.Length) { bonus = System.Convert.ToInt32 (values [i++]); }
			}
		}
	}
	
	/// <summary>
	/// A reward always forces a reset, so the opponent and own character list are cleared before
	/// the payload is packed and saved.
	/// </summary>
	public void Save(bool bReset = false, bool bRewarded = false) {
		// Step #1 - Award artifacts
		// Step #2 - Reset
		if (bRewarded) {
			if (IsCharacterListAvailable || IsProgressionAvailable) {
				if (OnAllianceRivalRewarded != null) { OnAllianceRivalRewarded (this); }
			}
			bReset = true; 
		}
		if (bReset) { Reset (); }
		string json = MiniJSON.Json.Serialize (Pack ());
		// The id passed alongside the JSON is empty.
		string cid = string.Empty;
		
		BriviTecMultiplayer.Instance.CurrentPlayer.UpdateExistingEventsData (leagueID, json, cid, null);
	}
	
	// This needs to happen every time someone fights
	public void UpdateProgress (bool bFightWon) {
		// Without an active opponent nothing is saved.
		if (!IsProgressionAvailable) {
			return;
		}
		Save ();
	}

	private void FindOppnBestDefender() {
		if (oppnCharDataList != null && oppnCharDataList.Count > 0) {
			// Starts from the first opponent character, so an opponent with characters always has
			// a best defender.
			oppnBestDefender = oppnCharDataList [0];
			foreach (CharacterData c in oppnCharDataList) {
			}
		}
	}
	
	private void PopulateOppnCharList (object seedData) {
	}
	
	/// <summary>
	/// Looks up a clan by ID in the event league's group. Returns null for an empty ID, a missing
	/// group or no match.
	/// </summary>
	public RG_Clan GetRival(string clan_id) {
		
		RG_Clan rival = null;

		if (!string.IsNullOrEmpty (clan_id) && _eventData.league.groupInfo != null) {
			rival = _eventData.league.groupInfo.clanList.Find (delegate(RG_Clan x) {
				return (x.id == clan_id);
			});
		}

		return rival;
	}

	public bool SelectOpponent(RG_Clan clan, List<RG_User> members, bool bSave = true) {
		return true;
	}

	private void KeepTheBestOnes(ref List<CharacterData> allDefenderList) {
		if (allDefenderList != null && allDefenderList.Count > 0) {
		}
	}

	/// <summary>
	/// Ranks are 1-based: with bonusList {3,2,1} and the opponent ranked 2, index 1 gives bonus 2.
	/// A rank outside the list, or an opponent missing from the scores, leaves bonus unchanged.
	/// </summary>
	private void RefreshBonus () {
		
		if (bonusList != null && bonusList.Count > 0 && !string.IsNullOrEmpty (OppnID) && AllianceGameScores != null && AllianceGameScores.global != null && AllianceGameScores.global.Count > 0) {
			
			RG_GameScore gs = AllianceGameScores.global.Find (delegate(RG_GameScore obj) {
				return (obj.clanId == OppnID);
			});
			
			if (gs != null) {
				int rank = (int)(gs.rank - 1);
				if (rank >= 0 && rank < bonusList.Count) {
					bonus = bonusList [rank];
				}
			}
		}
	}
	
	/// <summary>
	/// Group ID and count are refreshed whenever the group has a clan list, even with no active
	/// opponent.
	/// </summary>
	public void LoadRival(RG_LeagueGroup group) {
		if (group != null && group.clanList != null) {
			groupID = group.id;
			groupCount = group.Count;
			if (IsProgressionAvailable && !string.IsNullOrEmpty (oppnID)) {
				rival = group.clanList.Find (x => (x.id == oppnID));
				// When the opponent is not in the group, a placeholder clan is built from the
				// stored name and privacy, which defaults to open. Clan info is then requested
				// under a tag that includes the league ID.
				if (rival == null) {
					ClanPrivacy cp = ClanPrivacy.open;
					if (!string.IsNullOrEmpty (oppnPrivacy)) {
						cp = (ClanPrivacy)Enum.Parse (typeof(ClanPrivacy), oppnPrivacy, true);
					}
					rival = RG_Clan.Create (oppnID, oppnName, cp);
					BriviTecMultiplayer.Instance.GetClanInfo (oppnID, "Event_OpponentInfo_" + _eventData.league.id);
				}
			}
		}
	}

	/// <summary>
	/// Accepts a clan only if it matches the current opponent ID during an active progression.
	/// Other clans are ignored.
	/// </summary>
	public void LoadRival(RG_Clan clan) {
		if (clan != null && IsProgressionAvailable && !string.IsNullOrEmpty (oppnID) && clan.id == oppnID) {
			rival = clan;
		}
	}
	
	// Resets the clan
	private void Reset() {
		
		if (characterDataList != null) {
			characterDataList.Clear ();
		}

		ResetProgression ();
	}
	
	/// <summary>
	/// fight returns to -1 and the opponent list is emptied, so IsProgressionAvailable becomes
	/// false afterward.
	/// </summary>
	public void ResetProgression() {
		
		rival = null; fight = -1;
		oppnName = string.Empty;
		oppnID = string.Empty;
		oppnIconName = string.Empty;
		oppnPrivacy = string.Empty;
		quitCost = 0;

		if (oppnCharDataList != null) {
			oppnCharDataList.Clear ();
		}

		oppnBestDefender = null;
	}
	
	/// <summary>
	/// Unlike Reset, this also drops the cost settings and icon, and sets all three character lists
	/// and the score objects to null. It runs from the finalizer.
	/// </summary>
	private void Clear () {

		rival = null;
		costType = NorneRex.eCurrency.None;
		cost = -1; disc_cost = -1; fight = -1;
		oppnName = string.Empty;
		oppnID = string.Empty;
		oppnIconName = string.Empty;
		oppnPrivacy = string.Empty;
		quitCost = 0;
		iconName = string.Empty;

		if (characterDataList != null) {
			characterDataList.Clear ();
			characterDataList = null;
		}

		if (oppnCharDataList != null) {
			oppnCharDataList.Clear ();
			oppnCharDataList = null;
		}

		if (botCharDataList != null) {
			botCharDataList.Clear ();
			botCharDataList = null;
		}

		oppnBestDefender = null;

		AllianceGlobalGameScores = null;
		AllianceGameScores       = null;
		MembersGameScores        = null;
	}
	
	~AllianceRivalData() {
		Clear ();
	}
}
