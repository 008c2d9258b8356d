/*
 * Computes a countdown's remaining seconds from a target time and the shared multiplayer clock,
 * storing both in obscured longs. TimeStr formats the remainder from the last UpdateTime call.
 */
using CodeStage.AntiCheat.ObscuredTypes;

public class BriviTecTimer
{
    private ObscuredLong m_TimeInSeconds;
    private ObscuredLong m_TimeLeftInSeconds;

    public BriviTecTimer()
    {
        // -1 marks an unset target, and UpdateTime reports zero time left for any non-positive
        // target.
        m_TimeInSeconds = -1;
    }

    public ObscuredLong TimeInSeconds
    {
        get
        {
            return m_TimeInSeconds;
        }
        set
        {
            m_TimeInSeconds = value;
        }
    }

    public ObscuredLong TimeLeftInSeconds
    {
        get
        {
            return m_TimeLeftInSeconds;
        }
        set
        {
            m_TimeLeftInSeconds = value;
        }
    }

    public string TimeStr
    {
        get
        {
            return BriviTec.BriviTecMultiplayer.FormattedTime(m_TimeLeftInSeconds);
        }
    }

    ~BriviTecTimer()
    {

    }

    public long UpdateTime()
    {
        if(TimeInSeconds > 0 && BriviTec.BriviTecMultiplayer.Instance.TimeInSeconds > 0)
        {
            // For example, a target of 1000 with the clock at 940 gives 60. Nothing clamps this,
            // so a target already passed gives a negative result.
            m_TimeLeftInSeconds = m_TimeInSeconds - BriviTec.BriviTecMultiplayer.Instance.TimeInSeconds;
        }
        else
        {
            m_TimeLeftInSeconds = 0;
        }
        return m_TimeLeftInSeconds;
    }
}
