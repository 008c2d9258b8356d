/*
 * Story card that can expand to reveal a row of up to six season buttons and a combined progress
 * bar. InitMode builds the pooled season buttons once. In EnableMode, the base method sets _index
 * before calling the overridden LoadTexture, so the title and art follow the story index;
 * LoadSeasons then reads progression data to fill the buttons and decide the locked state.
 * ExpandMode animates the season panel open or closed, and Width and Center report the expanded
 * size for layout. Taps ask PanelMenuStory, through its static events, to toggle expansion or show
 * rewards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using I2.Loc;
using DG.Tweening;

public class PanelMenuStoryModeSeasonObject : PanelMenuStoryModeObject
{
    #region DECLARATION
    const int INIT_SEASONS = 6;
    const string STRING_TITLE = "k_STORY_SEASON_EX_{0}";

    [Header("Progress")]
    public GameObject objProgress;
    public UIProgressBar barProgress;
    public UILabel labelProgress;

    [Header("Status")]
    public GameObject objLocked;
    public UILabel labelLocked;
    public GameObject objTag;

    [Header("Seasons")]
    public GameObject objSeasons;
    public UISprite spriteSeasons;
    public UIWidget widgetSeasons;
    public UIGrid gridSeasons;

    public override bool Expanded { get { return _expanded; } }
    public override float Width { get { return (_expanded) ? WIDTH_MODE_ACTIVE : WIDTH_MODE_INACTIVE; } }
    public override Vector3 Center { get { return (_expanded) ? (objSeasons.transform.localPosition + _offset) : _offset; } }

    bool _expanded;

    PanelMenuStoryModeSeasonDataObject[] dataObjects;
    #endregion

    #region METHODS
    public override void InitMode()
    {
        base.InitMode();
        InitSeasons();
    }

    public override void EnableMode(int i, float offset, SeasonDataList seasonData)
    {
        base.EnableMode(i, offset, seasonData);
        if (seasonData != null)
            LoadSeasons(seasonData);
    }

    public override void EnableTag(bool tag)
    {
        objTag.SetActive(tag);
    }

    protected override void LoadTexture(SeasonDataList seasonData)
    {
        labelName.text = ScriptLocalization.Get(string.Format(STRING_TITLE, _index));

        _mat.mainTexture = null;

        // Server art needs a non-negative index inside the URL list and an uploaded image;
        // otherwise story 2, for example, loads Season_2 from Resources.
        if (_index >= 0 &&
            GameVariables.Instance.StoryModeCardConfig != null &&
            GameVariables.Instance.StoryModeCardConfig.m_ExtendedStoryCardUrlList.Count > _index &&
            GameVariables.Instance.StoryModeCardConfig.IsImageUploadedOnServer(GameVariables.Instance.StoryModeCardConfig.m_ExtendedStoryCardUrlList[_index]))
        {
            _mat.mainTexture = ZalreLia.Utilities.RGImageUtil.GetImageFromUrl((GameManager.Instance.m_gameVariables.StoryModeCardConfig.m_ExtendedStoryCardUrlList[_index]));
        }
        else
            _mat.mainTexture = Resources.Load<Texture>(string.Format(PATH_TEXTURE, _index));
    }

    public override void ExpandMode(bool expand, float time)
    {
        // _expanded changes at once so Width and Center report the target size while the tween
        // runs; stopping coroutines cancels a pending collapse, so a quick re-expand is not hidden
        // when the old wait ends.
        _expanded = expand;
        StopAllCoroutines();
        StartCoroutine(DelayedExpandMode(_expanded, time));
    }

    IEnumerator DelayedExpandMode(bool expand, float time)
    {
        // The panel is activated before tweening so the opening animation is visible; on collapse
        // it stays active until the width and fade tweens finish after time seconds.
        if (expand && !objSeasons.activeSelf)
            objSeasons.SetActive(true);

        TweenWidth.Begin(spriteSeasons, time, Mathf.CeilToInt((expand) ? WIDTH_MODE_ACTIVE : WIDTH_MODE_INACTIVE)).method = UITweener.Method.EaseInOut;

        TweenAlpha.Begin(widgetSeasons.cachedGameObject, time, (expand) ? 1.0f : 0.0f).method = UITweener.Method.EaseInOut;

        if (!_expanded)
        {
            yield return new WaitForSeconds(time);
            objSeasons.SetActive(false);
        }
    }

    #region SEASONS
    void InitSeasons()
    {
        int i, max = INIT_SEASONS;

        GameObject newObj = null;
        GameObject objSeasonData = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuStoryModeSeasonDataObject");
        GameObject objItem = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuItemObject");

        // Six buttons are pooled, and LoadSeasons fills at most this many, so seasons beyond the
        // sixth are not shown.
        dataObjects = new PanelMenuStoryModeSeasonDataObject[max];

        for (i = 0; i < max; i++)
        {
            newObj = NGUITools.AddChild(gridSeasons.gameObject, objSeasonData);
            newObj.name = i.ToString("00") + "_Season";
            dataObjects[i] = newObj.GetComponent<PanelMenuStoryModeSeasonDataObject>();
            // Each button gets its own character item, parented under its objCharacter slot.
            dataObjects[i].InitSeason(NGUITools.AddChild(dataObjects[i].objCharacter, objItem).GetComponent<PanelMenuItemObject>());
        }
        gridSeasons.Reposition();
    }

    void LoadSeasons(SeasonDataList seasonData)
    {
        int i, max = dataObjects.Length;
        int d, length = (seasonData.SeasonList != null) ? seasonData.SeasonList.Count : 0;

        StoryModeProgressionData data = GameManager.Instance.ProgressionData.GetStoryModeData(_index);

        float progress;
        float progressHeader = 0.0f, count = 0.0f;

        // A locked story shows only the locked label; any other status fills the season buttons
        // and the overall bar.
        switch (data.Status)
        {
            case eStatus.LOCKED:
                _locked = true;
                Debug.Log("Index = " + _index + " Progression Season = " + data.SeasonData.Count);
                // The locked label names the previous story when progression data for it is valid,
                // otherwise this story; if the localized text is null it falls back to "Story N"
                // with N one-based.
                int index = GameManager.Instance.ProgressionData.GetStoryModeDataValid(_index - 1) ? _index - 1 : _index;
                string key = string.Format(STRING_TITLE, index);
                labelLocked.text = (I2.Loc.ScriptLocalization.Get(key) != null) ? I2.Loc.ScriptLocalization.Get(key).ToUpper() : "Story " + (_index + 1);

                if (objProgress.activeSelf)
                    objProgress.SetActive(false);
                if (!objLocked.activeSelf)
                    objLocked.SetActive(true);
                break;
            default:
                for (i = 0; i < max; i++)
                {
                    if (i < length)
                    {
                        // Locked seasons pass -1 to the button and add nothing to the sum, but
                        // they still count toward the average: progress 1.0, 0.5 and locked give
                        // 1.5 / 3 = 0.5, shown as 50% COMPLETE.
                        if (data.SeasonData[i].Status != eStatus.LOCKED)
                        {
                            progress = data.SeasonData[i].GetProgressTotal();
                            progressHeader += progress;
                        }
                        else
                            progress = -1.0f;

                        count += 1.0f;
                        // The portrait is the first opponent of the last fight on the first
                        // difficulty of the season's final episode.
                        dataObjects[i].EnableSeason(_index, i, new SquadInfo(seasonData.m_seasons[i]._EpisodeData[seasonData.m_seasons[i].m_episodes.Count-1].m_difficulty[0].GetLastFight().GetOpponent(0, 0)), progress);
                    }
                    else
                        dataObjects[i].DisableSeason();
                }

                _locked = false;

                progress = progressHeader / count;

                barProgress.Set(progress);
                labelProgress.text = $"{Mathf.CeilToInt(progress * 100.0f)}% COMPLETE";

                if (!objProgress.activeSelf)
                    objProgress.SetActive(true);
                if (objLocked.activeSelf)
                    objLocked.SetActive(false);
                break;
        }

        if (_locked)
        {
            labelName.color = textureBackground.color = new Color(0.25f, 0.25f, 0.25f, 1.0f);
        }
        else
        {
            labelName.color = textureBackground.color = Color.white;
        }

        // Repositioning after buttons are enabled or disabled lays the grid out for the current
        // set.
        gridSeasons.Reposition();
    }
    #endregion

    protected override void OnButton_Select()
    {
        if(_locked)
        {
            return;
        }
        // Tapping an unlocked card asks PanelMenuStory to toggle its expansion, passing the
        // opposite of the current state.
        PanelMenuStory.OnStoryModeShiftEvent(_index, !_expanded);
    }

    void OnButton_Rewards()
    {
        PanelMenuStory.OnStoryModeRewardsEvent(_index);
    }
    #endregion
}
