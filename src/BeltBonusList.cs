/*
 * Keeps a list of BeltBonus entries and saves them as one string in which each packed bonus is
 * followed by ';'. Pack writes only bonuses whose IsActive is true, while Load appends every
 * non-empty entry to the existing list without clearing it first. Game modes map to belts as story
 * mode to WC_Belt and PVE event to ICC_Belt, and GetMultiplier combines all bonuses into one
 * factor.
 */
using System.Collections.Generic;

public class BeltBonusList
{
	static string _sep = ";";
	#region Private fields
	List<BeltBonus> m_beltBonusList;
	#endregion

	#region Public Properties
	public BeltBonusList()
	{
		m_beltBonusList = new List<BeltBonus>();
	}

	public List<BeltBonus> BonusList
	{
		get
		{
			return m_beltBonusList;
		}
		set
		{
			m_beltBonusList = value;
		}
	}
	#endregion
	#region Public Methods
	public void AddBeltBonus(BeltBonus a_beltBonus)
	{
		m_beltBonusList.Add(a_beltBonus);
	}

	public float GetMultiplier()
	{
		// Starts at 1 so an empty list gives 1.0; every bonus counts, active or not, e.g.
		// multipliers 1.5 and 2 give 3.0.
		float multiplier = 1.0f;
		foreach(BeltBonus bonus in BonusList)
		{
			multiplier *= bonus.Multiplier;
		}
		return multiplier;
	}

	public BriviTecTimer GetBeltTimer(eGameMode a_gameMode)
	{
		BeltBonus bonus = GetActiveBelt(a_gameMode);
		if(bonus != null)
		{
			return bonus.BeltTimer;
		}
		return null;
	}

	public bool HasValidBelt(eGameMode a_gameMode)
	{
		// Modes other than the two cases keep NONE, so only a bonus whose type is NONE can match
		// them; the first match decides, with no IsActive check.
		eBeltTypes worldOfStoryMode = eBeltTypes.NONE;
		switch(a_gameMode)
		{
			case eGameMode.STORY_MODE:
			{
				worldOfStoryMode = eBeltTypes.WC_Belt;
			}
			break;
			case eGameMode.PVE_EVENT:
			{
				worldOfStoryMode = eBeltTypes.ICC_Belt;
			}
			break;
		}

		foreach(BeltBonus bonus in BonusList)
		{
			if(bonus.BeltType == worldOfStoryMode)
			{
				return true;
			}
		}
		return false;
	}

	public BeltBonus GetActiveBelt(eGameMode a_gameMode)
	{
		// Same mapping and first-match search as HasValidBelt, returning the bonus itself or null.
		eBeltTypes worldOfStoryMode = eBeltTypes.NONE;
		switch(a_gameMode)
		{
			case eGameMode.STORY_MODE:
			{
				worldOfStoryMode = eBeltTypes.WC_Belt;
			}
			break;
			case eGameMode.PVE_EVENT:
			{
				worldOfStoryMode = eBeltTypes.ICC_Belt;
			}
			break;
		}

		foreach(BeltBonus bonus in BonusList)
		{
			if(bonus.BeltType == worldOfStoryMode)
			{
				return bonus;
			}
		}
		return null;
	}

	public string Pack()
	{
		string data = string.Empty;
		foreach(BeltBonus iter in m_beltBonusList)
		{
			if(iter.IsActive())
			{
				data += string.Format("{0}{1}", iter.Pack(), _sep);
			}
		}
		return data;
	}
	
	public void Load(string a_data)
	{
		if(!string.IsNullOrEmpty(a_data))
		{
			string[] arr = a_data.Split(new string[]{_sep}, System.StringSplitOptions.None);
			
			if (arr.Length > 0)
			{
				int j = 0;
				while (j < arr.Length)
				{
					string entry = arr[j++];
					// Skips the empty part that the trailing ';' written by Pack leaves at the
					// end.
					if(!string.IsNullOrEmpty(entry))
					{
						BeltBonus data = new BeltBonus();
						data.Load(entry);
						AddBeltBonus(data);
					}
				}
			}
		}
	}
	#endregion
}
