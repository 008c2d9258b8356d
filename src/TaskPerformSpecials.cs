/*
 * A quest task that counts performed specials matching a card tier and a reversal flag, completing
 * each time the count reaches m_intParam1. OnSpecialDone is subscribed through the callback
 * methods and filters each event. It then either completes the task and resets the counter or
 * reports progress, sending an analytics event either way. TaskDescription chooses among four
 * localization keys from the same parameters, and Pack and LoadData persist the counter with the
 * completion count.
 */
using UnityEngine;
using System;

public class TaskPerformSpecials : TaskBase {
	int m_SpecialCount;

	public TaskPerformSpecials()
	{
		m_SpecialCount = 0;
	}

	public override string TaskDescription
	{
		get {
			// m_BoolParam1 selects the reversal wording; the NONE, MAX and BASIC tiers share the
			// generic text, which has no tier name.
			if(m_TaskDefn.m_BoolParam1)
			{
				if(m_TaskDefn.m_EnumParam1 == (int)eCardTier.NONE
				   || m_TaskDefn.m_EnumParam1 == (int)eCardTier.MAX
				   || m_TaskDefn.m_EnumParam1 == (int)eCardTier.BASIC)
				{
					return string.Format(I2.Loc.ScriptLocalization.Get("k_QUEST_PERFORM_REVERSAL_1"), m_TaskDefn.m_intParam1);
				}
				else
				{
					return string.Format(I2.Loc.ScriptLocalization.Get("k_QUEST_PERFORM_REVERSAL_2"), m_TaskDefn.m_intParam1, GetLocalizedSpType((eCardTier)m_TaskDefn.m_EnumParam1));
				}
			}
			else
			{
				if(m_TaskDefn.m_EnumParam1 == (int)eCardTier.NONE
				   || m_TaskDefn.m_EnumParam1 == (int)eCardTier.MAX
				   || m_TaskDefn.m_EnumParam1 == (int)eCardTier.BASIC)
				{
					return string.Format(I2.Loc.ScriptLocalization.Get("k_QUEST_PERFORM_SPECIAL_1"), m_TaskDefn.m_intParam1);
				}
				else
				{
					return string.Format(I2.Loc.ScriptLocalization.Get("k_QUEST_PERFORM_SPECIAL_2"), m_TaskDefn.m_intParam1, GetLocalizedSpType((eCardTier)m_TaskDefn.m_EnumParam1));
				}
			}
		}
	}

	public override string TaskProgress {
		get
		{
			if (m_iTaskCompletionCount > 0)
			{
				return string.Format("[00FF00]{0}[FFFFFF] - {1}/{2}", m_iTaskCompletionCount, m_SpecialCount, m_TaskDefn.m_intParam1);
			}
			else
			{
				return string.Format("{0}/{1}", m_SpecialCount, m_TaskDefn.m_intParam1);
			}
		}
	}

	~TaskPerformSpecials()
	{
	}

	override public void RegisterTaskCallbacks()
	{
		base.RegisterTaskCallbacks();
		GameManager.Instance.QuestCallbackSystem.m_OnSpecialDone += OnSpecialDone;
	}

	override public void DeRegisterTaskCallbacks()
	{
		base.DeRegisterTaskCallbacks();
		GameManager.Instance.QuestCallbackSystem.m_OnSpecialDone -= OnSpecialDone;
	}

	override public void TaskCompleted(int _TaskIterations)
	{
		base.TaskCompleted (_TaskIterations);
	}
	override public void TaskProgressed()
	{
		base.TaskProgressed ();
	}

	void OnSpecialDone(eCardTier a_tier, bool a_Reversal)
	{
		bool l_bIsValidTier = false;
		bool l_bIsValidReversal = false;
		// Only NONE and MAX act as wildcards here, so a BASIC task counts only BASIC-tier specials
		// even though its description names no tier.
		if(m_TaskDefn.m_EnumParam1 == (int)eCardTier.NONE
		   || m_TaskDefn.m_EnumParam1 == (int)eCardTier.MAX)
		{
			l_bIsValidTier = true;
		}
		else if(m_TaskDefn.m_EnumParam1 == (int)a_tier)
		{
			l_bIsValidTier = true;
		}

		// The reversal flag must match exactly, so a task with m_BoolParam1 false ignores
		// reversals and one with true counts only reversals.
		l_bIsValidReversal = (m_TaskDefn.m_BoolParam1 == a_Reversal);

		if(l_bIsValidTier && l_bIsValidReversal)
		{
			m_SpecialCount++;

			// The counter rises by one per event, so at most one iteration completes each time; it
			// resets to zero after the analytics call has read it.
			if(m_SpecialCount >= m_TaskDefn.m_intParam1)
			{
				TaskCompleted(1);
				RGA.OnQuest_Sub_Task ("Solo", m_MyQuest.m_eventData.league.id, m_TaskDefn.m_eTaskType.ToString(), TaskDescription, string.Empty, (((float)m_SpecialCount / (float)m_TaskDefn.m_intParam1) * 100f).ToString(), m_TaskDefn.m_RwdPoints.ToString(), m_MyQuest.m_eventData.ThisQuestProgress.m_QuestScore.ToString(), "Complete");
				m_SpecialCount = 0;
			}
			else
			{
				PanelNotification.AddMessage(this, false);
				TaskProgressed();
				RGA.OnQuest_Sub_Task ("Solo", m_MyQuest.m_eventData.league.id, m_TaskDefn.m_eTaskType.ToString(), TaskDescription, string.Empty, (((float)m_SpecialCount / (float)m_TaskDefn.m_intParam1) * 100f).ToString(), "0", m_MyQuest.m_eventData.ThisQuestProgress.m_QuestScore.ToString(), "InComplete");
			}
		}
	}

	/// <summary>
	/// Maps the four SP tiers to localized names; any other tier falls back to the unlocalized
	/// literal Special.
	/// </summary>
	string GetLocalizedSpType(eCardTier _tier)
	{
		string l_strType = "Special";
		switch(_tier)
		{
		case eCardTier.SP_CHARGE:
			l_strType = I2.Loc.ScriptLocalization.Get("k_QUEST_CHARGE_SPECIAL");
			break;
		case eCardTier.SP_SHARED:
			l_strType = I2.Loc.ScriptLocalization.Get("k_QUEST_SHARED_SPECIAL");
			break;
		case eCardTier.SP_SIGNATURE:
			l_strType = I2.Loc.ScriptLocalization.Get("k_QUEST_SIGNATURE_SPECIAL");
			break;
		case eCardTier.SP_SUPER:
			l_strType = I2.Loc.ScriptLocalization.Get("k_QUEST_SUPER_SPECIAL");
			break;
		default:
			break;
		}
		return l_strType;
	}

	public override string Pack()
	{
		return Convert.ToString(m_SpecialCount) + m_Sep1 + Convert.ToString(m_iTaskCompletionCount);
	}

	/// <summary>
	/// Uses the same format as Pack: the counter, m_Sep1, then the completion count. A missing or
	/// blank second field leaves the completion count as it was.
	/// </summary>
	public override void LoadData(string _data)
	{
		string[] l_lstResults = _data.Trim().Split((new string[]{m_Sep1}), StringSplitOptions.None);
		m_SpecialCount = Convert.ToInt32(l_lstResults[0].Trim());

		if(l_lstResults.Length > 1 && !string.IsNullOrEmpty(l_lstResults[1].Trim()))
			m_iTaskCompletionCount = Convert.ToInt32(l_lstResults[1].Trim());

		Debug.Log("Quest Task : " + m_TaskDefn.m_eTaskType.ToString() + " | Data = " + _data + " | Special Count = " + m_SpecialCount + " | Completion Count = " + m_iTaskCompletionCount);
	}
}
