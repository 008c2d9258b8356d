/*
 * Keeps the EventData list for quests that are running and answers UI lookups by league name for
 * score, milestones and rewards. Initialize reads the remote switch for the per-task score cap and
 * must run, or AddQuestEventData must succeed once, before any lookup, because the lookups use the
 * list directly. AddQuestEventData admits only started events with time left, registers each new
 * quest's callbacks and selects the event. At fight end, every dirty quest gets its own server
 * update coroutine.
 */
using BriviTec;
using ZalreLia;
using System.Collections.Generic;
using UnityEngine;

public class QuestSystemManager
{
    private List<EventData> m_QuestEventDataList;     // List of the EventData for all the valid active quests in the Game

    /// <summary>
    /// Read by Quest.UpdateLocalQuestScoreOnTaskComplete; only the value 1 turns on the
    /// MaxDeltaScore cap.
    /// </summary>
    public int MaxDeltaScoreCheckActive = 0;
    public QuestSystemManager()
    { }

    public List<EventData> ActiveQuestList
    {
        get { return m_QuestEventDataList; }
    }

    public void Initialize()
    {
        m_QuestEventDataList = new List<EventData>();
        string deltaScoreChkString = PluginsManager.GetVariableValue("EVT_DELTA_SCORE_CHECK_ACTIVE");
        if (string.IsNullOrEmpty(deltaScoreChkString))
        {
            // A missing remote variable falls back to "0", which leaves the cap off.
            deltaScoreChkString = "0";
        }
        MaxDeltaScoreCheckActive = Utility.ParseStrToInt(deltaScoreChkString);
    }


    public void ResetAllData()
    {
        if (m_QuestEventDataList != null)
        {
            m_QuestEventDataList.Clear();
        }
        // After a reset the list is empty until AddQuestEventData adds quests again.
        m_QuestEventDataList = new List<EventData>();
    }

    public void AddQuestEventData(EventData e)
    {
        // Expired or not-yet-started events are ignored silently.
        if (e.league.timeRemaining > 0 && e.Status == BriviTecMultiplayer.RG_LeagueStatus.Started)
        {
            if (m_QuestEventDataList == null)
            {
                m_QuestEventDataList = new List<EventData>();
            }

            // Matching on league id keeps a repeated add from listing the event twice or
            // registering its callbacks a second time.
            EventData qE = m_QuestEventDataList.Find(x => x.league.id == e.league.id);
            if (qE == null)
            {
                m_QuestEventDataList.Add(e);

                e.m_ThisEventQuest.RegisterQuestCallbacks();

                if (e.bIsSelected == false)
                {
                    GameManager.Instance.EventManager.SelectEvent(e);
                }
            }
        }
    }

    //--------------------------------------
    public EventData GetEventDataForQuest(string _name)
    {
        // Looks up by league name and returns the first match, or null when no quest has that
        // name.
        EventData r = m_QuestEventDataList.Find(x => x.league.name == _name);

        if (r != null)
        {
            return r;
        }
        return null;
    }

    //--------------------------------------
    public Quest GetQuestByName(string _name)
    {
        EventData x = GetEventDataForQuest(_name);
        if (x != null)
        {
            return x.m_ThisEventQuest;
        }
        return null;
    }


    /// <summary>
    /// Gets all currently running and valid quests in the game.
    /// </summary>
    /// <returns>The running valid quests.</returns>
    public List<EventData> GetAllValidQuests()
    {
        List<EventData> valid_quests = new List<EventData>();
        for (int i = 0; i < m_QuestEventDataList.Count; i++)
        {
            // Filters again because time can run out after an event was added to the list.
            if (m_QuestEventDataList[i].league.timeRemaining > 0 && m_QuestEventDataList[i].Status == BriviTecMultiplayer.RG_LeagueStatus.Started)
            {
                valid_quests.Add(m_QuestEventDataList[i]);
            }
        }
        return valid_quests;
    }

    public void UpdateProgressForAllQuestsAtFightEndOnPBServer()
    {
        foreach (EventData e in m_QuestEventDataList)
        {
            // Only dirty quests are sent, so quests with no change since their last successful
            // sync cost no server calls.
            if (e.m_ThisEventQuest.IsDirty)
                GameManager.Instance.StartCoroutine(GameManager.Instance._UpdateQuestProgressOnPBServer(e.m_ThisEventQuest));
        }
    }

    public int GetNewQuestCount()
    {
        int count = 0;

        if (m_QuestEventDataList != null)
        {
            for (int i = 0; i < m_QuestEventDataList.Count; i++)
            {
                // Counts quests the player has not yet opened, using the visited flag restored
                // from saved progress.
                if (m_QuestEventDataList[i].ThisQuestProgress.m_QuestVisited == false)
                {
                    count++;
                }
            }
        }

        return count;
    }

    public List<Reward> GetAllMilestoneRewardsForQuest(string _name)
    {
        EventData e = GetEventDataForQuest(_name);
        if (e == null)
        {
            return null;
        }
        var m = e.progressRewards;
        List<Reward> list = new List<Reward>();

        // The returned rewards line up by index with the limits from GetAllMileStonesForQuest,
        // since both read progressRewards in order.
        for (int i = 0; i < m.Count; i++)
        {
            Reward r = new Reward(m[i].Rewards);
            list.Add(r);
        }
        return list;
    }

    public List<double> GetAllMileStonesForQuest(string _name)
    {
        EventData e = GetEventDataForQuest(_name);
        if (e == null)
        {
            return null;
        }
        var m = e.progressRewards;

        List<double> list = new List<double>();

        for (int i = 0; i < m.Count; i++)
        {
            list.Add(m[i].Limit);
        }
        return list;
    }

    public double GetScoreForQuest(string _name)
    {
        EventData e = GetEventDataForQuest(_name);
        if (e == null)
        {
            return 0;
        }

        return e.Score;
    }

    public double GetScoreMax(string _name)
    {
        EventData e = GetEventDataForQuest(_name);
        if (e == null)
        {
            return 0;
        }

        return e.ScoreMax;
    }

    public int GetCompletedMilestoneIndex(string _name)
    {
        EventData e = GetEventDataForQuest(_name);
        if (e == null)
        {
            // Returns -1 for an unknown quest name.
            return -1;
        }
        return e.ProgressRewardIndex;
    }
}
