/*
 * Holds AI opponent tuning as a list of per-key records in a ScriptableObject, and reads or writes
 * that list as JSON through iCDNUnityJSON at a fixed path. Each record pairs easy and hard values
 * for most settings and maps its matrix enums to resource names. Initialize loads the JSON, then
 * indexes the records by key for GetBalanceInfo. Save and Load are also exposed in the Inspector's
 * context menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Serializable so that Unity can show and store the records inside the asset's list.
/// </summary>
[System.Serializable]
public class OpponentBalanceInfo
{
	/// <summary>
	/// GetBalanceInfo looks records up by this key, and two records with the same key make
	/// Initialize throw.
	/// </summary>
	[SOAttribute]
	public eAiBalanceInfo m_key;

	/// <summary>
	/// Debug switches carried per record; nothing in this class reads them.
	/// </summary>
	[SOAttribute] public bool m_DEBUG_displayDecisionInfo = false;
	[SOAttribute] public bool m_DEBUG_disableAllDecisions = false;
	[SOAttribute] public bool m_DEBUG_disableMakeDecisions = false;
	[SOAttribute] public bool m_DEBUG_disableCounterDecisions = false;
	[SOAttribute] public bool m_DEBUG_disableReactionDecisions = false;
		
	/// <summary>
	/// Whole-number percent. No blending between the Easy and Hard fields happens in this class.
	/// </summary>
	[SOAttribute] public int m_difficultyPercentage = 0;
	[SOAttribute] public eAICounterMatrix  m_matrixCounterEasy = 0;
	[SOAttribute] public eAICounterMatrix  m_matrixCounterHard = eAICounterMatrix.Normal_Hard;
	[SOAttribute] public eAIDecisionMatrix m_matrixDecisionEasy = 0;
	[SOAttribute] public eAIDecisionMatrix m_matrixDecisionHard = eAIDecisionMatrix.Normal_Hard;
	/// <summary>
	/// Timing and probability tuning follows as Easy and Hard pairs of floats, all defaulting to 0.
	/// </summary>
	[SOAttribute] public float m_decisionFrequencyEasy = 0.0f;
	[SOAttribute] public float m_decisionFrequencyVarianceEasy = 0.0f;
	[SOAttribute] public float m_decisionFrequencyHard = 0.0f;
	[SOAttribute] public float m_decisionFrequencyVarianceHard = 0.0f;
	[SOAttribute] public float m_counterDelayVarianceEasy = 0.0f;
	[SOAttribute] public float m_counterDelayVarianceHard = 0.0f;
	[SOAttribute] public float m_spAttemptProbabilityEasy = 0.0f;
	[SOAttribute] public float m_spAttemptProbabilityHard = 0.0f;
	[SOAttribute] public float m_spReversalProbabilityEasy = 0.0f;
	[SOAttribute] public float m_spReversalProbabilityHard = 0.0f;
	[SOAttribute] public float m_idleAfterSpecialEasy = 0.0f;
	[SOAttribute] public float m_idleAfterSpecialHard = 0.0f;
	[SOAttribute] public float m_idleAfterStartEasy = 0.0f;
	[SOAttribute] public float m_idleAfterStartHard = 0.0f;
	[SOAttribute] public float m_chargeHoldTimeEasy = 0.0f;
	[SOAttribute] public float m_chargeHoldTimeHard = 0.0f;
	[SOAttribute] public float m_blockHoldTimeEasy = 0.0f;
	[SOAttribute] public float m_blockHoldTimeHard = 0.0f;
	[SOAttribute] public float m_avoidReversalPercentEasy = 0.0f;
	[SOAttribute] public float m_avoidReversalPercentHard = 0.0f;
	[SOAttribute] public float m_spReversalPercentFullEasy = 0.0f;
	[SOAttribute] public float m_spReversalPercentFullHard = 0.0f;
	/// <summary>
	/// The two ability percentages have no Easy and Hard pair.
	/// </summary>
	[SOAttribute] public float m_abilityDecisionPercent = 0.0f;
	[SOAttribute] public float m_abilityOpportunityPercent = 0.0f;
	[SOAttribute] public float m_parryAttemptPercentEasy = 0.0f;
	[SOAttribute] public float m_parryAttemptPercentHard = 0.0f;
	[SOAttribute] public float m_percentSpamExploitCounterEasy = 0.0f;
	[SOAttribute] public float m_percentSpamExploitCounterHard = 0.0f;
	
	/// <summary>
	/// Read-only names, resolved from the enum fields on each access.
	/// </summary>
	public string matrixCounterEasy { get { return getMatrixName(m_matrixCounterEasy); } }
	public string matrixCounterHard { get { return getMatrixName(m_matrixCounterHard); } }
	public string matrixDecisionEasy { get { return getMatrixName(m_matrixDecisionEasy); } }
	public string matrixDecisionHard { get { return getMatrixName(m_matrixDecisionHard); } }

	/// <summary>
	/// Both Perfect values share one counter matrix name, and any value not listed falls back to
	/// the normal easy counter matrix.
	/// </summary>
	public string getMatrixName(eAICounterMatrix matrix)
	{
		switch (matrix)
		{
			case eAICounterMatrix.Aggro_Easy: return "ai_Aggro_CounterEasy";
			case eAICounterMatrix.Aggro_Hard: return "ai_Aggro_CounterHard";
			case eAICounterMatrix.Defensive_Easy: return "ai_Defensive_CounterEasy";
			case eAICounterMatrix.Defensive_Hard: return "ai_Defensive_CounterHard";
			case eAICounterMatrix.Normal_Easy: return "ai_Normal_CounterEasy";
			case eAICounterMatrix.Normal_Hard: return "ai_Normal_CounterHard";
			case eAICounterMatrix.Wild_Easy: return "ai_Wild_CounterEasy";
			case eAICounterMatrix.Wild_Hard: return "ai_Wild_CounterHard";
			case eAICounterMatrix.Perfect_Easy: return "ai_PerfectCounter";
			case eAICounterMatrix.Perfect_Hard: return "ai_PerfectCounter";
			case eAICounterMatrix.Test: return "ai_TestCounter";
			case eAICounterMatrix.AI_FTUE_Easy: return "ai_FTUE_CounterEasy";
			case eAICounterMatrix.AI_FTUE_Hard: return "ai_FTUE_CounterHard";
			case eAICounterMatrix.AI_FTUE_2_Easy: return "ai_FTUE_2_CounterEasy";
			case eAICounterMatrix.AI_FTUE_2_Hard: return "ai_FTUE_2_CounterHard";
			case eAICounterMatrix.AI_Class_Brawler: return "ai_Class_Brawler_Counter";
			case eAICounterMatrix.AI_Class_Wildcard: return "ai_Class_Wildcard_Counter";
			case eAICounterMatrix.AI_Class_Technician: return "ai_Class_Technician_Counter";
			case eAICounterMatrix.AI_Class_Powerhouse: return "ai_Class_Powerhouse_Counter";
			case eAICounterMatrix.AI_Class_HighFlyer: return "ai_Class_HighFlyer_Counter";
			case eAICounterMatrix.AI_Class_Showman: return "ai_Class_Showman_Counter";
			default: return "ai_Normal_CounterEasy";
		}
	}

	/// <summary>
	/// Same mapping for decision matrices, with the same shared Perfect name and the same normal
	/// easy fallback.
	/// </summary>
	public string getMatrixName(eAIDecisionMatrix matrix)
	{
		switch (matrix)
		{
			case eAIDecisionMatrix.Aggro_Easy: return "ai_Aggro_DecisionEasy";
			case eAIDecisionMatrix.Aggro_Hard: return "ai_Aggro_DecisionHard";
			case eAIDecisionMatrix.Defensive_Easy: return "ai_Defensive_DecisionEasy";
			case eAIDecisionMatrix.Defensive_Hard: return "ai_Defensive_DecisionHard";
			case eAIDecisionMatrix.Normal_Easy: return "ai_Normal_DecisionEasy";
			case eAIDecisionMatrix.Normal_Hard: return "ai_Normal_DecisionHard";
			case eAIDecisionMatrix.Wild_Easy: return "ai_Wild_DecisionEasy";
			case eAIDecisionMatrix.Wild_Hard: return "ai_Wild_DecisionHard";
			case eAIDecisionMatrix.Perfect_Easy: return "ai_PerfectDecision";
			case eAIDecisionMatrix.Perfect_Hard: return "ai_PerfectDecision";
			case eAIDecisionMatrix.Test: return "ai_TestDecision";
			case eAIDecisionMatrix.AI_FTUE_Easy: return "ai_FTUE_DecisionEasy";
			case eAIDecisionMatrix.AI_FTUE_Hard: return "ai_FTUE_DecisionHard";
			case eAIDecisionMatrix.AI_FTUE_2_Easy: return "ai_FTUE_2_DecisionEasy";
			case eAIDecisionMatrix.AI_FTUE_2_Hard: return "ai_FTUE_2_DecisionHard";
			case eAIDecisionMatrix.AI_Class_Brawler: return "ai_Class_Brawler_Decision";
			case eAIDecisionMatrix.AI_Class_Wildcard: return "ai_Class_Wildcard_Decision";
			case eAIDecisionMatrix.AI_Class_Technician: return "ai_Class_Technician_Decision";
			case eAIDecisionMatrix.AI_Class_Powerhouse: return "ai_Class_Powerhouse_Decision";
			case eAIDecisionMatrix.AI_Class_HighFlyer: return "ai_Class_HighFlyer_Decision";
			case eAIDecisionMatrix.AI_Class_Showman: return "ai_Class_Showman_Decision";
			default: return "ai_Normal_DecisionEasy";
		}
	}
}

public class OpponentBalanceManager : ScriptableObject
{
	/// <summary>
	/// The serialized list is the source data, and the Header text appears above it in the
	/// Inspector.
	/// </summary>
	[SerializeField]
	[Header("** To Export this asset to JSON for CDN Upload, select Save from Context Menu")]
	private List<OpponentBalanceInfo> m_OppBalInfoList;

	/// <summary>
	/// Private and without SerializeField, so Unity does not save this lookup, and it has to be
	/// rebuilt from the list after loading.
	/// </summary>
	private Dictionary<eAiBalanceInfo, OpponentBalanceInfo> m_infoDict;

	/// <summary>
	/// Creates empty collections. After this call Initialize will not rebuild the dictionary,
	/// because it only builds one when the field is null.
	/// </summary>
	public void Init()
	{
		m_OppBalInfoList = new List<OpponentBalanceInfo>();
		m_infoDict = new Dictionary<eAiBalanceInfo, OpponentBalanceInfo>();
	}

	/// <summary>
	/// Loads first so that the dictionary indexes the JSON records. ToDictionary throws if two
	/// records share an m_key.
	/// </summary>
	public void Initialize()
	{
		Load();

		if (m_infoDict == null)
		{
			m_infoDict = m_OppBalInfoList.ToDictionary(e => e.m_key, e => e);
		}
	}

	/// <summary>
	/// Returns null for keys with no record. The dictionary must already exist, created through
	/// Initialize or Init.
	/// </summary>
	public OpponentBalanceInfo GetBalanceInfo(eAiBalanceInfo a_key)
	{
		if (m_infoDict.ContainsKey(a_key))
		{
			return m_infoDict[a_key];
		}

		return null;
	}

	[ContextMenu("Save")]
	public void Save()
	{
		// The wrapper gives the list a single named field, so the list is written and read as one
		// object that matches the type passed to SetObject.
		OpponentBalanceManagerWrapper obmWrapper = new OpponentBalanceManagerWrapper();
		obmWrapper.m_OppBalInfoList = m_OppBalInfoList;

		iCDNUnityJSON myCDNUnityJSON = new iCDNUnityJSON();

		// Writes to the same fixed path that Load reads, so the two paths must stay in step.
		myCDNUnityJSON.SetObject(obmWrapper, "AI_Configs/Behaviour_Info/OpponentBalanceInfo.txt", typeof(OpponentBalanceManagerWrapper));
		Utility.RefreshAssetOnSave(Utility.GetProjectPathFromCDNPath("AI_Configs/Behaviour_Info/OpponentBalanceInfo.txt"));
	}

	[ContextMenu("Load")]
	public void Load()
	{
		iCDNUnityJSON myCDNUnityJSON = new iCDNUnityJSON();
		OpponentBalanceManagerWrapper obmWrapper = new OpponentBalanceManagerWrapper();

		obmWrapper = (OpponentBalanceManagerWrapper)myCDNUnityJSON.GetObject("AI_Configs/Behaviour_Info/OpponentBalanceInfo.txt", typeof(OpponentBalanceManagerWrapper));

		// When GetObject returns null, the current list is kept unchanged.
		if (obmWrapper != null)
		{
			m_OppBalInfoList = obmWrapper.m_OppBalInfoList;
		}
	}

	/// <summary>
	/// Private wrapper type, used only for the JSON round trip.
	/// </summary>
	private class OpponentBalanceManagerWrapper
	{
		public List<OpponentBalanceInfo> m_OppBalInfoList;
	}
}
