using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the current league season as a bar across the screen: the score, a live countdown, and
/// either a milestone progress bar or, once all progress rewards are taken, the season rank with a
/// leaderboard button. EnableSeason stores the event data and builds the view only while the league
/// has started; otherwise it hides the panel. A pool of milestone markers under the progress bar is
/// filled in InitializePanel and grown on demand. A coroutine updates the timer every frame and
/// raises the alliance season refresh event once the status it started with changes.
/// </summary>
public class PanelMenuAllianceSeasonObject : PanelBase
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
  public GameObject objRankRight;
  public UILabel labelRank;
  [Header("Right")]
  public GameObject objRight;
  public GameObject buttonRewards;
  public GameObject buttonLeaderboard;

  private List<PanelMenuVersusSeasonMilestoneObject> milestoneObjects;
  /// <summary>
  /// Null while the panel is disabled; the timer coroutine stops when this is cleared.
  /// </summary>
  private EventData _data;

  public override void InitializePanel()
  {
    int num1 = 5;
    GameObject original = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuVersusSeasonMilestoneObject");
    PanelMenuVersusSeasonMilestoneObject component = null;
    this.milestoneObjects = new List<PanelMenuVersusSeasonMilestoneObject>();
    for (int index = 0; index < num1; ++index)
    {
      GameObject child = NGUITools.AddChild(this.barMilestone.gameObject, original);
      component = child.GetComponent<PanelMenuVersusSeasonMilestoneObject>();
      component.DisableMilestone();
      this.milestoneObjects.Add(component);
    }
    // The left and right groups are pinned to half the relative screen width on each side, and the
    // background is 100 units wider than that width. For example, a width of 1200 puts them at
    // -600 and 600 with a 1300-wide background.
    float x = UIManager.RelativeSize.x;
    Vector3 localPosition = this.objLeft.transform.localPosition;
    localPosition.x = -x / 2f;
    this.objLeft.transform.localPosition = localPosition;
    localPosition = this.objRight.transform.localPosition;
    localPosition.x = x / 2f;
    this.objRight.transform.localPosition = localPosition;
    this.spriteBkg.width = (int) x + 100;
  }

  public void EnableSeason(EventData data, bool instant)
  {
    if (data == null || data.league.Status != BriviTec.BriviTecMultiplayer.RG_LeagueStatus.Started)
    {
      this.DisableSeason(instant);
    }
    else
    {
      this._data = data;
      this.Enable(instant);
      this.LoadSeason();
    }
  }

  public void DisableSeason(bool instant)
  {
    // Coroutines stop before _data is cleared, so disabling does not raise the refresh event.
    this.StopAllCoroutines();
    this._data = null;
    this.Disable(instant);
  }

  private void LoadSeason()
  {
    // Negative scores show as 0.
    this.labelRespect.text = Mathf.FloorToInt(Mathf.Max(0.0f, (float) this._data.Score)).ToString();
    // Centres the icon and label as a pair. The total width is the icon width times its x scale,
    // plus the label width, plus a gap of 5: for example, 40 * 1 + 55 + 5 = 100 puts the icon at
    // -50 and the label at 50.
    float num2 = (float) this.spriteRespect.width * this.spriteRespect.cachedTransform.localScale.x + (float) this.labelRespect.width + 5f;
    this.spriteRespect.cachedTransform.localPosition = new Vector3(-num2 / 2f, 0.0f);
    this.labelRespect.cachedTransform.localPosition = new Vector3(num2 / 2f, 0.0f);
    if (!this._data.AllProgressRewardsTaken)
      this.LoadSeasonMilestones();
    else
      this.LoadSeasonRank();
    // The coroutine is started by name so that StopCoroutine with the same name can cancel an
    // earlier run, which leaves one timer loop per load.
    this.StopCoroutine("DelayedUpdateSeason");
    this.StartCoroutine("DelayedUpdateSeason");
  }

  private void LoadSeasonRank()
  {
    this.objProgress.SetActive(false);
    this.objRankRight.SetActive(true);
    this.labelRank.text = this._data.milestoneRank.ToString();
    this.buttonLeaderboard.SetActive(true);
    Vector3 vector3 = this.buttonRewards.transform.localPosition;
    // The rewards button moves up to y 42 beside the leaderboard button; LoadSeasonMilestones
    // moves it back to 0.
    vector3.y = 42f;
    this.buttonRewards.transform.localPosition = vector3;
  }

  private void LoadSeasonMilestones()
  {
    this.objProgress.SetActive(true);
    this.objRankRight.SetActive(false);
    int index1 = this._data.progressRewards.Count;
    float barWidth = (float) this.barMilestone.foregroundWidget.width;
    // Markers are spaced evenly, with reward i placed (i + 1) steps from the bar's left edge, and
    // every marker but the last is shifted 6 units right. For example, a width of 400 with 4
    // rewards gives x of -94, 6, 106 and 200.
    float step = barWidth / (float) index1;
    double score = (double) Mathf.Max(0.0f, (float) this._data.Score);
    PanelMenuVersusSeasonMilestoneObject milestoneObject = null;
    Vector3 vector3_1 = new Vector3((float) -this.barMilestone.foregroundWidget.width / 2f, 0.0f);
    Vector3 vector3_2 = new Vector3(6f, 0.0f);
    for (int index2 = 0; index2 < index1; ++index2)
    {
      vector3_1.x += step;
      milestoneObject = this.GetMilestoneObject(index2);
      if (milestoneObject != null)
      {
        double limit = this._data.progressRewards[index2].Limit;
        Vector3 offset = index2 < index1 - 1 ? vector3_1 + vector3_2 : vector3_1;
        milestoneObject.EnableMilestone(limit, score, offset);
      }
    }
    // Pooled markers beyond the reward count are hidden.
    for (int index2 = index1; index2 < this.milestoneObjects.Count; ++index2)
      this.milestoneObjects[index2].DisableMilestone();
    // nextIndex is one past ProgressRewardIndex, clamped to the rewards. The bar fills whole
    // segments before it plus the fraction of the current segment, so a score equal to a limit
    // lands on that reward's marker. For example, with 4 rewards, ProgressRewardIndex 0, limits
    // 100 and 250 for rewards 0 and 1, and a score of 175: the fraction is 0.5 and the progress is
    // 1/4 + 0.5/4 = 0.375.
    int nextIndex = Mathf.Clamp(this._data.ProgressRewardIndex + 1, 0, index1 - 1);
    int previousIndex = Mathf.Clamp(nextIndex - 1, 0, index1);
    // When nextIndex is 0, the segment starts at a score of 0.
    float lower = nextIndex > 0 ? (float) this._data.progressRewards[previousIndex].Limit : 0.0f;
    // nextIndex is clamped to the last reward, so this read is a valid index
    // into progressRewards.
    float upper = (float) this._data.progressRewards[nextIndex].Limit;
    float fraction = ((float) score - lower) / (upper - lower);
    float progress = (float) nextIndex / (float) index1 + 1f / (float) index1 * fraction;
    this.barMilestone.Set(progress, false);
    this.buttonLeaderboard.SetActive(false);
    Vector3 vector3_3 = this.buttonRewards.transform.localPosition;
    vector3_3.y = 0.0f;
    this.buttonRewards.transform.localPosition = vector3_3;
  }

  private PanelMenuVersusSeasonMilestoneObject GetMilestoneObject(int index)
  {
    // Markers are added to the pool for seasons with more than five rewards.
    if (index < this.milestoneObjects.Count)
      return this.milestoneObjects[index];
    GameObject original = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuVersusSeasonMilestoneObject");
    GameObject go = NGUITools.AddChild(this.barMilestone.gameObject, original);
    PanelMenuVersusSeasonMilestoneObject component = go.GetComponent<PanelMenuVersusSeasonMilestoneObject>();
    this.milestoneObjects.Add(component);
    return component;
  }

  private System.Collections.IEnumerator DelayedUpdateSeason()
  {
    // The status is captured at the start; the loop ends when it changes or when _data is cleared.
    BriviTec.BriviTecMultiplayer.RG_LeagueStatus status = this._data.Status;
    while (this._data != null && this._data.Status == status)
    {
      this.labelTimer.text = BriviTec.BriviTecMultiplayer.FormattedTime((long) this._data.league.timeRemaining);
      // Yielding 0 waits one frame, so the timer text refreshes every frame.
      yield return 0;
    }
    // Reached only when the loop ends by itself, because DisableSeason stops the coroutine before
    // it clears _data.
    PanelMenuAlliance.OnAllianceSeasonRefreshEvent();
  }
}
