/*
 * Keeps one ModeSpecificEnergy per energy mode in a dictionary, creating modes 0 to 2 on Init and
 * restoring or creating them from a saved string in LoadData. Pack writes each mode number
 * followed by that pool's own packed string, joined by 52;, in mode order, and UpdateEnergyLevel
 * polls every pool.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class PlayerModeEnergy
{
	Dictionary<eEnergyMode, ModeSpecificEnergy>	m_ModeSpecificEnergyList;
	string _opSep1 = "52;";

	public PlayerModeEnergy()
	{
		m_ModeSpecificEnergyList = new Dictionary<eEnergyMode, ModeSpecificEnergy>();
	}
	~PlayerModeEnergy(){
	}
	public void Init()
	{
		ModeSpecificEnergy msc = null;
		eEnergyMode mode = eEnergyMode.DEFAULT;

		// Modes already present are kept, so Init after LoadData does not reset them.
		for (int i = 0; i < 3; i++) {
			mode = (eEnergyMode)i;
			if (!m_ModeSpecificEnergyList.ContainsKey(mode)) {
				msc = new ModeSpecificEnergy(mode);
				msc.Init ();
				m_ModeSpecificEnergyList.Add (mode, msc);
			}
		}
	}
	public void UpdateEnergyLevel()
	{
		foreach (KeyValuePair<eEnergyMode, ModeSpecificEnergy> item in m_ModeSpecificEnergyList) {
			item.Value.UpdateEnergyLevel ();
		}
	}
	public ModeSpecificEnergy GetModeSpecificEnergy(eEnergyMode mode)
	{
		if (m_ModeSpecificEnergyList.ContainsKey (mode)) {
			return m_ModeSpecificEnergyList [mode];
		}
		return null;
	}
	public ModeSpecificEnergy GetModeSpecificEnergy(eGameMode mode)
	{
		ModeSpecificEnergy msc = null;
		// Alliance events use their own pool; every other game mode shares DEFAULT. Null comes
		// back when that pool has not been created.
		switch (mode) {
		default:
			msc = (m_ModeSpecificEnergyList.ContainsKey (eEnergyMode.DEFAULT)) ? m_ModeSpecificEnergyList [eEnergyMode.DEFAULT] : null;
			break;
		case eGameMode.ALLIANCE_EVENT:
			msc = (m_ModeSpecificEnergyList.ContainsKey (eEnergyMode.ALLIANCE_EVENTS)) ? m_ModeSpecificEnergyList [eEnergyMode.ALLIANCE_EVENTS] : null;
			break;
		}
		return msc;
	}

	public void LoadData(string data)
	{
		if (m_ModeSpecificEnergyList == null) {
			m_ModeSpecificEnergyList = new Dictionary<eEnergyMode, ModeSpecificEnergy>();
		}

		if (!string.IsNullOrEmpty (data)) {
			eEnergyMode mode = eEnergyMode.DEFAULT;
			string[] cData = data.Split (new string[] { _opSep1 }, StringSplitOptions.None);
			ModeSpecificEnergy msc = null;

			// Parts are read as mode/data pairs; six parts give pairs 0-1, 2-3 and 4-5, and an
			// unpaired last part is ignored.
			for (int i = 0; i < cData.Length - 1; i += 2) {
				mode = (eEnergyMode)Utility.ParseStrToInt (cData [i], 0);
				if (!m_ModeSpecificEnergyList.ContainsKey (mode)) {
					// New pools are initialized before loading so their maximum and refill
					// interval come from game variables.
					msc = new ModeSpecificEnergy (mode);
					msc.Init ();
					msc.LoadData (cData [i + 1]);
					m_ModeSpecificEnergyList.Add (mode, msc);
				} else {
					msc = m_ModeSpecificEnergyList [mode];
					msc.LoadData (cData [i + 1]);
				}
			}
		}
	}
	public string Pack()
	{
		string data = string.Empty;
		// Modes 0 to 2 must already exist, since the dictionary indexer throws for a missing key;
		// the separator is left off after the last entry.
		for (int i = 0; i < 3; i++) {
			data += (int)m_ModeSpecificEnergyList [(eEnergyMode)i].m_eModeType;
			data += _opSep1;
			data += m_ModeSpecificEnergyList [(eEnergyMode)i].Pack ();
			if (i < m_ModeSpecificEnergyList.Count - 1)
				data += _opSep1;
		}
		return data;
	}
}
