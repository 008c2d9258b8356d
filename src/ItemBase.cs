/*
 * Base item type that carries a category and a lookup key, plus static and virtual helpers for
 * ranking categories and checking icon sources. Subclasses pass their category to the constructor,
 * and InitItem is an empty virtual hook for them to override.
 */
using UnityEngine;

[System.Serializable]
public class ItemBase
{
	/// <summary>
	/// Unity serializes the category; the key below has no such attribute, so it is not serialized
	/// with it.
	/// </summary>
	[SerializeField]
	protected eItemCategory	m_ItemCategory;

	// Key to match up with look up table entry
	protected string m_ItemKey;

	public ItemBase ( eItemCategory _ItemCat )
	{
		m_ItemCategory = _ItemCat;
	}

	public eItemCategory ItemCat{ get{return m_ItemCategory;} set{m_ItemCategory = value;} }
	~ItemBase(){}

	public string ItemKey{ get{return m_ItemKey;} set{m_ItemKey = value;} }

	public virtual void InitItem()
	{
	}

	/// <summary>
	/// Gives each category a fixed sort rank, from bundles at 0 to auto-win tickets at 16. Any
	/// category without a case, such as CHAR_OUTFIT, gets 99 and sorts after all listed ones.
	/// </summary>
	public static int GetItemOrder( eItemCategory item )
	{
		switch( item )
		{
		case eItemCategory.ITEM_BUNDLE:
			return 0;
			
		case eItemCategory.CHARACTERS:
			return 1;
			
		case eItemCategory.GACHA:
			return 2;
			
		case eItemCategory.GACHA_SHARDS:
			return 3;
			
		case eItemCategory.CURRENCY:	
			return 4;
			
		case eItemCategory.CHAR_RANKUP_MATERIAL:	
			return 5;
			
		case eItemCategory.CHAR_LEVELUP_MATERIAL:	
			return 6;
			
		case eItemCategory.BOOSTS:
			return 7;
			
		case eItemCategory.HEAL_REVIVE_KIT:
			return 8;
			
		case eItemCategory.ENERGY_REFILLS:
			return 9;

		case eItemCategory.XP:
			return 10;

		case eItemCategory.OVERDRIVE_MATERIAL:
			return 11;
			
		case eItemCategory.SKILL_MATERIAL_SMASH:
			return 12;

		case eItemCategory.SKILL_MATERIAL_STEAL:
			return 13;

		case eItemCategory.SKILL_MATERIAL_STYLE:
			return 14;

		case eItemCategory.ALLIANCE_HEAL_REVIVE_KIT:
			return 15;

		case eItemCategory.AUTO_WIN_TICKET:
			return 16;

		default:
			return 99;
		}
	}

	/// <summary>
	/// Counts an icon as server-hosted when it is non-empty and contains "http" anywhere, so both
	/// http and https URLs match. Null or empty returns false.
	/// </summary>
	public virtual bool isImageUploadedOnServer(string _icon){
		if(!string.IsNullOrEmpty(_icon) && _icon.Contains("http")){ // Image url 
			return true;
		}
		return false;	
	}
}
