/*
 * Shows a ranked list of leaderboard rows, or an empty state when there are none, and scrolls to
 * the top or to the local player's row. ShowPopup keeps the list for the scroll buttons, and
 * LoadPlayers adds one row per entry under the grid. LeaderboardPlayer holds the already formatted
 * data for each row.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Script that controls the UI for the Leaderboards
/// </summary>
public class PanelPopupLeaderboard : PopUpBase
{
	#region Variables
	public UILabel labelTitle;
	
	public GameObject objPanel;
	public UIPanel panelPlayers;
	public GameObject objPlayers;
	public UIGrid gridPlayers;

	public GameObject objEmpty;

	public UIGrid gridButtons;
	public GameObject buttonTop;
	public GameObject buttonPlayer;

	private List<LeaderboardPlayer> leaderboardObjects;
	#endregion

	#region Methods
	public void ShowPopup(string title, List<LeaderboardPlayer> players)
	{
		AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Popup");
		this.labelTitle.text = title;
		this.leaderboardObjects = players;

		// A null or empty list hides the list panel and both scroll buttons and shows the empty
		// message.
		if (players != null && players.Count > 0)
		{
			LoadPlayers(this.leaderboardObjects);
		}
		else
		{
			this.objPanel.SetActive(false);
			this.objEmpty.SetActive(true);
			this.buttonTop.SetActive(false);
			this.buttonPlayer.SetActive(false);
		}
	}
	private void LoadPlayers(List<LeaderboardPlayer> players)
	{
		var TOTAL = players.Count;

		var hasPlayer = false;

		GameObject objPrefab = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Popup/PanelPopupLeaderboardObject");
		PanelPopupLeaderboardObject leaderObj = null;
		// Adds a new row per entry with no reuse, so each call adds more children to the grid.
		for (var i = 0; i < TOTAL; i++)
		{
			//New
			GameObject obj = NGUITools.AddChild(gridPlayers.gameObject, objPrefab);
			obj.name = "Player_" + i.ToString("00");
			leaderObj = obj.GetComponent<PanelPopupLeaderboardObject>();
			leaderObj.EnablePlayer(players[i]);

			if (players[i].Player)
			{
				hasPlayer = true;
			}
		}

		this.buttonPlayer.SetActive(hasPlayer);
		// Four or fewer rows fit without scrolling, so the jump-to-top button is hidden.
		this.buttonTop.SetActive(TOTAL >= 5);
		this.gridButtons.Reposition();

		if (TOTAL <= 4)
		{
			this.objPlayers.transform.localPosition = Vector3.zero;
		}

		this.panelPlayers.GetComponent<UIScrollView>().ResetPosition();
	}

	void OnButton_Top()
	{
		if (InTransition)
		{
			return;
		}

		SpringPanel.Begin(panelPlayers.cachedGameObject, Vector3.zero, 8f);
	}
	void OnButton_You()
	{
		if (InTransition)
		{
			return;
		}

		// With no local entry FindIndex gives -1, which falls through to the top scroll like any
		// index under 4.
		int index = leaderboardObjects.FindIndex(x => x.Player == true);
		if (index < 4)
		{
			OnButton_Top();
			return;
		}

		// Target is 128 above the row, capped at the list height less half a four-row panel; with
		// cellHeight 192, 20 rows and index 10, y is 1792 and the cap is 3456.
		float panel = 192f * 4f;
		float content = (gridPlayers.cellHeight * leaderboardObjects.Count) - (panel / 2f);
		var y = Mathf.Clamp((gridPlayers.cellHeight * index) - 128f, 0, content);
		SpringPanel.Begin(panelPlayers.cachedGameObject, new Vector3(0, y), 8f);
	}
	#endregion
}

/// <summary>
/// Score and Extra arrive as ready strings, and Extra is used as a sprite name by the row.
/// </summary>
public struct LeaderboardPlayer
{
	public int Rank;
	public string Name;
	public string Score;

	/// <summary>
	/// Marks the local player's entry, which gets its own row colours and is the scroll target for
	/// the player button.
	/// </summary>
	public bool Player;
	public string Extra;

	public LeaderboardPlayer(int r, string n, string s, bool p, string ex)
	{
		this.Rank = r;
		this.Name = n;
		this.Score = s;
		this.Player = p;
		this.Extra = ex;
	}
}
