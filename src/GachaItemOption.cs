/*
 * Groups gacha items that share a category, an option type and a pool type, with a probability for
 * the whole group.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GachaItemOption
{
	public eGachaItemOptionType		m_eGachaItemOptionType;
	public eItemCategory			m_ItemCategory;
	public eGachaItemPoolType		m_eGachaItemPoolType;
	public List<GachaItem>			m_GachaItem;
	public int						m_probablity;
	public int						m_probabilityCal;

	public GachaItemOption()
	{
		m_GachaItem = new List<GachaItem>();
	}

	public GachaItemOption(eItemCategory category, int probability, eGachaItemOptionType optionType)
	{
		m_GachaItem = new List<GachaItem>();
		m_ItemCategory 	= category;
		m_probablity	= probability;
		m_eGachaItemOptionType = optionType;
	}

	public void AddGachaItems()
	{
		m_GachaItem.Add(new GachaItem());
	}

	/// <summary>
	/// Sums m_probability over the items. Weights 10, 30 and 60 give 100, and an empty list gives
	/// 0. The int sum is not range-checked.
	/// </summary>
	public int	GetTotalWeightofAllItems()
	{
		int sum = 0;
		for(int i = 0; i < m_GachaItem.Count; i++)
		{
			sum += m_GachaItem[i].m_probability;
		}
		return sum;
	}
}
