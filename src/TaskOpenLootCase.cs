/*
 * Tracks a quest task that counts opened loot cases. It counts either one GachaType, named by the
 * task definition's first enum parameter, or any type when that parameter is GachaType.MAX.
 * LootCaseOpened receives the list of types opened in one event and adds the matching entries to
 * the running count. Whole multiples of m_intParam1 become a single TaskCompleted call, and the
 * remainder is kept. Pack and LoadData save and restore the count and the completion count.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using I2.Loc;

public class TaskOpenLootCase : TaskBase {

    /// <summary>
    /// Cases opened toward the next completion. After each event it holds only the remainder modulo
    /// m_intParam1.
    /// </summary>
    private int m_iOpenCount = 0;

    public TaskOpenLootCase() { }
    ~TaskOpenLootCase() { }

    //===========================================================================
    public override string TaskDescription
    {
        get
        {
            GachaType eType = (GachaType)m_TaskDefn.m_EnumParam1;

            // Only MAX means any type. Every other value names one specific case type.
            bool isAny = (eType == GachaType.MAX)?true:false;
          
            if (isAny)
            {
                return ScriptLocalization.Get("k_QUEST_OPENLOOTCASE_2");
            }
            else
            {
                // The type's label comes from a second key built from "k_LOOT_" plus the enum name
                // in upper case. Each type therefore needs a matching localisation entry.
                return string.Format(ScriptLocalization.Get("k_QUEST_OPENLOOTCASE_1"), ScriptLocalization.Get("k_LOOT_" + eType.ToString().ToUpper()));                
            }
        }
    }

    //===========================================================================
    public override string TaskProgress
    {
        get
        {
            // Once a completion exists, the completion count is shown in green ahead of
            // opened/target. Otherwise it is plain "opened/target".
            if (m_iTaskCompletionCount > 0)
                return string.Format("[00FF00]{0}[FFFFFF] - {1}/{2}",
                                       m_iTaskCompletionCount, m_iOpenCount, m_TaskDefn.m_intParam1);
            else
                return string.Format("{0}/{1}", m_iOpenCount, m_TaskDefn.m_intParam1);
        }
    }

    //===========================================================================
    public override void RegisterTaskCallbacks()
    {
        base.RegisterTaskCallbacks();
        // Subscribes to the gacha-open event, which delivers a list of opened types per call. Pair
        // it with DeRegisterTaskCallbacks, since a second += would count each list twice.
        GameManager.Instance.QuestCallbackSystem.m_OnGachaOpen += this.LootCaseOpened;
    }

    //===========================================================================
    public override void DeRegisterTaskCallbacks()
    {
        base.DeRegisterTaskCallbacks();
        GameManager.Instance.QuestCallbackSystem.m_OnGachaOpen -= this.LootCaseOpened;
    }

    //===========================================================================
    public override void TaskCompleted(int _TaskIterations)
    {
        base.TaskCompleted(_TaskIterations);
    }

    //===========================================================================
    public override void TaskProgressed()
    {
        base.TaskProgressed();
    }

    //===========================================================================
    void LootCaseOpened(List<GachaType> _OpenedTypes)
    {
        int tempOpenCnt = 0; //Number of Task Open

        if (m_TaskDefn.m_EnumParam1 == (int)GachaType.MAX)
        {
            // With the wildcard every entry counts, duplicates included, so a list of three cases
            // adds three.
            tempOpenCnt = _OpenedTypes.Count;
        }
        else if (m_TaskDefn.m_EnumParam1 != (int)GachaType.MAX)
        {
            // Otherwise only entries equal to the configured type are counted.
            tempOpenCnt = _OpenedTypes.FindAll(x => ((int)x) == m_TaskDefn.m_EnumParam1).Count;
        }

        // An event with no matching entries changes nothing and reports nothing.
        if (tempOpenCnt > 0)
        {
            m_iOpenCount = m_iOpenCount + tempOpenCnt; //Increment Count

            //Subtract Extra
            int taskCompletionCnt = m_iOpenCount / m_TaskDefn.m_intParam1;
            // For example, with target 4, count 2 plus 7 matching cases gives 9. That is two
            // completions and a remainder of 1.
            m_iOpenCount = m_iOpenCount % m_TaskDefn.m_intParam1; 

            if (taskCompletionCnt > 0)
            {
                // All completions from this event go to the base in one call.
                TaskCompleted(taskCompletionCnt);
                // Reports "100" when nothing remains, otherwise the remainder as a percentage (1
                // of 4 gives "25"). The reward field is m_RwdPoints.
                RGA.OnQuest_Sub_Task("Solo", m_MyQuest.m_eventData.league.id, this.m_TaskDefn.m_eTaskType.ToString(), this.TaskDescription, string.Empty, (m_iOpenCount == 0 ? "100" : (((float)m_iOpenCount / (float)m_TaskDefn.m_intParam1) * 100.0f).ToString()), m_TaskDefn.m_RwdPoints.ToString(), m_MyQuest.m_eventData.ThisQuestProgress.m_QuestScore.ToString(), "Complete");
            
            }
            else
            {
                // Below the target, the task is posted to the notification panel and then passed
                // to base progress handling.
                PanelNotification.AddMessage(this);
                TaskProgressed();

                RGA.OnQuest_Sub_Task("Solo", m_MyQuest.m_eventData.league.id, this.m_TaskDefn.m_eTaskType.ToString(), this.TaskDescription, string.Empty, (((float)m_iOpenCount / (float)m_TaskDefn.m_intParam1) * 100.0f).ToString(), "0", m_MyQuest.m_eventData.ThisQuestProgress.m_QuestScore.ToString(), "InComplete");
            }
        }
    }

    //===========================================================================
    public override string Pack()
    {
        // Writes opened count, m_Sep1, completion count, matching the order LoadData reads.
        string totString = System.Convert.ToString(m_iOpenCount) + m_Sep1 +
                           System.Convert.ToString(m_iTaskCompletionCount);

        return totString;
    }

    //===========================================================================
    public override void LoadData(string _data)
    {
        string[] Seps = new string[] { m_Sep1 };

        // Empty entries are kept so the completion field stays at index 1 even when blank.
        string[] data = _data.Trim().Split(Seps, System.StringSplitOptions.None);
        // The first field must parse as an integer, or Convert.ToInt32 throws FormatException. The
        // blank check below applies only to the completion field.
        m_iOpenCount = System.Convert.ToInt32(data[0].Trim());

        if (data.Length > 1)
        {
            if (!string.IsNullOrEmpty(data[1].Trim()))
                m_iTaskCompletionCount = System.Convert.ToInt32(data[1].Trim());

        }

        UnityEngine.Debug.Log("Quest Task : " + m_TaskDefn.m_eTaskType.ToString() + " | Data = " + _data + " | Open LootCase Count = " + m_iOpenCount + " | Completion Count = " + m_iTaskCompletionCount);
    }
}
