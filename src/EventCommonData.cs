/*
 * Holds four event win and losing streak counters and turns them into one string and back: Pack
 * writes each value followed by "8;", and Load splits on that separator and reads the values back
 * in the same order.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class EventCommonData
{
	/// <summary>
	/// Splitting never cuts inside a value, because ';' occurs only in the separator: 18 packs as
	/// "188;" and splits back to "18".
	/// </summary>
	private const string _sep = "8;";

	int m_pveEventWinStreak;
	int m_pveEventHighestWinStreak;
	int m_pveEventLosingStreak;
	int m_pveEventHighestLosingStreak;

	public EventCommonData()
	{
		CurrentWinStreak = 0;
		HighestWinStreak = 0;
		CurrentLosingStreak = 0;
		HighestLosingStreak = 0;
	}

	public int CurrentWinStreak
	{
		get
		{
			return m_pveEventWinStreak;
		}
		set
		{
			m_pveEventWinStreak = value;
		}
	}

	public int HighestWinStreak
	{
		get
		{
			return m_pveEventHighestWinStreak;
		}
		set
		{
			m_pveEventHighestWinStreak = value;
		}
	}

	public int CurrentLosingStreak
	{
		get
		{
			return m_pveEventLosingStreak;
		}
		set
		{
			m_pveEventLosingStreak = value;
		}
	}

	public int HighestLosingStreak
	{
		get
		{
			return m_pveEventHighestLosingStreak;
		}
		set
		{
			m_pveEventHighestLosingStreak = value;
		}
	}

	public string Pack()
	{
		// Each value is followed by the separator, so 3, 5, 0, 2 packs as "38;58;08;28;" with a
		// trailing separator.
		return string.Format("{0}{1}{2}{3}{4}{5}{6}{7}", CurrentWinStreak, _sep, HighestWinStreak, _sep, CurrentLosingStreak, _sep, HighestLosingStreak, _sep);
	}

	/// <summary>
	/// Null or empty input leaves all four values as they were. Fields missing from a short string
	/// also keep their values. The empty piece after the trailing separator is never read, because
	/// at most four pieces are parsed.
	/// </summary>
	public void Load(string data)
	{
		if (!string.IsNullOrEmpty(data))
		{
			string[] _delimitter = new string[] { _sep };
			string[] newData = data.Split(_delimitter, StringSplitOptions.None);

			if (newData != null)
			{
				int counter = 0;
				if (newData.Length > counter)
				{
					CurrentWinStreak = Utility.ParseStrToInt(newData[counter++], 0);
				}

				if (newData.Length > counter)
				{
					HighestWinStreak = Utility.ParseStrToInt(newData[counter++], 0);
				}

				if (newData.Length > counter)
				{
					CurrentLosingStreak = Utility.ParseStrToInt(newData[counter++], 0);
				}

				if (newData.Length > counter)
				{
					HighestLosingStreak = Utility.ParseStrToInt(newData[counter++], 0);
				}
			}
		}
	}
}
