/*
 * Tracks a quest task that counts player-one fight wins. Up to four optional filters come from the
 * task definition's enum parameters one to four: fight type, the winner's class (colour), the
 * winner's rarity and the game mode. P1WonFightType is subscribed to the player-one win event and
 * adds one for each win that passes every filter. When the count reaches m_intParam1, it calls
 * TaskCompleted once, reports the result and starts again from zero; otherwise it posts a
 * notification and progress. TaskDescription picks among fifteen localisation keys depending on
 * which filters are set.
 */
using UnityEngine;
using System;
using I2.Loc;

public class TaskFightWinFightType : TaskBase
{
    /// <summary>
    /// Holds only wins toward the next completion. P1WonFightType sets it back to zero each time
    /// the target is reached.
    /// </summary>
    private int m_iWinCount = 0; //Total number of wins


    public TaskFightWinFightType() { }
    ~TaskFightWinFightType() { }

    //===========================================================================
    public override string TaskDescription
    {
        get
        {
            // Parameter one is the fight type, two the class, three the rarity and four the game
            // mode. The handler below reads them in the same positions.
            eFightType eFightType = (eFightType)m_TaskDefn.m_EnumParam1;
            eCharacterColors eCharClass = (eCharacterColors)m_TaskDefn.m_EnumParam2;
            eRarity eRarity = (eRarity)m_TaskDefn.m_EnumParam3;
            eGameMode eMode = (eGameMode)m_TaskDefn.m_EnumParam4;            

            // A filter is set only when it is not one of its wildcard values: NONE or MAX, or
            // TRANSPERENT or MAX for class. These match the values the handler treats as any.
            bool isFightType = (eFightType != eFightType.NONE && eFightType != eFightType.MAX) ? true : false;
            bool isWrestlerCat = (eCharClass != eCharacterColors.TRANSPERENT && eCharClass != eCharacterColors.MAX) ? true : false;
            bool isRarity = (eRarity != eRarity.NONE && eRarity != eRarity.MAX) ? true : false;
            bool isMode = (eMode != eGameMode.NONE && eMode != eGameMode.MAX) ? true : false;

            // Branches run from most filters to fewest, so the all-four case must come before any
            // three- or two-filter test that would also hold for it. For example, fight type plus
            // class alone fails every three-filter test and lands on key 5.
            if (isFightType && isWrestlerCat && isRarity && isMode)
            {
                // Arguments are passed as fight type, mode, rarity, class. Each key's text has to
                // use its placeholders in the order its branch passes them.
                return string.Format(ScriptLocalization.Get("k_QUEST_FIGHT_WIN_TYPE_1"),GameVariables.GetFightType(eFightType), GameVariables.GetModeName(eMode), GameVariables.GetRarityName(eRarity), GameVariables.GetClassName(eCharClass));
            }
            else if (isFightType && isWrestlerCat && isRarity)
            {
                return string.Format(ScriptLocalization.Get("k_QUEST_FIGHT_WIN_TYPE_2"), GameVariables.GetFightType(eFightType), GameVariables.GetRarityName(eRarity), GameVariables.GetClassName(eCharClass));
            }
            else if (isFightType && isWrestlerCat && isMode)
            {
                return string.Format(ScriptLocalization.Get("k_QUEST_FIGHT_WIN_TYPE_3"), GameVariables.GetFightType(eFightType), GameVariables.GetModeName(eMode), GameVariables.GetClassName(eCharClass));
            }
            else if (isFightType && isRarity && isMode)
            {
                return string.Format(ScriptLocalization.Get("k_QUEST_FIGHT_WIN_TYPE_4"), GameVariables.GetFightType(eFightType), GameVariables.GetModeName(eMode), GameVariables.GetRarityName(eRarity));
            }
            else if (isFightType && isWrestlerCat)
            {
                return string.Format(ScriptLocalization.Get("k_QUEST_FIGHT_WIN_TYPE_5"), GameVariables.GetFightType(eFightType), GameVariables.GetClassName(eCharClass));
            }
            else if (isFightType && isRarity)
            {
                return string.Format(ScriptLocalization.Get("k_QUEST_FIGHT_WIN_TYPE_6"), GameVariables.GetFightType(eFightType), GameVariables.GetRarityName(eRarity));                             
            }
            else if (isFightType && isMode)
            {
                // Fight type with mode is the last pair involving fight type. A task with fight
                // type alone skips all of these and reaches key 15 near the end.
                return string.Format(ScriptLocalization.Get("k_QUEST_FIGHT_WIN_TYPE_7"), GameVariables.GetFightType(eFightType), GameVariables.GetModeName(eMode));                               
            }
            else if (isWrestlerCat && isRarity && isMode)
            {
                return string.Format(ScriptLocalization.Get("k_QUEST_FIGHT_WIN_TYPE_8"), GameVariables.GetModeName(eMode), GameVariables.GetRarityName(eRarity), GameVariables.GetClassName(eCharClass));                                
            }
            else if (isWrestlerCat && isRarity)
            {
                return string.Format(ScriptLocalization.Get("k_QUEST_FIGHT_WIN_TYPE_9"), GameVariables.GetRarityName(eRarity), GameVariables.GetClassName(eCharClass));                               
            }
            else if (isWrestlerCat && isMode)
            {
                return string.Format(ScriptLocalization.Get("k_QUEST_FIGHT_WIN_TYPE_10"), GameVariables.GetModeName(eMode), GameVariables.GetClassName(eCharClass));                              
            }
            else if (isRarity && isMode)
            {
                return string.Format(ScriptLocalization.Get("k_QUEST_FIGHT_WIN_TYPE_11"), GameVariables.GetModeName(eMode), GameVariables.GetRarityName(eRarity));
            }
            else if (isMode)
            {
                // Only one filter can still be set once every pair has been ruled out. The order
                // of the single-filter branches from here on therefore does not change which text
                // is chosen.
                return string.Format(ScriptLocalization.Get("k_QUEST_FIGHT_WIN_TYPE_12"), GameVariables.GetModeName(eMode));
            }
            else if (isWrestlerCat)
            {
                return string.Format(ScriptLocalization.Get("k_QUEST_FIGHT_WIN_TYPE_14"), GameVariables.GetClassName(eCharClass));
            }
            else if (isRarity)
            {
                return string.Format(ScriptLocalization.Get("k_QUEST_FIGHT_WIN_TYPE_14"), GameVariables.GetRarityName(eRarity));
            }
            else if (isFightType)
            {
                return string.Format(ScriptLocalization.Get("k_QUEST_FIGHT_WIN_TYPE_15"), GameVariables.GetFightType(eFightType));
            }
            else
            {
                // Key 13 is the text with no filter, key 14 handles class or rarity alone and key
                // 15 fight type alone; the numbering does not follow branch order.
                return ScriptLocalization.Get("k_QUEST_FIGHT_WIN_TYPE_13");
            }

        }
    }

    //===========================================================================
    public override string TaskProgress
    {
        get
        {
            // Once any completions exist, the completion count appears in green colour tags before
            // wins/target, e.g. "[00FF00]1[FFFFFF] - 0/5" right after a completion.
            if (m_iTaskCompletionCount > 0)
                return string.Format("[00FF00]{0}[FFFFFF] - {1}/{2}",
                                       m_iTaskCompletionCount, m_iWinCount, m_TaskDefn.m_intParam1);
            else
                return string.Format("{0}/{1}", m_iWinCount, m_TaskDefn.m_intParam1);
        }
    }

    //===========================================================================
    public override void RegisterTaskCallbacks()
    {
        base.RegisterTaskCallbacks();
        // Subscribes the handler to the player-one win event. Each registration adds another
        // invocation, so it has to be paired with DeRegisterTaskCallbacks.
        GameManager.Instance.QuestCallbackSystem.m_OnP1Win += this.P1WonFightType;
    }

    //===========================================================================
    public override void DeRegisterTaskCallbacks()
    {
        base.DeRegisterTaskCallbacks();
        GameManager.Instance.QuestCallbackSystem.m_OnP1Win -= this.P1WonFightType;
    }

    //===========================================================================
    public override void TaskCompleted(int _TaskIterations)
    {
        /// the base does most of the heavy work, but we might have special LATE code here...
        base.TaskCompleted(_TaskIterations);
    }

    //===========================================================================
    public override void TaskProgressed()
    {
        /// the base does most work
        base.TaskProgressed();
    }

    //===========================================================================
    void P1WonFightType(eCharacterNames a_eP1CharName, eRarity a_eP1Rarity, eCharacterColors a_eP1Color, eGameMode a_eMode, eFightType a_eFightType)
    {
        // All four flags start false. Each becomes true when its parameter is a wildcard or equals
        // the matching event value, and the win counts only if all four end up true.
        bool fightType = false;
        bool charClass = false;
        bool charRarity = false;
        bool charMode = false;

        ///Fight Type
        if (m_TaskDefn.m_EnumParam1 == (int)eFightType.MAX ||
            m_TaskDefn.m_EnumParam1 == (int)eFightType.NONE)
        {
            // With the fight type parameter at MAX or NONE, any a_eFightType passes. With a
            // specific fight type, only wins of that type pass.
            fightType = true;
        }
        else if (m_TaskDefn.m_EnumParam1 != (int)eFightType.MAX &&
                 m_TaskDefn.m_EnumParam1 != (int)eFightType.NONE &&
                 (int)a_eFightType == m_TaskDefn.m_EnumParam1)
        {
            fightType = true;
        }

        ///Class
        if (m_TaskDefn.m_EnumParam2 == (int)eCharacterColors.MAX ||
            m_TaskDefn.m_EnumParam2 == (int)eCharacterColors.TRANSPERENT)
        {
            charClass = true;
        }
        else if (m_TaskDefn.m_EnumParam2 != (int)eCharacterColors.MAX &&
                 m_TaskDefn.m_EnumParam2 != (int)eCharacterColors.TRANSPERENT &&
                 (int)a_eP1Color == m_TaskDefn.m_EnumParam2)
        {
            charClass = true;
        }


        ///Rarity
        if (m_TaskDefn.m_EnumParam3 == (int)eRarity.NONE ||
            m_TaskDefn.m_EnumParam3 == (int)eRarity.MAX)
        {
            charRarity = true;
        }
        else if (m_TaskDefn.m_EnumParam3 != (int)eRarity.NONE &&
                 m_TaskDefn.m_EnumParam3 != (int)eRarity.MAX &&
                 (int)a_eP1Rarity == m_TaskDefn.m_EnumParam3)
        {
            charRarity = true;
        }

        ///GameMode
        if (m_TaskDefn.m_EnumParam4 == (int)eGameMode.NONE ||
            m_TaskDefn.m_EnumParam4 == (int)eGameMode.MAX)
        {
            // Both NONE and MAX in the definition count as any mode. Otherwise a_eMode must equal
            // the configured mode.
            charMode = true;
        }
        else if (m_TaskDefn.m_EnumParam4 != (int)eGameMode.NONE &&
          m_TaskDefn.m_EnumParam4 != (int)eGameMode.MAX &&
          (int)(a_eMode) == m_TaskDefn.m_EnumParam4)
        {
            charMode = true;
        }

        
        if (fightType && charClass && charRarity && charMode)
        {
          
             // Each qualifying win adds exactly one, whatever the fight's details.
             m_iWinCount = m_iWinCount + 1;

             // Reaching or passing the target completes the task once and the counter restarts, so
             // extra wins do not carry over.
             if (m_iWinCount >= m_TaskDefn.m_intParam1)
                {
                    TaskCompleted(1);

                    // The percentage is computed before the reset, so target 5 with 5 wins reports
                    // "100" along with one m_RwdPoints. The quest score is read after
                    // TaskCompleted has run.
                    RGA.OnQuest_Sub_Task("Solo", m_MyQuest.m_eventData.league.id, this.m_TaskDefn.m_eTaskType.ToString(), this.TaskDescription, string.Empty, (((float)m_iWinCount / (float)m_TaskDefn.m_intParam1) * 100.0f).ToString(), m_TaskDefn.m_RwdPoints.ToString(), m_MyQuest.m_eventData.ThisQuestProgress.m_QuestScore.ToString(), "Complete");
                    //Reset the win count task
                    m_iWinCount = 0;

                }
                else
                {
                    // Below the target, the task is posted to the notification panel, then base
                    // progress handling runs. The fraction is reported as well: 2 of 5 gives "40"
                    // with reward "0".
                    PanelNotification.AddMessage(this);
                    TaskProgressed();

                    RGA.OnQuest_Sub_Task("Solo", m_MyQuest.m_eventData.league.id, this.m_TaskDefn.m_eTaskType.ToString(), this.TaskDescription, string.Empty, (((float)m_iWinCount / (float)m_TaskDefn.m_intParam1) * 100.0f).ToString(), "0", m_MyQuest.m_eventData.ThisQuestProgress.m_QuestScore.ToString(), "InComplete");
                }
               
          
        }
    }

    //===========================================================================
    public override string Pack()
    {
        // Saved as win count, m_Sep1, completion count. The order must match what LoadData parses.
        string totString = System.Convert.ToString(m_iWinCount) + m_Sep1 +
                           System.Convert.ToString(m_iTaskCompletionCount);

        return totString;
    }

    //===========================================================================
    public override void LoadData(string _data)
    {
        string[] Seps = new string[] { m_Sep1 };

        // Empty entries are kept so index 1 is always the completion field when a separator is
        // present.
        string[] data = _data.Trim().Split(Seps, System.StringSplitOptions.None);
        // Convert.ToInt32 throws FormatException if the first field is not an integer, so the win
        // count has no fallback.
        m_iWinCount = System.Convert.ToInt32(data[0].Trim());

        if (data.Length > 1)
        {
            // A blank or absent second field keeps the existing m_iTaskCompletionCount.
            if (!string.IsNullOrEmpty(data[1].Trim()))
                m_iTaskCompletionCount = System.Convert.ToInt32(data[1].Trim());
            
        }

        UnityEngine.Debug.Log("Quest Task : " + m_TaskDefn.m_eTaskType.ToString() + " | Data = " + _data + " | Win Count = " + m_iWinCount + " | Completion Count = " + m_iTaskCompletionCount);
    }


}
