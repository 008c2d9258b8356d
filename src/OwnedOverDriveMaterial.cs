/*
 * Counts an owned overdrive material of one rarity and wrestler category, or one copied from
 * another material; the parameterless constructor leaves the material null. Pack and LoadData
 * carry only quantity|timer seconds, so the material itself is not restored from saved data.
 */
using MiniJSON;

public class OwnedOverDriveMaterial : OwnedItem
{ 
	public OverDriveMaterial m_OverDriveMaterial;
	
	public OwnedOverDriveMaterial() 
		: base(eItemCategory.OVERDRIVE_MATERIAL)
	{
        
	}

	public OwnedOverDriveMaterial( eRarity a_Rarity, eCharacterColors a_WreslerCat) 
		: base(eItemCategory.OVERDRIVE_MATERIAL)
	{
        m_OverDriveMaterial = new OverDriveMaterial(a_Rarity, a_WreslerCat);
    }
    
	public OwnedOverDriveMaterial( OverDriveMaterial material ) 
		: base(eItemCategory.OVERDRIVE_MATERIAL)
	{
        m_OverDriveMaterial = new OverDriveMaterial(material);

        
	}
	
	~OwnedOverDriveMaterial()
	{
	}
	
	public void AddQuantity( int a_value )
	{
		m_quantity += a_value;
	}
	public void ConsumeQuantity( int a_value )
	{
		m_quantity -= a_value;
		// Consumption is clamped at zero: 4 minus 6 stores 0.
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
				if (tmp.Length > index) 
				{
					// Missing fields keep their current value.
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
