/*
 * Tracks PvP streaks, win and loss counts, a clamped win-loss balance and respect points for three
 * modes (1v1, Tag and Rivals), and packs them into a string. A win calls an Increment method,
 * which resets the loss streak and raises the streak and balance; a loss calls the matching Reset
 * method, which zeroes the win streak. Balance limits are read from StoryModeConfig.AIConfig on
 * every call: VersusNewMaxWinLossDiff for 1v1 and Tag, RivalsNewMaxWinLossDiff for Rivals. Load
 * parses Pack's format, clamps Rivals respect points and rebuilds the total when it is not
 * positive.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;

public class PvPStatsData
{
    /// <summary>
    /// ';' occurs only in the separator, so each split match is exactly one separator: the value 83
    /// packs as "8383;" and splits back to "83".
    /// </summary>
    private const string _sep = "83;";

    public int Winstreak_1v1;
    public int LossStreak_1v1;
    public int HighestWinstreak_1v1;
    public int WinCount_1v1;
    public int LoseCount_1v1;
    /// <summary>
    /// The Adj_ fields count wins minus losses. The Increment and Reset methods keep each one
    /// within plus or minus its mode's configured limit.
    /// </summary>
    public int Adj_WinLoseCount_1v1;
    public int Winstreak_Tag;
    public int LossStreak_Tag;
    public int HighestWinsteak_Tag;
    public int WinCount_Tag;
    public int LoseCount_Tag;
    public int Adj_WinLoseCount_Tag;

    public int Winstreak_Rivals;
    public int LossStreak_Rivals;
    public int HighestWinsteak_Rivals;
    public int WinCount_Rivals;
    public int LoseCount_Rivals;
    public int Adj_WinLoseCount_Rivals;

    public long RespectPoints_1v1;
    public long RespectPoints_Tag;
    public long RespectPoints_Rivals;

    /// <summary>
    /// Holds the sum of the three modes' respect points when set by
    /// CalculateAllModeTotalRespectPoints. Load keeps a stored positive value as it is.
    /// </summary>
    public long AllModeTotalRespectPoints;

    public PvPStatsData()
    {

    }
    /// <summary>
    /// WinCount_1v1 and LoseCount_1v1 are not changed here. With VersusNewMaxWinLossDiff 3, an
    /// Adj_WinLoseCount_1v1 of 3 goes to 4 and is clamped back to 3. HighestWinstreak_1v1 rises
    /// only when the new streak exceeds it.
    /// </summary>
    public void IncrementWinStreak_1v1()
    {
        LossStreak_1v1 = 0;
        Winstreak_1v1++;
        if (HighestWinstreak_1v1 < Winstreak_1v1)
        {
            HighestWinstreak_1v1 = Winstreak_1v1;
        }
        Adj_WinLoseCount_1v1++;
        if (Adj_WinLoseCount_1v1 > GameManager.Instance.m_gameVariables.StoryModeConfig.AIConfig.VersusNewMaxWinLossDiff)
        {
            Adj_WinLoseCount_1v1 = GameManager.Instance.m_gameVariables.StoryModeConfig.AIConfig.VersusNewMaxWinLossDiff;
        }
    }
    /// <summary>
    /// A loss zeroes the win streak but leaves HighestWinstreak_1v1 alone. With a limit of 3, a
    /// balance of -3 goes to -4 and is clamped back to -3.
    /// </summary>
    public void ResetWinStreak_1v1()
    {
        Winstreak_1v1 = 0;
        LossStreak_1v1++;
        Adj_WinLoseCount_1v1--;
        if (Adj_WinLoseCount_1v1 < -GameManager.Instance.m_gameVariables.StoryModeConfig.AIConfig.VersusNewMaxWinLossDiff)
        {
            Adj_WinLoseCount_1v1 = -GameManager.Instance.m_gameVariables.StoryModeConfig.AIConfig.VersusNewMaxWinLossDiff;
        }
    }

    /// <summary>
    /// Same steps as the 1v1 win, applied to the Tag fields and using the Versus limit.
    /// </summary>
    public void IncrementWinStreak_Tag()
    {
        LossStreak_Tag = 0;
        Winstreak_Tag++;
        if (HighestWinsteak_Tag < Winstreak_Tag)
        {
            HighestWinsteak_Tag = Winstreak_Tag;
        }
        Adj_WinLoseCount_Tag++;
        if (Adj_WinLoseCount_Tag > GameManager.Instance.m_gameVariables.StoryModeConfig.AIConfig.VersusNewMaxWinLossDiff)
        {
            Adj_WinLoseCount_Tag = GameManager.Instance.m_gameVariables.StoryModeConfig.AIConfig.VersusNewMaxWinLossDiff;
        }
    }
    public void ResetWinStreak_Tag()
    {
        Winstreak_Tag = 0;
        LossStreak_Tag++;
        Adj_WinLoseCount_Tag--;
        if (Adj_WinLoseCount_Tag < -GameManager.Instance.m_gameVariables.StoryModeConfig.AIConfig.VersusNewMaxWinLossDiff)
        {
            Adj_WinLoseCount_Tag = -GameManager.Instance.m_gameVariables.StoryModeConfig.AIConfig.VersusNewMaxWinLossDiff;
        }
    }

    /// <summary>
    /// Rivals clamp with RivalsNewMaxWinLossDiff, unlike the other two modes.
    /// </summary>
    public void IncrementWinStreak_Rival()
    {
        LossStreak_Rivals = 0;
        Winstreak_Rivals++;
        if (HighestWinsteak_Rivals < Winstreak_Rivals)
        {
            HighestWinsteak_Rivals = Winstreak_Rivals;
        }
        Adj_WinLoseCount_Rivals++;
        if (Adj_WinLoseCount_Rivals > GameManager.Instance.m_gameVariables.StoryModeConfig.AIConfig.RivalsNewMaxWinLossDiff)
        {
            Adj_WinLoseCount_Rivals = GameManager.Instance.m_gameVariables.StoryModeConfig.AIConfig.RivalsNewMaxWinLossDiff;
        }
    }
    public void ResetWinStreak_Rivals()
    {
        Winstreak_Rivals = 0;
        LossStreak_Rivals++;
        Adj_WinLoseCount_Rivals--;
        if (Adj_WinLoseCount_Rivals < -GameManager.Instance.m_gameVariables.StoryModeConfig.AIConfig.RivalsNewMaxWinLossDiff)
        {
            Adj_WinLoseCount_Rivals = -GameManager.Instance.m_gameVariables.StoryModeConfig.AIConfig.RivalsNewMaxWinLossDiff;
        }
    }

    /// <summary>
    /// Fields are written in the numbered order shown, which differs from declaration order and
    /// must match Load. The format string stops at {42}, so the 44th argument, the last separator,
    /// is not emitted. The string therefore ends with Adj_WinLoseCount_Rivals rather than "83;".
    /// </summary>
    public string Pack()
    {
        return string.Format("{0}{1}{2}{3}{4}{5}{6}{7}{8}{9}{10}{11}{12}{13}{14}{15}{16}{17}{18}{19}{20}{21}{22}{23}{24}{25}{26}{27}{28}{29}{30}{31}{32}{33}{34}{35}{36}{37}{38}{39}{40}{41}{42}",
            Winstreak_1v1, _sep,//0
            HighestWinstreak_1v1, _sep,//1
            RespectPoints_1v1, _sep,//2
            Winstreak_Tag, _sep,//3
            HighestWinsteak_Tag, _sep,//4
            WinCount_1v1, _sep,//5
            LoseCount_1v1, _sep,//6
            WinCount_Tag, _sep,//7
            LoseCount_Tag, _sep,//8
            RespectPoints_Tag, _sep,//9
            RespectPoints_Rivals, _sep,//10
            Winstreak_Rivals, _sep,//11
            HighestWinsteak_Rivals, _sep,//12
            WinCount_Rivals, _sep,//13
            LoseCount_Rivals, _sep,//14
            AllModeTotalRespectPoints, _sep,//15

            LossStreak_1v1, _sep,//16
            LossStreak_Rivals, _sep,//17
            LossStreak_Tag, _sep,//18

            Adj_WinLoseCount_1v1, _sep,//19
            Adj_WinLoseCount_Tag, _sep,//20
            Adj_WinLoseCount_Rivals, _sep//21
            );
    }
    /// <summary>
    /// Reads pieces in Pack's numbered order, and a shorter string leaves the remaining fields
    /// unchanged. Respect points are parsed as 64-bit values and everything else as int. Null or
    /// empty input changes nothing, including the clamp and total below.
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
                    Winstreak_1v1 = Utility.ParseStrToInt(newData[counter++], 0);
                }

                if (newData.Length > counter)
                {
                    HighestWinstreak_1v1 = Utility.ParseStrToInt(newData[counter++], 0);
                }

                if (newData.Length > counter)
                {
                    RespectPoints_1v1 = Utility.ParseStrToInt64(newData[counter++], 0);
                }

                if (newData.Length > counter)
                {
                    Winstreak_Tag = Utility.ParseStrToInt(newData[counter++], 0);
                }

                if (newData.Length > counter)
                {
                    HighestWinsteak_Tag = Utility.ParseStrToInt(newData[counter++], 0);
                }

                if (newData.Length > counter)
                {
                    WinCount_1v1 = Utility.ParseStrToInt(newData[counter++], 0);
                }

                if (newData.Length > counter)
                {
                    LoseCount_1v1 = Utility.ParseStrToInt(newData[counter++], 0);
                }

                if (newData.Length > counter)
                {
                    WinCount_Tag = Utility.ParseStrToInt(newData[counter++], 0);
                }

                if (newData.Length > counter)
                {
                    LoseCount_Tag = Utility.ParseStrToInt(newData[counter++], 0);
                }

                if (newData.Length > counter)
                {
                    RespectPoints_Tag = Utility.ParseStrToInt64(newData[counter++], 0);
                }

                if (newData.Length > counter)
                {
                    RespectPoints_Rivals = Utility.ParseStrToInt64(newData[counter++], 0);
                }

                if (newData.Length > counter)
                {
                    Winstreak_Rivals = Utility.ParseStrToInt(newData[counter++], 0);
                }

                if (newData.Length > counter)
                {
                    HighestWinsteak_Rivals = Utility.ParseStrToInt(newData[counter++], 0);
                }

                if (newData.Length > counter)
                {
                    WinCount_Rivals = Utility.ParseStrToInt(newData[counter++], 0);
                }

                if (newData.Length > counter)
                {
                    LoseCount_Rivals = Utility.ParseStrToInt(newData[counter++], 0);
                }

                if (newData.Length > counter)
                {
                    AllModeTotalRespectPoints = Utility.ParseStrToInt64(newData[counter++], 0);
                }

                if (newData.Length > counter)
                {
                    LossStreak_1v1 = Utility.ParseStrToInt(newData[counter++], 0);
                }

                if (newData.Length > counter)
                {
                    LossStreak_Rivals = Utility.ParseStrToInt(newData[counter++], 0);
                }

                if (newData.Length > counter)
                {
                    LossStreak_Tag = Utility.ParseStrToInt(newData[counter++], 0);
                }

                if (newData.Length > counter)
                {
                    Adj_WinLoseCount_1v1 = Utility.ParseStrToInt(newData[counter++], 0);
                }

                if (newData.Length > counter)
                {
                    Adj_WinLoseCount_Tag = Utility.ParseStrToInt(newData[counter++], 0);
                }

                if (newData.Length > counter)
                {
                    Adj_WinLoseCount_Rivals = Utility.ParseStrToInt(newData[counter++], 0);
                }
            }

            // The clamp runs before the total is rebuilt, so a negative Rivals value counts as 0.
            // Example: 1v1 100, Tag 50, Rivals -20 and a stored total of 0 give Rivals 0 and a
            // total of 150.
            if (RespectPoints_Rivals < 0)
            {
                RespectPoints_Rivals = 0;
            }

            // A stored total above 0 is kept, even if it differs from the sum of the three modes.
            if (AllModeTotalRespectPoints <= 0)
            {
                CalculateAllModeTotalRespectPoints();
            }
        }
    }

    /// <summary>
    /// Overwrites the total with the plain sum, and the result is not clamped.
    /// </summary>
    public void CalculateAllModeTotalRespectPoints()
    {
        AllModeTotalRespectPoints = RespectPoints_1v1 + RespectPoints_Tag + RespectPoints_Rivals;
    }
}
