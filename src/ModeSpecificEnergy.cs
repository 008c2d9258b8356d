/*
 * Tracks one mode's energy pool: a level capped by a maximum chosen from XP tiers, plus a
 * timestamp from which refills are counted. UpdateEnergyLevel is polled against the multiplayer
 * clock and adds one unit per full EnergyFillingSecs, while consuming from a full pool starts that
 * timer. Level changes pass through clamping setters that raise OnPlayerEnergyChangeEvent. Init
 * must follow construction to set the maximum and refill interval and to subscribe to XP changes.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;


public class ModeSpecificEnergy {

	public static Action<eEnergyMode, int, int> OnPlayerEnergyChangeEvent;
	public static Action<eEnergyMode, string> OnPlayerEnergyTimerChangeEvent;

	//***************************PRIVATE/PROTECTED DATA START***************************//
	public eEnergyMode m_eModeType;
	ObscuredInt m_EnergyLevel;
	ObscuredInt m_MaxEnergyLevel;
	ObscuredInt m_EnergyFillingSecs;
	ObscuredLong m_fLastFillingTick;
	int m_waitSec;
	//***************************PRIVATE/PROTECTED DATA END***************************//

	string _opSep = "53;";

	/// <summary>
	/// Field initializers run before the constructor body, so a new pool starts at 10 of 10 until
	/// Init recomputes the maximum.
	/// </summary>
	public int	DefaultEnergy = 10;

	public	ModeSpecificEnergy(eEnergyMode mode)
	{
		m_EnergyLevel = DefaultEnergy;
		m_MaxEnergyLevel = DefaultEnergy;
		m_fLastFillingTick = 0;
		m_waitSec = 0;

		m_eModeType = mode;
	}
	~ModeSpecificEnergy()
	{
		UIManager.OnExperienceChangeEvent -= OnExperienceChange;
	}
	public	void	Init()
	{
		UIManager.OnExperienceChangeEvent += OnExperienceChange;
		m_MaxEnergyLevel = GetMaxEnergy ();
		EnergyFillingSecs = GameManager.Instance.m_gameVariables.EnergyFillingTimeInSec;
	}
	public	ObscuredInt EnergyLevel
	{
		get
		{
			return m_EnergyLevel;
		}
		set
		{
			SetEnergyLevel (value);
		}

	}
	public	ObscuredInt MaxEnergyLevel
	{
		get
		{
			return m_MaxEnergyLevel;
		}
		set
		{
			m_MaxEnergyLevel = value;
		}
	}

	// minimum energy 0 while maximum energy is 1
	public	ObscuredFloat EnergyFactor
	{
		get
		{
			return (float)m_EnergyLevel / (float)m_MaxEnergyLevel;
		}
	}
	public	ObscuredInt EnergyFillingSecs
	{
		get
		{
			return m_EnergyFillingSecs;
		}
		set
		{
			m_EnergyFillingSecs = value;
		}
	}
	//Current time in secs since start(0)
	public	ObscuredLong LastFillingSec
	{
		get
		{
			return m_fLastFillingTick;
		}
		set
		{
			m_fLastFillingTick = value;
		}
	}

	//***************************EVENT DELEGATE START***************************//
	void	OnExperienceChange( ObscuredInt total )
	{
		UpdateEnergyOnLevelIncreased();
	}
	//***************************EVENT DELEGATE END***************************//
	
	public	int	WaitSec{
		get{
			return m_waitSec;
		}
	}

	void	IncrementEnergyLevelByValue(int iVal)
	{
		m_EnergyLevel += iVal;

		if (m_EnergyLevel > m_MaxEnergyLevel) {
			m_EnergyLevel = m_MaxEnergyLevel;
		}
		if (OnPlayerEnergyChangeEvent != null) {
			OnPlayerEnergyChangeEvent (m_eModeType, m_EnergyLevel, m_MaxEnergyLevel);
		}
	}
	void	SetEnergyLevel(int iVal)
	{
		// Only the upper bound is enforced here; AttemptConsumeEnergy checks the lower one before
		// calling.
		m_EnergyLevel = iVal;

		if (m_EnergyLevel > m_MaxEnergyLevel) {
			m_EnergyLevel = m_MaxEnergyLevel;
		}
		if (OnPlayerEnergyChangeEvent != null) {
			OnPlayerEnergyChangeEvent (m_eModeType, m_EnergyLevel, m_MaxEnergyLevel);
		}
	}

	/// <summary>
	/// A rise in max also fills energy to the new max; an unchanged or lower max leaves the level
	/// as it is.
	/// </summary>
	public	void	UpdateEnergyOnLevelIncreased()
	{
		int maxEnergy = MaxEnergyLevel;
		MaxEnergyLevel = GetMaxEnergy ();
		//update current Energy only if max Energy changed
		if (maxEnergy < MaxEnergyLevel) {
			SetEnergyLevel (MaxEnergyLevel);
		}
	}
	
	public	string	WaitTimeStr()
	{
		// A full pool shows no countdown; otherwise 125 wait seconds format as 02:05.
		if (m_EnergyLevel == m_MaxEnergyLevel) {
			return string.Empty;
		}
		TimeSpan ts = TimeSpan.FromSeconds(m_waitSec);
		string waitTimer = ts.Minutes.ToString ("#00") + ":" + ts.Seconds.ToString ("#00");
		return waitTimer;
	}
	
	//return true is value changed
	public	bool	UpdateEnergyLevel()
	{
		if (BriviTec.BriviTecMultiplayer.Instance.TimeInSeconds == 0)
			return false;

		if (m_EnergyLevel < m_MaxEnergyLevel) {
			long secsLeft = BriviTec.BriviTecMultiplayer.Instance.TimeInSeconds - LastFillingSec;
			// With 300-second refills, LastFillingSec 1000 and clock 1750, secsLeft is 750 and the
			// wait clamps to 0.
			m_waitSec = EnergyFillingSecs - (int)secsLeft > 0 ? EnergyFillingSecs - (int)secsLeft : 0;
			if (OnPlayerEnergyTimerChangeEvent != null)
				OnPlayerEnergyTimerChangeEvent (m_eModeType, WaitTimeStr ());

			// That example adds 750/300 = 2 units and sets LastFillingSec to 1600, keeping the 150
			// leftover seconds toward the next unit; exactly 300 elapsed seconds wait for a later
			// poll because the test is strict.
			if (secsLeft > EnergyFillingSecs) {
				IncrementEnergyLevelByValue ((int)(secsLeft / EnergyFillingSecs));
				secsLeft %= EnergyFillingSecs;
				LastFillingSec = BriviTec.BriviTecMultiplayer.Instance.TimeInSeconds - secsLeft;
				return true;
			}
		}else if(OnPlayerEnergyTimerChangeEvent != null) {
			OnPlayerEnergyTimerChangeEvent (m_eModeType, string.Empty);
		}
		return false;
	}

	public	void	AttemptRefillEnergy()
	{
		EnergyLevel = m_MaxEnergyLevel;
	}
	
	public	bool	AttemptConsumeEnergy(int iVal,bool bShowAnimation = true)
	{
		if (m_EnergyLevel < iVal) {
			return false;
		}

		// Only a full pool restarts the timer, so a refill already in progress keeps its elapsed
		// time.
		if (m_EnergyLevel == m_MaxEnergyLevel)
			LastFillingSec =  BriviTec.BriviTecMultiplayer.Instance.TimeInSeconds;
		
		if (m_EnergyLevel - iVal >= 0) {
			EnergyLevel -= iVal;
		}
		return true;
	}

	public string Pack()
	{
		// Level 7, max 10 and timestamp 1600 pack as 753;1053;160053; since each separator
		// directly follows its number.
		return string.Format("{0}{1}{2}{3}{4}{5}",m_EnergyLevel.ToString(), _opSep, m_MaxEnergyLevel.ToString(), _opSep, m_fLastFillingTick.ToString(), _opSep);
	}
	public void LoadData(string data)
	{

		if (!string.IsNullOrEmpty (data)) {

			string[] cData = data.Split (new string[] { _opSep }, StringSplitOptions.None);

			int index = 0;

			if (cData.Length > index)
				m_EnergyLevel = Utility.ParseStrToInt (cData [index++]);
			// The saved maximum is skipped; the maximum is recomputed from XP tiers below, even
			// when data is empty.
			int max = 0;
			if (cData.Length > index)
				max = Utility.ParseStrToInt (cData [index++]);
			if (cData.Length > index)
				m_fLastFillingTick = Utility.ParseStrToInt64 (cData [index++]);
		}

		MaxEnergyLevel = GetMaxEnergy ();
	}
	
	public	int	GetMaxEnergy()
	{
		// Scans tiers from last to first for the first whose PlayerXPLevel is at or below the
		// player's level: tiers (1,10), (5,15), (10,20) at level 7 give 15. No match or no tiers
		// gives DefaultEnergy.
		if (GameManager.Instance.m_gameVariables.m_PlayerEnergy.Count > 0) {
			for (int i = GameManager.Instance.m_gameVariables.m_PlayerEnergy.Count - 1; i >= 0; i--) {
				if (GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel >= GameManager.Instance.m_gameVariables.m_PlayerEnergy [i].PlayerXPLevel) {
					return GameManager.Instance.m_gameVariables.m_PlayerEnergy [i].PlayerEnergy;
				}
			}
		} else {
			return DefaultEnergy;
		}

		return DefaultEnergy;
	}
	
}
