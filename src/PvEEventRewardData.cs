/*
 * Holds a list of XP-level reward brackets, each split into three difficulties of three reward
 * lists apiece. The constructor seeds one default bracket. Load replaces the list with one read
 * from the JSON text at AssetPath, and Save writes it back through the same wrapper type.
 * GetRewardIndexForCurrentXpLevel picks the bracket that matches the player's current XP level.
 */
using UnityEngine;
using System.Collections.Generic;

public class PvEEventRewardData : ScriptableObject
{
	public List<XPLevelRewardData_PvE> m_xpLevelRewardDataList;
	public static string AssetPath = "Reward/PvEEventRewardCollection";
	
	/// <summary>
	/// Seeds one default bracket so a new asset has data before Load replaces the list.
	/// </summary>
	public PvEEventRewardData()
	{
		m_xpLevelRewardDataList = new List<XPLevelRewardData_PvE>();
		XPLevelRewardData_PvE _rw = new XPLevelRewardData_PvE();		
		m_xpLevelRewardDataList.Add(_rw);
	}
	
	
	/// <summary>
	/// Scans brackets in list order and returns the first whose inclusive start/end range holds the
	/// player's level; with ranges 0-20 and 21-160, level 25 gives 1. Overlapping ranges resolve to
	/// the earlier bracket, and a level outside every range falls back to 0.
	/// </summary>
	public int GetRewardIndexForCurrentXpLevel()
	{
		int xpLevel = (int)GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel;
		int index = 0;
		foreach(XPLevelRewardData_PvE _d in m_xpLevelRewardDataList)
		{
			if(_d.m_startXPLevel <= xpLevel && _d.m_endXPLevel >= xpLevel)
			{
				return index;
			}
			index++;
		}
		return 0;
	}
	
	
	/// <summary>
	/// Reads AssetPath plus .txt through iCDNUnityJSON; a null result keeps the current list,
	/// otherwise the loaded list replaces it outright.
	/// </summary>
	public void Load(string type)
	{
		iCDNUnityJSON unityJSON = new iCDNUnityJSON();
		PvEEventRewardDataWrapper l_wrapperfullPath = (PvEEventRewardDataWrapper)unityJSON.GetObject(AssetPath + ".txt", typeof(PvEEventRewardDataWrapper));
		
		if(l_wrapperfullPath != null)
		{
			this.m_xpLevelRewardDataList = l_wrapperfullPath.m_RewardList;
		}
	}
	
	/// <summary>
	/// ContextMenu exposes Save in the Unity inspector; it wraps the list so the file has the
	/// m_RewardList shape that Load reads back.
	/// </summary>
	[ContextMenu("Save")]
	public void Save()
	{
		PvEEventRewardDataWrapper l_wrapperfullPath = new PvEEventRewardDataWrapper();
		l_wrapperfullPath.m_RewardList = m_xpLevelRewardDataList;
		iCDNUnityJSON unityJSON = new iCDNUnityJSON();
		unityJSON.SetObject(l_wrapperfullPath, AssetPath + ".txt", typeof(PvEEventRewardDataWrapper));
	}
	
	[ContextMenu("Load")]
	public void Load()
	{
		Load(name);
	}
	
}

[System.Serializable]
public class XPLevelRewardData_PvE
{
	public List<RewardDifficulty_PvE> m_difficulty;
	
	public int m_startXPLevel;
	public int m_endXPLevel;
	
	/// <summary>
	/// Defaults span levels 0 to 160 and add three empty difficulty entries, as i runs from 0
	/// through 2.
	/// </summary>
	public XPLevelRewardData_PvE(int startLevel = 0, int endLevel = 160)
	{
		m_startXPLevel = startLevel;
		m_endXPLevel = endLevel;
		m_difficulty = new List<RewardDifficulty_PvE>();
		
		for(int i=0;i<=2;i++)
		{
			RewardDifficulty_PvE _rw = new RewardDifficulty_PvE();
			m_difficulty.Add(_rw);
		}
	}
	
}

[System.Serializable]
public class RewardDifficulty_PvE
{
	public List<RewardList> m_rewardTypes;
	public List<RewardList>m_VIPRewadTypes = new List<RewardList>();
	public RewardDifficulty_PvE()
	{
		m_rewardTypes = new List<RewardList>();
		for(int i=0;i<3;i++)
		{
			RewardList _rw = new RewardList();
			m_rewardTypes.Add(_rw);
		}
	}
}

[System.Serializable]
public class PvEEventRewardDataWrapper
{
	public List<XPLevelRewardData_PvE> m_RewardList;
}
