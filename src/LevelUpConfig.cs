/*
 * Stores a per-level table of XP thresholds and rating multipliers for character levels, editable
 * in the inspector. AutoPopulate fills the table arithmetically from a start XP, a per-level
 * increment and a multiplier range. Save and Load exchange the table as JSON through
 * iCDNUnityJSON, at a path built from the asset name. getLevelByXP works from the same formula
 * fields rather than from the stored table.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class LevelUpConfig : ScriptableObject {

    #region Serialized Fields
	[SerializeField] [Header("** QUINLAN: Preferred Method of Configuring the Upgrade Costs")]  private int m_numLevels;					//For JSON
	[SerializeField] private ObscuredInt m_upgradeXpStart;
	[SerializeField] private ObscuredInt m_upgradeXpIncrement;
	[SerializeField] private ObscuredFloat m_upgradeRatingInterpMin;
	[SerializeField] private ObscuredFloat m_upgradeRatingInterpMax;

	[SerializeField] [Header("** To Export this asset to JSON for CDN Upload, select Save from Context Menu")] 
	private List<CharacterLevel> m_LevelUpList;

	/// <summary>
	/// Set only by AutoPopulate: with start 100, increment 50 and 5 levels it is 300, the threshold
	/// the last level would have before being zeroed.
	/// </summary>
	[Header("Calculated MaxXP for Reference")]
	[ReadOnly] public int calculatedMaxXP;


    #endregion

    #region Accessors
    //Accessors
	public int NumLevels { get{ return m_numLevels; } set {m_numLevels = value;} }
	public List<CharacterLevel> LevelUpList{
		get{ return m_LevelUpList; }
	}
	#endregion


	#region Initialization methods
	public void Init()
	{
		if (m_LevelUpList == null)
		{
			m_LevelUpList = new List<CharacterLevel>();
		}
	}
	public void Initialize( ){
        
		Load();
	}
	#endregion


	#region Editor Methods 

	///<summary> Save/Load
	/// </summary>
	[ContextMenu("Save")] 
	private void Save() {
		// Save Key Data as JSON object
		LevelUpConfigWrapper levelUpListToSave = new LevelUpConfigWrapper();
		levelUpListToSave.m_LevelUpList = m_LevelUpList;
		iCDNUnityJSON mService = new iCDNUnityJSON();
		mService.SetObject(levelUpListToSave, "CharacterFiles/LevelConfigFiles/"+this.name+".txt", 
			typeof(LevelUpConfigWrapper));

        Utility.RefreshAssetOnSave(Utility.GetProjectPathFromCDNPath("CharacterFiles/LevelConfigFiles/"+this.name+".txt"));
	}

	[ContextMenu("Load")]  private void Load() {

		iCDNUnityJSON mService = new iCDNUnityJSON();
		// A null result keeps the current list; the file name follows the asset name, so renaming
		// the asset changes which file is read.
		LevelUpConfigWrapper myLeaderBoardTables = (LevelUpConfigWrapper)mService.GetObject("CharacterFiles/LevelConfigFiles/"+ this.name+".txt", 
			typeof(LevelUpConfigWrapper));

		if (myLeaderBoardTables != null)
		{
			m_LevelUpList = myLeaderBoardTables.m_LevelUpList;
		}
	}

	[ContextMenu("AutoPopulate")] 
	private void AutoPopulateLevelsBasedOnMinMax()
	{
		calculatedMaxXP = (int)m_upgradeXpStart + (int)m_upgradeXpIncrement* (m_numLevels-1);

		//Initialize new list (clear)
		m_LevelUpList = null;
		m_LevelUpList = new List<CharacterLevel>();

		// Spreads the multipliers evenly, so the first level gets the minimum and the last level
		// gets the maximum.
		float mRatingIncrement = ( (float)m_upgradeRatingInterpMax  - (float)m_upgradeRatingInterpMin ) / (m_numLevels-1);
		for (int i = 0; i < m_numLevels; i++) {
			CharacterLevel level = new CharacterLevel();
			level.ID = i + 1;
			level.UpgradeXp = (int)m_upgradeXpStart + (int)m_upgradeXpIncrement * i;
			if(i == m_numLevels-1)
			{
				// A table with a zero last threshold makes CharacterRank.UpgradeLevel clamp
				// max-level XP to 0.
				level.UpgradeXp = 0;
			}
			level.InterpMultiplier = (float)m_upgradeRatingInterpMin + mRatingIncrement * i;

			m_LevelUpList.Add (level);
		}

	}
	#endregion

	#region Utility and Gameplay Methods
	/// <summary>
	/// Returns the first index whose own threshold exceeds xpAmt, with no running total: with start
	/// 100 and increment 50, 120 XP gives 1. If no threshold exceeds it, returns m_numLevels.
	/// </summary>
	public int getLevelByXP(int xpAmt) {

		int levelXP = m_upgradeXpStart;

		for(int i =0; i < m_numLevels; i++) {

			if(xpAmt < levelXP + (i*m_upgradeXpIncrement) ) {

				return i;
			}
		}

		return m_numLevels;
	}
	#endregion


	[System.Serializable]
	private class LevelUpConfigWrapper {
		public List<CharacterLevel> m_LevelUpList;
	}
}
