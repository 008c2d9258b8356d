/*
 * Represents an owned level-up material identified by tier and color. Pack saves tier|color|timer
 * seconds as integers, and LoadData restores those, then copies xp, class bonus xp, max quantity
 * and selling cost and type from the level-up collection entry for that tier and color, so only
 * the key is saved. Quantity is not packed; each constructor sets it to 1. CompareTo orders by
 * tier, then by xp.
 */
using MiniJSON;
using CodeStage.AntiCheat.ObscuredTypes;

public class OwnedLevelUpMaterial : OwnedItem { 
	public LevelUpMaterial m_LevelUpMaterial;

	public OwnedLevelUpMaterial() 
		: base(eItemCategory.CHAR_LEVELUP_MATERIAL)
	{
		m_LevelUpMaterial = new LevelUpMaterial();
		m_quantity = 1; // Avoids Null ReferenceException in UnitySerializedDictionary when unboxing, Just in case some1 tries to set role when its none
	}

	public OwnedLevelUpMaterial( eTierType tierTypes, eCharacterColors characterColor ) 
		: base(eItemCategory.CHAR_LEVELUP_MATERIAL)
	{
		m_LevelUpMaterial = new LevelUpMaterial( tierTypes, characterColor );

		m_quantity = 1;
	}

	public OwnedLevelUpMaterial( LevelUpMaterial material ) 
		: base(eItemCategory.CHAR_LEVELUP_MATERIAL)
	{
		m_LevelUpMaterial = new LevelUpMaterial( material );

		m_quantity = 1;
	}

	~OwnedLevelUpMaterial()
	{
	}

	public int CompareTo(OwnedLevelUpMaterial other)
	{
		if (m_LevelUpMaterial.m_tier != other.m_LevelUpMaterial.m_tier)
		{
			return m_LevelUpMaterial.m_tier.CompareTo(other.m_LevelUpMaterial.m_tier);
		}
		else
		{
			// Equal tiers fall back to xp compared as int: xp 50 against xp 80 gives a negative
			// result.
			return ((int)m_LevelUpMaterial.m_xp).CompareTo((int)other.m_LevelUpMaterial.m_xp);
		}
	}

	public string Pack()
	{
		// For tier 2 and color 1 this gives "2|1|" followed by the timer seconds.
		return string.Format("{0}|{1}|{2}", 
		    ((int)m_LevelUpMaterial.m_tier).ToString(), 
		    ((int)m_LevelUpMaterial.m_color).ToString(), 
		    MyTimer.TimeInSeconds.ToString());
	}

	public void LoadData(string data)
	{
		if (!string.IsNullOrEmpty(data)) 
		{
			string[] tmp = data.Split('|');
			if (tmp != null) 
			{
				int index = 0;
				if (tmp.Length > index) 
				{
					m_LevelUpMaterial.m_tier = (eTierType)System.Enum.Parse( typeof(eTierType), System.Convert.ToString((eTierType)Utility.ParseStrToInt(tmp[index++], 0)) );
				}
				if (tmp.Length > index) 
				{
					m_LevelUpMaterial.m_color = (eCharacterColors)System.Enum.Parse( typeof(eCharacterColors), System.Convert.ToString((eCharacterColors)Utility.ParseStrToInt(tmp[index++], 0)) );
				}
				if (tmp.Length > index) 
				{
					MyTimer.TimeInSeconds = Utility.ParseStrToInt64(tmp[index++],0);
				}
			}
				
			// This runs for any non-empty data, even when fields were missing, using whatever tier
			// and color the object already held.
			LevelUpMaterial levelUpTemp = GameManager.Instance.MyWareHouse.MyLevelUpCollection.GetLevelUpMaterial(m_LevelUpMaterial.m_tier, m_LevelUpMaterial.m_color);

			//Save Only the needed data, the rest is dummy
			m_LevelUpMaterial.m_xp = levelUpTemp.m_xp;
			m_LevelUpMaterial.m_classBonusXp =levelUpTemp.m_classBonusXp;
			m_LevelUpMaterial.m_maxQty = levelUpTemp.m_maxQty;
            m_LevelUpMaterial.m_SellingCost = levelUpTemp.m_SellingCost;
            m_LevelUpMaterial.m_SellingCostType = levelUpTemp.m_SellingCostType;
		}
	}


}
