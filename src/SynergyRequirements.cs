using UnityEngine;

/// <summary>
/// Defines uniqueness requirements for user - card and synergy combinations
/// </summary>
[System.Serializable]
public class SynergyRequirements {

	/// <summary>
	/// The character name and rarity that have to be present for the synergy to count.
	/// </summary>
	public eCharacterNames 		m_eEnablingCharName;
	public eRarity  		    m_eEnablingCharRarity;

    #region ctor & dtor
    public SynergyRequirements()
    {
    }

    public SynergyRequirements(SynergyRequirements _Req)
    {
        m_eEnablingCharName = _Req.m_eEnablingCharName;
        m_eEnablingCharRarity = _Req.m_eEnablingCharRarity;
    }
    #endregion
}
