/*
 * Describes one reward entry. Its category comes from the base class. SubType1 and SubType2 are
 * plain ints whose meaning depends on that category. The entry also has a quantity, a probability
 * weight and a featured flag. InitItem casts the subtypes to the enum that belongs to the category
 * and builds a lowercase, dot-separated key string. GetItemLogo and GetItemLogos turn entries into
 * VaultItems for display. For characters and outfits, they look up icons through the warehouse on
 * GameManager.Instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GachaItem : ItemBase
{
	public int m_subType1;
	public int m_subType2;
	public int m_quantity;
	public int m_probability;
	public int m_probabilityCal;
	public bool m_featured;

	/// <summary>
	/// The default entry has category NONE with zero subtypes, quantity and probability. Editor
	/// code uses it as a blank row.
	/// </summary>
	public GachaItem() : base(eItemCategory.NONE)
	{
		
	}

	/// <summary>
	/// The subtypes are set through properties that only write the backing fields.
	/// </summary>
	public GachaItem(eItemCategory type, int type1, int type2, int qty) : base (type)
	{
		this.SubType1 = type1;
		this.SubType2 = type2;
		this.m_quantity = qty;
	}

	public System.Int32 Quantity
	{
		set{m_quantity = value;}
		get{return m_quantity;}
	}

	public System.Int32 SubType1
	{
		set{m_subType1 = value;}
		get{return m_subType1;}
	}

	public System.Int32 SubType2
	{
		set{m_subType2 = value;}
		get{return m_subType2;}
	}

	public System.Int32 Probability
	{
		set{m_probability = value;}
		get{return m_probability;}
	}

	public bool Featured
	{
		set{m_featured = value;}
		get{return m_featured;}
	}

    private const string _rwSep = "7;";
    public int XpLevelRequired = 0;
    public int XpLevelMaxCap = -1;

    public int m_Weight = 0;
    public bool isRecursive = false;

	/// <summary>
	/// Each case joins the lowercased category name and the enum names of the subtypes with '.'.
	/// For example, CHARACTERS gives "characters.&lt;name&gt;.&lt;rarity&gt;". A subtype value that
	/// the enum does not define is printed as its number.
	/// </summary>
	public override void InitItem()
	{

		string strKey = string.Empty;

		switch (m_ItemCategory)
		{
		// NONE, XP and any category without a case leave the string empty.
		case eItemCategory.NONE :
			break;

		case eItemCategory.CHARACTERS:
			{
				strKey = m_ItemCategory.ToString().ToLower() + '.' +((eCharacterNames)SubType1).ToString().ToLower() + '.' +((eRarity)SubType2).ToString().ToLower();
			}
			break;

		case eItemCategory.CHAR_LEVELUP_MATERIAL : 
			{
				strKey = m_ItemCategory.ToString().ToLower() + '.' +((eTierType)SubType1).ToString().ToLower() + '.' +((eCharacterColors)SubType2).ToString().ToLower();
			}
			break;

		case eItemCategory.CHAR_RANKUP_MATERIAL :
			{
				strKey = m_ItemCategory.ToString().ToLower() + '.' +((eTierType)SubType1).ToString().ToLower() + '.' +((eRankUpMaterialTypes)SubType2).ToString().ToLower();
			}
			break;

		case eItemCategory.OVERDRIVE_MATERIAL :
			{
				strKey = m_ItemCategory.ToString().ToLower() + '.' +((eRarity)SubType1).ToString().ToLower() + '.' +((eCharacterColors)SubType2).ToString().ToLower();
			}
			break;

		case eItemCategory.SKILL_MATERIAL_SMASH:
			{
				strKey = m_ItemCategory.ToString().ToLower() + '.' +((eRarity)SubType1).ToString().ToLower() + '.' +((eCharacterColors)SubType2).ToString().ToLower();
			}
			break;

		case eItemCategory.SKILL_MATERIAL_STYLE:
			{
				strKey = m_ItemCategory.ToString().ToLower() + '.' +((eRarity)SubType1).ToString().ToLower() + '.' +((eCharacterColors)SubType2).ToString().ToLower();
			}
			break;

		// Single-subtype categories such as this one ignore SubType2.
		case eItemCategory.CURRENCY:
			{
				strKey = m_ItemCategory.ToString().ToLower() + '.' +((NorneRex.eCurrency)SubType1).ToString().ToLower();
			}
			break;

		case eItemCategory.HEAL_REVIVE_KIT:
			{
				strKey = m_ItemCategory.ToString().ToLower() + '.' +((eHealKitType)SubType1).ToString().ToLower();
			}
			break;

		case eItemCategory.ALLIANCE_HEAL_REVIVE_KIT:
			{
				strKey = m_ItemCategory.ToString().ToLower() + '.' +((eAllianceHealKitType)SubType1).ToString().ToLower();
			}
			break;

		case eItemCategory.BOOSTS:
			{
				strKey = m_ItemCategory.ToString().ToLower() + '.' +((eBoostID)SubType1).ToString().ToLower();
			}
			break;

		case eItemCategory.GACHA:
			{
				strKey = m_ItemCategory.ToString().ToLower() + '.' +((GachaType)SubType1).ToString().ToLower();
			}
			break;

		case eItemCategory.GACHA_SHARDS:
			{
				strKey = m_ItemCategory.ToString().ToLower() + '.' +((GachaType)SubType1).ToString().ToLower();
			}
			break;

		// ENERGY_REFILLS uses both subtypes: a refill type, then an energy mode.
		case eItemCategory.ENERGY_REFILLS:
			{
				strKey = m_ItemCategory.ToString().ToLower() + '.' +((eEnergyRefillsTypes)SubType1).ToString().ToLower() + '.' + ((eEnergyMode)SubType2).ToString().ToLower();
			}
			break;

		case eItemCategory.ITEM_BUNDLE:
			{
				strKey = m_ItemCategory.ToString().ToLower() + '.' +((eBundleCollectionType)SubType1).ToString().ToLower();
			}
			break;

		case eItemCategory.CHAR_OUTFIT:
			{
				strKey = m_ItemCategory.ToString().ToLower() + '.' + ( (eCharOutFitIDs)SubType1).ToString().ToLower();
			}
			break;

		case eItemCategory.AUTO_WIN_TICKET:
			{
				strKey = m_ItemCategory.ToString().ToLower() + '.' + ( (eEpisodeDifficulty)SubType1).ToString().ToLower();
			}
			break;

		case eItemCategory.XP:
            break;

       
        }
	}
	/// <summary>
	/// Builds one VaultItem per entry, in the same order. The input list must not be null, because
	/// Count is read directly.
	/// </summary>
	public static List<VaultItem> GetItemLogos(List<GachaItem> items)
	{
		List<VaultItem> myRewardsList = new List<VaultItem>();
		for ( int i = 0; i < items.Count; i++ )
		{
			myRewardsList.Add( GetItemLogo( items[i] ) );
		}
		return myRewardsList;
	}
	
	/// <summary>
	/// Only characters and outfits get a looked-up logo. Every other category passes an empty
	/// string.
	/// </summary>
	public static VaultItem GetItemLogo(GachaItem item)
	{
		string strLogo = string.Empty;
        switch (item.ItemCat)
        {
            case eItemCategory.CHARACTERS:
                {
                    CharacterDetails cd = GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetCharacter((eCharacterNames)item.SubType1, (eRarity)item.SubType2, false);
                    // When no master character matches the name and rarity, the logo is "None".
                    strLogo = (cd != null) ? cd.GetCharacterLogo() : "None";
                }
                break;

            case eItemCategory.CHAR_OUTFIT:
                {
                    CharOutfit charOutfit = GameManager.Instance.MyWareHouse.CharOutFits.GetCharOutfitbyID((eCharOutFitIDs)item.SubType1, false);
                    // A missing outfit or an outfit with an empty icon also gives "None".
                    strLogo = (charOutfit != null && !string.IsNullOrEmpty(charOutfit.m_strIcon)) ? charOutfit.m_strIcon : "None";

                }
                break;
        }

        // The category, subtypes and quantity pass through unchanged.
        return new VaultItem(item.ItemCat, strLogo, item.SubType1, item.SubType2, item.Quantity);
    }
}
