/*
 * Counts an owned steal skill material of one rarity and wrestler category, or one copied from a
 * given material; the parameterless constructor leaves the material null. ConsumeQuantity logs the
 * count before and after and clamps at zero, and Pack and LoadData carry only quantity|timer
 * seconds.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using MiniJSON;
using UnityEngine;

public class OwnedStealSkillMaterial : OwnedItem
{
    public StealSkillMaterial m_StealSkillMaterial;

    public OwnedStealSkillMaterial()
		: base(eItemCategory.SKILL_MATERIAL_STEAL)
	{

	}

    public OwnedStealSkillMaterial(eRarity a_Rarity, eCharacterColors a_WreslerCat)
		: base(eItemCategory.SKILL_MATERIAL_STEAL)
	{
        m_StealSkillMaterial = new StealSkillMaterial(a_Rarity, a_WreslerCat);
	}

    public OwnedStealSkillMaterial(StealSkillMaterial material)
		: base(eItemCategory.SKILL_MATERIAL_STEAL)
	{
        m_StealSkillMaterial = new StealSkillMaterial(material);
	}

    ~OwnedStealSkillMaterial()
	{
	}

	public void AddQuantity( int a_value )
	{
		m_quantity += a_value;
	}
	public void ConsumeQuantity( int a_value )
	{
        // The log reads the material's rarity and category, so this needs m_StealSkillMaterial set
        // by one of the other constructors.
        Debug.Log("Owned Steal Skill Mat : " + m_StealSkillMaterial.m_eRarity + " | " + m_StealSkillMaterial.m_eWrestlerCat + " Quantity Total Before = " + m_quantity);
		m_quantity -= a_value;
		// Quantity 2 minus 5 gives -3, which is stored as 0.
		if( m_quantity < 0 ) 
		{
			m_quantity = 0;
		}
        Debug.Log("Owned Steal Skill Mat : Quantity Decrease : " + a_value + " Quantity Total = " + m_quantity);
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
					this.m_quantity = Utility.ParseStrToInt(tmp[index++], 0);
				}
				if (tmp.Length > index) 
				{
					MyTimer.TimeInSeconds = Utility.ParseStrToInt64(tmp[index++],0);
				}
			}
		}
	}
}
