/*
 * Holds owned energy refills of one type and mode, keeping its own EnergyRefills built from the
 * collection entry found for that pair. Only quantity|timer seconds are packed and loaded; type,
 * mode and the refill data come from the constructor.
 */
using MiniJSON;
using UnityEngine;

public class OwnedEnergyRefills : OwnedItem 
{
	public eEnergyRefillsTypes m_eEnergyRefillsTypes;
	public eEnergyMode m_eEnergyMode;
	public EnergyRefills m_EnergyRefillsRef;

	public OwnedEnergyRefills(eEnergyRefillsTypes type, eEnergyMode mode)
		: base(eItemCategory.ENERGY_REFILLS)
	{
		EnergyRefills pEnergyRefills = GameManager.Instance.MyWareHouse.MyEnergyRefillsCollection.GetEnergyRefillsRef( type, mode );
		m_eEnergyRefillsTypes = type;
		m_eEnergyMode = mode;
		m_EnergyRefillsRef = new EnergyRefills( pEnergyRefills );
	}
	
	~OwnedEnergyRefills()
	{
		m_EnergyRefillsRef = null;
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
				// An empty string leaves both values untouched, and a short one updates only the
				// fields present.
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
