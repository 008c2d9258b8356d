/*
 * A quest task that sums the damage reported through m_OnDamageDone and completes once the running
 * total reaches m_floatParam1. The total and the completion count are saved with Pack. LoadData
 * restores them after first passing the string to TaskBase.LoadData.
 */
using UnityEngine;
using System;

public class TaskInflictDamage : TaskBase {
	float m_DamageInflicted;

	public TaskInflictDamage()
	{
	}

	public override string TaskDescription
	{
		get {
			return string.Format(I2.Loc.ScriptLocalization.Get("k_QUEST_PERFORM_DAMAGE_1"), m_TaskDefn.m_floatParam1);
		}
	}

	/// <summary>
	/// Damage is floored for display, so 99.7 of a 100 target shows as 99/100.
	/// </summary>
	public override string TaskProgress {
		get
		{
			if (m_iTaskCompletionCount > 0)
			{
				return string.Format("[00FF00]{0}[FFFFFF] - {1}/{2}", m_iTaskCompletionCount, Mathf.FloorToInt(m_DamageInflicted), m_TaskDefn.m_floatParam1);
			}
			else
			{
				return string.Format("{0}/{1}", Mathf.FloorToInt(m_DamageInflicted), m_TaskDefn.m_floatParam1);
			}
		}
	}

	~TaskInflictDamage()
	{
	}

	override public void RegisterTaskCallbacks()
	{
		base.RegisterTaskCallbacks();
		GameManager.Instance.QuestCallbackSystem.m_OnDamageDone += OnDamageDone;
	}

	override public void DeRegisterTaskCallbacks()
	{
		base.DeRegisterTaskCallbacks();
		GameManager.Instance.QuestCallbackSystem.m_OnDamageDone -= OnDamageDone;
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
	/// Crossing the target completes a single iteration and resets the total to zero, which
	/// discards any overshoot: with a target of 1000, a total of 950 plus 200 gives one completion
	/// and carries nothing forward. Below the target only the notification and the progress hook
	/// run, with no analytics event.
	/// </summary>
	void OnDamageDone(float a_damage)
	{
		m_DamageInflicted += a_damage;

		if(m_DamageInflicted >= m_TaskDefn.m_floatParam1)
		{
			TaskCompleted(1);
			RGA.OnQuest_Sub_Task ("Solo", m_MyQuest.m_eventData.league.id, m_TaskDefn.m_eTaskType.ToString(), TaskDescription, string.Empty, ((m_DamageInflicted / m_TaskDefn.m_floatParam1) * 100f).ToString(), m_TaskDefn.m_RwdPoints.ToString(), m_MyQuest.m_eventData.ThisQuestProgress.m_QuestScore.ToString(), "Complete");
			m_DamageInflicted = 0f;
		}
		else
		{
			PanelNotification.AddMessage(this, false);
			TaskProgressed();
		}
	}

	public override string Pack()
	{
		return Convert.ToString(m_DamageInflicted) + m_Sep1 + Convert.ToString(m_iTaskCompletionCount);
	}

	/// <summary>
	/// Parses the damage total with Convert.ToSingle and the optional completion count split by
	/// m_Sep1; a blank second field keeps the current completion count.
	/// </summary>
	public override void LoadData(string _data)
	{
		base.LoadData(_data);
		string[] l_lstResults = _data.Trim().Split((new string[]{m_Sep1}), StringSplitOptions.None);
		m_DamageInflicted = Convert.ToSingle(l_lstResults[0].Trim());

		if(l_lstResults.Length > 1 && !string.IsNullOrEmpty(l_lstResults[1].Trim()))
			m_iTaskCompletionCount = Convert.ToInt32(l_lstResults[1].Trim());

		Debug.Log("Quest Task : " + m_TaskDefn.m_eTaskType.ToString() + " | Data = " + _data + " | Damage Inflicted = " + m_DamageInflicted + " | Completion Count = " + m_iTaskCompletionCount);
	}
}
