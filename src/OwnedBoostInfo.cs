/*
 * Tracks an owned boost as an id, a quantity, the inherited MyTimer and the boost that the master
 * boost collection's GetBoostCopyByKey returns for that id. Pack and LoadData share the layout
 * id|quantity|timer seconds|boost timer seconds, so id 2 with quantity 3 packs as "2|3|" followed
 * by the two timers. GetBoostInfoToEquip uses the copy constructor to build a single-quantity
 * instance for equipping.
 */
using MiniJSON;
using UnityEngine;

public class OwnedBoostInfo : OwnedItem 
{
	public eBoostID m_eBoostID;
	public BoostBase m_BoostBaseRef;

	public OwnedBoostInfo()
		: base(eItemCategory.BOOSTS)
	{
	}

	public OwnedBoostInfo( OwnedBoostInfo _BoostInfoToEquip )
		: base(eItemCategory.BOOSTS)
	{
		m_eBoostID = _BoostInfoToEquip.m_eBoostID;
		m_quantity = 1;
		m_BoostBaseRef = GameManager.Instance.MyWareHouse.BoostMasterCollection.GetBoostCopyByKey( _BoostInfoToEquip.m_eBoostID );
	}

	~OwnedBoostInfo()
	{
	}

	public OwnedBoostInfo GetBoostInfoToEquip()
	{
		OwnedBoostInfo OwnedBoostInfo = new OwnedBoostInfo( this );

		return OwnedBoostInfo;
	}

	public string Pack()
	{
		return string.Format("{0}|{1}|{2}|{3}", ((int)m_eBoostID).ToString(), m_quantity.ToString(), MyTimer.TimeInSeconds.ToString(), m_BoostBaseRef.BoostTimer.TimeInSeconds.ToString());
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
					// The value round-trips through its enum name, ending equal to the plain cast;
					// an unparsable field falls back to 0.
					m_eBoostID = (eBoostID)System.Enum.Parse( typeof(eBoostID), System.Convert.ToString((eBoostID)Utility.ParseStrToInt(tmp[index++], 0)) );
					m_BoostBaseRef = GameManager.Instance.MyWareHouse.BoostMasterCollection.GetBoostCopyByKey(m_eBoostID);
				}
				if (tmp.Length > index)
				{
					m_quantity = Utility.ParseStrToInt(tmp[index++], 0);
				}
				if (tmp.Length > index)
				{
					MyTimer.TimeInSeconds = Utility.ParseStrToInt64(tmp[index++], 0);
				}
				// Without a boost for the id there is no timer to set, so the fourth field is
				// skipped.
				if( tmp.Length > index && m_BoostBaseRef != null )
				{
					m_BoostBaseRef.BoostTimer.TimeInSeconds = Utility.ParseStrToInt64(tmp[index++], 0);
				}
			}
		}
	}
	
}
