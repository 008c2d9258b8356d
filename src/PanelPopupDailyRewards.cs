/*
 * Builds a tabbed calendar popup that has one tab and one scrollable grid for each daily-reward
 * track that has started. It fills each grid with reward slots and lets the player claim every
 * unlocked reward at once. ShowPopup builds everything through InitRewards, selects the first tab,
 * and subscribes to each manager's unlock and state-change events and to the team-dissolve event;
 * OnButton_Close and DestroyPanel remove those subscriptions again. All grids share one flat pool
 * of slot objects, where each track's slots start at an offset equal to the summed reward counts
 * of the started tracks before it. Update rewrites the countdown texts for the visible grid every
 * frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelPopupDailyRewards : PopUpBase
{
    public enum eDailyRewardState
    {
        MONTHLY,
        WEEKLY
    }

    public GameObject GridTemplate;
    public GameObject GridParent;
    public GameObject TabTemplate;
    public GameObject TabParent;
    public UIWidget widgetDrag;
    public GameObject ItemTemplate;
    public UILabel DaysRemaining;
    public UILabel TimeForNextReward;
    public UILabel NextRewardLabel;
    public UILabel DescLabel;
    public UILabel TitleLabel;
    public UIWidget TabTemplateWidget;
    public UISprite TabBackground;

    public GameObject buttonClaim;
    public UILabel labelClaim;
    public GameObject buttonClose;

    /// <summary>
    /// Flat pool of reward slots shared by all grids, indexed by track offset plus reward index;
    /// GetRewardObject grows it on demand, and InitRewards sets it to null so a rebuild starts from
    /// a fresh list.
    /// </summary>
    private List<PanelMenuDailyRewardObject> rewardObjects;
    /// <summary>
    /// True while at least one track has its current reward unlocked; it chooses between the claim
    /// and close buttons and gates OnButton_Claim.
    /// </summary>
    private bool _claimValid = false;
    private eDailyRewardState _state;

    /// <summary>
    /// One entry per started track in manager order, kept the same length as m_GridObjects so that
    /// tab k always points at grid k.
    /// </summary>
    private List<PanelDailyRewardTab> m_TabObjects = new List<PanelDailyRewardTab>();
    private List<PanelDailyRewardGrid> m_GridObjects = new List<PanelDailyRewardGrid>();

    /// <summary>
    /// Grid that is currently visible; Update reads its RewardManager every frame, so it must be
    /// set before the first Update.
    /// </summary>
    private PanelDailyRewardGrid m_CurrentActiveGrid;
    private PanelDailyRewardTab m_CurrentActiveTab;

    #region POPUP_METHODS

    public void ShowPopup()
    {
        InitRewards();
        
        NextRewardLabel.text = I2.Loc.ScriptLocalization.Get("k_DAILY_REWARD_NEXT_REWARD");
        DescLabel.text = I2.Loc.ScriptLocalization.Get("k_DAILY_REWARDS_DESC");
        TitleLabel.text = I2.Loc.ScriptLocalization.Get("k_DAILY_REWARDS_TITLE");
        
        // Both current fields are seeded with tab 0 because OnTabPressed first deactivates the
        // previous grid and tab; here previous and new are the same, so tab 0 ends selected with
        // its grid shown. This expects InitRewards to have created at least one tab.
        m_CurrentActiveGrid = m_TabObjects[0].ItemGrid;
        m_CurrentActiveTab = m_TabObjects[0];
        OnTabPressed(m_TabObjects[0].gameObject);
        
        // Each ShowPopup call adds one handler per manager for both events, so it is meant to be
        // paired with OnButton_Close or DestroyPanel.
        for (int i = 0; i < RG_DailyReward.Instance.DailyRewardManager.Count; i++)
        {
            RG_DailyReward.Instance.DailyRewardManager[i].RewardUnlocked += OnRewardUnlock;
            RG_DailyReward.Instance.DailyRewardManager[i].RewardManagerStateChange += OnRewardManagerStateChange;
        }

        // Dissolving a team only refreshes the existing slots; it does not rebuild tabs or grids.
        PlayerTeamSystem.OnTeamDisolveEvent += RefreshRwdsOnChange;
    }

    /// <summary>
    /// Removes the same manager subscriptions as OnButton_Close and also the team-dissolve handler,
    /// which OnButton_Close leaves attached.
    /// </summary>
    public override void DestroyPanel()
    {
        for (int i = 0; i < RG_DailyReward.Instance.DailyRewardManager.Count; i++)
        {
            RG_DailyReward.Instance.DailyRewardManager[i].RewardUnlocked -= OnRewardUnlock;
            RG_DailyReward.Instance.DailyRewardManager[i].RewardManagerStateChange -= OnRewardManagerStateChange;
        }

        PlayerTeamSystem.OnTeamDisolveEvent -= RefreshRwdsOnChange;
    }

    #endregion

    #region INIT_METHODS

    /// <summary>
    /// Tears down and rebuilds every tab and grid from the current managers; when there is no
    /// instance or no managers it returns without touching the existing objects.
    /// </summary>
    private void InitRewards()
    {
        if (RG_DailyReward.Instance != null &&
             RG_DailyReward.Instance.DailyRewardManager != null &&
             RG_DailyReward.Instance.DailyRewardManager.Count > 0)
        {
            int i;
            int ActiveTabCount = 0;
            int ClaimedTabCount = 0;

            _claimValid = false;

            // Clean
            for (i = 0; i < m_TabObjects.Count; i++)
            {
                Destroy(m_TabObjects[i].gameObject);
                m_TabObjects[i] = null;

                Destroy(m_GridObjects[i].gameObject);
                m_GridObjects[i] = null;
            }

            m_TabObjects.Clear();
            m_GridObjects.Clear();
            // Dropping the pool makes GetRewardObject create new slots under the new grids instead
            // of handing back slots from the previous build.
            rewardObjects = null;

            // The templates are turned on while they are cloned so the copies start active, then
            // turned off at the end so the templates themselves stay hidden.
            TabTemplate.SetActive(true);
            GridTemplate.SetActive(true);

            // Running sum of reward counts of the started tracks so far; for tracks of 28 and 7
            // rewards the offsets are 0 and 28, so the second track uses pool entries 28 to 34.
            int rewardListOffset = 0;

            //setup tabs
            for (i = 0; i < RG_DailyReward.Instance.DailyRewardManager.Count; i++)
            {
                // Tracks that have not started get no tab or grid, so tab positions can differ
                // from manager indices.
                if (RG_DailyReward.Instance.DailyRewardManager[i].HasStarted)
                {
                    ActiveTabCount++;

                    // Each started track whose current reward is unlocked turns on the claim
                    // button and counts toward the "claim all" label.
                    if (RG_DailyReward.Instance.DailyRewardManager[i].CurrentRewardUnlocked)
                    {
                        _claimValid = true;
                        ClaimedTabCount++;
                    }

                    PanelDailyRewardGrid grid = NGUITools.AddChild(GridParent, GridTemplate).GetComponent<PanelDailyRewardGrid>();
                    grid.RewardManager = RG_DailyReward.Instance.DailyRewardManager[i];

                    m_GridObjects.Add(grid);

                    PanelDailyRewardTab tab = NGUITools.AddChild(TabParent, TabTemplate).GetComponent<PanelDailyRewardTab>();
                    tab.ItemGrid = grid;
                    tab.ButtonLabel.text = I2.Loc.ScriptLocalization.Get(RG_DailyReward.Instance.DailyRewardManager[i].Config.RewardTitle);

                    // The condition tests the manager index, not the tab position. Manager 0 is
                    // labelled with the localized name of its CurrentDateTime month, built from
                    // the invariant English month name in upper case; March gives the key
                    // "k_MONTH_NAME_MARCH".
                    if (i == 0)
                    {
                        tab.ButtonLabel.text = I2.Loc.ScriptLocalization.Get("k_MONTH_NAME_" + RG_DailyReward.Instance.DailyRewardManager[i].CurrentDateTime.ToString("MMMM", System.Globalization.CultureInfo.InvariantCulture).ToUpperInvariant());

                        // The first manager gets the left-edge button, the last manager gets the
                        // right-edge button, and any manager in between gets a centre button.
                        tab.SetButtonDirection(PanelDailyRewardTab.ButtonDirection.LEFT);
                    }
                    else if (i == RG_DailyReward.Instance.DailyRewardManager.Count - 1)
                    {
                        tab.SetButtonDirection(PanelDailyRewardTab.ButtonDirection.RIGHT);
                    }
                    else
                    {
                        tab.SetButtonDirection(PanelDailyRewardTab.ButtonDirection.CENTER);
                    }

                    m_TabObjects.Add(tab);

                    // The grid is loaded before the offset is advanced, so it uses the counts of
                    // the tracks before it only.
                    LoadRewards(grid, rewardListOffset);
                    rewardListOffset += grid.RewardManager.RewardsList.Count;

                    // Every new grid starts hidden and its tab unselected; ShowPopup selects one
                    // afterwards.
                    grid.gameObject.SetActive(false);
                    tab.SetButtonState(false);
                }
            }

            rewardListOffset = 0;

            // A single tab is centred, replacing the edge direction it received in the loop.
            if (m_TabObjects.Count == 1)
            {
                m_TabObjects[0].SetButtonDirection(PanelDailyRewardTab.ButtonDirection.CENTER);
            }

            // The claim and close buttons are never shown together, and restrictBackbutton follows
            // the same flag.
            buttonClaim.SetActive(_claimValid);
            buttonClose.SetActive(!_claimValid);
            restrictBackbutton = _claimValid;

            // The plural label is used only when more than one track has a reward waiting.
            labelClaim.text = ClaimedTabCount > 1 ?
                I2.Loc.ScriptLocalization.Get("k_DAILY_REWARDS_CLAIM_ALL") : I2.Loc.ScriptLocalization.Get("k_DAILY_REWARDS_CLAIM");

            // The background spans all tabs plus one unit; for example, 3 tabs of width 200 give
            // 601.
            TabBackground.width = Mathf.CeilToInt(ActiveTabCount * TabTemplateWidget.width) + 1;

            TabTemplate.SetActive(false);
            GridTemplate.SetActive(false);
        }
    }

    #endregion

    #region UNITY_CALLBACKS

    /// <summary>
    /// Shows the visible track's state each frame: "claimed" once everything is claimed, the unlock
    /// countdown while the current reward is locked, and "available now" otherwise.
    /// </summary>
    private void Update()
    {
        DaysRemaining.text = m_CurrentActiveGrid.RewardManager.DaysRemaining + I2.Loc.ScriptLocalization.Get("k_DAILY_REWARDS_DAYS_REMAINING");

        if (m_CurrentActiveGrid.RewardManager.HasAllClaimed)
        {
            TimeForNextReward.text = I2.Loc.ScriptLocalization.Get("k_DAILY_REWARDS_CLAIMED");
        }
        else if (!m_CurrentActiveGrid.RewardManager.CurrentRewardUnlocked)
        {
            TimeForNextReward.text = m_CurrentActiveGrid.RewardManager.RemainingTimeToUnlock;
        }
        else
        {
            TimeForNextReward.text = I2.Loc.ScriptLocalization.Get("k_DAILY_REWARDS_AVAILABLE_NOW");
        }

        // While the network flag is false, the popup is closed, and this repeats on every frame in
        // which the flag stays false.
        if (!GameManager.Instance.m_isNetworkActive)
        {
            OnButton_Close();
        }
    }

    #endregion

    #region UI_CALLBACK_METHODS

    /// <summary>
    /// Ignores objects that carry no tab component. Otherwise it swaps which grid is shown and
    /// which tab is highlighted, and points the shared drag widget at the new grid's scroll view so
    /// that dragging scrolls the visible grid.
    /// </summary>
    public void OnTabPressed(GameObject a_Object)
    {
        PanelDailyRewardTab tab = a_Object.GetComponent<PanelDailyRewardTab>();
        if (tab != null)
        {
            m_CurrentActiveGrid.gameObject.SetActive(false);
            m_CurrentActiveGrid = tab.ItemGrid;
            m_CurrentActiveGrid.gameObject.SetActive(true);

            m_CurrentActiveTab.SetButtonState(false);
            m_CurrentActiveTab = tab;
            m_CurrentActiveTab.SetButtonState(true);

            widgetDrag.GetComponent<UIDragScrollView>().scrollView = m_CurrentActiveGrid.GetComponent<UIScrollView>();
        }
    }

    /// <summary>
    /// Creates an item prefab instance under each reward slot that has none yet, and reuses the
    /// first existing child otherwise, as RefreshRwds does.
    /// </summary>
    private void LoadRewards(PanelDailyRewardGrid grid, int rewardListOffset)
    {
        if (grid == null)
        {
            return;
        }

        if (rewardObjects == null)
        {
            rewardObjects = new List<PanelMenuDailyRewardObject>();
        }

        int i;
        int pointer = 0;
        int currentRewardInDay = grid.RewardManager.CurrentReward;
        // The grid's own slot list is rebuilt so that it holds only the slots from this load.
        grid.RewardObjects.Clear();

        GameObject itemPrefab = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuItemObject");
        List<RG_DailyRewards.RG_RawRewardData> rewardList = grid.RewardManager.RewardsList;
        PanelMenuDailyRewardObject rewardObj = null;

        // Reward count rounded down to full rows; with 30 rewards and 7 per line this gives 28,
        // while lineCount rounds up to 5. Both values and the last index (scrollMaxCount - 1) are
        // passed to each slot.
        int rewardMaxCount = Mathf.FloorToInt((float)rewardList.Count / (float)grid.Grid.maxPerLine) * grid.Grid.maxPerLine;
        int scrollMaxCount = rewardList.Count;
        int lineCount = Mathf.CeilToInt((float)rewardList.Count / (float)grid.Grid.maxPerLine);

        for (i = 0; i < scrollMaxCount; i++)
        {
            // The pool index is the track offset plus the reward position, since pointer always
            // equals i.
            rewardObj = GetRewardObject(pointer + rewardListOffset, grid.Grid.gameObject);
            if (rewardObj != null)
            {
                Transform itemParent = rewardObj.objItem.transform;
                PanelMenuItemObject item = itemParent.childCount > 0 ? itemParent.GetChild(0).GetComponent<PanelMenuItemObject>() : NGUITools.AddChild(rewardObj.objItem, itemPrefab).GetComponent<PanelMenuItemObject>();
                rewardObj.InitReward(item, i, currentRewardInDay, rewardMaxCount,
                    grid.Grid.maxPerLine, scrollMaxCount - 1, rewardList[i]);
                grid.RewardObjects.Add(rewardObj);
            }

            pointer++;
        }

        // A single row uses a fixed background 224 high at y 112; more rows use 240 per row minus
        // 8, so 3 rows give 712, placed at y 208.
        if (lineCount <= 1)
        {
            grid.textureGrid.cachedTransform.localPosition = new Vector3(0, 112.0f);
            grid.textureGrid.height = 224;
        }
        else
        {
            grid.textureGrid.cachedTransform.localPosition = new Vector3(0, 208.0f);
            grid.textureGrid.height = 240 * lineCount - 8;
        }

        // The grid is moved up by 100 only when the rewards need more than one row.
        if (rewardList.Count <= grid.Grid.maxPerLine)
        {
            grid.Grid.transform.localPosition = Vector3.zero;
        }
        else
        {
            grid.Grid.transform.localPosition = new Vector3(0, 100.0f);
        }

        grid.Grid.Reposition();
    }

    /// <summary>
    /// Returns the pooled slot at index, or creates one under parent and appends it. Appending
    /// places it at the old Count, which matches index only because callers ask for consecutive
    /// indices, starting from offset 0 and working upward through the tracks in order.
    /// </summary>
    private PanelMenuDailyRewardObject GetRewardObject(int index, GameObject parent)
    {
        if (rewardObjects.Count > index)
        {
            return rewardObjects[index];
        }
        else
        {
            PanelMenuDailyRewardObject ret = NGUITools.AddChild(parent, ItemTemplate).GetComponent<PanelMenuDailyRewardObject>();
            rewardObjects.Add(ret);
            return ret;
        }
    }

    #endregion

    #region CLAIM_REWARDS

    /// <summary>
    /// Claims the current reward of every manager whose reward is unlocked, not only the started
    /// ones with tabs. For each one it restarts the timer, processes the item and records a copy
    /// for the summary. It then refreshes navigation, saves, closes the popup and shows the
    /// summary.
    /// </summary>
    private void ClaimRewards()
    {
        List<RewardItem> RwdList = new List<RewardItem>();
        PanelMenuPlayer.OnToggleTallyEvent(false);

        for (int i = 0; i < RG_DailyReward.Instance.DailyRewardManager.Count; i++)
        {
            if (RG_DailyReward.Instance.DailyRewardManager[i].CurrentRewardUnlocked &&
                RG_DailyReward.Instance.DailyRewardManager[i].CurrentReward < RG_DailyReward.Instance.DailyRewardManager[i].RewardsList.Count)
            {
                RG_DailyRewards.RG_RawRewardData reward = RG_DailyReward.Instance.DailyRewardManager[i].RewardsList[RG_DailyReward.Instance.DailyRewardManager[i].CurrentReward];
                RG_DailyReward.Instance.DailyRewardManager[i].ClaimReward(reward);

                RG_DailyReward.Instance.DailyRewardManager[i].Timer.ToStartUserReturnExecution(true);

                RewardAnalyser.ProcessRewardItem(reward.RewardItem, 1.0f, "REWARD_DAILY");
                RwdList.Add(new RewardItem(reward.RewardItem));

                // The day number comes from the key with "Day " removed, so "Day 12" gives 12; if
                // the rest is not a number, TryParse leaves it at 0.
                string day = reward.key.Replace("Day ", string.Empty);

                int RewardDay = 0;

                int.TryParse(day, out RewardDay);

                RGA.OnDailyReward(
                    RG_DailyReward.Instance.DailyRewardManager[i].Config.RewardTitle,
                    RewardDay,
                    reward.RewardItem);
            }
        }

        PanelMenuNavigation.OnRefreshNavigationEvent.Invoke(PanelMenuNavigation.NavigationState.SQUAD);
        PanelMenuNavigation.OnRefreshNavigationEvent.Invoke(PanelMenuNavigation.NavigationState.LOOT);

        // The save runs after every track has been claimed and before the popup closes and the
        // summary opens.
        GameManager.Instance.MySaveData.Save(false);
        ClosePopup(true);
        RG_DailyReward.Instance.DisplayDailyReward(RwdList);
    }

    #endregion

    #region EVENT_CALLBACK_METHODS

    /// <summary>
    /// Reloads every grid in order with running offsets so the slots show the new unlock state. It
    /// counts the tracks with a waiting reward for the label and turns the claim button on no
    /// matter what that count is.
    /// </summary>
    private void OnRewardUnlock(RG_DailyRewards.RG_RawRewardData a_Reward, int a_RewardIndex)
    {
        int offset = 0;
        int i;
        int claimCount = 0;
        for (i = 0; i < m_GridObjects.Count; i++)
        {
            LoadRewards(m_GridObjects[i], offset);
            offset += m_GridObjects[i].RewardManager.RewardsList.Count;

            if (m_GridObjects[i].RewardManager.CurrentRewardUnlocked)
            {
                claimCount++;
            }
        }

        offset = 0;

        _claimValid = true;
        buttonClaim.SetActive(true);
        buttonClose.SetActive(false);
        restrictBackbutton = true;

        labelClaim.text = claimCount > 1 ?
          I2.Loc.ScriptLocalization.Get("k_DAILY_REWARDS_CLAIM_ALL") : I2.Loc.ScriptLocalization.Get("k_DAILY_REWARDS_CLAIM");
    }

    /// <summary>
    /// A state change in any manager rebuilds all tabs and grids and then closes the popup.
    /// </summary>
    private void OnRewardManagerStateChange()
    {
        InitRewards();
        OnButton_Close();
    }

    /// <summary>
    /// Points each existing grid at its manager again and refreshes its slots without creating or
    /// destroying objects; this expects the number of started managers to still match
    /// m_GridObjects.
    /// </summary>
    private void RefreshRwdsOnChange()
    {
        if (RG_DailyReward.Instance != null &&
             RG_DailyReward.Instance.DailyRewardManager != null &&
             RG_DailyReward.Instance.DailyRewardManager.Count > 0)
        {
            int offset = 0;
            int gridIndex = 0;
            for (int i = 0; i < RG_DailyReward.Instance.DailyRewardManager.Count; i++)
            {
                if (RG_DailyReward.Instance.DailyRewardManager[i].HasStarted)
                {
                    // m_GridObjects holds only started tracks, so it is indexed by a separate
                    // counter that advances once per started manager.
                    m_GridObjects[gridIndex].RewardManager = RG_DailyReward.Instance.DailyRewardManager[i];

                    RefreshRwds(m_GridObjects[gridIndex], offset);
                    offset += m_GridObjects[gridIndex].RewardManager.RewardsList.Count;
                    gridIndex++;
                }
            }
        }
    }

    /// <summary>
    /// Re-initializes slots that already exist without rebuilding grid.RewardObjects or the
    /// background layout. It reads child 0 of each slot's item holder, so the slots must already
    /// have been filled by LoadRewards.
    /// </summary>
    private void RefreshRwds(PanelDailyRewardGrid grid, int rewardListOffset)
    {
        if (grid == null)
        {
            return;
        }

        if (rewardObjects == null)
        {
            rewardObjects = new List<PanelMenuDailyRewardObject>();
        }

        int i;
        int pointer = 0;
        int currentRewardInDay = grid.RewardManager.CurrentReward;

        List<RG_DailyRewards.RG_RawRewardData> rewardList = grid.RewardManager.RewardsList;
        PanelMenuDailyRewardObject rewardObj = null;

        int rewardMaxCount = Mathf.FloorToInt((float)rewardList.Count / (float)grid.Grid.maxPerLine) * grid.Grid.maxPerLine;
        int scrollMaxCount = rewardList.Count;
        int lineCount = Mathf.CeilToInt((float)rewardList.Count / (float)grid.Grid.maxPerLine);

        for (i = 0; i < scrollMaxCount; i++)
        {
            rewardObj = GetRewardObject(pointer + rewardListOffset, grid.Grid.gameObject);
            if (rewardObj != null)
            {
                rewardObj.InitReward(rewardObj.objItem.transform.GetChild(0).GetComponent<PanelMenuItemObject>(), i, currentRewardInDay, rewardMaxCount, grid.Grid.maxPerLine, scrollMaxCount - 1, rewardList[i]);
            }

            pointer++;
        }

        grid.Grid.Reposition();
    }

    /// <summary>
    /// Does nothing unless a reward was unlocked when the tabs were built or when an unlock event
    /// arrived.
    /// </summary>
    private void OnButton_Claim()
    {
        if (_claimValid)
        {
            ClaimRewards();
        }
    }

    /// <summary>
    /// Removes the manager subscriptions before the base close; the team-dissolve handler stays
    /// until DestroyPanel runs.
    /// </summary>
    protected override void OnButton_Close()
    {
        for (int i = 0; i < RG_DailyReward.Instance.DailyRewardManager.Count; i++)
        {
            RG_DailyReward.Instance.DailyRewardManager[i].RewardUnlocked -= OnRewardUnlock;
            RG_DailyReward.Instance.DailyRewardManager[i].RewardManagerStateChange -= OnRewardManagerStateChange;
        }

        base.OnButton_Close();
    }

    #endregion
}
