/*
 * Tracks a quest task that counts player-one wins against opponents. Optional filters on the
 * opponent's class (colour), the opponent's rarity and the game mode come from the first three
 * enum parameters of the task definition. RegisterTaskCallbacks logs, then subscribes
 * P1WonFightAgainst to the win-against event. Each qualifying win adds one, and reaching
 * m_intParam1 calls TaskCompleted once, reports and resets the count. Pack and LoadData carry the
 * win count and completion count as two fields separated by m_Sep1.
 */
using UnityEngine;
using System;
using I2.Loc;

public class TaskFightWinOpp : TaskBase
{
    /// <summary>
    /// Wins toward the next completion. It is zeroed after each completion.
    /// </summary>
    private int m_iWinCount = 0;

    private eGameMode m_GameMode;
    private eRarity m_eOppRarity = eRarity.NONE;
    private eCharacterColors m_eOppColor = eCharacterColors.MAX;

    public TaskFightWinOpp() { }
    ~TaskFightWinOpp() { }

    //===========================================================================
    public override string TaskDescription
    {
        get
        {
            // Parameter one is the opponent class, two the rarity and three the mode.
            // P1WonFightAgainst checks the same positions.
            eCharacterColors eCharClass = (eCharacterColors)m_TaskDefn.m_EnumParam1;
            eRarity eRarity = (eRarity)m_TaskDefn.m_EnumParam2;
            eGameMode eMode = (eGameMode)m_TaskDefn.m_EnumParam3;

            bool isWrestlerCat = (eCharClass != eCharacterColors.TRANSPERENT && eCharClass != eCharacterColors.MAX) ? true : false;
            bool isRarity = (eRarity != eRarity.NONE && eRarity != eRarity.MAX) ? true : false;
            bool isMode = (eMode != eGameMode.NONE && eMode != eGameMode.MAX) ? true : false;

            // Only the all-three case and the three pairs have their own keys. Any task with one
            // filter or none, for example class only, falls through to key 5.
            if (isWrestlerCat && isRarity && isMode)
            {
                // Arguments go mode, rarity, class, so key 1's placeholders must follow that
                // order.
                return string.Format(ScriptLocalization.Get("k_QUEST_FIGHT_WIN_OPP_1"), GameVariables.GetModeName(eMode), GameVariables.GetRarityName(eRarity), GameVariables.GetClassName(eCharClass));
            }
            else if (isWrestlerCat && isRarity)
            {
                return string.Format(ScriptLocalization.Get("k_QUEST_FIGHT_WIN_OPP_2"), GameVariables.GetRarityName(eRarity), GameVariables.GetClassName(eCharClass));
            }
            else if (isWrestlerCat && isMode)
            {
                return string.Format(ScriptLocalization.Get("k_QUEST_FIGHT_WIN_OPP_3"), GameVariables.GetModeName(eMode), GameVariables.GetClassName(eCharClass));
            }
            else if (isRarity && isMode)
            {
                return string.Format(ScriptLocalization.Get("k_QUEST_FIGHT_WIN_OPP_4"), GameVariables.GetModeName(eMode), GameVariables.GetRarityName(eRarity));
            }
            else
            {
                return ScriptLocalization.Get("k_QUEST_FIGHT_WIN_OPP_5");
            }
        }
    }

    //===========================================================================
    public override string TaskProgress
    {
        get
        {
            // Once the task has completed at least once, the completion count appears in green
            // colour tags before wins/target. Otherwise the text is plain "wins/target".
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
        // Logs the task type before registering, then adds the handler. Each call adds one more
        // subscription, so it must be undone by DeRegisterTaskCallbacks.
        UnityEngine.Debug.Log("Override Registering Callbacks For Task " + m_TaskDefn.m_eTaskType.ToString());
        base.RegisterTaskCallbacks();
        GameManager.Instance.QuestCallbackSystem.m_OnP1WinAgainst += this.P1WonFightAgainst;
    }

    //===========================================================================
    public override void DeRegisterTaskCallbacks()
    {
        base.DeRegisterTaskCallbacks();
        GameManager.Instance.QuestCallbackSystem.m_OnP1WinAgainst -= this.P1WonFightAgainst;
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
    void P1WonFightAgainst(eCharacterNames a_eOppCharName, eRarity a_eOppRarity, eCharacterColors a_eOppColor, eGameMode a_eMode)
    {
        // Logs every incoming win against an opponent, whether or not it passes the filters.
        Debug.Log("P1 Won Fight Against " + a_eOppCharName.ToString() + " | Rarity = " + a_eOppRarity + " | Wrestler Cat =" + a_eOppColor);

        // The filters apply to the defeated opponent's colour and rarity, not to player one's
        // character. A wildcard parameter matches anything.
        bool charClass = false;
        bool charRarity = false;
        bool charMode = false;

        ///Class
        if (m_TaskDefn.m_EnumParam1 == (int)eCharacterColors.MAX ||
            m_TaskDefn.m_EnumParam1 == (int)eCharacterColors.TRANSPERENT)
        {
            charClass = true;
        }
        else if (m_TaskDefn.m_EnumParam1 != (int)eCharacterColors.MAX &&
                 m_TaskDefn.m_EnumParam1 != (int)eCharacterColors.TRANSPERENT &&
                 (int)a_eOppColor == m_TaskDefn.m_EnumParam1)
        {
            charClass = true;
        }


        ///Rarity
        if (m_TaskDefn.m_EnumParam2 == (int)eRarity.NONE ||
            m_TaskDefn.m_EnumParam2 == (int)eRarity.MAX)
        {
            charRarity = true;
        }
        else if (m_TaskDefn.m_EnumParam2 != (int)eRarity.NONE &&
                 m_TaskDefn.m_EnumParam2 != (int)eRarity.MAX &&
                 (int)a_eOppRarity == m_TaskDefn.m_EnumParam2)
        {
            charRarity = true;
        }

        ///GameMode
        if (m_TaskDefn.m_EnumParam3 == (int)eGameMode.NONE ||
            m_TaskDefn.m_EnumParam3 == (int)eGameMode.MAX)
        {
            charMode = true;
        }
        else if (m_TaskDefn.m_EnumParam3 != (int)eGameMode.NONE &&
          m_TaskDefn.m_EnumParam3 != (int)eGameMode.MAX &&
          (int)a_eMode == m_TaskDefn.m_EnumParam3)
        {
            charMode = true;
        }


        // All three filters must pass. For example, class wildcard, a specific rarity and mode
        // wildcard count only wins over opponents of that rarity, in any mode.
        if (charClass && charRarity && charMode)
        {
            m_iWinCount = m_iWinCount + 1;

            // At or above the target the task completes once. Surplus wins are not carried over.
            if (m_iWinCount >= m_TaskDefn.m_intParam1)
            {
                TaskCompleted(1);

                // The percentage uses the count before it is cleared. A win that brings count 3 to
                // target 3 reports "100" with one m_RwdPoints.
                RGA.OnQuest_Sub_Task("Solo", m_MyQuest.m_eventData.league.id, this.m_TaskDefn.m_eTaskType.ToString(), this.TaskDescription, string.Empty, (((float)m_iWinCount / (float)m_TaskDefn.m_intParam1) * 100.0f).ToString(), m_TaskDefn.m_RwdPoints.ToString(), m_MyQuest.m_eventData.ThisQuestProgress.m_QuestScore.ToString(), "Complete");
                m_iWinCount = 0;
            }
            else
            {
                // Below the target: notify the panel with this task, run base progress handling,
                // and report the fraction with a reward of "0".
                PanelNotification.AddMessage(this);
                TaskProgressed();

                RGA.OnQuest_Sub_Task("Solo", m_MyQuest.m_eventData.league.id, this.m_TaskDefn.m_eTaskType.ToString(), this.TaskDescription, string.Empty, (((float)m_iWinCount / (float)m_TaskDefn.m_intParam1) * 100.0f).ToString(), "0", m_MyQuest.m_eventData.ThisQuestProgress.m_QuestScore.ToString(), "InComplete");
            }
        }
    }

    //===========================================================================
    public override string Pack()
    {
        // Writes win count, then completion count, joined by m_Sep1, in the order LoadData parses
        // them.
        string totString = System.Convert.ToString(m_iWinCount) + m_Sep1 +
                           System.Convert.ToString(m_iTaskCompletionCount);

        return totString;
    }

    //===========================================================================
    public override void LoadData(string _data)
    {
        string[] Seps = new string[] { m_Sep1 };

        // Empty entries are kept so a blank completion field remains at index 1.
        string[] data = _data.Trim().Split(Seps, System.StringSplitOptions.None);
        // Convert.ToInt32 throws FormatException when the first field is not an integer.
        m_iWinCount = System.Convert.ToInt32(data[0].Trim());

        // The completion field is optional. If it is missing or blank, the current value is kept.
        if (data.Length > 1)
        {
            if (!string.IsNullOrEmpty(data[1].Trim()))
                m_iTaskCompletionCount = System.Convert.ToInt32(data[1].Trim());
        }

        UnityEngine.Debug.Log("Quest Task : " + m_TaskDefn.m_eTaskType.ToString() + " | Data = " + _data + " | Win Count = " + m_iWinCount + " | Completion Count = " + m_iTaskCompletionCount);
    }
}
