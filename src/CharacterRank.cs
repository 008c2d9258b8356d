/*
 * Drives a character's level progression within one rank, using a per-level XP table that
 * InitializeRank takes from a config. UpgradeLevel spends the added XP against each level's
 * UpgradeXp, raises CurrentLevel, fires the level-up delegate and recomputes stats, then notifies
 * player data and the quest callback. The projected methods run the same walk on ProjectedXp and
 * ProjectedLevel only, so an upgrade can be previewed without committing it. Levels are zero-based
 * positions in the level list.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Current Character Rank
/// </summary>
[System.Serializable]
public class CharacterRank 
{
    public delegate void CharacterLevelUpDelegate();
    /// <summary>
    /// Invoked once for each level gained in UpgradeLevel, before stats are recalculated;
    /// ProjectedUpgradeLevel never calls it.
    /// </summary>
    public CharacterLevelUpDelegate m_CharacterLevelUpDelegate;

    [SerializeField]
    private int m_rankUpCost;

    [SerializeField] private List<CharacterLevel> m_characterLeveList = new List<CharacterLevel>();
    [SerializeField] private List<CharacterRankUp> m_rankUpReq = new List<CharacterRankUp>();

    private bool m_rankUpAvailable = false;
        
    /// <summary>
    /// Assigns the config's lists by reference, so later edits on either side are seen by both; the
    /// cost is truncated to int.
    /// </summary>
    public void InitializeRank(SingleRankConfig _RankConfigSO)
    {
        m_characterLeveList = _RankConfigSO.MyLevelUpConfig.LevelUpList;
        m_rankUpReq          = _RankConfigSO.MyRankUpReqConfig.MyRankUpReqList;
        m_rankUpCost       = (int)_RankConfigSO.RankUpCost;
    }

    public int MaxLevel
    {
        get { return m_characterLeveList.Count - 1; }
    }

    public int RankUpCost
    {
        get
        {
            return m_rankUpCost;
        }
        set { m_rankUpCost = value; }
    }

    public List<CharacterLevel> LevelList
    {
        get { return m_characterLeveList; }
    }

    public List<CharacterRankUp> RankUpReq
    {
        get { return m_rankUpReq; }
    }

    public void UpgradeLevel(CharacterDetails charDetails, int totalXP)
    {
        int characterOldLevel = (int)charDetails.CurrentLevel;

        charDetails.CurrentXp += totalXP;

        // Save Total Cost to Level up
        charDetails.LevelUpCost = Mathf.FloorToInt(totalXP * GameVariables.Instance.CharUpgradeData.LEVEL_UP_COST_FACTOR);

        // Each pass pays off the current level's UpgradeXp. With thresholds 100, 150 and 0, level
        // 0 and 30 XP, adding 250 gives 280, then 180 at level 1, then 30 at level 2, where the
        // last-level branch sets XP to that level's UpgradeXp of 0 and stops.
        while (charDetails.CurrentXp >= m_characterLeveList[(int)charDetails.CurrentLevel].UpgradeXp)
		{
			charDetails.CurrentXp -= m_characterLeveList[(int)charDetails.CurrentLevel].UpgradeXp;

            // At the last index the loop must break, because the next check would index past the
            // list; XP is clamped and the projection is synced to the capped state.
            if ((int)charDetails.CurrentLevel == (m_characterLeveList.Count - 1) ) {

				charDetails.CurrentXp = m_characterLeveList[(int)charDetails.CurrentLevel].UpgradeXp;
                charDetails.ProjectedXp = charDetails.CurrentXp;
                charDetails.ProjectedLevel = charDetails.CurrentLevel;

                break;
			}

			charDetails.CurrentLevel++;
            charDetails.ProjectedLevel = charDetails.CurrentLevel;
            charDetails.ProjectedXp = charDetails.CurrentXp;

            if(m_CharacterLevelUpDelegate != null)
            {
                m_CharacterLevelUpDelegate();
            }

			charDetails.CalculateCharStatsForCurrentRankLevel(IsOwned: true);
            charDetails.CalculateProjectedCharStats((int)charDetails.CurrentRank , (int)charDetails.ProjectedLevel);

		}

		// Player-wide profile updates run only if at least one level was gained.
		if((int)charDetails.CurrentLevel > characterOldLevel)
        {
			GameManager.Instance.MyPlayerData.SetTopCharacter();
			GameManager.Instance.MyPlayerData.UpdateProfileforCharacter();
        }

		#region Quest Callback
		// The quest callback fires even when no level was gained, passing equal old and new
		// levels.
		if(GameManager.Instance.QuestCallbackSystem.m_OnLevelUpFromTo != null)
		{
			GameManager.Instance.QuestCallbackSystem.m_OnLevelUpFromTo(charDetails.m_eNames,
				charDetails.CharacterRarity, charDetails.CharacterColor, characterOldLevel, charDetails.CurrentLevel);
		}
		#endregion
    }

    public float GetUpgradeLevelXpRatio(CharacterDetails charDetails)
    {
        // The float cast avoids integer division; a zero UpgradeXp gives infinity or NaN rather
        // than an exception.
        return charDetails.CurrentXp / (float)(m_characterLeveList[(int)charDetails.CurrentLevel].UpgradeXp);
    }

    public bool IsLevelUpAvailable(CharacterDetails charDetails)
    {
        // Returns false only at the last level once its threshold is met; everywhere else it
        // returns true.
        if ((int)charDetails.CurrentLevel >= (m_characterLeveList.Count - 1) && (int)charDetails.CurrentXp >= m_characterLeveList[(int)charDetails.CurrentLevel].UpgradeXp)
        {
            return false;
        }

        return true;
    }
    #region PROJECTED VALUES

    public void ProjectedUpgradeLevel(CharacterDetails charDetails, int totalXP)
    {
        // XP is rebuilt from CurrentXp on each call, while the level walk starts from whatever
        // ProjectedLevel already holds; current values are left untouched.
        charDetails.ProjectedXp = charDetails.CurrentXp;
        charDetails.ProjectedXp += totalXP;

        while (charDetails.ProjectedXp >= m_characterLeveList[(int)charDetails.ProjectedLevel].UpgradeXp)
        {
            charDetails.ProjectedXp -= m_characterLeveList[(int)charDetails.ProjectedLevel].UpgradeXp;

            if ((int)charDetails.ProjectedLevel == (m_characterLeveList.Count - 1))
            {
                charDetails.ProjectedXp = m_characterLeveList[(int)charDetails.ProjectedLevel].UpgradeXp;
                break;
            }

            charDetails.ProjectedLevel++;                                            

        }
        // Stats are projected for ProjectedRank, where UpgradeLevel uses CurrentRank.
        charDetails.CalculateProjectedCharStats((int)charDetails.ProjectedRank, (int)charDetails.ProjectedLevel);
    }

    public float GetProjectedUpgradeLevelXpRatio(CharacterDetails charDetails)
    {
        return charDetails.ProjectedXp / (float)(m_characterLeveList[(int)charDetails.ProjectedLevel].UpgradeXp);
    }

    public bool IsProjectedLevelUpAvailable(CharacterDetails charDetails)
    {
        if ((int)charDetails.ProjectedLevel >= (m_characterLeveList.Count - 1) && (int)charDetails.ProjectedXp >= m_characterLeveList[(int)charDetails.ProjectedLevel].UpgradeXp)
        {
            return false;
        }

        return true;
    }
    #endregion
}
