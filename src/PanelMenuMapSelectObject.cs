/*
 * Displays one map difficulty card for episode or alliance-event selection. EnableEpisode fills
 * the stats and sets the reward multiplier badge from the difficulty. It then works out four
 * blocking flags: locked, completed, full and finished. Any set flag dims the card, and the
 * Rewards and Select handlers then ignore taps. The spectate button stays usable regardless.
 */
using UnityEngine;

public class PanelMenuMapSelectObject : MonoBehaviour
{
	public UILabel 		labelDifficulty;
	public UITexture	textureDifficulty;
	public UIWidget 	parentWidget;
	
	public UIGrid		gridStats;
	public UILabel		labelTier;
	public UILabel		labelRating;
	public UILabel		labelFights;
	public UILabel  	labelEnergyRequired;
	public UILabel		labelCompleted;
	
	public UILabel		labelRewards;
	public GameObject 	objRewardsExtra;
	public UISprite    	spriteRewardsExtra;
	public UILabel    	labelRewardsExtra;
	public UILabel		labelNumberUsers;
	
	public GameObject	objLocked;
	public UILabel		labelLocked;
	public UILabel		labelLockedTitle;
	
	public GameObject	objSpectate;
	
	// Private
	private eEpisodeDifficulty _difficulty;
	private bool _locked;
	private bool _completed;
	private bool _full;
	private bool _hasFinished;
	private eGameMode _mode;
	
	// Methods

	public void EnableEpisode(eGameMode mode, eEpisodeDifficulty d, EpisodeDifficulty diffData, int energyrequired, int level, Vector3 pos, int usersEntered, int usersMax)
	{
		// Without difficulty data there is nothing to show, so the card is hidden.
		if(diffData == null)
		{
			DisableEpisode();
			return;
		}

        _difficulty = d;
		_mode = mode;
		transform.localPosition = pos;
		if(!gameObject.activeSelf) gameObject.SetActive(true);
		
		// Shows the difficulty's numeric enum value, e.g. MEDIUM displays as its integer after
		// "Map ".
		labelDifficulty.text = "Map " + ((int)d).ToString();
		textureDifficulty.mainTexture = null;
		
		// An explicit target rating above zero wins; otherwise the rating is computed from the
		// difficulty cast to eDifficulty.
		if(diffData.m_targetRating > 0)
			labelRating.text = diffData.m_targetRating.ToString();
		else
			labelRating.text = diffData.GetTargetRating((eDifficulty)d).ToString();
		labelFights.text = diffData.GetTotalFights().ToString();
		labelEnergyRequired.text = energyrequired.ToString();
		
		// Re-enables the grid and repositions it so the stat rows lay out after their text
		// changes.
		gridStats.enabled = true;
		gridStats.Reposition();
		
		int rewardLevel = 0;
		int lockedDifficulty = -1;
		
		labelNumberUsers.text = I2.Loc.ScriptLocalization.Get("k_VS_STAT_REQUIRED_USERS") + ": " 
			+ diffData.NumberUsers + "/" + diffData.m_RecommendedUserCount;
		
		// EASY hides the extra-rewards badge. MEDIUM shows "x2" with IconReward1. HARD and the
		// INSANE levels show "x3" with IconReward2, then fall through to default, which resizes
		// the sprite and shows the badge.
		switch(_difficulty)
		{
		case eEpisodeDifficulty.EASY:
			if (objRewardsExtra.activeSelf)
			{
				objRewardsExtra.SetActive(false);
			}
			objLocked.SetActive(false);
			break;
		case eEpisodeDifficulty.MEDIUM:
			labelRewardsExtra.text = string.Format("x{0}", 2f);
			spriteRewardsExtra.spriteName = "IconReward1";
			goto default;
		case eEpisodeDifficulty.HARD:
			labelRewardsExtra.text = string.Format("x{0}", 3f);
			spriteRewardsExtra.spriteName = "IconReward2";
			goto default;
		case eEpisodeDifficulty.INSANE_1:
			labelRewardsExtra.text = string.Format("x{0}", 3f);
			spriteRewardsExtra.spriteName = "IconReward2";
			goto default;
		case eEpisodeDifficulty.INSANE_2:
			labelRewardsExtra.text = string.Format("x{0}", 3f);
			spriteRewardsExtra.spriteName = "IconReward2";
			goto default;
		case eEpisodeDifficulty.INSANE_3:
			labelRewardsExtra.text = string.Format("x{0}", 3f);
			spriteRewardsExtra.spriteName = "IconReward2";
			goto default;
		default:
			spriteRewardsExtra.MakePixelPerfect();
			
			if (!objRewardsExtra.activeSelf)
			{
				objRewardsExtra.SetActive(true);
			}
			break;
		}
		
		// Locked when the player's level is below rewardLevel or when a locked difficulty index
		// has been set.
		_locked    = (level < rewardLevel || lockedDifficulty >= 0);
		// Completed only in alliance events when this difficulty's status is COMPLETED; each null
		// check guards the event chain.
		_completed = (mode == eGameMode.ALLIANCE_EVENT && GameManager.Instance.CurrentEvent != null && GameManager.Instance.CurrentEvent.AllianceModeData != null && GameManager.Instance.CurrentEvent.AllianceModeData.GetDifficultyStatus((int)d) == eStatus.COMPLETED);
		// Full once entered users reach usersMax; e.g. 5 entered with a max of 5 blocks entry.
		_full	   = (diffData.NumberUsers >= usersMax);
        
		_hasFinished = false;
		// Scans the first episode's difficulties and stops at the first COMPLETED one, so
		// _hasFinished is true if any difficulty in the event is done.
		if(_mode == eGameMode.ALLIANCE_EVENT && GameManager.Instance.CurrentEvent != null && GameManager.Instance.CurrentEvent.AllianceModeData != null)
		{
			for (int i = 0; i < GameManager.Instance.CurrentEvent.AllianceModeData.EpisodeData[0].DifficultyData.Count; i++)
			{
				_hasFinished = (GameManager.Instance.CurrentEvent.AllianceModeData.GetDifficultyStatus(i) == eStatus.COMPLETED);
				
				if (_hasFinished)
				{
					break;
				}
			}
		}
		
		if(_locked)
		{
			// A non-negative lockedDifficulty shows which difficulty must be completed; otherwise
			// the title shows the unlock level.
			if(lockedDifficulty >= 0)
			{
				labelLockedTitle.text = string.Format(I2.Loc.ScriptLocalization.Get("k_EVENT_COMPLETE_LOCKED"));
				labelLocked.text = EpisodeDifficulty.GetDifficultyText((eDifficulty)lockedDifficulty);
			}
			else
			{
				labelLockedTitle.text = string.Format(I2.Loc.ScriptLocalization.Get("k_EVENT_UNLOCKED_AT"));
				labelLocked.text = string.Format(I2.Loc.ScriptLocalization.Get("k_EVENT_UNLOCKED_LEVEL"), rewardLevel);
			}
		}
		
		if(objLocked.activeSelf != _locked)
			objLocked.SetActive(_locked);
		
		if(!gameObject.activeSelf) gameObject.SetActive(true);
		
		// Blocked cards are faded to 20% alpha and drop the label outline. Spectate is offered
		// only when some difficulty is finished, and the completed label only for this card's own
		// completion.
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
			parentWidget.alpha = 1f;
			
			labelRewards.effectStyle = UILabel.Effect.Outline8;
		}
	}
	
	public void DisableEpisode()
	{
		if(gameObject.activeSelf) gameObject.SetActive(false);
	}

	//	Event Handlers
	private void OnButton_Rewards()
	{
		// Ignores taps on blocked cards, matching the dimmed look.
		if(_completed || _locked || _full || _hasFinished) return;
		
		PanelMenuBattleGroupSelect.OnSelectRewardsEvent((eDifficulty)_difficulty);
	}
	
	private void OnButton_Select()
	{
		if(_completed || _locked || _full || _hasFinished) return;
		
		PanelMenuBattleGroupSelect.OnSelectBattleGroupEvent((eDifficulty)_difficulty, -1);
	}
	// Event handler for preview/spectate button
	private void OnButton_Spectate()
	{
		PanelMenuAllianceEvents.OnSelectPreviewBattleGroupEvent();
	}
	
	/// <summary>
	/// Unloads the card's texture when the object is destroyed and drops the reference.
	/// </summary>
	private void OnDestroy()
	{
		if(textureDifficulty != null)
		{
			Resources.UnloadAsset(textureDifficulty.mainTexture);
			textureDifficulty = null;
		}
	}
}
