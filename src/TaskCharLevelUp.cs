/*
 * Tracks a quest task that counts levels gained by characters. Two optional filters come from the
 * task definition's first two enum parameters: character class (colour) and rarity.
 * RegisterTaskCallbacks subscribes CharLvlUp to the level-up event, and each matching event adds
 * the number of levels gained to a running count. Whole multiples of the target in m_intParam1 go
 * to TaskCompleted, and the remainder is kept. Pack and LoadData carry that remainder and the
 * completion count as two fields joined by m_Sep1.
 */
using UnityEngine;
using System;
using I2.Loc;

public class TaskCharLevelUp : TaskBase {

    /// <summary>
    /// Levels gained toward the next completion. After each matching event it is reduced modulo
    /// m_intParam1, so only levels past the last whole completion stay here.
    /// </summary>
    private int m_iLvlUpCount = 0;

    public TaskCharLevelUp() { }
    ~TaskCharLevelUp() { }
 
    public override string TaskDescription
    {
        get
        {

            eCharacterColors eCharClass = (eCharacterColors)m_TaskDefn.m_EnumParam1;
            eRarity eRarity = (eRarity)m_TaskDefn.m_EnumParam2;

            // A filter counts as set only when it is not a wildcard: TRANSPERENT or MAX for class,
            // NONE or MAX for rarity. CharLvlUp treats these same values as matching any
            // character.
            bool isWrestlerCat = (eCharClass != eCharacterColors.TRANSPERENT && eCharClass != eCharacterColors.MAX) ? true : false;
            bool isRarity = (eRarity != eRarity.NONE && eRarity != eRarity.MAX) ? true : false;

            // The case with both filters is tested first, so a task with class and rarity gets key
            // 1. Its format string receives the rarity name first and then the class name.
            if (isWrestlerCat && isRarity)
            {
                return string.Format(ScriptLocalization.Get("k_QUEST_LEVELUP_1"), GameVariables.GetRarityName(eRarity), GameVariables.GetClassName(eCharClass));
            }
            else if (isWrestlerCat)
            {
                return string.Format(ScriptLocalization.Get("k_QUEST_LEVELUP_2"), GameVariables.GetClassName(eCharClass));
            }
            else if (isRarity)
            {
                return string.Format(ScriptLocalization.Get("k_QUEST_LEVELUP_3"), GameVariables.GetRarityName(eRarity));                
            }
            else
            {
                return ScriptLocalization.Get("k_QUEST_LEVELUP_4");
            }
        }
    }

    public override string TaskProgress
    {
        get
        {
            // Once there are completions, the completion count is shown first in green hex colour
            // tags. For example, 2 completions, 3 levels and target 5 give "[00FF00]2[FFFFFF] -
            // 3/5"; with no completions it is just "3/5".
            if (m_iTaskCompletionCount > 0)
                return string.Format("[00FF00]{0}[FFFFFF] - {1}/{2}",
                                       m_iTaskCompletionCount, m_iLvlUpCount, m_TaskDefn.m_intParam1);
            else
                return string.Format("{0}/{1}", m_iLvlUpCount, m_TaskDefn.m_intParam1);
        }
    }

    //===========================================================================
    public override void RegisterTaskCallbacks()
    {
        base.RegisterTaskCallbacks();
        // Adds CharLvlUp to the shared level-up delegate. Each += adds another invocation, so
        // registering twice without DeRegisterTaskCallbacks would count every level-up twice.
        GameManager.Instance.QuestCallbackSystem.m_OnLevelUpFromTo += this.CharLvlUp;
    }

    //===========================================================================
    public override void DeRegisterTaskCallbacks()
    {
        base.DeRegisterTaskCallbacks();
        // Removes the same method group. Without this call the task keeps receiving level-ups and
        // its counter keeps changing.
        GameManager.Instance.QuestCallbackSystem.m_OnLevelUpFromTo -= this.CharLvlUp;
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
    void CharLvlUp(eCharacterNames a_eCharName, eRarity a_eRarity,eCharacterColors a_eColor, int a_OldLvl,int a_NewLvl)
    {
        // Each flag becomes true when its definition parameter is the wildcard, or when it equals
        // the levelled character's colour or rarity. The count moves only when both flags are
        // true.
        bool charClass = false;
        bool charRarity = false;
        
        // An event with no level change adds nothing and skips the progress reporting below.
        if(a_NewLvl == a_OldLvl)
        {
            return;
        }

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
        else if (  m_TaskDefn.m_EnumParam2 != (int)eRarity.NONE &&
                   m_TaskDefn.m_EnumParam2 != (int)eRarity.MAX &&
                   (int)a_eRarity == m_TaskDefn.m_EnumParam2) 
        {
            charRarity = true;
        }
       
        if (charClass && charRarity)
        {
            // Adds the full level difference, so one event can cover several levels. For example,
            // target 5, count 3 and levels 4 to 11 give 10, then taskWinCnt 2 and a remainder of
            // 0.
            m_iLvlUpCount = m_iLvlUpCount + (a_NewLvl - a_OldLvl);

            ///Caculate number of times the task has been won...
            int taskWinCnt = m_iLvlUpCount / m_TaskDefn.m_intParam1;                      
            // Keeps only the levels past the last whole completion, so surplus levels carry over
            // into the next round instead of being dropped.
            m_iLvlUpCount = m_iLvlUpCount % m_TaskDefn.m_intParam1;
            Debug.Log("Quest : Completion Count = " + taskWinCnt);

            if (taskWinCnt > 0) ///meaning task has been won multiple times
            {
                // All completions produced by the division are passed to the base class in one
                // call.
                TaskCompleted(taskWinCnt);

                // Progress is reported as "100" when nothing carries over, otherwise as the
                // carried fraction in percent (1 of 5 gives "20"). The reward field is taskWinCnt
                // times m_RwdPoints.
                RGA.OnQuest_Sub_Task("Solo", m_MyQuest.m_eventData.league.id, this.m_TaskDefn.m_eTaskType.ToString(), this.TaskDescription, string.Empty, (m_iLvlUpCount == 0 ? "100" : (((float)m_iLvlUpCount / (float)m_TaskDefn.m_intParam1) * 100.0f).ToString()), (taskWinCnt * m_TaskDefn.m_RwdPoints).ToString(), m_MyQuest.m_eventData.ThisQuestProgress.m_QuestScore.ToString(), "Complete");
            }
            else //Standard task progress
            {
                // Below the target, the task itself is queued on the notification panel before the
                // base progress handling runs.
                PanelNotification.AddMessage(this);
                TaskProgressed();

                RGA.OnQuest_Sub_Task("Solo", m_MyQuest.m_eventData.league.id, this.m_TaskDefn.m_eTaskType.ToString(), this.TaskDescription, string.Empty, (((float)m_iLvlUpCount / (float)m_TaskDefn.m_intParam1) * 100.0f).ToString(), "0", m_MyQuest.m_eventData.ThisQuestProgress.m_QuestScore.ToString(), "InComplete");
            }
        }
    }

    //===========================================================================
    public override string Pack()
    {
        // Serialises as remaining level count, m_Sep1, completion count. LoadData reads the fields
        // back in this order.
        string totString = System.Convert.ToString(m_iLvlUpCount) + m_Sep1 +
                           System.Convert.ToString(m_iTaskCompletionCount);

        return totString;
    }

    //===========================================================================
    public override void LoadData(string _data)
    {
        string[] Seps = new string[] { m_Sep1 };

        // StringSplitOptions.None keeps empty entries, so the completion field stays at index 1
        // even when it is blank.
        string[] data = _data.Trim().Split(Seps, System.StringSplitOptions.None);
        // The first field is required. Convert.ToInt32 throws FormatException if it is not an
        // integer.
        m_iLvlUpCount = System.Convert.ToInt32(data[0].Trim());

        // The completion field is optional. If it is missing or blank, m_iTaskCompletionCount
        // keeps its current value.
        if (data.Length > 1)
        {
            if (!string.IsNullOrEmpty(data[1].Trim()))
                m_iTaskCompletionCount = System.Convert.ToInt32(data[1].Trim());
        }

        UnityEngine.Debug.Log("Quest Task : " + m_TaskDefn.m_eTaskType.ToString() + " | Data = " + _data + " | LevelUp Count = " + m_iLvlUpCount + " | Completion Count = " + m_iTaskCompletionCount);
    } 
}
