/*
 * Drives one team slot in squad selection, which can be empty, filled with an owned character or
 * locked behind a player level. InitTeam stores the slot index and squad view and records the
 * squad's resting position, which CheckSynergy later restores. EnableTeam and the DisableTeam
 * overloads keep the stored id and rarity in step with what is shown. The parent uses CheckTeam,
 * CheckValid and CheckRating to query slots. CheckSynergy counts how many of the character's
 * synergies the other team members satisfy. Clicks are ignored while locked and otherwise raise
 * PanelMenuSquadSelectTeam events with the index.
 */
using UnityEngine;
using System.Collections.Generic;

using I2.Loc;

public class PanelMenuSquadSelectTeamObject : MonoBehaviour
{
	public GameObject objBase;

	public GameObject objLocked;
	public UILabel labelLocked;

	public GameObject objSquad;
	public GameObject objSynergy;
	public UILabel labelSynergy;
	public UISprite spriteSynergy;

	protected eCharacterNames _id;
	protected eRarity _rarity;

	protected Vector3 _offset;

	protected int _index;
	protected bool _locked;
	protected bool _male;

	protected PanelMenuSquadObject _squad;

	#region PROPERTIES

	public eCharacterNames ID
	{
		get { return _id; }
	}

	public eRarity Rarity
	{
		get { return _rarity; }
	}

	public int Index
	{
		get { return _index; }
	}

	public bool Locked
	{
		get { return _locked; }
	}

	public bool Male
	{
		get { return _male; }
	}

	#endregion

	public void InitTeam (int i, PanelMenuSquadObject s)
	{
		_index = i;
		_squad = s;

		// Saved so CheckSynergy can move the squad back to this spot when the synergy badge is
		// visible, and to the origin when it is hidden.
		_offset = objSquad.transform.localPosition;
	}

	public void EnableTeam (eCharacterNames id, eRarity rarity, bool male)
	{
		// A missing id or rarity resets the slot to the empty base view, with defaults stored, so
		// CheckValid and CheckRating report it as empty.
		if (id == eCharacterNames.None || rarity == eRarity.NONE)
		{
			objBase.SetActive (true);
			objSquad.SetActive (false);
			objSynergy.SetActive (false);

			_id = eCharacterNames.None;
			_rarity = eRarity.NONE;
			_male = true;

			_squad.DisableSquad ();
		}
		else 
		{
			objBase.SetActive (false);
			objSquad.SetActive (true);

			_id = id;
			_rarity = rarity;
			_male = male;

			_squad.InitSquad (id, rarity, true);
			_squad.EnableSquadInfo ();
		}

		_locked = false;
		objLocked.SetActive (false);

		if (!gameObject.activeSelf)
			gameObject.SetActive (true);
	}

	public void DisableTeam (int level)
	{
		// A level of 0 or more shows the lock with that level in the label. A level of -1 or below
		// hides the whole slot instead. In both cases the stored character is cleared.
		if (level > -1)
		{
			objBase.SetActive (false);
			objSquad.SetActive (false);
			objLocked.SetActive (true);

			if (!gameObject.activeSelf)
				gameObject.SetActive (true);

			_locked = true;

			labelLocked.text = string.Format (ScriptLocalization.Get ("k_LEVEL_LABEL"), level);
		}
		else
			DisableTeam ();

		_id = eCharacterNames.None;
		_rarity = eRarity.NONE;
	}

	public void DisableTeam ()
	{
		_id = eCharacterNames.None;
		_rarity = eRarity.NONE;

		if (gameObject.activeSelf)
			gameObject.SetActive (false);
	}

	public bool CheckTeam (eCharacterNames id, eRarity rarity)
	{
		return _id == id && _rarity == rarity;
	}

	public bool CheckValid ()
	{
		return _id != eCharacterNames.None && _rarity != eRarity.NONE;
	}

	public float CheckRating ()
	{
		// An empty slot rates 0. A character the player does not own also rates 0, so empty and
		// unowned slots count the same in any total.
		if (_id == eCharacterNames.None || _rarity == eRarity.NONE)
			return 0;

		CharacterDetails details = GameManager.Instance.MyPlayerData.GetOwnedCharacterDetails (_id, _rarity);

		if (details != null)
			return details.m_CharRatingSynergy;

		return 0;
	}

	public void CheckSynergy (List<PanelMenuSquadSelectTeamObject> teamObjects, int teamMax)
	{
		// A total of -1 means the synergy badge is hidden and the squad sits at Vector3.zero.
		// Sponsored tag-mode PvP events and single-member teams (teamMax of 1 or less) always keep
		// this value.
		int synergyTotal = -1;
		int synergyMax = 0;

		if (GameManager.Instance.CurrentMode == eGameMode.PVP_EVENT && PanelMenuVersus.Mode == eVersusMode.TAG &&
		    GameManager.Instance.CurrentEvent != null && GameManager.Instance.CurrentEvent.IsSponsored)
			synergyTotal = -1;
		else if (teamMax > 1)
			LoadSynergy (GameManager.Instance.MyPlayerData.GetOwnedCharacterDetails (_id, _rarity), teamObjects, out synergyTotal, out synergyMax);
		
		objSquad.transform.localPosition = synergyTotal > -1 ? _offset : Vector3.zero;

		labelSynergy.text = string.Format ("{0}/{1}", synergyTotal, synergyMax);
		objSynergy.SetActive (synergyTotal > -1);
		// A total of 0 shows the badge dimmed to 0.25 alpha. Any match shows it at full alpha.
		objSynergy.GetComponent <UIWidget> ().alpha = (synergyTotal > 0) ? 1.0f : 0.25f;
	}

	void LoadSynergy (CharacterDetails details, List<PanelMenuSquadSelectTeamObject> teamObjects, out int total, out int max)
	{
		// Without synergy data both outputs are -1, which hides the badge in CheckSynergy.
		if (details == null || details.m_SynergyList == null || details.m_SynergyList.Count <= 0)
		{
			total = max = -1;

			return;
		}
		else if (teamObjects == null || teamObjects.Count <= 1)
		{
			total = 0;
			max = details.m_SynergyList.Count;

			return;
		}

		int synergyCheck = 0;

		// Counts each synergy whose enabling character is the mapped ID of any slot in
		// teamObjects. For example, 3 synergies with 2 met by teammates gives total 2 and max 3,
		// which shows as "2/3".
		for (int i = 0; i < details.m_SynergyList.Count; i++)
		{
			if (teamObjects.Exists (x => GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetActualCharacterNameEnum (x.ID) == details.m_SynergyList [i].m_Requirements.m_eEnablingCharName))
				synergyCheck++;
		}

		total = synergyCheck;
		max = details.m_SynergyList.Count;
	}

	#region UI

	protected virtual void OnButton_Select ()
	{
		if (_locked)
			return;

		PanelMenuSquadSelectTeam.OnTeamSelectEvent.Invoke (_index);
	}

	protected virtual void OnButton_Synergy ()
	{
		if (_locked)
			return;

		PanelMenuSquadSelectTeam.OnTeamSynergyEvent.Invoke (_index);
	}

	#endregion
}
