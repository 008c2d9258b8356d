using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Synergy Data.
/// 
/// This class represents the core of what it means for one character to "Synergize" with another 
/// in a different stat slot if they are equipped at the same time
/// </summary>
[System.Serializable]
public class SynergyData {
	#region Inner Class Properties
	//Unique Key Of Enabling Card
	public eSynergyID		    m_eSynergyID;

	/// <summary>
	/// The stat that m_fStatBoost applies to.
	/// </summary>
	public eCharStatTypeID   m_eStatType;

	public ObscuredFloat	    m_fStatBoost;

    public ObscuredFloat        m_fRatingBoost;

	#endregion // Inner Class Properties

    #region Constructor/Destructor
    // ctor.
    public SynergyData() {
	}

    /// <summary>
    /// A field-by-field copy, so the new object shares no state with the catalogue entry.
    /// </summary>
    public SynergyData(SynergyData a_SynergyToCopy) {
		m_eSynergyID = a_SynergyToCopy.m_eSynergyID;
		m_eStatType  = a_SynergyToCopy.m_eStatType;
	    m_fStatBoost = a_SynergyToCopy.m_fStatBoost;
        m_fRatingBoost = a_SynergyToCopy.m_fRatingBoost;
    }

	#endregion
}
