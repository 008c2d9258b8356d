/*
 * Drives one slot in a team list, showing either a squad portrait or an empty placeholder.
 * InitTeam must run first, because it stores the slot index and the PanelMenuSquadObject that
 * every other method uses. The EnableTeam overloads choose between filled and empty views.
 * HighlightTeam shows the selected slot and makes it unclickable. Clicks report the stored index
 * through PanelMenuSquadSelectTeam.OnTeamSelectIndexEvent.
 */
using UnityEngine;

public class PanelMenuSquadSelectTeamListObject : MonoBehaviour
{
	public GameObject objSquad;
	public GameObject objEmpty;

	public UISprite spriteHighlight;
	public UISprite spriteHighlightEmpty;

	private int _index;

	private PanelMenuSquadObject _squad;

	#region PROPERTIES

	public int Index
	{
		get { return _index; }
	}

	public PanelMenuSquadObject Squad
	{
		get { return _squad; }
	}

	public SquadInfo Info
	{
		// Gives SquadInfo.Default when no squad is attached or its state is NONE, so empty slots
		// read as default rather than as a character.
		get { return (_squad != null && _squad.State != eSquadState.NONE) ? new SquadInfo (_squad.CharID, _squad.Rarity) : SquadInfo.Default; }
	}

	#endregion

	public void InitTeam (int i, PanelMenuSquadObject obj)
	{
		_index = i;
		_squad = obj;

		obj.DisableSquad ();
	}

	public void EnableTeam (SquadInfo info, bool active)
	{
		// If the player does not own the character at this rarity, the lookup gives null and the
		// slot shows as empty.
		CharacterDetails details = GameManager.Instance.MyPlayerData.GetOwnedCharacterDetails (info.ID, info.Rarity);

		if (details != null)
			EnableTeam (details, active);
		else
			EnableTeam (active);
	}

	public void EnableTeam (CharacterDetails details, bool active)
	{
		objSquad.SetActive (true);
		objEmpty.SetActive (false);

		HighlightTeam (active);

		_squad.InitSquad (details, true);
		_squad.EnableSquadInfo (details);

		if (!gameObject.activeSelf)
			gameObject.SetActive (true);
	}

	public void EnableTeam (bool active)
	{
		objSquad.SetActive (false);
		objEmpty.SetActive (true);

		HighlightTeam (active);

		_squad.DisableSquad ();

		if (!gameObject.activeSelf)
			gameObject.SetActive (true);
	}

	public void HighlightTeam (bool highlight)
	{
		UISprite s = spriteHighlightEmpty;
		float a = highlight ? 1 : 0;

		spriteHighlight.alpha = a;
		s.alpha = a;

		// A highlighted slot has its collider turned off, so the current selection cannot be
		// clicked again until it is unhighlighted.
		GetComponent <Collider> ().enabled = !highlight;

		TweenScale.Begin (gameObject, 0.125f, Vector3.one * (highlight ? 1.1f : 1f)).method = UITweener.Method.EaseInOut;
	}

	public void DisableTeam ()
	{
		_squad.DisableSquad ();

		if (gameObject.activeSelf)
			gameObject.SetActive (false);
	}

	#region UI

	private void OnButton_Select ()
	{
		PanelMenuSquadSelectTeam.OnTeamSelectIndexEvent.Invoke (_index);
	}

	#endregion
}
