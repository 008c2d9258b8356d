/*
 * Tracks a quest task that counts rank-ups of characters. Two optional filters come from the task
 * definition's first two enum parameters: class (colour) and rarity. RegisterTaskCallbacks
 * subscribes CharRankUp to the rank-up event, and each matching event adds one. Reaching the
 * target in m_intParam1 triggers a single TaskCompleted call and resets the count to zero. Pack
 * and LoadData move the count and the completion count to and from a two-field string joined by
 * m_Sep1.
 */
using UnityEngine;
using System;
using I2.Loc;

public class TaskCharRankUp : TaskBase {

    /// <summary>
    /// Rank-ups since the last completion. It is set back to zero each time the target is reached.
    /// </summary>
    private int m_iRankUpCount = 0;

    public TaskCharRankUp() { }
    ~TaskCharRankUp() { }

    //===========================================================================
    public override string TaskDescription
    {
        get
        {
            eCharacterColors eCharClass = (eCharacterColors)m_TaskDefn.m_EnumParam1;
            eRarity eRarity = (eRarity)m_TaskDefn.m_EnumParam2;

            // Uses the same wildcard rule as the event handler: TRANSPERENT or MAX for class, NONE
            // or MAX for rarity. When neither filter is set, the generic key 4 text is chosen.
            bool isWrestlerCat = (eCharClass != eCharacterColors.TRANSPERENT && eCharClass != eCharacterColors.MAX) ? true : false;
            bool isRarity = (eRarity != eRarity.NONE && eRarity != eRarity.MAX) ? true : false;

            // The case with both filters comes first so it is not caught by a single-filter
            // branch. Key 1 receives the rarity name, then the class name.
            if (isWrestlerCat && isRarity)
            {
                return string.Format(ScriptLocalization.Get("k_QUEST_RANKUP_1"), GameVariables.GetRarityName(eRarity), GameVariables.GetClassName(eCharClass));
            }
            else if (isWrestlerCat)
            {
                return string.Format(ScriptLocalization.Get("k_QUEST_RANKUP_2"), GameVariables.GetClassName(eCharClass));
            }
            else if (isRarity)
            {
                return string.Format(ScriptLocalization.Get("k_QUEST_RANKUP_3"), GameVariables.GetRarityName(eRarity));
            }
            else
            {
                return ScriptLocalization.Get("k_QUEST_RANKUP_4");
            }
        }
    }

    //===========================================================================
    public override string TaskProgress
    {
        get
        {
            // Once there are completions, the completion count appears in a green colour tag ahead
            // of current/target, e.g. "[00FF00]1[FFFFFF] - 2/3". Without completions it is only
            // "2/3".
            if (m_iTaskCompletionCount > 0)
                return string.Format("[00FF00]{0}[FFFFFF] - {1}/{2}",
                                       m_iTaskCompletionCount, m_iRankUpCount, m_TaskDefn.m_intParam1);
            else
                return string.Format("{0}/{1}", m_iRankUpCount, m_TaskDefn.m_intParam1);
        }
    }

    //===========================================================================
    public override void RegisterTaskCallbacks()
    {
        base.RegisterTaskCallbacks();
        // Subscribes to the rank-up event. This must be balanced by DeRegisterTaskCallbacks, since
        // each += adds another invocation.
        GameManager.Instance.QuestCallbackSystem.m_OnRankUp += this.CharRankUp;
    }

    //===========================================================================
    public override void DeRegisterTaskCallbacks()
    {
        base.DeRegisterTaskCallbacks();
        GameManager.Instance.QuestCallbackSystem.m_OnRankUp -= this.CharRankUp;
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
    void CharRankUp(eCharacterNames a_eCharName, eRarity a_eRarity, eCharacterColors a_eColor, int a_NewRank)
    {
        // A wildcard parameter matches any character. Otherwise the ranked-up character's colour
        // and rarity must equal the parameters exactly.
        bool charClass = false;
        bool charRarity = false;

        ///Class
        if (m_TaskDefn.m_EnumParam1 == (int)eCharacterColors.MAX ||
            m_TaskDefn.m_EnumParam1 == (int)eCharacterColors.TRANSPERENT)
        {
            charClass = true;
        }
        else if ( m_TaskDefn.m_EnumParam1 != (int)eCharacterColors.MAX &&
                  m_TaskDefn.m_EnumParam1 != (int)eCharacterColors.TRANSPERENT &&
                  (int)a_eColor == m_TaskDefn.m_EnumParam1)
        {
            charClass = true;
        }


        ///Rarity
        if (m_TaskDefn.m_EnumParam2 == (int)eRarity.NONE ||
            m_TaskDefn.m_EnumParam2 == (int)eRarity.MAX)
        {
            charRarity = true;
        }
        else if ( m_TaskDefn.m_EnumParam2 != (int)eRarity.NONE &&
                  m_TaskDefn.m_EnumParam2 != (int)eRarity.MAX &&
                  (int)a_eRarity == m_TaskDefn.m_EnumParam2)
        {
            charRarity = true;
        }

        if (charClass && charRarity)
        {
            // Counts one per event. a_NewRank is not read, so the size of the rank step makes no
            // difference.
            m_iRankUpCount = m_iRankUpCount + 1;

            // Reaching or passing the target completes the task once. Nothing carries over,
            // because the count goes back to zero afterwards.
            if (m_iRankUpCount >= m_TaskDefn.m_intParam1) 
            {
                TaskCompleted(1);

                // The percentage is computed before the reset. With target 3 and count 3 it
                // reports "100" together with one m_RwdPoints, and the counter is then zeroed.
                RGA.OnQuest_Sub_Task("Solo", m_MyQuest.m_eventData.league.id, this.m_TaskDefn.m_eTaskType.ToString(), this.TaskDescription, string.Empty, (((float)m_iRankUpCount / (float)m_TaskDefn.m_intParam1) * 100.0f).ToString(), m_TaskDefn.m_RwdPoints.ToString(), m_MyQuest.m_eventData.ThisQuestProgress.m_QuestScore.ToString(), "Complete");
                //Reset the win count task
                m_iRankUpCount = 0;

            }
            else
            {
                // Below the target, the task is handed to the notification panel and then to the
                // base progress handling. Target 4 with count 1 reports "25" and a reward of "0".
                PanelNotification.AddMessage(this);
                TaskProgressed();

                RGA.OnQuest_Sub_Task("Solo", m_MyQuest.m_eventData.league.id, this.m_TaskDefn.m_eTaskType.ToString(), this.TaskDescription, string.Empty, (((float)m_iRankUpCount / (float)m_TaskDefn.m_intParam1) * 100.0f).ToString(), "0", m_MyQuest.m_eventData.ThisQuestProgress.m_QuestScore.ToString(), "InComplete");
            }

        }
    }

    //===========================================================================
    public override string Pack()
    {
        // Writes the two-field format LoadData expects: rank-up count, m_Sep1, completion count.
        string totString = System.Convert.ToString(m_iRankUpCount) + m_Sep1 +
                          System.Convert.ToString(m_iTaskCompletionCount);

        return totString;
    }

    //===========================================================================
    public override void LoadData(string _data)
    {
        string[] Seps = new string[] { m_Sep1 };

        // Empty entries are kept so that a blank completion field still sits at index 1.
        string[] data = _data.Trim().Split(Seps, System.StringSplitOptions.None);
        // Convert.ToInt32 throws FormatException if the first field is not an integer.
        m_iRankUpCount = System.Convert.ToInt32(data[0].Trim());

        // A missing or blank second field leaves m_iTaskCompletionCount unchanged.
        if (data.Length > 1)
        {
            if (!string.IsNullOrEmpty(data[1].Trim()))
                m_iTaskCompletionCount = System.Convert.ToInt32(data[1].Trim());
        }
       
        UnityEngine.Debug.Log("Quest Task : " + m_TaskDefn.m_eTaskType.ToString() + " | Data = " + _data + " | RankUp Count = " + m_iRankUpCount + " | Completion Count = " + m_iTaskCompletionCount);
    }
    
}
