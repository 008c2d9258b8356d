/*
 * Tracks a match against an opposing alliance. It holds the opponent's data, the current scenario
 * index, the completed and maximum scenario counts, a list of link-character indexes and a quit
 * cost. Pack joins these with "88;" after each field. Load reads them back in the same order and
 * calls InitScenarios before it fills the lists. Both CreateOpponent overloads reset the scenario
 * index, reinitialise the scenarios and flip the sign of the quit cost.
 */
using UnityEngine;
using System.Collections.Generic;

public class AllianceRivalProgressionData 
{
	
	
	//Association
	List<object> _scenariolst;
	List<int> _scenariolinkcharlst;

	//Aggregation
	AllianceData _OpponentAllianceData;

	int _scenariosCompleted;
	int _scenarioMax;
	int _scenario;
	int _quitmatchCost;
	
	public object missionSeedData;

	const string _misSep = "88;";
	const string _sceSep = "7;";
	const string _scecharSep = "6;";
	//----------------------
	
	//----------------------
	
	public AllianceRivalProgressionData()
	{
		_OpponentAllianceData = new AllianceData();
		// -1 means no active scenario. CurrentScenerio indexes the list with this value, so
		// reading it while the index is -1 throws ArgumentOutOfRangeException.
		_scenario = -1;
		_scenariosCompleted = 0;
		_scenarioMax = 0;
		_quitmatchCost = 0;
		
		_scenariolst = new List<object>();
		_scenariolinkcharlst = new List<int>();
	}
	//----------------------
	
	public bool bIsValid
	{
		get{return true;}
	}
	//----------------------
	
	public int ScenarioIndex
	{
		get { return _scenario; }
		set { _scenario = value; }
	}//----------------------

	public AllianceData OpponentAllianceData
	{
		get { return _OpponentAllianceData; }
	}//----------------------
	
	public List<object> ScenarioLst
	{
		get { return _scenariolst; }
	}//----------------------
	
	public List<int> ScenarioLinkCharIndexLst
	{
		get { return _scenariolinkcharlst; }
	}//----------------------	
	
	public object CurrentScenerio
	{
		get { return _scenariolst[_scenario]; }
	}//----------------------
	
	public int ScenariosCompleted
	{
		get { return _scenariosCompleted; }
		// Values are capped only from above. With a max of 3, setting 5 stores 3, while a negative
		// value is stored unchanged.
		set { _scenariosCompleted = ((value <= _scenarioMax) ?  value : _scenarioMax);}
	}//----------------------
	
	public int ScenarioMax
	{
		get { return _scenarioMax; }
		set { _scenarioMax = value;}
	}//----------------------	
	
	public int QuitMatchCost
	{
		get { return _quitmatchCost; }
		set { _quitmatchCost = value;}
	}//----------------------	
	
	~AllianceRivalProgressionData()
	{
	}//----------------------

	//Reset()
	public void Reset()
	{
		_scenariolst.Clear();
		_scenariolinkcharlst.Clear();
		_scenario = -1;
		_scenariosCompleted = 0;
		_scenarioMax = 0;
		_quitmatchCost = 0;
	}

	//Clear()
	public void Clear()
	{
		_scenariolst.Clear();
		_scenariolinkcharlst.Clear();
		
		if(_OpponentAllianceData != null)
		{
			_OpponentAllianceData.Clear();
		}
		
		_scenario = -1;
		_scenariosCompleted = 0;
		_scenarioMax = 0;
		_quitmatchCost = 0;
	}
	//----------------------

	//InitScenario()
	public void InitScenarios()
	{
		_scenariolst.Clear();
		_scenariolinkcharlst.Clear();
		
		_scenariosCompleted = 0;
		// Both lists were cleared just above, so the max is set to 0 here.
		_scenarioMax = _scenariolst.Count;
	}
	//----------------------

	public object Generate()
	{
		return null;
	}
	//----------------------

	//GetScenarioProgressionData
	public object GetScenarioProgressionData(int sIndex)
	{
		return null;
	}
	//----------------------

	//SetNextActiveScenario
	public object SetNextActiveScenario()
	{
		return null;
	}
	//----------------------
	
	//GetNextActiveScenarioIndex
	public int GetNextActiveScenarioIndex()
	{
		return -1;
	}

	//Scenario packing string
	private string PackScenarios()
	{
		string packScenarioString = string.Empty;
		return packScenarioString;
	}

	private string PackScenariosLinkCharacter()
	{
		string packScenarioLinkCharString = string.Empty;


		// Each index is followed by "6;". For example, [2, 5] packs as "26;56;", which splits back
		// into "2", "5" and an empty element.
		for(int i = 0; i < _scenariolinkcharlst.Count; i++)
		{
			packScenarioLinkCharString += string.Format("{0}{1}",
			                                    _scenariolinkcharlst[i], 
			                                    _scecharSep
			                                    );
		}
		return packScenarioLinkCharString;
	}
	//----------------------

	//Packs MissionData to string
	public string Pack()
	{
		// Seven fields, each followed by "88;": opponent, scenario index, scenarios, link
		// characters, completed, max and quit cost. Load reads them in this order.
		string packString = string.Format("{0}{1}{2}{3}{4}{5}{6}{7}{8}{9}{10}{11}{12}{13}",
										  _OpponentAllianceData.Pack(), _misSep,
		                                  _scenario, _misSep,
		                                  PackScenarios(), _misSep,
		                                  PackScenariosLinkCharacter(),_misSep,
		                                  _scenariosCompleted,  _misSep,
										  _scenarioMax, _misSep,
										  _quitmatchCost, _misSep
		                                  );
		
		return packString;
	}
	//----------------------

	//Loads MissionData from string
	public void Load(string data)
	{
		if(!string.IsNullOrEmpty(data))
		{
			string[] delim = new string[] {_misSep};
			string[] result = data.Split(delim, System.StringSplitOptions.None);
			if(result != null)
			{
				int idx=0;
				_OpponentAllianceData.Load(result[idx++]);
				_scenario = System.Convert.ToInt32(result[idx++]);
				
				string[] scedelim = new string[] {_sceSep};
				string[] sceresult = result[idx++].Split(scedelim, System.StringSplitOptions.None);
				if(sceresult != null)
				{
					InitScenarios();
					
					for(int i = 0; i < _scenariolst.Count; i++)
					{
						if(i < sceresult.Length && !string.IsNullOrEmpty(sceresult[i]))
						{
						}
					}
				}
				
				//scenario linkchar
				string[] scecharDelim = new string[] {_scecharSep};
				string[] scecharResult = result[idx++].Split(scecharDelim, System.StringSplitOptions.None);

				if(scecharResult != null)
				{
					// Values go only into list positions that already exist. The list is never
					// grown to hold extra packed entries.
					for(int i = 0; i < _scenariolinkcharlst.Count; i++)
					{
						if(i < scecharResult.Length && !string.IsNullOrEmpty(scecharResult[i]))
						{
							_scenariolinkcharlst[i] = System.Convert.ToInt32(scecharResult[i]);
						}
					}
				}
				
				// These are assigned directly, so the ScenariosCompleted cap is not applied, and
				// they replace the zeros set by InitScenarios.
				_scenariosCompleted = System.Convert.ToInt32(result[idx++]);
				_scenarioMax = System.Convert.ToInt32(result[idx++]);
				_quitmatchCost = System.Convert.ToInt32(result[idx++]);
			}
		}
	}

	//----------------------
	public void CompleteScenario()
	{
	}
	//----------------------
	
	//OnScenarioStatus changed!
	//----------------------
	private void OnScenarioStatusChanged(object scenario, eStatus prevStatus, eStatus currStatus)
	{
	}
	//----------------------

	//Creates new Opponent Data!
	//----------------------
	//@Note: Will be used in Challenge Mode!
	public void CreateOpponent(string clanSavedData)
	{
		// The saved string goes through AllianceSquadData.Load. An opponent squad has no income
		// object, so any income field in the string is ignored.
		_OpponentAllianceData.SquadData.Load(clanSavedData);
		_scenario = -1;
		InitScenarios();
		// The quit cost's sign is flipped after this. For example, 50 becomes -50, and a second
		// CreateOpponent call turns it back to 50.
		SetNextActiveScenario();
       
		//Challenge Specific
		_quitmatchCost *= -1;
	}
	//----------------------

	//Creates new Opponent Data!
	//----------------------
	//@Note: Will be used in Clan Mode!
	public void CreateOpponent(BriviTec.RG_Clan oppnClan)
	{				
		_scenario = -1;
		InitScenarios();
		SetNextActiveScenario();
		
		//Challenge Specific
		_quitmatchCost *= -1;
	}
	//----------------------
}
