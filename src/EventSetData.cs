/*
 * Tracks one event set: its status and time window, its battle groups, the currency cost of those
 * groups, and its scoring. PackEventSet writes a '^'-joined string of status, start, end, id, the
 * scoring string and one token per battle group, and LoadEventSet reads the same order back.
 * Activate opens a window of at most 900 seconds that cannot pass the event end. UpdateStatus
 * moves the set to EXPIRED when the remaining time reaches zero, first letting EventSetScoring
 * total the battle-group performance. EventSetScoring carries prestige forward from the previous
 * expired set and accumulates fight points scaled by a difficulty multiplier.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq; 
using UnityEngine;
using NorneRex;

public class EventSetData
{
    EventData _eventData;

    eEventSetStatus m_Status;
    /// <summary>
    /// Holds the status before the last change made through the Status setter. It is passed as the
    /// first argument of OnEventSetStatusChanged.
    /// </summary>
    eEventSetStatus m_PrevStatus;

    float m_TimeRemaining;
    /// <summary>
    /// Both values are in the same seconds as BriviTecMultiplayer.Instance.TimeInSeconds. Both stay
    /// 0 until Activate or LoadEventSet sets them.
    /// </summary>
    long m_EndTimeStamp, m_StartTimeStamp;
    int maxBattleGroup;
    int durationHours;
    int restrictionHours;

    int id = -1;

    public const string _sep = "^";

    public List<BattleGroupData> m_BattleGroupList;

    /// <summary>
    /// A static event shared by every set. Handlers receive the previous and new status, and it
    /// fires only when the Status setter sees a different value.
    /// </summary>
    public static System.Action<eEventSetStatus, eEventSetStatus> OnEventSetStatusChanged;

    /// <summary>
    /// Scoring is built from the set with index id - 1, so that set must be retrievable before this
    /// one is constructed if its prestige is to carry over.
    /// </summary>
    public EventSetData(EventData eventData, int battleGroupMax = 3, int durationHrs = 24, int restrictionHrs = 8, int activeEventSetIndex = 0)
    {
        _eventData = eventData;

        m_BattleGroupList = new List<BattleGroupData>();
        m_Status = eEventSetStatus.NONE;
        m_PrevStatus = eEventSetStatus.NONE;
        durationHours = durationHrs;
        maxBattleGroup = battleGroupMax;
        restrictionHours = restrictionHrs;

        id = activeEventSetIndex;
        EventSetData prevSet = _eventData.AllianceModeData.GetEventSet(id - 1);        
        Scoring = new EventSetScoring(prevSet, this);
    }

    public EventSetScoring Scoring { private set; get; }

    public float TimeRemaining
    {
        get
        {
            // For example, an end of 10900 and a current time of 10000 give 900. Before activation
            // the end is 0, so the result clamps to 0.
            m_TimeRemaining = (float)(m_EndTimeStamp - BriviTec.BriviTecMultiplayer.Instance.TimeInSeconds);
            if (m_TimeRemaining < 0) m_TimeRemaining = 0;
            return m_TimeRemaining;
        }
    }

    public eEventSetStatus Status
    {
        get
        {
            return m_Status;
        }
        private set
        {
            if (m_Status != value)
            {
                m_PrevStatus = m_Status;
                m_Status = value;

                if (OnEventSetStatusChanged != null)
                {
                    OnEventSetStatusChanged(m_PrevStatus, m_Status);
                }
            }
        }
    }

    /// <summary>
    /// These are reused buffers. GetCosting returns the same list instance on each call and clears
    /// it first, so a list a caller holds changes on the next call.
    /// </summary>
    private List<NorneRex.dm> tempTotalCosting;
    private Dictionary<int, int> tempUniqueMaps;
    
    /// <summary>
    /// Counts the battle groups per map index, asks each map's costing entry for the cost of that
    /// count, and sums the amounts per currency type. For example, two groups on map 0 and one on
    /// map 1 call GetCost(2) and GetCost(1). If each returns 100 of the same currency, the result
    /// is one entry of 200.
    /// </summary>
    public List<NorneRex.dm> GetCosting()
    {
        if (tempTotalCosting == null) tempTotalCosting = new List<NorneRex.dm>();
        if (tempUniqueMaps == null) tempUniqueMaps = new Dictionary<int, int>();

        tempTotalCosting.Clear();
        tempUniqueMaps.Clear();

        if (_eventData == null ||
            _eventData.AllianceModeData == null ||
            _eventData.AllianceModeData.m_Costing == null ||
            _eventData.AllianceModeData.m_Costing.Count == 0)
        {
            return tempTotalCosting;
        }

        if (m_BattleGroupList != null && m_BattleGroupList.Count > 0)
        {
            foreach (var battleGroup in m_BattleGroupList)
            {
                if (tempUniqueMaps.ContainsKey(battleGroup.m_mapIndex))
                {
                    tempUniqueMaps[battleGroup.m_mapIndex]++;
                }
                else
                {
                    tempUniqueMaps.Add(battleGroup.m_mapIndex, 1);
                }
            }

            if (tempUniqueMaps.Count > 0)
            {
                foreach (var entry in tempUniqueMaps)
                {
                    var mapCosting = _eventData.AllianceModeData.m_Costing.Find(x => x.index == entry.Key);
                    if (mapCosting != null)
                    {
                        var cost = mapCosting.GetCost(entry.Value);
                        if (cost != null && cost.Count > 0)
                        {
                            foreach (var curr in cost)
                            {
                                if (curr.isValid)
                                {                                  
                                    var listCurr = tempTotalCosting.Find(x => x.currencyType == curr.currencyType);
                                    // Entries in tempTotalCosting are created here, so adding to
                                    // listCurr changes only this list and not the costing data. A
                                    // match that is not valid leads to a second entry for that
                                    // currency.
                                    if (listCurr != null && listCurr.isValid)
                                    {
                                        listCurr.amount += curr.amount;
                                    }
                                    else
                                    {
                                        tempTotalCosting.Add(new NorneRex.dm(curr.currencyType, curr.amount));
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        return tempTotalCosting;
    }

    public int ID
    {
        get { return id; }
    }

    /// <summary>
    /// This is the same field as ID. Changing it also changes the set id written by PackEventSet
    /// and by Scoring.Pack.
    /// </summary>
    public int SetIndex
    {
        get { return id; }
        set { id = value; }
    }

    ~EventSetData()
    {
        if (m_BattleGroupList != null)
        {
            m_BattleGroupList.Clear();
        }
    }

    public void AddBattleGroup(BattleGroupData battleGroup)
    {
        m_BattleGroupList.Add(battleGroup);
    }

    public string PackEventSet()
    {
        // For example, "2^1000^1900^0^<scoring>^<group>^<group>^". Battle groups use '!' and
        // scoring uses ',', so neither splits on '^'.
        string data = "" + (int)Status + _sep + m_StartTimeStamp + _sep + m_EndTimeStamp + _sep + id + _sep + (Scoring != null ? Scoring.Pack() : "") + _sep;
        foreach (BattleGroupData battleGroup in m_BattleGroupList)
        {
            data += battleGroup.Pack() + _sep;
        }
        return data;
    }

    /// <summary>
    /// m_Status is set directly, so loading never raises OnEventSetStatusChanged. A field with no
    /// token keeps its current value.
    /// </summary>
    public void LoadEventSet(string data)
    {
        string[] subTokens = data.Split(new string[] { _sep }, System.StringSplitOptions.None);
        int tokenIdx = 0;
        if (subTokens.Length > tokenIdx)
        {
            m_Status = (eEventSetStatus)Utility.ParseStrToInt(subTokens[tokenIdx++]);
        }
        if (subTokens.Length > tokenIdx)
        {
            m_StartTimeStamp = Utility.ParseStrToInt64(subTokens[tokenIdx++]);
        }
        if (subTokens.Length > tokenIdx)
        {
            m_EndTimeStamp = Utility.ParseStrToInt64(subTokens[tokenIdx++]);
        }
        if (subTokens.Length > tokenIdx)
        {
            id = Utility.ParseStrToInt(subTokens[tokenIdx++]);
        }
        if (subTokens.Length > tokenIdx)
        {
            string eventSetScore = subTokens[tokenIdx++];
            if (Scoring == null)
            {
                Scoring = new EventSetScoring(eventSetScore, this);
            }
            else
            {
                Scoring.Load(eventSetScore);
            }
        }

        int idx = 0;
        while (tokenIdx < subTokens.Length)
        {
            // Groups are appended only while the list size equals the number added in this call.
            // With an empty list, tokens "a", "b", "" add two groups and skip the empty one. If
            // the list already holds groups, the sizes never match, so loading again adds no
            // duplicates.
            if (m_BattleGroupList.Count == idx && !string.IsNullOrEmpty(subTokens[tokenIdx]))
            {
                BattleGroupData battleGroup = new BattleGroupData(_eventData, subTokens[tokenIdx++]);
                AddBattleGroup(battleGroup);
                idx++;
            }
            else
            {
                tokenIdx++;
            }
        }
    }

    public bool Activate(long eventEndTimeStamp)
    {
        // The comparison is numeric, so only a status below INITIALIZED starts a window, and true
        // signals that it did. With now = 1000, an event end of 1500 gives an end of 1500, while
        // an event end of 5000 gives 1900.
        if (m_Status < eEventSetStatus.INITIALIZED)
        {
            Status = eEventSetStatus.INITIALIZED;
            m_StartTimeStamp = BriviTec.BriviTecMultiplayer.Instance.TimeInSeconds;
            m_EndTimeStamp = Math.Min(m_StartTimeStamp + 900, eventEndTimeStamp); // min(current EventSet + 15 mins, Overall event End Time)
            m_TimeRemaining = TimeRemaining;
            Debug.LogError(" m_EndTimeStamp = " + m_EndTimeStamp +" m_TimeRemaining = "+ m_TimeRemaining);

            return true;
        }
        return false;
    }

    public void UpdateStatus()
    {
        // A status past EXPIRED stops here. A set already at EXPIRED is not excluded by this
        // check.
        if (m_Status > eEventSetStatus.EXPIRED)
        {
            return;
        }

        if (m_Status >= eEventSetStatus.INITIALIZED && TimeRemaining <= 0)
        {
            Debug.LogError("eEventSetStatus.EXPIRED");
            // m_Status is set to EXPIRED for the call so that OnEventSetCompleted's status check
            // passes, then restored. The Status setter then sees a real change and fires the event
            // with the correct previous status.
            eEventSetStatus statusBeforeExpiry = m_Status;
            m_Status = eEventSetStatus.EXPIRED;
            Scoring.OnEventSetCompleted();
            m_Status = statusBeforeExpiry;

            Status = eEventSetStatus.EXPIRED;
        }
    }
}

public class EventSetScoring
{
    EventSetData setRef;

    public double Prestige { get; private set; }
    public double PrestigeDifferential { get; private set; }
    public double Points { get; private set; }
    public double Performance { get; private set; }    
    /// <summary>
    /// For example, a prestige of 100 and a differential of 20 give 120.
    /// </summary>
    public double EffectivePrestige { get { return Prestige + PrestigeDifferential; } }

    const char seperator = ',';

    public EventSetScoring(string data, EventSetData sRef)
    {
        setRef = sRef;
        Prestige = 0; PrestigeDifferential = 0; Points = 0; Performance = 0;
        Load(data);
    }

    /// <summary>
    /// Only an expired previous set passes its prestige on, with its performance becoming this
    /// set's differential. If the prestige is still 0 and the player is in a clan, the clan profile
    /// score x13 is used instead.
    /// </summary>
    public EventSetScoring(EventSetData prevSet, EventSetData sRef)
    {
        setRef = sRef;
        Prestige = 0; PrestigeDifferential = 0; Points = 0; Performance = 0;

        if (prevSet != null && prevSet.Status >= eEventSetStatus.EXPIRED)
        {
            Prestige = prevSet.Scoring.Prestige;
            PrestigeDifferential = prevSet.Scoring.Performance;
        }

       if (Prestige == 0 && BriviTec.BriviTecMultiplayer.IsInitialized && BriviTec.BriviTecMultiplayer.Instance.CurrentPlayer.HasJoinedClan)
        {
            Prestige = BriviTec.BriviTecMultiplayer.Instance.CurrentPlayer.clan.profileScores.x13;
        }
    }

    public string Pack()
    {
        // The invariant culture writes decimals with '.', so no number adds an extra ','. For
        // example, "3,120,20,45.5,0,".
        return string.Format(CultureInfo.InvariantCulture, "{0}{1}{2}{3}{4}{5}{6}{7}{8}{9}",
            (setRef != null ? setRef.ID : -1), seperator,
            Prestige, seperator,
            PrestigeDifferential, seperator,
            Points, seperator,
            Performance, seperator
            );
    }

    /// <summary>
    /// At least two tokens are needed. The leading set id is read and discarded. A non-numeric
    /// token makes Convert throw FormatException out of Load, and fields read before it keep their
    /// new values.
    /// </summary>
    public void Load(string data)
    {
        if (!string.IsNullOrEmpty(data))
        {
            string[] subTokens = data.Split(new char[] { seperator });
            if (subTokens != null && subTokens.Length > 1)
            {
                int len = subTokens.Length;
                int idx = 0;

                int setID = -1;
                if (idx < len)
                {
                    setID = Convert.ToInt32(subTokens[idx++]);
                }
                if (idx < len)
                {
                    Prestige = Convert.ToDouble(subTokens[idx++], CultureInfo.InvariantCulture);
                }
                if (idx < len)
                {
                    PrestigeDifferential = Convert.ToDouble(subTokens[idx++], CultureInfo.InvariantCulture);
                }
                if (idx < len)
                {
                    Points = Convert.ToDouble(subTokens[idx++], CultureInfo.InvariantCulture);
                }
                if (idx < len)
                {
                    Performance = Convert.ToDouble(subTokens[idx++], CultureInfo.InvariantCulture);
                }
            }
        }
    }

    /// <summary>
    /// For example, 150 / 100 gives 1.5, and 50 / 100 is floored to 1. A base difficulty of zero or
    /// below gives 1.
    /// </summary>
    public double GetDifficultyMultiplier(double baseDifficulty)
    {
        double multiplier = 1;
        if (baseDifficulty > 0)
        {
            multiplier = EffectivePrestige / baseDifficulty;
        }
        return multiplier < 1 ? 1 : multiplier;
    }

    /// <summary>
    /// Runs only once the set is at EXPIRED or later, and recomputes Performance from zero. A
    /// completed group adds its CompletionPoints and any other group subtracts 0.667 times them, so
    /// one completed group and one unfinished group worth 30 each give 30 − 20.01 = 9.99.
    /// </summary>
    public void OnEventSetCompleted()
    {
        if (setRef != null && setRef.Status >= eEventSetStatus.EXPIRED)
        {
            Performance = 0;
            if (setRef.m_BattleGroupList != null && setRef.m_BattleGroupList.Count > 0)
            {
                foreach (var battleGroup in setRef.m_BattleGroupList)
                {
                    Performance += (battleGroup.Status >= eBattleGroupStatus.COMPLETED) ? battleGroup.CompletionPoints : (-0.667 * battleGroup.CompletionPoints);
                }
            }
        }
    }

    public void OnFightCompleted(double diffMultiplier, double fightPoints)
    {
        // For example, 10 fight points at a multiplier of 1.5 add 15.
        Points += fightPoints * diffMultiplier;
    }
}
