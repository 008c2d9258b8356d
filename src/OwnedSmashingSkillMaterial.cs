/*
 * Counts an owned smashing skill material of one rarity and wrestler category, or one copied from
 * a given material; the parameterless constructor leaves the material null. Quantity grows through
 * AddQuantity and shrinks through ConsumeQuantity without going below zero, and Pack and LoadData
 * carry only quantity|timer seconds.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using MiniJSON;

public class OwnedSmashingSkillMaterial : OwnedItem
{
	public SmashingSkillMaterial m_SmashingSkillMaterial;

    public OwnedSmashingSkillMaterial()
		: base(eItemCategory.SKILL_MATERIAL_SMASH)
	{

	}

	public OwnedSmashingSkillMaterial(eRarity a_Rarity, eCharacterColors a_WreslerCat)
		: base(eItemCategory.SKILL_MATERIAL_SMASH)
	{
        m_SmashingSkillMaterial = new SmashingSkillMaterial(a_Rarity, a_WreslerCat);
	}

    public OwnedSmashingSkillMaterial(SmashingSkillMaterial material)
		: base(eItemCategory.SKILL_MATERIAL_SMASH)
	{
        m_SmashingSkillMaterial = new SmashingSkillMaterial(material);
	}

    ~OwnedSmashingSkillMaterial()
	{
	}

	public void AddQuantity( int a_value )
	{
		m_quantity += a_value;
	}
	public void ConsumeQuantity( int a_value )
	{
		m_quantity -= a_value;
		// Quantity 5 minus 8 gives -3, which is stored as 0.
		if( m_quantity < 0 ) 
		{
			m_quantity = 0;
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
				// Fields are optional from the end; a missing one keeps its value.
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
