/*
 * In-game pause panel that shows both tag teams as clickable character items, with commentary and
 * SFX mute toggles and Quit and Resume buttons. InitTeam builds the team items once, at
 * initialization. Each item, through PanelGamePauseTeamObject, raises the static OnTeamInfoEvent
 * with its side and slot. OnTeamInfo, subscribed here, then opens a team info popup whose buttons
 * lead to synergy, ability or moves popups. Each enable refreshes the toggles and pauses audio.
 * Resume unpauses audio and the game and returns to the previous game UI state, while Quit raises
 * the quit popup and marks the fight as quitting.
 */
using System;
using UnityEngine;

public class PanelGamePauseNew : PanelBase
{
    [Header("Audio")]
    public UIGrid gridAudio;
    public PanelMenuSettingsToggleObject toggleCommentary;
    public PanelMenuSettingsToggleObject toggleSFX;

    [Header("Team")]
    public UIGrid gridPlayers;
    public UIGrid gridOpponents;

    [Header("Buttons")]
    public GameObject buttonQuit;
    public GameObject buttonResume;

    /// <summary>
    /// Static so team items can reach the panel without a reference; the subscription in
    /// InitializePanel and the removal in DestroyPanel must stay paired so no stale handler
    /// remains.
    /// </summary>
    public static Action<bool, int> OnTeamInfoEvent;

    #region PANEL

    public override void InitializePanel()
    {
        // Team items are built only here, so the grids show the tag teams as they were when the
        // panel was initialized.
        InitTeam();

        OnTeamInfoEvent += OnTeamInfo;
    }

    public override void DestroyPanel()
    {
        OnTeamInfoEvent -= OnTeamInfo;
    }

    public override void PrepareEnablePanel(bool instant)
    {
        // A toggle shows its on state when that channel is not muted, hence the negation.
        toggleSFX.ToggleVariant2(!AudioManager.Instance.MuteSFX, false);

        if(GameManager.Instance != null && GameManager.Instance.IsCommentaryOn)
        {
            toggleCommentary.ToggleVariant2(!AudioManager.Instance.MuteCommentary, false);
        }
        else
        {
            // Without commentary the toggle is hidden and the audio grid is repositioned to close
            // the gap.
            toggleCommentary.gameObject.SetActive(false);
            gridAudio.Reposition();
        }

        if(AudioManager.Instance != null)
        {
            // Audio is paused on every open and resumed in OnButton_Resume.
            AudioManager.Instance.PauseAudio(true);
        }

        if(TutorialManager.Tutorial != eTutorial.NONE)
        {
            // In a tutorial the resume button is centered at x = 0 and quit is hidden, leaving
            // resume as the only button.
            var positionObject = buttonResume.transform.localPosition;
            positionObject.x = 0f;
            buttonResume.transform.localPosition = positionObject;

            buttonQuit.SetActive(false);
        }
    }

    #endregion

    #region TEAM

    private void InitTeam()
    {
        // Prefab paths under a Resources folder; each team object gets one character item as its
        // child.
        GameObject resourcePlayer = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Game/PanelGamePauseTeamObject");
        GameObject resourceCharacter = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuItemObject");

        PanelGamePauseTeamObject playerObject = null;
        PanelMenuItemObject characterObject = null;

        CharacterDetails details = null;

        TagTeam tagTeam = null;

        tagTeam = GameManager.Instance.MyTagManager.PlayerTagTeam;

        for (int i = 0; i < tagTeam.PlayerCount; i++)
        {

            details = tagTeam.GetPlayerDetails(i);
            // Empty slots are skipped, but i is still passed to EnableTeam. With slots 0 and 2
            // filled, the two items carry indices 0 and 2 and still match GetPlayerDetails.
            if (details != null)
            {
                playerObject = NGUITools.AddChild(gridPlayers.gameObject, resourcePlayer).GetComponent<PanelGamePauseTeamObject>();
                characterObject = NGUITools.AddChild(playerObject.gameObject, resourceCharacter).GetComponent<PanelMenuItemObject>();

                characterObject.EnableItem(new ItemInfo(eItemCategory.CHARACTERS, (int)details.CharNameEnum, (int)details.CharacterRarity, 0, 0));
                // The overdrive badge shows for any OverDriveLevel above zero.
                characterObject.Overdrive = (int)details.OverDriveLevel > 0;

                playerObject.EnableTeam(true, i);
            }
        }

        tagTeam = GameManager.Instance.MyTagManager.OpponentTagTeam;

        for (int i = 0; i < tagTeam.PlayerCount; i++)
        {
            details = tagTeam.GetPlayerDetails(i);
            if (details != null)
            {
                playerObject = NGUITools.AddChild(gridOpponents.gameObject, resourcePlayer).GetComponent<PanelGamePauseTeamObject>();
                characterObject = NGUITools.AddChild(playerObject.gameObject, resourceCharacter).GetComponent<PanelMenuItemObject>();

                characterObject.EnableItem(new ItemInfo(eItemCategory.CHARACTERS, (int)details.CharNameEnum, (int)details.CharacterRarity, 0, 0));
                characterObject.Overdrive = (int)details.OverDriveLevel > 0;

                playerObject.EnableTeam(false, i);
            }
        }

        // Reposition runs once after all children are added, so each grid lays them out together.
        gridPlayers.Reposition();
        gridOpponents.Reposition();
    }

    private void OnTeamInfo(bool player, int index)
    {
        // A negative index opens nothing.
        if (index > -1)
        {
            TagTeam tagTeam = player ? GameManager.Instance.MyTagManager.PlayerTagTeam : GameManager.Instance.MyTagManager.OpponentTagTeam;

            // If the slot is now empty, no popup appears.
            CharacterDetails details = tagTeam != null ? tagTeam.GetPlayerDetails(index) : null;

            if (details != null)
            {
                // The callback captures details and tagTeam, so each follow-up popup shows the
                // same character; the synergy popup also receives the whole team's PlayerDetails.
                PopupManager.GetInstance.ActivatePopUp<PanelPopupTeamInfo>("PanelPopupTeamInfoGame", string.Empty, (string tag, PopupButtonClick button, object obj) =>
                {
                    switch (button)
                    {
                        case PopupButtonClick.LeftButtonClick:
                            PopupManager.GetInstance.ActivatePopUp<PanelPopupSynergy>("PanelPopupSynergy", string.Empty, null).ShowPopup(details, tagTeam.PlayerDetails);
                            break;
                        case PopupButtonClick.CenterButtonClick:
                            PopupManager.GetInstance.ActivatePopUp<PanelPopUpAbility>("PanelPopupAbility", string.Empty, null).ShowPopup(details);
                            break;
                        case PopupButtonClick.RightButtonClick:
                            PopupManager.GetInstance.ActivatePopUp<PanelPopupMoves>("PanelPopupMoves", string.Empty, null).ShowPopup(details);
                            break;
                    }
                }).ShowPopup(details);
            }
        }
    }

    #endregion

    #region BUTTONS

    #region OBSERVERS

    public void OnButton_ToggleCommentary()
    {
        // Flips the stored mute flag and redraws the toggle from the new value, so the toggle
        // follows the stored setting.
        AudioManager.Instance.MuteCommentary = !AudioManager.Instance.MuteCommentary;

        toggleCommentary.ToggleVariant2(!AudioManager.Instance.MuteCommentary, false);
    }

    public void OnButton_ToggleSFX()
    {
        AudioManager.Instance.MuteSFX = !AudioManager.Instance.MuteSFX;

        toggleSFX.ToggleVariant2(!AudioManager.Instance.MuteSFX, false);
    }


    void OnButton_Menu()
    {
        if (InTransition)
            return;

        // Only raises the quit popup; the game stays paused, and m_fightQuit marks the fight as
        // quitting until Resume clears it.
        UIManager.OnGameQuitPopupEvent.Invoke();

        UFE.MyLevelManager.m_fightQuit = true;
    }

    void OnButton_Resume()
    {
        if (InTransition)
            return;

        if (AudioManager.Instance != null)
        {
            AudioManager.Instance.PauseAudio(false);
        }

        // Returns to UIManager.StateGamePrev rather than to a fixed FIGHT state.
        UIManager.OnGameUITransitionEvent.Invoke(UIManager.StateGamePrev);
        UFE.PauseGame(false);

        UFE.MyLevelManager.m_fightQuit = false;
    }

    #endregion

    #endregion
}
