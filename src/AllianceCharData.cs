/*
 * Defines the string-packed records behind one alliance squad slot: a character entry, one
 * member's contribution, and the slot that combines a base character, a resultant character, the
 * contributing members and a base factor. Each Pack writes its fields with string.Format and puts
 * its own separator after every field, the last included: "1;" for characters, "2;" for members,
 * "3;" after each packed member and "33;" for slot fields. Each Load splits on the same separator
 * and reads the fields back in Pack order, passing the nested pieces to the inner Load methods.
 * The slot's inner objects are reused across loads, so Clear, which sets them to null, has to come
 * last.
 */
using UnityEngine;
using System.Collections.Generic;

//Data structure to hold Clan character data!
public class AllianceCharData
{
	/// <summary>
	/// Splitting on this separator recovers the fields. For example, id 7, level 3 and rating 250
	/// pack as "71;31;2501;", which splits into "7", "3", "250" and a trailing empty element.
	/// </summary>
	const string _Sep = "1;";
	
	eCharacterNames _charId;
	int _upgradeLevel;
	int _combatrating;	
	//----------------------
	
	//Default constructor
	public AllianceCharData()
	{
		_charId = eCharacterNames.None;
		_upgradeLevel = 0;		
		_combatrating = 0;	
	}//----------------------

	public void Reset()
	{
		_charId = eCharacterNames.None;
		_upgradeLevel = 0;		
		_combatrating = 0;	
	}//----------------------
	
	public eCharacterNames CharId
	{
		get {return _charId;}
		set {_charId = value;}
	}
	//----------------------

	public int UpgradeLevel
	{
		get {return _upgradeLevel;}
		set {_upgradeLevel = value;}
	}
	//----------------------

	public int CombatRating
	{
		get {return _combatrating;}
		set {_combatrating = value;}
	}
	//----------------------

	public string Pack()
	{
		string delim = _Sep;
		// Field order here must match the read order in Load: id, upgrade level, combat rating.
		string packString = string.Format("{0}{1}{2}{3}{4}{5}",
		                                  (int)_charId, delim,
		                                  _upgradeLevel, delim,
		                                  _combatrating, delim);	
		return packString;	
	}
	//----------------------

	public void Load(string data)
	{
		// Null or empty input leaves the current values unchanged. A missing field throws
		// IndexOutOfRangeException, and a non-numeric one throws FormatException from Convert.
		if(!string.IsNullOrEmpty(data))
		{
			string[] delim = new string[] {_Sep};
			string[] result = data.Split(delim, System.StringSplitOptions.None);
			if(result != null)
			{
				int idx=0;
				_charId = (eCharacterNames)System.Convert.ToInt32(result[idx++]);
				_upgradeLevel = System.Convert.ToInt32(result[idx++]);
				_combatrating = System.Convert.ToInt32(result[idx++]);
			}
		}
	}//----------------------

};
//----------------------

//Data structure to hold Clan character data!
public class MemberContribution
{
	/// <summary>
	/// Differs from the character separator, so a member string is split on its own. For example,
	/// id 4, name "ann" and time 1000 pack as "42;ann2;10002;".
	/// </summary>
	const string _Sep = "2;";
	
	eCharacterNames _charId;
	string _username;
	long _timestamp;
	//----------------------
	
	//Default constructor
	public MemberContribution()
	{
		_charId = eCharacterNames.None;
		_username = string.Empty;
		_timestamp = 0;
	}//----------------------
	
	public eCharacterNames CharId
	{
		get {return _charId;}
		set {_charId = value;}
	}
	//----------------------
	
	public string Name
	{
		get {return _username;}
		set {_username = value;}
	}
	//----------------------
	
	public long TimeStamp
	{
		get {return _timestamp;}
		set {_timestamp = value;}
	}
	//----------------------
	
	public void Reset()
	{
		_charId = eCharacterNames.None;
		_username = string.Empty;
		_timestamp = 0;
	}//----------------------
	
	public string Pack()
	{
		string delim = _Sep;
		string packString = string.Format("{0}{1}{2}{3}{4}{5}",
		                                  (int)_charId, delim,
		                                  _username, delim,
		                                  _timestamp, delim);	
		return packString;	
	}
	//----------------------
	
	public void Load(string data)
	{
		if(!string.IsNullOrEmpty(data))
		{
			string[] delim = new string[] {_Sep};
			string[] result = data.Split(delim, System.StringSplitOptions.None);
			if(result != null)
			{
				int idx=0;
				_charId = (eCharacterNames)System.Convert.ToInt32(result[idx++]);
				// The user name is stored exactly as it was split out, with no trimming or
				// parsing.
				_username = result[idx++];
				// Packed as long and read back as long.
				_timestamp = System.Convert.ToInt64(result[idx++]);
			}
		}
	}//----------------------
};
//----------------------

public class SlotData
{
	/// <summary>
	/// Ends each top-level slot field. "3;" below ends each packed member inside the member-list
	/// field.
	/// </summary>
	const string _sdSep = "33;";
	const string _mlSep = "3;";
	string _ownedby;
	eStatus _status;
	AllianceCharData _baseCharacter;
	AllianceCharData _resultantCharacter;
	List<MemberContribution> _memberList;
	int _basefactor;
	
	//----------------------
	
	public SlotData()
	{
		_ownedby = string.Empty;
		// A new or reset slot starts with status eStatus.MAX.
		_status = eStatus.MAX;
		_baseCharacter = new AllianceCharData();
		_resultantCharacter = new AllianceCharData();
		_memberList = new List<MemberContribution>();
		// Starts at 1, the same minimum that AllianceSquadData.AddCharacter enforces when it
		// stores a factor.
		_basefactor = 1;
	}//----------------------
	
	public string Ownedby
	{
		get {return _ownedby;}
		set {_ownedby = value;}
	}//----------------------
	
	public eStatus Status
	{
		get {return _status;}
		set {_status = value;}
	}//----------------------
	
	public AllianceCharData BaseChar
	{
		get { return _baseCharacter; }
	}
	//----------------------
	
	public AllianceCharData ResultantChar
	{
		get { return _resultantCharacter; }
	}
	//----------------------
	
	public List<MemberContribution> MemberList
	{
		get { return _memberList; }
	}
	//----------------------
	
	public int BaseFactor
	{
		get { return _basefactor; }
		set { _basefactor = value;}
	}//----------------------
	
	/// <summary>
	/// Reset keeps the child objects and empties them, so the slot can still be packed, loaded and
	/// filled afterwards.
	/// </summary>
	public void Reset()
	{
		_ownedby = string.Empty;
		_status = eStatus.MAX;
		_baseCharacter.Reset();
		_resultantCharacter.Reset();
		_memberList.Clear();
		_basefactor = 1;
	}//----------------------
	
	/// <summary>
	/// Unlike Reset, this nulls the characters and the member list. After it runs, BaseChar,
	/// ResultantChar and MemberList return null. The finalizer and AllianceSquadData.Clear call it.
	/// </summary>
	public void Clear()
	{
		_ownedby = string.Empty;
		_status = eStatus.MAX;
		
		if(_memberList != null)
		{
			_memberList.Clear();
			_memberList = null;
		}
		_baseCharacter = null;
		_resultantCharacter = null;
		_basefactor = 1;
	}//----------------------
	
	~SlotData()
	{
		Clear();
	}//----------------------
	
	//Packs members list
	//----------------------
	public string PackMembers()
	{
		string packmembersString = string.Empty;
		
		string delim = _mlSep;
		
		// Each member's packed string is followed by "3;". An empty list packs to an empty string.
		for(int i = 0; i < _memberList.Count; i++)
		{
			packmembersString += string.Format("{0}{1}", 
			                                   _memberList[i].Pack(), 
			                                   delim);
		}
		return packmembersString;
	}
	//----------------------
	
	//Packs SlotData to string
	//----------------------
	public string Pack()
	{
		string delim = _sdSep;
		
		// Six fields, each followed by "33;": owner, status as int, base character, resultant
		// character, member list and base factor.
		string packString = string.Format("{0}{1}{2}{3}{4}{5}{6}{7}{8}{9}{10}{11}",
		                                  _ownedby, delim,
		                                  (int)_status, delim,
		                                  _baseCharacter.Pack(), delim,
		                                  _resultantCharacter.Pack(), delim,
		                                  PackMembers(), delim,
		                                  _basefactor, delim);
		
		return packString;
	}
	//----------------------
	
	//Loads SlotData from string
	//----------------------
	public void Load(string data)
	{
		if(!string.IsNullOrEmpty(data))
		{
			string[] delim = new string[] {_sdSep};
			string[] result = data.Split(delim, System.StringSplitOptions.None);
			if(result != null)
			{
				int idx=0;
				_ownedby = result[idx++];
				_status = (eStatus)System.Convert.ToInt32(result[idx++]);
				_baseCharacter.Load(result[idx++]);
				_resultantCharacter.Load(result[idx++]);
				
				//Member list
				string meberDelim = _mlSep;				
				// The member field is split again on "3;". The trailing empty element, and any
				// other empty one, is skipped by the check below.
				string[] meberResult = result[idx++].Split(new string[] {meberDelim}, System.StringSplitOptions.None);
				
				if(meberResult != null)
				{
					// Loaded members replace the current list instead of being added to it.
					if(MemberList != null)
					{
						MemberList.Clear();
					}
					for(int i = 0; i < meberResult.Length; i++)
					{
						if(i < meberResult.Length && !string.IsNullOrEmpty(meberResult[i]))
						{
							MemberContribution member = new MemberContribution();
							
							member.Load(meberResult[i]);
							MemberList.Add(member);
						}
					}
				}
				
				// The base factor is read only when the split produced an element after the member
				// list.
				if(idx < result.Length)
				{
					_basefactor = System.Convert.ToInt32(result[idx++]);
				}
			}
		}
	}
	//----------------------
}
//----------------------
