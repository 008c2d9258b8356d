/*
 * A quest task that totals the quantities of items used, either of any category or of one item
 * category, and turns every full multiple of m_intParam1 into completions. ItemUsed is subscribed
 * through the callback methods. It adds each event's quantity, completes as many iterations as
 * fit, and carries the rest forward. Pack and LoadData persist that remainder together with the
 * completion count.
 */
using UnityEngine;
using System;

public class TaskUseItem : TaskBase {
	int m_iUseitemCount;

	public TaskUseItem()
	{
	}
	
	public override string TaskDescription
	{
		get {
			return string.Format(I2.Loc.ScriptLocalization.Get("k_QUEST_USE_ITEM_1"),GameVariables.GetItemCatName((eItemCategory)m_TaskDefn.m_EnumParam1));
		}
	}

    public override string TaskProgress {
        get 
        {
            if (m_iTaskCompletionCount > 0)
            {
                return string.Format("[00FF00]{0}[FFFFFF] - {1}/{2}", m_iTaskCompletionCount, m_iUseitemCount, m_TaskDefn.m_intParam1);
            }
            else
            {
                return string.Format("{0}/{1}", m_iUseitemCount, m_TaskDefn.m_intParam1);
            }
        }
    }

	~TaskUseItem()
	{
	}
	
	override public void RegisterTaskCallbacks()
	{
		base.RegisterTaskCallbacks();
		GameManager.Instance.QuestCallbackSystem.m_OnUseItem += ItemUsed;
	}
	
	override public void DeRegisterTaskCallbacks()
	{
		base.DeRegisterTaskCallbacks();
		GameManager.Instance.QuestCallbackSystem.m_OnUseItem -= ItemUsed;
	}

	override public void TaskCompleted(int _TaskIterations)
	{
		base.TaskCompleted (_TaskIterations);
	}
	override public void TaskProgressed()
	{
		base.TaskProgressed ();
	}
	
	void ItemUsed(eItemCategory a_eCat, int a_Qty)
	{
		bool l_bIsValid = false;
		// MAX and SELF_HEAL in m_EnumParam1 both accept every category; any other value must equal
		// the event's category.
		if(m_TaskDefn.m_EnumParam1 == (int)eItemCategory.MAX 
		   || m_TaskDefn.m_EnumParam1 == (int)eItemCategory.SELF_HEAL)
		{
			l_bIsValid = true;
		}
		else
		{
			if(m_TaskDefn.m_EnumParam1 == (int)eItemCategory.MAX 
				|| m_TaskDefn.m_EnumParam1 == (int)eItemCategory.SELF_HEAL)
			{
				l_bIsValid = true;
			}
			else if(m_TaskDefn.m_EnumParam1 == (int)a_eCat)
			{
				l_bIsValid = true;
			}
		}

		if(l_bIsValid)
		{
			// One event can cover several targets at once: with a target of 5, a remainder of 3
			// plus a quantity of 8 gives 11, so two iterations complete and 1 carries over.
			// m_intParam1 must be positive, because zero makes the division throw.
			m_iUseitemCount += a_Qty;
			int l_iTaskIterations = m_iUseitemCount / m_TaskDefn.m_intParam1;
			m_iUseitemCount = m_iUseitemCount % m_TaskDefn.m_intParam1;

			if(l_iTaskIterations > 0)
            {
                TaskCompleted(l_iTaskIterations);
                // The percentage uses the carried remainder, so it is below 100 even on
                // completion; reward points are sent only on this path.
                RGA.OnQuest_Sub_Task ("Solo", m_MyQuest.m_eventData.league.id, m_TaskDefn.m_eTaskType.ToString(), TaskDescription, string.Empty, (((float)m_iUseitemCount / (float)m_TaskDefn.m_intParam1) * 100f).ToString(), m_TaskDefn.m_RwdPoints.ToString(), m_MyQuest.m_eventData.ThisQuestProgress.m_QuestScore.ToString(), "Complete");
            }
            else
            {
                PanelNotification.AddMessage(this, false);
                TaskProgressed();
                RGA.OnQuest_Sub_Task ("Solo", m_MyQuest.m_eventData.league.id, m_TaskDefn.m_eTaskType.ToString(), TaskDescription, string.Empty, (((float)m_iUseitemCount/ (float)m_TaskDefn.m_intParam1)*100f).ToString(), "0", m_MyQuest.m_eventData.ThisQuestProgress.m_QuestScore.ToString(), "InComplete");
            }
		}
	}

	public override string Pack()
	{
		return Convert.ToString(m_iUseitemCount) + m_Sep1 + Convert.ToString(m_iTaskCompletionCount);
	}

	/// <summary>
	/// Parses the counter and the completion count split by m_Sep1; a blank or missing second field
	/// keeps the completion count unchanged.
	/// </summary>
	public override void LoadData(string _data)
	{
		string[] l_lstResults = _data.Trim().Split((new string[]{m_Sep1}), StringSplitOptions.None);
		m_iUseitemCount = Convert.ToInt32(l_lstResults[0].Trim());

        if(l_lstResults.Length > 1 && !string.IsNullOrEmpty(l_lstResults[1].Trim()))
            m_iTaskCompletionCount = Convert.ToInt32(l_lstResults[1].Trim());

		Debug.Log("Quest Task : " + m_TaskDefn.m_eTaskType.ToString() + " | Data = " + _data + " | UseItem Count = " + m_iUseitemCount+ " | Completion Count = "+m_iTaskCompletionCount);
	}
}
