/// <summary>
/// Tracks an owned stock of one alliance heal or revive kit type: the constructor looks the type up
/// in the warehouse's master kit collection and keeps its own copy, and Pack and LoadData save and
/// restore the inherited m_quantity and MyTimer seconds as "quantity|seconds".
/// </summary>
public class AllianceOwnedHealReviveKit : OwnedItem
{
	#region Public fields
	public AllianceHealReviveKit m_AllianceHealthKitRef;
	public eAllianceHealKitType m_eAllianceHealthKitType;
	#endregion
	#region Constructor/Destructor
	public AllianceOwnedHealReviveKit(eAllianceHealKitType type):base(eItemCategory.ALLIANCE_HEAL_REVIVE_KIT)
	{
		AllianceHealReviveKit a_kitToClone = GameManager.Instance.MyWareHouse.MyAllianceHealKitMasterCollection.GetAllianceHealReviveKitRef(type);
		
		m_eAllianceHealthKitType = type;
		// The copy constructor reads fields from the master kit, so the type must exist in the
		// master collection; changes to this copy leave the master entry untouched.
		m_AllianceHealthKitRef = new AllianceHealReviveKit(a_kitToClone);
	}
	
	~AllianceOwnedHealReviveKit()
	{
		m_AllianceHealthKitRef = null;
	}
	#endregion
	#region Public Methods
	public string Pack()
	{
		return string.Format("{0}|{1}",m_quantity.ToString(),MyTimer.TimeInSeconds.ToString());
	}

	public void LoadData(string data)
	{
		// Null or empty data changes nothing, and a missing second field leaves the timer as it
		// was.
		if(!string.IsNullOrEmpty(data))
		{
			string[] nodes = data.Split('|');	
			if(nodes != null)
			{
				int len = 0;	
				
				//quantity 
				if(nodes.Length > len)
				{
					m_quantity = Utility.ParseStrToInt(nodes[len++]);
				}

				//timer
				if(nodes.Length > len)
				{
					MyTimer.TimeInSeconds = Utility.ParseStrToInt64(nodes[len++]);
				}
			}
		}
	}
	#endregion
}
