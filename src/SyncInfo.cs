/*
 * Holds one user's sync record and converts it to and from a '#'-separated text: user name, time
 * stamp in seconds, hacker flag, compressed flag and progression. Pack writes all five fields with
 * invariant culture and a trailing '#'. Load reads them back in the same order and treats the last
 * three as optional.
 */
using UnityEngine;
using System;
using System.Globalization;
using BriviTec;
using ZalreLia;

public class SyncInfo
{
	public SyncInfo( string uName, double timeSec)
	{
		userName = uName;
		timeStampSec = timeSec;
        prevTimeStampSec = 0;
        bIsCompressed = false;
        progression = 0;
	}
    public SyncInfo(string data)
    {
        prevTimeStampSec = 0;
        Load(data);
    }
	public string userName { get; set; }
    public double progression { get; set; }
    public double timeStampSec { get; set; }
    public double prevTimeStampSec { get; set; }
    public bool bIsHacker { get; set; }
    public bool bIsCompressed { get; set; }
  
	public void Load(string data)
	{
        if (!string.IsNullOrEmpty(data))
        {
            // A record needs at least a name and a time stamp. Null, empty or single-field data
            // leaves the object unchanged.
            string[] pair = data.Split('#');
            if (pair != null && pair.Length > 1)
            {
                int idx = 0;
                userName = pair[idx++].Trim();
                // A non-numeric field makes Convert throw a FormatException after the earlier
                // fields have already been set.
                timeStampSec = Convert.ToDouble(pair[idx++].Trim(), CultureInfo.InvariantCulture);

                if (idx < pair.Length)
                {
                   int val = Convert.ToInt32(pair[idx++].Trim());
                    // A flag is true only when its value is exactly 1.
                    bIsHacker = (val == 1) ? true : false;
                }

                if (idx < pair.Length)
                {
                    int val1 = Convert.ToInt32(pair[idx++].Trim());
                    bIsCompressed = (val1 == 1) ? true : false;
                }

                if (idx < pair.Length)
                {
                    progression = Convert.ToDouble(pair[idx++].Trim(), CultureInfo.InvariantCulture);
                }
            }
        }
    }
    public string Pack()
    {
        // Progression is written with six decimals, so 0.5 becomes 0.500000. The trailing '#'
        // makes Split produce an empty last part, which Load ignores because it stops after five
        // fields.
        return string.Format(CultureInfo.InvariantCulture, "{0}#{1}#{2}#{3}#{4:0.000000}#",  userName, timeStampSec, (bIsHacker ? 1 : 0), (bIsCompressed ? 1 : 0), progression);
    }
}
