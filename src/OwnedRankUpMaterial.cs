/*
 * Counts an owned rank-up material of one tier and material type. Quantity changes through
 * AddQuantity and ConsumeQuantity, and Pack and LoadData carry only quantity|timer seconds.
 * Consuming also reports to the quest callback system.
 */
using UnityEngine;
using MiniJSON;

public class OwnedRankUpMaterial : OwnedItem
{ 
	public RankUpMaterial m_RankUpMaterial;
	
	public OwnedRankUpMaterial() 
		: base(eItemCategory.CHAR_RANKUP_MATERIAL)
	{
		
	}
	
	public OwnedRankUpMaterial( eTierType tierType, eRankUpMaterialTypes a_MatType) 
		: base(eItemCategory.CHAR_RANKUP_MATERIAL)
	{
		m_RankUpMaterial = new RankUpMaterial( tierType, a_MatType );
	}
	
	public OwnedRankUpMaterial( RankUpMaterial material ) 
		: base(eItemCategory.CHAR_RANKUP_MATERIAL)
	{
		m_RankUpMaterial = new RankUpMaterial( material );
	}
	
	~OwnedRankUpMaterial()
	{
	}
	
	public void AddQuantity( int a_value )
	{
		m_quantity += a_value;
	}
	public void ConsumeQuantity( int a_value )
	{
		m_quantity -= a_value;
		if( m_quantity < 0 ) 
		{
			m_quantity = 0;
		}
		
		// The quest callback gets the requested amount, not the amount actually removed: quantity
		// 1 with a_value 3 leaves 0 yet reports 3. The report is skipped when no handler is set.
		if (GameManager.Instance.QuestCallbackSystem.m_OnUseItem != null)
		{
			GameManager.Instance.QuestCallbackSystem.m_OnUseItem(eItemCategory.CHAR_RANKUP_MATERIAL, a_value);
		}
	}
	
	public string Pack()
	{
		return string.Format("{0}|{1}", m_quantity.ToString(), MyTimer.TimeInSeconds.ToString());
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
					m_quantity = Utility.ParseStrToInt(tmp[index++], 0);
				}
				if (tmp.Length > index) 
				{
					MyTimer.TimeInSeconds = Utility.ParseStrToInt64(tmp[index++],0);
				}
			}
		}
	}
}
