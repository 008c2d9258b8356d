using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Play energy that refills one unit every EnergyFillingSecs, capped by a maximum that depends on
/// XP level.
/// </summary>
public class PlayerEnergy
{
    public static Action<int, int> OnPlayerEnergyChangeEvent;
    public static Action<string> OnPlayerEnergyTimerChangeEvent;

    private ObscuredInt m_EnergyLevel;         // current main item count
    private ObscuredInt m_MaxEnergyLevel;      // maximum main item

    private ObscuredInt m_EnergyFillingSecs;        // each one main item filling time in seconds
    private ObscuredLong m_fLastFillingTick;        // the last time tick of filing

    private int m_waitSec = 0;

    public int DefaultEnergy = 10;

    public PlayerEnergy()
    {
        m_EnergyLevel = DefaultEnergy;
        m_MaxEnergyLevel = DefaultEnergy;
        m_fLastFillingTick = 0;
        m_waitSec = 0;
    }

    /// <summary>
    /// The finalizer unsubscribes, but the static event keeps a reference to this instance while
    /// subscribed, so it cannot run before then.
    /// </summary>
    ~PlayerEnergy()
    {
        UIManager.OnExperienceChangeEvent -= OnExperienceChange;
    }

    public void Init()
    {
        UIManager.OnExperienceChangeEvent += OnExperienceChange;

        m_MaxEnergyLevel = GetMaxEnergy();
        EnergyFillingSecs = GameManager.Instance.m_gameVariables.EnergyFillingTimeInSec;

        // Energy is trimmed down to the new maximum only when that maximum is positive.
        if (m_EnergyLevel > m_MaxEnergyLevel && m_MaxEnergyLevel > 0)
        {
            m_EnergyLevel = m_MaxEnergyLevel;
        }
    }

    public ObscuredInt EnergyLevel
    {
        get
        {
            return m_EnergyLevel;
        }
        set
        {
            SetEnergyLevel(value);
        }
    }

    public ObscuredInt MaxEnergyLevel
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

    public ObscuredFloat EnergyFactor
    {
        get
        {
            // Yields infinity or NaN if the maximum is zero.
            return m_EnergyLevel / (float)m_MaxEnergyLevel;
        }
    }

    public ObscuredInt EnergyFillingSecs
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

    public ObscuredLong LastFillingSec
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

    void OnExperienceChange(ObscuredInt total)
    {
        UpdateEnergyOnLevelIncreased();
    }

    public int WaitSec
    {
        get
        {
            return m_waitSec;
        }
    }

    // Increment the current main item by iVal
    void IncrementEnergyLevelByValue(int iVal)
    {

        m_EnergyLevel += iVal;
        // make sure the main item does not exceed the max main item
        if (m_EnergyLevel > m_MaxEnergyLevel)
        {
            m_EnergyLevel = m_MaxEnergyLevel;
        }

        // update the UI to display the new count
        if (OnPlayerEnergyChangeEvent != null)
        {
            OnPlayerEnergyChangeEvent((int)m_EnergyLevel, (int)m_MaxEnergyLevel);
        }

        if (RGGameOfWhalesManager.IsGameOfWhalesEnable)
        {
            RGGameOfWhalesManager.Converting("shop", "HudEnergyBal", iVal, "REWARD_TIME", -1);  // to record self-converting when the balance is increased

            RGGameOfWhalesManager.SendUserEventData("HudEnergyBal", m_EnergyLevel.GetDecrypted());
        }
    }

    // Set the current main item to iVal
    void SetEnergyLevel(int iVal)
    {
        m_EnergyLevel = iVal;
        if (m_EnergyLevel > m_MaxEnergyLevel)
        {
            m_EnergyLevel = m_MaxEnergyLevel;
        }

        // update the UI to display the new count
        if (OnPlayerEnergyChangeEvent != null)
        {
            OnPlayerEnergyChangeEvent((int)m_EnergyLevel, (int)m_MaxEnergyLevel);
        }

        if (RGGameOfWhalesManager.IsGameOfWhalesEnable)
        {
            RGGameOfWhalesManager.SendUserEventData("HudEnergyBal", m_EnergyLevel.GetDecrypted());
        }
    }

    public void UpdateEnergyOnLevelIncreased()
    {
        int CurMaxEnergy = MaxEnergyLevel;
        MaxEnergyLevel = GetMaxEnergy();
        // Energy is filled to the new maximum only when the maximum grew; an unchanged or lower
        // maximum leaves the current energy alone.
        if (CurMaxEnergy < MaxEnergyLevel)
            SetEnergyLevel(MaxEnergyLevel);
    }

    public string WaitTimeStr()
    {
        if (m_EnergyLevel == m_MaxEnergyLevel)
        {
            return string.Empty;
        }

        TimeSpan spawnTime = TimeSpan.FromSeconds(m_waitSec);
        string waitStr = spawnTime.Minutes.ToString("#00") + ":" + spawnTime.Seconds.ToString("#00");

        return waitStr;
    }

    public bool UpdateEnergyLevel()
    {
        // A server time of zero is taken as not yet known, and no refill is computed.
        if(BriviTec.BriviTecMultiplayer.Instance.TimeInSeconds == 0)
        {
            return false;
        }

        if (m_EnergyLevel < m_MaxEnergyLevel)       // if we have not hit the max main item level.
        {
            int energyLevel = m_EnergyLevel;

            // start a countdown for main item filling...
            // currentTime - filling start time = second elapsed since the last main item increase
            long sec = BriviTec.BriviTecMultiplayer.Instance.TimeInSeconds - (long)LastFillingSec;

            // EnergyFillingSecs minus sec = remaining seconds to the next filling
            m_waitSec = (EnergyFillingSecs - (int)sec > 0 ? EnergyFillingSecs - (int)sec : 0);

            if (OnPlayerEnergyTimerChangeEvent != null)
            {
                OnPlayerEnergyTimerChangeEvent(WaitTimeStr());
            }

            // Refill happens only once more than one full interval has passed; exactly
            // EnergyFillingSecs waits until the next call. Example: 25 s elapsed with a 10 s
            // interval adds 2 units, and the leftover 5 s is carried by moving LastFillingSec back
            // to now minus 5.
            if (sec > EnergyFillingSecs)
            {
                // calculate how many primary item should fill up based on seconds..
                IncrementEnergyLevelByValue((int)(sec / (int)EnergyFillingSecs));

                // get the mod remainder so it knows when the next filling interval is...
                sec = sec % (int)EnergyFillingSecs;

                // make the new last filling is earlier by the remaining Seconds
                // so we can start again from the remaining Seconds
                LastFillingSec = BriviTec.BriviTecMultiplayer.Instance.TimeInSeconds - (int)sec;
                // Returns true only when units were added.
                return true;
            }
        }
        else
        {
            if (OnPlayerEnergyTimerChangeEvent != null)
            {
                OnPlayerEnergyTimerChangeEvent(string.Empty);
            }
        }

        return false;
    }

    public void AttemptRefillEnergy()
    {
        EnergyLevel = m_MaxEnergyLevel;
    }

    public bool AttemptConsumeEnergy(int iVal, bool bShowAnimation = true)
    {
        if (m_EnergyLevel < iVal)
        {
            return false;
        }

        // Spending from full starts the refill clock now; below full the running timer continues.
        if (m_EnergyLevel == m_MaxEnergyLevel)
        {
            LastFillingSec = BriviTec.BriviTecMultiplayer.Instance.TimeInSeconds;
        }

        if (m_EnergyLevel - iVal >= 0)
        {
            // Routed through the EnergyLevel setter, so the cap, UI event and analytics balance
            // all fire.
            EnergyLevel -= iVal;
        }

        if (RGGameOfWhalesManager.IsGameOfWhalesEnable)
        {
            RGGameOfWhalesManager.Converting("shop", "Energy_" + GameManager.Instance.CurrentMode, 1, "HudEnergyBal", -iVal);

            RGGameOfWhalesManager.SendUserEventData("HudEnergyBal", m_EnergyLevel.GetDecrypted());
        }

        return true;
    }

    //----------------------------------------------------------------------------
    //save/load Player PlayerEnergy
    //----------------------------------------------------------------------------
    public string Pack()
    {
        // Three fields in the order read back by LoadData.
        return string.Format("{0}|{1}|{2}", m_EnergyLevel.ToString(), m_MaxEnergyLevel.ToString(), m_fLastFillingTick.ToString());
    }

    public void LoadData(string data)
    {
        if (!string.IsNullOrEmpty(data))
        {
            string[] adataStrings = data.Split(new char[] { '|' });
            int idx = 0;
            if (adataStrings.Length > idx)
            {
                m_EnergyLevel = Utility.ParseStrToInt(adataStrings[idx++]);
            }
            // the stored max energy is not applied; it is recalculated from the XP level
            if (adataStrings.Length > idx)
            {
                // The second field is read into a local only so that the index moves past it.
                int MaxEnergyLevel = Utility.ParseStrToInt(adataStrings[idx++]);
            }
            if (adataStrings.Length > idx)
            {
                m_fLastFillingTick = Utility.ParseStrToInt64(adataStrings[idx++]);
            }
        }
    }

    /// <summary>
    /// The thresholds are searched from the last entry backward, which expects m_PlayerEnergy to be
    /// sorted by ascending PlayerXPLevel; the highest threshold the current level reaches wins.
    /// </summary>
    public int GetMaxEnergy()
    {
        if (GameManager.Instance.m_gameVariables.m_PlayerEnergy.Count > 0)
        {
            for (int i = GameManager.Instance.m_gameVariables.m_PlayerEnergy.Count - 1; i >= 0; i--)
            {
                if (GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel >= GameManager.Instance.m_gameVariables.m_PlayerEnergy[i].PlayerXPLevel)
                {
                    return GameManager.Instance.m_gameVariables.m_PlayerEnergy[i].PlayerEnergy;
                }
            }
        }
        else
        {
            return DefaultEnergy;
        }
        // Reached when the player's level is below every threshold.
        return DefaultEnergy;
    }
}
