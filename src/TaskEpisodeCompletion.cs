/*
 * A quest task that counts completed episodes, either of any game mode or of one mode only, and
 * completes each time the count reaches the target in m_intParam1. The callback methods subscribe
 * EpisodeCompleted to the quest callback system. Each counted episode either completes the task
 * and resets the counter or reports progress, and both paths send an analytics event. Pack and
 * LoadData store the counter and the completion count as one separator-joined string.
 */
using UnityEngine;
using System;

public class TaskEpisodeCompletion : TaskBase {
	int m_iEpisodeCount;

	public TaskEpisodeCompletion()
	{
	}

	public override string TaskDescription
	{
		get {
			// NONE and MAX in m_EnumParam1 mean any mode, matching the filter in EpisodeCompleted.
			if(m_TaskDefn.m_EnumParam1 == (int)eGameMode.MAX
			   || m_TaskDefn.m_EnumParam1 == (int)eGameMode.NONE)
			{
				return string.Format(I2.Loc.ScriptLocalization.Get("k_QUEST_COMPLETE_EPISODE_1"));
			}
			else
			{
				return string.Format(I2.Loc.ScriptLocalization.Get("k_QUEST_COMPLETE_EPISODE_2"), GameVariables.GetModeName((eGameMode)m_TaskDefn.m_EnumParam1));
			}
		}
	}

	public override string TaskProgress {
		get
		{
			// Once the task has completed at least once, the completion count is shown first
			// inside color tags, before current/target.
			if (m_iTaskCompletionCount > 0)
			{
				return string.Format("[00FF00]{0}[FFFFFF] - {1}/{2}", m_iTaskCompletionCount, m_iEpisodeCount, m_TaskDefn.m_intParam1);
			}
			else
			{
				return string.Format("{0}/{1}", m_iEpisodeCount, m_TaskDefn.m_intParam1);
			}
		}
	}

	~TaskEpisodeCompletion()
	{
	}

	override public void RegisterTaskCallbacks()
	{
		base.RegisterTaskCallbacks();
		GameManager.Instance.QuestCallbackSystem.m_onEpisodeComplete += EpisodeCompleted;
	}

	override public void DeRegisterTaskCallbacks()
	{
		base.DeRegisterTaskCallbacks();
		GameManager.Instance.QuestCallbackSystem.m_onEpisodeComplete -= EpisodeCompleted;
	}

	override public void TaskCompleted(int _TaskIterations)
	{
		base.TaskCompleted (_TaskIterations);
	}
	override public void TaskProgressed()
	{
		base.TaskProgressed ();
	}

	/// <summary>
	/// Counts the episode only when the mode filter passes; the same NONE/MAX wildcard rule as
	/// TaskDescription applies.
	/// </summary>
	void EpisodeCompleted(eGameMode a_eMode)
	{
		bool l_bIsValid = false;
		if(m_TaskDefn.m_EnumParam1 == (int)eGameMode.NONE
		   || m_TaskDefn.m_EnumParam1 == (int)eGameMode.MAX)
		{
			l_bIsValid = true;
		}
		else if(m_TaskDefn.m_EnumParam1 == (int)a_eMode)
		{
			l_bIsValid = true;
		}

		if(l_bIsValid)
		{
			m_iEpisodeCount++;

			// Example: with a target of 3, the counter goes from 2 to 3 and the task completes one
			// iteration. The analytics call reads the counter before it is reset to 0, so a
			// completion reports at least 100 percent.
			if(m_iEpisodeCount >= m_TaskDefn.m_intParam1)
			{
				TaskCompleted(1);
				RGA.OnQuest_Sub_Task ("Solo", m_MyQuest.m_eventData.league.id, m_TaskDefn.m_eTaskType.ToString(), TaskDescription, string.Empty, (((float)m_iEpisodeCount / (float)m_TaskDefn.m_intParam1) * 100f).ToString(), m_TaskDefn.m_RwdPoints.ToString(), m_MyQuest.m_eventData.ThisQuestProgress.m_QuestScore.ToString(), "Complete");
				m_iEpisodeCount = 0;
			}
			else
			{
				// Below the target the player is notified and the base progress hook runs, then
				// analytics records zero reward points.
				PanelNotification.AddMessage(this, false);
				TaskProgressed();
				RGA.OnQuest_Sub_Task ("Solo", m_MyQuest.m_eventData.league.id, m_TaskDefn.m_eTaskType.ToString(), TaskDescription, string.Empty, (((float)m_iEpisodeCount / (float)m_TaskDefn.m_intParam1) * 100f).ToString(), "0", m_MyQuest.m_eventData.ThisQuestProgress.m_QuestScore.ToString(), "InComplete");
			}
		}
	}

	public override string Pack()
	{
		return Convert.ToString(m_iEpisodeCount) + m_Sep1 + Convert.ToString(m_iTaskCompletionCount);
	}

	/// <summary>
	/// Expects the counter and then the completion count, joined by m_Sep1. A missing or blank
	/// second field leaves m_iTaskCompletionCount unchanged, while an empty or non-numeric first
	/// field makes Convert.ToInt32 throw.
	/// </summary>
	public override void LoadData(string _data)
	{
		string[] l_lstResults = _data.Trim().Split((new string[]{m_Sep1}), StringSplitOptions.None);
		m_iEpisodeCount = Convert.ToInt32(l_lstResults[0].Trim());

		if(l_lstResults.Length > 1 && !string.IsNullOrEmpty(l_lstResults[1].Trim()))
			m_iTaskCompletionCount = Convert.ToInt32(l_lstResults[1].Trim());

		Debug.Log("Quest Task : " + m_TaskDefn.m_eTaskType.ToString() + " | Data = " + _data + " | Episode Count = " + m_iEpisodeCount + " | Completion Count = " + m_iTaskCompletionCount);
	}
}
