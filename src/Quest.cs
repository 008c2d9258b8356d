/*
 * Represents one live quest: it turns a packed definition string into task objects, adds up a
 * local score as those tasks complete, and pushes that score to the multiplayer server. Initialize
 * builds the tasks, RegisterQuestCallbacks hooks the quest and each task to server and game
 * callbacks, and DeRegisterTaskCallbacksOnExpiry undoes both. Tasks set m_isScoreUpdated or
 * m_isQuestProgress, which make IsDirty true, and the server success callbacks clear them.
 * Non-guest players submit the score as a session delta and then update event progress, while
 * guests update event progress directly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using BriviTec;

public class Quest
{
    public QuestDefinition m_QuestDefn;
    /// <summary>
    /// Tasks are kept in the same order as the definition's task list, and QuestProgression
    /// restores saved task progress by this position.
    /// </summary>
    public List<TaskBase> m_QuestTasks;
    /// <summary>
    /// Must be assigned before RegisterQuestCallbacks, which reads its league name for logging; the
    /// score and server methods do nothing while it is null.
    /// </summary>
    public EventData m_eventData;

    /// <summary>
    /// Set by TaskBase.TaskCompleted and cleared when the session send succeeds, or for guests when
    /// the progress update succeeds.
    /// </summary>
    public bool m_isScoreUpdated = false;
    /// <summary>
    /// Set by TaskBase.TaskProgressed and cleared only in OnUpdateProgressSuccessEvent.
    /// </summary>
    public bool m_isQuestProgress = false;

    //------------------------------------------------------
    public Quest()
    {
        // Gives the quest an empty definition before Initialize runs; Initialize replaces it with
        // a freshly loaded one.
        m_QuestDefn = (QuestDefinition)(QuestDefinition.CreateInstance(typeof(QuestDefinition)));
        m_QuestTasks = new List<TaskBase>();
    }

    public bool IsDirty
    {
        // QuestSystemManager uses this at fight end to choose which quests to push to the server.
        get { return (m_isQuestProgress || m_isScoreUpdated); }
    }

    //------------------------------------------------------
    ~Quest()
    {
        BriviTecMultiplayer.OnSendSessionSuccessEvent -= OnSendSessionSuccessEvent;
        BriviTecMultiplayer.OnSendSessionFailureEvent -= OnSendSessionFailureEvent;
        BriviTecMultiplayer.OnUpdateExistingEventsDataSuccessEvent -= OnUpdateProgressSuccessEvent;

        m_QuestDefn = null;
        m_QuestTasks = null;
    }


    public void Initialize(string a_missionStr)
    {
        // The same three handlers are subscribed again in RegisterQuestCallbacks, which removes
        // them first so they are not attached twice.
        BriviTecMultiplayer.OnSendSessionSuccessEvent += OnSendSessionSuccessEvent;
        BriviTecMultiplayer.OnSendSessionFailureEvent += OnSendSessionFailureEvent;
        BriviTecMultiplayer.OnUpdateExistingEventsDataSuccessEvent += OnUpdateProgressSuccessEvent;

        Debug.Log("Active Quest Intialize");
        m_QuestDefn = (QuestDefinition)(QuestDefinition.CreateInstance(typeof(QuestDefinition)));
        m_QuestDefn.LoadData(a_missionStr);

        // Creates exactly one task object per task definition.
        for (int i = 0; i < m_QuestDefn.m_QuestTaskDefn.Count; i++)
        {
            // This plain TaskBase is kept only in the default case, so an unrecognised task type
            // gets base behaviour: an "INVALID!" description and an empty Pack.
            TaskBase t = new TaskBase();

            switch (m_QuestDefn.m_QuestTaskDefn[i].m_eTaskType)
            {
                case eQuestTaskTypes.FIGHT_WIN_AGAINST_OPP:
                    t = new TaskFightWinOpp();
                    t.m_TaskDefn = m_QuestDefn.m_QuestTaskDefn[i];
                    t.m_MyQuest = this;
                    m_QuestTasks.Add(t);

                    break;

                case eQuestTaskTypes.FIGHT_WIN_FIGHT_TYPE:
                    t = new TaskFightWinFightType();
                    t.m_TaskDefn = m_QuestDefn.m_QuestTaskDefn[i];
                    t.m_MyQuest = this;
                    m_QuestTasks.Add(t);

                    break;

                case eQuestTaskTypes.CHAR_LVL_UP:
                    t = new TaskCharLevelUp();
                    t.m_TaskDefn = m_QuestDefn.m_QuestTaskDefn[i];
                    t.m_MyQuest = this;
                    m_QuestTasks.Add(t);

                    break;

                case eQuestTaskTypes.CHAR_RANK_UP:
                    t = new TaskCharRankUp();
                    t.m_TaskDefn = m_QuestDefn.m_QuestTaskDefn[i];
                    t.m_MyQuest = this;
                    m_QuestTasks.Add(t);

                    break;

                case eQuestTaskTypes.OPEN_LOOTCASE:
                    t = new TaskOpenLootCase();
                    t.m_TaskDefn = m_QuestDefn.m_QuestTaskDefn[i];
                    t.m_MyQuest = this;
                    m_QuestTasks.Add(t);

                    break;

                case eQuestTaskTypes.USE_ITEM:
                    t = new TaskUseItem();
                    t.m_TaskDefn = m_QuestDefn.m_QuestTaskDefn[i];
                    t.m_MyQuest = this;
                    m_QuestTasks.Add(t);

                    break;

                case eQuestTaskTypes.OVERDRIVE_CHAR:
                    t = new TaskOverDriveChar();
                    t.m_TaskDefn = m_QuestDefn.m_QuestTaskDefn[i];
                    t.m_MyQuest = this;
                    m_QuestTasks.Add(t);

                    break;

                case eQuestTaskTypes.GIFT_ITEM:
                    t = new TaskGiftItem();
                    t.m_TaskDefn = m_QuestDefn.m_QuestTaskDefn[i];
                    t.m_MyQuest = this;
                    m_QuestTasks.Add(t);

                    break;

                case eQuestTaskTypes.EPISODE_COMPLETION:
                    t = new TaskEpisodeCompletion();
                    t.m_TaskDefn = m_QuestDefn.m_QuestTaskDefn[i];
                    t.m_MyQuest = this;
                    m_QuestTasks.Add(t);

                    break;

                case eQuestTaskTypes.PERFORM_SPECIALS:
                    t = new TaskPerformSpecials();
                    t.m_TaskDefn = m_QuestDefn.m_QuestTaskDefn[i];
                    t.m_MyQuest = this;
                    m_QuestTasks.Add(t);

                    break;

                case eQuestTaskTypes.INFLICT_DAMAGE:
                    t = new TaskInflictDamage();
                    t.m_TaskDefn = m_QuestDefn.m_QuestTaskDefn[i];
                    t.m_MyQuest = this;
                    m_QuestTasks.Add(t);

                    break;

                default:
                    t.m_TaskDefn = m_QuestDefn.m_QuestTaskDefn[i];
                    t.m_MyQuest = this;
                    m_QuestTasks.Add(t);

                    break;
            }
        }
    }

    public void RegisterQuestCallbacks()
    {
        Debug.Log("Quest : registering callbacks for " + m_eventData.league.name);
        // Removing before adding means calling this after Initialize leaves a single subscription
        // of each handler, so one server event runs each handler once.
        BriviTecMultiplayer.OnSendSessionSuccessEvent -= OnSendSessionSuccessEvent;
        BriviTecMultiplayer.OnSendSessionFailureEvent -= OnSendSessionFailureEvent;
        BriviTecMultiplayer.OnUpdateExistingEventsDataSuccessEvent -= OnUpdateProgressSuccessEvent;
        BriviTecMultiplayer.OnSendSessionSuccessEvent += OnSendSessionSuccessEvent;
        BriviTecMultiplayer.OnSendSessionFailureEvent += OnSendSessionFailureEvent;
        BriviTecMultiplayer.OnUpdateExistingEventsDataSuccessEvent += OnUpdateProgressSuccessEvent;
        for (int i = 0; i < m_QuestTasks.Count; i++)
        {
            m_QuestTasks[i].RegisterTaskCallbacks();
        }
    }

    public void DeRegisterTaskCallbacksOnExpiry()
    {
        // Detaches the quest's server handlers and each task's handlers, after which task
        // completions no longer reach this quest.
        BriviTecMultiplayer.OnSendSessionSuccessEvent -= OnSendSessionSuccessEvent;
        BriviTecMultiplayer.OnSendSessionFailureEvent -= OnSendSessionFailureEvent;
        BriviTecMultiplayer.OnUpdateExistingEventsDataSuccessEvent -= OnUpdateProgressSuccessEvent;
        for (int i = 0; i < m_QuestTasks.Count; i++)
        {
            m_QuestTasks[i].DeRegisterTaskCallbacks();
        }
    }

    //------------------------------------------------------
    /// <summary>
    /// Updates the local quest score on task complete.
    /// </summary>
    /// <param name="a_ScorePerTask">A score per task.</param>
    /// <param name="a_Iterations">A iterations.</param>
    public void UpdateLocalQuestScoreOnTaskComplete(int a_ScorePerTask, int a_Iterations)
    {
        // Score only accrues while the event is in the Started state; otherwise the call has no
        // effect.
        if (m_eventData != null && m_eventData.Status == BriviTecMultiplayer.RG_LeagueStatus.Started)
        {
            // When the check is switched on (value exactly 1) and the event has a positive
            // MaxDeltaScore, a per-task score above it is discarded entirely. For example, with
            // MaxDeltaScore 50 a task worth 80 adds nothing, while a task worth 30 done 3 times
            // adds 90, because the cap is compared per task and not against the product.
            if (GameManager.Instance.QuestManager.MaxDeltaScoreCheckActive == 1
                && a_ScorePerTask > m_eventData.MaxDeltaScore
                && m_eventData.MaxDeltaScore > 0)
            {
                a_ScorePerTask = 0;
                return;
            }
            m_eventData.ThisQuestProgress.m_QuestScore += (a_ScorePerTask * a_Iterations);
            // Reports the new running total, not the increment, under a key built from the league
            // id.
            if(RGGameOfWhalesManager.IsGameOfWhalesEnable)
            {
                RGGameOfWhalesManager.SendUserEventData("Quest_" + m_eventData.league.id, m_eventData.ThisQuestProgress.m_QuestScore.ToString());
            }
        }
    }

    /// <summary>
    /// Used for guests and after a successful session send. It pushes the local score only when it
    /// is higher than the score the event already holds, so a lower or equal local score sends
    /// nothing.
    /// </summary>
    void UpdateEventProgress()
    {
        if (AsyncGameManager.GetInstance != null)
        {
            if (m_eventData != null
                && m_eventData.Status == BriviTecMultiplayer.RG_LeagueStatus.Started
                && m_eventData.league.bIsSessionBased
                && m_eventData.ThisQuestProgress.m_QuestScore > m_eventData.Score)
            {
                m_eventData.UpdateProgress(m_eventData.milestoneRank, m_eventData.ThisQuestProgress.m_QuestScore);
                Debug.Log("Quest : Update Progress Called " + m_eventData.league.name + " | " + m_eventData.ThisQuestProgress.m_QuestScore);
            }
        }
    }

    void OnUpdateProgressSuccessEvent(Dictionary<string, string> existingEventsData, string tag)
    {
        // All Quest instances subscribe to the same static events, so the tag is resolved to an
        // event and compared by league id to make sure only the matching quest reacts.
        if (!string.IsNullOrEmpty(tag))
        {
            EventData tempEvent = GameManager.Instance.EventManager.GetEventWRTLeagueID(tag);
            if (tempEvent != null && m_eventData != null && m_eventData.league.id == tempEvent.league.id)
            {
                // Non-guests clear the score flag in OnSendSessionSuccessEvent instead. Guests
                // never send a session, so their score flag is cleared here.
                if (AsyncGameManager.GetInstance != null && AsyncGameManager.GetInstance.IsGuest)
                {
                    m_isScoreUpdated = false;
                }
                m_isQuestProgress = false;
                // Records the current score as the last value the server accepted.
                m_eventData.ThisQuestProgress.m_QuestScorePrev = m_eventData.ThisQuestProgress.m_QuestScore;
                Debug.Log("Quest : On Update Progress Success Event " + tag);
            }
        }
    }

    public void SaveProgress()
    {
        if (AsyncGameManager.GetInstance != null)
        {
            if (m_eventData != null
                && m_eventData.Status == BriviTecMultiplayer.RG_LeagueStatus.Started
                && m_eventData.league.bIsSessionBased)
            {
                m_eventData.SaveProgress(null);
            }
        }
    }

    /// <summary>
    /// The default of -1 acts as a marker meaning "compute the delta from local and server scores".
    /// Nothing happens unless the event is Started and session-based and the local score is above
    /// zero.
    /// </summary>
    public void UpdateProgressForQuestOnPBServer(double _deltaScore = -1)
    {
        if (AsyncGameManager.GetInstance != null)
        {
            if (m_eventData != null
                && m_eventData.Status == BriviTecMultiplayer.RG_LeagueStatus.Started
                && m_eventData.league.bIsSessionBased
                && m_eventData.ThisQuestProgress.m_QuestScore > 0)
            {
                if (AsyncGameManager.GetInstance.IsNoTGuest)
                {
                    // An opponent is selected before CurrentSession is read, so the session filled
                    // in below belongs to this league.
                    BriviTecMultiplayer.Instance.SelectOpponent(GameManager.DummyOpponent, m_eventData.league);
                    RG_Session session = BriviTecMultiplayer.Instance.CurrentSession;
                    // The delta is the local score minus the server score, with a negative server
                    // score counted as 0. For example, local 120 and server 100 give 20, which is
                    // sent as from_score with a Win result.
                    if (_deltaScore == -1)
                    {
                        double deltaScore = m_eventData.ThisQuestProgress.m_QuestScore - (m_eventData.Score > 0 ? m_eventData.Score : 0);
                        _deltaScore = deltaScore;
                    }
                    if (session != null && _deltaScore > 0)
                    {
                        session.gameType = m_eventData.mode.ToString();
                        session.result = BriviTecMultiplayer.RG_Result_Type.Win;
                        session.from_score = _deltaScore;
                        session.to_score = 0;
                        // When the game-wide setting is exactly 1, the session is flagged as
                        // temporary before sending.
                        if (GameManager.Instance.PBTempSessionEnabled == 1)
                        {
                            session.bTempSession = true;
                        }
                        BriviTecMultiplayer.Instance.SendSession(session, m_eventData.league.id);
                        Debug.Log("Quest : Send Session Called " + m_eventData.league.name + " Score submit to server = " + _deltaScore);
                    }

                    // A delta below -1 is sent as a negative correction. For example, local 80 and
                    // server 100 give -20. A delta in the range -1 to 0 inclusive sends nothing at
                    // all.
                    if (session != null && _deltaScore < -1)
                    {
                        session.gameType = m_eventData.mode.ToString();
                        session.result = BriviTecMultiplayer.RG_Result_Type.Win;
                        session.from_score = _deltaScore;
                        session.to_score = 0;
                        if (GameManager.Instance.PBTempSessionEnabled == 1)
                        {
                            session.bTempSession = true;
                        }
                        BriviTecMultiplayer.Instance.SendSession(session, m_eventData.league.id);
                        Debug.Log("Quest : Send Session Called " + m_eventData.league.name + " Score submit to server for LB score Correction = " + _deltaScore);
                    }
                }
                else
                {
                    // Guests skip sessions and push event progress directly.
                    UpdateEventProgress();
                }
            }
        }
    }

    void OnSendSessionSuccessEvent(RG_Session session, int index, string tag)
    {
        if (!string.IsNullOrEmpty(tag))
        {
            EventData tempEvent = GameManager.Instance.EventManager.GetEventWRTLeagueID(tag);
            if (tempEvent != null && m_eventData != null && m_eventData.league.id == tempEvent.league.id)
            {
                // Once the session is accepted, the score flag is cleared and the event progress
                // update follows, so the two server calls run in that order.
                m_isScoreUpdated = false;
                Debug.Log("Quest : On Send Session Success Event " + tag);
                UpdateEventProgress();
            }
        }
    }

    void OnSendSessionFailureEvent(int errCode, string errStr, string tag)
    {
        if (!string.IsNullOrEmpty(tag))
        {
            EventData tempEvent = GameManager.Instance.EventManager.GetEventWRTLeagueID(tag);
            if (tempEvent != null && m_eventData != null && m_eventData.league.id == tempEvent.league.id)
            {
                // Only logs, so both flags remain set and IsDirty stays true. The quest is
                // therefore picked up again by the next fight-end update.
                Debug.Log("QUEST NEW : On Send Session Failure Event" + tag + " Error Code = " + errCode + " Error String = " + errStr);
            }
        }
    }

    public int GetQuestTaskCompletionCount()
    {
        int tempCount = 0;
        // Counts tasks completed at least once, not total completions. For example, counts 0, 2
        // and 1 give 2.
        for (int i = 0; i < m_QuestTasks.Count; i++)
        {
            if (m_QuestTasks[i].m_iTaskCompletionCount >= 1)
            {
                tempCount++;
            }
        }
        return tempCount;
    }
}
