/*
 * Counts an owned style skill material of one rarity and wrestler category, or one copied from a
 * given material; the parameterless constructor leaves the material null. AddQuantity and
 * ConsumeQuantity change the count, the latter never below zero, and Pack and LoadData carry only
 * quantity|timer seconds in that order.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using MiniJSON;

public class OwnedStyleSkillMaterial : OwnedItem
{
	public StyleSkillMaterial m_StyleSkillMaterial;

    public OwnedStyleSkillMaterial()
		: base(eItemCategory.SKILL_MATERIAL_STYLE)
	{

	}

    public OwnedStyleSkillMaterial(eRarity a_Rarity, eCharacterColors a_WreslerCat)
		: base(eItemCategory.SKILL_MATERIAL_STYLE)
	{
        m_StyleSkillMaterial = new StyleSkillMaterial(a_Rarity, a_WreslerCat);
	}

    public OwnedStyleSkillMaterial(StyleSkillMaterial material)
		: base(eItemCategory.SKILL_MATERIAL_STYLE)
	{
        m_StyleSkillMaterial = new StyleSkillMaterial(material);
	}

    ~OwnedStyleSkillMaterial()
	{
	}

	public void AddQuantity( int a_value )
	{
		m_quantity += a_value;
	}
	public void ConsumeQuantity( int a_value )
	{
		m_quantity -= a_value;
		// Quantity 1 minus 4 gives -3, which is stored as 0.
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
				// A missing field leaves the current value.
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
