using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Stat boost.
/// </summary>
[System.Serializable]
public class StatBoost  {

	#region Editable In Editor
	//--------------------------------------------------------PERCENTAGES
	/// <summary>
	/// For Percentage boosts in the synergy, these values are stored in the synergy table.
	/// During synergy validation, flat stat boosts due to the percentage will be recalculated.
	/// Then the "flat" stat boosts below will get added in.
	/// </summary>

	public ObscuredFloat m_fHealthPercent;
	/// <summary>
	/// These are percentages kept in the synergy table. Flat values below are computed from them
	/// during validation, and then the flat values are added.
	/// </summary>
	public ObscuredFloat m_fDamagePercent;
	public ObscuredFloat m_fCriticalProbPercent;
	public ObscuredFloat m_fCriticalDamagePercent;
	public ObscuredFloat m_fEnergyGainPercent;
	public ObscuredFloat m_fBlockPreventPercent;
    public ObscuredFloat m_fHealthRegenPercent;

    public ObscuredFloat m_fRatingPercent;

	//--------------------------------------------------------RESULT VALUES
	//No serialization at this time.  Too complicated for the user to input all of these values in a reasonable way -
	// They can only specify multipliers (achieved with the percentages above)

	/// Health value to increment CurrentHealth as well as MaxHealth
	[System.NonSerialized]
	public ObscuredFloat 		m_fHealth ;
	[System.NonSerialized]
	public ObscuredFloat 		m_fCurrentHealth;
	[System.NonSerialized]
	public ObscuredFloat 		m_fDamage;
	[System.NonSerialized]
	public ObscuredFloat 		m_fCriticalProb;
	[System.NonSerialized]
	public ObscuredFloat 		m_fCriticalDamage;
	[System.NonSerialized]
	public ObscuredFloat 		m_fEnergyGain;
	[System.NonSerialized]
	public ObscuredFloat 		m_fBlockPrevent;
    [System.NonSerialized]
    public ObscuredFloat        m_fHealthRegen;

    
    [System.NonSerialized]
    public ObscuredFloat        m_fRating;

	#endregion

	#region Constructor/Destructor
	/// <summary>
	/// Sets every value to zero, so a new boost has no effect.
	/// </summary>
	public StatBoost(){

        ResetAll();
	}
	/// <summary>
	/// Initializes a new instance of the <see cref="StatBoost"/> class. This is a shallow constructor, which copies only
	/// flat/percentage values there is no logic to propagate these values further.
	/// </summary>
	/// <param name="_StatBoost">Stat boost to copy.</param>
	public StatBoost(StatBoost _StatBoost)
	{
        // Copies each field one by one. It does not compute the flat values again from the
        // percentages.
        ResetAll();

        m_fHealthPercent         = _StatBoost.m_fHealthPercent;
        m_fDamagePercent         = _StatBoost.m_fDamagePercent;
        m_fCriticalProbPercent   = _StatBoost.m_fCriticalProbPercent;
        m_fCriticalDamagePercent = _StatBoost.m_fCriticalDamagePercent;
        m_fEnergyGainPercent     = _StatBoost.m_fEnergyGainPercent;
        m_fBlockPreventPercent   = _StatBoost.m_fBlockPreventPercent;
        m_fHealthRegenPercent    = _StatBoost.m_fHealthRegenPercent;
        m_fRatingPercent         = _StatBoost.m_fRatingPercent;
        m_fHealth                = _StatBoost.m_fHealth;
        m_fCurrentHealth         = _StatBoost.m_fCurrentHealth;
        m_fDamage                = _StatBoost.m_fDamage;
        m_fCriticalProb          = _StatBoost.m_fCriticalProb;
        m_fCriticalDamage        = _StatBoost.m_fCriticalDamage;
        m_fEnergyGain            = _StatBoost.m_fEnergyGain;
        m_fBlockPrevent          = _StatBoost.m_fBlockPrevent;
        m_fHealthRegen           = _StatBoost.m_fHealthRegen;
        m_fRating                = _StatBoost.m_fRating;
	}

    /// <summary>
    /// Clears both the percentages and the flat results.
    /// </summary>
    public void ResetAll()
    {
        m_fHealthPercent = 0f;
        m_fDamagePercent = 0f;
        m_fCriticalProbPercent = 0f;
        m_fCriticalDamagePercent = 0f;
        m_fEnergyGainPercent = 0f;
        m_fBlockPreventPercent = 0f;
        m_fHealthRegenPercent = 0f;
        m_fRatingPercent = 0f;
        m_fHealth = 0f;
        m_fCurrentHealth = 0f;
        m_fDamage = 0f;
        m_fCriticalProb = 0f;
        m_fCriticalDamage = 0f;
        m_fEnergyGain = 0f;
        m_fBlockPrevent = 0f;
        m_fHealthRegen = 0f;
        m_fRating = 0f;
    }

    #endregion
}
