/*
 * Drives a horizontally scrolling row of cards that lets the player pick either a difficulty for
 * one episode or an episode within a season. EnableDifficultySelect or EnableEpisodeSelect fills a
 * shared card pool through the matching LoadEpisodes overload, fills the header labels and stores
 * a callback. DisplayEpisodes then lays the row out as either centered or scrollable. Cards report
 * back through the static events that InitializePanel subscribes and DestroyPanel removes, and the
 * handlers forward to the stored callback unless the panel is in transition.
 */
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using BriviTec;
using UnityEngine;

public class PanelMenuEpisodeSelect : PanelBase
{
	/// <summary>
	/// These static actions are shared by every instance, so raising one reaches each panel that
	/// has run InitializePanel and not yet DestroyPanel.
	/// </summary>
	public static System.Action<int> OnSelectRewardsEvent;
	public static System.Action<eDifficulty> OnSelectDifficultyEvent;
	public static System.Action<int> OnSelectEpisodeEvent;
	public static System.Action<int> OnViewEpisodeEvent;
	public delegate void DifficultyCallback(eDifficulty diff);
	public delegate void EpisodeCallback(int index);

    /// <summary>
    /// Only INIT_EPISODES cards are built up front, and GetEpisodeObject grows the pool on demand.
    /// WIDTH_EPISODE is used as the half-card offset in DisplayEpisodes, and HEIGHT_EPISODES is the
    /// view height before the 48 reduction under ResolutionX.
    /// </summary>
    const int INIT_EPISODES = 3;
    const float WIDTH_EPISODE = 512f;
	const float HEIGHT_EPISODES = 872f;
    /// <summary>
    /// {0} is the zero-based story index and {1} the zero-based season index, so story 0, season 2
    /// gives k_STORY_SEASON_EX_SEASON_0_2.
    /// </summary>
    const string KEY_TOUR_TITLE = "k_STORY_SEASON_EX_{0}";
    const string KEY_SEASON_TITLE = "k_STORY_SEASON_EX_SEASON_{0}_{1}";
	
	/// <summary>
	/// Each enable method sets the matching callback, and PrepareDisablePanel clears both, so
	/// selections that arrive while the panel is closing reach no one.
	/// </summary>
	DifficultyCallback _callbackDiff;
	EpisodeCallback _callback;
	[Header("Info")]
	public GameObject objStory;
	public UILabel labelStoryTitle;
	public UILabel labelStorySubtitle;
	public GameObject objEvent;
	public UILabel labelEvent;
	public UILabel labelEventTimer;
	public UILabel labelSelect;
	
	[Header("Episodes")]
	public GameObject widgetEpisodesScroll;
	public UIPanel panelEpisodesScroll;
	public UIWidget widgetEpisodesDrag;
	public UIGrid gridEpisodes;
	public UIScrollBar scrollbar;
	
	/// <summary>
	/// After either enable call, exactly one of episodeData and seasonData is non-null, and
	/// OnSelectRewards branches on which one it is. countModes is the card count of the last load.
	/// widthEpisodes is the visible width from InitializeEpisodes. offsetModes is the grid position
	/// chosen by DisplayEpisodes, which ShiftEpisodes needs.
	/// </summary>
	eGameMode mode;
	EpisodeData episodeData;
	SeasonData seasonData;
	int countModes;
	float widthEpisodes;
	Vector3 offsetModes;
	float scaleEpisodes = 1.0f;

	PanelMenuEdgeObject edgeObject;
	List<PanelMenuEpisodeSelectObject> episodeObjects;
	
	public override void InitializePanel ()
	{
        // The pool and view sizes are built before the handlers are added, so no event can reach a
        // panel whose card list does not exist yet.
        InitializeEpisodes();
		PanelMenuEpisodeSelect.OnSelectRewardsEvent += this.OnSelectRewards;
		PanelMenuEpisodeSelect.OnSelectDifficultyEvent += this.OnSelectDifficulty;
		PanelMenuEpisodeSelect.OnSelectEpisodeEvent += this.OnSelectEpisode;
        PanelMenuEpisodeSelect.OnViewEpisodeEvent += this.OnViewEpisode;
	}

    public override void DestroyPanel()
    {
		// These removals must mirror the additions in InitializePanel, or the static events would
		// keep calling into a destroyed panel.
		PanelMenuEpisodeSelect.OnSelectRewardsEvent -= this.OnSelectRewards;
		PanelMenuEpisodeSelect.OnSelectDifficultyEvent -= this.OnSelectDifficulty;
		PanelMenuEpisodeSelect.OnSelectEpisodeEvent -= this.OnSelectEpisode;
        PanelMenuEpisodeSelect.OnViewEpisodeEvent -= this.OnViewEpisode;
    }
	
	public override void PrepareDisablePanel (bool instant)
	{
		_callbackDiff = null;
        _callback = null;
	}
	
	public void EnableDifficultySelect(eGameMode m, EpisodeData data, int episodeIndex, PanelMenuEpisodeSelect.DifficultyCallback callback)
	{
		AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Levels", false);
		// mode must be set before LoadEpisodes and LoadDifficultyInfo, because both read it.
		mode = m;
		episodeData = data;
		seasonData = null;
		LoadEpisodes(data);
		LoadDifficultyInfo(data, episodeIndex);

		_callbackDiff = callback;
        // The request is made only for an even one-based episode number. For example, index 1
        // (episode 2) requests it with a 1 second delay, while index 0 only logs.
        if ((episodeIndex + 1) % 2 == 0)
        {
            RGAdSupportManager.ShowInterstitialAd_Delay("episode", 1f, null);
        }
        else
        {
            ZalreLia.Utilities.ZalreLiaLogs.Log("RGAdSupportManager.EPISODE is not EVEN :-" + episodeIndex);
        }
    }
	
	public void EnableEpisodeSelect(eGameMode m, SeasonData data, int storyIndex, int seasonIndex, PanelMenuEpisodeSelect.EpisodeCallback callback)
	{
		AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Levels", false);
		mode = m;
		// Clearing episodeData sends OnSelectRewards down the season branch.
		episodeData = null;
		seasonData = data;
		LoadEpisodes(data, storyIndex, seasonIndex);
		LoadEpisodeInfo(data, storyIndex, seasonIndex);

		_callback = callback;
	}
	
	void LoadDifficultyInfo(EpisodeData data, int episodeIndex)
	{
		switch(mode)
		{
		case eGameMode.STORY_MODE:
			StoryModeProgressionData progressionData = GameManager.Instance.ProgressionData.GetStoryModeData(GameManager.Instance.StoryModeMgr.StoryIndex);
			int storyIndex = progressionData.CurrentSeasonIndex;
            // The total is CurrentSeasonLength, unless that is zero. In that case it counts the
            // Episodes of SeasonData at the current season index. With season index 1,
            // episodeIndex 3 and length 0 over 8 episodes, the labels get season 2 and the
            // arguments 4 and 8.
            int totalEpisodes = (progressionData.CurrentSeasonLength == 0) ? progressionData.SeasonData[storyIndex].Episodes.Count : progressionData.CurrentSeasonLength;

            totalEpisodes = (progressionData.CurrentSeasonLength == 0) ? progressionData.SeasonData[storyIndex].Episodes.Count : progressionData.CurrentSeasonLength;

            labelStoryTitle.text = string.Format( ScriptLocalization.Get( "k_SEASON_NUM" ) , ( progressionData.CurrentSeasonIndex + 1 ) );
            labelStorySubtitle.text = string.Format( ScriptLocalization.Get( "k_EPISODE_NUM" ) , ( episodeIndex + 1 ), totalEpisodes);
            objStory.SetActive(true);
			objEvent.SetActive(false);
			break;
		case eGameMode.PVE_EVENT:
			labelEvent.text = (GameManager.Instance.CurrentEvent != null) ? GameManager.Instance.CurrentEvent.league.name : string.Empty;
			// Stopping by name before starting keeps a single timer loop when the panel is
			// re-enabled. The string overload of StopCoroutine only stops coroutines started by
			// name, which is why both calls use the string form.
			StopCoroutine("DelayedUpdateEventTimer");
			if(GameManager.Instance.CurrentEvent != null) StartCoroutine("DelayedUpdateEventTimer");
			objStory.SetActive(false);
			objEvent.SetActive(true);
			break;
		case eGameMode.ALLIANCE_EVENT:
			labelEvent.text = (GameManager.Instance.CurrentAllianceEvent != null) ? GameManager.Instance.CurrentAllianceEvent.league.name : string.Empty;
			StopCoroutine("DelayedUpdateEventTimer");
			if(GameManager.Instance.CurrentAllianceEvent != null) StartCoroutine("DelayedUpdateEventTimer");
			objStory.SetActive(false);
			objEvent.SetActive(true);
			break;
		default:
			objStory.SetActive(false);
			objEvent.SetActive(false);
			break;
		}

		labelSelect.text = ScriptLocalization.Get( "k_SELECT_DIFFICULTY" );
	}

	/// <summary>
	/// Once per second, re-reads the time left on the event chosen by mode. It uses the active
	/// alliance event set when IsAllianceEventSet is true, and the league otherwise. When the time
	/// reaches zero or less, the label is blanked and the loop ends after that pass.
	/// </summary>
	IEnumerator DelayedUpdateEventTimer()
	{
		EventData eventData = (mode == eGameMode.ALLIANCE_EVENT) ? GameManager.Instance.CurrentAllianceEvent : GameManager.Instance.CurrentEvent;
		double timeRemaining = 0;
		do{
			timeRemaining = eventData.IsAllianceEventSet ? eventData.AllianceModeData.ActiveEventSet.TimeRemaining : eventData.league.timeRemaining;
			labelEventTimer.text = (timeRemaining > 0) ? BriviTecMultiplayer.FormattedTime((long)timeRemaining) : string.Empty;
			yield return new WaitForSeconds(1.0f);
		}while(timeRemaining > 0);
	}

	void LoadEpisodeInfo(SeasonData data, int storyIndex, int seasonIndex)
	{
        // With storyIndex 0, the title reads "1: " followed by the text for k_STORY_SEASON_EX_0.
        // The season line follows the same pattern.
        labelStoryTitle.text = string.Format("{0}: {1}", storyIndex+1, ScriptLocalization.Get(string.Format(KEY_TOUR_TITLE, storyIndex)));
        labelStorySubtitle.text = string.Format("{0}: {1}", seasonIndex+1, ScriptLocalization.Get(string.Format(KEY_SEASON_TITLE, storyIndex, seasonIndex)));

        objStory.SetActive(true);
		objEvent.SetActive(false);

        labelSelect.text = ScriptLocalization.Get( "k_STORY_EPISODE_SELECT" );
    }
	
	void InitializeEpisodes()
	{
		int i;
		int count = INIT_EPISODES;

		// If the prefab is missing, the method returns before the pool or any sizes are set.
		GameObject goEpisodePrefab = Resources.Load("03_UI_Assets/Prefabs/Menu/PanelMenuEpisodeSelectObject", typeof(GameObject)) as GameObject;
		
		if(goEpisodePrefab == null)
		{
			Debug.LogError("No PanelMenuEpisodeSelectObject!");
			return;
		}

		episodeObjects = new List<PanelMenuEpisodeSelectObject>();
		for(i = 0; i < count; i++)
		{
			GameObject go = NGUITools.AddChild(gridEpisodes.gameObject, goEpisodePrefab);
			// Indices below 10 get a leading zero, so card 2 is named 02_Episode and children sort
			// in grid order.
			go.name = (i < 10 ? ("0"+i) : i.ToString())+"_Episode";
			PanelMenuEpisodeSelectObject episode = go.GetComponent<PanelMenuEpisodeSelectObject>();
			episode.InitEpisode(true);
			episodeObjects.Add(episode);
		}

		// The view width starts at the relative screen width. Under ResolutionX the grid shrinks
		// to 0.9, the scroll area and scrollbar move up 24, the width drops by 176 and the height
		// by 48 (872 to 824), and an edge object is added.
		float rx = UIManager.RelativeSize.x;
		float width = rx;
		float height = HEIGHT_EPISODES;
		
		if(UIManager.ResolutionX)
		{
			scaleEpisodes = 0.9f;
			gridEpisodes.transform.localScale = Vector3.one * scaleEpisodes;

			Vector3 pos1 = widgetEpisodesScroll.transform.localPosition;
			pos1.y += 24;
			widgetEpisodesScroll.transform.localPosition = pos1;

			width -= 176 * 1.0f;
			height -= 48;

			Vector3 pos2 = scrollbar.cachedTransform.localPosition;
			pos2.y += 24;
			scrollbar.cachedTransform.localPosition = pos2;

			edgeObject = NGUITools.AddChild(gameObject, Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuEdgeObject")).GetComponent<PanelMenuEdgeObject>();
			edgeObject.InitEdge(UIManager.RelativeSize.x);
		}

		// The scrollbar widgets are sized from the width, so a width of 1000 gives 908.
		scrollbar.foregroundWidget.height = (int)width - 92;
		scrollbar.backgroundWidget.height = (int)width - 92;
		
		// The clip rect, drag widget and its collider all take the same width and height, so
		// dragging covers exactly the visible area.
		widthEpisodes = width;
		panelEpisodesScroll.SetRect(0f, 0f, width, height);
		widgetEpisodesDrag.width = (int)width;
		widgetEpisodesDrag.height = (int)height;
		widgetEpisodesDrag.GetComponent<BoxCollider>().size = new Vector3(width, height);
	}
	
	void LoadEpisodes(EpisodeData data)
	{
		GameManager gm = GameManager.Instance;
		int i;
		// Each difficulty entry gets one card, and its index is cast to eDifficulty.
		int countEpisodes = data.m_difficulty.Count;
		int xpLevel = (int)gm.MyPlayerData.MyXpLevels.CurrentXpLevel;
		PanelMenuEpisodeSelectObject episode = null;

		// set current episode
		gm.CurrentEpisode = data;
		countModes = countEpisodes;
		for(i = 0; i < countEpisodes; i++)
		{
			// SetOverrideTraversalCost(i) runs before each card, so the m_traversalCost passed
			// along belongs to that difficulty.
			data.SetOverrideTraversalCost(i);
			episode = GetEpisodeObject(i);
			if(episode != null)
				episodeObjects[i].EnableDifficulty(mode, (eDifficulty)i, data.m_difficulty[i], 
                        data.m_traversalCost, xpLevel);
		}
		// The pool never shrinks, so cards left over from a longer earlier load are disabled here.
		for(i = countEpisodes; i < episodeObjects.Count; i++)
		{
			episodeObjects[i].DisableEpisode();
		}
		
		// The content width passed on is the card count times cellWidth. For example, 3
		// difficulties give 3 × cellWidth.
		DisplayEpisodes(countEpisodes * gridEpisodes.cellWidth);
	}
	
	void LoadEpisodes(SeasonData data, int storyIndex, int seasonIndex)
	{
		GameManager gm = GameManager.Instance;
        // A null episode list yields zero cards, and every pooled card is then disabled.
        int countEpisodes = (data._EpisodeData != null) ? data._EpisodeData.Count : 0;
		int i;
		int xpLevel = (int)gm.MyPlayerData.MyXpLevels.CurrentXpLevel;
		StoryModeProgressionData storyData = gm.ProgressionData.GetStoryModeData(storyIndex);
		PanelMenuEpisodeSelectObject episode = null;
        
		// set current episode
		gm.CurrentSeason = data;
		countModes = 0;
        for (i = 0; i < countEpisodes; i++)
        {
            episode = GetEpisodeObject(i);
            // The card status comes from the story progression for this season and episode index.
            // countModes counts the cards as they are filled.
            episode.EnableEpisode(
                    mode, 
                    storyIndex, 
                    seasonIndex, 
                    i, 
                    data._EpisodeData[i], 
                    storyData.GetEpisodeStatus(seasonIndex, i));
            countModes++;
        }
		for(i = countEpisodes; i < episodeObjects.Count; i++)
		{
			episodeObjects[i].DisableEpisode();
		}

		// Unlike the difficulty overload, this width is multiplied by scaleEpisodes, matching the
		// 0.9 grid scale under ResolutionX.
		DisplayEpisodes(countEpisodes * gridEpisodes.cellWidth * scaleEpisodes);
    }
	
	/// <summary>
	/// offset is the total card width. When it exceeds the visible width, dragging is enabled and
	/// the first card's center sits half a card in from the left edge: with widthEpisodes 1200, x =
	/// -600 + 256 = -344. Otherwise the row is centered: with offset 1024 and cellWidth 512, x =
	/// -512 + 256 = -256.
	/// </summary>
	void DisplayEpisodes(float offset)
	{
		gridEpisodes.enabled = true;
		gridEpisodes.Reposition();
		
		if(offset > widthEpisodes)
		{
			foreach(UIDragScrollView drag in gridEpisodes.GetComponentsInChildren<UIDragScrollView>())
			{
				drag.enabled = true;
			}
			
			panelEpisodesScroll.GetComponent<UIScrollView>().contentPivot = UIWidget.Pivot.Left;
			Vector3 posOffset = new Vector3(-widthEpisodes/2f + WIDTH_EPISODE/2f, gridEpisodes.transform.localPosition.y);
			gridEpisodes.transform.localPosition = posOffset;
			offsetModes = posOffset;
			
			widgetEpisodesDrag.GetComponent<Collider>().enabled = true;
		}
		else
		{
			foreach(UIDragScrollView drag in gridEpisodes.GetComponentsInChildren<UIDragScrollView>())
			{
				drag.enabled = false;
			}
			
			panelEpisodesScroll.GetComponent<UIScrollView>().contentPivot = UIWidget.Pivot.Center;
			Vector3 posOffset = new Vector3(-offset/2f + WIDTH_EPISODE/2f, gridEpisodes.transform.localPosition.y);
			gridEpisodes.transform.localPosition = posOffset;
			offsetModes = posOffset;
			
			widgetEpisodesDrag.GetComponent<Collider>().enabled = false;
		}
		
		// The scroll view is reset after the pivot change. Then the clip is reapplied with the
		// same 48 reduction that InitializeEpisodes used.
		panelEpisodesScroll.GetComponent<UIScrollView>().ResetPosition();
		panelEpisodesScroll.SetRect(0f, 0f, widthEpisodes, HEIGHT_EPISODES - (UIManager.ResolutionX ? 48 : 0));
	}
	
	void ShiftEpisodes(int index)
	{
		// A centered row already shows every card, so there is nothing to scroll.
		if(panelEpisodesScroll.GetComponent<UIScrollView>().contentPivot == UIWidget.Pivot.Center)
			return;
		
		index = Mathf.Clamp(index, 0, countModes);
        PanelMenuEpisodeSelectObject episode = GetEpisodeObject(index);
        // countModes is the card count of the last LoadEpisodes, season or difficulty.
        PanelMenuEpisodeSelectObject lastEpisode = GetEpisodeObject(countModes - 1);
        // Card positions are scaled to match the grid and offset by the grid origin. The last-card
        // limit subtracts half the view and adds half a scaled cell, so scrolling stops once the
        // last card reaches the right edge.
        Vector3 EpisodePos = offsetModes + episode.transform.localPosition * scaleEpisodes;
        Vector3 LastEpisodePos = offsetModes + lastEpisode.transform.localPosition * scaleEpisodes + new Vector3(-widthEpisodes / 2f + gridEpisodes.cellWidth * scaleEpisodes / 2f, 0f);
		
		// x is clamped to [0, max(0, limit)]. SpringPanel then moves the panel to the negated
		// position with strength 8.
		EpisodePos.x = Mathf.Clamp(EpisodePos.x, 0f, Mathf.Max(0f, LastEpisodePos.x));
		EpisodePos.y = gridEpisodes.transform.localPosition.y;
		SpringPanel.Begin(panelEpisodesScroll.cachedGameObject, -EpisodePos, 8f);
	}

	/// <summary>
	/// Returns a pooled card, or adds exactly one new card initialized with false. Callers must
	/// therefore ask for indices in ascending order from the current count, as both LoadEpisodes
	/// loops do.
	/// </summary>
	PanelMenuEpisodeSelectObject GetEpisodeObject(int index)
	{
		if(index < episodeObjects.Count)
		{
			return episodeObjects[index];
		}
		else
		{
			PanelMenuEpisodeSelectObject go = NGUITools.AddChild(gridEpisodes.gameObject, Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuEpisodeSelectObject")).GetComponent<PanelMenuEpisodeSelectObject>();
			go.InitEpisode(false);
			
			episodeObjects.Add(go);
			
			return go;
		}
	}

	void OnSelectRewards(int index)
	{
		// Only STORY_MODE and PVE_EVENT open a popup, and any other mode does nothing. In story
		// mode, the difficulty branch titles the popup with the current episode number, while the
		// season branch uses the chosen index and shows difficulty 0's reward and completion
		// lists.
		if(InTransition) return;
		
		PanelPopupRewards popup = null;
		switch(mode)
		{
		case eGameMode.STORY_MODE:
			popup = PopupManager.GetInstance.ActivatePopUp<PanelPopupRewards>("PanelPopupRewards", string.Empty, null);
			if(episodeData != null)
            {
                popup.ShowPopup(string.Format(ScriptLocalization.Get("k_EPISODE_REWARDS"), (GameManager.Instance.ProgressionData.GetStoryModeData(GameManager.Instance.StoryModeMgr.StoryIndex).CurrentEpisodeIndex + 1)), episodeData.GetDifficulty(index).m_difficultyReward.ItemList);
            }
			else if(seasonData != null)
            {
                popup.ShowPopup(string.Format(ScriptLocalization.Get("k_EPISODE_REWARDS"), (index + 1)), ScriptLocalization.Get("k_POP_REWARDS_EPISODE_COMPLETION"),
                        seasonData._EpisodeData[index].GetDifficulty(0).m_difficultyReward.ItemList,
						ScriptLocalization.Get("k_POP_REWARDS_COMPLETION_FULL"),
						seasonData._EpisodeData[index].GetDifficulty(0).m_completionReward.ItemList);
            }
			break;
		case eGameMode.PVE_EVENT:
			popup = PopupManager.GetInstance.ActivatePopUp<PanelPopupRewards>("PanelPopupRewards", string.Empty, null);
			// The popup shows two lists when a completion reward exists, and only the difficulty
			// reward list otherwise.
			if(episodeData.GetDifficulty(index).m_completionReward != null)
            {
                popup.ShowPopup(ScriptLocalization.Get("k_EVENT_REWARDS"), ScriptLocalization.Get("k_POP_REWARDS_COMPLETION"),
                        episodeData.GetDifficulty(index).m_difficultyReward.ItemList,
						ScriptLocalization.Get("k_POP_REWARDS_COMPLETION_FULL"),
						episodeData.GetDifficulty(index).m_completionReward.ItemList);
            }
			else
            {
				popup.ShowPopup(ScriptLocalization.Get("k_EVENT_REWARDS"),
                        episodeData.GetDifficulty(index).m_difficultyReward.ItemList);
            }
			break;
		}
	}
	
	void OnSelectDifficulty(eDifficulty difficulty)
	{
		if(InTransition) return;
		
		// Transitions block the selection, and so does a cleared callback.
		if(_callbackDiff != null) _callbackDiff(difficulty);
	}
	
	void OnSelectEpisode(int index)
	{
		if(InTransition) return;
		
		if(_callback != null) _callback(index);
	}

	void OnViewEpisode(int index)
	{
		// Only scrolls the row toward the card. It is not blocked during transitions and does not
		// call a callback.
		ShiftEpisodes(index);
	}

}
