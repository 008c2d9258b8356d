/*
 * Defines the data for alliance heal and revive kits and a ScriptableObject that holds them. Save
 * and Load move the kit list to and from one JSON text file through iCDNUnityJSON. Initialize
 * loads that list, indexes it by kit type and has each kit fetch its pricing entry from
 * GameManager. Static helpers sort the sixteen kit types named here by heal or revive, by solo or
 * team, and by tier 1 to 4. Init only resets the list and the index to empty, so the index is
 * filled only after Initialize.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class AllianceHealReviveKit : StoreItem
{
	public eAllianceHealKitType m_eAllianceHealReviveKitType;
	public eAllianceHealKitValueType m_AllianceHealReviveKitValueType;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt m_HealValue;
	public int m_AllianceHealReviveKitMaxLimit;

	public AllianceHealReviveKit():base(eItemCategory.ALLIANCE_HEAL_REVIVE_KIT)
	{
		
	}

	/// <summary>
	/// Copies the four kit fields and the inherited key and selling cost fields from another kit;
	/// m_StoreItemRef is not copied, so the new kit has none until InitItem runs on it.
	/// </summary>
	public AllianceHealReviveKit(AllianceHealReviveKit a_KitToCopy):base(eItemCategory.ALLIANCE_HEAL_REVIVE_KIT)
	{
		m_eAllianceHealReviveKitType = a_KitToCopy.m_eAllianceHealReviveKitType;
		m_AllianceHealReviveKitValueType = a_KitToCopy.m_AllianceHealReviveKitValueType;
		m_HealValue = a_KitToCopy.m_HealValue;
		m_AllianceHealReviveKitMaxLimit = a_KitToCopy.m_AllianceHealReviveKitMaxLimit;
		m_ItemKey = a_KitToCopy.m_ItemKey;
		m_SellingCost = a_KitToCopy.m_SellingCost;
		m_SellingCostType = a_KitToCopy.m_SellingCostType;
	}

	~AllianceHealReviveKit()
	{
	}

	public void ConsumeHealthKit(CharacterDetails character)
	{
	}

	public override void InitItem()
	{
		// Builds the pricing key from the lower-cased category and kit type joined by a dot, e.g.
		// category ALLIANCE_HEAL_REVIVE_KIT and type ALLIANCE_HEAL_KIT_XL give
		// "alliance_heal_revive_kit.alliance_heal_kit_xl", so m_eAllianceHealReviveKitType must be
		// set before this runs.
		m_ItemKey = m_ItemCategory.ToString().ToLower() + "." + m_eAllianceHealReviveKitType.ToString().ToLower();
		m_StoreItemRef = GameManager.Instance.GetPricingToolItem(m_ItemKey,  new MyDelegate.DelegateVoid (OnSetStoreItemReff));
	}
	
	private void OnSetStoreItemReff()
	{ 
		// Callback handed to GetPricingToolItem; when invoked it repeats the same lookup with the
		// stored key, replaces m_StoreItemRef with the result and registers itself again.
		m_StoreItemRef = GameManager.Instance.GetPricingToolItem(m_ItemKey,  new MyDelegate.DelegateVoid (OnSetStoreItemReff));
	}
}

public class AllianceHealthReviveKitCollection : ScriptableObject 
{
	#region Public Fields
	[Header("** To Export this asset to JSON for CDN Upload, select Save from Context Menu")]
	public List<AllianceHealReviveKit> m_AllianceHealReviveList;
	#endregion
	#region  Private Fields
	/// <summary>
	/// Index from kit type to kit, rebuilt from m_AllianceHealReviveList by Initialize; the
	/// property below hands out this same dictionary instance.
	/// </summary>
	private Dictionary<eAllianceHealKitType, AllianceHealReviveKit> m_AllianceHealReviveKitCollection;
	#endregion

	#region Public Properties
	public Dictionary<eAllianceHealKitType, AllianceHealReviveKit> AllianceHealReviveKitCollection 
	{
		get{ return m_AllianceHealReviveKitCollection; }
	}
	#endregion

	#region Public Methods
	public void Init()
	{
		m_AllianceHealReviveList = new List<AllianceHealReviveKit>();
		m_AllianceHealReviveKitCollection = new Dictionary<eAllianceHealKitType, AllianceHealReviveKit>();
	}

	public void Initialize()
	{
		// Load replaces m_AllianceHealReviveList only when the file yields a wrapper, otherwise
		// the list already present is used; ToDictionary in the next step throws if two kits share
		// a type, so each type may appear only once in the file.
		Load();
		
		//Initalized collection
		m_AllianceHealReviveKitCollection = m_AllianceHealReviveList.ToDictionary ( e => e.m_eAllianceHealReviveKitType, e => e);

		//initialize Item
		for(int i = 0; i < m_AllianceHealReviveList.Count; i++)
		{
			m_AllianceHealReviveList[i].InitItem();
		}
	}

	public AllianceHealReviveKit GetAllianceHealReviveKitRef(eAllianceHealKitType type)
	{
		// Scans every entry and compares each kit's own type field, returning the first match or
		// null when none matches; the dictionary must have been built by Initialize first.
		foreach(KeyValuePair<eAllianceHealKitType, AllianceHealReviveKit> item in m_AllianceHealReviveKitCollection)
		{
			if(item.Value.m_eAllianceHealReviveKitType == type)
			{
				return item.Value;
			}
		}
		return null;
	}

	public static List<eAllianceHealKitType> GetAllAllianceHealReviveKitTypes()
	{
		List<eAllianceHealKitType> types = new List<eAllianceHealKitType> ();

		// The sixteen types come back in four groups of four: solo revive, team revive, solo heal,
		// team heal, each ordered base, XL, XXL, 3XL.
		types.AddRange (GetAllianceReviveKitTypes(false));
		types.AddRange (GetAllianceReviveKitTypes(true));		
		types.AddRange (GetAllianceHealKitTypes(false));
		types.AddRange (GetAllianceHealKitTypes(true));	
		return types;
	}

	public static List<eAllianceHealKitType> GetAllianceHealKitTypes(bool team)
	{
		List<eAllianceHealKitType> types = new List<eAllianceHealKitType> ();

		if(!team)
		{
			types.Add (eAllianceHealKitType.ALLIANCE_HEAL_KIT);
			types.Add (eAllianceHealKitType.ALLIANCE_HEAL_KIT_XL);
			types.Add (eAllianceHealKitType.ALLIANCE_HEAL_KIT_XXL);
			types.Add (eAllianceHealKitType.ALLIANCE_HEAL_KIT_3XL);
		}
		else
		{
			types.Add (eAllianceHealKitType.ALLIANCE_TEAM_HEAL_KIT);
			types.Add (eAllianceHealKitType.ALLIANCE_TEAM_HEAL_KIT_XL);
			types.Add (eAllianceHealKitType.ALLIANCE_TEAM_HEAL_KIT_XXL);
			types.Add (eAllianceHealKitType.ALLIANCE_TEAM_HEAL_KIT_3XL);
		}
		return types;
	}

	public static List<eAllianceHealKitType> GetAllianceReviveKitTypes(bool team)
	{
		List<eAllianceHealKitType> types = new List<eAllianceHealKitType> ();

		if(!team)
		{
			types.Add (eAllianceHealKitType.ALLIANCE_REVIVE_KIT);
			types.Add (eAllianceHealKitType.ALLIANCE_REVIVE_KIT_XL);
			types.Add (eAllianceHealKitType.ALLIANCE_REVIVE_KIT_XXL);
			types.Add (eAllianceHealKitType.ALLIANCE_REVIVE_KIT_3XL);
		}
		else
		{
			types.Add (eAllianceHealKitType.ALLIANCE_TEAM_REVIVE_KIT);
			types.Add (eAllianceHealKitType.ALLIANCE_TEAM_REVIVE_KIT_XL);
			types.Add (eAllianceHealKitType.ALLIANCE_TEAM_REVIVE_KIT_XXL);
			types.Add (eAllianceHealKitType.ALLIANCE_TEAM_REVIVE_KIT_3XL);
		}
		return types;
	}

	public static bool GetAllianceHealKitRevive(eAllianceHealKitType type)
	{
		// Stacked case labels fall through to one return, so the four solo and four team revive
		// types give true and every other value gives false.
		switch (type)
		{
		case eAllianceHealKitType.ALLIANCE_REVIVE_KIT:
		case eAllianceHealKitType.ALLIANCE_REVIVE_KIT_XL:
		case eAllianceHealKitType.ALLIANCE_REVIVE_KIT_XXL:
		case eAllianceHealKitType.ALLIANCE_REVIVE_KIT_3XL:
			
		case eAllianceHealKitType.ALLIANCE_TEAM_REVIVE_KIT:
		case eAllianceHealKitType.ALLIANCE_TEAM_REVIVE_KIT_XL:
		case eAllianceHealKitType.ALLIANCE_TEAM_REVIVE_KIT_XXL:
		case eAllianceHealKitType.ALLIANCE_TEAM_REVIVE_KIT_3XL:

			return true;
		default:
			return false;
		}
	}

	public static bool GetAllianceHealKitTeam(eAllianceHealKitType type)
	{
		// Only the eight solo heal and solo revive types return false; the default branch returns
		// true for the team types and for any other value as well.
		switch (type)
		{
		case eAllianceHealKitType.ALLIANCE_HEAL_KIT:
		case eAllianceHealKitType.ALLIANCE_HEAL_KIT_XL:
		case eAllianceHealKitType.ALLIANCE_HEAL_KIT_XXL:
		case eAllianceHealKitType.ALLIANCE_HEAL_KIT_3XL:
			
		case eAllianceHealKitType.ALLIANCE_REVIVE_KIT:
		case eAllianceHealKitType.ALLIANCE_REVIVE_KIT_XL:
		case eAllianceHealKitType.ALLIANCE_REVIVE_KIT_XXL:
		case eAllianceHealKitType.ALLIANCE_REVIVE_KIT_3XL:

			return false;
		default:
			return true;
		}
	}

	public static int GetAllianceHealKitTier(eAllianceHealKitType type)
	{
		// Maps the size suffix to a tier: base 1, XL 2, XXL 3, 3XL 4, the same for heal, revive,
		// solo and team; any other value gives 0.
		switch (type)
		{
		case eAllianceHealKitType.ALLIANCE_HEAL_KIT:
		case eAllianceHealKitType.ALLIANCE_REVIVE_KIT:
		case eAllianceHealKitType.ALLIANCE_TEAM_HEAL_KIT:
		case eAllianceHealKitType.ALLIANCE_TEAM_REVIVE_KIT:
			
			return 1;
			
		case eAllianceHealKitType.ALLIANCE_HEAL_KIT_XL:
		case eAllianceHealKitType.ALLIANCE_REVIVE_KIT_XL:
		case eAllianceHealKitType.ALLIANCE_TEAM_HEAL_KIT_XL:
		case eAllianceHealKitType.ALLIANCE_TEAM_REVIVE_KIT_XL:
			
			return 2;
			
		case eAllianceHealKitType.ALLIANCE_HEAL_KIT_XXL:
		case eAllianceHealKitType.ALLIANCE_REVIVE_KIT_XXL:
		case eAllianceHealKitType.ALLIANCE_TEAM_HEAL_KIT_XXL:
		case eAllianceHealKitType.ALLIANCE_TEAM_REVIVE_KIT_XXL:
			
			return 3;
			
		case eAllianceHealKitType.ALLIANCE_HEAL_KIT_3XL:
		case eAllianceHealKitType.ALLIANCE_REVIVE_KIT_3XL:
		case eAllianceHealKitType.ALLIANCE_TEAM_HEAL_KIT_3XL:
		case eAllianceHealKitType.ALLIANCE_TEAM_REVIVE_KIT_3XL:

			return 4;
		default:
			return 0;
		}
	}

	#endregion
	#region Private Methods
	[ContextMenu("Save")]
	public void Save()
	{
		// Wraps the list in the private wrapper type, which is what iCDNUnityJSON serializes and
		// what Load casts back to; Save and Load must use the same file path.
		AllianceHealReviveCollectionWrapper wrapper = new AllianceHealReviveCollectionWrapper();
		wrapper.m_AllianceHealReviveList = this.m_AllianceHealReviveList;

		iCDNUnityJSON json = new iCDNUnityJSON();
		json.SetObject(wrapper, "ItemCollections/AllianceHealReviveKits/AllianceHealReviveCollection.txt", typeof(AllianceHealReviveCollectionWrapper));
		// Refreshes the project asset that corresponds to the CDN path just written.
		Utility.RefreshAssetOnSave(Utility.GetProjectPathFromCDNPath("ItemCollections/AllianceHealReviveKits/AllianceHealReviveCollection.txt"));
	}

	[ContextMenu("Load")]
	private void Load()
	{
		iCDNUnityJSON json = new iCDNUnityJSON();
		AllianceHealReviveCollectionWrapper wrapper = new AllianceHealReviveCollectionWrapper();
		// The freshly made wrapper is overwritten at once by the cast result of GetObject; a null
		// result leaves m_AllianceHealReviveList as it was.
		wrapper = (AllianceHealReviveCollectionWrapper)json.GetObject("ItemCollections/AllianceHealReviveKits/AllianceHealReviveCollection.txt", typeof(AllianceHealReviveCollectionWrapper));
		if(wrapper != null)
		{
			m_AllianceHealReviveList = wrapper.m_AllianceHealReviveList;
		}
	}
	#endregion
	#region Private Class 
	private class AllianceHealReviveCollectionWrapper
	{
		public List<AllianceHealReviveKit> m_AllianceHealReviveList;
	}
	#endregion
}
