/*
 * Drives one card in an episode-select list, shown either as a story or event episode
 * (EnableEpisode) or as one difficulty tier (EnableDifficulty). InitEpisode has to run first,
 * because both Enable methods set textures through the per-card material _mat. Each Enable call
 * sets _index, _difficulty and _locked and, through LoadProgress, _completed and the progress bar;
 * it then dims the card if it is completed or locked. The button handlers read the same fields to
 * decide whether to forward a click to PanelMenuEpisodeSelect, and whether to send it as an
 * episode index or as a difficulty.
 */
using UnityEngine;
using I2.Loc;

public class PanelMenuEpisodeSelectObject : MonoBehaviour {
	private const string PATH_TEXTURE = "03_UI_Assets/Textures/Menu/Story/{0}";
	/// <summary>
	/// Episode art cycles through TEXTURE_EPISODE_MAX images: episode 7 loads Episode_1.
	/// </summary>
	private const string PATH_TEXTURE_EPISODE = "03_UI_Assets/Textures/Menu/Story/Episode_{0}";
	private const string KEY_EPISODE_TITLE = "k_STORY_SEASON_EX_EPISODE_{0}_{1}_{2}";
	private const int TEXTURE_EPISODE_MAX = 6;

	[Header("Base")]
	public UILabel labelTitle;
	public UITexture textureEpisode;
	public UITexture textureCharacter;

	[Header("Stats")]
	public UIWidget parentWidget;
	public UIGrid gridStats;
	public UILabel labelTier;
	public UILabel labelRating;
	public UILabel labelFights;
	public UILabel labelEnergyRequired;
	public UILabel labelCompleted;
	
	[Header("Progress")]
	public GameObject objProgress;
	public UILabel labelProgess;
	public UIProgressBar barProgress;

	[Header("Rewards")]
	public UILabel labelRewards;
	public GameObject objRewardsExtra;
	public UISprite spriteRewardsExtra;
	public UILabel labelRewardsExtra;

	[Header("Status")]
	public GameObject objLocked;
	public UILabel labelLocked;
	public UILabel labelLockedTitle;
	
	/// <summary>
	/// A value of -1 marks the card as a difficulty card rather than an episode card, and the
	/// button handlers branch on it.
	/// </summary>
	private int _index = -1;
	private eDifficulty _difficulty;
	private bool _locked;
	private bool _completed;
	
	/// <summary>
	/// Per-card copy of the widget's material, so changing its mainTexture here leaves the source
	/// material and other widgets unchanged.
	/// </summary>
	protected Material _mat;

	/// <summary>
	/// Must be called before EnableDifficulty or EnableEpisode, which both dereference _mat.
	/// </summary>
	public void InitEpisode(bool disable) {
		_mat = new Material(textureEpisode.material);
		textureEpisode.material = _mat;

		if(disable) DisableEpisode();
	}

	/// <summary>
	/// Fills the card for difficulty d and uses level as the player's level for the unlock check; a
	/// null diffData only hides the card.
	/// </summary>
	public void EnableDifficulty(eGameMode mode,
								 eDifficulty d, 
								 EpisodeDifficulty diffData, 
								 int energyrequired, 
								 int level) {
		if(diffData == null) {
			DisableEpisode();
			return;
		}
		
		_index = -1;
		_difficulty = d;

		labelTitle.text = EpisodeDifficulty.GetDifficultyText(d);

        _mat.mainTexture = null;
        // If Resources.Load finds nothing at the path, the texture stays null.
        _mat.mainTexture = Resources.Load<Texture>(string.Format(PATH_TEXTURE, EpisodeDifficulty.GetDifficultyTexture(d)));
        
		textureCharacter.mainTexture = null;

		// A positive m_targetRating on the data overrides the rating computed for the difficulty;
		// m_traversalCost_Override does the same for the energy label below.
		if(diffData.m_targetRating > 0) {
			labelRating.text = diffData.m_targetRating.ToString();
		} else {
			labelRating.text = diffData.GetTargetRating((eDifficulty)_difficulty).ToString();
		}

		labelFights.text = diffData.GetTotalFights().ToString();

		if(diffData.m_traversalCost_Override > 0) {
			labelEnergyRequired.text = diffData.m_traversalCost_Override.ToString();
		} else {
			labelEnergyRequired.text = energyrequired.ToString();
		}

		// Lays the stats grid out again now that the label texts, and so their widths, have
		// changed.
		gridStats.enabled = true;
		gridStats.Reposition();
	
        // lvlReq 0 and preDifficulty -1 mean no lock; EASY changes neither, so this method never
        // locks it.
        int lvlReq = 0;
		int preDifficulty = -1;

		switch(_difficulty) {
			case eDifficulty.EASY:
				if(objRewardsExtra.activeSelf) objRewardsExtra.SetActive(false);

				objLocked.SetActive(false);
				break;

			case eDifficulty.MEDIUM:
				// Gives the text "x2"; HARD shows "x3".
				labelRewardsExtra.text = string.Format("x{0}", 2f);
				spriteRewardsExtra.spriteName = "IconReward1";

				// Story mode only applies a level requirement. In PvE and alliance events, when
				// the event uses sequential difficulty or a TTL objective, MEDIUM is locked behind
				// EASY (preDifficulty 0). On a branch node that applies while EASY's
				// ReplayIterationIndex is 0; on other nodes it applies while difficulty 0 is not
				// COMPLETED. Otherwise the PvE level requirement applies.
				if(mode == eGameMode.STORY_MODE)
				{
					lvlReq = GameVariables.Instance.StoryModeConfig.MediumLevelRequirement;
				}
				else if (mode == eGameMode.PVE_EVENT)
				{
					if (GameManager.Instance.PvEEventData != null
						&& GameManager.Instance.PvEEventData.m_episodeData.m_IsBranchNode
					    && GameManager.Instance.PvEEventData.PvEModeData != null
						&& (GameManager.Instance.PvEEventData.PvEModeData.SequentialDifficulty
						|| GameManager.Instance.PvEEventData.pveModeObjective == ePvEEventMode.TTL)
					    && GameManager.Instance.CurrentEvent.PvEModeData.EpisodeData[0].DifficultyData[0].ReplayIterationIndex == 0)
					{
						// Branch Node
						preDifficulty = 0;
					}
					else if (GameManager.Instance.PvEEventData != null
						&& !GameManager.Instance.PvEEventData.m_episodeData.m_IsBranchNode
					    && GameManager.Instance.PvEEventData.PvEModeData != null
						&& (GameManager.Instance.PvEEventData.PvEModeData.SequentialDifficulty
						|| GameManager.Instance.PvEEventData.pveModeObjective == ePvEEventMode.TTL)
					    && GameManager.Instance.PvEEventData.PvEModeData.GetDifficultyStatus(0) != eStatus.COMPLETED)
					{
						// Sequential nodes
						preDifficulty = 0;
					}
					else
					{
						lvlReq = GameVariables.Instance.PvEModeConfig.MediumLevelRequirement;
					}
				}
				else if (mode == eGameMode.ALLIANCE_EVENT)
				{
					// Same rule as the PvE branch above, but read from CurrentAllianceEvent,
					// except that the replay index comes from CurrentEvent.
					if (GameManager.Instance.CurrentAllianceEvent != null
						&& GameManager.Instance.CurrentAllianceEvent.m_episodeData.m_IsBranchNode
					    && GameManager.Instance.CurrentAllianceEvent.PvEModeData != null
						&& (GameManager.Instance.CurrentAllianceEvent.PvEModeData.SequentialDifficulty
						|| GameManager.Instance.CurrentAllianceEvent.pveModeObjective == ePvEEventMode.TTL)
					    && GameManager.Instance.CurrentEvent.PvEModeData.EpisodeData[0].DifficultyData[0].ReplayIterationIndex == 0)
					{
						// Branch Node
						preDifficulty = 0;
					}
					else if (GameManager.Instance.CurrentAllianceEvent != null
						&& !GameManager.Instance.CurrentAllianceEvent.m_episodeData.m_IsBranchNode
					    && GameManager.Instance.CurrentAllianceEvent.PvEModeData != null
						&& (GameManager.Instance.CurrentAllianceEvent.PvEModeData.SequentialDifficulty
						|| GameManager.Instance.CurrentAllianceEvent.pveModeObjective == ePvEEventMode.TTL)
					    && GameManager.Instance.CurrentAllianceEvent.PvEModeData.GetDifficultyStatus(0) != eStatus.COMPLETED)
					{
						// Sequential nodes
						preDifficulty = 0;
					}
					else
					{
						lvlReq = GameVariables.Instance.PvEModeConfig.MediumLevelRequirement;
					}
				}
				
				// Falls into default so that the extra-rewards badge is shown and sized.
				goto default;

			// Mirrors MEDIUM, with MEDIUM (1) as the prerequisite difficulty and index 1 as the
			// data entry.
			case eDifficulty.HARD:
				labelRewardsExtra.text = string.Format("x{0}", 3f);
				spriteRewardsExtra.spriteName = "IconReward2";
				
				if(mode == eGameMode.STORY_MODE) 
				{
					lvlReq = GameVariables.Instance.StoryModeConfig.HardLevelRequirement;
				}
				else if(mode == eGameMode.PVE_EVENT) 
				{
					if (GameManager.Instance.PvEEventData != null
						&& GameManager.Instance.PvEEventData.m_episodeData.m_IsBranchNode
					    && GameManager.Instance.PvEEventData.PvEModeData != null
						&& (GameManager.Instance.PvEEventData.PvEModeData.SequentialDifficulty
						|| GameManager.Instance.PvEEventData.pveModeObjective == ePvEEventMode.TTL)
					    && GameManager.Instance.CurrentEvent.PvEModeData.EpisodeData[0].DifficultyData[1].ReplayIterationIndex == 0)
					{
						// Branch Node
						preDifficulty = 1;
					}
					else if (GameManager.Instance.PvEEventData != null
						&& !GameManager.Instance.PvEEventData.m_episodeData.m_IsBranchNode
					    && GameManager.Instance.PvEEventData.PvEModeData != null
						&& (GameManager.Instance.PvEEventData.PvEModeData.SequentialDifficulty
						|| GameManager.Instance.PvEEventData.pveModeObjective == ePvEEventMode.TTL)
					    && GameManager.Instance.PvEEventData.PvEModeData.GetDifficultyStatus(1) != eStatus.COMPLETED)
					{
						// Sequential nodes
						preDifficulty = 1;
					}
					else
					{
						lvlReq = GameVariables.Instance.PvEModeConfig.HardLevelRequirement;
					}
				}
				else if (mode == eGameMode.ALLIANCE_EVENT)
				{
					if (GameManager.Instance.CurrentAllianceEvent != null
						&& GameManager.Instance.CurrentAllianceEvent.m_episodeData.m_IsBranchNode
					    && GameManager.Instance.CurrentAllianceEvent.PvEModeData != null
						&& (GameManager.Instance.CurrentAllianceEvent.PvEModeData.SequentialDifficulty
						|| GameManager.Instance.CurrentAllianceEvent.pveModeObjective == ePvEEventMode.TTL)
					    && GameManager.Instance.CurrentEvent.PvEModeData.EpisodeData[0].DifficultyData[1].ReplayIterationIndex == 0)
					{
						// Branch Node
						preDifficulty = 1;
					}
					else if (GameManager.Instance.CurrentAllianceEvent != null
						&& !GameManager.Instance.CurrentAllianceEvent.m_episodeData.m_IsBranchNode
					    && GameManager.Instance.CurrentAllianceEvent.PvEModeData != null
						&& (GameManager.Instance.CurrentAllianceEvent.PvEModeData.SequentialDifficulty
						|| GameManager.Instance.CurrentAllianceEvent.pveModeObjective == ePvEEventMode.TTL)
					    && GameManager.Instance.CurrentAllianceEvent.PvEModeData.GetDifficultyStatus(1) != eStatus.COMPLETED)
					{
						// Sequential nodes
						preDifficulty = 1;
					}
					else
					{
						lvlReq = GameVariables.Instance.PvEModeConfig.HardLevelRequirement;
					}
				}
				
				goto default;

			default:
				spriteRewardsExtra.MakePixelPerfect();
				if(!objRewardsExtra.activeSelf) objRewardsExtra.SetActive(true);
				break;
		  }
		
		// Example: level 12 with lvlReq 15 locks the card and shows the level-15 message; any
		// prerequisite difficulty locks it whatever the level.
		_locked = (level < lvlReq) || preDifficulty >= 0;
		// The -2 indices fail the story-mode index check, so story difficulties never get a
		// progress bar; for events the difficulty's int value is the index. This call sets
		// _completed, which is used below.
		LoadProgress(mode, -2, -2, (int)d);

		if(_locked) {
			if(preDifficulty >= 0)
			{
				labelLockedTitle.text = string.Format(ScriptLocalization.Get("k_EVENT_COMPLETE_LOCKED"));
				// Names the difficulty that must be finished first.
				labelLocked.text = EpisodeDifficulty.GetDifficultyText((eDifficulty)preDifficulty);
			}
			else
			{
				labelLockedTitle.text = string.Format(ScriptLocalization.Get("k_EVENT_UNLOCKED_AT"));
				labelLocked.text = string.Format(ScriptLocalization.Get("k_EVENT_UNLOCKED_LEVEL"), lvlReq);
			}
		}

		// Toggles the lock overlay only when its state actually changes.
		if(objLocked.activeSelf != _locked) objLocked.SetActive(_locked);
		if(!gameObject.activeSelf) gameObject.SetActive(true);

		// Completed or locked cards drop to 0.2 alpha and lose the rewards outline; the completed
		// label appears only for completed cards.
		if(_completed || _locked) {
			labelCompleted.enabled = _completed;
			parentWidget.alpha = 0.2f;
			labelRewards.effectStyle = UILabel.Effect.None;
		} else {
			labelCompleted.enabled = false;
			parentWidget.alpha = 1f;
			labelRewards.effectStyle = UILabel.Effect.Outline8;
		}
	}

	/// <summary>
	/// Fills the card for one episode, using its first difficulty entry for the stats; the lock
	/// state comes from the caller's status, not from a level check.
	/// </summary>
	public void EnableEpisode(eGameMode mode, 
							  int story, 
							  int season, 
							  int episode, 
							  EpisodeData data, eStatus status) {
		if(data == null || data.m_difficulty == null || data.m_difficulty.Count <= 0 || data.m_difficulty[0] == null) {
			DisableEpisode();
			return;
		}
		
		EpisodeDifficulty diff = data.m_difficulty[0];

		_index = episode;
		_difficulty = eDifficulty.EASY;

		// For episode 0 this gives "1: " followed by the localized
		// k_STORY_SEASON_EX_EPISODE_{story}_{season}_0 text.
		labelTitle.text = string.Format("{0}: {1}", episode + 1, ScriptLocalization.Get(string.Format(KEY_EPISODE_TITLE, story, season, episode)));

        _mat.mainTexture = null;
        _mat.mainTexture = Resources.Load<Texture>(string.Format(PATH_TEXTURE_EPISODE, episode %TEXTURE_EPISODE_MAX));

		if(textureCharacter.mainTexture != null) {
			textureCharacter.mainTexture = null;
		}
		
		// The portrait is the first opponent of the first difficulty's last fight; it is shown
		// only when the squad is valid and the character is found, and otherwise stays cleared.
		SquadInfo opponentSquadInfo = new SquadInfo(data.m_difficulty[0].GetLastFight().GetOpponent(0, 0));
		
		if(opponentSquadInfo.Valid) {
			CharacterDetails character = GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetCharacter(opponentSquadInfo.ID, 
			                                                                                                  opponentSquadInfo.Rarity);
			if(character != null) {
				textureCharacter.mainTexture = character.GetCharacterTexture();
			}
		}
		
		if(diff.m_targetRating > 0) {
			labelRating.text = diff.m_targetRating.ToString();
		} else {
			labelRating.text = diff.GetTargetRating((eDifficulty)_difficulty).ToString();
		}
		
		labelFights.text = diff.GetTotalFights().ToString();

		gridStats.enabled = true;
		gridStats.Reposition();

		// Episode cards never show the extra-rewards badge.
		if(objRewardsExtra.activeSelf) objRewardsExtra.SetActive(false);

		_locked = status == eStatus.LOCKED; 
		if(_locked) {
			labelLockedTitle.text = string.Format(ScriptLocalization.Get("k_EVENT_COMPLETE_LOCKED"));
			// The episode number is passed zero-based here, unlike the title.
			labelLocked.text = string.Format(ScriptLocalization.Get("k_EPISODE_INDEX"), episode);
			if(!objLocked.activeSelf) objLocked.SetActive(true);
		} else if(objLocked.activeSelf) {
			objLocked.SetActive(false);
		}
		
		// Locked episodes skip LoadProgress, so _completed is not recomputed and keeps its value
		// from the previous fill.
		if(!_locked) {
			LoadProgress(mode, story, season, episode);
		} else {
			if(objProgress.activeSelf) objProgress.SetActive(false);
		}

		if(!gameObject.activeSelf) gameObject.SetActive(true);
		
		if(_completed || _locked) {
			labelCompleted.enabled = _completed;
			parentWidget.alpha = 0.2f;
			labelRewards.effectStyle = UILabel.Effect.None;
		} else {
			labelCompleted.enabled = false;
			parentWidget.alpha = 1f;
			labelRewards.effectStyle = UILabel.Effect.Outline8;
		}
	}

	/// <summary>
	/// Sets _completed and shows or hides the progress bar. Story mode reads the episode's
	/// progression status and total. Events read the difficulty status at index from CurrentEvent
	/// and show NodesProgress only for uncompleted branch nodes. Example: progress 0.457 fills the
	/// bar to that value and shows FloorToInt(45.7) = 45.
	/// </summary>
	private void LoadProgress(eGameMode mode, int stIndex, int sIndex, int index) {
		bool completed = false;
		float progress = -1f;

		switch(mode) {
			case eGameMode.STORY_MODE:
				if(stIndex > -1 && sIndex > -1) {
					SeasonProgressionData sData = GameManager.Instance.ProgressionData.GetStoryModeData(stIndex).GetSeasonData(sIndex);
					if(sData != null) {
						EpisodeProgressionData eData = sData.GetEpisodeData(index);
						if(eData != null) {
							completed = eData.Status == eStatus.COMPLETED;
							progress = eData.GetProgressTotal();
						}
					}
				}
				break;

			case eGameMode.PVE_EVENT:
			case eGameMode.ALLIANCE_EVENT:
				EventData d = GameManager.Instance.CurrentEvent;
				if(d != null && d.PvEModeData != null) {
					completed = d.PvEModeData.GetDifficultyStatus(index) == eStatus.COMPLETED;

					if(!completed && d.m_episodeData != null && d.m_episodeData.m_IsBranchNode) {
						progress = d.PvEModeData.EpisodeData[0].DifficultyData[index].NodesProgress;
					}

				}

				break;
		}

		_completed = completed;

		// progress stays -1 when no data applies, which hides the bar.
		if(progress > -1f) {
			if(!objProgress.activeSelf) objProgress.SetActive(true);
			barProgress.Set(progress, false);
			labelProgess.text = string.Format(ScriptLocalization.Get("k_EVENT_COMPLETE_PROGRESS"), Mathf.FloorToInt(progress * 100));
		} else {
			if(objProgress.activeSelf) objProgress.SetActive(false);
		}
	}

	/// <summary>
	/// Clears the portrait and hides the card; the state fields keep their values.
	/// </summary>
	public void DisableEpisode() {
		textureCharacter.mainTexture = null;

		if(gameObject.activeSelf) gameObject.SetActive(false);
	}

	/// <summary>
	/// Completed or locked cards ignore the click; episode cards send their index, difficulty cards
	/// the difficulty cast to int.
	/// </summary>
	private void OnButton_Rewards() {
		if(_completed || _locked) return;

		if(_index > -1) PanelMenuEpisodeSelect.OnSelectRewardsEvent(_index);
		else PanelMenuEpisodeSelect.OnSelectRewardsEvent((int)_difficulty);
	}

	/// <summary>
	/// Episode cards raise the episode event, difficulty cards the difficulty event.
	/// </summary>
	private void OnButton_Select() {
		if(_completed || _locked) return;
		
		if(_index > -1) PanelMenuEpisodeSelect.OnSelectEpisodeEvent(_index);
		else PanelMenuEpisodeSelect.OnSelectDifficultyEvent(_difficulty);
	}

	/// <summary>
	/// Unloads the texture held by textureEpisode when the card is destroyed.
	/// </summary>
	private void OnDestroy() {
		if(textureEpisode != null) {
			Resources.UnloadAsset(textureEpisode.mainTexture);
			textureEpisode = null;
		}
	}
}
