/*
 * Shows one battle-group entry in a selection list. EnableEpisode fills the labels, the difficulty
 * texture and the reward multiplier from the episode data. It then uses the player level, event
 * progress and user counts to decide whether the entry is locked, completed, full or finished.
 * Those four flags are kept in fields: they dim the entry and make the select and rewards handlers
 * return without acting, while the spectate handler ignores them. DisableEpisode hides the entry,
 * and OnDestroy unloads the texture that EnableEpisode loaded.
 */
using UnityEngine;

public class PanelMenuBattleGroupSelectObject : MonoBehaviour
{
	public UILabel labelDifficulty;
	public UITexture textureDifficulty;

	public UIWidget parentWidget;
	public UIGrid gridStats;
	public UILabel labelTier;
	public UILabel labelRating;
	public UILabel labelFights;
	public UILabel labelEnergyRequired;
	public UILabel labelCompleted;
	public UILabel labelRewards;

	public GameObject objRewardsExtra;

	public UISprite spriteRewardsExtra;
	public UILabel labelRewardsExtra;

	public UILabel labelNumberUsers;

	public GameObject objLocked;
	public UILabel labelLocked;
	public UILabel labelLockedTitle;

	public GameObject objSpectate;

	private eDifficulty _difficulty;
	private int _battleGroupIndex;
	private bool _locked;
	private bool _completed;
	private bool _full;
	private bool _hasFinished;

	private eGameMode _mode;

	/// <summary>
	/// Null episode data hides the entry instead of filling it. The difficulty, group index and
	/// mode are stored for the button handlers and for the checks later in this method.
	/// </summary>
	public void EnableEpisode(eGameMode mode, eDifficulty d, EpisodeDifficulty diffData, int energyrequired, int level, Vector3 pos, int usersEntered, int usersMax, int battleGroupIndex)
	{
		if (diffData == null)
		{
			DisableEpisode();
			return;
		}

		_difficulty = d;
		_battleGroupIndex = battleGroupIndex;
		_mode = mode;

		transform.localPosition = pos;
		if(!gameObject.activeSelf)
			gameObject.SetActive(true);
		
		labelDifficulty.text = "Map " + ((int)d).ToString();
		textureDifficulty.mainTexture = null;
		textureDifficulty.mainTexture = Resources.Load<Texture>("03_UI_Assets/Textures/Menu/Story/" + EpisodeDifficulty.GetDifficultyTexture(d));
		
		// A positive per-episode target rating wins; zero or below falls back to the rating
		// GetTargetRating computes for the difficulty.
		if (diffData.m_targetRating > 0)
		{
			labelRating.text = diffData.m_targetRating.ToString();
		}
		else	labelRating.text = diffData.GetTargetRating(d).ToString();
		
		
		labelFights.text = diffData.GetTotalFights().ToString();
		labelEnergyRequired.text = energyrequired.ToString();
		
		gridStats.enabled = true;
		gridStats.Reposition();

		// reqLevel stays 0 and unlockedRestriction stays -1 for easy maps and for modes other than
		// story and PvE event, so neither lock condition triggers there unless the level is
		// negative.
		int reqLevel = 0;
		int unlockedRestriction = -1;
		labelNumberUsers.text = I2.Loc.ScriptLocalization.Get("k_VS_STAT_REQUIRED_USERS") + ": " + diffData.NumberUsers + "/" + diffData.m_RecommendedUserCount;
		switch(_difficulty)
		{
		case eDifficulty.EASY:
			
			if (objRewardsExtra.activeSelf) objRewardsExtra.SetActive(false);
			objLocked.SetActive(false);
			break;
		case eDifficulty.MEDIUM:
			
			labelRewardsExtra.text = string.Format("x{0}", 2.0f);
			spriteRewardsExtra.spriteName = "IconReward1";
			
			if(mode == eGameMode.STORY_MODE)
				reqLevel = GameVariables.Instance.StoryModeConfig.MediumLevelRequirement;
			else if(mode == eGameMode.PVE_EVENT)
			{
				reqLevel = GameVariables.Instance.PvEModeConfig.MediumLevelRequirement;
				
				if(GameManager.Instance.PvEEventData != null)
				{
					// PvEModeData may be null, so it is checked before its flag is read.
					if((GameManager.Instance.PvEEventData.PvEModeData != null && GameManager.Instance.PvEEventData.PvEModeData.SequentialDifficulty)
					   || GameManager.Instance.PvEEventData.pveModeObjective == ePvEEventMode.TTL)
					{
						// When difficulties must be played in order, or the objective is TTL,
						// medium stays locked until the difficulty at index 0 is completed; the
						// stored index is also the one named in the locked text.
						if(GameManager.Instance.PvEEventData.PvEModeData != null
						   && GameManager.Instance.PvEEventData.PvEModeData.GetDifficultyStatus(0) != eStatus.COMPLETED)
							unlockedRestriction = 0;
					}
				}
			}
			
			break;
		case eDifficulty.HARD:

			labelRewardsExtra.text = string.Format("x{0}", 3.0f);
			spriteRewardsExtra.spriteName = "IconReward2";

			if(mode == eGameMode.STORY_MODE)
				reqLevel = GameVariables.Instance.StoryModeConfig.HardLevelRequirement;
			else if(mode == eGameMode.PVE_EVENT)
			{
				reqLevel = GameVariables.Instance.PvEModeConfig.HardLevelRequirement;
				
				if(GameManager.Instance.PvEEventData != null)
				{
					if((GameManager.Instance.PvEEventData.PvEModeData != null && GameManager.Instance.PvEEventData.PvEModeData.SequentialDifficulty)
					   || GameManager.Instance.PvEEventData.pveModeObjective == ePvEEventMode.TTL)
					{
						// Same rule one step up: hard needs the difficulty at index 1 completed.
						if(GameManager.Instance.PvEEventData.PvEModeData != null
						   && GameManager.Instance.PvEEventData.PvEModeData.GetDifficultyStatus(1) != eStatus.COMPLETED)
							unlockedRestriction = 1;
					}
				}
			}

			break;
		}

		// Only medium and hard set a multiplier text and icon above, so only they show the
		// extra-rewards object; easy hides it in its own case.
		if(_difficulty != eDifficulty.EASY)
		{
			spriteRewardsExtra.MakePixelPerfect();

			if(!objRewardsExtra.activeSelf) objRewardsExtra.SetActive(true);
		}

		// Example: level 12 against a requirement of 15 locks the entry, and so does a pending
		// index restriction at any level.
		_locked = level < reqLevel || unlockedRestriction >= 0;
		// Completed applies only to alliance events, and only when the current event reports this
		// difficulty as completed.
		_completed = mode == eGameMode.ALLIANCE_EVENT
			&& GameManager.Instance.CurrentEvent != null
				&& GameManager.Instance.CurrentEvent.AllianceModeData != null
				&& GameManager.Instance.CurrentEvent.AllianceModeData.GetDifficultyStatus((int)d) == eStatus.COMPLETED;

		_full = diffData.NumberUsers >= usersMax;

		_hasFinished = false;
		if(_mode == eGameMode.ALLIANCE_EVENT
		   && GameManager.Instance.CurrentEvent != null
		   && GameManager.Instance.CurrentEvent.AllianceModeData != null)
		{
			// The entry counts as finished if any difficulty of the alliance event's first episode
			// is completed; the loop stops at the first one found, so _hasFinished ends true.
			for(int i = 0; i < GameManager.Instance.CurrentEvent.AllianceModeData.EpisodeData[0].DifficultyData.Count; i++)
			{
				_hasFinished = GameManager.Instance.CurrentEvent.AllianceModeData.GetDifficultyStatus(i) == eStatus.COMPLETED;
				if(_hasFinished)
					break;
			}
		}

		// Lock functionality
		if(_locked)
		{
			// A pending index restriction takes precedence in the text and names the difficulty to
			// complete; otherwise the text gives the required level.
			if( unlockedRestriction >= 0)
			{
				labelLockedTitle.text = string.Format(I2.Loc.ScriptLocalization.Get("k_EVENT_COMPLETE_LOCKED"));
				labelLocked.text = EpisodeDifficulty.GetDifficultyText((eDifficulty)unlockedRestriction);
			}
			else
			{
				labelLockedTitle.text = string.Format(I2.Loc.ScriptLocalization.Get("k_EVENT_UNLOCKED_AT"));
				labelLocked.text = string.Format(I2.Loc.ScriptLocalization.Get("k_EVENT_UNLOCKED_LEVEL"), reqLevel);
			}
		}

		if(objLocked.activeSelf != _locked)
			objLocked.SetActive(_locked);

		if(!gameObject.activeSelf)
			gameObject.SetActive(true);

		// Any of the four flags dims the entry to 20% alpha and drops the rewards outline; the
		// completed label and the spectate object appear only for their own flag.
		if(_completed || _locked || _full || _hasFinished)
		{
			labelCompleted.enabled = _completed;
			parentWidget.alpha = 0.2f;
			labelRewards.effectStyle = UILabel.Effect.None;
			objSpectate.SetActive(_hasFinished);
		}
		else
		{
			labelCompleted.enabled = false;
			parentWidget.alpha = 1.0f;
			labelRewards.effectStyle = UILabel.Effect.Outline8;
		}
	}

	public void DisableEpisode()
	{
		if(gameObject.activeSelf)
			gameObject.SetActive(false);
	}

	void OnButton_Rewards()
	{
		if(_completed || _locked || _full || _hasFinished)
			return;

		PanelMenuBattleGroupSelect.OnSelectRewardsEvent(_difficulty);
	}

	void OnButton_Select()
	{
		if(_completed || _locked || _full || _hasFinished)
			return;

		PanelMenuBattleGroupSelect.OnSelectBattleGroupEvent(_difficulty, _battleGroupIndex);
	}

	/// <summary>
	/// There is no flag check here, so spectating stays available on a finished entry.
	/// </summary>
	void OnButton_Spectate()
	{
		PanelMenuAllianceEvents.OnSelectPreviewBattleGroupEvent();
	}

	void OnDestroy()
	{
		// Releases the texture that EnableEpisode loaded through Resources.
		if(textureDifficulty != null)
		{
			Resources.UnloadAsset(textureDifficulty.mainTexture);
			textureDifficulty = null;
		}
	}
}
