/*
 * Shows a versus season bar with the respect score, a countdown, and either reward milestones
 * along a progress bar or the player's rank once every progress reward is taken. InitializePanel
 * builds five hidden milestone markers and spreads the left and right groups to the screen edges.
 * EnableSeason accepts only data whose league has started and hides the panel otherwise. It then
 * lays out the score and the milestone or rank view. Finally it starts a per-frame countdown that
 * ends when the data is cleared or its status changes, and then raises the versus refresh event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BriviTec;

public class PanelMenuVersusSeasonObject : PanelBase
{
    private const int INIT_MILESTONES = 5;

    public UISprite spriteBkg;

    [Header("Left")]
    public GameObject objLeft;
    public UILabel labelTimer;
    public UISprite spriteRespect;
    public UILabel labelRespect;

    [Header("Progress")]
    public GameObject objProgress;
    public UIProgressBar barMilestone;
    public GameObject objMilestoneMarkers;

    [Header("Rank")]
    public GameObject objRank;
    public GameObject objRankRight;
    public UILabel labelRank;

    [Header("Right")]
    public GameObject objRight;
    public GameObject buttonRewards;
    public GameObject buttonLeaderboard;

    List<PanelMenuVersusSeasonMilestoneObject> milestoneObjects;
    /// <summary>
    /// Season shown right now; null while hidden, which also ends the countdown loop.
    /// </summary>
    EventData _data = null;

#region [INIT]
    public override void InitializePanel()
    {
        #region SEASON MILESTONE MARKERS
        int milestones = INIT_MILESTONES;

        GameObject prefabMilestone = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuVersusSeasonMilestoneObject");
        GameObject instance;
        PanelMenuVersusSeasonMilestoneObject s = null;

        milestoneObjects = new List<PanelMenuVersusSeasonMilestoneObject>();
        // Pre-built pool; GetMilestoneObject grows it when a season has more than five rewards.
        for (int i = 0; i < milestones; i++)
        {
            instance = NGUITools.AddChild(barMilestone.gameObject, prefabMilestone);
            s = instance.GetComponent<PanelMenuVersusSeasonMilestoneObject>();
            s.DisableMilestone();
            milestoneObjects.Add(s);
        }
        #endregion

        #region ADJUST LEFT & RIGHT SIDE BASED ON WIDTH
        float relativeSizeX = UIManager.RelativeSize.x;
        Vector3 lPos = objLeft.transform.localPosition;
        lPos.x = -relativeSizeX / 2f;
        objLeft.transform.localPosition = lPos;

        Vector3 rPos = objRight.transform.localPosition;
        rPos.x = relativeSizeX / 2f;
        objRight.transform.localPosition = rPos;
        #endregion

        spriteBkg.width = (int)relativeSizeX + 100;
    }
#endregion

    public void EnableSeason(EventData data, bool instant)
    {
        if (data == null || data.league.Status != BriviTecMultiplayer.RG_LeagueStatus.Started)
        {
            DisableSeason(instant);
            return;
        }

        _data = data;
        Enable(instant);

        LoadSeason();
    }

    public void DisableSeason(bool instant)
    {
        StopAllCoroutines();
        _data = null;
        Disable(instant);
    }

    void LoadSeason()
    {
        #region RESPECT BAR
        // Negative scores are shown as 0 and fractions are dropped.
        labelRespect.text = Mathf.FloorToInt(Mathf.Max(0, (float)_data.Score)).ToString();

        // Width of the icon at its scale plus the label plus a 5 unit gap; icon and label sit at
        // minus and plus half of it, so the pair is centred.
        float respectWidth = spriteRespect.width * spriteRespect.cachedTransform.localScale.x + labelRespect.width + 5f;
        spriteRespect.cachedTransform.localPosition = new Vector3(-respectWidth / 2f, 0);
        labelRespect.cachedTransform.localPosition = new Vector3(respectWidth / 2f, 0);
        #endregion

        #region PROGRESS BAR | RANK
        if (_data.AllProgressRewardsTaken)
        {
            LoadSeasonRank();
        }
        else
        {
            LoadSeasonMilestones();
        }
        #endregion

        // Stopping by name first keeps a single countdown running across reloads.
        StopCoroutine("DelayedUpdateSeason");
        StartCoroutine("DelayedUpdateSeason");
    }

    void LoadSeasonRank()
    {
        objProgress.SetActive(false);

        objRank.SetActive(true);
        objRankRight.SetActive(true);
        labelRank.text = _data.milestoneRank.ToString();

        buttonLeaderboard.SetActive(true);

        Vector3 bPos = buttonRewards.transform.localPosition;
        // Moves the rewards button to y 42 while the leaderboard button is shown; the milestone
        // view puts it back at 0.
        bPos.y = 42f;
        buttonRewards.transform.localPosition = bPos;
    }

    void LoadSeasonMilestones()
    {
        objProgress.SetActive(true);

        objRank.SetActive(false);
        objRankRight.SetActive(false);

        int milestones = _data.progressRewards.Count;
        float bkgWidth = barMilestone.foregroundWidget.width;
        // The bar is split into equal slots, one per reward. Marker i sits at the end of slot i,
        // nudged 6 units right, except the last, which lands on the bar's right end.
        float milestoneWidth = bkgWidth / milestones;
        double score = Mathf.Max(0, (float)_data.Score);

        PanelMenuVersusSeasonMilestoneObject milestoneObject = null;
        Vector3 pos = new Vector3(-barMilestone.foregroundWidget.width / 2f, 0f);
        Vector3 padding = new Vector3(6f, 0f);
        for (int i = 0; i < milestones; i++)
        {
            pos.x += milestoneWidth;

            milestoneObject = GetMilestoneObject(i);
            if (milestoneObject != null)
            {
                milestoneObject.EnableMilestone(_data.progressRewards[i].Limit, score, i < milestones - 1 ? pos + padding : pos);
            }
        }

        // Markers beyond this season's reward count are hidden, not destroyed.
        for (int i = milestones; i < milestoneObjects.Count; i++)
        {
            milestoneObjects[i].DisableMilestone();
        }

        // The bar fills whole slots for the rewards before the current one, then the fraction of
        // the current slot's score range reached. Example: four rewards with limits 100, 300 and
        // so on, a ProgressRewardIndex of 0 and a score of 200 give slot 1 with range 100 to 300,
        // half reached, so 0.25 + 0.125 = 0.375.
        int currentRewardIndex = Mathf.Clamp(_data.ProgressRewardIndex + 1, 0, milestones - 1);
        int previousRewardIndex = Mathf.Clamp(currentRewardIndex - 1, 0, milestones);
        float previousLimit = currentRewardIndex > 0 ? (float)_data.progressRewards[previousRewardIndex].Limit : 0f;
        float targetLimit = (float)_data.progressRewards[currentRewardIndex].Limit;
        float limitDiff = targetLimit - previousLimit;
        float currentDiff = (float)score - previousLimit;
        float currentPercent = currentDiff / limitDiff;
        float progress = (float)currentRewardIndex / (float)milestones + ((1f / milestones) * currentPercent);
        barMilestone.Set(progress, false);

        buttonLeaderboard.SetActive(false);

        pos = buttonRewards.transform.localPosition;
        pos.y = 0f;
        buttonRewards.transform.localPosition = pos;
    }

    /// <summary>
    /// Returns the pooled marker at the index, or instantiates another one under the bar and adds
    /// it to the pool.
    /// </summary>
    PanelMenuVersusSeasonMilestoneObject GetMilestoneObject(int index)
    {
        if (index < milestoneObjects.Count)
        {
            return milestoneObjects[index];
        }

        PanelMenuVersusSeasonMilestoneObject milestoneObject = NGUITools.AddChild(barMilestone.gameObject, Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuVersusSeasonMilestoneObject")).GetComponent<PanelMenuVersusSeasonMilestoneObject>();
        milestoneObjects.Add(milestoneObject);
        return milestoneObject;
    }

    IEnumerator DelayedUpdateSeason()
    {
        // The starting status is kept so a change ends the loop; until then the timer label is
        // rewritten every frame.
        BriviTecMultiplayer.RG_LeagueStatus status = _data.Status;
        while (_data != null && _data.Status == status)
        {
            labelTimer.text = BriviTecMultiplayer.FormattedTime((long)_data.league.timeRemaining);

            yield return 0;
        }

        PanelMenuVersus.OnVersusEventRefreshEvent(true);
    }
}
