/*
 * Models an alliance squad as a list of slots. Members add characters to a slot, and the squad's
 * combat rating is the average of the slots that have a positive rating. AddCharacter and
 * Removecharacter change a slot, then recompute its resultant character and the squad rating. Pack
 * writes seven fields with "44;" after each and slots with "4;", and Load fills only the slots
 * that already exist. Only a player squad owns a SquadIncome and listens to the static coin and
 * claim events, filtering them by its tag.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class AllianceSquadData
{
	public string LockedBy {
		get{
			return _lockedby;
		}
		set{
			_lockedby = value;
		}
	}

	public int CombatRating {
		get {
			return _combatRating;
		}	
		set{
			_combatRating = value;
		}
	}	
	public long LastUpdatedTimeStamp {
		get {
			return _lastUpdatedTimestamp;
		}
		set{
			_lastUpdatedTimestamp = value;
		}
	}
	public string EventId {
		get {
			return _eventid;
		}
		set{
			_eventid = value;
		}
	}
	public string ClanId {
		get{
			return _clanId;
		}
		set{
			_clanId = value;
		}
	}
	public List<SlotData> Slots {
		get{
			return _slots;
		}
	}
	public SquadIncome SquadIncomeObj {
		get{
			return _squadIncome;
		}
	}

	public bool IsPlayer { get; private set;}
	/// <summary>
	/// True when the squad rating is 0 or negative.
	/// </summary>
	public bool IsEmpty{ get { return _combatRating < 1;}}
	public BriviTec.RG_Clan clan {get;set;}

	string _lockedby;
	int _combatRating;
	long _lastUpdatedTimestamp;
	string _eventid;
	string _clanId;
	List<SlotData> _slots;
	SquadIncome _squadIncome;
	string _asSep = "44;";
	string _sSep = "4;";
	

	public AllianceSquadData(bool isPlayer){
		IsPlayer = isPlayer;
		_lockedby = string.Empty;
		_combatRating = 0;
		_lastUpdatedTimestamp = 0;
		_eventid = string.Empty;
		_clanId = string.Empty;
		_slots = new List<SlotData> ();
		// The tag given to SquadIncome is the same string the two handlers compare against, so
		// events for other tags are ignored.
		if (IsPlayer) {			
			_squadIncome = new SquadIncome ("allianceSquadData");
			CoinGeneration.OnCoinsGenerated += OnCoinsGenerated;
			SquadIncome.OnClaimReached += OnClaimReached;
		}
	}

	~AllianceSquadData(){
		Clear ();
		if (IsPlayer) {
			CoinGeneration.OnCoinsGenerated -= OnCoinsGenerated;
			SquadIncome.OnClaimReached -= OnClaimReached;
		}
	}	

	public int GetSquadDefenseWins(){
		return 0;
	}

	public void Clear(){
		if (_slots != null) {
			foreach (SlotData slot in _slots) {
				slot.Clear ();
			}
			_slots.Clear ();
			// After Clear, Slots is null. PackSlots checks for that, but Load, AddCharacter and
			// the lookups index the list directly.
			_slots = null;
		}
	}
	
	public string PackSlots(){
		string data = string.Empty;
		if (_slots != null) {
			for (int i = 0;i < _slots.Count; i++){
				data += string.Format ("{0}{1}", _slots [i].Pack(), _sSep);
			}
		}
		return data;
	}

	public string Pack(){
		// The income field is an empty string for a non-player squad.
		string data = "{0}{1}{2}{3}{4}{5}{6}{7}{8}{9}{10}{11}{12}{13}";
		data = string.Format (data,
						_lockedby, _asSep,
						_combatRating,_asSep,
						_lastUpdatedTimestamp, _asSep,
						PackSlots(),_asSep,
						_eventid,_asSep,
						_clanId,_asSep,
						_squadIncome == null ? string.Empty : _squadIncome.Pack(),_asSep);
		return data;
	}

	public void Load(string data){
		if (string.IsNullOrEmpty (data))
			return;
		
		string[] sep1 = { _asSep };
		string[] asdata = data.Split (sep1, StringSplitOptions.None);
		if (asdata != null) {
			int count = 0;
			_lockedby = asdata[count++];
			_combatRating = Convert.ToInt32 (asdata[count ++]);
			// Packed as long and read back as long.
			_lastUpdatedTimestamp = Convert.ToInt64 (asdata[count ++]);
			string[] sep2 = { _sSep };

			string[] slotdata = asdata [count++].Split (sep2, StringSplitOptions.None);
			if(slotdata != null) {
				// Packed slots are loaded only into slots that already exist. Extra packed entries
				// are ignored, and empty ones leave their slot unchanged.
				for (int i = 0; i < _slots.Count; i++) {
					if (i < slotdata.Length && !string.IsNullOrEmpty (slotdata [i])) {
						_slots[i].Load (slotdata [i]);
					}
				}
			}
			
			_eventid = asdata[count ++];
			// The clan id and the income are optional trailing fields. The income is loaded only
			// when this squad has an income object.
			if (count < asdata.Length)
				_clanId = asdata[count ++];
			if (count < asdata.Length && _squadIncome != null) {
				_squadIncome.Load (asdata [count ++]);
			}
		}
	}

	void OnCoinsGenerated(string tag){
		if (IsPlayer && !string.IsNullOrEmpty (tag) && tag == "allianceSquadData") {
			double sqCoins = GetSquadCoins ();
		}
	}

	void OnClaimReached(string tag){
		if (IsPlayer && !string.IsNullOrEmpty (tag) && tag == "allianceSquadData") {			
			Debug.LogWarning("To show claim btn");			
		}
	}

	public double GetSquadCoins(){
		double coins = 0;
		
		return coins;
	}

	public bool IntiateSquadIncome(){
		double sqCoins = GetSquadCoins ();
		return false;
	}



	public List<eCharacterNames> GetPlayerContribution(string username){
		List<eCharacterNames> charindexes = null;
		foreach (SlotData sdata in Slots) {
			// SingleOrDefault throws if one slot holds two members with the same name. The method
			// returns null, not an empty list, when the user contributed to no slot.
			MemberContribution member = sdata.MemberList.Where (item => item.Name == username).SingleOrDefault();
			if (member != null){
				if (charindexes == null) {
					charindexes = new List<eCharacterNames>();
				}
				charindexes.Add (member.CharId);
			}
		}
		return charindexes;
	}

	public bool IsSlotOwner(string username){
		foreach (SlotData sdata in Slots) {
			if( !string.IsNullOrEmpty (sdata.Ownedby) && sdata.Ownedby == username)
				return true;
		}
		return false;
	}
	
	public List<AllianceCharData> GetAllianceSquadData(){
		List<AllianceCharData> chrs = new List<AllianceCharData> ();
		return chrs;
	}

	public int GetSlotInfo(int index, out eCharacterNames charid){
		charid = eCharacterNames.None;
		return 0;
	}


	public void AddCharacter(int slotindex, string username, eCharacterNames chr, int uplevel, int cR){
		SlotData slotdata = Slots [slotindex];
		if (string.IsNullOrEmpty (slotdata.Ownedby)) {
			int value = 20;
			slotdata.Ownedby = username;
			slotdata.BaseChar.CharId = chr; 
			slotdata.BaseChar.UpgradeLevel = uplevel;
			slotdata.BaseChar.CombatRating = cR;
			// The base factor is 20% of the rating, rounded. For example, 1200 gives 240. A rating
			// of 2 gives round(0.4) = 0, so 1 is stored.
			int baseFactor = (int)Mathf.Round (cR * value * 0.01f);
			slotdata.BaseFactor = (baseFactor > 0) ? baseFactor : 1;
		}
		
		// Only the first user to join an empty slot becomes its owner. Joining the same slot again
		// adds no second member.
		MemberContribution member = slotdata.MemberList.Where (item => item.Name == username).SingleOrDefault();
		if (member == null)
		{
			member = new MemberContribution();
			member.CharId = chr;
			member.Name = username;
			member.TimeStamp = GameManager.TimeInSeconds;
			slotdata.MemberList.Add(member);
		}
		CalculateResultantChar (slotdata);
		CalculateAllianceThreatRating();
	}

	void CalculateResultantChar(SlotData sdata){		
		// The owner's own entry does not count toward the bonus. For example, base 1200, factor
		// 240 and 3 members give 1200 + 2 × 240 = 1680.
		sdata.ResultantChar.CombatRating = sdata.BaseChar.CombatRating + ((sdata.MemberList.Count - 1) * sdata.BaseFactor);
		sdata.ResultantChar.CharId = sdata.BaseChar.CharId;
		sdata.ResultantChar.UpgradeLevel = sdata.BaseChar.UpgradeLevel;
	}

	void CalculateAllianceThreatRating(){
		int total = 0;
		int count = 0;
		foreach (SlotData sdata in Slots) {
			total += sdata.ResultantChar.CombatRating;
			if( sdata.ResultantChar.CombatRating > 0)
				++count;
		}
		// total / count is integer division done before Mathf.Round. For example, slots rated 1680
		// and 1001 give 2681 / 2 = 1340.
		CombatRating = (count > 0 ) ? (int)Mathf.Round(total / count) : 0; 
	}

	public void Removecharacter(int slotindex, string username){
		SlotData sdata = Slots [slotindex];
		// If the user is not in the slot, Find returns null and Remove does nothing.
		MemberContribution member = Slots [slotindex].MemberList.Find (x => x.Name == username);
		Slots [slotindex].MemberList.Remove (member);	
		// When the last member leaves, the base character, owner and factor are reset, so the next
		// AddCharacter can claim the slot again.
		if (Slots [slotindex].MemberList.Count == 0) {
			sdata.BaseChar.CharId = eCharacterNames.None;
			sdata.BaseChar.CombatRating = 0;
			sdata.BaseChar.UpgradeLevel = 0;
			sdata.Ownedby = string.Empty;
			sdata.BaseFactor = 1;
		}
		CalculateResultantChar (sdata);
		CalculateAllianceThreatRating();
	}
}
