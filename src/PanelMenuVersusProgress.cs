/*
 * Shows the result screen after a versus match and plays back, step by step, what changed since a
 * snapshot of the player's progress. VersusProgressDisplay holds that snapshot (respect, win
 * streaks, event and season milestone index and score) in one static instance. The panel compares
 * it with live progression data and animates the difference. SetProgress sets the event and header
 * and must run before TallyProgress. TallyProgress then plays a timed sequence: stat flyers,
 * shards, the event milestone bar, the season milestone bar, overdrive reward popups, and finally
 * slides in the buttons.
 */
using System.Collections.Generic;
using UnityEngine;

using static BriviTec.BriviTecMultiplayer;
using ZalreLia;

public class VersusProgressDisplay
{
	public long Respect;

	public float Multiplier;

	public int WinStreakBest;

	public int WinStreak;

	public int EventMilestone;

	public double EventScore;

	public bool EventComplete;

	public int SeasonMilestone;

	public double SeasonScore;

	public bool SeasonComplete;

	/// <summary>
	/// Only the numeric fields are zeroed; WinStreakBest and both Complete flags keep their default
	/// values of zero and false.
	/// </summary>
	public VersusProgressDisplay()
	{
		Respect = 0;
		Multiplier = 0;
		WinStreak = 0;
		EventMilestone = 0;
		EventScore = 0;
		SeasonMilestone = 0;
		SeasonScore = 0;
	}

	/// <summary>
	/// Fills the snapshot for the given mode. The tally coroutines read it later as the "before"
	/// values. Respect always comes from the season's event-specific record, whatever the mode; it
	/// is 0 when there is no season or no record.
	/// </summary>
	public void InitProgress (eVersusMode mode, EventData data, EventData seasonData)
	{
		var gameManager = GameManager.Instance;

		var respect = 0L;
		var seasonEventData = null as EventSpecificData;
		if (seasonData != null) {
			seasonEventData = gameManager.ProgressionData.PvPProgressionData.EventSpecificDataHandler.GetEventSpecificData(seasonData.league.id);
			if (seasonEventData != null) {
				// Negative stored respect points are floored to 0 before the cast to long.
				respect = (long)Mathf.Max(0, seasonEventData.m_RepectPoints);
			}
		}

		switch (mode) {
		case eVersusMode.SINGLE:
			Respect = respect;
			Multiplier = 0;
			WinStreakBest = gameManager.ProgressionData.PvPProgressionData.PvPStatsData.HighestWinstreak_1v1;
			WinStreak = gameManager.ProgressionData.PvPProgressionData.PvPStatsData.Winstreak_1v1;
			break;
		case eVersusMode.TAG:
			// Win streak and best streak for TAG are kept per event, so a missing event or missing
			// record gives 0 for both.
			var eventSpecificData = (data != null) ? gameManager.ProgressionData.PvPProgressionData.EventSpecificDataHandler.GetEventSpecificData(data.league.id) : null;

			Respect = respect;
			Multiplier = gameManager.MyPlayerData.GetMutiplierforTag(WinStreak, data).Multiplier;
			WinStreakBest = (eventSpecificData != null) ? eventSpecificData.m_BestWinSteak : 0;
			WinStreak = (eventSpecificData != null) ? eventSpecificData.m_Winsteak : 0;
			break;
		case eVersusMode.RIVALS:
			Respect = respect;
			Multiplier = 0;
			WinStreakBest = 0;
			WinStreak = gameManager.ProgressionData.PvPProgressionData.PvPStatsData.Winstreak_Rivals;
			break;
		}

		if (data != null)
		{
			// The milestone is the next reward index, clamped to 0..count, so it can equal count
			// once the last reward is reached. For example, ProgressRewardIndex -1 gives 0, while
			// 4 with 5 rewards gives 5.
			EventMilestone = Mathf.Clamp(data.ProgressRewardIndex + 1, 0, data.ProgressRewardsCount);
			// Negative or zero scores are stored as 0, so later deltas are measured from 0.
			EventScore = (data.Score > 0) ? data.Score : 0;
			EventComplete = data.AllProgressRewardsTaken;
		}
		else
		{
			EventMilestone = 0;
			EventScore = 0;
			EventComplete = false;
		}

		if (seasonData != null)
		{
			SeasonMilestone = Mathf.Clamp(seasonData.ProgressRewardIndex + 1, 0, seasonData.ProgressRewardsCount);
			SeasonScore = (seasonData.Score > 0) ? seasonData.Score : 0;
			SeasonComplete = seasonData.AllProgressRewardsTaken;
		}
		else
		{
			SeasonMilestone = 0;
			SeasonScore = 0;
			SeasonComplete = false;
		}
	}
}

public class PanelMenuVersusProgress : PanelBase
{
	/// <summary>
	/// Total time in seconds for one milestone-bar tally. DelayedTallyMilestone splits it among the
	/// segments in proportion to each segment's share of the score gained.
	/// </summary>
	private const float TIME_TALLY = 1.0f;

	public PanelMenuVersus panelVersus;

	[Header("Misc")]
	public GameObject objStatus;
	public UILabel labelStatus;
	public UISprite spriteTitle;
	public GameObject objSponsor;
	[Header("Milestone")]
	public GameObject objMilestone;
	public UILabel labelMilestoneEvent;
	public UISprite spriteMilestoneBelt;
	public GameObject objMilestoneBase;
	[Header("Stats")]
	public GameObject objStat;
	public UILabel labelStat;
	public UISprite spriteStat;
	[Header("Buttons")]
	public GameObject objButtons;
	public GameObject buttonLeaderboard;
	public GameObject buttonVersus;
	public GameObject buttonNext;
	[Header("Particles")]
	public ParticleSpawnner vfxSuccess;
	public ParticleSpawnner vfxTally;
	private Vector3 posMilestoneOn;
	private Vector3 posMilestoneOff;
	private PanelPopupEventRewardsObject milestoneObject;
	private EventData _data;
	private bool _progressActive;
	/// <summary>
	/// Static, so the snapshot outlives any single panel instance and is reached from elsewhere
	/// through Progress. It is created only once, in InitializePanel.
	/// </summary>
	private static VersusProgressDisplay _progressDisplay;

	public bool ProgressActive
	{
		get
		{
			return _progressActive;
		}
	}

	public static VersusProgressDisplay Progress
	{
		get
		{
			return _progressDisplay;
		}
	}

	public override void InitializePanel ()
	{
		// Loads the rewards-row prefab from Resources and parents it under objMilestoneBase; the
		// milestone bar animations run on it.
		milestoneObject = NGUITools.AddChild(objMilestoneBase, Resources.Load<GameObject>("03_UI_Assets/Prefabs/Popup/PanelPopupEventRewardsObject")).GetComponent<PanelPopupEventRewardsObject>();
		milestoneObject.InitRewards();

		posMilestoneOn = Vector3.zero;
		posMilestoneOff = new Vector3(UIManager.RelativeSize.x * 2, 0);

		// Zero-duration tweens reset the stat flyer to invisible, centred and full scale before
		// any tally uses it.
		TweenAlpha.Begin(objStat, 0.0f, 0, 0);
		TweenPosition.Begin(objStat, 0.0f, Vector3.zero);
		TweenScale.Begin(objStat, 0.0f, Vector3.one);
		vfxSuccess.InitParticle();

		if (_progressDisplay == null) _progressDisplay = new VersusProgressDisplay();
	}

	/// <summary>
	/// Records the event for this result and lays out the header. _data set here is what
	/// TallyProgress and the leaderboard button later use.
	/// </summary>
	public void SetProgress (bool success, EventData eventData)
	{
		_data = eventData;

		if (_data != null)
		{
			// The milestone panel starts off-screen; DelayedTallyMilestone slides it into view.
			TweenPosition.Begin(objMilestone, 0, posMilestoneOff);
			objMilestone.SetActive(true);
		}
		else
		{
			objMilestone.SetActive(false);
		}

		TweenAlpha.Begin(objStatus, 0.0f, 1, 0);
		labelStatus.text = I2.Loc.ScriptLocalization.Get((success) ? "k_RESULTS_VICTORY" : "k_RESULTS_DEFEAT");

		if ((_data == null) || (_data.IsSponsored == false))
		{
			PvPSeasons seasonEvent = GameManager.Instance.ProgressionData.PvPProgressionData.PvPSeasonsData;
			// The title sprite appears only while a season is in the Started state and the
			// snapshot already marked that season complete.
			spriteTitle.enabled = ((seasonEvent != null) && (seasonEvent.activeSeasons != null) && (seasonEvent.activeSeasons.Status == RG_LeagueStatus.Started) && (_progressDisplay.SeasonComplete));

			long monthlyRespect = 0;
			if ((seasonEvent != null) && (seasonEvent.activeSeasons != null))
			{
				monthlyRespect = (long)Mathf.Max(0, (float)seasonEvent.activeSeasons.Score);
				GameManager.Instance.ProgressionData.PvPProgressionData.EventSpecificDataHandler.SetRespectPoint(seasonEvent.activeSeasons.league.id, seasonEvent.activeSeasons.mode, monthlyRespect);
			}

			if (objSponsor.activeSelf) objSponsor.SetActive(false);
		}
		else
		{
			spriteTitle.enabled = false;
			if ((_data != null) && (_data.IsSponsored == true) && (objSponsor.activeSelf == false)) objSponsor.SetActive(true);
		}

		// The leaderboard needs an event, so the button is hidden when there is none;
		// OnButton_Leaderboards therefore only fires with a non-null _data.
		buttonLeaderboard.SetActive(_data != null);

		objButtons.transform.localPosition = (success) ? new Vector3(0, -256) : Vector3.zero;
	}

	public void TallyProgress ()
	{
		// Stops any tally already running, including its nested coroutines on this component, so a
		// repeat call restarts the sequence instead of overlapping it.
		StopAllCoroutines();
		StartCoroutine("DelayedTallyProgress");
	}

	/// <summary>
	/// Runs the whole post-match sequence. ProgressActive stays true until the buttons have slid
	/// in.
	/// </summary>
	private System.Collections.IEnumerator DelayedTallyProgress ()
	{
		GameManager gameManager = GameManager.Instance;
		_progressActive = true;
		vfxSuccess.PlayParticle();
		yield return new WaitForSeconds(0.5f);
		if (AudioManager.Instance != null) AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Fireworks", false);

		var seasonEvtData = GameManager.Instance.ProgressionData.PvPProgressionData.PvPSeasonsData;
		long monthlyRespect = 0;
		EventSpecificData seasonEvtSpecificData = null;
		if((seasonEvtData != null) && (seasonEvtData.activeSeasons != null))
		{
			seasonEvtSpecificData = GameManager.Instance.ProgressionData.PvPProgressionData.EventSpecificDataHandler.GetEventSpecificData(seasonEvtData.activeSeasons.league.id);
			if(seasonEvtSpecificData != null)
			{
				// This is the score SetProgress just wrote; the difference from the snapshot's
				// Respect is the respect gained this match.
				monthlyRespect = (long)Mathf.Max(0, seasonEvtSpecificData.m_RepectPoints);
			}
		}

		var evtSpecificData = (_data != null) ? GameManager.Instance.ProgressionData.PvPProgressionData.EventSpecificDataHandler.GetEventSpecificData(_data.league.id) : null;
		

		var seasonActive = (seasonEvtData != null) &&
							(seasonEvtData.activeSeasons != null) && 
							(seasonEvtData.activeSeasons.Status == RG_LeagueStatus.Started) && 
							(true);

		// Each mode tallies different stat slots. Slot 1 is skipped in SINGLE unless the best
		// streak rose, and is never used in RIVALS.
		switch (PanelMenuVersus.Mode) {
		case eVersusMode.SINGLE:
			if ((seasonEvtData != null) && (seasonEvtData.activeSeasons != null) && (seasonEvtData.activeSeasons.Status == RG_LeagueStatus.Started))
			{
				// Respect delta flies in and the new total is shown. For example, a snapshot of
				// 1000 and a current 1200 fly "200" and set "1200". A delta of 0 still produces
				// the non-empty string "0", so the flyer plays.
				yield return StartCoroutine(DelayedTallyStat(panelVersus.statObjects[0], (monthlyRespect - _progressDisplay.Respect).ToString(), monthlyRespect.ToString(), "IconRespectSmall", seasonActive));
			}
			if (_progressDisplay.WinStreakBest < gameManager.ProgressionData.PvPProgressionData.PvPStatsData.HighestWinstreak_1v1)
			{
				yield return StartCoroutine(DelayedTallyStat(panelVersus.statObjects[1], string.Empty, gameManager.ProgressionData.PvPProgressionData.PvPStatsData.HighestWinstreak_1v1.ToString(), string.Empty, seasonActive));
			}
			yield return StartCoroutine(DelayedTallyStat(panelVersus.statObjects[2], string.Empty, gameManager.ProgressionData.PvPProgressionData.PvPStatsData.Winstreak_1v1.ToString(), string.Empty, seasonActive));
			// NGUI colour markup: wins appear in green and losses in red, and [-] ends the colour.
			yield return StartCoroutine(DelayedTallyStat(panelVersus.statObjects[3], string.Empty, string.Format("[00FF00]{0}[-] - [FF0000]{1}", gameManager.ProgressionData.PvPProgressionData.PvPStatsData.WinCount_1v1, gameManager.ProgressionData.PvPProgressionData.PvPStatsData.LoseCount_1v1), string.Empty, seasonActive));
			break;
		case eVersusMode.TAG:
			var winSteak = (evtSpecificData != null) ? evtSpecificData.m_Winsteak : 0;
			yield return StartCoroutine(DelayedTallyStat(panelVersus.statObjects[0], string.Empty, winSteak.ToString(), string.Empty, seasonActive));
			// The multiplier is recomputed from the current event streak rather than read from the
			// snapshot.
			yield return StartCoroutine(DelayedTallyStat(panelVersus.statObjects[1], string.Empty, gameManager.MyPlayerData.GetMutiplierforTag(winSteak, _data).Multiplier.ToString(), string.Empty, seasonActive));
			if (_data != null)
			{
				var scoreDelta = _data.Score - _progressDisplay.EventScore;
				// Score and next-milestone text are shown only when the event score rose above the
				// snapshot.
				if (scoreDelta > 0)
				{
					yield return StartCoroutine(DelayedTallyStat(panelVersus.statObjects[2], scoreDelta.ToString(), _data.Score.ToString(), string.Empty, seasonActive));
					if (_data.IsSponsored == false)
					{
						yield return StartCoroutine(DelayedTallyStat(panelVersus.statObjects[3], string.Empty, panelVersus.GetNextMilestoneText(_data), string.Empty, seasonActive));
					}
				}
			}
			break;
		case eVersusMode.RIVALS:
			if ((seasonEvtData != null) && (seasonEvtData.activeSeasons != null) && (seasonEvtData.activeSeasons.Status == RG_LeagueStatus.Started))
			{
				yield return StartCoroutine(DelayedTallyStat(panelVersus.statObjects[0], (monthlyRespect - _progressDisplay.Respect).ToString(), monthlyRespect.ToString(), "IconRespectSmall", seasonActive));
			}
			yield return StartCoroutine(DelayedTallyStat(panelVersus.statObjects[2], string.Empty, gameManager.ProgressionData.PvPProgressionData.PvPStatsData.Winstreak_Rivals.ToString(), string.Empty, seasonActive));
			yield return StartCoroutine(DelayedTallyStat(panelVersus.statObjects[3], string.Empty, string.Format("[00FF00]{0}[-] - [FF0000]{1}", gameManager.ProgressionData.PvPProgressionData.PvPStatsData.WinCount_Rivals, gameManager.ProgressionData.PvPProgressionData.PvPStatsData.LoseCount_Rivals), string.Empty, seasonActive));
			break;
		}

		if (PanelMenuVersus.Mode != eVersusMode.RIVALS) {
			if ((_data == null) || (_data.IsSponsored == false)) {
				// Shards are tallied for every mode except RIVALS, and only for non-sponsored or
				// absent events. The coroutine polls each frame until the shard tally reports it
				// is done.
				panelVersus.statShards.TallyShards(transform.TransformPoint(new Vector3(0, 112)), eGameMode.PVP_EVENT, eDifficulty.EASY);
				while (panelVersus.statShards.TallyActive) {
					yield return 0;
				}
			}
		}
		yield return new WaitForSeconds(0.5f);

		// Skipped when the snapshot already saw every event reward taken.
		if ((_data != null) && (_data.IsSponsored == false) && !_progressDisplay.EventComplete) 
		{
			yield return StartCoroutine(DelayedTallyMilestone(_data, false));
		}

		var seasonData = GameManager.Instance.ProgressionData.PvPProgressionData.PvPSeasonsData;
		if ((_data == null) || (_data.IsSponsored == false)) 
		{
			if ((_progressDisplay.SeasonComplete == false) && (seasonData != null) && (seasonData.activeSeasons != null) && (seasonData.activeSeasons.Status == RG_LeagueStatus.Started)) 
			{
				if (_data != null)
				{				
					// The event bar slides out to the left and is snapped back off-screen right,
					// so the season bar can slide in from the right. With no event the panel was
					// deactivated in SetProgress, so it is enabled here instead.
					TweenPosition.Begin(objMilestone, 0.5f, new Vector3(-posMilestoneOff.x, posMilestoneOff.y, posMilestoneOff.z));
					yield return new WaitForSeconds(0.5f);
					TweenPosition.Begin(objMilestone, 0.0f, posMilestoneOff);
				} 
				else 
				{
					TweenPosition.Begin(objMilestone, 0.0f, posMilestoneOff);
					objMilestone.SetActive(true);
				}

				yield return StartCoroutine(DelayedTallyMilestone(seasonData.activeSeasons, true));
			}
		}

		// Repeats for as long as another overdrive reward is shown, waiting each time until its
		// popup closes.
		while (RewardAnalyser.DisplayOverdriveRewards(null))
		{
			while (PopupManager.GetInstance.PopupActive)
			{
				yield return 0;
			}
		}

		panelVersus.FetchSeason();

		yield return new WaitForEndOfFrame();
		// Waiting for the end of the frame first lets FetchSeason's changes land before the
		// buttons move.
		TweenPosition.Begin(objButtons, 0.5f, Vector3.zero).method = UITweener.Method.EaseInOut;
		yield return new WaitForSeconds(0.5f);
		_progressActive = false;
	}

	/// <summary>
	/// Shows one stat update. If add is non-empty, a flyer with that text (and optional icon) fades
	/// in, rises from y 112 to y 176, then shrinks to 0.1 scale into the stat slot's world
	/// position. Afterwards the slot gets a particle burst, a sound and its new value. It lasts
	/// about 0.75 s without a flyer and about 2 s with one.
	/// </summary>
	private System.Collections.IEnumerator DelayedTallyStat (PanelMenuVersusStatObject statObj, string add, string stat, string sprite, bool seasonActive)
	{
		TweenAlpha.Begin(objStat, 0.0f, 0, 0);
		TweenPosition.Begin(objStat, 0.0f, new Vector3(0, 112));
		TweenScale.Begin(objStat, 0.0f, Vector3.one);
		statObj.labelStat2.enabled = false;

		if (string.IsNullOrEmpty(add) == false) 
		{
			if (string.IsNullOrEmpty(sprite)) 
			{
				spriteStat.enabled = false;
				labelStat.pivot = UIWidget.Pivot.Center;
				labelStat.cachedTransform.localPosition = Vector3.zero;
				labelStat.text = add;
				labelStat.applyGradient = false;
			} 
			else 
			{
				spriteStat.enabled = true;
				spriteStat.spriteName = sprite;
				spriteStat.MakePixelPerfect();
				labelStat.text = add;
				labelStat.applyGradient = true;

				// Lays the icon and label side by side around the centre. For example, icon width
				// 40 at parent scale 1 and label width 100 with a 10 gap gives 150, so the icon
				// goes to -75 and the label's right edge to 75.
				var totalWidth = (float)(spriteStat.width * spriteStat.cachedTransform.parent.localScale.x) + labelStat.width + 10;
				spriteStat.cachedTransform.localPosition = new Vector3(-totalWidth / 2, 0);
				labelStat.pivot = UIWidget.Pivot.Right;
				labelStat.cachedTransform.localPosition = new Vector3(totalWidth / 2, 0);
			}

			yield return new WaitForEndOfFrame();
			TweenAlpha.Begin(objStat, 0.5f, 1, 0);
			TweenPosition.Begin(objStat, 0.5f, new Vector3(0, 176)).method = UITweener.Method.EaseInOut;
			yield return new WaitForSeconds(0.75f);
			// The trailing true makes the tween target the slot's world position, not a local one.
			TweenPosition.Begin(objStat, 0.5f, statObj.transform.position, true).method = UITweener.Method.EaseIn;
			TweenScale.Begin(objStat, 0.5f, Vector3.one * 0.1f).method = UITweener.Method.EaseIn;
			yield return new WaitForSeconds(0.5f);
			TweenAlpha.Begin(objStat, 0.0f, 0, 0);
		}

		vfxTally.PlayParticle(statObj.transform.position);
		if (AudioManager.Instance != null) AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Upgrade_Level", false);

		if (string.IsNullOrEmpty(sprite)) 
		{
			statObj.ToggleStat(stat);
		} 
		else 
		{
			statObj.ToggleStat(stat, sprite, seasonActive);
		}
		yield return new WaitForSeconds(0.75f);
	}

	/// <summary>
	/// Animates a milestone bar from the snapshot score to the current score. It steps through each
	/// milestone crossed, collects that milestone's rewards, and shows them in one popup at the
	/// end.
	/// </summary>
	private System.Collections.IEnumerator DelayedTallyMilestone (EventData data, bool season)
	{
		if ((data.progressRewards == null) || (data.ProgressRewardsCount <= 0)) yield break;

		// The snapshot index can equal the reward count, so it is clamped wherever it indexes
		// progressRewards before the loop.
		var index = (season == true) ? _progressDisplay.SeasonMilestone : _progressDisplay.EventMilestone;
		var indexMax = data.ProgressRewardsCount - 1;
		// The current target is clamped to the last valid index, so the loop reads at most
		// progressRewards[count - 1].
		var indexCurrent = Mathf.Clamp(data.ProgressRewardIndex + 1, 0, indexMax);

		var scoreDisplay = (season == true) ? _progressDisplay.SeasonScore : _progressDisplay.EventScore;
		// The total gain divides the tally time. For example, from 100 to 400 with a limit at 200,
		// the first segment takes (200-100)/300 × 1 s, about 0.33 s.
		var scoreTotal = data.Score - scoreDisplay;
		var rewards = new List<RewardItem>();

		labelMilestoneEvent.text = data.league.name.ToUpper();
		spriteMilestoneBelt.enabled = season;
		milestoneObject.EnableReward(index, 9999, (long)scoreDisplay, data.progressRewards[Mathf.Clamp(index, 0, indexMax)]);
		TweenAlpha.Begin(objStatus, 0.5f, 0, 0);
		TweenPosition.Begin(objMilestone, 0.5f, posMilestoneOn).method = UITweener.Method.EaseInOut;
		yield return new WaitForSeconds(0.5f);

		while (index < indexCurrent)
		{
			// Each crossed milestone fills to its limit, pulses the panel from 1.25 scale back to
			// 1 over 0.125 s, and adds its rewards before moving to the next.
			yield return milestoneObject.StartCoroutine(milestoneObject.DelayedTallyReward(scoreDisplay, data.progressRewards[index].Limit, data.progressRewards[index].Limit, (float)((data.progressRewards[index].Limit - scoreDisplay) / scoreTotal) * TIME_TALLY));
			scoreDisplay = data.progressRewards[index].Limit;
			objMilestone.transform.localScale = Vector3.one * 1.25f;
			TweenScale.Begin(objMilestone, TIME_TALLY * 0.125f, Vector3.one);

			rewards.AddRange(data.progressRewards[index].Rewards);

			index += 1;
			milestoneObject.EnableReward(index, 9999, (long)scoreDisplay, data.progressRewards[index]);
		}
		if (scoreDisplay < data.ScoreMax)
		{
			// Fills the remaining part toward the current score inside the milestone now in
			// progress. That milestone's rewards join the popup only once every reward is taken.
			yield return milestoneObject.StartCoroutine(milestoneObject.DelayedTallyReward(scoreDisplay, data.Score, data.progressRewards[index].Limit, (float)((data.Score - scoreDisplay) / scoreTotal) * TIME_TALLY));
			if (data.AllProgressRewardsTaken == true)
			{
				rewards.AddRange(data.progressRewards[index].Rewards);
			}
		}
		// Leaves the bar showing the real current score.
		milestoneObject.EnableReward(index, 9999, (long)data.Score, data.progressRewards[Mathf.Clamp(index, 0, indexMax)]);

		if (rewards.Count > 0) {
			var popupReward = PopupManager.GetInstance.ActivatePopUp<PanelPopupItemReward>("PanelPopupItemReward", string.Empty, null);
			popupReward.ShowPopup(data.league.name.ToUpper(), rewards);
			// Holds the coroutine until the reward popup is closed, so the caller's next step
			// waits for it.
			while (PopupManager.GetInstance.PopupActive) {
				yield return 0;
			}
		}
	}

	//#################################
	// - CALLBACKS (UNITY EDITOR)
	//---------------------------------
	private void OnButton_Leaderboards ()
	{
		// Button presses are ignored while the panel is in transition.
		if (InTransition)
		{
			return;
		}
		PanelMenuVersus.OnVersusEventLeaderboardEvent.Invoke(_data);
	}

	private void OnButton_Versus ()
	{
		if (InTransition)
		{
			return;
		}
		panelVersus.State = eVersusState.MODES;
	}

	private void OnButton_Next ()
	{
		if (InTransition)
		{
			return;
		}

		// For Rivals, the rivals panel is forced back to opponent selection before switching to
		// it; other modes go to team selection.
		if (PanelMenuVersus.Mode == eVersusMode.RIVALS) 
		{
			if (panelVersus.panelRivals.State != eVersusRivalsState.OPPONENT) 
			{
				panelVersus.panelRivals.State = eVersusRivalsState.OPPONENT;
			}
			panelVersus.State = eVersusState.RIVALS;
		} 
		else 
		{
			panelVersus.State = eVersusState.SELECT_TEAM;
		}
	}
}
