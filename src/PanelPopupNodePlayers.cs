/*
 * Popup listing the players of a node, built from either a list of game scores or a list of co-op
 * player stats. Each ShowPopup overload sets the title, then loads rows into the grid, or closes
 * the popup when nothing is left to show. The load methods spawn one PanelPopupNodePlayerObject
 * per player and mark rows online for the current user or for clan members reported online. They
 * then reset the scroll view.
 */
using BriviTec;
using System.Collections.Generic;
using UnityEngine;

public class PanelPopupNodePlayers : PopUpBase
{
    public UILabel labelTitle;
    public UIPanel panelPlayers;
    public GameObject objPlayers;
    public UIGrid gridPlayers;

    #region Function
    public void ShowPopup(string title, List<RG_GameScore> players)
    {
        AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Popup");

        labelTitle.text = title;

        if (players != null && players.Count > 0)
        {
            LoadPlayers(players);
        }
        else
        {
            ClosePopup(true);
        }
    }

    /// <summary>
    /// When a_gameScores has entries, only players whose user name matches some score are kept.
    /// With null or empty scores, the players list is used as given.
    /// </summary>
    public void ShowPopup(string title, List<CoopPlayerStats> players, List<RG_GameScore> a_gameScores)
    {
        AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Popup");

        labelTitle.text = title;

        List<CoopPlayerStats> filteredPlayers = new List<CoopPlayerStats>();
        if (a_gameScores != null && a_gameScores.Count > 0)
        {
            foreach (CoopPlayerStats player in players)
            {
                RG_GameScore found = a_gameScores.Find(x => x.IsMatched(player.UserName));
                if (found != null)
                    filteredPlayers.Add(player);
            }
        }
        else
            filteredPlayers = players;

        if (filteredPlayers != null && filteredPlayers.Count > 0)
        {
            LoadPlayersWithScores(filteredPlayers);
        }
        else
        {
            ClosePopup(true);
        }
    }

    /// <summary>
    /// Row names come from the score, replaced by the clan member's name when the scoring user
    /// belongs to the current clan.
    /// </summary>
    void LoadPlayers(List<RG_GameScore> players)
    {
        if (players == null || players.Count == 0)
        {
            return;
        }

        int i;
        int size = players.Count;
        GameObject objPrefab = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Popup/PanelPopupNodePlayerObject");
        GameObject objChild;
        PanelPopupNodePlayerObject script = null;
        RG_Clan clan = BriviTecMultiplayer.Instance.Clan;

        // The current user counts as online only when logged in and in a clan; otherwise the empty
        // string is what gets matched.
        string userName = (BriviTecMultiplayer.Instance.IsUserLoggedIn && BriviTecMultiplayer.Instance.CurrentPlayer.HasJoinedClan) ? BriviTecMultiplayer.UserName : string.Empty;

        for (i = 0; i < size; i++)
        {
            objChild = NGUITools.AddChild(gridPlayers.gameObject, objPrefab);
            objChild.name = "Player_" + i.ToString("00");

            script = objChild.GetComponent<PanelPopupNodePlayerObject>();

            string name = players[i].name;

            RG_User clanUser = clan != null ? clan.GetMember(players[i].userName) : null;
            if(clanUser != null)
            {
                name = clanUser.name;
            }

            bool online = players[i].IsMatched(userName) || (clan != null && clan.IsMemberOnline(players[i].userName));

            script.EnablePlayer(name, players[i], online);
        }

        // With four or fewer rows the list container is pinned at its origin.
        if(size <= 4)
        {
            objPlayers.transform.localPosition = Vector3.zero;
        }

        panelPlayers.GetComponent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// Same row setup as LoadPlayers, but rows are ordered by TotalScore, highest first, and names
    /// come straight from the stats.
    /// </summary>
    void LoadPlayersWithScores(List<CoopPlayerStats> players)
    {
        if (players == null || players.Count == 0)
        {
            return;
        }

        int i;
        int size = players.Count;
        GameObject objPrefab = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Popup/PanelPopupNodePlayerObject");
        GameObject objChild;
        PanelPopupNodePlayerObject script = null;
        RG_Clan clan = BriviTecMultiplayer.Instance.Clan;

        string userName = (BriviTecMultiplayer.Instance.IsUserLoggedIn && BriviTecMultiplayer.Instance.CurrentPlayer.HasJoinedClan) ? BriviTecMultiplayer.UserName : string.Empty;
        //Sort CoopPlayerStats
        if(players.Count > 1)
        {
            // The sort is in place, so when no score filter applied it reorders the caller's list.
            // Scores 120, 300 and 80 display as 300, 120, 80.
            players.Sort(delegate (CoopPlayerStats x, CoopPlayerStats y)
            {
                return y.TotalScore.CompareTo(x.TotalScore);
            });
        }
        for (i = 0; i < size; i++)
        {
            objChild = NGUITools.AddChild(gridPlayers.gameObject, objPrefab);
            objChild.name = "Player_" + i.ToString("00");

            script = objChild.GetComponent<PanelPopupNodePlayerObject>();

            // Online here uses exact user-name equality rather than IsMatched.
            bool online = players[i].UserName == userName || (clan != null && clan.IsMemberOnline(players[i].UserName));

            script.EnablePlayerWithScore(players[i], online);
        }

        if (size <= 4)
        {
            objPlayers.transform.localPosition = Vector3.zero;
        }

        panelPlayers.GetComponent<UIScrollView>().ResetPosition();
    }
    #endregion
}
