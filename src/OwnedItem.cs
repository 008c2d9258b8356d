/*
 * Records how many of an item the user owns in a given category, along with a timer created at
 * construction. The Info property reads the category to pick which subclass to cast this object
 * to, then builds an ItemInfo from that subclass. A category with no case, or an object whose
 * runtime type does not match its category, yields null instead.
 */
using UnityEngine;

public class OwnedItem
{
	public eItemCategory m_eCategory;
	public string	m_ItemID;
	public string	m_Name;
	// user owned item quantity
	public int		m_quantity;

	/// <summary>
	/// Assigned only in the constructor and private, so MyTimer returns the same non-null instance
	/// for the object's lifetime.
	/// </summary>
	private BriviTecTimer m_Timer;

	public OwnedItem ( eItemCategory _ItemCat )
	{
		m_eCategory = _ItemCat;
		m_Timer = new BriviTecTimer();
	}

	public BriviTecTimer MyTimer {get{return m_Timer;}}
	~OwnedItem()
	{
	}

	/**
	 * Return item info for the given item
	 */
	public ItemInfo Info
	{
		get 
		{
			// The category alone decides which cast is tried. For example, a plain OwnedItem built
			// with BOOSTS fails the OwnedBoostInfo cast, breaks out of the switch, and returns
			// null.
			switch( m_eCategory )
			{
			case eItemCategory.CHAR_LEVELUP_MATERIAL:
			{
				// The as cast gives null rather than throwing on a type mismatch, which lets the
				// case fall through to break.
				OwnedLevelUpMaterial ownedlevelup = this as OwnedLevelUpMaterial;
				if( ownedlevelup != null )
					return new ItemInfo( ownedlevelup );
			}
				break;

			case eItemCategory.CHAR_RANKUP_MATERIAL:
			{
				OwnedRankUpMaterial ownedRankup = this as OwnedRankUpMaterial;
				if( ownedRankup != null )
					return new ItemInfo( ownedRankup );
			}
				break;

			case eItemCategory.OVERDRIVE_MATERIAL:
			{
				OwnedOverDriveMaterial ownedOverDrive = this as OwnedOverDriveMaterial;
				if( ownedOverDrive != null )
					return new ItemInfo( ownedOverDrive );
			}
				break;

			case eItemCategory.SKILL_MATERIAL_SMASH:
			{
				OwnedSmashingSkillMaterial ownedSmash = this as OwnedSmashingSkillMaterial;
				if( ownedSmash != null )
					return new ItemInfo( ownedSmash );
			}
				break;

			case eItemCategory.SKILL_MATERIAL_STEAL:
			{
				OwnedStealSkillMaterial ownedSteal = this as OwnedStealSkillMaterial;
				if( ownedSteal != null )
					return new ItemInfo( ownedSteal );
			}
				break;

			case eItemCategory.ENERGY_REFILLS:
			{
				OwnedEnergyRefills ownedEnergy = this as OwnedEnergyRefills;
				if( ownedEnergy != null )
					return new ItemInfo( ownedEnergy );
			}
				break;

			case eItemCategory.HEAL_REVIVE_KIT:
			{
				OwnedHealReviveKit ownedHealREvive = this as OwnedHealReviveKit;
				if( ownedHealREvive != null )
					return new ItemInfo( ownedHealREvive );
			}
				break;
			
			// Alliance kits use their own subclass, so an ordinary OwnedHealReviveKit tagged with
			// this category still returns null.
			case eItemCategory.ALLIANCE_HEAL_REVIVE_KIT:
			{
				AllianceOwnedHealReviveKit ownedAllianceHealRevive = this as AllianceOwnedHealReviveKit;
				if( ownedAllianceHealRevive != null )
					return new ItemInfo( ownedAllianceHealRevive );
			}
				break;

			case eItemCategory.BOOSTS:
			{
				OwnedBoostInfo ownedBoost = this as OwnedBoostInfo;
				if( ownedBoost != null )
					return new ItemInfo( ownedBoost );
			}
				break;

			case eItemCategory.AUTO_WIN_TICKET:
			{
				OwnedAutoWinTicket ownedAutoWinTicket = this as OwnedAutoWinTicket;
				if( ownedAutoWinTicket != null )
					return new ItemInfo( ownedAutoWinTicket );
			}
				break;

			case eItemCategory.CHAR_OUTFIT:
			{
				OwnedCharOutfit ownedCharOutfit = this as OwnedCharOutfit;
				if( ownedCharOutfit != null )
					return new ItemInfo( ownedCharOutfit );
			}
				break;

			}

			// Reached for categories with no case, such as CURRENCY or GACHA, and for failed
			// casts, so callers must handle null.
			return null;
		}
	}
}
