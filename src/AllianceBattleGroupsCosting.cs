/*
 * Holds per-map costing entries for alliance battle groups in a ScriptableObject. Init creates an
 * empty container; Initialize and the editor's Load menu item read "Alliance/<asset name>.txt" as
 * JSON and keep the current data when the read returns null.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class BattleGroupsCosting
{
	public List<MapCosting> costingData = new List<MapCosting>();
};
public class AllianceBattleGroupsCostingData : ScriptableObject
{
	public BattleGroupsCosting costing;
	
	//----------------------

	public void Init()
	{
		//Initlaize the data structures
		costing = new BattleGroupsCosting();
	}

	//Iniitlaize battle groups costing data!
	public void Initialize()
	{
		Load ();
	}

	[ContextMenu("Load")]
	public void Load()
	{
		iCDNUnityJSON loadObj=new iCDNUnityJSON();
		BattleGroupsCosting loadData = (BattleGroupsCosting)loadObj.GetObject("Alliance/" + name + ".txt", typeof(BattleGroupsCosting) );
		if(loadData!=null)
			costing = loadData;
	}
	//----------------------
	
};
