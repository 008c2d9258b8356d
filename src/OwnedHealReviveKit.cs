using UnityEngine;

/// <summary>
/// Represents a saved healthkit item and needs a healthkit type.
/// Returned by the Character healthkit list - when a specific type of kit is required.
/// </summary>
public class OwnedHealReviveKit: OwnedItem
{
    public eHealKitType m_eHealthKitType;
    public HealReviveKit m_HealthKitRef;
        
    /// <summary>
    /// Makes its own copy of the master kit; GetHealReviveKitRef can return null for a type missing
    /// from the collection.
    /// </summary>
    public OwnedHealReviveKit(eHealKitType type): base(eItemCategory.HEAL_REVIVE_KIT)
    {
        HealReviveKit masterRef = GameManager.Instance.MyWareHouse.MyHealKitMasterCollection.GetHealReviveKitRef(type);
        m_eHealthKitType = type;
        m_HealthKitRef = new HealReviveKit(masterRef);
    }

    ~OwnedHealReviveKit()
    {
        m_HealthKitRef = null;
	}

	/// <summary>
	/// Format is "quantity|timerSeconds", read back by LoadData.
	/// </summary>
	public string Pack()
	{
		return string.Format("{0}|{1}", this.m_quantity.ToString(), this.MyTimer.TimeInSeconds.ToString());
	}

	/// <summary>
	/// Fields are read in order and each only when present, so a short string leaves the later
	/// values unchanged.
	/// </summary>
	public void LoadData(string data)
	{
		if (!string.IsNullOrEmpty(data))
		{
			string[] stringParts = data.Split('|');

			if (stringParts != null)
			{
				int index = 0;
				if ( stringParts.Length > index)
					this.m_quantity = Utility.ParseStrToInt(stringParts[index++]);
	            
				if (stringParts.Length > index)
					this.MyTimer.TimeInSeconds = Utility.ParseStrToInt64(stringParts[index++]);
			}
		}
	}
}
