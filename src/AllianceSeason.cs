/*
 * Stores the player's alliance league id, leaderboard id, score and rank, packed with "AL;" after
 * each field. Load tolerates strings with fewer fields. UpdateSeasonsEvent adds loyalty points to
 * the active season reached through GameManager. It then sends the new total as profile scores and
 * copies the season's league and leaderboard ids into the shared season data.
 */
using UnityEngine;
using BriviTec;
using System.Collections.Generic;
using System;

public class AllianceSeason
{
	public const string _sep = "AL;";
	public string leagueID = string.Empty;
	public string leaderBoardID = string.Empty;
	public ulong score;
	public ulong rank;
	
	//Story Mode- league - story season
	//Challenge Mode - leaders board
	public EventData activeSeason;

	public AllianceSeason ()
	{
	}

	//Packs
	public string Pack()
	{
		string packString = string.Format("{0}{1}{2}{3}{4}{5}{6}{7}",
		                                  leagueID, _sep,
		                                  leaderBoardID, _sep,
		                                  score, _sep,
		                                  rank, _sep
		                                  );
		
		return packString;
	}
	//----------------------
	
	//Loads 
	public void Load(string data)
	{
		if(!string.IsNullOrEmpty(data))
		{
			string[] delim = new string[] {_sep};
			string[] result = data.Split(delim, System.StringSplitOptions.None);
			if(result != null)
			{
				int idx=0;
				// Each field is read only if the split produced it, so a shorter string leaves the
				// later fields at their current values.
				if(result.Length > idx)
					leagueID = result[idx++];
				
				if(result.Length > idx)
					leaderBoardID = result[idx++];
				
				if(result.Length > idx)
					score = (ulong)Utility.ParseStrToInt64(result[idx++], 0);
				
				if(result.Length > idx)
					rank = (ulong)Utility.ParseStrToInt64(result[idx++], 0);
			}
		}
	}
	//----------------------

	public void UpdateSeasonsEvent(int loyaltyPts)
	{
		// Works only when an active season exists and has started. It reads and writes
		// GameManager's shared season data, not the fields of this instance.
		if(GameManager.Instance.ProgressionData.AllianceSeasonData.activeSeason != null 
		   && GameManager.Instance.ProgressionData.AllianceSeasonData.activeSeason.Status == BriviTecMultiplayer.RG_LeagueStatus.Started)
		{		
			//update data
			if(loyaltyPts > GameManager.Instance.ProgressionData.AllianceSeasonData.activeSeason.MaxDeltaScore
			   && GameManager.Instance.ProgressionData.AllianceSeasonData.activeSeason.MaxDeltaScore > 0)
			{
				// A gain above a positive MaxDeltaScore is dropped entirely. With a cap of 100,
				// 150 points record nothing. A cap of 0 or less applies no limit.
				loyaltyPts = 0;
				return;
			}		
			
			double currScore = GameManager.Instance.ProgressionData.AllianceSeasonData.activeSeason.Score;
			// A negative score is treated as unset. A stored -1 plus 20 points gives 20, not 19.
			if(currScore < 0)
			{
				currScore = loyaltyPts;
			}
			else
			{
				currScore += loyaltyPts;
			}
			
			//update active season
			GameManager.Instance.ProgressionData.AllianceSeasonData.activeSeason.UpdateProgress(-1, currScore);	
			
			//set profile UpdateProfileScores
			//update leaderboards
			Dictionary<string,string> leaderboardData = new Dictionary<string, string>();
			//send score
			leaderboardData.Add("x11", currScore.ToString());
			//send league id 
			string leagueId = (GameManager.Instance.ProgressionData.AllianceSeasonData.activeSeason.Progress >= 1.0f ? GameManager.Instance.ProgressionData.AllianceSeasonData.activeSeason.league.id : null);
			
			// The league id is sent only once the season's Progress reaches 1.0; until then both
			// id arguments are null.
			BriviTecMultiplayer.Instance.UpdateProfileScores(BriviTecMultiplayer.UserName, leaderboardData, leagueId, leagueId);
			
			GameManager.Instance.ProgressionData.AllianceSeasonData.leagueID = GameManager.Instance.ProgressionData.AllianceSeasonData.activeSeason.league.id;
			// Uses the first leaderboard config of the league, so an empty config list throws.
			GameManager.Instance.ProgressionData.AllianceSeasonData.leaderBoardID = GameManager.Instance.ProgressionData.AllianceSeasonData.activeSeason.league.leaderboardConfigs[0].id;
		}
	}
}
