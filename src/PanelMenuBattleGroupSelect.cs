/*
 * Runs an alliance event screen where clan leaders choose how many battle groups an event set gets
 * and which map each one uses, and where members join a battle group or continue into the one they
 * already joined. ShowBattleGroupSelect is the entry point: it stores the mode, event data and
 * difficulty callback, fills the map list, starts a one-second timer coroutine and opens the count
 * view. The static state field records which of four views (count, map, summary, join) is showing,
 * and the static actions route map picks and back presses into handlers that switch on it. While
 * no event set is running, a coroutine polls the clan's saved data, and each reply re-evaluates
 * the count-view controls. A finished choice invokes the stored callback with an eDifficulty.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using I2.Loc;
using BriviTec;

/// <summary>
/// Panel Menu battle group select.
/// </summary>

#region BattleGroup

public class PanelMenuBattleGroupSelect : PanelBase
{
    /// <summary>
    /// These static actions are bound to instance handlers in InitializePanel and removed in
    /// DestroyPanel. Each InitializePanel needs a matching DestroyPanel, because += would otherwise
    /// register a handler a second time.
    /// </summary>
    public static System.Action OnBattleGroupSelectBackEvent;
    public static System.Action<eDifficulty> OnSelectRewardsEvent;
    /// <summary>
    /// Carries a map difficulty and a battle group index to OnSelectEpisode, which adds a battle
    /// group or joins one depending on state.
    /// </summary>
    public static System.Action<eDifficulty, int> OnSelectBattleGroupEvent;
    public static System.Action<EventData, bool> OnEventSetTimerExpiredEvent;
    public static System.Action OnMoveToBattleGroupSelectionEvent;
    
    const int INIT_BATTLE_GROUPS = 6;
    /// <summary>
    /// Panel height before the 48 units that the ResolutionX layout takes off.
    /// </summary>
    protected const float HEIGHT_BATTLE_GROUP = 872f;
    /// <summary>
    /// Horizontal spacing per entry: LoadMaps and LoadBattleGroups advance the x offset by 400 for
    /// each enabled entry.
    /// </summary>
    protected const float WIDTH_BATTLE_GROUP = 400f;
    protected const float WIDTH_CATEGORY = 116f;

    public GameObject objEvent;
    public UILabel labelEvent;
    public UILabel labelEventTimer;
    public UILabel labelStateTitle;

    [Header("Maps")]
    public UIPanel panelMapsSelect;
    public UIWidget widgetMapsDrag;
    public GameObject objMaps;
    /// <summary>
    /// Join-list entries, rebuilt by InitializeBattleGroups each time the join view opens; position
    /// i matches entry i of the active set's m_BattleGroupList.
    /// </summary>
    List<PanelMenuBattleGroupSelectObject> battleGroupObjects;

    [Header("BattleGroups")]
    public UIPanel panelBattleGroupsSelect;
    public UIWidget widgetBattleGroupsDrag;
    public GameObject objBattleGroups;
    /// <summary>
    /// Map entries; GetMapObject grows this list and it never shrinks, so unused entries are
    /// disabled rather than destroyed.
    /// </summary>
    List<PanelMenuMapSelectObject> mapObjects;
    public UIPanel panelBattleGroupCountSelect;

    [Header("Summary")]
    public UIPanel panelBattleGroupSummary;
    public List<UILabel> summaryDataList;
    public UILabel labelBattleGroupStart;

	[Header("BattleGroups Count")]
	public UIGrid panelBGCountGrid;
	public GameObject buttonContinue;
	public UILabel labelEventSetNotStarted;

    protected PanelMenuEdgeObject edgeObject;
    /// <summary>
    /// Set by ShowBattleGroupSelect and cleared in PrepareDisablePanel; every invoke checks it for
    /// null first.
    /// </summary>
    PanelMenuEpisodeSelect.DifficultyCallback _callback;
    eGameMode mode;
    BattleGroupEpisodeData battleGroupEpisodeData;
    int battleGroupIndex;
    /// <summary>
    /// Set by OnButton_1..5. OnSelectEpisode moves to the summary once the active set's list
    /// reaches this count, and ShowBattleGroupSummary shows that many labels.
    /// </summary>
    int selectedBattleGroupCount = 1;
    /// <summary>
    /// Difficulty count from the last LoadMaps, so the scroll view is reset and resized only when
    /// that count changes.
    /// </summary>
    int eventCount;
    /// <summary>
    /// Static, so it is shared by every instance; OnSelectEpisode and OnBattleGroupSelectBack
    /// branch on it.
    /// </summary>
    public static eBattleGroupSelect state;
    /// <summary>
    /// Cached once so the timer coroutine reuses the same wait object on every tick.
    /// </summary>
    WaitForSeconds waitForOneSecond = new WaitForSeconds(1f);
    EventData eventData;

    /// <summary>
    /// Builds the map pool once. Summary labels start hidden until ShowBattleGroupSummary enables
    /// the ones it needs.
    /// </summary>
    public override void InitializePanel()
    {
        InitializeMaps();

        battleGroupObjects = new List<PanelMenuBattleGroupSelectObject>();

        OnSelectRewardsEvent += OnSelectRewards;
        OnSelectBattleGroupEvent += OnSelectEpisode;
        OnBattleGroupSelectBackEvent += OnBattleGroupSelectBack;
        OnEventSetTimerExpiredEvent += OnEventSetTimerExpired;
        OnMoveToBattleGroupSelectionEvent += OnMoveToBattleGroupSelection;

        BriviTecMultiplayer.OnClanAutoJoinedSuccessEvent += OnClanAutoJoinedSuccessEvent;
        BriviTecMultiplayer.OnGetClanSavedDataSuccessEvent += OnGetClanSavedDataSuccessEvent;

        for (int i = 0; i < summaryDataList.Count; i++)
        {
            summaryDataList[i].cachedGameObject.SetActive(false);
        }
    }

    public override void DestroyPanel()
    {
        OnSelectRewardsEvent -= OnSelectRewards;
        OnSelectBattleGroupEvent -= OnSelectEpisode;
        OnBattleGroupSelectBackEvent -= OnBattleGroupSelectBack;
        OnEventSetTimerExpiredEvent -= OnEventSetTimerExpired;
        OnMoveToBattleGroupSelectionEvent -= OnMoveToBattleGroupSelection;

        BriviTecMultiplayer.OnClanAutoJoinedSuccessEvent -= OnClanAutoJoinedSuccessEvent;
        BriviTecMultiplayer.OnGetClanSavedDataSuccessEvent -= OnGetClanSavedDataSuccessEvent;
    }

    /// <summary>
    /// Dropping the callback means a later pick cannot invoke it after the panel closes.
    /// String-based StopCoroutine only matches coroutines started by the same name, and every start
    /// here uses the name.
    /// </summary>
    public override void PrepareDisablePanel(bool instant)
    {
        _callback = null;
		StopCoroutine ("DelayedGetClanSaveData");
    }

    public override void PrepareEnablePanel(bool instant)
    {
    }

    /// <summary>
    /// eventData must be stored before LoadInfo and RefreshBattleGroupCountSelectUI run, because
    /// both read it. Passing true lets polling start when no set is running.
    /// </summary>
    public void ShowBattleGroupSelect(eGameMode m, EventData a_eventData, BattleGroupEpisodeData data, PanelMenuEpisodeSelect.DifficultyCallback callback)
    {
        AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Levels", false);
        mode = m;
        eventData = a_eventData;
        battleGroupEpisodeData = data;
        LoadMaps(data);
        LoadInfo();
        _callback = callback;
		RefreshBattleGroupCountSelectUI (true);
		ShowBattleGroupCountSelect ();
    }

	/// <summary>
	/// Chooses the count-view controls from two facts: whether the player is an owner or co_leader
	/// of a joined clan, and whether the active set is running, meaning its Status lies strictly
	/// between NONE and COMPLETED. Leaders see the grid only while no set runs and Continue only
	/// while one does. Everyone else never sees the grid; Continue is enabled while a set runs, and
	/// otherwise is dimmed to half alpha with its collider off beside a not-started label.
	/// </summary>
	void RefreshBattleGroupCountSelectUI(bool bGetSaveData = true)
	{
		Debug.LogError ("RefreshBattleGroupCountSelectUI");
		if (BriviTecMultiplayer.Instance.CurrentPlayer.HasJoinedClan) 
		{
			if (BriviTecMultiplayer.Instance.CurrentPlayer.clanRole == ClanRole.owner || BriviTecMultiplayer.Instance.CurrentPlayer.clanRole == ClanRole.co_leader) 
			{
				labelEventSetNotStarted.gameObject.SetActive (false);
				if (eventData.AllianceModeData != null && eventData.AllianceModeData.ActiveEventSet != null && eventData.AllianceModeData.ActiveEventSet.Status > eEventSetStatus.NONE && eventData.AllianceModeData.ActiveEventSet.Status < eEventSetStatus.COMPLETED)
				{
					panelBGCountGrid.gameObject.SetActive (false);
					buttonContinue.gameObject.SetActive (true);
					StopCoroutine("DelayedGetClanSaveData");
				}
				else
				{
					buttonContinue.gameObject.SetActive (false);
					panelBGCountGrid.gameObject.SetActive (true);
					// OnGetClanSavedDataSuccessEvent passes false, so a poll reply does not
					// restart the poller that produced it. Stopping before starting keeps at most
					// one poller alive.
					if(bGetSaveData)
					{
						StopCoroutine ("DelayedGetClanSaveData");
						StartCoroutine ("DelayedGetClanSaveData");
					}
				}
			} 
			else 
			{
				// Members without a leader role cannot set the count, so the grid stays hidden
				// whatever the set status is.
				panelBGCountGrid.gameObject.SetActive (false);
				if (eventData.AllianceModeData != null && eventData.AllianceModeData.ActiveEventSet != null && eventData.AllianceModeData.ActiveEventSet.Status > eEventSetStatus.NONE && eventData.AllianceModeData.ActiveEventSet.Status < eEventSetStatus.COMPLETED)
				{
					buttonContinue.gameObject.SetActive (true);

					buttonContinue.GetComponentInChildren<UISprite> ().alpha = 1f;
					buttonContinue.GetComponent<BoxCollider> ().enabled = true;
					labelEventSetNotStarted.gameObject.SetActive (false);
					StopCoroutine("DelayedGetClanSaveData");
				}
				else
				{
					buttonContinue.GetComponentInChildren<UISprite> ().alpha = 0.5f;
					buttonContinue.GetComponent<BoxCollider> ().enabled = false;
					
					labelEventSetNotStarted.gameObject.SetActive (true);
					labelEventSetNotStarted.text = ScriptLocalization.Get ("k_ALLIANCE_EVENT_SET_NOT_STARTED");
					if(bGetSaveData)
					{
						StopCoroutine ("DelayedGetClanSaveData");
						StartCoroutine ("DelayedGetClanSaveData");
					}
				}
			}
		} 
		else 
		{
			// A player outside any clan gets the same controls as a member without a leader role.
			panelBGCountGrid.gameObject.SetActive (false);
			if (eventData.AllianceModeData != null && eventData.AllianceModeData.ActiveEventSet != null && eventData.AllianceModeData.ActiveEventSet.Status > eEventSetStatus.NONE && eventData.AllianceModeData.ActiveEventSet.Status < eEventSetStatus.COMPLETED)
			{
				buttonContinue.gameObject.SetActive (true);

				buttonContinue.GetComponentInChildren<UISprite> ().alpha = 1f;
				buttonContinue.GetComponent<BoxCollider> ().enabled = true;
				labelEventSetNotStarted.gameObject.SetActive (false);
				StopCoroutine("DelayedGetClanSaveData");
			}
			else
			{
				buttonContinue.GetComponentInChildren<UISprite> ().alpha = 0.5f;
				buttonContinue.GetComponent<BoxCollider> ().enabled = false;

				labelEventSetNotStarted.gameObject.SetActive (true);
				labelEventSetNotStarted.text = ScriptLocalization.Get ("k_ALLIANCE_EVENT_SET_NOT_STARTED");
				if(bGetSaveData)
				{
					StopCoroutine ("DelayedGetClanSaveData");
					StartCoroutine ("DelayedGetClanSaveData");
				}
			}
		}
	}

	/// <summary>
	/// Each Show method activates exactly one of the four sub-panels and sets state to match, which
	/// the back handler relies on.
	/// </summary>
	public void ShowBattleGroupCountSelect()
    {
        state = eBattleGroupSelect.SELECT_BATTLEGROUP_COUNT;
		// SetIndex is zero-based and shown one-based, so index 0 reads as "EventSet 1".
		// Without an ActiveEventSet the set number is left out of the title.
		labelStateTitle.text = "SELECT BATTLEGROUP COUNT" + (eventData.AllianceModeData != null && eventData.AllianceModeData.ActiveEventSet != null ? " for EventSet "+ (eventData.AllianceModeData.ActiveEventSet.SetIndex+1) : string.Empty);

        panelMapsSelect.cachedGameObject.SetActive(false);
        panelBattleGroupsSelect.cachedGameObject.SetActive(false);
        panelBattleGroupCountSelect.cachedGameObject.SetActive(true);
        panelBattleGroupSummary.cachedGameObject.SetActive(false);
    }

    /// <summary>
    /// Reached from the count buttons, or by going back from the summary.
    /// </summary>
    public void ShowBattleGroupMapSelect()
    {
        state = eBattleGroupSelect.SELECT_BATTLEGROUP_MAP;
        labelStateTitle.text = "SELECT MAP FOR BATTLEGROUP " + battleGroupIndex;

        panelBattleGroupCountSelect.cachedGameObject.SetActive(false);
        panelBattleGroupsSelect.cachedGameObject.SetActive(false);
        panelMapsSelect.cachedGameObject.SetActive(true);
        panelBattleGroupSummary.cachedGameObject.SetActive(false);
    }

    /// <summary>
    /// Labels are zero-based: with selectedBattleGroupCount 2 and six labels, "BG 0" and "BG 1"
    /// show their map index and labels 2 to 5 are hidden.
    /// </summary>
    public void ShowBattleGroupSummary() 
    {
        state = eBattleGroupSelect.SELECT_BATTLEGROUP_SUMMARY;
		labelStateTitle.text = "BATTLEGROUP SUMMARY" ;

		panelBattleGroupCountSelect.cachedGameObject.SetActive(false);
        panelMapsSelect.cachedGameObject.SetActive(false);
        panelBattleGroupsSelect.cachedGameObject.SetActive(false);
        panelBattleGroupSummary.cachedGameObject.SetActive(true);
        labelBattleGroupStart.text = "START EVENT SET";

		AllianceEventProgressionData allianceEventProgressionData = eventData.AllianceModeData;

        for (int i = 0; i < summaryDataList.Count; i++)
        {
            bool bShow = i < selectedBattleGroupCount;
            summaryDataList[i].cachedGameObject.SetActive(bShow);
            if (bShow)
            {
				// Reads m_BattleGroupList[i], so the list must hold at least
				// selectedBattleGroupCount entries; OnSelectEpisode only calls this once the two
				// counts are equal.
				summaryDataList[i].text = "BG " + i + " =  MAP " + allianceEventProgressionData.ActiveEventSet.m_BattleGroupList[i].m_mapIndex;
            }

        }
    }

    /// <summary>
    /// Rebuilds the entry pool to the set's battle group count, fills it with LoadBattleGroups, and
    /// only then switches state to JOIN.
    /// </summary>
    public void  ShowJoinBattleGroups(EventSetData eventSet)
	{
        panelBattleGroupCountSelect.cachedGameObject.SetActive(false);
        panelMapsSelect.cachedGameObject.SetActive(false);
        panelBattleGroupSummary.cachedGameObject.SetActive(false);
        panelBattleGroupsSelect.cachedGameObject.SetActive(true);
        InitializeBattleGroups(eventSet.m_BattleGroupList.Count);
        LoadBattleGroups(battleGroupEpisodeData);
        state = eBattleGroupSelect.SELECT_BATTLEGROUP_JOIN;
        labelStateTitle.text = "JOIN BATTLEGROUP";
    }

    /// <summary>
    /// The event timer coroutine is restarted rather than stacked, and starts only when eventData
    /// exists.
    /// </summary>
    void LoadInfo()
    {
        labelEvent.text = eventData != null ? eventData.league.name : string.Empty;

        StopCoroutine("DelayedUpdateEventTimer");
        if (eventData != null) StartCoroutine("DelayedUpdateEventTimer");

        objEvent.SetActive(true);
    }

    IEnumerator DelayedUpdateEventTimer()
    {
        // timeRemaining starts at 0 and changes only while ActiveEventSet is set. With no active
        // set, the loop therefore ends after a single one-second wait; with one, it ticks until
        // the chosen time reaches zero.
        double timeRemaining = 0;

        do
        {
            if (eventData.AllianceModeData.ActiveEventSet != null)
            {
				// A set that is INITIALIZED or later but not COMPLETED counts down its own time;
				// otherwise the league's remaining time is shown.
				if (eventData.AllianceModeData.ActiveEventSet.Status >= eEventSetStatus.INITIALIZED && eventData.AllianceModeData.ActiveEventSet.Status < eEventSetStatus.COMPLETED)
				{
					timeRemaining = eventData.AllianceModeData.ActiveEventSet.TimeRemaining;
				}else
				{
					timeRemaining = eventData.league.timeRemaining;
				}
                labelEventTimer.text = timeRemaining > 0 ? BriviTecMultiplayer.FormattedTime((long)timeRemaining) : string.Empty;
                GameManager.Instance.CurrentAllianceEvent.AllianceModeData.UpdateActiveEventSet();
            }
            yield return waitForOneSecond;
        } while (timeRemaining > 0);
    }

    #region Episode

    /// <summary>
    /// Creates six disabled map entries, then sizes the map panel, drag widget and collider to the
    /// screen.
    /// </summary>
    void InitializeMaps()
    {
        // This local constant hides the class constant of the same value. The pool starts at six,
        // and GetMapObject extends it on demand.
        const int INIT_BATTLE_GROUPS = 6;

        var prefabBattleGroup = Resources.Load("03_UI_Assets/Prefabs/Menu/PanelMenuMapSelectObject", typeof(GameObject)) as GameObject;
        // A missing prefab returns before mapObjects is created and before any sizing is done.
        if (prefabBattleGroup == null)
        {
            Debug.LogError("No PanelMenuMapSelectObject!");
            return;
        }

        mapObjects = new List<PanelMenuMapSelectObject>();

        for (int i = 0; i < INIT_BATTLE_GROUPS; i++)
        {
            var prefab = NGUITools.AddChild(objMaps.gameObject, prefabBattleGroup) as GameObject;
            // Names are zero-padded to two digits, so index 3 becomes "03_Map".
            prefab.name = i.ToString("00") + "_Map";

            var battleGroup = prefab.GetComponent<PanelMenuMapSelectObject>();
            battleGroup.DisableEpisode();

            mapObjects.Add(battleGroup);
        }

        float width = UIManager.RelativeSize.x;
        float widthEpisode = width;
        float height = HEIGHT_BATTLE_GROUP;
        // With ResolutionX, a relative width of 1920 gives a panel of 1744 by 824 (872 minus 48),
        // and an edge object is added.
        if (UIManager.ResolutionX)
        {
            widthEpisode -= 176f;
            height -= 48f;

            edgeObject = NGUITools.AddChild(gameObject, Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuEdgeObject")).GetComponent<PanelMenuEdgeObject>();
            edgeObject.InitEdge(UIManager.RelativeSize.x);
        }

        panelMapsSelect.SetRect(0, 0, widthEpisode, height);
        widgetMapsDrag.width = (int)widthEpisode;
        widgetMapsDrag.height = (int)height;
        widgetMapsDrag.GetComponent<BoxCollider>().size = new Vector3(widthEpisode, height);
    }

    /// <summary>
    /// Returns the pooled entry or appends a new one. Appending assumes index equals the pool count
    /// when the pool is short, which LoadMaps' sequential loop guarantees.
    /// </summary>
    PanelMenuMapSelectObject GetMapObject(int index)
    {
        if (index < mapObjects.Count)
        {
            return mapObjects[index];
        }

        var prefabBattleGroup = Resources.Load("03_UI_Assets/Prefabs/Menu/PanelMenuMapSelectObject", typeof(GameObject)) as GameObject;
        var prefab = NGUITools.AddChild(objMaps.gameObject, prefabBattleGroup) as GameObject;
        prefab.name = index.ToString("00") + "_Map";

		PanelMenuMapSelectObject map = prefab.GetComponent<PanelMenuMapSelectObject>();
		map.DisableEpisode();

		mapObjects.Add(map);
        return map;
    }

	/// <summary>
	/// Stores data as the game's current episode, enables one map entry per difficulty at 400-unit
	/// steps, and disables the remaining entries. It then either centres the row or makes it
	/// scroll.
	/// </summary>
	void LoadMaps(BattleGroupEpisodeData data)
    {
		var gm = GameManager.Instance;
        int level = (int)gm.MyPlayerData.MyXpLevels.CurrentXpLevel;
        Vector3 posOffset = Vector3.zero;

        gm.CurrentEpisode = data;

        int i = 0;
        for (; i < data.m_difficulty.Count; i++)
        {
            var map = GetMapObject(i);
			// The difficulty's list index doubles as its eEpisodeDifficulty value; user counts and
			// the traversal cost are passed through to the entry.
			map.EnableEpisode(mode, (eEpisodeDifficulty)i, data.m_difficulty[i], data.m_traversalCost, level, posOffset,
				data.m_difficulty[i].NumberUsers, data.m_usersPerBattleGroup);

            posOffset.x += WIDTH_BATTLE_GROUP;
        }

        for (int j = i; j < mapObjects.Count; j++)
        {
            mapObjects[j].DisableEpisode();
        }

        float size = UIManager.RelativeSize.x;
        size -= (UIManager.ResolutionX ? 176f : 0);
        int countOfEpisodes = data.m_difficulty!=null ? data.m_difficulty.Count : 0;
        // Scrolling is enabled only when the row is wider than the available width. For example,
        // six maps make 2400, which exceeds 1744, so the content is pivoted left at -872 + 200 =
        // -672.
        if (posOffset.x > size)
        {
            var drags = objMaps.GetComponentsInChildren<UIDragScrollView>();
            foreach (var drag in drags)
            {
                drag.enabled = true;
            }
            panelMapsSelect.GetComponent<UIScrollView>().contentPivot = UIWidget.Pivot.Left;
            objMaps.transform.localPosition = new Vector3(-size / 2 + WIDTH_BATTLE_GROUP / 2, objMaps.transform.localPosition.y);
            widgetMapsDrag.GetComponent<Collider>().enabled = true;
        }
        else
        {
            var drags = objMaps.GetComponentsInChildren<UIDragScrollView>();
            foreach (var drag in drags)
            {
                drag.enabled = false;
            }
            panelMapsSelect.GetComponent<UIScrollView>().contentPivot = UIWidget.Pivot.Center;
            // Centres the row. Three maps give posOffset.x 1200 with entries at 0, 400 and 800;
            // the container at -400 puts them at -400, 0 and 400.
            objMaps.transform.localPosition = new Vector3(-posOffset.x / 2 + WIDTH_BATTLE_GROUP / 2, objMaps.transform.localPosition.y);
            widgetMapsDrag.GetComponent<Collider>().enabled = false;
        }
        // Resetting only when the difficulty count changes keeps the scroll position across
        // reloads of an event with the same maps.
        if (eventCount != countOfEpisodes)
        {
            panelMapsSelect.GetComponent<UIScrollView>().ResetPosition();
            // fixed width
            panelMapsSelect.SetRect(0, 0, size, HEIGHT_BATTLE_GROUP - (UIManager.ResolutionX ? 48f : 0));
        }
        // Stores the count for the comparison in the next LoadMaps call.
        eventCount = i == 0 ? 0 : countOfEpisodes;
    }


    #endregion Episode

    #region BattleGroup

    /// <summary>
    /// Unlike the map pool, this list is rebuilt from scratch on every call. Unity defers Destroy
    /// to the end of the frame, so the list is cleared first so that GetBattleGroupObject never
    /// hands out a dying child.
    /// </summary>
    void InitializeBattleGroups(int a_bgCount)
    {
        int INIT_BATTLE_GROUPS = a_bgCount;

        var prefabBattleGroup = Resources.Load("03_UI_Assets/Prefabs/Menu/PanelMenuBattleGroupSelectObject", typeof(GameObject)) as GameObject;
        if (prefabBattleGroup == null)
        {
            Debug.LogError("No PanelMenuBattleGroupSelectObject!");
            return;
        }

        battleGroupObjects.Clear();
        foreach (var child in objBattleGroups.transform.GetChilds())
        {
            Debug.LogError("Destroy");
            Destroy(child.gameObject);
        }
       
        for (int i = 0; i < INIT_BATTLE_GROUPS; i++)
        {
            var prefab = NGUITools.AddChild(objBattleGroups.gameObject, prefabBattleGroup) as GameObject;
            prefab.name = i.ToString("00") + "_BattleGroup";

            var battleGroup = prefab.GetComponent<PanelMenuBattleGroupSelectObject>();
            battleGroup.DisableEpisode();

            battleGroupObjects.Add(battleGroup);
        }

        // Same sizing rule as InitializeMaps: 176 off the width and 48 off the height under
        // ResolutionX.
        float width = UIManager.RelativeSize.x;
        float widthEpisode = width;
        float height = HEIGHT_BATTLE_GROUP;
        if (UIManager.ResolutionX)
        {
            widthEpisode -= 176f;
            height -= 48f;

            edgeObject = NGUITools.AddChild(gameObject, Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuEdgeObject")).GetComponent<PanelMenuEdgeObject>();
            edgeObject.InitEdge(UIManager.RelativeSize.x);
        }

        panelBattleGroupsSelect.SetRect(0, 0, widthEpisode, height);
        widgetBattleGroupsDrag.width = (int)widthEpisode;
        widgetBattleGroupsDrag.height = (int)height;
        widgetBattleGroupsDrag.GetComponent<BoxCollider>().size = new Vector3(widthEpisode, height);
    }

    /// <summary>
    /// Reuses or appends exactly as GetMapObject does, so index must equal the pool count when the
    /// pool is short.
    /// </summary>
    PanelMenuBattleGroupSelectObject GetBattleGroupObject(int index)
    {
        if (index < battleGroupObjects.Count)
        {
            return battleGroupObjects[index];
        }

        var prefabEpisode = Resources.Load("03_UI_Assets/Prefabs/Menu/PanelMenuBattleGroupSelectObject", typeof(GameObject)) as GameObject;
        var prefab = NGUITools.AddChild(objBattleGroups.gameObject, prefabEpisode) as GameObject;
        prefab.name = index.ToString("00") + "_BattleGroup";

        var episode = prefab.GetComponent<PanelMenuBattleGroupSelectObject>();
        episode.DisableEpisode();

        battleGroupObjects.Add(episode);
        return episode;
    }

    /// <summary>
    /// Lays out one entry per battle group of the active set, using that group's stored map instead
    /// of the list position of a difficulty.
    /// </summary>
    void LoadBattleGroups(BattleGroupEpisodeData data)
    {
        var gm = GameManager.Instance;
        int level = (int)gm.MyPlayerData.MyXpLevels.CurrentXpLevel;
        Vector3 posOffset = Vector3.zero;

        gm.CurrentEpisode = data;
		AllianceEventProgressionData aep = eventData.AllianceModeData;
		int i = 0;
		for (; i < aep.ActiveEventSet.m_BattleGroupList.Count; i++)
        {
			var battleGroupEpisode = GetBattleGroupObject(i);
			// The stored map index picks both the eDifficulty and the m_difficulty entry. For a
			// list of [map 2, map 0], entry 0 shows difficulty 2 with battle group index 0, and
			// entry 1 shows difficulty 0 with index 1.
			int difficultyIndex = aep.ActiveEventSet.m_BattleGroupList[i].m_mapIndex;
			battleGroupEpisode.EnableEpisode (mode, (eDifficulty)difficultyIndex, data.m_difficulty [difficultyIndex], data.m_traversalCost, level, posOffset, data.m_difficulty [difficultyIndex].NumberUsers, data.m_usersPerBattleGroup, i);

            posOffset.x += WIDTH_BATTLE_GROUP;
        }

        for (int j = i; j < battleGroupObjects.Count; j++)
        {
            battleGroupObjects[j].DisableEpisode();
        }

        float size = UIManager.RelativeSize.x;
        size -= (UIManager.ResolutionX ? 176f : 0);
        int countOfEpisodes = data.m_difficulty!=null ? data.m_difficulty.Count : 0;
        // Same scroll-or-centre rule as LoadMaps, driven by the number of battle groups.
        if (posOffset.x > size)
        {
            var drags = objBattleGroups.GetComponentsInChildren<UIDragScrollView>();
            foreach (var drag in drags)
            {
                drag.enabled = true;
            }
            panelBattleGroupsSelect.GetComponent<UIScrollView>().contentPivot = UIWidget.Pivot.Left;
            objBattleGroups.transform.localPosition = new Vector3(-size / 2 + WIDTH_BATTLE_GROUP / 2, objMaps.transform.localPosition.y);
            widgetBattleGroupsDrag.GetComponent<Collider>().enabled = true;
        }
        else
        {
            var drags = objBattleGroups.GetComponentsInChildren<UIDragScrollView>();
            foreach (var drag in drags)
            {
                drag.enabled = false;
            }
            panelBattleGroupsSelect.GetComponent<UIScrollView>().contentPivot = UIWidget.Pivot.Center;
            objBattleGroups.transform.localPosition = new Vector3(-posOffset.x / 2 + WIDTH_BATTLE_GROUP / 2, objMaps.transform.localPosition.y);
            widgetBattleGroupsDrag.GetComponent<Collider>().enabled = false;
        }
        if (eventCount != countOfEpisodes)
        {
            panelBattleGroupsSelect.GetComponent<UIScrollView>().ResetPosition();
            // fixed width
            panelBattleGroupsSelect.SetRect(0, 0, size, HEIGHT_BATTLE_GROUP - (UIManager.ResolutionX ? 48f : 0));
        }
    }

    #endregion BattleGroup

    #region Buttons

    /// <summary>
    /// Shows the event's rewards popup for the player's milestone rank.
    /// </summary>
    void OnButton_AllianceRewards() 
    {
        PanelPopupEventRewards popup = PopupManager.GetInstance.ActivatePopUp<PanelPopupEventRewards>("PanelPopupEventRewards", string.Empty, null);
        popup.ShowPopup(eventData, eventData.milestoneRank, 0, false);
	}

	/// <summary>
	/// Goes straight into play only when a set is running and the player already holds a battle
	/// group (m_battleGroupIndex 0 or more); otherwise it opens the join list.
	/// </summary>
	void OnButton_ContinueToEvent()
	{
		AllianceEventProgressionData eventProgressionData = eventData.AllianceModeData;
		if(eventProgressionData!=null && eventProgressionData.ActiveEventSet!=null && eventProgressionData.ActiveEventSet.Status > eEventSetStatus.NONE && eventProgressionData.ActiveEventSet.Status < eEventSetStatus.COMPLETED && eventProgressionData.m_battleGroupIndex >= 0)
		{
			Debug.LogError("ActiveEventSet.TimeRemaining = "+ eventProgressionData.ActiveEventSet.TimeRemaining+" m_battleGroupIndex = "+eventProgressionData.m_battleGroupIndex);
			// For example, m_battleGroupIndex 1 with m_BattleGroupList[1].m_mapIndex 2 sets
			// CurrentDifficultyIndex to 2, and the callback receives (eDifficulty)2.
			eventProgressionData.CurrentDifficultyIndex = eventProgressionData.ActiveEventSet.m_BattleGroupList[eventProgressionData.m_battleGroupIndex].m_mapIndex;
			if (_callback != null) 				
			{
				_callback.Invoke((eDifficulty)eventProgressionData.CurrentDifficultyIndex);
			}
			StopCoroutine ("DelayedGetClanSaveData");
		}
		else
		{
			Debug.LogError("eventData.AllianceModeData.ActiveEventSet.TimeRemaining = "+eventProgressionData.ActiveEventSet.TimeRemaining);
			ShowJoinBattleGroups(eventProgressionData.ActiveEventSet);
		}
	}

    /// <summary>
    /// The difficulty value indexes the event's episode difficulty list to find the reward items.
    /// </summary>
    void OnSelectRewards(eDifficulty difficulty)
    {
        var popup = PopupManager.GetInstance.ActivatePopUp<PanelPopupRewards>("PanelPopupRewards", string.Empty, null);
        popup.ShowPopup(ScriptLocalization.Get("k_EVENT_REWARDS"), eventData.m_episodeData.m_difficulty[(int)difficulty].m_difficultyReward.ItemList);
    }

    /// <summary>
    /// In map state each pick adds a battle group; in join state a pick joins one and leaves
    /// through the callback. Picks in any other state are ignored.
    /// </summary>
    void OnSelectEpisode(eDifficulty difficulty, int battleGroupIndex)
    {
        if (state == eBattleGroupSelect.SELECT_BATTLEGROUP_MAP)
        {
            AllianceEventProgressionData eventProgressionData = eventData.AllianceModeData;
            // The new group's index is the list count before adding, so picks are numbered 0, 1, 2
            // in order.
            BattleGroupData bgData = new BattleGroupData(eventData, eventProgressionData.ActiveEventSet.m_BattleGroupList.Count, eventProgressionData.ActiveEventSet.SetIndex, (int)difficulty);
            eventProgressionData.ActiveEventSet.AddBattleGroup(bgData);
            labelStateTitle.text = "SELECT MAP FOR BATTLEGROUP " + eventProgressionData.ActiveEventSet.m_BattleGroupList.Count;
			Debug.LogError(" BattleGroup = "+eventProgressionData.ActiveEventSet.m_BattleGroupList.Count+ " Map = "+(int)difficulty);
            // With selectedBattleGroupCount 3, the first two picks stay on map select with titles
            // ending 1 and 2, and the third opens the summary.
            if (eventProgressionData.ActiveEventSet.m_BattleGroupList.Count == selectedBattleGroupCount)
            {
                ShowBattleGroupSummary();
            }
        }
        else if (state == eBattleGroupSelect.SELECT_BATTLEGROUP_JOIN)
        {
            Debug.LogError(" Joining map "+(int)difficulty+" BattleGroup "+ battleGroupIndex);
            // Records the player's battle group and map, then stops polling, since the player is
            // leaving this panel through the callback.
            eventData.AllianceModeData.JoinBattleGroup(battleGroupIndex, (int)difficulty);

            if (_callback != null)
            {
                _callback.Invoke(difficulty);
            }
			StopCoroutine ("DelayedGetClanSaveData");
        }
    }

    /// <summary>
    /// Steps back one view. Leaving the summary or map view clears the set's battle group list, so
    /// picks restart from zero and the equality check in OnSelectEpisode still matches. Back from
    /// the count view does nothing.
    /// </summary>
    void OnBattleGroupSelectBack()
    {
        Debug.LogError(" state = " + state);
        switch (state)
        {
            case eBattleGroupSelect.SELECT_BATTLEGROUP_JOIN:
                ShowBattleGroupSummary();
                break;
            case eBattleGroupSelect.SELECT_BATTLEGROUP_SUMMARY:
                eventData.AllianceModeData.ActiveEventSet.m_BattleGroupList.Clear();
                ShowBattleGroupMapSelect();
                break;
            case eBattleGroupSelect.SELECT_BATTLEGROUP_MAP:
                eventData.AllianceModeData.ActiveEventSet.m_BattleGroupList.Clear();
                ShowBattleGroupCountSelect();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Asks the alliance data to activate a new event set; the view is not changed here.
    /// </summary>
    void OnButton_Next() 
    {
		eventData.AllianceModeData.ActivateNewEventSet ();
    }

	/// <summary>
	/// Opens the join list only once the active set is INITIALIZED or later.
	/// </summary>
	void OnMoveToBattleGroupSelection()
	{
		if (eventData.AllianceModeData.ActiveEventSet.Status >= eEventSetStatus.INITIALIZED) 
		{
			ShowJoinBattleGroups (eventData.AllianceModeData.ActiveEventSet);
		}
	}

    /// <summary>
    /// The five count buttons set a count from 1 to 5 and open map select.
    /// </summary>
    void OnButton_1()
    {
        selectedBattleGroupCount = 1;
        ShowBattleGroupMapSelect();
    }
    void OnButton_2()
    {
        selectedBattleGroupCount = 2;
        ShowBattleGroupMapSelect();
    }
    void OnButton_3()
    {
        selectedBattleGroupCount = 3;
        ShowBattleGroupMapSelect();
    }

    void OnButton_4()
    {
        selectedBattleGroupCount = 4;
        ShowBattleGroupMapSelect();
    }

    void OnButton_5()
    {
        selectedBattleGroupCount = 5;
        ShowBattleGroupMapSelect();
    }

    void OnClanAutoJoinedSuccessEvent(RG_Clan clan, string tag)
    {
    }

	// The clan's sets read by DelayedGetClanSaveData (loaded by the event manager): a set that a leader started opens.
	void OnGetClanSavedDataSuccessEvent(RG_Clan clan, Dictionary<string, string> data, string tag)
	{
		// eventData is checked because the handler is subscribed in InitializePanel, before
		// ShowBattleGroupSelect stores any event.
		if (tag == AllianceEventProgressionData.RefreshEventSetConstant && eventData != null)
		{
			RefreshBattleGroupCountSelectUI(false);
		}
	}

	/// <summary>
	/// Takes the new event data, acquires the save lock and announces the finished set, numbered
	/// SetIndex + 1, to the clan.
	/// </summary>
	void OnEventSetTimerExpired(EventData a_eventData, bool bIsEventOver)
	{
		eventData = a_eventData;
		eventData.FightProgressionData.AcquireLockToSaveClanSaveData ();

		// With -1, OnButton_ContinueToEvent no longer goes straight into a battle group and opens
		// the join list instead.
		eventData.AllianceModeData.m_battleGroupIndex = -1;

		BriviTecMultiplayer.Instance.PostClanActivity(ActivityType.CLAN_EVENT_END, "Event Set " + (eventData.AllianceModeData.ActiveEventSet.SetIndex + 1) + " Completed ");
		if (!bIsEventOver) 
		{
			CallOkPopup (ScriptLocalization.Get("k_EVENT_ENDED"),"Event Set " + (eventData.AllianceModeData.ActiveEventSet.SetIndex + 1) + " Completed ");
			// Unless the whole event is over, a new set is added and state returns to the count
			// view. Only state changes here; the visible panels are left as they are.
			eventData.AllianceModeData.AddNewEventSet ((BattleGroupEpisodeData)eventData.m_episodeData);
			state = eBattleGroupSelect.SELECT_BATTLEGROUP_COUNT;
		}
	}

	/// <summary>
	/// Every OK popup routes its button press to OnPopupButtonPressed; the tag defaults to "ok".
	/// </summary>
	public void CallOkPopup(string title, string body, string tag = "ok")
	{
		var popup = PopupManager.GetInstance.ActivatePopUp<PanelPopupOk>("PanelPopupOk", tag, OnPopupButtonPressed);
		popup.ShowPopup(title, body, false);
	}

	/// <summary>
	/// Closes the popup whatever button was pressed.
	/// </summary>
	void OnPopupButtonPressed(string tag, PopupButtonClick buttonclicktype, object typeobj)
	{
		((PopUpBase)typeobj).ClosePopup();
	}

	/// <summary>
	/// Polls forever until some StopCoroutine call ends it. Each request fetches only the key of
	/// the current league id.
	/// </summary>
	IEnumerator DelayedGetClanSaveData()
	{
		List<string> keys = new List<string>();
		keys.Add(eventData.league.id);
		// The interval comes from GameManager.CoopEventAutoRefreshTime and is read once, when the
		// coroutine starts.
		WaitForSeconds waitFor15Sec = new WaitForSeconds(GameManager.Instance.CoopEventAutoRefreshTime);
		RG_User user = BriviTecMultiplayer.Instance.CurrentPlayer.CreateUser();
		while (true)
		{
			// The wait comes first, so the first request is sent one interval after the coroutine
			// starts.
			yield return waitFor15Sec;
			// Replies are handled in OnGetClanSavedDataSuccessEvent, which acts only on those
			// whose tag equals AllianceEventProgressionData.RefreshEventSetConstant.
			BriviTecMultiplayer.Instance.GetClanSavedData(BriviTecMultiplayer.Instance.CurrentPlayer.clan, user, keys, "<<Refresh>>_");
		}
	}
    #endregion Buttons

}

#endregion BattleGroup
