/*
 * Extends episode data with battle-group settings and a participant reward, and converts them to
 * and from one string of tokens, each followed by _epSep. Pack writes a difficulty count, four
 * tokens per difficulty, six scalar settings, then a reward count and one token per reward item.
 * Load walks the same order with a single running index, so the two methods must change together.
 * The constructor prepares thirteen difficulty entries for Load to fill, and Load removes those
 * past the count it read. EpisodeDataWrapper carries the subset of episode fields that EpisodeData
 * writes to and reads from JSON files.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

/// <summary>
/// Serializable class to represent episode data.
/// </summary>
[Serializable]
public class BattleGroupEpisodeData : EpisodeData
{
	/// <summary>
	/// Every token Pack writes, the last one included, is followed by this separator, and Load
	/// splits on it.
	/// </summary>
	private const string _epSep = "2;";

	//Data for BattleGroup SO Instanciation.
	public Reward m_participantReward;
	public int m_battleGroupCount=3;
	public int m_usersPerBattleGroup=10;
	public int m_eventSetDuractionInHours=24;
	public int m_restrictionInHours=12;

	#region Init Method(s)
	public BattleGroupEpisodeData():base()
	{
		// Discards the entries the base constructor created before building the battle-group list.
		m_difficulty.Clear();

		m_difficulty = new List<EpisodeDifficulty>();
		// Creates thirteen entries (i = 0 to 12) with target rating -1. Load fills the first
		// difficultyCount of them and removes the rest, so the difficulty count in the string must
		// not exceed 13.
		for (int i = 0; i <= 12; i++)
		{
			EpisodeDifficulty difficulty = new EpisodeDifficulty();
			difficulty.m_targetRating = -1;

			m_difficulty.Add(difficulty);
		}

		m_participantReward = new Reward ();
		m_battleGroupCount=3;
		m_usersPerBattleGroup=10;
		m_eventSetDuractionInHours = 24;
		m_restrictionInHours = 12;

	}
	~BattleGroupEpisodeData()
	{
		m_difficulty.Clear();
		m_difficulty = null;
	}
	#endregion Init Method(s)

	#region Save/Load Method(s)
	//Difficulty Count#SH#[Loop : difficulty Count -> (difficulty Pack#SH#RecommendedUserCount#SH#EntryEligibility#SH#DiffBG)]#SH#TraversalCost#SH#ArenaType#SH#NumberOfSubBG#SH#UserPerSubBG#SH#EventSetDurationInHours#SH#RestrictionInHours#SH#RewardCount#SH#[Loop : RewardCount] rewardItem Pack
	public override void Load(string data)
	{
		// Stays 0 when data is null or empty, and the trim loop at the end then removes every
		// difficulty entry.
		int difficultyCount = 0;
		if (!string.IsNullOrEmpty(data))
		{
			string[] epSep = { _epSep };
			string[] sTokenEp = data.Split(epSep, StringSplitOptions.None);
			int iEp = 0;
			if (sTokenEp != null)
			{
				if (sTokenEp.Length > iEp)
				{
					// The first token is the number of difficulty groups. Each group is four
					// tokens: packed difficulty, recommended user count, entry eligibility and
					// DiffBG.
					difficultyCount = Utility.ParseStrToInt(sTokenEp[iEp++], 0);
				}

				for (int i = 0; i < difficultyCount; i++)
				{
					if (sTokenEp.Length > iEp)
					{
						m_difficulty[i].Load(sTokenEp[iEp++]);

						// A loaded rating of zero or below is replaced by the computed rating,
						// using the group index as the eDifficulty value; group 2 asks for
						// (eDifficulty)2.
						if (m_difficulty[i].m_targetRating <= 0)
						{
							m_difficulty[i].m_targetRating = m_difficulty[i].GetTargetRating(((eDifficulty)i));
						}
					}
					if (sTokenEp.Length > iEp)
					{
						m_difficulty[i].m_RecommendedUserCount = Utility.ParseStrToInt(sTokenEp[iEp++], 0);
					}
					if (sTokenEp.Length > iEp)
					{
						m_difficulty[i].m_EntryEligibilty.LoadEntryData(sTokenEp[iEp++]);
					}
					if (sTokenEp.Length > iEp)
					{
						m_difficulty[i].m_DiffBG = sTokenEp[iEp++];
					}
				}
			}
			if (sTokenEp.Length > iEp)
			{
				m_traversalCost = Utility.ParseStrToInt(sTokenEp[iEp++], 0);
			}
			if (sTokenEp.Length > iEp)
			{
				m_arenaType = (eArenaType)Utility.ParseStrToInt(sTokenEp[iEp++], 0);
			}
			if (sTokenEp.Length > iEp)
			{
				m_battleGroupCount = Utility.ParseStrToInt(sTokenEp[iEp++], 0);
			}
			if (sTokenEp.Length > iEp)
			{
				m_usersPerBattleGroup = Utility.ParseStrToInt(sTokenEp[iEp++], 0);
			}
			if (sTokenEp.Length > iEp)
			{
				m_eventSetDuractionInHours = Utility.ParseStrToInt(sTokenEp[iEp++], 0);
			}
			if (sTokenEp.Length > iEp)
			{
				m_restrictionInHours = Utility.ParseStrToInt(sTokenEp[iEp++], 0);
			}
			// Items are appended to the reward created in the constructor. A missing item token
			// still adds a default RewardItem.
			int rewardNum = 0;
			if (sTokenEp.Length > iEp)
			{
				rewardNum = Utility.ParseStrToInt(sTokenEp[iEp++], 0);
			}
			for (int j = 0; j < rewardNum; j++)
			{
				RewardItem item = new RewardItem();
				if (sTokenEp.Length > iEp)
				{
					item.Load(sTokenEp[iEp++]);
				}
				m_participantReward.AddRewardToList(item);
			}
		}

		// only consider details until required used count
		for (int i = m_difficulty.Count - 1; i >= difficultyCount; i--)
		{
			m_difficulty.Remove(m_difficulty[i]);
		}
	}

	/// <summary>
	/// Not virtual, so it hides EpisodeData.Pack, and a call through an EpisodeData-typed reference
	/// runs the base layout instead.
	/// </summary>
	public string Pack()
	{
		string data = string.Empty;

		// Writes the current list size, which after Load equals the count that was read, so Load
		// followed by Pack keeps the same number of groups.
		data += string.Format("{0}{1}", m_difficulty.Count, _epSep);

		for (int i = 0; i < m_difficulty.Count; i++)
		{
			data += string.Format("{0}{1}", m_difficulty[i].Pack(), _epSep);
			data += string.Format("{0}{1}", m_difficulty[i].m_RecommendedUserCount, _epSep);
			data += string.Format("{0}{1}", m_difficulty[i].m_EntryEligibilty.PackEntryData(), _epSep);
			data += string.Format("{0}{1}", m_difficulty[i].m_DiffBG, _epSep);
		}

		data += string.Format("{0}{1}", m_traversalCost, _epSep);
		data += string.Format("{0}{1}", (int)m_arenaType, _epSep);
		data += string.Format("{0}{1}", m_battleGroupCount, _epSep);
		data += string.Format("{0}{1}", m_usersPerBattleGroup, _epSep);
		data += string.Format("{0}{1}", m_eventSetDuractionInHours, _epSep);
		data += string.Format("{0}{1}", m_restrictionInHours, _epSep);

		// The count is the full item list size, which matches the one packed token per item
		// written below.
		data += string.Format("{0}{1}", m_participantReward.ItemList.Count, _epSep);
		for (int i = 0; i < m_participantReward.ItemList.Count; i++)
		{
			data += string.Format("{0}{1}", m_participantReward.ItemList[i].Pack(), _epSep);
		}

		return data;
	}
	#endregion Save/Load Method(s)
}

/// <summary>
/// Holds the four episode fields that EpisodeData.Save writes to a JSON text file and LoadFromFile
/// copies back.
/// </summary>
[Serializable]
public class EpisodeDataWrapper
{
	public List<EpisodeDifficulty> m_episodeDifficulty;
	public eStoryLineTypes m_storyLine;
    public eArenaType m_arenaType;
    public int m_traversalCost;
}
