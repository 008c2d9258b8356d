/*
 * Packs an alliance's name, trophy count and squad into one string, with "9;" after each field,
 * and restores them in the same order. The squad's own Pack and Load handle its nested
 * "44;"-separated content.
 */
using UnityEngine;

public class AllianceData
{
	const string _aSep = "9;";
	
	string _name;
	int _trophies;
	AllianceSquadData _squadData;

	public AllianceData()
	{
		_name = string.Empty;
		_trophies = 0;
		// Built with false, so this squad creates no SquadIncome and subscribes to no coin or
		// claim events.
		_squadData = new AllianceSquadData(false);
	}
	//----------------------
	
	public string Name
	{
		get {return _name;}
		set {_name = value;}
	}
	//----------------------
	
	public int Trophies
	{
		get { return _trophies;	}
		set { _trophies = value;}
	}
	//----------------------

	public AllianceSquadData SquadData
	{
		get { return _squadData; }
	}

	~AllianceData()
	{
	}

	public void Clear()
	{
		_name = string.Empty;
		_trophies = 0;
		// AllianceSquadData.Clear also sets the squad's slot list to null, so that squad cannot be
		// loaded again afterwards.
		_squadData.Clear();
	}

	public string Pack()
	{
		string delim = _aSep;
		string packString = string.Format("{0}{1}{2}{3}{4}{5}",
		                                  _name, delim,
		                                  _trophies, delim,
		                                  _squadData.Pack(), delim
		                                  );
		return packString;
	}
	
	public void Load(string data)
	{
		if(!string.IsNullOrEmpty(data))
		{
			string[] delim = new string[] {_aSep};
			string[] result = data.Split(delim, System.StringSplitOptions.None);
			if(result != null)
			{
				int idx=0;
				_name = result[idx++];
				_trophies = System.Convert.ToInt32(result[idx++]);
				_squadData.Load(result[idx++]);
			}
		}
	}
	//----------------------

}
