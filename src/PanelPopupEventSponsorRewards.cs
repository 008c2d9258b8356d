/*
 * Shows a sponsored event's rank rewards as a single list. ShowPopup stores the event and player
 * rank and sets the title and capped score. InitRewards then creates hidden row objects, and
 * LoadRankRewards enables one row per rank reward and hides the rest. Each row receives the
 * previous reward's limit so it can label its own rank band.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;
using ZalreLia.Utilities;

public class PanelPopupEventSponsorRewards : PopUpBase
{
    public UILabel labelTitle;
    public UILabel labelPoints;
    public UILabel labelRankTitle;
    public UILabel labelRank;

    public UIPanel panelRewards;
    public UIGrid gridRewards;

    private List<PanelPopupEventSponsorRewardsObject> rewardObjects;
    private long _rank;
    private EventData _data;

    private void LoadRankRewards()
    {
        labelRankTitle.text = ScriptLocalization.Get("k_RANK_CURRENT_EV");
        labelRank.text = _rank > 0 ? ((int)_rank).ToString() : "N/A";

        // Unlike the standard rewards pop-up, rank is not cleared after a match, so each row tests
        // the player's rank on its own.
        int count = Mathf.Min(rewardObjects.Count, _data.rankRewards.Count);
        int numberPrev = 0;
        long rank = _rank;
        for (int i = 0; i < count; i++)
        {
            rewardObjects[i].EnableReward(numberPrev, rank, _data.rankRewards[i]);
            numberPrev = (int)_data.rankRewards[i].Limit;
        }

        for (int i = count; i < rewardObjects.Count; i++)
        {
            rewardObjects[i].DisableReward();
        }

        panelRewards.GetComponent<UIScrollView>().ResetPosition();
        gridRewards.Reposition();
        gridRewards.enabled = true;
    }

    public void ShowPopup(EventData eventData, long playerRank)
    {
        AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Popup");

        _data = eventData;
        _rank = playerRank;

        labelTitle.text = _data.league.name;

        Int64 score = (Int64)Mathf.Max(0f, (float)_data.Score);
        labelPoints.text = score < 9999999 ? Mathf.FloorToInt(score).ToString() : "9999999+";

        InitRewards();
    }

    private void InitRewards()
    {
        // Sized to the longer of the progress and rank lists; rows beyond the rank list stay
        // hidden.
        int count = Mathf.Max(_data.progressRewards.Count, _data.rankRewards.Count);
        GameObject goPrefab = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Popup/PanelPopupEventSponsorRewardsObject");
        PanelPopupEventSponsorRewardsObject script = null;
        rewardObjects = new List<PanelPopupEventSponsorRewardsObject>();
        for (int i = 0; i < count; i++)
        {
            GameObject goReward = NGUITools.AddChild(gridRewards.gameObject, goPrefab);
            goReward.name = "Rewards_" + i.ToString("00");
            script = goReward.GetComponent<PanelPopupEventSponsorRewardsObject>();
            // Rows start hidden, and only LoadRankRewards turns them on.
            script.DisableReward();
            rewardObjects.Add(script);
        }
        LoadRankRewards();
    }
}
