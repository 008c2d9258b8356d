/*
 * Gathers a player's profile screen data from a UI user and their clan into labelled text
 * properties.
 */
using System;

[Serializable]
public class UIPlayerProfile
{
	public string name;

	public string tag;

	public string clanName;

	public string role;

	public string heroesFound;

	public string favHero;

	public string clanRole;

	public int winCount;

	public int matchesPlayed;

	public int donationCount;

	public int highestTrophy;

	public int trophyCount;

	public string nameTxt
	{
		get
		{
			return "PLAYER NAME: " + name;
		}
	}

	public string tagTxt
	{
		get
		{
			return "PLAYER TAG: " + tag;
		}
	}

	public string allianceNameTxt
	{
		get
		{
			return "ALLIANCE NAME: " + clanName;
		}
	}

	public string allianceRoleTxt
	{
		get
		{
			return "ALLIANCE ROLE: " + role;
		}
	}

	public string winsTxt
	{
		get
		{
			return "WINS: " + winCount.ToString();
		}
	}

	public string matchesTxt
	{
		get
		{
			return "MATCHES PLAYED: " + matchesPlayed.ToString();
		}
	}

	public string heroesTxt
	{
		get
		{
			return "HEROS FOUND: " + heroesFound;
		}
	}

	public string favHeroTxt
	{
		get
		{
			return "FAVORITE HERO: " + favHero;
		}
	}

	public string donationTxt
	{
		get
		{
			return "DONATIONS: " + donationCount;
		}
	}

	public string highestTxt
	{
		get
		{
			return "HIGHEST TROPHY: " + highestTrophy;
		}
	}

	public UIPlayerProfile()
	{
	}

	/// <summary>
	/// user, clan, user.rgUser and its profileScores must all be non-null. The tag is always shown
	/// as '---'.
	/// </summary>
	public UIPlayerProfile Copy(UIUser user, UIClan clan)
	{
		name = user.name;
		tag = "---";
		clanName = clan.name;
		role = user.position;
		clanRole = user.positionState.ToString();
		winCount = user.rgUser.profileScores.aWins;
		matchesPlayed = user.rgUser.profileScores.played;
		trophyCount = user.rgUser.profileScores.rank;
		// Missing stats are created on the passed user itself, so that object is changed and later
		// reads see default-constructed stats.
		if (user.stats == null)
		{
			user.stats = new DORTEDEXPlayerStats();
		}
		donationCount = user.stats.donationCount;
		heroesFound = user.stats.SuperStarsFound;
		favHero = user.stats.FavoriteSuperStar;
		highestTrophy = user.stats.HighestTrophies;
		return this;
	}
}
