/*
 * Drives the quest screen. It shows one valid quest at a time with its title, countdown, task
 * rows, score bar, milestone markers and reward icons, and lets the player page between quests and
 * open leaderboard or reward popups. Rows and markers are pooled: InitializePanel creates them
 * once, and each load enables the ones it needs, grows the pool when more are needed and hides the
 * rest. LoadQuest(int) picks the quest and passes it to LoadQuest(EventData), which restarts a
 * per-frame countdown coroutine that reloads the panel when time runs out. Each leaderboard
 * request subscribes two network callbacks, and the result handlers remove them when they finish.
 */
using BriviTec;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PanelMenuSocialQuest : PanelBase
{
    #region Fields

    /// <summary>
    /// Number of task rows created up front; LoadTasks adds more through GetTaskObject when a quest
    /// has more tasks.
    /// </summary>
    private const int INIT_TASKS = 5;

    [Header("Base")]
    public GameObject objQuests;
    public GameObject objBase;
    public GameObject objEmpty;

    [Header("Title")]
    public GameObject objTimer;
    public UILabel labelTimer;
    public UILabel labelTitle;

    [Header("Tasks")]
    public UIPanel panelTask;
    public UIGrid gridTask;

    [Header("Progress")]
    public UIProgressBar barProgress;
    public GameObject objNext;
    public UILabel labelNext;
    public UILabel labelProgress;
    public UIGrid gridRewards;

    [Header("Nav")]
    public GameObject objNav;
    public GameObject buttonPrev;
    public UILabel labelIndex;
    public GameObject buttonNext;

    /// <summary>
    /// Position of the shown quest in the list from GetAllValidQuests. It is kept between openings
    /// so the panel reopens on the same quest, and LoadQuest(int) pulls it back into range.
    /// </summary>
    private int _questIndex;
    /// <summary>
    /// Last valid index, the quest count minus one; it drives the Next button and the "n / m"
    /// label.
    /// </summary>
    private int _questIndexMax;
    /// <summary>
    /// The quest currently shown; null when no valid quest exists, which also makes the countdown
    /// coroutine leave its loop.
    /// </summary>
    private EventData _quest;
    /// <summary>
    /// Chooses what a successful leaderboard fetch opens: true for the leaderboard popup, false for
    /// the rewards popup.
    /// </summary>
    private bool _questLeaderboard;

    private List<PanelMenuSocialQuestTaskObject> taskObjects;
    private List<PanelMenuSocialQuestMilestoneObject> milestoneObjects;
    private List<PanelMenuRewardObject> rewardObjects;

    #endregion Fields

    #region Functions

    #region Init

    /// <summary>
    /// Builds the pooled rows once; the Load methods rely on these lists existing.
    /// </summary>
    public override void InitializePanel()
    {
        InitTasks();
        InitRewards();
    }

    /// <summary>
    /// Each opening sends the analytics call and reloads the stored quest index, so data that
    /// changed while the panel was hidden is shown fresh.
    /// </summary>
    public override void PrepareEnablePanel(bool instant)
    {
        RGA.OnSocialQuest();

        LoadQuest(_questIndex);
    }

    public override void CompleteEnablePanel()
    {
        Utility.RefreshLabels(base.gameObject);
    }

    #endregion Init

    #region Quest

    /// <summary>
    /// Clamps index down to the last quest (3 quests and index 5 give 2), shows that quest and
    /// updates navigation. The first time a quest is viewed it is marked visited, its progress is
    /// pushed with the current rank and score, and the inbox badge is refreshed. A started quest
    /// that is not yet selected gets selected. With no quests, the empty state is shown instead.
    /// </summary>
    private void LoadQuest(int index)
    {
        List<EventData> quests = GameManager.Instance.QuestManager.GetAllValidQuests();
        if (quests != null && quests.Count > 0)
        {
            // Only the upper bound is clamped here; the lower bound is kept by the Prev button
            // being hidden at index 0.
            while (index >= quests.Count)
                index -= 1;

            _questIndex = index;
            _questIndexMax = (quests.Count - 1);

            LoadQuest(quests[index]);
            LoadQuestNav(index);
            
            // The flag set here stops later loads from repeating the progress update and the inbox
            // refresh for this quest.
            if(quests[index].ThisQuestProgress.m_QuestVisited == false)
            {
                quests[index].ThisQuestProgress.m_QuestVisited = true;
                quests[index].UpdateProgress(quests[index].milestoneRank,
                                             quests[index].ThisQuestProgress.m_QuestScore);

                PanelMenuPlayer.OnInboxRefreshEvent.Invoke(ZalreLia.InboxSystem.InboxSystem.GetNewRewardCount());
            }

            if (objQuests.activeSelf == false)
                objQuests.SetActive(true);
            if (objEmpty.activeSelf == true)
                objEmpty.SetActive(false);

            if (!quests[index].IsSelected && quests[index].Status == BriviTecMultiplayer.RG_LeagueStatus.Started)
                GameManager.Instance.EventManager.SelectEvent(quests[index], null, false);
        }
        else
        {
            // Clearing the quest makes a running countdown coroutine leave its loop on its next
            // frame.
            _quest = null;

            if (objQuests.activeSelf == true)
                objQuests.SetActive(false);
            if (objEmpty.activeSelf == false)
                objEmpty.SetActive(true);
        }
    }

    /// <summary>
    /// Fills every widget from one quest. It is also the refresh step after a leaderboard fetch.
    /// The score label is floored at 0, and the bar takes data.Progress directly.
    /// </summary>
    private void LoadQuest(EventData data)
    {
        _quest = data;

        labelTitle.text = data.league.name;
        labelTimer.text = BriviTecMultiplayer.FormattedTime((long)data.league.timeRemaining);

        LoadTasks(data.m_ThisEventQuest.m_QuestTasks);
        LoadRewards(data.ProgressRewardIndex, (float)data.ScoreMax, data.progressRewards);

        labelProgress.text = Mathf.Max(0f, (float)data.Score).ToString();
        barProgress.Set(data.Progress, true);

        // Stops the previous countdown first so only one coroutine writes the timer label;
        // StopAllCoroutines also ends coroutines started by name.
        StopAllCoroutines();

        // Unity can't start a coroutine on an inactive object, and a quest with no time left needs
        // no countdown.
        if (gameObject.activeInHierarchy)
            if (data.league.timeRemaining > 0f)
                StartCoroutine("DelayedUpdateQuest");
    }

    /// <summary>
    /// Prev shows above index 0 and Next below the last index; for index 1 of 3 quests the label
    /// reads "2 / 3". The whole nav row is hidden when there is only one quest.
    /// </summary>
    private void LoadQuestNav(int index)
    {
        _questIndex = index;
        buttonPrev.SetActive(index > 0);
        buttonNext.SetActive(_questIndex < _questIndexMax);

        labelIndex.text = string.Format("{0} / {1}", (_questIndex + 1), (_questIndexMax + 1));
        objNav.SetActive(_questIndexMax > 0);
    }

    /// <summary>
    /// Rewrites the timer label every frame while time remains. When the quest runs out or is
    /// cleared, it calls PrepareEnablePanel, which fetches the valid quests again and reloads at
    /// the stored index.
    /// </summary>
    private IEnumerator DelayedUpdateQuest()
    {
        while (_quest != null && _quest.league.timeRemaining > 0f)
        {
            labelTimer.text = BriviTecMultiplayer.FormattedTime((long)_quest.league.timeRemaining);
            yield return 0;
        }

        PrepareEnablePanel(true);
    }

    #endregion Quest

    #region Tasks

    /// <summary>
    /// Creates INIT_TASKS hidden rows under the task grid, named Task_00 to Task_04; if the prefab
    /// fails to load, the method returns before the list is created.
    /// </summary>
    private void InitTasks()
    {
        int init = INIT_TASKS;

        GameObject taskObjectPrefab = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuSocialQuestTaskObject");
        PanelMenuSocialQuestTaskObject taskObject = null;

        if (taskObjectPrefab == null)
        {
            Debug.LogError("No Inbox Object!");
            return;
        }

        taskObjects = new List<PanelMenuSocialQuestTaskObject>();
        for (int i = 0; i < init; i++)
        {
            GameObject child = NGUITools.AddChild(gridTask.gameObject, taskObjectPrefab);
            child.name = "Task_" + i.ToString("00");
            taskObject = child.GetComponent<PanelMenuSocialQuestTaskObject>();
            taskObjects.Add(taskObject);
            taskObjects[i].DisableTask();
        }
    }

    /// <summary>
    /// Shows one row per task in order and hides the rows past the task count. It then re-lays out
    /// the grid and resets the scroll view so a shorter list is shown from its start.
    /// </summary>
    private void LoadTasks(List<TaskBase> tasks)
    {
        int count = 0;
        PanelMenuSocialQuestTaskObject obj = null;

        for (int i = 0; i < tasks.Count; i++)
        {
            obj = GetTaskObject(count);
            if (obj != null)
                obj.EnableTask(tasks[i]);
            count++;
        }

        for (int i = count; i < taskObjects.Count; i++)
            taskObjects[i].DisableTask();

        gridTask.enabled = true;
        gridTask.Reposition();
        panelTask.GetComponent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// Returns a pooled row, or loads the prefab and appends a new row when index is past the pool;
    /// LoadTasks asks for indexes in increasing order, so the pool grows one row at a time.
    /// </summary>
    private PanelMenuSocialQuestTaskObject GetTaskObject(int index)
    {
        if (taskObjects.Count > index)
            return taskObjects[index];

        GameObject taskObjectPrefab = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuSocialQuestTaskObject");
        PanelMenuSocialQuestTaskObject taskObject = NGUITools.AddChild(gridTask.gameObject, taskObjectPrefab).GetComponent<PanelMenuSocialQuestTaskObject>();
        taskObject.name = "Task_" + index.ToString("00");
        taskObjects.Add(taskObject);
        return taskObject;
    }

    #endregion Tasks
    
    #region Rewards

    /// <summary>
    /// Builds seven reward icons, each with an item object nested in its objItem slot, and seven
    /// hidden milestone markers parented to the progress bar so their local positions run along the
    /// bar. If either of the first two prefabs is missing, neither list is built.
    /// </summary>
    private void InitRewards()
    {
        int milestoneCount = 7;

        GameObject rewardObjectPrefab = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuRewardObject");
        GameObject itemObjectPrefab = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuItemObject");

        PanelMenuRewardObject reward = null;
        
        if (rewardObjectPrefab == null || itemObjectPrefab == null)
        {
            Debug.LogError("No Reward/Item Object!");
            return;
        }

        rewardObjects = new List<PanelMenuRewardObject>();
        for (int i = 0; i < milestoneCount; i++)
        {
            GameObject child = NGUITools.AddChild(gridRewards.gameObject, rewardObjectPrefab);
            child.name = "Reward_" + i.ToString("00");
            reward = child.GetComponent<PanelMenuRewardObject>();
            reward.InitReward(NGUITools.AddChild(reward.objItem, itemObjectPrefab).GetComponent<PanelMenuItemObject>());
            rewardObjects.Add(reward);
        }

        // The prefab variable is reused here for the milestone prefab.
        rewardObjectPrefab = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuSocialQuestMilestoneObject");
        PanelMenuSocialQuestMilestoneObject milestone = null;

        milestoneObjects = new List<PanelMenuSocialQuestMilestoneObject>();
        for (int i = 0; i < milestoneCount; i++)
        {
            GameObject child = NGUITools.AddChild(barProgress.gameObject, rewardObjectPrefab);
            child.name = "Milestone_" + i.ToString("00");
            milestone = child.GetComponent<PanelMenuSocialQuestMilestoneObject>();
            milestoneObjects.Add(milestone);
            milestoneObjects[i].DisableMilestone();
        }
    }

    /// <summary>
    /// progress is the quest's ProgressRewardIndex; icons at or below it get a true flag. Each
    /// non-null reward gets a marker placed along the bar in proportion to its Limit: with a
    /// 400-wide bar, a ScoreMax of 1000 and a limit of 500, x = -200 + 0.5 * 400 = 0, the bar
    /// centre. Only rewards carrying items add an icon, using their first item. Unused markers and
    /// icons are hidden, and the Next marker is placed over the grid cell of the next tier.
    /// </summary>
    private void LoadRewards(int progress, float progressMax, List<RwdData> rewards)
    {
        int milestoneCount = 0;
        // The next tier is one past progress, capped at the last reward: progress 1 with 4 rewards
        // gives 2, and progress 3 gives 3.
        int nextMilestone = Mathf.Clamp(progress + 1, 0, rewards.Count - 1);

        List<ItemInfo> items = new List<ItemInfo>();
        PanelMenuSocialQuestMilestoneObject milestone = null;
        for (int i = 0; i < rewards.Count; i++)
        {
            // Null entries use no marker, so the markers stay packed from index 0.
            if (rewards[i] == null)
                continue;

            milestone = GetMilestoneObject(milestoneCount);
            // The last reward is flagged so EnableMilestone leaves its marker unshifted.
            if (milestone != null)
                milestone.EnableMilestone(new Vector3(-barProgress.foregroundWidget.width / 2f + ((float)rewards[i].Limit / progressMax) * barProgress.foregroundWidget.width, 0f),
                                          (int)rewards[i].Limit,
                                          i == rewards.Count - 1);
            milestoneCount++;

            if (rewards[i].Rewards == null || rewards[i].Rewards.Count <= 0)
                continue;

            items.Add(new ItemInfo(rewards[i].Rewards[0]));
        }

        for (int i = milestoneCount; i < milestoneObjects.Count; i++)
            milestoneObjects[i].DisableMilestone();

        // The counter is reused to count shown reward icons.
        milestoneCount = 0;

        for (int i = 0; i < items.Count; i++)
        {
            rewardObjects[i].EnableReward(items[i], (i <= progress));
            milestoneCount++;
        }

        for (int i = milestoneCount; i < rewardObjects.Count; i++)
            rewardObjects[i].DisableReward();

        gridRewards.enabled = true;
        gridRewards.Reposition();

        // With no rewards there is no next tier to point at, so the marker is hidden and its label
        // is left unchanged.
        if (rewards.Count == 0)
        {
            objNext.SetActive(false);
            return;
        }

        objNext.SetActive(true);
        // Places the marker at cell nextMilestone of the reward grid; the grid-local offset is
        // converted to world space because transform.position is in world space.
        objNext.transform.position = gridRewards.transform.TransformPoint(new Vector3(gridRewards.cellWidth * nextMilestone, 0f));
        labelNext.text = string.Format(I2.Loc.ScriptLocalization.Get("k_QUEST_PROGRESS_NEXT"), rewards[nextMilestone].Limit.ToString());

        // Once the score passes the final limit there is no next goal, so the marker is hidden.
        if (nextMilestone == rewards.Count - 1 && _quest.Score > rewards[nextMilestone].Limit)
            objNext.SetActive(false);
    }

    /// <summary>
    /// Same pooling as GetTaskObject, for markers under the progress bar.
    /// </summary>
    private PanelMenuSocialQuestMilestoneObject GetMilestoneObject(int index)
    {
        if (milestoneObjects.Count > index)
            return milestoneObjects[index];

        GameObject taskObjectPrefab = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuSocialQuestMilestoneObject");
        PanelMenuSocialQuestMilestoneObject taskObject = NGUITools.AddChild(barProgress.gameObject, taskObjectPrefab).GetComponent<PanelMenuSocialQuestMilestoneObject>();
        taskObject.name = "Milestone_" + index.ToString("00");
        milestoneObjects.Add(taskObject);
        return taskObject;
    }

    #endregion Rewards

    #region Leaderboard

    /// <summary>
    /// Shows the connecting overlay, records which popup to open, subscribes both result handlers
    /// and requests the leaderboard for the shown quest.
    /// </summary>
    private void LoadLeaderboard(bool leaderboard)
    {
        PanelConnecting.OnDisplayConnectEvent.Invoke(I2.Loc.ScriptLocalization.Get("k_CONNECT_MISC"));

        _questLeaderboard = leaderboard;
        BriviTecMultiplayer.OnGetNearByGameScoresSuccessEvent += OnLeaderboardSuccess;
        BriviTecMultiplayer.OnGetNearByGameScoresFailureEvent += OnLeaderboardFailure;
        GameManager.Instance.EventManager.GetLeaderboards(_quest, string.Empty, null, string.Empty);
    }

    /// <summary>
    /// Builds the popup rows from score.global and marks the player's row. Where the player's row
    /// is found, the quest's rank and score are copied from score.you. If the locally stored quest
    /// score differs, the difference goes to UpdateProgressForQuestOnPBServer: a local 1200 and a
    /// server 1000 give a delta of 200. A player who played but is not in the nearby list is
    /// appended as an extra row. The method then opens the popup chosen by _questLeaderboard,
    /// unsubscribes, refreshes the view and hides the overlay.
    /// </summary>
    private void OnLeaderboardSuccess(RG_GameScores score, string tag)
    {
        // Results for another quest's leaderboard are ignored while this request stays pending.
        // With no quest loaded, the handlers are removed and the overlay is hidden.
        if (_quest == null || !_quest.HasLeaderboard(score.id))
        {
            if (_quest != null)
                return;
            PanelConnecting.OnHideConnectEvent.Invoke();
            BriviTecMultiplayer.OnGetNearByGameScoresSuccessEvent -= OnLeaderboardSuccess;
            BriviTecMultiplayer.OnGetNearByGameScoresFailureEvent -= OnLeaderboardFailure;
            return;
        }
        
        bool player = false;

        // Set Leaderboard for popup
        List<LeaderboardPlayer> leaderboard = new List<LeaderboardPlayer>();
        if (score != null && score.global != null)
        {
            foreach (RG_GameScore global in score.global)
            {
                // player turns true at the first matching row once the player has played, and
                // stays true; it decides whether the player's own row is appended after the loop.
                if (score.you != null && score.you.DidPlayed && !player)
                    player = global.IsMatched(score.you.userName);

                if (score.you != null && global.IsMatched(score.you.userName))
                {
                    _quest.milestoneRank = score.you.rank;
                    _quest.milestoneScore = score.you.score;

                    if(_quest.ThisQuestProgress.m_QuestScore != score.you.score)
                    {
                        // re calculate score
                        double delta = (_quest.ThisQuestProgress.m_QuestScore - score.you.score);
                        Debug.Log("Quest : LB success Event LB score mismatch with my Score. Delta = " + delta);
                        _quest.m_ThisEventQuest.UpdateProgressForQuestOnPBServer(delta);
                    }
                }

                leaderboard.Add(new LeaderboardPlayer((int)global.rank,
                                                      global.name,
                                                      string.Format("{0:n0}", Mathf.Floor((float)global.score)),
                                                      score.you != null && global.IsMatched(score.you.userName),
                                                      string.Empty));
            }
        }

        if (!player && score != null && score.you != null && score.you.DidPlayed)
        {
            _quest.milestoneRank = score.you.rank; // doing it for players whos outside the nearby celeboard.
            _quest.milestoneScore = score.you.score;

            leaderboard.Add(new LeaderboardPlayer((int)score.you.rank,
                                                  score.you.name,
                                                  string.Format("{0:n0}", Mathf.Floor((float)score.you.score)),
                                                  true,
                                                  string.Empty));
        }
        // Show popup
        if (_questLeaderboard)
        {
            // Show Leaderboard
            PanelPopupLeaderboard panel = PopupManager.GetInstance.ActivatePopUp<PanelPopupLeaderboard>("PanelPopupLeaderboard", string.Empty);
            panel.ShowPopup(_quest.league.name, leaderboard);
        }
        else
        {
            // Show Rewards
            PanelPopupEventRewards panel = PopupManager.GetInstance.ActivatePopUp<PanelPopupEventRewards>("PanelPopupEventRewards", string.Empty);
            // The rewards popup gets the rank copied above and the total entry count from the
            // response.
            panel.ShowPopup(_quest, _quest.milestoneRank, score.totalEntries);
        }

        BriviTecMultiplayer.OnGetNearByGameScoresSuccessEvent -= OnLeaderboardSuccess;
        BriviTecMultiplayer.OnGetNearByGameScoresFailureEvent -= OnLeaderboardFailure;
        // Reloads the shown quest so the rank and score just copied appear on the panel.
        LoadQuest(_quest);
        PanelConnecting.OnHideConnectEvent.Invoke();
    }

    /// <summary>
    /// Shows a network error popup with the server message, removes both handlers and hides the
    /// overlay; the quest data is left as it was.
    /// </summary>
    private void OnLeaderboardFailure(int errorCode, string er, string tag)
    {
        PanelPopupOk p = PopupManager.GetInstance.ActivatePopUp<PanelPopupOk>("PanelPopupOk", string.Empty, new PopupManager.PopupManagerButtonDelegate(OnPopupError));
        p.ShowPopup("NETWORK ERROR", "Error loading quest:\n\n" + er, false);

        BriviTecMultiplayer.OnGetNearByGameScoresSuccessEvent -= OnLeaderboardSuccess;
        BriviTecMultiplayer.OnGetNearByGameScoresFailureEvent -= OnLeaderboardFailure;

        PanelConnecting.OnHideConnectEvent.Invoke();
    }

    /// <summary>
    /// Closes the error popup when its close button is clicked; other clicks do nothing here.
    /// </summary>
    private void OnPopupError(string tag, PopupButtonClick buttonclicktype, object typeobj)
    {
        PopUpBase pub = (PopUpBase)typeobj;

        switch (buttonclicktype)
        {
            case PopupButtonClick.CloseButtonClick:
                {
                    pub.ClosePopup(true);
                }
                break;

            default:
                break;
        }
    }

    #endregion Leaderboard

    #region OnButton

    /// <summary>
    /// When AsyncGameManager exists and IsNoTGuest holds, the leaderboard is fetched in rewards
    /// mode. Otherwise the rewards popup opens at once with rank -1 and OnRewardsLogin as its
    /// callback. The analytics call is sent on both paths.
    /// </summary>
    private void OnButton_Rewards()
    {
        if (InTransition)
            return;

        if (AsyncGameManager.GetInstance != null && AsyncGameManager.GetInstance.IsNoTGuest)
        {
            LoadLeaderboard(false);
        }
        else
        {
            PanelPopupEventRewards p = PopupManager.GetInstance.ActivatePopUp<PanelPopupEventRewards>("PanelPopupEventRewards", "");
            p.ShowPopup(_quest, -1, 0, true, OnRewardsLogin);
        }

        RGA.OnQuest("Solo", "Rewards");
    }

    /// <summary>
    /// Called from the rewards popup. It repeats the IsNoTGuest check and fetches if the check now
    /// passes; otherwise it hands OnPopupLoginRewards to IsLoginCreated.
    /// </summary>
    private void OnRewardsLogin()
    {
        if (AsyncGameManager.GetInstance != null && AsyncGameManager.GetInstance.IsNoTGuest)
        {
            LoadLeaderboard(false);
        }
        else
        {
            AsyncGameManager.GetInstance.IsLoginCreated(OnPopupLoginRewards);
        }
    }

    private void OnPopupLoginRewards()
    {
        PanelConnecting.OnHideConnectEvent.Invoke();
    }

    /// <summary>
    /// Same check as OnButton_Rewards, but in leaderboard mode; when it fails, IsLoginCreated is
    /// given OnPopupLogin.
    /// </summary>
    private void OnButton_Leaderboard()
    {
        if (InTransition)
            return;

        if (AsyncGameManager.GetInstance != null && AsyncGameManager.GetInstance.IsNoTGuest)
        {
            LoadLeaderboard(true);
        }
        else
        {
            AsyncGameManager.GetInstance.IsLoginCreated(OnPopupLogin);
        }

        RGA.OnQuest("Solo", "Leaderboards");
    }

    /// <summary>
    /// Only sets the mode flag when IsNoTGuest now holds, then hides the overlay; no leaderboard
    /// request is sent from here.
    /// </summary>
    private void OnPopupLogin()
    {
        if (AsyncGameManager.GetInstance != null && AsyncGameManager.GetInstance.IsNoTGuest)
            _questLeaderboard = true;
        PanelConnecting.OnHideConnectEvent.Invoke();
    }

    /// <summary>
    /// Moves one quest back; the button is shown only above index 0.
    /// </summary>
    private void OnButton_Prev()
    {
        if (InTransition)
            return;

        LoadQuest(_questIndex - 1);
    }

    /// <summary>
    /// Moves one quest on; LoadQuest(int) clamps an index past the end to the last quest.
    /// </summary>
    private void OnButton_Next()
    {
        if (InTransition)
            return;

        LoadQuest(_questIndex + 1);
    }

    #endregion OnButton

    #endregion Functions
}
