using BriviTec;
using System;
using UnityEngine;

/// <summary>
/// Base task type. Subclasses override the description, progress, callbacks, Pack and LoadData; the
/// base versions only log or return placeholders.
/// </summary>
[Serializable]
public class TaskBase
{
    public TaskDefinition m_TaskDefn;
    public int m_iTaskCompletionCount;


    [HideInInspector]
    public string m_Sep1 = ",";

    [HideInInspector]
    public Quest m_MyQuest;

    public TaskBase()
    { }

    ~TaskBase()
    { }

    public eQuestTaskTypes MyTaskType
    {
        get { return m_TaskDefn.m_eTaskType; }
    }

    // Virtual Functions. Must be overloaded for the Task for which it is to be called

    public virtual string TaskDescription
    {
        get
        {
            return "INVALID!";
        }
    }

    public virtual string TaskProgress
    {
        get
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Settting the callbacks for particular task which we want to observe.
    /// </summary>
    public virtual void RegisterTaskCallbacks()
    {
        Debug.Log("Registering Callbacks For Task " + m_TaskDefn.m_eTaskType.ToString());
    }


    /// <summary>
    /// Clearing all the Task specific Callbacks.
    /// </summary>
    public virtual void DeRegisterTaskCallbacks()
    {
    }

    public virtual void TaskCompleted(int _TaskIterations)
    {
        Debug.Log("Quest Task Base Completed " + m_TaskDefn.m_eTaskType.ToString());
        // The count goes up even when no quest is attached; only the quest's score is skipped.
        m_iTaskCompletionCount += _TaskIterations;
        if (m_MyQuest != null)
        {
            m_MyQuest.UpdateLocalQuestScoreOnTaskComplete(m_TaskDefn.m_RwdPoints, _TaskIterations);
            m_MyQuest.m_isScoreUpdated = true;
        }
        // In the menu the update is sent right away; during a fight it waits for the fight-end
        // batch, which is selected by IsDirty.
        if (GameManager.State == eGameState.MENU)
        {
            GameManager.Instance.StartCoroutine(GameManager.Instance._UpdateQuestProgressOnPBServer(m_MyQuest));
        }

        PanelNotification.AddMessage(this, true);
    }

    public virtual void TaskProgressed()
    {
        // Progress without completion only marks the quest dirty and leaves the score unchanged.
        m_MyQuest.m_isQuestProgress = true;
        if (GameManager.State == eGameState.MENU)
        {
            GameManager.Instance.StartCoroutine(GameManager.Instance._UpdateQuestProgressOnPBServer(m_MyQuest));
        }
    }
    /// <summary>
    /// Packs the task progress details for a task into a single string that will be send to the pb server side.
    /// </summary>
    /// <returns>The pack seperated by delimiters.</returns>
    public virtual string Pack()
    {
        return string.Empty;
    }


    /// <summary>
    /// Loads the progress details data from pb server into the task class object to show in UI  that happen.
    /// </summary>
    /// <param name="_data">Data from pb server.</param>
    public virtual void LoadData(string _data)
    {
        Debug.Log("Quest Task Load Data " + m_TaskDefn.m_eTaskType.ToString() + " | " + _data);
    }

    //--------------------------------------------------------------
}
