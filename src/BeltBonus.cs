/// <summary>
/// Holds one timed belt bonus: a belt type, a multiplier and a BriviTecTimer. The full constructor
/// sets the timer's seconds to the BriviTecMultiplayer clock plus timeToBeAdded. IsActive counts
/// the bonus as live while the timer's UpdateTime result is above zero. Pack and Load write and
/// read type, multiplier and seconds in that order, each followed by '|'.
/// </summary>
public class BeltBonus
{
	static string _sep = "|";
	#region Private fields
	protected BriviTecTimer m_beltTimer;
	protected eBeltTypes m_beltType;
	protected float m_multiplier;
	#endregion
	#region Public properties
	public BeltBonus()
	{
		// The timer is created here so that Load can set its seconds on an instance built with
		// this constructor.
		BeltTimer = new BriviTecTimer();
	}

	public BeltBonus(eBeltTypes a_beltType, float a_multiplier, long timeToBeAdded)
	{
		m_beltTimer = new BriviTecTimer();
		m_beltTimer.TimeInSeconds = (CodeStage.AntiCheat.ObscuredTypes.ObscuredLong)(BriviTec.BriviTecMultiplayer.Instance.TimeInSeconds + timeToBeAdded);
		m_beltType = a_beltType;
		m_multiplier = a_multiplier;
	}

	#endregion
	#region Public properties
	public BriviTecTimer BeltTimer
	{
		get
		{
			return m_beltTimer;
		}
		set
		{
			m_beltTimer = value;
		}
	}

	public eBeltTypes BeltType
	{
		get
		{
			return m_beltType;
		}
		set
		{
			m_beltType = value;
		}
	}

	public float Multiplier
	{
		get
		{
			return m_multiplier;
		}
		set
		{
			m_multiplier = value;
		}
	}
	#endregion
	#region Public Methods
	~BeltBonus()
	{
		m_beltTimer = null;
	}

	public bool IsActive()
	{
		return m_beltTimer.UpdateTime() > 0 ? true : false;
	}
	#endregion

	public string Pack()
	{
		// E.g. type 2, multiplier 1.5 and 1000 seconds pack as "2|1.5|1000|"; the trailing '|'
		// yields an empty fourth part that Load never reads.
		return string.Format("{0}{1}{2}{3}{4}{5}", (int)m_beltType, _sep, Multiplier, _sep, BeltTimer.TimeInSeconds, _sep);
	}
	
	public void Load(string a_data)
	{
		if(!string.IsNullOrEmpty(a_data))
		{
			string[] arr = a_data.Split(new string[]{_sep}, System.StringSplitOptions.None);
			
			int len = 0;
			// Reads exactly three parts by position, so the string needs at least three
			// '|'-separated parts; the type is stored and read as its int value.
			m_beltType = (eBeltTypes)System.Convert.ToInt32(arr[len++]);
			Multiplier = System.Convert.ToSingle(arr[len++]);
			BeltTimer.TimeInSeconds = (CodeStage.AntiCheat.ObscuredTypes.ObscuredLong) System.Convert.ToInt64(arr[len++]);
		}
	}

	public string GetBeltName()
	{
		switch (m_beltType)
		{
		case eBeltTypes.TC_Belt:
			
			return I2.Loc.ScriptLocalization.Get("k_TITLE_TAG_CHAMPIONSHIP");
			
		case eBeltTypes.ICC_Belt:
			
			return I2.Loc.ScriptLocalization.Get("k_TITLE_UNITED_STATES_CHAMPIONSHIP");

		case eBeltTypes.UC_Belt:
			
			return I2.Loc.ScriptLocalization.Get("k_TITLE_UC_BELT_CHAMPIONSHIP");

		case eBeltTypes.WC_Belt:
			
			return I2.Loc.ScriptLocalization.Get("k_TITLE_WORLD_CHAMPIONSHIP");
		default:
			return string.Empty;
		}
	}
}
