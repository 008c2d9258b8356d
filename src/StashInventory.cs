/*
 * Holds a list of owned items with expiry timers, turns it into one text string and back, and
 * drops items once their time runs out. AddItemsToStash gives each new item an expiry time of
 * server time plus a configured number of minutes, and UpdateStashItems then advances every timer
 * and removes items whose remaining time reaches zero. Pack writes each entry as a category
 * number, a semicolon and category-specific fields, with tildes between entries, and LoadData
 * splits that same layout to rebuild typed items by category. Adding, expiring and replacing raise
 * PlayerInventory.OnStashChangedEvent, while Clear, LoadData and RemoveFromStash with refresh
 * false do not.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class StashInventory
{
	/// <summary>
	/// The single backing list. GetStashList hands out this same instance, and UpdateStashInventory
	/// can swap it for another.
	/// </summary>
	private List<OwnedItem> m_StashList;
	
	public StashInventory()
	{
		m_StashList = new List<OwnedItem>();
	}

	/// <summary>
	/// Finalizers run on the GC thread, and the list may still be held by other code through
	/// GetStashList or UpdateStashInventory, so only the reference is dropped here.
	/// </summary>
	~StashInventory()
	{
        m_StashList = null;
	}

	/// <summary>
	/// Returns the live list, not a copy, so changes a caller makes raise no change event.
	/// </summary>
	public List<OwnedItem> GetStashList()
	{
		return m_StashList;
	}

     /// <summary>
     /// FindAll builds a new list, so removing from the result leaves the stash unchanged; a
     /// category with no items gives an empty list.
     /// </summary>
     public List<OwnedItem> GetStashItemsOfType( eItemCategory _Cat )
    {
        return m_StashList.FindAll (t => t.m_eCategory == _Cat);
    }




	
	/// <summary>
	/// Empties the list in place without raising the change event.
	/// </summary>
	public void Clear()
	{
        
         m_StashList.Clear ();
       
        
       
	}
	
	/// <summary>
	/// Expiry is an absolute server time: with a configured 30 minutes and a server time of 1000
	/// seconds, the timer is set to 1000 + 30 * SECS_PER_MIN. The item is appended even if it is
	/// already in the list.
	/// </summary>
	public void AddItemsToStash(OwnedItem item)
	{
		// prepare timer
		item.MyTimer.TimeInSeconds = BriviTec.BriviTecMultiplayer.Instance.TimeInSeconds + (GameManager.Instance.m_gameVariables.StashItemExpiryTimeInMins * Constants.SECS_PER_MIN);
		m_StashList.Add(item);

		// Invoking a delegate with no subscribers would throw, hence the null check before each
		// raise.
		if (PlayerInventory.OnStashChangedEvent != null)
		{
			PlayerInventory.OnStashChangedEvent();
		}
	}

	/// <summary>
	/// Walks from the end so RemoveAt(i) only shifts entries already visited and none is skipped.
	/// Each timer is refreshed before its remaining time is read, and the event fires once per
	/// expired item, so three expiries in one call raise it three times.
	/// </summary>
	public void UpdateStashItems()
	{
		for( int i = m_StashList.Count - 1; i >= 0; i-- )
		{
			m_StashList[i].MyTimer.UpdateTime();
			
			if( m_StashList[i].MyTimer.TimeLeftInSeconds <= 0)
			{
				// Reported before removal, while the entry is still at index i.
				RGA.OnStashItemExpired(m_StashList[i]);

				m_StashList.RemoveAt( i );

				if (PlayerInventory.OnStashChangedEvent != null)
				{
					PlayerInventory.OnStashChangedEvent();
				}
				
			}
		}
	}

	/// <summary>
	/// The old list is emptied before the field is rebound, so a reference obtained earlier from
	/// GetStashList ends up empty. newlist is stored by reference, so later changes through either
	/// reference affect the stash.
	/// </summary>
	public void UpdateStashInventory(List<OwnedItem> newlist)
	{
		m_StashList.Clear();
		m_StashList = newlist;

		if (PlayerInventory.OnStashChangedEvent != null)
		{
			PlayerInventory.OnStashChangedEvent();
		}
	}
	
	/// <summary>
	/// Takes an index, not an item, and RemoveAt throws for an index outside 0 to Count - 1.
	/// Passing false skips the change event for this removal.
	/// </summary>
	public void RemoveFromStash(int item, bool refresh = true)
	{
		m_StashList.RemoveAt(item);

		if (refresh)
		{
			if(PlayerInventory.OnStashChangedEvent != null)
				PlayerInventory.OnStashChangedEvent();
		}
	}




	/// <summary>
	/// Builds the text that follows the category prefix. Level-up materials and boosts are just the
	/// item's own Pack output; other categories put their enum fields as integers before it, except
	/// energy refills, which add the mode after it. A rank-up material of tier 2 and material type
	/// 1 gives "2;1;" followed by its packed text, and an unlisted category gives an empty string.
	/// </summary>
	string GetStashItemPackData(OwnedItem item)
	{
		// Each cast assumes the item's runtime type matches its category; a mismatch throws
		// InvalidCastException.
		switch (item.m_eCategory) 
		{

		case eItemCategory.CHAR_LEVELUP_MATERIAL:
			return ((OwnedLevelUpMaterial)item).Pack();

		case eItemCategory.CHAR_RANKUP_MATERIAL:
			string packst = string.Format("{0};{1};{2}", ((int)((OwnedRankUpMaterial)item).m_RankUpMaterial.m_tier).ToString(),(int)((OwnedRankUpMaterial)item).m_RankUpMaterial.m_MatType, ((OwnedRankUpMaterial)item).Pack());
			return packst;
		
		case eItemCategory.OVERDRIVE_MATERIAL:
			string packst1 = string.Format("{0};{1};{2}", ((int)((OwnedOverDriveMaterial)item).m_OverDriveMaterial.m_eRarity).ToString(),(int)((OwnedOverDriveMaterial)item).m_OverDriveMaterial.m_eWrestlerCat, ((OwnedOverDriveMaterial)item).Pack());
			return packst1;
			
		case eItemCategory.SKILL_MATERIAL_SMASH:
			string packst2 = string.Format("{0};{1};{2}", ((int)((OwnedSmashingSkillMaterial)item).m_SmashingSkillMaterial.m_eRarity).ToString(),(int)((OwnedSmashingSkillMaterial)item).m_SmashingSkillMaterial.m_eWrestlerCat, ((OwnedSmashingSkillMaterial)item).Pack());
			return packst2;
			
		case eItemCategory.SKILL_MATERIAL_STYLE:	
			string packst3 = string.Format("{0};{1};{2}", ((int)((OwnedStyleSkillMaterial)item).m_StyleSkillMaterial.m_eRarity).ToString(),(int)((OwnedStyleSkillMaterial)item).m_StyleSkillMaterial.m_eWrestlerCat, ((OwnedStyleSkillMaterial)item).Pack());
			return packst3;
			
		case eItemCategory.SKILL_MATERIAL_STEAL:
			string packst4 = string.Format("{0};{1};{2}", ((int)((OwnedStealSkillMaterial)item).m_StealSkillMaterial.m_eRarity).ToString(),(int)((OwnedStealSkillMaterial)item).m_StealSkillMaterial.m_eWrestlerCat, ((OwnedStealSkillMaterial)item).Pack());
			return packst4;

		case eItemCategory.HEAL_REVIVE_KIT:

			string packst5 = string.Format("{0};{1}", ((int)((OwnedHealReviveKit)item).m_eHealthKitType).ToString(), ((OwnedHealReviveKit)item).Pack());
			return packst5;

		case eItemCategory.ALLIANCE_HEAL_REVIVE_KIT:
			
			string packst10 = string.Format("{0};{1}", ((int)((AllianceOwnedHealReviveKit)item).m_eAllianceHealthKitType).ToString(), ((AllianceOwnedHealReviveKit)item).Pack());
			return packst10;
		
		case eItemCategory.BOOSTS:
			return ((OwnedBoostInfo)item).Pack();

		case eItemCategory.ENERGY_REFILLS:
			// The mode goes last so AddStashItemsData can treat it as optional and load
			// three-field entries with the default mode.
			string packst7 = string.Format("{0};{1};{2}", ((int)((OwnedEnergyRefills)item).m_eEnergyRefillsTypes).ToString(), ((OwnedEnergyRefills)item).Pack(), ((int)((OwnedEnergyRefills)item).m_eEnergyMode).ToString());
			return packst7;

		case eItemCategory.AUTO_WIN_TICKET:
			string packst8 = string.Format("{0};{1}", ((int)((OwnedAutoWinTicket)item).m_AutoWinTicket.m_diffType).ToString(), ((OwnedAutoWinTicket)item).Pack());
			return packst8;

        case eItemCategory.CHAR_OUTFIT:
            string packst9 = string.Format("{0};{1}", ((int)((OwnedCharOutfit)item).m_Outfit.m_eOutFitID).ToString(), ((OwnedCharOutfit)item).Pack());
            return packst9;

		default:
			return string.Empty;
		}

		
		
	}

	/// <summary>
	/// Entries are joined with a tilde only between them, so two items give one tilde and an empty
	/// stash gives an empty string. Because LoadData splits on tildes and then semicolons, an
	/// item's Pack output must contain neither for its fields to land at the indexes
	/// AddStashItemsData reads.
	/// </summary>
	public string Pack()
	{
		string packst = string.Empty;
		
		for (int i = 0; i < m_StashList.Count ; i++) 
		{

			packst += (int)m_StashList[i].m_eCategory;

			packst += ";";
			packst += GetStashItemPackData(m_StashList[i]);
			
			if (i != m_StashList.Count - 1)
			{
				packst += "~";
			}
		}

		
		return packst;
	}

	
	/// <summary>
	/// Appends to the current list rather than replacing it, so items already present are kept;
	/// null or empty input adds nothing. Unlike AddItemsToStash, no expiry time is set and no
	/// change event is raised.
	/// </summary>
	public void LoadData(string data )
	{
		if(string.IsNullOrEmpty(data))
			return;

		string[] parseString = data.Split(new char[]{'~'});
		
		for (int i = 0; i < parseString.Length ; i++) 
		{

			string[] parseString2 = parseString[i].Split(new char[]{';'}); // separate semicolon separated values

			if (parseString2.Length > 0) 
			{
				// The first field is read as an integer with 0 as the fallback, cast to the enum,
				// turned into its name and parsed back. A number with no matching member becomes
				// its digit string, which Enum.Parse also accepts, so it reaches
				// AddStashItemsData, matches no case and adds nothing.
				eItemCategory cat = (eItemCategory)System.Enum.Parse(typeof(eItemCategory), Convert.ToString((eItemCategory)Utility.ParseStrToInt ( parseString2[0],0)) ); 


				AddStashItemsData( cat ,parseString2);
			}

			
		}


	}


	/// <summary>
	/// Field indexes mirror GetStashItemPackData: data[0] is the category, enum fields follow as
	/// integers, then the item's packed text. A non-numeric field throws FormatException and too
	/// few fields throw IndexOutOfRangeException, either of which stops LoadData partway with
	/// earlier items already added.
	/// </summary>
	void AddStashItemsData( eItemCategory cat ,string[] data)
	{
		switch (cat) 
		{

		case eItemCategory.CHAR_LEVELUP_MATERIAL:
			OwnedLevelUpMaterial item = new OwnedLevelUpMaterial();
			item.LoadData(data[1]);
			m_StashList.Add(item);
			break;

		case eItemCategory.CHAR_RANKUP_MATERIAL:

			eTierType tiertype = (eTierType)System.Enum.Parse(typeof(eTierType), Convert.ToString((eTierType)Convert.ToInt32 ( data[1])) ); 
			eRankUpMaterialTypes mattype = (eRankUpMaterialTypes)System.Enum.Parse(typeof(eRankUpMaterialTypes), Convert.ToString((eRankUpMaterialTypes)Convert.ToInt32 ( data[2])) ); 

			OwnedRankUpMaterial item1 = new OwnedRankUpMaterial(tiertype, mattype);
			item1.LoadData(data[3]);
			m_StashList.Add(item1);
			break;
		
		case eItemCategory.OVERDRIVE_MATERIAL:	

			eRarity rarity2 = (eRarity)System.Enum.Parse(typeof(eRarity), Convert.ToString((eRarity)Convert.ToInt32 ( data[1])) ); 
			eCharacterColors wrestlercat2 = (eCharacterColors)System.Enum.Parse(typeof(eCharacterColors), Convert.ToString((eCharacterColors)Convert.ToInt32 ( data[2])) ); 
			
			// Kept only when the warehouse returns a non-null copy for this rarity and color pair;
			// otherwise the entry is dropped.
			if(GameManager.Instance.MyWareHouse.ODMatCollection.GetOverDriveMaterialCopy(rarity2,wrestlercat2) != null)
			{
				OwnedOverDriveMaterial item2 = new OwnedOverDriveMaterial(rarity2,wrestlercat2);
				item2.LoadData(data[3]);
				m_StashList.Add(item2);
			}
			break;
			
		case eItemCategory.SKILL_MATERIAL_SMASH:
			
			eRarity rarity3 = (eRarity)System.Enum.Parse(typeof(eRarity), Convert.ToString((eRarity)Convert.ToInt32 ( data[1])) ); 
			eCharacterColors wrestlercat3 = (eCharacterColors)System.Enum.Parse(typeof(eCharacterColors), Convert.ToString((eCharacterColors)Convert.ToInt32 ( data[2])) ); 
			
			OwnedSmashingSkillMaterial item3 = new OwnedSmashingSkillMaterial(rarity3,wrestlercat3);
			item3.LoadData(data[3]);
			m_StashList.Add(item3);
			break;
			
		case eItemCategory.SKILL_MATERIAL_STYLE:
			
			eRarity rarity4 = (eRarity)System.Enum.Parse(typeof(eRarity), Convert.ToString((eRarity)Convert.ToInt32 ( data[1])) ); 
			eCharacterColors wrestlercat4 = (eCharacterColors)System.Enum.Parse(typeof(eCharacterColors), Convert.ToString((eCharacterColors)Convert.ToInt32 ( data[2])) ); 
			
			OwnedStyleSkillMaterial item4 = new OwnedStyleSkillMaterial(rarity4,wrestlercat4);
			item4.LoadData(data[3]);
			m_StashList.Add(item4);
			break;
			
		case eItemCategory.SKILL_MATERIAL_STEAL:	
			
			eRarity rarity5 = (eRarity)System.Enum.Parse(typeof(eRarity), Convert.ToString((eRarity)Convert.ToInt32 ( data[1])) ); 
			eCharacterColors wrestlercat5 = (eCharacterColors)System.Enum.Parse(typeof(eCharacterColors), Convert.ToString((eCharacterColors)Convert.ToInt32 ( data[2])) ); 
			
			OwnedStealSkillMaterial item5 = new OwnedStealSkillMaterial(rarity5,wrestlercat5);
			item5.LoadData(data[3]);
			m_StashList.Add(item5);
			break;
			
			case eItemCategory.HEAL_REVIVE_KIT:

			eHealKitType healtype = (eHealKitType)System.Enum.Parse(typeof(eHealKitType), Convert.ToString((eHealKitType)Convert.ToInt32 ( data[1])) ); 
			
			OwnedHealReviveKit item6 = new OwnedHealReviveKit(healtype);
			item6.LoadData(data[2]);
				m_StashList.Add(item6);
			break;

		case eItemCategory.ALLIANCE_HEAL_REVIVE_KIT:
			
			eAllianceHealKitType allianceHealtype = (eAllianceHealKitType)System.Enum.Parse(typeof(eAllianceHealKitType), Convert.ToString((eAllianceHealKitType)Convert.ToInt32 ( data[1])) ); 
			
			AllianceOwnedHealReviveKit items = new AllianceOwnedHealReviveKit(allianceHealtype);
			items.LoadData(data[2]);
			m_StashList.Add(items);
			break;

		case eItemCategory.BOOSTS:
			OwnedBoostInfo item8 = new OwnedBoostInfo();
			item8.LoadData(data[1]);
			m_StashList.Add(item8);
			break; 

		case eItemCategory.ENERGY_REFILLS:
			
			eEnergyRefillsTypes data2 = (eEnergyRefillsTypes)System.Enum.Parse(typeof(eEnergyRefillsTypes), Convert.ToString((eEnergyRefillsTypes)Convert.ToInt32 ( data[1])) ); 
			eEnergyMode enerMode = eEnergyMode.DEFAULT;
			// Only exactly four fields carry a mode; three-field entries, and any with five or
			// more, load with eEnergyMode.DEFAULT.
			if (data.Length == 4) { 
				enerMode = (eEnergyMode)System.Enum.Parse(typeof(eEnergyMode), Convert.ToString((eEnergyMode)Convert.ToInt32 ( data[3])) );
			}
			OwnedEnergyRefills item9 = new OwnedEnergyRefills(data2, enerMode);
			item9.LoadData(data[2]);
			m_StashList.Add(item9);
			break;

		case eItemCategory.AUTO_WIN_TICKET:
			
			eEpisodeDifficulty diff = (eEpisodeDifficulty)System.Enum.Parse(typeof(eEpisodeDifficulty), Convert.ToString((eEpisodeDifficulty)Convert.ToInt32 ( data[1])) ); 
			OwnedAutoWinTicket item10 = new OwnedAutoWinTicket(diff);
			item10.LoadData(data[2]);
			m_StashList.Add(item10);
			break;

        case eItemCategory.CHAR_OUTFIT:

            eCharOutFitIDs outfitid = (eCharOutFitIDs)System.Enum.Parse(typeof(eCharOutFitIDs), Convert.ToString((eCharOutFitIDs)Convert.ToInt32(data[1])));
            OwnedCharOutfit outfititem = new OwnedCharOutfit(outfitid);
            outfititem.LoadData(data[2]);
            m_StashList.Add(outfititem);
            
            break;
		}
	}



}
