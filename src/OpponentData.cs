/*
 * Describes one opponent to fight: character, rarity, rank, level, health, AI behaviour and
 * difficulty, and stat and override values. It is filled in field by field, from a character
 * summary, or by Replace. The last two also look up the character's details and initialise them
 * for the chosen rank and level. Pack writes thirteen fields to one string, each followed by the
 * "6;" token, and Load reads them back in the same order, so the two must always change together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class OpponentData
{
    public eCharacterNames  m_eName;
    public eRarity          m_eRarityType;
    public int              m_rank;
    public int              m_level;
    public int              m_health;
    public eAiBalanceInfo   m_aiBehaviour;
    public int              m_aiDifficulty;
	
	public float		    m_statMultiplier;
	
	public float		    m_overridenHealth;
	
	public float		    m_overridenDamage;
	
	public eOpponentOverride m_overrideType;
	
	public int               m_OverDrivelevel;
	
	/// <summary>
	/// Kept out of serialization and out of Pack. It is rebuilt by the summary constructor or
	/// Replace, and Load never touches it.
	/// </summary>
	[NonSerialized]
	public CharacterDetails m_characterDetails;
	public bool m_bRandomForEvents;

    /// <summary>
    /// Neither ability list is written by Pack or read by Load.
    /// </summary>
    public List<DynamicAbilityGroup>    m_nodeAbilityList;
    public List<DynamicAbilityGroup>    m_episodeAbilityList;

    public OpponentData()
    {
        // The multiplier starts at 1 rather than the float default of 0, and both ability lists
        // start empty instead of null.
        m_statMultiplier = 1f;
        m_overrideType  = eOpponentOverride.NONE;
        m_nodeAbilityList = new List<DynamicAbilityGroup>();
        m_episodeAbilityList = new List<DynamicAbilityGroup>();
    }

	public OpponentData(CharacterDataSummary a_charSummary, bool bCanEstimateRankAndLevel = true)
	{
		m_eName = a_charSummary.m_eName;
		m_eRarityType = a_charSummary.m_eRarityType;
		m_rank = a_charSummary.m_rank;
		m_level = a_charSummary.m_level;
		// The class bonus is added onto the base multiplier: a base of 1.2 plus a bonus of 0.1
		// gives 1.3.
		m_statMultiplier = a_charSummary.m_statsMultiplier;
        m_statMultiplier += a_charSummary.m_classBonusMultiplier;
		m_OverDrivelevel = a_charSummary.m_OverDriveLevel;
		m_characterDetails = GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetCharacter(m_eName, m_eRarityType, true);
		
		// In the two PVP modes the flag chooses between the estimating initialiser and the exact
		// one. Every other mode uses the estimating one and ignores the flag.
		if(GameManager.Instance.CurrentMode == eGameMode.PVP_EVENT ||
			GameManager.Instance.CurrentMode == eGameMode.PVP_RIVAL)
		{
			if(bCanEstimateRankAndLevel == true)
			{
				m_characterDetails.InitCharacterDetailsForRankAndLevel(m_rank, m_level, m_statMultiplier,a_charSummary.m_OverDriveLevel);
				
			}
			else
			{
				m_characterDetails.InitCharacterDetailsForExactRankAndLevel(m_rank, m_level, m_statMultiplier,a_charSummary.m_OverDriveLevel);
			}
		}
		else
		{	
			m_characterDetails.InitCharacterDetailsForRankAndLevel(m_rank, m_level, m_statMultiplier,m_OverDrivelevel);
		}
		// Starts the opponent at full health, using the Health value computed by the initialiser
		// just above.
		m_characterDetails.CurrentHealth = (int)(float)m_characterDetails.Health;
		
		m_bRandomForEvents = false;
		m_overrideType = eOpponentOverride.NONE;
}
	
	/// <summary>
	/// Swaps in another character at rank 0, level 0 and multiplier 1, initialised with overdrive
	/// 0. The AI, override and ability fields keep their values, and unlike the summary constructor
	/// it also stores the full health in m_health.
	/// </summary>
	public void Replace(eCharacterNames id, eRarity rarity)
	{
		m_eName = id;
		m_eRarityType = rarity;
		m_rank 			= 0;
		m_level 		= 0;
		m_statMultiplier = 1f;
	    m_characterDetails = GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetCharacter(m_eName, m_eRarityType, true);
	    
		m_characterDetails.InitCharacterDetailsForRankAndLevel(m_rank, m_level, m_statMultiplier, 0);
		m_characterDetails.CurrentHealth = (int)(float)m_characterDetails.Health;
		m_health = (int)(float)m_characterDetails.Health;
	}

    /// <summary>
    /// Separator token after every field. Because Pack also appends it after the last field,
    /// splitting yields one trailing empty element that Load never reads.
    /// </summary>
    const string    _opSep = "6;";
    public string Pack()
    {
        // Each even placeholder takes a field and each odd one the separator. Enums and the bool
        // are written as integers, so name 3 and rarity 1 begin the string as "36;16;".
        return  string.Format("{0}{1}"  +
                              "{2}{3}" +
                              "{4}{5}" +
                              "{6}{7}"+
        						"{8}{9}"+
							"{10}{11}"+
							"{12}{13}"+
							"{14}{15}" +
							"{16}{17}" +
							"{18}{19}" +
							"{20}{21}" +
							"{22}{23}" +
							"{24}{25}", 
		                              (int)m_eName,_opSep,
		                              (int)m_eRarityType,_opSep,
									  m_rank,_opSep,
									  m_level,_opSep,
									  m_health,_opSep,
									  (int)m_aiBehaviour,_opSep,
									  m_aiDifficulty,_opSep,
			                          m_statMultiplier,_opSep,
			                          m_bRandomForEvents ? 1 : 0,_opSep,
			                          m_overridenHealth,_opSep,
									  m_overridenDamage,_opSep,
									  m_OverDrivelevel,_opSep,
			                          (int)m_overrideType,_opSep);
	}

    /// <summary>
    /// Reads fields in Pack's order and stops quietly when the string has fewer parts, so a shorter
    /// string leaves the later fields at their current values. Null or empty input changes nothing,
    /// and 0 is passed as the fallback to each parse.
    /// </summary>
    public void Load(string data)
    {
        if (!string.IsNullOrEmpty(data))
        {
            string[]    sep = { _opSep };
            string[]    datas = data.Split(sep, StringSplitOptions.None);
            if (datas != null)
            {
                int i = 0;
                if (datas.Length > i)
                    m_eName = (eCharacterNames)Utility.ParseStrToInt(datas[i++], 0);

                if (datas.Length > i)
                    m_eRarityType = (eRarity)Utility.ParseStrToInt(datas[i++], 0);

                if (datas.Length > i)
                    m_rank = Utility.ParseStrToInt(datas[i++], 0);

                if (datas.Length > i)
                    m_level = Utility.ParseStrToInt(datas[i++], 0);

                if (datas.Length > i)
                    m_health = Utility.ParseStrToInt(datas[i++], 0);

                if (datas.Length > i)
                    m_aiBehaviour = (eAiBalanceInfo)Utility.ParseStrToInt(datas[i++], 0);

                // Clamped so that a negative stored difficulty becomes 0.
                if (datas.Length > i)
                    m_aiDifficulty = Mathf.Max(0,Utility.ParseStrToInt(datas[i++], 0));
                
                if (datas.Length > i)
                    m_statMultiplier = Utility.ParseStrToFloat(datas[i++], 0f);
                
                if (datas.Length > i)
                    m_bRandomForEvents = Utility.ParseStrToInt(datas[i++], 0) == 1;
                
                if (datas.Length > i)
                    m_overridenHealth = Utility.ParseStrToFloat(datas[i++], 0f);
				
				if (datas.Length > i)
                    m_overridenDamage = Utility.ParseStrToFloat(datas[i++], 0f);
				
				if (datas.Length > i)
                    m_OverDrivelevel = Utility.ParseStrToInt(datas[i++], 0);
					
				if (datas.Length > i)
                    m_overrideType = (eOpponentOverride)Utility.ParseStrToInt(datas[i++], 0);
            }
        }
    }
}
