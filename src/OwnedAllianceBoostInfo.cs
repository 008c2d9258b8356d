/*
 * Tracks an owned alliance boost as an id, a quantity, the inherited MyTimer and a boost instance
 * fetched from the master alliance boost collection by that id. Pack writes these as
 * id|quantity|timer seconds|boost timer seconds, and LoadData reads them back in the same order,
 * so the two must change together. The copy constructor makes the single-quantity instance used
 * for equipping.
 */
using MiniJSON;
using UnityEngine;

public class OwnedAllianceBoostInfo : OwnedItem 
{
	public eAllianceBoostID m_eAllianceBoostID;

	public AllianceBoostBase m_AllianceBoostBaseRef;

	public OwnedAllianceBoostInfo()
		: base(eItemCategory.ALLIANCE_BOOSTS)
	{
	}

	public OwnedAllianceBoostInfo( OwnedAllianceBoostInfo _AllianceBoostInfoToEquip )
		: base(eItemCategory.ALLIANCE_BOOSTS)
	{
		m_eAllianceBoostID = _AllianceBoostInfoToEquip.m_eAllianceBoostID;
		// An equip instance always holds one, whatever the quantity of the source.
		m_quantity = 1;
		m_AllianceBoostBaseRef = GameManager.Instance.MyWareHouse.AllianceBoostMasterCollection.GetBoostCopyByKey( _AllianceBoostInfoToEquip.m_eAllianceBoostID );
	}

	~OwnedAllianceBoostInfo()
	{
	}

	public OwnedAllianceBoostInfo GetBoostInfoToEquip()
	{
		OwnedAllianceBoostInfo OwnedAllianceBoostInfo = new OwnedAllianceBoostInfo(this);

		return OwnedAllianceBoostInfo;
	}

	public string Pack()
	{
		return string.Format("{0}|{1}|{2}|{3}", ((int)m_eAllianceBoostID).ToString(), m_quantity.ToString(), MyTimer.TimeInSeconds.ToString(), m_AllianceBoostBaseRef.AllianceBoostTimer.TimeInSeconds.ToString());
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
					// The parsed number, 0 on fallback, is cast, turned into its enum name and
					// parsed back, which yields the same enum value as the plain cast.
					m_eAllianceBoostID = (eAllianceBoostID)System.Enum.Parse( typeof(eAllianceBoostID), System.Convert.ToString((eAllianceBoostID)Utility.ParseStrToInt(tmp[index++], 0)) );
					m_AllianceBoostBaseRef = GameManager.Instance.MyWareHouse.AllianceBoostMasterCollection.GetBoostCopyByKey(m_eAllianceBoostID);
				}
				if (tmp.Length > index)
				{
					m_quantity = Utility.ParseStrToInt(tmp[index++], 0);
				}
				if (tmp.Length > index)
				{
					MyTimer.TimeInSeconds = Utility.ParseStrToInt64(tmp[index++], 0);
				}
				// The boost timer is restored only when the id found a boost; otherwise the fourth
				// field is ignored.
				if( tmp.Length > index && m_AllianceBoostBaseRef != null )
				{
					m_AllianceBoostBaseRef.AllianceBoostTimer.TimeInSeconds = Utility.ParseStrToInt64(tmp[index++], 0);
				}
			}
		}
	}

	
}
