/*
 * Drives one alliance event entry in a menu list, built on the shared events panel object.
 * LoadInfo hides the battle group requirements, and LoadStatus greys out and toggles the buttons
 * only while the league has started. A coroutine shows the countdown until time runs out or the
 * league status changes, then asks the alliance events panel to refresh. Selecting the entry
 * passes its data on to that panel.
 */
using UnityEngine;
using System.Collections;
using static BriviTec.BriviTecMultiplayer;

public class PanelMenuAllianceEventsObject : PanelMenuEventsObject
{
    [Header("Battle Group Requirements")]
    public GameObject objBattleGroupRequirements;

    [Header("Battle Group Buttons")]
    public GameObject buttonSpectate;

    protected override void LoadInfo()
    {
        base.LoadInfo();

        objBattleGroupRequirements.SetActive(false);
    }

    protected override void LoadStatus()
    {
        // Stays false unless a difficulty is set and the first episode entry is COMPLETED.
        bool isComplete = false;

        if (_data != null)
        {
            RG_LeagueStatus status = _data.Status;
            if (status == RG_LeagueStatus.Started)
            {
                // The -1 check stops the difficulty index from being used to index the arrays.
                if (_data.AllianceModeData != null && _data.AllianceModeData.CurrentDifficultyIndex != -1)
                {
                    int totalFights = _data.m_episodeData.m_difficulty[_data.AllianceModeData.CurrentDifficultyIndex].GetTotalFights();

                    if (_data.AllianceModeData.EpisodeData[0].Status == eStatus.COMPLETED)
                    {
                        isComplete = true;
                    }
                }

                if (isComplete)
                {
                    // A 0.25 grey dims the card to mark it finished.
                    textureBkg.color = new Color(0.25f, 0.25f, 0.25f, 1f);
                    if (textureCharacter != null && textureCharacter.isActiveAndEnabled)
                    {
                        textureCharacter.color = new Color(0.25f, 0.25f, 0.25f, 1f);
                    }
                    objCompleted.SetActive(true);
                    objButtons.SetActive(true);
                    // The button group stays visible, but the entry buttons inside it are hidden.
                    buttonEnter.SetActive(false);
                    buttonEnterCost.SetActive(false);
                    buttonSpectate.SetActive(false);
                }
                else
                {
                    textureBkg.color = Color.white;
                    if (textureCharacter != null && textureCharacter.isActiveAndEnabled)
                    {
                        textureCharacter.color = Color.white;
                    }
                    objCompleted.SetActive(false);
                    objButtons.SetActive(true);
                    buttonSpectate.SetActive(false);
                }
            }
            else
            {
                // Any status other than Started leaves the clan and unavailable visuals untouched.
                return;
            }

            // A clan mismatch dims the card even after the white tint set above.
            if (_data.ClanMismatch)
            {
                textureBkg.color = new Color(0.25f, 0.25f, 0.25f, 1f);
                if (textureCharacter != null && textureCharacter.isActiveAndEnabled)
                {
                    textureCharacter.color = new Color(0.25f, 0.25f, 0.25f, 1f);
                }
            }

            objUnavailable.SetActive(false);
        }
    }

    protected override IEnumerator DelayedUpdateEvent()
    {
        // The status is captured once, so the loop ends as soon as the league moves to another
        // status.
        RG_LeagueStatus status = _data.league.Status;

        while (_data != null && _data.league.timeRemaining > 0 && status == _data.league.Status)
        {
            labelTimer.text = BriviTec.BriviTecMultiplayer.FormattedTime((long)_data.league.timeRemaining);

            yield return new WaitForSeconds(0.25f);
        }

        // Runs once the loop ends.
        PanelMenuAllianceEvents.OnAllianceEventsRefreshEvent();
    }

    protected override void OnButton_Select()
    {
        PanelMenuAllianceEvents.OnSelectAllianceEventEvent(_data);
    }

    public void OnButton_BattleGroup_Preview()
    {
    }
}
