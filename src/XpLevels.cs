/*
 * Tracks the player's level, the xp gathered toward the next level and a lifetime xp total, and
 * turns gains into level-ups using a per-level cost table loaded from a resource. Initialize must
 * run before AddXp or any lookup, because it fills the cost table and creates the two lists that
 * level-ups append to. AddXp spends current xp against each level's cost, gathers rewards and
 * unlocked modes, and notifies listeners and the profile service. CacheXpLevelUp records the level
 * and current xp and clears pending rewards so GetXpLevelUp can compare later, and Pack and
 * LoadData store the three counters as one pipe-separated string.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class XpLevels
{
	/// <summary>
	/// -1 means CacheXpLevelUp has not run yet, and GetXpLevelUp returns false until it does.
	/// </summary>
	long previousXp = -1;
	int previousXpLevel = -1;
	/// <summary>
	/// Xp toward the next level, reduced by each level's cost on level-up; the total below is not
	/// reduced then.
	/// </summary>
	ObscuredLong m_CurrentXp;
	ObscuredInt m_CurrentXpLevel;
	ObscuredLong m_CurrentTotalXp;

	/// <summary>
	/// Each entry holds the xp cost to leave level m_xpLevel. Lookups search by m_xpLevel, except
	/// GetTotalXp, which indexes by position.
	/// </summary>
	public List<XpValues> XpCurveBaseData;

	List<eGameMode> levelUpModes;

	List<RewardItem> levelUpRewards;


	public XpLevels()
	{
		CurrentXp = 0;
		CurrentXpLevel = 1;
	}

	public int PreviousXpLevel
	{
		get
		{
			return previousXpLevel;
		}
	}

	public long PreviousXP
	{
		get
		{
			return previousXp;
		}
	}

	public List<eGameMode> LevelUpModes
	{
		get
		{
			return levelUpModes;
		}
	}

	public List<RewardItem> LevelUpRewards
	{
		get
		{
			return levelUpRewards;
		}
	}

	public ObscuredLong CurrentXp
	{
		get
		{
			return m_CurrentXp;
		}
		set
		{
			m_CurrentXp = value;
		}
	}

	public ObscuredInt CurrentXpLevel
	{
		get
		{
			return m_CurrentXpLevel;
		}
		set
		{
			m_CurrentXpLevel = value;
		}
	}

	public ObscuredLong CurrentTotalXp
	{
		get
		{
			return m_CurrentTotalXp;
		}
		set
		{
			m_CurrentTotalXp = value;
		}
	}





	/// <summary>
	/// Only a zero total is rebuilt, from whatever level and current xp are set when this runs; a
	/// nonzero total is kept. At level 3 with costs 100 and 200 for levels 1 and 2 and 50 current
	/// xp, the total becomes 350.
	/// </summary>
	public void Initialize()
	{

		PlayerXpLevel m_xpleveldata = (PlayerXpLevel)Object.Instantiate( Resources.Load( "02_PlayerData/PlayerXpLevel" ) ) as PlayerXpLevel;
		m_xpleveldata.Load();


		
		XpCurveBaseData = m_xpleveldata.XpCurveBaseData;

		if( (long)CurrentTotalXp == 0 )
		{
			if(CurrentXpLevel >= 1 || CurrentXp > 0)
				CurrentTotalXp = GetTotalXp( CurrentXpLevel, CurrentXp );
		}

		levelUpModes = new List<eGameMode>();
		levelUpRewards = new List<RewardItem>();
	}


	/// <summary>
	/// Both counters are raised before the level lookup, so when the current level has no curve
	/// entry the xp is still added, but no event or progression update follows.
	/// </summary>
	public void AddXp(ObscuredInt xpVal)
	{
		int prevLevel = 0;


		List<RewardItem> levelupRewardList = new List<RewardItem>();
		
		m_CurrentXp = m_CurrentXp + xpVal;

		m_CurrentTotalXp = m_CurrentTotalXp + xpVal;



		XpValues cur_xpdata = XpCurveBaseData.Find( x => x.m_xpLevel == CurrentXpLevel );

		if ( cur_xpdata == null )
			return;



		bool isLevelIncreased = false;

		prevLevel = CurrentXpLevel;
		
		
		// One grant can pass several levels. For example, with 50 of 100 xp at level 3 and a level
		// 4 cost of 200, gaining 300 goes to level 4 with 250 xp, then to level 5 with 50 xp. Each
		// pass uses the cost of the level being left.
		while( m_CurrentXp >= cur_xpdata.m_xpValue )
		{
			m_CurrentXp = m_CurrentXp - cur_xpdata.m_xpValue;
			
			CurrentXpLevel++;

			isLevelIncreased = true;

			// Rewards for each level reached are collected and processed together after the loop.
			levelupRewardList.AddRange(GameManager.Instance.MyWareHouse.My_XpLevelUp_RewardData.GetXpLevelUpRewards((int)CurrentXpLevel, 3));

			GameManager.Instance.MyPlayerData.ProfileSelectData.PlayerLevel = (int)CurrentXpLevel;

			cur_xpdata = XpCurveBaseData.Find( x => x.m_xpLevel == CurrentXpLevel );
			if ( cur_xpdata == null )
				break;
		}


		// Fires on every grant that finds a curve entry for the current level, with or without a
		// level-up.
		if (UIManager.OnExperienceChangeEvent != null)
		{
			UIManager.OnExperienceChangeEvent(CurrentXpLevel);
		}


		// update xp after level up, otherwise once in a while
		if (isLevelIncreased || (Random.Range (1, 100) <= 20))
		{
			// Reached on every level-up, and otherwise when Random.Range(1, 100), which yields 1
			// to 99 for ints, is 20 or less, about 20 in 99 calls. Only level-ups pass the
			// OnLevelUp tag.
			Dictionary<string,string> pvpData = new Dictionary<string, string> ();
			pvpData.Add ("xp", m_CurrentTotalXp.ToString ());
			pvpData.Add ("level", CurrentXpLevel.ToString ());

			if (isLevelIncreased) {
				BriviTec.BriviTecMultiplayer.Instance.UpdateProfileScores(BriviTec.BriviTecMultiplayer.UserName,pvpData,null, "OnLevelUp");
			} else {
				BriviTec.BriviTecMultiplayer.Instance.UpdateProfileScores(BriviTec.BriviTecMultiplayer.UserName,pvpData,null, null);
			}
		}

		if( isLevelIncreased )
		{
			// Unlocks compare with ==, so a grant that jumps past an unlock level without ending
			// on it adds no mode.
			if (CurrentXpLevel == GameManager.Instance.m_gameVariables.VersusUnlockLevel)
			{
				BriviTec.BriviTecMultiplayer.Instance.GetRunningLeagues_RG(null);

				levelUpModes.Add(eGameMode.PVP_EVENT);
			}

			if( CurrentXpLevel == GameManager.Instance.m_gameVariables.PvEEventUnlockLevel)
			{
				BriviTec.BriviTecMultiplayer.Instance.GetRunningLeagues_RG(null);

				levelUpModes.Add(eGameMode.PVE_EVENT);
			}


			// Rewards are also kept in levelUpRewards, so LevelUpRewards lists everything gained
			// since the last CacheXpLevelUp.
			if( levelupRewardList != null && levelupRewardList.Count > 0 )
			{
				RewardAnalyser.ProcessRewardList(levelupRewardList, 1f, "REWARD_LEVELUP");
				
				levelUpRewards.AddRange(levelupRewardList);
			}


			RGA.On_Player_Level_Achieved(levelupRewardList, GameManager.Instance.StoryModeMgr.IsExtendedStory());

			// Game of whales - Send player level event
			if (RGGameOfWhalesManager.IsGameOfWhalesEnable)
			{
				RGGameOfWhalesManager.SendUserEventData("CurrentXpLevel", CurrentXpLevel.ToString());
				RGGameOfWhalesManager.SendUserEventData("XpLevelRange", RGGameOfWhalesManager.GetXPLevelRange((int)CurrentXpLevel));
			}

			FacebookController.Instance.LogAchievedLevelEvent((int)CurrentXpLevel);

			// Reports the number of levels gained, such as 2 for a move from level 3 to 5; the
			// call after this block reports the raw grant.
			GameManager.Instance.UpdateProgression(eItemCategory.MAX,0,(int)CurrentXpLevel - prevLevel);
		}

		GameManager.Instance.UpdateProgression(eItemCategory.XP,0,xpVal);
	}

	public int GetCurrentXpLevel()
	{
		return m_CurrentXpLevel;
	}

	/// <summary>
	/// Fraction of the current level's cost already gathered: 50 of 200 gives 0.25. Past the last
	/// curve entry GetNextXpLevel returns CurrentXp, so the result is 1, or NaN when CurrentXp is
	/// 0.
	/// </summary>
	public float GetCurrentXpFactor()
	{
		return (float)CurrentXp / GetNextXpLevel();
	}

	/// <summary>
	/// Gets the xp required from at a level LevelFrom  to LevelTo
	/// </summary>
	/// <returns>The xp required.</returns>
	/// <param name="levelFrom">Level from.</param>
	/// <param name="levelTo">Level to.</param>
	public long GetXpRequired(int levelFrom, int levelTo)
	{
		// Sums costs from levelFrom up to but not including levelTo, skipping levels with no
		// entry. With costs 100 and 200 at levels 3 and 4, GetXpRequired(3, 5) is 300; levelFrom
		// at or above levelTo gives 0.
		long xp = 0;
		
		XpValues tempData = null;
		
		for(int i = levelFrom ; i < levelTo ; i++)
		{
			tempData = XpCurveBaseData.Find( x => x.m_xpLevel == i );
			if(tempData != null)
			{
				xp += tempData.m_xpValue;
			}
		}

		return xp;
	}

	/// <summary>
	/// Get the xp limit for a given level.
	/// </summary>
	/// <param name="level">level.</param>
	public long GetXpLimit(int level)
	{
		XpValues tempData = XpCurveBaseData.Find (x => x.m_xpLevel == level);
		if (tempData != null) {
			return tempData.m_xpValue;
		}
		
		return 0;
	}

	/// <summary>
	/// Same lookup as GetXpLimit for the current level, but a missing entry returns CurrentXp
	/// instead of 0.
	/// </summary>
	public long GetNextXpLevel()
	{
		XpValues nextxpdata = null;

		foreach (XpValues xpdata in XpCurveBaseData) {
			if( xpdata.m_xpLevel == CurrentXpLevel)
			{
				nextxpdata = xpdata;
				break;
			}
		}

		if (nextxpdata == null)
			return CurrentXp;

		return (nextxpdata.m_xpValue );
	}


	/// <summary>
	/// levelUpModes is not cleared here, so unlocked modes stay listed across caches.
	/// </summary>
	public void CacheXpLevelUp()
	{
		previousXpLevel = CurrentXpLevel;
		previousXp = CurrentXp;

		if (levelUpRewards != null) {
			levelUpRewards.Clear ();
		}
	}

	public bool GetXpLevelUp()
	{
		return ((previousXpLevel > -1) && (previousXpLevel < CurrentXpLevel));
	}
	
	public int GetXpLevelMax()
	{
		int maxXPLevel = 100;

		if( XpCurveBaseData != null )
		{
			// Treats the top level as the one after the last entry, so 99 entries give a maximum
			// of 100.
			maxXPLevel = XpCurveBaseData.Count + 1;
		}
		
		return maxXPLevel;
	}

	public string Pack()
	{
		// Order is current xp, level, total, the same order LoadData reads them.
		string data =  string.Format("{0}|{1}|{2}",CurrentXp.ToString(),CurrentXpLevel.ToString(),CurrentTotalXp.ToString());


		return data;
	}

	public void LoadData( string data )
	{
		if(string.IsNullOrEmpty(data))
			return;

		// Fields are read in order, and missing trailing ones keep their current values, so a
		// two-field string leaves the total unchanged. A non-numeric field throws FormatException
		// with earlier fields already set.
		string[] parseString = data.Split(new char[]{'|'});

		int i = 0;

		if(parseString.Length > i)
			CurrentXp = System.Convert.ToInt64(parseString[i++]);
		
		if(parseString.Length > i)
			CurrentXpLevel = System.Convert.ToInt32(parseString[i++]);

		if( parseString.Length > i)
			CurrentTotalXp = System.Convert.ToInt64(parseString[i++]);
	}

	/// <summary>
	/// The curve is indexed by position, not by level number. This assumes entry k belongs to level
	/// k+1 and that there are at least currentXpLevel - 1 entries, otherwise the index is out of range.
	/// </summary>
	long GetTotalXp( int currentXpLevel, long CurrentXp)
	{
		long totalXp = 0;

		for(int temp = 0 ; temp < currentXpLevel - 1; temp++)
		{
			totalXp += XpCurveBaseData[ temp ].m_xpValue;
		}
		totalXp += CurrentXp;

		return totalXp;
	}
}
