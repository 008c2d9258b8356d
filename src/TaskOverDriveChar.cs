/*
 * A quest task that counts owned characters with an OverDrive level of at least 1. It can filter
 * them by character color (m_EnumParam1) and by rarity (m_EnumParam2). Rather than counting
 * events, OnCharAdded recounts the whole roster whenever a character is added and compares that
 * count with the progress already recorded, which is completions times the target plus the carried
 * remainder. Only a higher live count moves the task forward, so losing characters never takes
 * progress back. The remainder and the completion count persist through Pack and LoadData.
 */
using UnityEngine;
using System;
using System.Linq;

public class TaskOverDriveChar : TaskBase {
	/// <summary>
	/// Remainder toward the next completion; after OnCharAdded sets it, it is below m_intParam1.
	/// </summary>
	public int m_iODCount;

	public TaskOverDriveChar()
	{
	}

	public override string TaskProgress {
		get {
            if(m_iTaskCompletionCount > 0)
            {
                return string.Format("[00FF00]{0}[FFFFFF] - {1}/{2}",m_iTaskCompletionCount, m_iODCount,m_TaskDefn.m_intParam1);
            }
            else
            {
                return string.Format("{0}/{1}",m_iODCount,m_TaskDefn.m_intParam1);
            }
		}
	}

	public override string TaskDescription
	{
		get {
			// TRANSPERENT or MAX for color and NONE or MAX for rarity mean no filter; the four
			// combinations choose among four localization keys.
			eCharacterColors l_eClass = (eCharacterColors)m_TaskDefn.m_EnumParam1;
			eRarity l_eRarity = (eRarity)m_TaskDefn.m_EnumParam2;

			if(l_eClass != eCharacterColors.TRANSPERENT && l_eClass != eCharacterColors.MAX)
			{
				if(l_eRarity != eRarity.NONE && l_eRarity != eRarity.MAX)
				{
					return string.Format(I2.Loc.ScriptLocalization.Get("k_QUEST_OVERDRIVE_1"), 
					                     GameVariables.GetRarityName(l_eRarity),
					                     GameVariables.GetClassName(l_eClass));
				}
				else
				{

					return string.Format(I2.Loc.ScriptLocalization.Get("k_QUEST_OVERDRIVE_2"),
					                     GameVariables.GetClassName(l_eClass));
				}
			}
			else
			{
				if(l_eRarity != eRarity.NONE && l_eRarity != eRarity.MAX)
				{
					return string.Format(I2.Loc.ScriptLocalization.Get("k_QUEST_OVERDRIVE_3"),GameVariables.GetRarityName(l_eRarity));
				}
				else
				{
					return I2.Loc.ScriptLocalization.Get("k_QUEST_OVERDRIVE_4");
				}
			}

		}
	}

	~TaskOverDriveChar()
	{
	}

	override public void RegisterTaskCallbacks()
	{
		base.RegisterTaskCallbacks();
		GameManager.Instance.QuestCallbackSystem.m_OnCharAdded += OnCharAdded;
	}

	override public void DeRegisterTaskCallbacks()
	{
		base.DeRegisterTaskCallbacks();
		GameManager.Instance.QuestCallbackSystem.m_OnCharAdded -= OnCharAdded;
	}

	override public void TaskCompleted(int _TaskIterations)
	{
		base.TaskCompleted (_TaskIterations);
	}
	override public void TaskProgressed()
	{
		base.TaskProgressed ();
	}

	void OnCharAdded()
	{
		// Copies the owned-character values into a list so FindAll can filter them.
		var l_CharList = GameManager.Instance.MyPlayerData.OwnedCharacters.Values.ToList();
		int l_iOverDrivedCharCount = 0;
		// The four branches apply the same filter rules as TaskDescription: color is checked
		// against Character.CharacterColor and rarity against CharacterRarity, each only when that
		// filter is set.
		if(m_TaskDefn.m_EnumParam1 == (int)eCharacterColors.MAX 
		   || m_TaskDefn.m_EnumParam1 == (int)eCharacterColors.TRANSPERENT)
		{
			if(m_TaskDefn.m_EnumParam2 == (int)eRarity.MAX
			   || m_TaskDefn.m_EnumParam2 ==  (int)eRarity.NONE)
			{
				l_iOverDrivedCharCount =
					l_CharList.FindAll(x => (int)x.Character.OverDriveLevel >= 1)
						.Count;
			}
			else
			{
				l_iOverDrivedCharCount = 
					l_CharList.FindAll(x => (int)x.CharacterRarity == m_TaskDefn.m_EnumParam2 &&
					                   (int)x.Character.OverDriveLevel >= 1)
						.Count;
			}
		}
		else
		{
			if(m_TaskDefn.m_EnumParam2 == (int)eRarity.MAX
			   || m_TaskDefn.m_EnumParam2 ==  (int)eRarity.NONE)
			{
				l_iOverDrivedCharCount =
					l_CharList.FindAll(x => (int)x.Character.CharacterColor == m_TaskDefn.m_EnumParam1 &&
					                   (int)x.Character.OverDriveLevel >= 1)
						.Count;
			}
			else
			{
				l_iOverDrivedCharCount = 
					l_CharList.FindAll(x => (int)x.Character.CharacterColor == m_TaskDefn.m_EnumParam1 &&
					                   (int)x.CharacterRarity == m_TaskDefn.m_EnumParam2 &&
					                   (int)x.Character.OverDriveLevel >= 1)
						.Count;
			}
		}

		// This is the progress recorded so far; nothing happens unless the live count is above it.
		int l_iCurrentOdCount = (m_iTaskCompletionCount * m_TaskDefn.m_intParam1) + m_iODCount;
		if (l_iOverDrivedCharCount > 0 &&  l_iOverDrivedCharCount > l_iCurrentOdCount)
		{
			// The live total, less the amount already completed, replaces the carried progress.
			// Completions are then taken only from the part not yet completed.
			m_iODCount = l_iOverDrivedCharCount - (m_iTaskCompletionCount * m_TaskDefn.m_intParam1);
			// Example: with a target of 3, one completion and a remainder of 1 give a recorded
			// total of 4. A live count of 8 then sets the remainder to 8 - 3 = 5, which yields one
			// iteration and a new remainder of 2. m_intParam1 must be positive, because zero makes
			// the division throw.
			int l_iTaskIterations = m_iODCount / m_TaskDefn.m_intParam1;
			m_iODCount = m_iODCount % m_TaskDefn.m_intParam1;

            if(l_iTaskIterations > 0)
            {
                TaskCompleted(l_iTaskIterations);
                // The percentage comes from the remainder after the modulo, so a completion is
                // reported below 100 percent.
                RGA.OnQuest_Sub_Task ("Solo", m_MyQuest.m_eventData.league.id, m_TaskDefn.m_eTaskType.ToString(), TaskDescription, string.Empty, (((float)m_iODCount/ (float)m_TaskDefn.m_intParam1)*100f).ToString(), m_TaskDefn.m_RwdPoints.ToString(), m_MyQuest.m_eventData.ThisQuestProgress.m_QuestScore.ToString(), "Complete");
            }
            else
            {
                PanelNotification.AddMessage(this, false);
                TaskProgressed();
                RGA.OnQuest_Sub_Task ("Solo", m_MyQuest.m_eventData.league.id, m_TaskDefn.m_eTaskType.ToString(), TaskDescription, string.Empty, (((float)m_iODCount / (float)m_TaskDefn.m_intParam1) * 100f).ToString(), "0", m_MyQuest.m_eventData.ThisQuestProgress.m_QuestScore.ToString(), "InComplete");
            }
		}
	}

	public override string Pack()
	{
		return Convert.ToString(m_iODCount) + m_Sep1 + Convert.ToString(m_iTaskCompletionCount);
	}

	public override void LoadData(string _data)
	{
		string[] l_lstResults = _data.Trim().Split((new string[]{m_Sep1}), StringSplitOptions.None);
		// Reads the remainder and the optional completion count split by m_Sep1; a blank or
		// missing second field keeps the completion count as it was.
		m_iODCount = Convert.ToInt32(l_lstResults[0].Trim());

        if(l_lstResults.Length > 1 && !string.IsNullOrEmpty(l_lstResults[1].Trim()))
            m_iTaskCompletionCount = Convert.ToInt32(l_lstResults[1].Trim());

		Debug.Log("Quest Task : " + m_TaskDefn.m_eTaskType.ToString() + " | Data = " + _data + " | OD Count = " + m_iODCount+ " | Completion Count = "+m_iTaskCompletionCount);
	}
}
