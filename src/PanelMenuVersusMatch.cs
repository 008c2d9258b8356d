/*
 * Fills in the pre-battle versus screen: the local player's team and PvP stats on the left, the
 * current opponent's on the right, plus the search cost and the buttons that search again or
 * accept. InitializePanel must run first, because it builds the squad slot lists and records the
 * on-screen positions that PrepareEnablePanel and ReloadOpponent animate towards. On enabling,
 * both sides load from game state and slide in from off-screen, and CompleteEnablePanel then
 * reveals the buttons and the versus graphic. Button handlers push the owning PanelMenuVersus into
 * its next state or raise its search event, and both handlers stop on an ended tag event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using I2.Loc;
using static BriviTec.BriviTecMultiplayer;
using BriviTec;

public class PanelMenuVersusMatch : PanelBase
{
    public PanelMenuVersus panelVersus;

    [Header("Player")]
    public GameObject objPlayer;
    public GameObject objPlayerInfo;
    public UILabel labelPlayerName;
    public UISprite spritePlayerCountry;
    public UILabel labelPlayerLevel;
    public UILabel labelPlayerAlliance;
    public UIGrid gridSquadPlayer;
    public UIGrid gridStatsPlayer;
    public GameObject objPlayerRespect;
    public UISprite spritePlayerRespect;
    public UILabel labelPlayerRespect;
    public UILabel labelPlayerSeasonInactive;
    public UILabel labelPlayerDefense;
    public UILabel labelPlayerWinStreakBest;
    public UILabel labelPlayerWinStreak;
    public UILabel labelPlayerWinRate;
    [Header("Opponent")]
    public GameObject objOpponent;
    public GameObject objOpponentInfo;
    public UILabel labelOpponentName;
    public UISprite spriteOpponentCountry;
    public UILabel labelOpponentLevel;
    public UILabel labelOpponentAlliance;
    public UIGrid gridSquadOpponent;
    public UIGrid gridStatsOpponent;
    public GameObject objOpponentRespect;
    public UISprite spriteOpponentRespect;
    public UILabel labelOpponentRespect;
    public UILabel labelOpponentSeasonInactive;
    public UILabel labelOpponentDefense;
    public UILabel labelOpponentWinStreakBest;
    public UILabel labelOpponentWinStreak;
    public UILabel labelOpponentWinRate;
    public GameObject objRivals;
    public UILabel labelOpponentRivalsRating;
    public UILabel labelOpponentRivalsCount;
    [Header("Misc")]
    public GameObject objVersus;
    public GameObject objButtons;
    public UILabel labelFindCost;
    public UISprite spriteFindCost;
    public GameObject objFindNext;
    public UILabel labelButtonContinue;

    /// <summary>
    /// On-screen positions are captured once in InitializePanel, and off-screen positions keep the
    /// same y but move to x = ∓2048; z is dropped to 0.
    /// </summary>
    private Vector3 posPlayerOn;
    private Vector3 posPlayerOff;
    private Vector3 posOpponentOn;
    private Vector3 posOpponentOff;
    /// <summary>
    /// Each list holds the five slot objects made by InitializeSquad, in grid order; the load
    /// methods fill slots from index 0 and disable the rest.
    /// </summary>
    private List<PanelMenuSquadObject> squadPlayerObjects;
    private List<PanelMenuSquadObject> squadOpponentObjects;
    public GameObject objSearch;
    public UIInput inputRivalsSearch;
    /// <summary>
    /// Starts a rival match against the typed name, but only when the field is non-empty and holds
    /// no spaces; any other input does nothing.
    /// </summary>
    public void OnSearchSubmit()
    {
        if (!string.IsNullOrEmpty(inputRivalsSearch.value) && !inputRivalsSearch.value.Contains(" ") && inputRivalsSearch.value.Length > 0)
        {
            // The stored rival episode data, session id and revenge flag are cleared before the
            // lookup, so the new match does not carry state from a previous rival session.
            GameManager.Instance.ProgressionData.PvPRivalData.EpisodeProgressionData = null;
            GameManager.Instance.ProgressionData.PvPRivalData.ActiveSessionID = string.Empty;
            GameManager.Instance.ProgressionData.PvPRivalData.IsRevengeSessionOn = false;
            AsyncGameManager.GetInstance.asyncMatchMaking.FindMatch_Hack(inputRivalsSearch.value);
        }
    }
    /// <summary>
    /// Builds the slot objects, then reads the panel positions set in the scene, which later serve
    /// as the tween targets.
    /// </summary>
    public override void InitializePanel()
    {
        InitializeSquad();

        posPlayerOn = objPlayer.transform.localPosition;
        posPlayerOff = new Vector3(-2048, posPlayerOn.y);
        posOpponentOn = objOpponent.transform.localPosition;
        posOpponentOff = new Vector3(2048, posOpponentOn.y);
    }
    /// <summary>
    /// Loads both sides and the cost before placing anything off-screen, so the content is ready
    /// before it slides in.
    /// </summary>
    public override void PrepareEnablePanel(bool instant)
    {
        LoadPlayer(PanelMenuVersus.Mode == eVersusMode.RIVALS);
        LoadOpponent(panelVersus.ModeOpponent, PanelMenuVersus.Mode == eVersusMode.RIVALS);
        LoadCost(panelVersus.ModeMatchCost);

        // Prepare Animations
        objPlayer.transform.localPosition = posPlayerOff;
        objOpponent.transform.localPosition = posOpponentOff;

        // With instant the tween duration is 0, so the panels jump straight into place; otherwise
        // they ease in over delayOn.
        TweenPosition.Begin(objPlayer, instant ? 0 : delayOn, posPlayerOn).method = UITweener.Method.EaseInOut;
        TweenPosition.Begin(objOpponent, instant ? 0 : delayOn, posOpponentOn).method = UITweener.Method.EaseInOut;

        // An instant open shows the buttons and versus graphic now; an animated open hides them
        // until CompleteEnablePanel.
        if (objButtons.activeSelf != instant)
            objButtons.SetActive(instant);
        if (objVersus.activeSelf != instant)
            objVersus.SetActive(instant);

        // An ongoing rival session (non-empty ActiveSessionID) can only be continued, so the
        // find-next option is hidden and the button reads Continue instead of Begin.
        if (PanelMenuVersus.Mode == eVersusMode.RIVALS && !string.IsNullOrEmpty(GameManager.Instance.ProgressionData.PvPRivalData.ActiveSessionID))
        {
            objFindNext.SetActive(false);

            labelButtonContinue.text = ScriptLocalization.Get("k_BUTTON_CONTINUE");
        }
        else
        {
            objFindNext.SetActive(true);

            labelButtonContinue.text = ScriptLocalization.Get("k_BUTTON_BEGIN");
        }
        // The rival name search box starts hidden on each open.
        objSearch.SetActive(false);
    }
    /// <summary>
    /// Runs after the opening animation and shows whatever PrepareEnablePanel hid; if they are
    /// already shown, nothing changes.
    /// </summary>
    public override void CompleteEnablePanel()
    {
        if (!objButtons.activeSelf)
            objButtons.SetActive(true);
        if (!objVersus.activeSelf)
            objVersus.SetActive(true);
    }

    /// <summary>
    /// Makes five slot objects per side from the same prefab, each parented to its grid, named
    /// Squad_00 to Squad_04 and disabled until a load fills it.
    /// </summary>
    private void InitializeSquad()
    {
        int iInd, iMax = 5;
        GameObject objSquad;
        GameObject objAsset = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuSquadObject");
        PanelMenuSquadObject asset = null;

        squadPlayerObjects = new List<PanelMenuSquadObject>();
        for (iInd = 0; iInd < iMax; iInd++)
        {
            objSquad = NGUITools.AddChild(gridSquadPlayer.gameObject, objAsset);
            objSquad.name = "Squad_" + iInd.ToString("00");
            asset = objSquad.GetComponent<PanelMenuSquadObject>();
            asset.DisableSquad();

            squadPlayerObjects.Add(asset);
        }

        squadOpponentObjects = new List<PanelMenuSquadObject>();
        for (iInd = 0; iInd < iMax; iInd++)
        {
            objSquad = NGUITools.AddChild(gridSquadOpponent.gameObject, objAsset);
            objSquad.name = "Squad_" + iInd.ToString("00");
            asset = objSquad.GetComponent<PanelMenuSquadObject>();
            asset.DisableSquad();

            squadOpponentObjects.Add(asset);
        }
    }
    /// <summary>
    /// Shows the local player's identity, respect, win and loss figures, and squad; rivals switches
    /// between the full squad and a single strongest character with a defense rating.
    /// </summary>
    private void LoadPlayer(bool rivals)
    {
        Team tCurrentTeam;
        // Rivals shows the player's defense team, since that is the team opponents face; other
        // modes use the team stored for the current versus mode.
        if(PanelMenuVersus.Mode == eVersusMode.RIVALS)
        {
            tCurrentTeam = GameManager.Instance.MyPlayerData.MyTeam.GetTeam(eGameMode.PVP_DEFENSE);
        }
        else
        {
            tCurrentTeam = GameManager.Instance.MyPlayerData.MyTeam.GetTeam(PanelMenuVersus.Mode);         
        }
        List<CharacterDetails> characters = tCurrentTeam.GetCharacters();

        labelPlayerName.text = AsyncGameManager.GetInstance.GetUserName();
        spritePlayerCountry.spriteName = AsyncGameManager.GetInstance.GetUserCountry().ToLower();
        labelPlayerLevel.text = string.Format(ScriptLocalization.Get("k_LEVEL_LABEL"), GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel);
        labelPlayerAlliance.text = string.Empty;
        string strWins = string.Empty;
        string strLosses = string.Empty;

        PvPSeasons seasonData = GameManager.Instance.ProgressionData.PvPProgressionData.PvPSeasonsData;
        long respect = 0;   // We want to report your respect as 0 if you do not have it.
        if(seasonData != null)
        {
            if (seasonData.activeSeasons != null)
            {
                // Negative scores clamp to zero, so a season score of -30 shows 0.
                respect = (long)Mathf.Max(0f, (float)seasonData.activeSeasons.Score);
            }
        }
        // Counts as active only when season data exists and its league status is Started; missing
        // data counts as inactive.
        bool activeSeason = seasonData != null && seasonData.activeSeasons != null && seasonData.activeSeasons.Status == RG_LeagueStatus.Started;
        activeSeason &= true;

        // Each mode reads its own counters. Rivals sets no best streak, because that row is hidden
        // for rivals further down.
        switch (PanelMenuVersus.Mode)
        {
            case eVersusMode.SINGLE:
                labelPlayerRespect.text = respect.ToString();
                labelPlayerWinStreak.text = GameManager.Instance.ProgressionData.PvPProgressionData.PvPStatsData.Winstreak_1v1.ToString();
                labelPlayerWinStreakBest.text = GameManager.Instance.ProgressionData.PvPProgressionData.PvPStatsData.HighestWinstreak_1v1.ToString();
                strWins = GameManager.Instance.ProgressionData.PvPProgressionData.PvPStatsData.WinCount_1v1.ToString();
                strLosses = GameManager.Instance.ProgressionData.PvPProgressionData.PvPStatsData.LoseCount_1v1.ToString();
                break;
            case eVersusMode.TAG:
                // Tag stats come from per-event data keyed by the event's league id; with no
                // event, or no data for it, every tag figure shows 0.
                EventSpecificData m = panelVersus.ModeEvent == null ? null : GameManager.Instance.ProgressionData.PvPProgressionData.EventSpecificDataHandler.GetEventSpecificData(panelVersus.ModeEvent.league.id);

                labelPlayerRespect.text = respect.ToString();
                labelPlayerWinStreak.text = m == null ? "0" : m.m_Winsteak.ToString();
                labelPlayerWinStreakBest.text = m == null ? "0" : m.m_BestWinSteak.ToString();
                strWins = m == null ? "0" : m.m_WinCount.ToString();
                strLosses = m == null ? "0" : m.m_LoseCount.ToString();
                break;
            case eVersusMode.RIVALS:
                labelPlayerRespect.text = respect.ToString();
                labelPlayerWinStreak.text = GameManager.Instance.ProgressionData.PvPProgressionData.PvPStatsData.Winstreak_Rivals.ToString();
                strWins = GameManager.Instance.ProgressionData.PvPProgressionData.PvPStatsData.WinCount_Rivals.ToString();
                strLosses = GameManager.Instance.ProgressionData.PvPProgressionData.PvPStatsData.LoseCount_Rivals.ToString();
                break;
        }
        // Sponsored events hide the whole respect block; otherwise an inactive season swaps the
        // number and icon for the inactive label.
        if (panelVersus.ModeEvent != null && panelVersus.ModeEvent.IsSponsored)
        {
            if (objPlayerRespect.activeSelf)
                objPlayerRespect.SetActive(false);
        }
        else
        {
            if (!objPlayerRespect.activeSelf)
                objPlayerRespect.SetActive(true);

            if (!activeSeason)
            {
                labelPlayerRespect.enabled = false;
                spritePlayerRespect.enabled = false;
                labelPlayerSeasonInactive.enabled = true;

            }
            else
            {
                labelPlayerRespect.enabled = true;
                spritePlayerRespect.enabled = true;
                labelPlayerSeasonInactive.enabled = false;

            }

            // Centers the icon and number as a pair with 10 units between them: a 60-wide label
            // and 30-wide sprite give width 100, so the sprite sits at -50 and the label at +50.
            float width = labelPlayerRespect.width + spritePlayerRespect.width + 10;
            spritePlayerRespect.cachedTransform.localPosition = new Vector3(-width / 2f, 0);
            labelPlayerRespect.cachedTransform.localPosition = new Vector3(width / 2f, 0);
        }
        gridStatsPlayer.Reposition();

        // Uses NGUI color markup to show wins in green and losses in red, as in "12 - 7".
        labelPlayerWinRate.text = string.Format("[00FF00]{0}[-] - [FF0000]{1}", strWins, strLosses);
        // In rivals the defense row shows the team rating, rounded, in place of the best-streak
        // row; other modes swap them back.
        if (rivals)
        {
            labelPlayerDefense.text = Mathf.Round(CharacterDetails.GetTeamRating(characters)).ToString();
            labelPlayerDefense.cachedTransform.parent.gameObject.SetActive(true);
            labelPlayerWinStreakBest.cachedTransform.parent.gameObject.SetActive(false);
        }
        else
        {
            labelPlayerDefense.cachedTransform.parent.gameObject.SetActive(false);
            labelPlayerWinStreakBest.cachedTransform.parent.gameObject.SetActive(true);
        }

        int iInd;
        int iCnt = 0;
        // Outside rivals, null team entries are skipped, so the shown characters pack into the
        // first slots without gaps.
        if (!rivals)
        {
            for (iInd = 0; iInd < characters.Count; iInd++)
            {
                if (characters[iInd] == null)
                    continue;

                squadPlayerObjects[iCnt].InitSquad(characters[iInd], true);
                squadPlayerObjects[iCnt].EnableSquadInfo();
                iCnt++;
            }
        }
        else
        {
            // Rivals shows only the character with the highest CharRating; ties keep the earlier
            // one, and if no rating is above 0, iIndRival stays -1 and no slot is filled.
            int iIndRival = -1;
            int iVal;
            int iValHigh = 0;
            int iValTotal = 0;
            for (iInd = 0; iInd < characters.Count; iInd++)
            {
                if (characters[iInd] == null)
                    continue;

                iVal = (int)characters[iInd].CharRating;
                iValTotal += iVal;
                if (iVal > iValHigh)
                {
                    iValHigh = iVal;
                    iIndRival = iInd;
                }    
            }

            if (iIndRival > -1)
            {
                squadPlayerObjects[0].InitSquad(characters[iIndRival], true);
                squadPlayerObjects[0].EnableSquadInfo(characters[iIndRival]);
                iCnt++;
            }
        }

        // Slots past the last filled one are disabled, so a smaller team does not leave characters
        // from a previous load.
        for (iInd = iCnt; iInd < squadPlayerObjects.Count; iInd++)
        {
            squadPlayerObjects[iInd].DisableSquad();
        }
        gridSquadPlayer.enabled = true;
        gridSquadPlayer.Reposition();
        // Puts the info block just right of the shown slots, starting from x = -616: cellWidth
        // 100, two slots and scale 1 give x = -416.
        objPlayerInfo.transform.localPosition = new Vector3(-616f + gridSquadPlayer.cellWidth * iCnt * gridSquadPlayer.transform.localScale.x, 0f);
    }
    /// <summary>
    /// Used after a new search result: the panel is reloaded, then tweened from its current spot,
    /// off-screen after OnButton_FindNew, back to its on-screen position.
    /// </summary>
    public void ReloadOpponent(Opponent oppData, bool rivals)
    {
        LoadOpponent(oppData, rivals);
        TweenPosition.Begin(objOpponent, delayOn, posOpponentOn).method = UITweener.Method.EaseInOut;
    }
    /// <summary>
    /// Mirrors LoadPlayer for the opponent, but takes name, level, respect and match figures from
    /// oppData, and takes characters from mode-specific progression data.
    /// </summary>
    private void LoadOpponent(Opponent oppData, bool rivals)
    {
        labelOpponentName.text = oppData.DisplayName;
        spriteOpponentCountry.spriteName = oppData.oppUser.country.ToLower();
        labelOpponentLevel.text = string.Format(ScriptLocalization.Get("k_LEVEL_LABEL"), oppData.Level);
        labelOpponentAlliance.text = string.Empty;
        labelOpponentRespect.text = oppData.Respect.ToString();
        labelOpponentWinStreak.text = oppData.WinStreak.ToString();
        labelOpponentWinRate.text = string.Format("[00FF00]{0}[-] - [FF0000]{1}", oppData.MatchesWon, oppData.MatchesLost);


        // ModeSlots caps how many opponent characters are shown.
        int iMax = PanelMenuVersus.ModeSlots;
        int iCnt = 0;
        int iVal = 0;
        List<CharacterDetails> charactersOpp = new List<CharacterDetails>();
        switch (PanelMenuVersus.Mode)
        {
            case eVersusMode.RIVALS:

                // Rivals opponents come from the episode's EASY opponent list; as for the player,
                // only the highest-rated character is shown.
                List<CharacterDetails> characters = GameManager.Instance.ProgressionData.PvPRivalData.EpisodeData.GetAllOpponents(eDifficulty.EASY);
                int iIndRival = -1;
                int iCurVal;
                int iValHigh = 0;
                int iValTotal = 0;
                for (int iInd = 0; iInd < characters.Count; iInd++)
                {
                    if (characters[iInd] == null)
                        continue;

                    iCurVal = (int)characters[iInd].CharRating;
                    iValTotal += iCurVal;
                    if (iCurVal > iValHigh)
                    {
                        iValHigh = iCurVal;
                        iIndRival = iInd;
                    }
                }
                if (iIndRival > -1)
                {
                    charactersOpp = new List<CharacterDetails>
                    {
                        characters[iIndRival]
                    };
                }

                // The rivals rating label and, further down, the defense label show the sum of all
                // non-null ratings, not the single shown character's rating.
                iVal = iValTotal;
                labelOpponentRivalsRating.text = iVal.ToString();
                labelOpponentRivalsCount.text = oppData.DefenseSlots.ToString();
                objRivals.SetActive(true);
                break;
            // Single and tag each set their character list, then jump to default to hide the
            // rivals block; tag needs panelVersus.ModeEvent to be set.
            case eVersusMode.SINGLE:
                charactersOpp = GameManager.Instance.ProgressionData.PvPProgressionData.PvP1v1ProgressionData.OpponentData.GetTeamDetails();
                goto default;
            case eVersusMode.TAG:
                charactersOpp = panelVersus.ModeEvent.PvPTagModeData.OpponentData.GetTeamDetails();
                goto default;
            default:
                objRivals.SetActive(false);
                break;
        }

        // As on the player side, rivals shows the defense row and hides the best-streak row; only
        // non-rivals writes the best streak.
        if (rivals)
        {
            labelOpponentDefense.text = iVal.ToString();
            labelOpponentDefense.cachedTransform.parent.gameObject.SetActive(true);
            labelOpponentWinStreakBest.cachedTransform.parent.gameObject.SetActive(false);
        }
        else
        {
            labelOpponentWinStreakBest.text = oppData.WinStreakBest.ToString();
            labelOpponentDefense.cachedTransform.parent.gameObject.SetActive(false);
            labelOpponentWinStreakBest.cachedTransform.parent.gameObject.SetActive(true);
        }

        // Sponsored events hide the respect block; otherwise the icon and number are spaced around
        // the center with the same arithmetic as on the player side.
        if (panelVersus.ModeEvent != null && panelVersus.ModeEvent.IsSponsored)
        {
            if (objOpponentRespect.activeSelf)
                objOpponentRespect.SetActive(false);
        }
        else
        {
            if (!objOpponentRespect.activeSelf)
                objOpponentRespect.SetActive(true);

            float width = labelOpponentRespect.width + spriteOpponentRespect.width + 10;
            spriteOpponentRespect.cachedTransform.localPosition = new Vector3(-width / 2f, 0);
            labelOpponentRespect.cachedTransform.localPosition = new Vector3(width / 2f, 0);

            // The inactive check reads the local player's season data, so both sides show or hide
            // respect together.
            PvPSeasons seasonData = GameManager.Instance.ProgressionData.PvPProgressionData.PvPSeasonsData;
            bool activeSeason = seasonData != null && seasonData.activeSeasons != null && seasonData.activeSeasons.Status == RG_LeagueStatus.Started;
            activeSeason &= true;

            if (!activeSeason)
            {
                labelOpponentRespect.enabled = false;
                spriteOpponentRespect.enabled = false;
                labelOpponentSeasonInactive.enabled = true;

            }
            else
            {
                labelOpponentRespect.enabled = true;
                spriteOpponentRespect.enabled = true;
                labelOpponentSeasonInactive.enabled = false;

            }
        }
        gridStatsOpponent.Reposition();

        // The loop stops at ModeSlots or the list's end; null entries use no slot, so iCnt counts
        // only filled slots.
        for (iVal = 0; iVal < iMax && iVal < charactersOpp.Count; iVal++)
        {
            if (charactersOpp[iVal] == null)
                continue;

            Debug.Log("LoadOpponent -> " + charactersOpp[iVal].m_eNames + ", " + charactersOpp[iVal].CharacterRarity);

            squadOpponentObjects[iCnt].InitSquad(charactersOpp[iVal], false);
            squadOpponentObjects[iCnt].EnableSquadInfo(charactersOpp[iVal]);
            iCnt++;
        }
        // Clears slots left over from an earlier opponent with more characters.
        for (iVal = iCnt; iVal < squadOpponentObjects.Count; iVal++)
        {
            squadOpponentObjects[iVal].DisableSquad();
        }
        gridSquadOpponent.enabled = true;
        gridSquadOpponent.Reposition();
        // Mirror of the player side: starting from x = 616, the block moves left by the shown
        // slots' width, so cellWidth 100, three slots and scale 1 give x = 316.
        objOpponentInfo.transform.localPosition = new Vector3(616f - gridSquadOpponent.cellWidth * iCnt * gridSquadOpponent.transform.localScale.x, 0f);
    }
    /// <summary>
    /// Shows the integer part of cost.ayp next to the icon chosen for cost.ayo, and centers the
    /// pair.
    /// </summary>
    private void LoadCost(NorneRex.dm cost)
    {
        labelFindCost.text = ((int)cost.ayp).ToString();
        spriteFindCost.spriteName = PanelMenuItemObject.GetCurrencyIcon(cost.ayo, true);
        // Pixel-perfect sizing comes before measuring, so the width below uses the icon's native
        // size.
        spriteFindCost.MakePixelPerfect();

        // The sprite width is scaled by its parent's scale, because the parent is the object moved
        // left; the label goes right by half the total.
        float width = labelFindCost.width + spriteFindCost.width * spriteFindCost.cachedTransform.parent.localScale.x;
        labelFindCost.cachedTransform.localPosition = new Vector3(width / 2f, 0);
        spriteFindCost.cachedTransform.parent.localPosition = new Vector3(-width / 2f, 0);
    }

    /// <summary>
    /// Looks for a new opponent; does nothing while the panel is animating or with no network.
    /// </summary>
    private void OnButton_FindNew()
    {
        if (InTransition)
            return;

        if (!GameManager.Instance.IsNetworkAvailable)
            return;

        // A tag match in event mode counts as ended when there is no current event or its league
        // time has run out; a popup then reports it, and closing the popup returns to mode
        // selection.
        if(GameManager.Instance.CurrentMode == eGameMode.PVP_EVENT && PanelMenuVersus.Mode == eVersusMode.TAG && GameManager.Instance.CurrentEvent == null || 
            (GameManager.Instance.CurrentMode == eGameMode.PVP_EVENT && PanelMenuVersus.Mode == eVersusMode.TAG && GameManager.Instance.CurrentEvent != null && GameManager.Instance.CurrentEvent.league.timeRemaining <= 0))
        {
            PanelPopupOk p = PopupManager.GetInstance.ActivatePopUp<PanelPopupOk>("PanelPopupOk", "ok", ClosePopUp);
            p.ShowPopup(ScriptLocalization.Get("k_EVENT_ENDED"), ScriptLocalization.Get("k_EVENT_ENDED_DESC"), false);
            return;

        }

            // Snaps the opponent off-screen with a zero duration, so ReloadOpponent can slide the
            // next result in.
            TweenPosition.Begin(objOpponent, 0f, posOpponentOff);
        // Raises a normal search with no name, unlike the named lookup in OnSearchSubmit.
        PanelMenuVersus.OnVersusSearchEvent(eVersusSearch.NORMAL, string.Empty);
    }

    /// <summary>
    /// Closing the event-ended popup sends the versus panel back to mode selection before the popup
    /// itself closes.
    /// </summary>
    private void ClosePopUp(string tag, PopupButtonClick buttonclicktype, object typeobj)
    {
        PopUpBase item = (PopUpBase)typeobj;
        panelVersus.State = eVersusState.MODES;
        item.ClosePopup(true);

    }
    /// <summary>
    /// Moves to the next setup step for the mode; ignored while the panel is animating.
    /// </summary>
    private void OnButton_Accept()
    {
        if (InTransition)
            return;
        switch (PanelMenuVersus.Mode)
        {
            case eVersusMode.RIVALS:
                // A team that cannot be edited skips team selection and goes straight to node
                // selection.
                if (!GameManager.Instance.MyPlayerData.CurrentTeam.TeamEditable)
                {
                    panelVersus.State = eVersusState.SELECT_NODE;
                }
                else
                {
                    panelVersus.State = eVersusState.SELECT_TEAM;
                }

                GameManager.Instance.ProgressionData.PvPRivalData.IsPvPRivalSessionOn = true;

                // An opponent is picked on the server only when there is no session yet;
                // continuing an existing session reuses it.
                if (string.IsNullOrEmpty(GameManager.Instance.ProgressionData.PvPRivalData.ActiveSessionID))
                {
                    BriviTecMultiplayer.Instance.SelectOpponent(GameManager.Instance.ProgressionData.PvPRivalData.UserName, null, "pvpsession");
                }
                // Saves right away, so the session flag set above is stored.
                GameManager.Instance.MySaveData.Save(false, false);
                break;
            case eVersusMode.TAG:
                // Same ended-event check as in OnButton_FindNew: tag cannot go on to squad
                // selection once the event has ended.
                if (GameManager.Instance.CurrentMode == eGameMode.PVP_EVENT && PanelMenuVersus.Mode == eVersusMode.TAG && GameManager.Instance.CurrentEvent == null ||
                     (GameManager.Instance.CurrentMode == eGameMode.PVP_EVENT && PanelMenuVersus.Mode == eVersusMode.TAG && GameManager.Instance.CurrentEvent != null && GameManager.Instance.CurrentEvent.league.timeRemaining <= 0))
                {
                    PanelPopupOk p = PopupManager.GetInstance.ActivatePopUp<PanelPopupOk>("PanelPopupOk", "ok", ClosePopUp);
                    p.ShowPopup(ScriptLocalization.Get("k_EVENT_ENDED"), ScriptLocalization.Get("k_EVENT_ENDED_DESC"), false);
                    return;
                }
                panelVersus.State = eVersusState.SELECT_SQUAD;
                break;
            default:
                panelVersus.State = eVersusState.SELECT_SQUAD;
                break;
        }
    }

    /// <summary>
    /// Passes the chosen revenge session to the owning versus panel unchanged.
    /// </summary>
    public void OnSelectRevengeOpponent(RG_Session currentSession)
    {
        panelVersus.OnSelectRevengeOpponent(currentSession);
    }
}
