using System;
using CodeStage.AntiCheat.ObscuredTypes;


[Serializable]
public class CharacterLevel {
	public CharacterLevel() {
    }

    #region Accessors/Mutators
    /// <summary>
    /// A 1-based ID; AutoPopulate sets it to index + 1.
    /// </summary>
    public int ID {
        get {
            return m_id;
        }

		set {
			m_id = value;
		}
    }

	/// <summary>
	/// Gets or sets the upgrade XP.
	/// </summary>
	public ObscuredInt UpgradeXp {
		get {
			return m_upgradeXp;
		}

		set {
			m_upgradeXp = value; 
		}
	}

	/// <summary>
	/// Gets or sets the interp multiplier.
	/// </summary>
	public ObscuredFloat InterpMultiplier {
		get {
			return m_InterpMultiplier;
		}

		set {
			m_InterpMultiplier = value; 
		}
	}
	#endregion

	#region serializeFields
	[UnityEngine.SerializeField] private int m_id;
	[UnityEngine.SerializeField] private ObscuredInt m_upgradeXp;
	[UnityEngine.SerializeField] private ObscuredFloat m_InterpMultiplier;
	#endregion
}
