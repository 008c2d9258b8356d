/*
 * Shows a pop-up listing an event's rewards under two tabs: score milestones, and rank rewards (or
 * alliance rank rewards when the clan flag is set). ShowPopup stores the event, player rank, entry
 * total, guest flag and login callback, then fills the title and score. InitRewards then builds
 * one pool of row objects, sized for the longer reward list, and opens the milestone tab.
 * ToggleRewards switches tabs and refills that same pool through one of the three Load methods.
 * Each Load method enables one row per reward it has and hides the surplus rows.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using I2.Loc;

public class PanelPopupEventRewards : PopUpBase
{
    public UILabel labelTitle;
    public UILabel labelPoints;
    public UILabel labelRankTitle;
    public UILabel labelRank;

    public UILabel labelToggleMilestone;
    public UILabel labelToggleRank;
    public UISprite spriteToggle;

    public UIPanel panelRewards;
    public UIGrid gridRewards;

    public GameObject objLogin;

    /// <summary>
    /// One row per entry of the longer of the two reward lists, so either tab fits and the shorter
    /// tab hides the rows it does not use.
    /// </summary>
    private List<PanelPopupEventRewardsObject> rewardObjects;
    private bool _milestone;
    private bool _guest;
    private bool _clan; // sponsored-alliance
    private long _rank;
    private long _total;
    private EventData _data;
    private Action _callback;

    private void LoadMilestoneRewards()
    {
        // The row whose zero-based index equals ProgressRewardIndex + 1 gets the highlighted
        // background; a ProgressRewardIndex of 2 highlights the row at index 3.
        int milestone = _data.ProgressRewardIndex + 1;
        int count = Mathf.Min(rewardObjects.Count, _data.progressRewards.Count);
        // Negative scores clamp to 0 before reaching the rows.
        long score = (long)Mathf.Max(0f, (float)_data.Score);

        int i = 0;
        for (; i < count; i++)
        {
            rewardObjects[i].EnableReward(i, milestone, score, _data.progressRewards[i]);
        }

        for (i = count; i < rewardObjects.Count; i++)
        {
            rewardObjects[i].DisableRewards();
        }
    }

    private void LoadRankRewards(bool locked)
    {
        int count = Mathf.Min(rewardObjects.Count, _data.rankRewards.Count);
        // Carries the previous reward's Limit so each row can label its band as the span after it;
        // Limits 1, 3 and 10 give the labels 1, 2 - 3 and 4 - 10.
        int numberPrev = 0;
        long rank = _rank;
        long score = (long)Mathf.Max(0f, (float)_data.Score);
        bool isTopPercent = false;

        int i = 0;
        for (; i < count; i++)
        {
            // When the list switches between top-percent and absolute-rank rewards, the previous
            // limit restarts at 0. The first row of the new kind is then labelled from the top,
            // instead of continuing from a limit measured in the other unit.
            if (isTopPercent == true && _data.rankRewards[i].IsTopPercent == false
            || isTopPercent == false && _data.rankRewards[i].IsTopPercent == true)
            {
                numberPrev = 0;
                isTopPercent = _data.rankRewards[i].IsTopPercent;
            }
            // Once a row reports the player inside its band, rank becomes -1, which fails every
            // later row's check. At most one row is highlighted.
            if (rewardObjects[i].EnableReward(numberPrev, rank, _total, score, locked, _data.rankRewards[i]) == true)
            {
                rank = -1;
            }
            numberPrev = (int)_data.rankRewards[i].Limit;
        }

        for (i = count; i < rewardObjects.Count; i++)
        {
            rewardObjects[i].DisableRewards();
        }
    }

    // sponsored-alliance -->
    private void LoadAllianceRewards(bool locked)
    {
        // Same grouping and single-highlight rules as LoadRankRewards, applied to the alliance
        // reward list.
        int count = Mathf.Min(rewardObjects.Count, _data.allianceRewards.Count);
        int numberPrev = 0;
        long rank = _rank;
        long score = (long)Mathf.Max(0f, (float)_data.Score);
        bool isTopPercent = false;

        int i = 0;
        for (; i < count; i++)
        {
            if (isTopPercent == true && _data.allianceRewards[i].IsTopPercent == false
            || isTopPercent == false && _data.allianceRewards[i].IsTopPercent == true)
            {
                numberPrev = 0;
                isTopPercent = _data.allianceRewards[i].IsTopPercent;
            }
            if (rewardObjects[i].EnableReward(numberPrev, rank, _total, score, locked, _data.allianceRewards[i]) == true)
            {
                rank = -1;
            }
            numberPrev = (int)_data.allianceRewards[i].Limit;
        }

        for (i = count; i < rewardObjects.Count; i++)
        {
            rewardObjects[i].DisableRewards();
        }
    }

    //-------------------------------------------------------------------------
    // PUBLIC METHODS
    //-------------------------------------------------------------------------
    public void ShowPopup(EventData eventData, long playerRank, long totalEntries, bool guest = false,
        Action loginCallback = null, bool clan = false) // sponsored-alliance, add clan as input
    {
        AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Popup");

        _data = eventData;
        _rank = playerRank;
        _total = totalEntries;
        _guest = guest;
        _callback = loginCallback;
        _clan = clan;

        labelTitle.text = _data.league.name;

        long score = (long)Mathf.Max(0f, (float)_data.Score);
        // Scores of 9999999 or more show the fixed text 9999999+.
        labelPoints.text = score < 9999999 ? Mathf.FloorToInt(score).ToString() : "9999999+";

        InitRewards();
    }

    private void InitRewards()
    {
        int progressLength = _data.progressRewards.Count;
        int rankLength;

        if (_clan) rankLength = _data.allianceRewards.Count;
        else rankLength = _data.rankRewards.Count;

        // The pool must be large enough for whichever list the rank tab will use, alliance or
        // player.
        int count = Mathf.Max(progressLength, rankLength);
        GameObject goPrefab = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Popup/PanelPopupEventRewardsObject");
        PanelPopupEventRewardsObject script = null;
        rewardObjects = new List<PanelPopupEventRewardsObject>();
        for (int i = 0; i < count; i++)
        {
            GameObject goReward = NGUITools.AddChild(gridRewards.gameObject, goPrefab);
            goReward.name = "Rewards_" + i.ToString("00");
            script = goReward.GetComponent<PanelPopupEventRewardsObject>();
            script.InitRewards();
            rewardObjects.Add(script);
        }
        // Opens on the milestone tab; this call is also what first fills the rows, since the loop
        // above only creates them.
        ToggleRewards(true);
    }

    private void ToggleRewards(bool milestone)
    {
        _milestone = milestone;

        GameObject spriteToggleGO = spriteToggle.cachedGameObject;
        float duration = 0.1f;
        // Slides the toggle highlight sprite over the selected tab's label in 0.1 seconds.
        TweenPosition.Begin(spriteToggleGO, duration, (_milestone ? labelToggleMilestone : labelToggleRank).cachedTransform.localPosition);

        labelToggleMilestone.color = _milestone ? Color.black : Color.white;
        labelToggleMilestone.effectStyle = _milestone ? UILabel.Effect.Outline : UILabel.Effect.None;
        labelToggleRank.color = _milestone ? Color.white : Color.black;
        labelToggleRank.effectStyle = _milestone ? UILabel.Effect.None : UILabel.Effect.Outline;

        labelRankTitle.text = ScriptLocalization.Get(_milestone ? "k_MILESTONES" : "k_RANK_CURRENT_EV");
        // The milestone tab shows ProgressRewardIndex + 1 over the number of milestones, such as
        // 3/8. The rank tab shows the rank, or N/A when it is 0 or less.
        labelRank.text = (_milestone ?
            string.Format("{0}/{1}", _data.ProgressRewardIndex + 1, _data.progressRewards.Count) :
            (_rank > 0 ? ((int)_rank).ToString() : "N/A"));

        if (_milestone) LoadMilestoneRewards();
        else
        {
            // Rank rows are locked only while the event is in the season mode matching the list
            // used (alliance or PvP) and not every progress reward has been taken. Each row draws
            // its own lock overlay.
            if (_clan) LoadAllianceRewards(!_milestone && _data.mode == eGameMode.ALLIANCE_SEASONS && !_data.AllProgressRewardsTaken); // sponsored-alliance
            else LoadRankRewards(!_milestone && _data.mode == eGameMode.PVP_SEASONS && !_data.AllProgressRewardsTaken);
        }

        // The login prompt shows only on the rank tab, and only for a guest who was given a
        // callback.
        objLogin.SetActive(!_milestone && _guest && _callback != null);
        // Resets the scroll and re-lays the grid after rows were enabled or hidden, so the layout
        // matches the new row set.
        panelRewards.GetComponent<UIScrollView>().ResetPosition();
        gridRewards.Reposition();
        gridRewards.enabled = true;
    }

    private void OnButton_Toggle()
    {
        AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Toggle");

        ToggleRewards(!_milestone);
    }

    private void OnButton_AttemptLogin()
    {
        // The popup closes before the callback runs; clearing the callback afterwards makes a
        // second tap do nothing.
        if (_guest && _callback != null)
        {
            ClosePopup(true);
            _callback();
            _callback = null;
        }
    }
}
