using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Owns one progress record per configured achievement and one handler per record, both in the
/// config list's order.
/// </summary>
public class AchivementManager
{
	public MyDelegate.DelegateVoidSingleParam<eGameMode> 		m_onEpisodeComplete;
	public MyDelegate.DelegateVoidDualParam<eCardTier, bool> 	m_OnSpecialDone;
	public MyDelegate.DelegateVoidDualParam<eRarity, int> 		m_OnCharOwnedForRarity;
	public MyDelegate.DelegateVoidSingleParam<CharacterDetails> m_OnCharMaxedOut;
	public MyDelegate.DelegateVoidSingleParam<BoostBase> m_BoostUsed;
	
	public AchievementList m_AchievementConfigData;

	public List<AchivementBase> m_achListWithProgress = null;
	private List<AchivementHandlerBase> m_achivementHandlerList;
	
	//we ll use this variable to achievement count while in fights
	//we ll reset the variable after the fight so that it dont affect anything
	//This logic is because we would like to show achievement unlocked message in the victory panel
	//So we need tat count..that's why we are adding this.
	public int m_AchUnlockedInFight = 0;

	/// <summary>
	/// Gets the list of ach's in game
	/// </summary>
	/// <value>The ach list.</value>
	public List<AchivementHandlerBase> AchivementHandlerList
	{
		get{return m_achivementHandlerList;}
	}
	
	/// <summary>
	/// Initializes a new instance of the <see cref="AchivementManager"/> class.
	/// </summary>
	public AchivementManager()
	{
		m_achivementHandlerList = new List<AchivementHandlerBase>();
		m_achListWithProgress = new List<AchivementBase>();
	}
	
	/// <summary>
	/// Finalizes an instance of the <see cref="AchivementManager"/> class.
	/// </summary>
	~AchivementManager()
	{
	}

	public void Initialize()
	{
		// Resources.Load gives null if the asset is missing; InitFromSO then adds nothing and the
		// progress list stays empty.
		m_AchievementConfigData = Resources.Load("25_Achievements/AchievementConfigData" , typeof(AchievementList)) as AchievementList;

		//Initialize from script object
		InitFromSO();
	}

	/// <summary>
	/// Initialize scriptable object data 
	/// </summary>
	private void InitFromSO()
	{
		// An empty or missing config leaves the progress list empty, so later loads of "Ach_" keys
		// index past its end.
		if(m_AchievementConfigData != null && m_AchievementConfigData.m_lstAchievements.Count > 0)
		{
			for (int i = 0; i < m_AchievementConfigData.m_lstAchievements.Count; i++)
			{
				AchivementBase newAch = new AchivementBase();
				// The list index is passed as the id, so save keys and handler order depend on the
				// config list's order.
				newAch.SetAchData(m_AchievementConfigData.m_lstAchievements[i], i);
				
				m_achListWithProgress.Add(newAch);
			}
		}
	}

	/// <summary>
	/// Des the register achivement callback.
	/// This function is to Deregister each achievement's callback
	/// which is registered (eg:Fight start, fight end etc..)
	/// </summary>
	public void DeRegisterAchivementCallback()
	{
		if(m_achivementHandlerList != null)
		{
			for (int i = 0; i < m_achivementHandlerList.Count; i++) 
			{
				m_achivementHandlerList[i].DeRegisterCallBack();
			}
		}
	}
	
	/// <summary>
	/// Initializes the achievements handlers
	/// </summary>
	public void InitializeAchievementsHandlers()
	{
		// Cleared first so that calling this again does not duplicate handlers; callbacks of the
		// old handlers stay registered unless DeRegisterAchivementCallback ran before.
		m_achivementHandlerList.Clear();
		if(m_achListWithProgress != null)
		{
			for (int i = 0; i < m_achListWithProgress.Count; i++)
			{

				AchivementBase sseAchData = m_achListWithProgress[i];
				
				AchivementHandlerBase achHandler = null;
				
				// A type not listed below leaves achHandler null; it is still added to the list
				// and the RegisterCallBack call below would throw on it.
				switch(sseAchData.AchivementType) 
				{
					//If Ach type is  <TierName>CompleteChapter<x>
				case eAchivementType.StoryAccomplish1:
				case eAchivementType.StoryAccomplish2:
				case eAchivementType.StoryAccomplish3:
				case eAchivementType.StoryAccomplish4:
				case eAchivementType.StoryAccomplish5:
					achHandler = (AchivementHandlerBase)(new AchStoriedAccomplish(sseAchData));
					break;
					
					//If Ach type is <TierName>SepcialCharUpgrade<x>
				case eAchivementType.SomethingSpecial1:
				case eAchivementType.SomethingSpecial2:
				case eAchivementType.SomethingSpecial3:
				case eAchivementType.SomethingSpecial4:
				case eAchivementType.SomethingSpecial5:
					achHandler = (AchivementHandlerBase)(new AchSomethingSpecial(sseAchData));
					break;
					
					//If Ach type is <CharacterName>Lv<Level>
				case eAchivementType.Starman1:
				case eAchivementType.Starman2:
				case eAchivementType.Starman3:
				case eAchivementType.Starman4:
				case eAchivementType.Starman5:
					achHandler = (AchivementHandlerBase)(new AchStarMan (sseAchData));
					break;
					
					//If ach type is <SameRarityChars><Lv><Level>
				case eAchivementType.TwoCool1:
				case eAchivementType.TwoCool2:
				case eAchivementType.TwoCool3:
				case eAchivementType.TwoCool4:
				case eAchivementType.TwoCool5:
					achHandler = (AchivementHandlerBase)(new AchTwoCool (sseAchData));
					break;
					
					//If ach type is <CharCoun>CharHasRarity<HexRarity>
				case eAchivementType.ThreesACrowd1:
				case eAchivementType.ThreesACrowd2:
				case eAchivementType.ThreesACrowd3:
				case eAchivementType.ThreesACrowd4:
				case eAchivementType.ThreesACrowd5:
					achHandler = (AchivementHandlerBase)(new AchThreesACrowd(sseAchData));
					break;
					
					//If ach type is <CharCount>CharAreMaxLv
				case eAchivementType.FourTheWin1:
				case eAchivementType.FourTheWin2:
				case eAchivementType.FourTheWin3:
				case eAchivementType.FourTheWin4:
				case eAchivementType.FourTheWin5:
					achHandler = (AchivementHandlerBase)(new AchFourTheWin(sseAchData));
					break;
					
					//If ach type is <OneChar>OwnLv<Level>
				case eAchivementType.OneToWatch1:
				case eAchivementType.OneToWatch2:
				case eAchivementType.OneToWatch3:
				case eAchivementType.OneToWatch4:
				case eAchivementType.OneToWatch5:
					achHandler = (AchivementHandlerBase)(new AchOneToWatch(sseAchData));
					break;
					
					//If ach type is <CharCout>CharOwnLv<Level>
				case eAchivementType.TwoTheMax1:
				case eAchivementType.TwoTheMax2:
				case eAchivementType.TwoTheMax3:
				case eAchivementType.TwoTheMax4:
				case eAchivementType.TwoTheMax5:
					achHandler = (AchivementHandlerBase)(new AchTwoTheMax(sseAchData));
					break;
					
					//If ach type is <OneChar>Rarity<Level>
				case eAchivementType.ThirdGeneration1:
				case eAchivementType.ThirdGeneration2:
				case eAchivementType.ThirdGeneration3:
				case eAchivementType.ThirdGeneration4:
				case eAchivementType.ThirdGeneration5:
					achHandler = (AchivementHandlerBase)(new AchThirdGeneration(sseAchData));
					break;
					
					//If ach type is <CharCount>CharRarity<Level>
				case eAchivementType.FourTheAges1:
				case eAchivementType.FourTheAges2:
				case eAchivementType.FourTheAges3:
				case eAchivementType.FourTheAges4:
				case eAchivementType.FourTheAges5:
					achHandler = (AchivementHandlerBase)(new AchFourTheAges(sseAchData));
					break;
					
					//If ach type is >OwnPowerOfLv<Level>
				case eAchivementType.PowerUp1:
				case eAchivementType.PowerUp2:
				case eAchivementType.PowerUp3:
				case eAchivementType.PowerUp4:
				case eAchivementType.PowerUp5:
					achHandler = (AchivementHandlerBase)(new AchPowerUp(sseAchData));
					break;
				}
				
				//Adding to the list
				m_achivementHandlerList.Add(achHandler);
				
				//if Achievement is complete then there is no need to "RegisterCallBack"
				if(!sseAchData.IsComplete)
				{
					achHandler.RegisterCallBack();
				}
			}
		}
		else {
			Debug.Log("Achivement : m_achivementList is  null");
		}
	}

	/// <summary>
	/// Reports the progress for all achievement's!
	/// This function is called from 'MissionController' which reports progress to Achievements 
	/// when mission ends!
	/// </summary>
	public void ReportProgressAtGameEnd()
	{
		// Reports through every handler, including completed ones that never registered callbacks.
		foreach(AchivementHandlerBase eachAchHandler in m_achivementHandlerList)
		{
			eachAchHandler.ReportProgressAtGameEnd();
		}
	}
	
	/// <summary>
	/// Keys are "Ach_" plus the list position, for example "Ach_0", "Ach_1"; LoadData reads that
	/// number back as an index.
	/// </summary>
	public Dictionary<string, object> Pack()
	{
		Dictionary<string, object> retVal = new Dictionary<string, object>();
		int count = 0;
		foreach(AchivementBase achData in m_achListWithProgress)
		{
			retVal.Add("Ach_" + count.ToString(), achData.Pack());
			count++;
		}
		
		return retVal;
	}
	
	public void LoadData(Dictionary<string, object> data)
	{
		if(data != null)
		{	
			foreach(KeyValuePair<string, object> pair in data)
			{
				// Contains, not StartsWith, so any key holding "Ach_" is taken; Substring(4)
				// assumes the prefix sits at the start.
				if(pair.Key.Contains("Ach_"))
				{
					// int.Parse throws on a non-numeric suffix; an index outside the list, for
					// example after the config list shrinks, is skipped.
					int AchID = int.Parse(pair.Key.Substring(4).Trim());
					if(AchID >= 0 && AchID < m_achListWithProgress.Count)
						m_achListWithProgress[AchID].Load(pair.Value as string);
				}
			}
		}
	}
}
