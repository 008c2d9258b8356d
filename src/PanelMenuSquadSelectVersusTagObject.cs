/*
 * Shows one tag-team row in versus selection, with a player slot, an opponent slot and an add
 * button while the player slot is empty. InitTag must run first: it stores the row index and
 * creates a squad view under each side's objSquad container, which the Enable methods then fill or
 * clear. Both sides pass tag mode with no advantage to SetInfo. Clicking the row sends the index
 * through PanelMenuSquadSelect.OnSquadSelectTagEvent.
 */
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class SelectVersusTagInfo : SelectVersusInfo
{
	public GameObject objSquad;
}

public class PanelMenuSquadSelectVersusTagObject : MonoBehaviour
{
	public UIPanel panelSelect;

	public GameObject objPlayer;
	public SelectVersusTagInfo infoPlayer;

	public GameObject objOpponent;
	public SelectVersusTagInfo infoOpponent;

	public GameObject objAdd;

	public UISprite spriteHighlight;

	private PanelMenuSquadObject squadPlayer;
	private PanelMenuSquadObject squadOpponent;

	private int _index;
	private int _indexTeam;

	private eFightGender _gender;

	#region PROPERTIES

	public int TeamIndex
	{
		get { return _indexTeam; }
		set { _indexTeam = value; }
	}

	public eFightGender Gender
	{
		get { return _gender; }
	}

	#endregion

	public void InitTag (int i, GameObject squadObj)
	{
		_index = i;

		squadPlayer = NGUITools.AddChild (infoPlayer.objSquad, squadObj).GetComponent <PanelMenuSquadObject> ();
		squadPlayer.DisableSquad ();

		squadOpponent = NGUITools.AddChild (infoOpponent.objSquad, squadObj).GetComponent <PanelMenuSquadObject> ();
		squadOpponent.DisableSquad ();
	}

	#region PLAYER

	public void EnableTag ()
	{
		if (!gameObject.activeSelf)
			gameObject.SetActive (true);
	}

	public void EnablePlayer (CharacterDetails details)
	{
		// With no details, the squad is hidden, the add button is shown and the info panel shows
		// unknown values.
		infoPlayer.objSquad.SetActive (details != null);
		objAdd.SetActive (details == null);

		if (details != null)
		{
			squadPlayer.InitSquad (details, true);
			squadPlayer.EnableSquadInfoTag (details);
		}
		else
			squadPlayer.DisableSquad ();

		// Each refresh also clears the highlight, with a 0.25 second fade.
		HighlightPlayer (false, false);

		infoPlayer.SetInfo (details, 0, true);

		if (!objPlayer.activeSelf)
			objPlayer.SetActive (true);
	}

	public void ShiftPlayer (Vector3 offset)
	{
		objPlayer.transform.localPosition = offset;
	}

	public void DisablePlayer ()
	{
		if (objPlayer.activeSelf)
			objPlayer.SetActive (false);
	}

	public void HighlightPlayer (bool highlight, bool instant = false)
	{
		TweenAlpha.Begin (spriteHighlight.cachedGameObject, instant ? 0.0f : 0.25f, highlight ? 1 : 0, 0);

		// A highlighted row draws at panel depth 16 instead of 14, which puts its select panel
		// above the unhighlighted rows.
		panelSelect.depth = highlight ? 16 : 14;
	}

	#endregion

	#region OPPONENT

	public void EnableOpponent (CharacterDetails details)
	{
		if (details != null)
		{
			squadOpponent.InitSquad (details, false);
			squadOpponent.EnableSquadInfoTag (details);

			// Gender is updated only when details are present. A null opponent keeps the gender
			// from the last one set.
			_gender = details.m_IsMale ? eFightGender.MALE : eFightGender.FEMALE;
		}
		else
			squadOpponent.DisableSquad ();

		infoOpponent.SetInfo (details, 0, true);
	}

	#endregion

	public void DisableTag ()
	{
		if (gameObject.activeSelf)
			gameObject.SetActive (false);
	}

	#region UI

	void OnButton_Select ()
	{
		PanelMenuSquadSelect.OnSquadSelectTagEvent.Invoke (_index);
	}

	#endregion
}
