using UnityEngine; 

/// <summary>
/// Synergy config holds all the config data required to validate a character holds the necessary setup the obtain the associated synergy.
/// </summary>
[System.Serializable]
public class SynergyConfig  {
    #region  Constructors

    public SynergyConfig()
    {
    }

    public SynergyConfig(SynergyConfig _config)
    {
        //Copy ctor
        m_eSynergyID = _config.m_eSynergyID;

        if (_config.m_SynergyData == null)
        {
            // Runtime data is not serialized, so after a load it is null and is rebuilt from the
            // collection. The copy here is then copied again.
            SynergyData collectionData = GameManager.Instance.MyWareHouse.MySynergyCollection.GetSynergy(_config.m_eSynergyID, true);
            m_SynergyData = collectionData != null ? new SynergyData(collectionData) : null;
        }
        else
        {
            m_SynergyData = new SynergyData(_config.m_SynergyData);
        }
        // A null m_Requirements makes this throw.
        m_Requirements = new SynergyRequirements(_config.m_Requirements);
    }
#endregion

    #region Properties
    public eSynergyID	    m_eSynergyID;

    //-------------------------------------------- 
    //Result data
    [System.NonSerialized]
    public SynergyData  m_SynergyData;                                            //Data which is created at Initialization

    public SynergyRequirements m_Requirements;

	//Enable
	public bool  	m_IsEnabled;
	#endregion
}
