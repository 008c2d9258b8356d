/*
 * One rank-up requirement: a tier, a training type and a required quantity, the quantity kept as
 * an ObscuredInt behind plain get and set properties.
 */
using System;
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class CharacterRankUp
{
	public eTierType m_tier;
	public eTrainingTypes m_TrnType;

	[SerializeField]
	private ObscuredInt m_quantity;

	public ObscuredInt Quantity
	{
		get
		{
			return m_quantity;
		}
		set
		{
			m_quantity = value;
		}
	}

	public eTierType Tier
	{
		get
		{
			return m_tier;
		}
		set
		{
			m_tier = value;
		}
	}

	public eTrainingTypes TrnType
	{
		get
		{
			return m_TrnType;
		}
		set
		{
			m_TrnType = value;
		}
	}
}
