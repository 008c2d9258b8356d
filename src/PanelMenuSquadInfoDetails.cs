/*
 * Drives the squad character detail screen: a left panel with the character's rating, stats,
 * stars, rank, level and XP bars, plus three right-hand sub-panels (upgrade, items, outfits) that
 * are switched through sub-navigation. InitializePanel works out the slide-in and slide-out
 * positions, builds pooled row objects and subscribes handlers to static events. Assigning
 * Character then projects the character's values, and PrepareEnablePanel refreshes every list
 * before the panels tween in. Selected level-up rows add XP to upgradeExperience, and
 * RefreshUpgradeProjected turns that total into projected values that RefreshCharacter draws. The
 * upgrade button spends cash through a callback that leads either to rank-up or to a coroutine
 * that animates the level-up, and DestroyDetails must be called to remove the static
 * subscriptions.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using I2.Loc;
using ZalreLia.AdMediation;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Inherits its positions, Init, Active, InTransition, delayOn and delayOff from PanelBase. The
/// right-hand sub-panels are separate PanelBase children that this class enables and disables.
/// </summary>
public class PanelMenuSquadInfoDetails : PanelBase
{
	/// <summary>
	/// Static hooks raised by the row objects and the inventory. The int passed to the first one is
	/// the row's index in upgradeObjects, which RefreshLevelUp assigns.
	/// </summary>
	public static Action<int> OnLevelUpItemSelectEvent;
	public static Action OnLevelUpItemRefreshEvent;
	public static Action<ItemInfo> OnItemSelectEvent;
	public static Action<eCharOutFitIDs> OnOutfitSelectEvent;
	public static Action OnRankUpItemRefreshEvent;
	public static Action OnItemsRefreshEvent;

	/// <summary>
	/// Half of this width is the offset of each side panel from the screen edge. The wide-aspect
	/// branch of InitializePanel enlarges that offset.
	/// </summary>
	private const float WIDTH_SIDE = 512f;
	/// <summary>
	/// Starting pool sizes. RefreshLevelUp, RefreshItems and RefreshOutfits grow their pools past
	/// these sizes when needed, but the rank-up pool never grows.
	/// </summary>
	private const int INIT_LEVELUP = 10;
	private const int INIT_RANKUP = 4;
	private const int INIT_ITEMS = 3;
	private const int INIT_OUTFITS = 3;
	/// <summary>
	/// Clip played on the UI_STATE source whenever the panels tween in or out without the instant
	/// flag.
	/// </summary>
	private const string AUDIO_TWEEN = "Transition_Items";

	public PanelMenuSquadInfo panelInfo;

	[Header("Left")]
	public UIWidget widgetLeft;
	public UISprite spriteLeftBackground;
	public UIWidget widgetBase;
	public UILabel labelRating;
	public UILabel labelNameFirst;
	public UILabel labelNameLast;
	public UISprite spriteType;
	public GameObject objHero;
	public UISprite spriteHero;
	public UIGrid gridStars;
	public UISprite[] spriteStars;
	public UISprite spriteShow;
	public UIGrid gridStats;
	public UILabel labelHealth;
	public UILabel labelFight;
	public UILabel labelRank;
	public UILabel labelLevel;
	public UISprite spriteLevelUpPulse;
	public GameObject objExperienceUp;
	public UILabel labelExperienceUp;
	public UISprite spriteExperience;
	public UILabel labelExperience;
	public UIProgressBar barExperience;
	public UIProgressBar barExperienceProj;
    public GameObject OverDriveInfoObject;
	public UILabel labelOverDriveInfo;

	[Header("Right Upgrade")]
	public PanelBase panelRightUpgrade;
	public UISprite spriteRightBkgUpgrade;
	public GameObject objUpgrade;
	public GameObject objUpgradeMax;
	public UILabel labelUpgradeHeader;
	public GameObject objLevelUp;
	public UILabel labelLevelUpEmpty;
	public UIScrollView scrollLevelUp;
	public UIGrid gridLevelUp;
	public GameObject objRankUp;
	public UIGrid gridRankUp;
	public GameObject buttonUpgrade;
	public GameObject buttonFree;
	public UILabel labelUpgradeTitle;
	public UILabel labelUpgrade;
	public UISprite spriteUpgrade;
	public UISprite spriteUpgradeCost;
	public ParticleSpawnner vfxFree;
	public GameObject btnSocialShare;
	public UISprite socialShare;

	public GameObject btnCheatUpgrade;

	[Header("Right Items")]
	public PanelBase panelRightItems;
	public UISprite spriteRightBkgItems;
	public UIScrollView scrollItems;
	public UIGrid gridItems;
	public UILabel labelItemsEmpty;

	[Header("Right Outfits")]
	public PanelBase panelRightOutfits;
	public UISprite spriteRightBkgOutfits;
	public UIScrollView scrollOutfits;
	public UIGrid gridOutfits;

	[Header("LevelUp")]
	public UIPanel panelLevelUp;
	public ParticleSpawnner vfxLevelUp;

	/// <summary>
	/// Set by RefreshCharacter when the projected level is above the current one.
	/// DelayedAttemptLevelUp reads it to decide whether to hand off to the full level-up sequence.
	/// </summary>
	private bool playLevelUp;
	/// <summary>
	/// Set once an upgrade or an item use passes control to a panelInfo sequence. While it is set,
	/// PrepareDisablePanel keeps the preview and projection, and the next PrepareEnablePanel
	/// re-projects and then clears it.
	/// </summary>
	private bool stateLevelUp;
	/// <summary>
	/// True while DelayedTallyLevelUp is animating the XP bar. DelayedAttemptLevelUp polls it
	/// before it returns the flown rows to the grid.
	/// </summary>
	private bool tallyLevelUp;
	/// <summary>
	/// Only the x components are ever assigned, so y and z of these positions stay zero.
	/// </summary>
	private Vector3 posLeftOn;
	private Vector3 posRightOn;
	private Vector3 posLeftOff;
	private Vector3 posRightOff;
	/// <summary>
	/// Cash cost worked out by the last RefreshUpgradeProjected. A value of zero makes
	/// OnButton_Upgrade do nothing.
	/// </summary>
	private int upgradeCost;
	/// <summary>
	/// Total XP of the selected level-up rows. OnLevelUpItemSelect adjusts it one row at a time,
	/// and RefreshUpgradeProjected rebuilds it from the selection.
	/// </summary>
	private int upgradeExperience;
	/// <summary>
	/// Mode flags written by RefreshCharacter: rank-up mode, level-up mode (both false), or maxed
	/// at the last rank.
	/// </summary>
	private bool upgradeRank;
	private bool upgradeMaxed;
	/// <summary>
	/// Prefab name of the outfit now shown on the preview model. RefreshOutfits compares it with
	/// each row's prefab to mark the active row.
	/// </summary>
	private string outfitActive;
	private List<PanelMenuSquadInfoUpgradeObject> upgradeObjects;
	private List<PanelMenuSquadInfoRankObject> rankUpObjects;
	private List<PanelMenuSquadInfoItemObject> itemObjects;
	private List<PanelMenuSquadInfoOutfitObject> outfitObjects;
	/// <summary>
	/// Preview model handed back by MenuManager through OnUnitPreview. It stays null until that
	/// callback runs, and the drag handlers check for that.
	/// </summary>
	private MenuCharacterBase characterBase;

	/// <summary>
	/// Reset to false on every PrepareEnablePanel.
	/// </summary>
	private bool _offerShown;
	private bool _characterOwned;
	private eSquadDetailsState _state;
	private CharacterDetails _character;

	#region Properties

	public bool LevelUpActive { get { return stateLevelUp; } }

	public bool OfferShown { get { return _offerShown; } set { _offerShown = value; } }

	/// <summary>
	/// Outside the panel's own transitions, a state change is instant while the panel is not
	/// Active, so switching tabs on a hidden panel plays no tween.
	/// </summary>
	public eSquadDetailsState State
	{
		set { ChangeState(value, !Active); }
		get { return _state; }
	}

	public bool CharacterOwned
	{
		set { _characterOwned = value; }
		get { return _characterOwned; }
	}

	/// <summary>
	/// Assigning a character at once rebuilds its projection and the left-hand display through
	/// InitCharacter.
	/// </summary>
	public CharacterDetails Character
	{
		set { InitCharacter(value); }
		get { return _character; }
	}

	#endregion Properties

	#region PanelBase

	/// <summary>
	/// Runs once before first use. It places the panels, builds the row pools and subscribes the
	/// static event handlers.
	/// </summary>
	public override void InitializePanel()
	{
		// scale is the UI width. Example: with a width of 2048 and no wide-aspect branch, side is
		// 256, left on x is -768, left off x is -1280, right on x is 768 and right off x is 1280.
		float scale = UIManager.RelativeSize.x;
		float side = WIDTH_SIDE / 2f;

		// On wide-aspect screens each side moves 88 units further out, every background grows by
		// 88*2+176 = 352 units, and the three right backgrounds take the upgrade background's
		// height and position.
		if (UIManager.ResolutionX)
		{
			side += 88f;

			spriteLeftBackground.height = Mathf.CeilToInt(spriteLeftBackground.height + 88f * 2f + 176f);
			spriteRightBkgOutfits.height = spriteRightBkgItems.height = spriteRightBkgUpgrade.height = spriteLeftBackground.height;

			var leftPos = spriteLeftBackground.cachedTransform.localPosition;
			var rightPos = spriteRightBkgUpgrade.cachedTransform.localPosition;

			leftPos.x -= 88f;
			leftPos.y -= 48f;
			spriteLeftBackground.cachedTransform.localPosition = leftPos;

			rightPos.x += 88f;
			rightPos.y -= 48f;
			spriteRightBkgUpgrade.cachedTransform.localPosition = spriteRightBkgOutfits.cachedTransform.localPosition
				= spriteRightBkgItems.cachedTransform.localPosition = rightPos;
		}

		posLeftOn.x = -scale / 2f + side;
		posRightOn.x = scale / 2f - side;
		posLeftOff.x = -scale / 2f - side;
		posRightOff.x = scale / 2f + side;

		// The pools must exist before any handler or refresh runs, because each of them indexes
		// into these lists.
		InitLevelUp();
		InitRankUp();
		InitItems();
		InitOutfits();

		// Both buttons start hidden, and nothing else here turns them back on.
		btnSocialShare.SetActive(false);
		btnCheatUpgrade.SetActive(false);

		// The left widget starts off screen, and each right panel needs its on and off positions
		// before Initialize is called.
		widgetLeft.cachedTransform.localPosition = posLeftOff;
		panelRightUpgrade.posOn = panelRightItems.posOn = panelRightOutfits.posOn = posRightOn;
		panelRightUpgrade.posOff = panelRightItems.posOff = panelRightOutfits.posOff = posRightOff;
		panelRightUpgrade.Initialize();
		panelRightItems.Initialize();
		panelRightOutfits.Initialize();

		// Added with += to static delegates. Every InitializePanel must be matched by
		// DestroyDetails, or the static events keep calling this instance.
		OnLevelUpItemSelectEvent += OnLevelUpItemSelect;
		OnLevelUpItemRefreshEvent += OnLevelUpItemRefresh;
		OnItemSelectEvent += OnItemSelect;
		OnOutfitSelectEvent += OnOutfitSelect;
		OnRankUpItemRefreshEvent += OnRankUpItemRefresh;
		OnItemsRefreshEvent += OnItemsRefresh;
	}

	public void DestroyDetails()
	{
		OnLevelUpItemSelectEvent -= OnLevelUpItemSelect;
		OnLevelUpItemRefreshEvent -= OnLevelUpItemRefresh;
		OnItemSelectEvent -= OnItemSelect;
		OnOutfitSelectEvent -= OnOutfitSelect;
		OnRankUpItemRefreshEvent -= OnRankUpItemRefresh;
		OnItemsRefreshEvent -= OnItemsRefresh;
	}

	/// <summary>
	/// Brings the panel on screen. The sub-navigation and the character display are set up before
	/// the lists are refreshed, and the lists before the projection is recomputed.
	/// </summary>
	public override void PrepareEnablePanel(bool instant)
	{
		float delay = instant ? 0f : delayOn;

		// Opens the sub-navigation at the current state's index with the three tab labels. The
		// ITEMS badge counts the character's valid items only when the character is owned, and is
		// zero otherwise.
		PanelMenuSubNavigation.OnSubNavigationNavEvent((int)_state, GetSubNavigation(), OnAttemptSubNavigation);
		PanelMenuSubNavigation.OnRefreshSubNavigationBadgeCount((int)eSquadDetailsState.ITEMS, (_characterOwned ? GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.GetValidCharacterItems(_character) : 0));

		// RefreshCharacter sets upgradeRank and upgradeMaxed, which ManageUpgradeRGA and the later
		// RefreshUpgradeProjected depend on.
		RefreshCharacter();
		ManageUpgradeRGA();

		// The left widget snaps off screen first, so the tween always slides in from the same
		// side, even when a previous tween was cut short.
		widgetLeft.cachedTransform.localPosition = posLeftOff;
		TweenPosition.Begin(widgetLeft.cachedGameObject, delay, posLeftOn).method = UITweener.Method.EaseInOut;

		// Only the sub-panel that matches the stored state is shown.
		switch (_state)
		{
			case eSquadDetailsState.UPGRADE: panelRightUpgrade.Enable(instant); break;
			case eSquadDetailsState.ITEMS: panelRightItems.Enable(instant); break;
			case eSquadDetailsState.OUTFITS: panelRightOutfits.Enable(instant); break;
		}

		if (!instant && AudioManager.Instance != null)
		{
			AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, AUDIO_TWEEN, false);
		}

		// All four lists are rebuilt from the live inventory. After an upgrade or item-use
		// sequence, the projection is then recomputed against the fresh rows and the flag is
		// cleared.
		RefreshLevelUp();
		RefreshRankUp();
		RefreshItems();
		RefreshOutfits();
		if (stateLevelUp)
		{
			RefreshUpgradeProjected(false);
			stateLevelUp = false;
		}

		ChangeState(_state, delay == 0f);
		// Asks the menu for the 3D squad preview of this character. OnUnitPreview stores the model
		// it returns.
		MenuManager.OnUnitPlayerPreviewEvent(_character.Info, MenuManager.CameraState.SQUAD, OnUnitPreview);
		_offerShown = false;
	}

	/// <summary>
	/// Slides the panels out. If the panel never finished initializing, it stops after the tweens.
	/// Unless an upgrade sequence is running, it drops the projected preview and resets the 3D
	/// preview to the default squad view.
	/// </summary>
	public override void PrepareDisablePanel(bool instant)
	{
		float delay = instant ? 0f : delayOff;

		TweenPosition.Begin(widgetLeft.cachedGameObject, delay, posLeftOff).method = UITweener.Method.EaseInOut;

		switch (_state)
		{
			case eSquadDetailsState.UPGRADE: panelRightUpgrade.Disable(instant); break;
			case eSquadDetailsState.ITEMS: panelRightItems.Disable(instant); break;
			case eSquadDetailsState.OUTFITS: panelRightOutfits.Disable(instant); break;
		}

		if (!Init)
			return;

		// Skipped while stateLevelUp is set, so the projected values and the model stay in place
		// for the panelInfo level-up or unlock sequence that follows.
		if (!stateLevelUp)
		{
			RefreshLevelUp();
			RefreshUpgradeProjected(false);
		}

		if (!instant)
		{
			if (AudioManager.Instance != null)
			{
				AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, AUDIO_TWEEN, false);
			}
		}

		if (!stateLevelUp)
		{
			MenuManager.OnUnitPlayerPreviewEvent(SquadInfo.Default, MenuManager.CameraState.NONE, null);
		}
	}

	#endregion PanelBase

	#region Refreshers

	/// <summary>
	/// Hides the old sub-panel and shows the new one. _state is updated last, because the first
	/// switch needs the old value. When the state does not change nothing happens, which makes
	/// OnAttemptSubNavigation report success.
	/// </summary>
	private void ChangeState(eSquadDetailsState newState, bool instant)
	{
		if (_state == newState)
			return;

		switch (_state)
		{
			case eSquadDetailsState.UPGRADE: panelRightUpgrade.Disable(instant); break;
			case eSquadDetailsState.ITEMS: panelRightItems.Disable(instant); break;
			case eSquadDetailsState.OUTFITS: panelRightOutfits.Disable(instant); break;
		}

		switch (newState)
		{
			case eSquadDetailsState.UPGRADE: panelRightUpgrade.Enable(instant); break;
			case eSquadDetailsState.ITEMS: panelRightItems.Enable(instant); break;
			case eSquadDetailsState.OUTFITS:
				{
					// The analytics call is made only when an owned character's outfits tab is
					// opened.
					if (_characterOwned)
					{
						RGA.Outfits(_character);
					}
					panelRightOutfits.Enable(instant);
					break;
				}
		}

		_state = newState;
	}

	/// <summary>
	/// Stores the character and records its current prefab as the outfit being previewed.
	/// RefreshUpgradeProjected(true) then refreshes the display first, so the mode flags match this
	/// character before the projection is built.
	/// </summary>
	private void InitCharacter(CharacterDetails character)
	{
		_character = character;
		outfitActive = _character.GetCharacterPrefab(true);

		if (_character == null)
			return;

		RefreshUpgradeProjected(true);
	}

	/// <summary>
	/// Draws the left panel from the character's projected values, and picks the upgrade mode from
	/// the current rank. Any value that a selection or rank-up would change is drawn with the
	/// highlight colour tag instead of the plain one.
	/// </summary>
	private void RefreshCharacter()
	{
		if (_character == null)
			return;

		bool levelChanged = _character.ProjectedLevel > _character.CurrentLevel;
		bool rankChanged = _character.ProjectedRank > _character.CurrentRank;
		bool changed = levelChanged || rankChanged;
		// The XP text is highlighted if anything changes at all, even when only the projected XP
		// rises inside the same level.
		bool experience = changed || _character.ProjectedXp > _character.CurrentXp;


		// XP needed to leave the projected level. A value of zero or less marks the cap: the text
		// becomes the localized max label and the projected bar fills. Example: projected XP 150
		// against 600 sets the projected bar to 0.25.
		float maxLevelXp = (int)_character.CharRankList[(int)_character.ProjectedRank].LevelList[(int)_character.ProjectedLevel].UpgradeXp;
		// Only non-common characters show the overdrive row. An overdrive level above zero
		// switches the rating, health and fight text to the overdrive colour when they are not
		// highlighted.
		if (_character.CharacterRarity != eRarity.COMMON)
		{
			OverDriveInfoObject.SetActive(true);
			if (_character.OverDriveLevel == 0)
			{
				labelRating.text = (changed ? "[00FF3C]" : "[FFFFFF]") + Mathf.CeilToInt(_character.ProjectedRating);
				labelOverDriveInfo.text = "[FFFFFF]" + ScriptLocalization.Get("k_NO_OVERDRIVE");
			}
			else
			{
				labelRating.text = (changed ? "[00FF3C]" : CharacterDetails.ColorHTMLOverDriveText) + Mathf.CeilToInt(_character.ProjectedRating);
				labelOverDriveInfo.text = CharacterDetails.ColorHTMLOverDriveText + string.Format(ScriptLocalization.Get("k_OVERDRIVE_LEVEL"), _character.OverDriveLevel);
			}
		}
		else
		{
			labelRating.text = (changed ? "[00FF3C]" : "[FFFFFF]") + Mathf.CeilToInt(_character.ProjectedRating);
			OverDriveInfoObject.SetActive(false);
		}

		labelNameFirst.text = _character.GetLocalizedFirstName.ToUpper();
		labelNameLast.text = _character.GetLocalizedLastName.ToUpper();

		spriteType.spriteName = PanelMenuSquadObject.GetTypeSprite(_character.CharacterColor);
		spriteType.MakePixelPerfect();
		spriteShow.spriteName = PanelMenuSquadObject.GetShowSprite(_character.m_ShowList[0]);
		spriteShow.MakePixelPerfect();

		int i;

		int characterStars = _character.GetCharacterStars();
		int overdriveLevel = _character.OverDriveLevel;

		// A star count of -1 means the hero badge is shown instead of stars. Example: 3 stars with
		// 5 star sprites enables the first three, and all five use the overdrive sprite if
		// overdrive is above zero.
		if (characterStars != -1)
		{
			for (i = 0; i < spriteStars.Length; i++)
			{
				spriteStars[i].enabled = i < characterStars;
				spriteStars[i].spriteName = (overdriveLevel > 0 ? "SquadStarOverdrive" : "SquadStar");
			}

			gridStars.gameObject.SetActive(true);
			objHero.SetActive(false);
		}
		else
		{
			spriteHero.spriteName = (_character.OverDriveLevel > 0 ? "StarHeroOverdrive" : "StarHero");
			spriteHero.MakePixelPerfect();

			gridStars.gameObject.SetActive(false);
			objHero.SetActive(true);
		}

		if (_character.OverDriveLevel == 0)
		{
			labelHealth.text = (changed ? "[00FF3C]" : "[FFFFFF]") + Mathf.CeilToInt(_character.ProjectedHealth);
			labelFight.text = (changed ? "[00FF3C]" : "[FFFFFF]") + Mathf.CeilToInt(_character.ProjectedDamage);
		}
		else
		{
			labelHealth.text = (changed ? "[00FF3C]" : CharacterDetails.ColorHTMLOverDriveText) + Mathf.CeilToInt(_character.ProjectedHealth);
			labelFight.text = (changed ? "[00FF3C]" : CharacterDetails.ColorHTMLOverDriveText) + Mathf.CeilToInt(_character.ProjectedDamage);
		}

		// Rank and level are stored from zero and shown from one. Example: rank index 2 out of 5
		// ranks reads "3 / 5".
		labelRank.text = (rankChanged ? "[00FF3C]" : "[FFFFFF]") + ((int)_character.ProjectedRank + 1) + "[-] / " + _character.CharRankList.Count;
		labelLevel.text = (changed ? "[00FF3C]" : "[FFFFFF]") + ((int)_character.ProjectedLevel + 1) + "[-] / " + _character.CharRankList[(int)_character.ProjectedRank].LevelList.Count;
		labelExperience.text = (maxLevelXp > 0f ? ((experience ? "[00FF3C]" : "[FFFFFF]") + _character.ProjectedXp + "[-] / " + maxLevelXp) : ScriptLocalization.Get("k_MAX"));
		// The current-XP bar drops to zero when the level changes, because the current XP belongs
		// to a lower level than the one shown.
		barExperience.Set(levelChanged ? 0f : ((maxLevelXp > 0f) ? _character.CurrentXp / maxLevelXp : 0f), false);
		barExperienceProj.Set((maxLevelXp > 0f) ? _character.ProjectedXp / maxLevelXp : 1f, false);
		spriteExperience.color = PanelMenuItemObject.GetIconColor(eItemCategory.CHAR_LEVELUP_MATERIAL, 1, (int)_character.CharacterColor);
		playLevelUp = levelChanged;
		// The "+N" badge sits left of the level label. A level change puts it three grid cells
		// down and shows the number of levels gained (current 4, projected 7 gives "+3"). A
		// rank-only change puts it two cells down and shows "+1".
		if (changed)
		{
			if (levelChanged)
			{
				spriteLevelUpPulse.enabled = true;
				objExperienceUp.transform.localPosition = new Vector3(labelLevel.cachedTransform.localPosition.x - labelLevel.width - 64f, gridStats.transform.localPosition.y - gridStats.cellHeight * 3f);
				labelExperienceUp.text = "+" + (_character.ProjectedLevel - _character.CurrentLevel);
			}
			else
			{
				spriteLevelUpPulse.enabled = false;
				objExperienceUp.transform.localPosition = new Vector3(labelLevel.cachedTransform.localPosition.x - labelLevel.width - 64f, gridStats.transform.localPosition.y - gridStats.cellHeight * 2f);
				labelExperienceUp.text = "+1";
			}
			objExperienceUp.SetActive(true);
		}
		else
		{
			spriteLevelUpPulse.enabled = false;
			objExperienceUp.SetActive(false);
		}

		// The mode follows the current rank, not the projected one: level-up while the rank still
		// allows levelling, rank-up while another rank exists, and maxed at the last rank with the
		// whole upgrade area hidden. A rank index outside these cases leaves the flags as they
		// were.
		if (_character.CharRankList[(int)_character.CurrentRank].IsLevelUpAvailable(_character))
		{
			upgradeRank = false;
			upgradeMaxed = false;

			labelUpgradeHeader.text = ScriptLocalization.Get("k_TAP_SELECT_MAT");
			labelUpgradeTitle.text = ScriptLocalization.Get("k_LEVEL_UP");
			if (!objLevelUp.activeSelf) objLevelUp.SetActive(true);
			if (objRankUp.activeSelf) objRankUp.SetActive(false);
			if (!objUpgrade.activeSelf) objUpgrade.SetActive(true);
		}
		else
		{
			if (_character.CurrentRank < _character.CharRankList.Count - 1)
			{
				upgradeRank = true;
				upgradeMaxed = false;

				labelUpgradeHeader.text = ScriptLocalization.Get("k_RANKUP_REQUIREMENTS");
				labelUpgradeTitle.text = ScriptLocalization.Get("k_RANK_UP");
				if (objLevelUp.activeSelf) objLevelUp.SetActive(false);
				if (!objRankUp.activeSelf) objRankUp.SetActive(true);
				if (!objUpgrade.activeSelf) objUpgrade.SetActive(true);
			}
			else if (_character.CurrentRank == _character.CharRankList.Count - 1)
			{
				upgradeRank = false;
				upgradeMaxed = true;

				if (objLevelUp.activeSelf) objLevelUp.SetActive(false);
				if (objRankUp.activeSelf) objRankUp.SetActive(false);
				if (objUpgrade.activeSelf) objUpgrade.SetActive(false);
			}
		}

		// SetActive is called only when the wanted state differs from the present one, as in the
		// toggles above.
		if (objUpgradeMax.activeSelf != upgradeMaxed)
		{
			objUpgradeMax.SetActive(upgradeMaxed);
		}
	}

	/// <summary>
	/// Creates at least ten rows, or one per owned material if there are more. Example: 14 owned
	/// materials give 14 rows, named "0000_List" to "0013_List" from their zero-padded index.
	/// </summary>
	private void InitLevelUp()
	{
		var levelMats = GameManager.Instance.MyPlayerData.MyPlayerInventory.GetOwnedLevelUpMaterial();

		int i;
		int count = Mathf.Max(INIT_LEVELUP, levelMats.Count);

		GameObject getMatObject = null;
		GameObject loadMatObject = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuSquadInfoUpgradeObject");
		PanelMenuSquadInfoUpgradeObject matObject = null;

		upgradeObjects = new List<PanelMenuSquadInfoUpgradeObject>();

		for (i = 0; i < count; i++)
		{
			getMatObject = NGUITools.AddChild(gridLevelUp.gameObject, loadMatObject);
			getMatObject.name = i.ToString("0000") + "_List";
			matObject = getMatObject.GetComponent<PanelMenuSquadInfoUpgradeObject>();
			matObject.DisableUpgrade();
			upgradeObjects.Add(matObject);
		}
	}

	/// <summary>
	/// Fills the level-up rows from the inventory. An unowned character gets an empty list, so
	/// every row is disabled and the free button stays hidden.
	/// </summary>
	private void RefreshLevelUp()
	{
		// The inventory list is copied into a new List, so the sort below does not reorder the
		// inventory's own list.
		List<OwnedLevelUpMaterial> charLevelUpMats = _characterOwned ? new List<OwnedLevelUpMaterial>(GameManager.Instance.MyPlayerData.MyPlayerInventory.GetOwnedLevelUpMaterial()) : new List<OwnedLevelUpMaterial>();

		int i;
		int count = charLevelUpMats.Count;
		int countUpgrades = 0;

		PanelMenuSquadInfoUpgradeObject getMatObj = null;
		bool enable = false;

		charLevelUpMats.Sort(
			delegate (OwnedLevelUpMaterial x, OwnedLevelUpMaterial y)
			{
				return x.CompareTo(y);
			}
		);

		for (i = 0; i < count; i++)
		{
			// Keeps colourless materials and those matching the character's colour. Example: 5
			// materials, two of another colour, fill rows 0 to 2, and EnableUpgrade receives those
			// same indexes, which OnLevelUpItemSelect later gets back.
			if (charLevelUpMats[i].m_LevelUpMaterial.m_color != eCharacterColors.TRANSPERENT
				&& charLevelUpMats[i].m_LevelUpMaterial.m_color != _character.CharacterColor)
				continue;

			getMatObj = GetLevelUpObject(countUpgrades);

			if (getMatObj != null)
			{
				getMatObj.EnableUpgrade(countUpgrades, charLevelUpMats[i]);
			}

			countUpgrades++;
		}

		// Rows left over from an earlier, longer fill are turned off.
		for (i = countUpgrades; i < upgradeObjects.Count; i++)
		{
			upgradeObjects[i].DisableUpgrade();
		}

		// The grid is enabled before Reposition so it lays out the rows that changed.
		gridLevelUp.enabled = true;
		gridLevelUp.Reposition();
		scrollLevelUp.ResetPosition();

		labelLevelUpEmpty.enabled = (countUpgrades == 0);

		if (_characterOwned)
		{
			// The free-upgrade button is shown only to owners who can still level up, when the ad
			// item is enabled, a video is ready and no usable material is left. Otherwise owners
			// see the normal upgrade button.
			var freeUpgradeMon = AdMonetizationVariables.Instance.GetAdMonetizationItem("FreeUpgrade");
			enable = _character.CharRankList[(int)_character.CurrentRank].IsLevelUpAvailable(_character) && freeUpgradeMon.IsEnable && RGAdSupportManager.IsVideoAvailable("FreeUpgrade") && countUpgrades == 0;
		}

		buttonFree.SetActive(enable);
		buttonUpgrade.SetActive(_characterOwned && !enable);
	}

	/// <summary>
	/// Resets cost and XP and rebuilds them from the current mode. With init the display is
	/// refreshed first to set the mode flags; otherwise it is refreshed afterwards to show the new
	/// projection.
	/// </summary>
	private void RefreshUpgradeProjected(bool init)
	{
		bool upgradable = true;

		upgradeCost = 0;
		upgradeExperience = 0;

		if (init)
		{
			RefreshCharacter();
		}

		if (upgradeRank)
		{
			// In rank mode the cost is the current rank's RankUpCost, raised to at least 1, and
			// the button is usable only if CheckCharacterRankUp passes.
			_character.ProjectedUpgradeRank();
			upgradeCost = Mathf.Max(1, _character.CharRankList[(int)_character.CurrentRank].RankUpCost);
			upgradable = _character.CheckCharacterRankUp();
		}
		else
		{
			if (!upgradeMaxed)
			{
				_character.ProjectedLevelUpCost = 0;

				// Adds up the XP and the projected cost of every selected row. Example: rows worth
				// 100 XP at cost 20 and 250 XP at cost 50 give upgradeExperience 350 and a cost of
				// 70.
				for (int i = 0; i < upgradeObjects.Count; i++)
				{
					if (upgradeObjects[i].Selected)
					{
						upgradeExperience += upgradeObjects[i].XP;
						_character.ProjectedLevelUpCost += upgradeObjects[i].GetProjUpgradeCost();
					}
				}
			}
			else
			{
				_character.ProjectedUpgradeLevel(0);
			}
			_character.ProjectedUpgradeLevel(upgradeExperience);
			upgradeCost = _character.ProjectedLevelUpCost;
		}

		if (!init)
		{
			RefreshCharacter();
		}

		labelUpgrade.text = upgradeCost.ToString();

		// Centres the cost text and its currency icon as one pair. Example: a label 60 wide and an
		// icon 40 wide at scale 1 give 110, so the label sits at -55 and the icon at +55.
		float alignmentWidth = labelUpgrade.width + spriteUpgradeCost.width * spriteUpgradeCost.cachedTransform.localScale.x + 10f;

		labelUpgrade.cachedTransform.localPosition = new Vector3(-alignmentWidth / 2f, -18f);
		spriteUpgradeCost.cachedTransform.localPosition = new Vector3(alignmentWidth / 2f, -18f);

		// The button is drawn half transparent when the cost is zero or a rank-up check fails.
		// OnButton_Upgrade makes its own checks and does not read this alpha.
		buttonUpgrade.GetComponent<UIWidget>().alpha = (upgradeCost > 0 && upgradable ? 1f : 0.5f);
	}

	/// <summary>
	/// Returns the pooled row at the index, or creates and appends a new one. Callers pass indexes
	/// in order from 0, so a new row's index equals the old Count.
	/// </summary>
	private PanelMenuSquadInfoUpgradeObject GetLevelUpObject(int index)
	{
		if (index > -1 && index < upgradeObjects.Count)
		{
			return upgradeObjects[index];
		}

		var loadMatObject = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuSquadInfoUpgradeObject");
		var getMatObject = NGUITools.AddChild(gridLevelUp.gameObject, loadMatObject);
		PanelMenuSquadInfoUpgradeObject matObject;

		getMatObject.name = index.ToString("0000") + "_List";
		matObject = getMatObject.GetComponent<PanelMenuSquadInfoUpgradeObject>();

		upgradeObjects.Add(matObject);

		return matObject;
	}

	/// <summary>
	/// Returns a new list holding only the rows whose component is active and enabled.
	/// </summary>
	public List<PanelMenuSquadInfoUpgradeObject> GetLevelUpObjects()
	{
		return this.upgradeObjects.FindAll(x => x.isActiveAndEnabled);
	}

	/// <summary>
	/// Creates a fixed set of rank-up rows. RefreshRankUp has no path to grow it.
	/// </summary>
	private void InitRankUp()
	{
		int i;
		int count = INIT_RANKUP;

		GameObject getRankObject = null;
		GameObject loadRankObject = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuSquadInfoRankObject");
		PanelMenuSquadInfoRankObject rankObject = null;

		rankUpObjects = new List<PanelMenuSquadInfoRankObject>();

		for (i = 0; i < count; i++)
		{
			getRankObject = NGUITools.AddChild(gridRankUp.gameObject, loadRankObject);
			getRankObject.name = i + "_RankUp";
			rankObject = getRankObject.GetComponent<PanelMenuSquadInfoRankObject>();
			rankObject.DisableRank();
			rankUpObjects.Add(rankObject);
		}
	}

	/// <summary>
	/// Writes requirement i of the current rank into row i and disables the rest.
	/// </summary>
	private void RefreshRankUp()
	{
		if (_character == null)
			return;

		var rankMats = _character.CharRankList[(int)_character.CurrentRank].RankUpReq;

		int i;
		int count = rankMats.Count;

		for (i = 0; i < count; i++)
		{
			rankUpObjects[i].EnableRank(rankMats[i], _character);
		}

		for (i = count; i < rankUpObjects.Count; i++)
		{
			rankUpObjects[i].DisableRank();
		}

		gridRankUp.enabled = true;
		gridRankUp.Reposition();
	}

	/// <summary>
	/// Creates the starting item rows. GetItemObject adds more when RefreshItems needs them.
	/// </summary>
	private void InitItems()
	{
		int i;
		int count = INIT_ITEMS;

		GameObject getItemObject = null;
		GameObject loadItemObject = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuSquadInfoItemObject");

		PanelMenuSquadInfoItemObject itemObject = null;
		itemObjects = new List<PanelMenuSquadInfoItemObject>();

		for (i = 0; i < count; i++)
		{
			getItemObject = NGUITools.AddChild(gridItems.gameObject, loadItemObject);
			getItemObject.name = i + "_Item";
			itemObject = getItemObject.GetComponent<PanelMenuSquadInfoItemObject>();
			itemObject.DisableItem();
			itemObjects.Add(itemObject);
		}
	}

	/// <summary>
	/// Lists consumable items for an owned character in a fixed order: colourless overdrive,
	/// colour-matched overdrive, smash skill (male characters only) and steal skill. A slot is
	/// added only if the warehouse defines that material for the character's rarity and colour.
	/// </summary>
	private void RefreshItems()
	{
		int i;
		int count = 0;

		PanelMenuSquadInfoItemObject getCurrentObject = null;

		if (_characterOwned)
		{
			if (GameManager.Instance.MyWareHouse.ODMatCollection.GetOverDriveMaterialCopy(_character.CharacterRarity, eCharacterColors.TRANSPERENT) != null)
			{
				OwnedOverDriveMaterial getOverDriveMat = GameManager.Instance.MyPlayerData.MyPlayerInventory.GetOverDriveMaterial(_character.CharacterRarity, eCharacterColors.TRANSPERENT);

				// When the player owns none of the material, the row gets an ItemInfo built from
				// the category, rarity and colour, so the item still shows. count advances even if
				// no row is returned.
				getCurrentObject = GetItemObject(count);
				
				if (getCurrentObject != null)
					if (getOverDriveMat != null)
						getCurrentObject.EnableItem(_character, getOverDriveMat);
					else
						getCurrentObject.EnableItem(_character, new ItemInfo(eItemCategory.OVERDRIVE_MATERIAL, (int)_character.CharacterRarity, 0, 0, 0));
				
				count++;
			}

			if (GameManager.Instance.MyWareHouse.ODMatCollection.GetOverDriveMaterialCopy(_character.CharacterRarity, _character.CharacterColor) != null)
			{
				OwnedOverDriveMaterial getOverDriveMat = GameManager.Instance.MyPlayerData.MyPlayerInventory.GetOverDriveMaterial(_character.CharacterRarity, _character.CharacterColor);

				getCurrentObject = GetItemObject(count);

				if (getCurrentObject != null)
					if (getOverDriveMat != null)
						getCurrentObject.EnableItem(_character, getOverDriveMat);
					else
						getCurrentObject.EnableItem(_character, new ItemInfo(eItemCategory.OVERDRIVE_MATERIAL, (int)_character.CharacterRarity, (int)_character.CharacterColor, 0, 0));
				
				count++;
			}

		
			// Example: a male character with all four materials defined fills four slots, and the
			// pool grows from three to four rows.
			if ((_character.m_IsMale) && GameManager.Instance.MyWareHouse.SmashingSkillsCollection.GetSmashingSkillsCopy(_character.CharacterRarity, _character.CharacterColor) != null)
			{
				OwnedSmashingSkillMaterial getSmashingSkillMat = GameManager.Instance.MyPlayerData.MyPlayerInventory.GetSmashingSkillsMaterial(_character.CharacterRarity, _character.CharacterColor);

				getCurrentObject = GetItemObject(count);
				
				if (getCurrentObject != null)
					if (getSmashingSkillMat != null)
						getCurrentObject.EnableItem(_character, getSmashingSkillMat);
					else
						getCurrentObject.EnableItem(_character, new ItemInfo(eItemCategory.SKILL_MATERIAL_SMASH, (int)_character.CharacterRarity, (int)_character.CharacterColor, 0, 0));
				
				count++;
			}

			if (GameManager.Instance.MyWareHouse.StealSkillsCollection.GetStealSkillsCopy(_character.CharacterRarity, _character.CharacterColor) != null)
			{
				OwnedStealSkillMaterial getStealSkillMat = GameManager.Instance.MyPlayerData.MyPlayerInventory.GetStealSkillMaterial(_character.CharacterRarity, _character.CharacterColor);

				getCurrentObject = GetItemObject(count);
				
				if (getCurrentObject != null)
					if (getStealSkillMat != null)
						getCurrentObject.EnableItem(_character, getStealSkillMat);
					else
						getCurrentObject.EnableItem(_character, new ItemInfo(eItemCategory.SKILL_MATERIAL_STEAL, (int)_character.CharacterRarity, (int)_character.CharacterColor, 0, 0));
				
				count++;
			}
		}

		for (i = count; i < itemObjects.Count; i++)
		{
			itemObjects[i].DisableItem();
		}

		gridItems.enabled = true;
		gridItems.Reposition();

		scrollItems.ResetPosition();

		// The empty label also appears for unowned characters, because nothing is listed for them.
		labelItemsEmpty.enabled = (count == 0);
	}

	private PanelMenuSquadInfoItemObject GetItemObject(int index)
	{
		if (index > -1 && index < itemObjects.Count)
		{
			return itemObjects[index];
		}

		var loadItemObject = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuSquadInfoItemObject");
		var getItemObject = NGUITools.AddChild(gridItems.gameObject, loadItemObject);
		PanelMenuSquadInfoItemObject itemObject = null;

		getItemObject.name = index + "_Item";
		itemObject = getItemObject.GetComponent<PanelMenuSquadInfoItemObject>();

		itemObjects.Add(itemObject);
		return itemObject;
	}

	/// <summary>
	/// Creates the starting outfit rows. GetOutfitObject adds more when the warehouse has more
	/// outfits.
	/// </summary>
	private void InitOutfits()
	{
		int i;
		int count = INIT_OUTFITS;

		GameObject getOutfitObject = null;
		GameObject loadOutfitOverdriveObject = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuSquadInfoOutfitObject");

		PanelMenuSquadInfoOutfitObject outfitObject = null;
		outfitObjects = new List<PanelMenuSquadInfoOutfitObject>();

		for (i = 0; i < count; i++)
		{
			getOutfitObject = NGUITools.AddChild(gridOutfits.gameObject, loadOutfitOverdriveObject);
			getOutfitObject.name = i + "_Outfit";
			outfitObject = getOutfitObject.GetComponent<PanelMenuSquadInfoOutfitObject>();
			outfitObject.DisableOutfit();
			outfitObjects.Add(outfitObject);
		}
	}

	/// <summary>
	/// Row 0 is always the default outfit, with no outfit data and never locked, followed by each
	/// warehouse outfit for this character type and rarity. Example: two outfits give three rows.
	/// </summary>
	private void RefreshOutfits()
	{
		int i;
		int count = 0;

		PanelMenuSquadInfoOutfitObject getCurrentObject = null;

		var currentPrefab = _character.GetCharacterPrefab(false);

		// The default row counts as applied when no outfit is set, and as active when the
		// previewed prefab is the character's base prefab.
		GetOutfitObject(count).EnableOutfit(_character, null, _character.m_eAppliedOutFit == eCharOutFitIDs.None, false, outfitActive == currentPrefab);
		count++;

		var outfits = GameManager.Instance.MyWareHouse.CharOutFits.GetCharOutfitsFor(_character.m_IsActualChar, _character.CharacterRarity);

		for (i = 0; i < outfits.Count; i++)
		{
			getCurrentObject = GetOutfitObject(count);
			// An outfit row is locked unless the character is owned and the inventory holds at
			// least one copy of that outfit.
			getCurrentObject.EnableOutfit(_character, outfits[i], _character.m_eAppliedOutFit == outfits[i].m_eOutFitID, _characterOwned && GameManager.Instance.MyPlayerData.MyPlayerInventory.GetOwnedCharOutfitCount(outfits[i].m_eOutFitID) > 0 ? false : true, outfitActive == outfits[i].m_strPrefabName);
			count++;
		}

		for (i = count; i < outfitObjects.Count; i++)
		{
			outfitObjects[i].DisableOutfit();
		}

		gridOutfits.enabled = true;
		gridOutfits.Reposition();

		scrollOutfits.ResetPosition();
	}

	/// <summary>
	/// Same pooling pattern as GetLevelUpObject, for outfit rows.
	/// </summary>
	private PanelMenuSquadInfoOutfitObject GetOutfitObject(int index)
	{
		if (index > -1 && index < outfitObjects.Count)
		{
			return outfitObjects[index];
		}

		var loadOutfitObject = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuSquadInfoOutfitObject");
		var getOutfitObject = NGUITools.AddChild(gridOutfits.gameObject, loadOutfitObject);
		PanelMenuSquadInfoOutfitObject outfitObject;

		getOutfitObject.name = index + "_Outfit";
		outfitObject = getOutfitObject.GetComponent<PanelMenuSquadInfoOutfitObject>();

		outfitObjects.Add(outfitObject);
		return outfitObject;
	}

	#endregion Refreshers

	#region Callbacks

	/// <summary>
	/// The tab index is cast straight to eSquadDetailsState, so the label order in GetSubNavigation
	/// must follow the enum values. The method returns whether the state is now the one asked for.
	/// </summary>
	private bool OnAttemptSubNavigation(int index)
	{
		eSquadDetailsState state = (eSquadDetailsState)index;

		State = state;

		return _state == state;
	}

	/// <summary>
	/// Tab labels in tab order: upgrade, items, outfits.
	/// </summary>
	private static List<string> GetSubNavigation()
	{
		return new List<string>(new[]
			{
				ScriptLocalization.Get("k_SQUAD_NAV_UPGRADE"),
				ScriptLocalization.Get("k_SQUAD_NAV_ITEMS"),
				ScriptLocalization.Get("k_SQUAD_NAV_OUTFITS"),
			}
		);
	}

	private void OnUnitPreview(MenuCharacterBase charBase)
	{
		characterBase = charBase;
	}

	/// <summary>
	/// Toggles a selectable row and moves its XP into or out of the running total. If the total
	/// reaches the XP needed to get from now to the current rank's max level, a popup appears;
	/// otherwise the unselected rows are made selectable again.
	/// </summary>
	private void OnLevelUpItemSelect(int index)
	{
		if (index > -1 && index < upgradeObjects.Count)
		{
			if (upgradeObjects[index].Selectable)
			{
				upgradeObjects[index].SelectUpgrade(!upgradeObjects[index].Selected);

				if (upgradeObjects[index].Selected)
				{
					upgradeExperience += upgradeObjects[index].XP;
				}
				else
				{
					upgradeExperience -= upgradeObjects[index].XP;
				}

				// Example: 1000 XP is needed to reach the rank's max level, and selections of 600
				// and 500 make 1100, so the popup opens and its handler locks the other rows.
				if (upgradeExperience >= _character.GetRequiredXPToLevelFromCurrent(_character.CharRankList[(int)_character.CurrentRank].MaxLevel))
				{
					PanelPopupOk popUp = PopupManager.GetInstance.ActivatePopUp<PanelPopupOk>("PanelPopupOk", "Notification", PopUpHandleMaxProjLvlReached);
					popUp.ShowPopup(ScriptLocalization.Get("k_HEADER_MAX_PROJ_LVLUP"), ScriptLocalization.Get("k_MSG_MAX_PROJ_LVLUP"), ScriptLocalization.Get("k_BUTTON_OK"), true);
				}
				else
				{
					EnableDisableNonSelected(true);
				}
			}
		}

		// Runs even for an index out of range, and rebuilds upgradeExperience from the selected
		// rows.
		RefreshUpgradeProjected(false);
	}

	private void OnLevelUpItemRefresh()
	{
		RefreshLevelUp();
	}

	private void OnRankUpItemRefresh()
	{
		RefreshRankUp();
		RefreshUpgradeProjected(false);
	}

	private void OnItemsRefresh()
	{
		RefreshItems();
	}

	/// <summary>
	/// Changes only the rows that are not selected, so the current selection always stays in place.
	/// </summary>
	private void EnableDisableNonSelected(bool a_enable)
	{
		for (int i = 0; i < upgradeObjects.Count; i++)
		{
			if (!upgradeObjects[i].Selected)
			{
				upgradeObjects[i].EnableDisableUpgradeSelection(a_enable);
			}
		}
	}

	/// <summary>
	/// Closes the notice and locks every unselected row, so no more XP can be added beyond the
	/// rank's max level.
	/// </summary>
	private void PopUpHandleMaxProjLvlReached(string tag, PopupButtonClick button, object typeobj)
	{
		PopUpBase popup = (PopUpBase)typeobj;

		popup.ClosePopup();
		EnableDisableNonSelected(false);
	}

	/// <summary>
	/// Ignored during a transition or for an unowned character. It looks up how many of the
	/// material the player holds (the colour comes from Subtype2) and opens the use popup.
	/// Categories other than the three material types are ignored.
	/// </summary>
	private void OnItemSelect(ItemInfo info)
	{
		if (InTransition || !_characterOwned)
			return;

		int count = 0;

		switch (info.Item)
		{
			case eItemCategory.OVERDRIVE_MATERIAL: count = GameManager.Instance.MyPlayerData.MyPlayerInventory.GetOwnedOverDriveMaterialCount(_character.CharacterRarity, (eCharacterColors)info.Subtype2); break;
			case eItemCategory.SKILL_MATERIAL_SMASH: count = GameManager.Instance.MyPlayerData.MyPlayerInventory.GetOwnedSmashingSkillsMaterialCount(_character.CharacterRarity, (eCharacterColors)info.Subtype2); break;
			case eItemCategory.SKILL_MATERIAL_STEAL: count = GameManager.Instance.MyPlayerData.MyPlayerInventory.GetOwnedStealSkillsMaterialCount(_character.CharacterRarity, (eCharacterColors)info.Subtype2); break;
			default: return;
		}

		PopupManager.GetInstance.ActivatePopUp<PanelPopupItemUse>("PanelPopupItemUse", string.Empty, null)
			.ShowPopup(info, _character, count, OnPopupItemUse);
	}

	/// <summary>
	/// Runs when the player confirms use. It re-reads the material from the inventory using
	/// Subtype1 as rarity and Subtype2 as colour. If the material is missing, at zero quantity, or
	/// the character is not owned, it returns before anything is consumed or saved.
	/// </summary>
	private void OnPopupItemUse(ItemInfo item)
	{
		COwnedCharacter characterOwned = GameManager.Instance.MyPlayerData.GetOwnedCharacter(_character.CharNameEnum, _character.CharacterRarity);

		if (characterOwned == null || characterOwned.Character == null)
			return;

		switch (item.Item)
		{
			case eItemCategory.OVERDRIVE_MATERIAL:
				{
					OwnedOverDriveMaterial odItem = GameManager.Instance.MyPlayerData.MyPlayerInventory.GetOverDriveMaterial((eRarity)item.Subtype1, (eCharacterColors)item.Subtype2);
					if (odItem == null || odItem.m_quantity < 1)
						return;

					// The level-up panel is prepared before the material is consumed and applied
					// to the character.
					panelInfo.panelLevelUp.SetLevelUp(_character, false, true);

					odItem.ConsumeQuantity(1);
					characterOwned.ApplyOverDriveMatOnOwnedChar(odItem.m_OverDriveMaterial);
					// Keeps the preview and projection alive while panelInfo runs the overdrive
					// sequence.
					stateLevelUp = true;

					panelInfo.AttemptOverdrive(_character);

					if (RGGameOfWhalesManager.IsGameOfWhalesEnable)
					{
						RGGameOfWhalesManager.Converting("shop", _character.m_eNames + "_" + _character.CharacterRarity + "_Overdrive_No", (int)_character.OverDriveLevel, Utility.GetProductId(eItemCategory.OVERDRIVE_MATERIAL, (int)odItem.m_OverDriveMaterial.m_eRarity, (int)odItem.m_OverDriveMaterial.m_eWrestlerCat), -1);
					}
					RGA.OnCharacter_Overdrive_Item(_character, odItem.m_OverDriveMaterial.m_eRarity.ToString() + "|" + odItem.m_OverDriveMaterial.m_eWrestlerCat.ToString());
				}
				break;
			case eItemCategory.SKILL_MATERIAL_SMASH:
				{
					OwnedSmashingSkillMaterial smashItem = GameManager.Instance.MyPlayerData.MyPlayerInventory.GetSmashingSkillsMaterial((eRarity)item.Subtype1, (eCharacterColors)item.Subtype2);
					if (smashItem == null || smashItem.m_quantity < 1)
						return;

					smashItem.ConsumeQuantity(1);
					characterOwned.ApplySmashingSkillOnOwnedChar(smashItem.m_SmashingSkillMaterial);
					stateLevelUp = true;

					// The first smash skill applied (count 1) uses the "unlocked" text; later ones
					// use the "upgraded" text. GetSmashMove supplies the move name.
					panelInfo.AttemptUnlock(ScriptLocalization.Get(characterOwned.Character.m_iCountAppliedSmashSkill == 1 ? "k_POP_ITEMUSE_UNLOCKED_M" : "k_POP_ITEMUSE_UPGRADED_M"), GetSmashMove(_character), "SpecialHold");
					if (RGGameOfWhalesManager.IsGameOfWhalesEnable)
					{
						RGGameOfWhalesManager.Converting("shop", _character.m_eNames + "_" + _character.CharacterRarity + "_SmashSkill_No", _character.m_iCountAppliedSmashSkill, Utility.GetProductId(eItemCategory.SKILL_MATERIAL_SMASH, (int)smashItem.m_SmashingSkillMaterial.m_eRarity, (int)smashItem.m_SmashingSkillMaterial.m_eWrestlerCat), -1);
					}
					RGA.OnCharacter_Skill_Item(_character, smashItem.m_SmashingSkillMaterial.m_eRarity.ToString() + "|" + smashItem.m_SmashingSkillMaterial.m_eWrestlerCat.ToString());
				}
				break;
			case eItemCategory.SKILL_MATERIAL_STEAL:
				{
					OwnedStealSkillMaterial stealItem = GameManager.Instance.MyPlayerData.MyPlayerInventory.GetStealSkillMaterial((eRarity)item.Subtype1, (eCharacterColors)item.Subtype2);
					if (stealItem == null || stealItem.m_quantity < 1)
						return;

					stealItem.ConsumeQuantity(1);
					characterOwned.ApplyStealSkillOnOwnedCharacter(stealItem.m_StealSkillMaterial);
					stateLevelUp = true;

					// The same first-or-later choice as for smash skills, using the steal-skill
					// counter.
					panelInfo.AttemptUnlock(ScriptLocalization.Get(characterOwned.Character.m_iCountAppliedStealSkill == 1 ? "k_POP_ITEMUSE_UNLOCKED_S" : "k_POP_ITEMUSE_UPGRADED_S"), ScriptLocalization.Get("k_POP_ITEMUSE_UNLOCKED_STEAL"), "SpecialSteal");
					if (RGGameOfWhalesManager.IsGameOfWhalesEnable)
					{
						RGGameOfWhalesManager.Converting("shop", _character.m_eNames + "_" + _character.CharacterRarity + "_StealSkill_No", _character.m_iCountAppliedStealSkill, Utility.GetProductId(eItemCategory.SKILL_MATERIAL_STEAL, (int)stealItem.m_StealSkillMaterial.m_eRarity, (int)stealItem.m_StealSkillMaterial.m_eWrestlerCat), -1);
					}
				}
				break;
			default:
				return;
		}

		// Reached only after one material has been used, so the inventory change and the character
		// change are saved together.
		GameManager.Instance.MySaveData.Save();
	}

	/// <summary>
	/// Returns the localized name of the first card flagged as a loop-damage move in the
	/// character's deck, or an empty string if there is no deck or no such card.
	/// </summary>
	private static string GetSmashMove(CharacterDetails details)
	{
		Deck currentDeck = GameManager.Instance.MyWareHouse.MyDeckCollection.GetDeckForKey(details);

		if (currentDeck == null)
			return string.Empty;

		foreach (var card in currentDeck.m_cardDict)
			if (card.Value.m_loopDamageMove)
				return card.Value.GetLocalizedCardName();

		return string.Empty;
	}

	/// <summary>
	/// Opens a popup for an outfit. An ID with no outfit data uses the default text and icon with a
	/// count of 1, so it is never shown as locked. An outfit with no icon shows "None", and an
	/// unowned character's outfit count is 0.
	/// </summary>
	private void OnOutfitSelect(eCharOutFitIDs outfitID)
	{
		if (InTransition)
			return;

		string meshPath = _character.GetCharacterPrefab(false);
		string outfitName = ScriptLocalization.Get("k_SQUAD_OUTFITS_DEFAULT");
		string outfitDesc = ScriptLocalization.Get("k_SQUAD_OUTFITS_DEFAULT_INFO");
		string outfitIcon = _character.GetCharacterIcon(false);
		int outfitCount = 1;

		CharOutfit outfit = GameManager.Instance.MyWareHouse.CharOutFits.GetCharOutfitbyID(outfitID, false);

		if (outfit != null)
		{
			meshPath = outfit.m_strPrefabName;
			outfitName = ScriptLocalization.Get(outfit.m_strOutfitName);
			outfitDesc = ScriptLocalization.Get(outfit.m_strOutfitDesc);
			outfitIcon = !string.IsNullOrEmpty(outfit.m_strIcon) ? outfit.m_strIcon : "None";
			outfitCount = (_characterOwned ? GameManager.Instance.MyPlayerData.MyPlayerInventory.GetOwnedCharOutfitCount(outfitID) : 0);
		}

		PopupManager.GetInstance.ActivatePopUp<PanelPopupOutfitUse>("PanelPopupOutfitUse", string.Empty,
			delegate (string tag, PopupButtonClick button, object obj)
			{
				if (button == PopupButtonClick.LeftButtonClick)
				{
					RGA.Outfit_Action(_character, outfit);
				}
				else if (button == PopupButtonClick.RightButtonClick)
				{
					RGA.Outfit_Action(_character, outfit, true);
				}

				// With no prefab to show, the popup closes on any button except close, and nothing
				// is previewed.
				if (string.IsNullOrEmpty(meshPath))
				{
					if (button != PopupButtonClick.CloseButtonClick)
					{
						(obj as PopUpBase).ClosePopup(false);
					}
				}
				else
				{
					switch (button)
					{
						case PopupButtonClick.RightButtonClick:
						case PopupButtonClick.LeftButtonClick:
							// Only the right button applies the outfit, and only for an owner.
							// Both buttons switch the preview, rebuild the rows and load the
							// outfit onto the 3D model.
							if (button == PopupButtonClick.RightButtonClick && _characterOwned)
							{
								_character.SetOutfit(outfit);
							}
							outfitActive = meshPath;
							RefreshOutfits();
							MenuManager.OnUnitOutfitPreviewEvent(_character.Info, meshPath, OnUnitPreview);
							break;
					}
					(obj as PopUpBase).ClosePopup(false);
				}
			}
		).ShowPopup(outfitName, outfitDesc, outfitIcon, _character.m_eAppliedOutFit == outfitID, outfitCount <= 0);
	}

	/// <summary>
	/// Shows the overdrive explanation, with the overdrive percentage from the game variables
	/// filled into the localized text.
	/// </summary>
	private void OnButton_OverDriveInfo()
	{
		if (InTransition)
			return;

		PanelPopupOk popUp = PopupManager.GetInstance.ActivatePopUp<PanelPopupOk>("PanelPopupOk", "OverDriveInfo", OnOverdrivePopUpButtonClicked);
		popUp.ShowPopup(ScriptLocalization.Get("k_OVERDRIVE_INFO_HEADER"), string.Format(ScriptLocalization.Get("k_OVERDRIVE_INFO_TEXT"), GameManager.Instance.m_gameVariables.CharData.OVERDRIVE_LEVEL_PERCENT), ScriptLocalization.Get("k_BUTTON_OK"), true);
	}

	/// <summary>
	/// Closes the popup on any button except close.
	/// </summary>
	private void OnOverdrivePopUpButtonClicked(string tag, PopupButtonClick button, object typeobj)
	{
		PopUpBase popup = (PopUpBase)typeobj;

		if (button != PopupButtonClick.CloseButtonClick)
		{
			popup.ClosePopup();
		}
	}

	/// <summary>
	/// Spends cash for the pending upgrade. It does nothing during a transition, with no character,
	/// or at zero cost. The inventory changes are passed as product id mapped to a negative
	/// quantity.
	/// </summary>
	private void OnButton_Upgrade()
	{
		if (InTransition)
			return;

		if (_character == null)
			return;

		if (upgradeCost == 0)
			return;

		if (upgradeRank)
		{
			// Rank-up goes ahead only if the requirements pass again at the moment of the click.
			// Each requirement maps to its material's product id and minus its quantity.
			if (_character.CheckCharacterRankUp())
			{
				Dictionary<string, long> rankUpDictionary = _character.CharRankList[(int)_character.CurrentRank].RankUpReq.ToDictionary(x => Utility.GetProductId(eItemCategory.CHAR_RANKUP_MATERIAL,
																									(int)x.m_tier, (int)Utility.GetRankUpMatFromTrainingType(x.m_TrnType, _character))
																									, n => -(long)(int)n.Quantity);
				NorneRex.m_WcInstance.SpendMoney(NorneRex.eCurrency.Cash, upgradeCost, _character.m_eNames + "_" + _character.CharacterRarity + "_RankUp_" + ((int)_character.ProjectedRank + 1),
					1, OnAttemptRankUp, rankUpDictionary);
			}
		}
		else
		{
			// Selected rows are grouped by tier and colour. Example: two rows sharing a tier and
			// colour and one row of another give {firstId: -2, secondId: -1}.
			if (upgradeExperience > 0)
			{
                var consumableItemDictionary = upgradeObjects.Where(obj => obj.Selected).GroupBy( c => Utility.GetProductId(eItemCategory.CHAR_LEVELUP_MATERIAL,
                                                                                                        (int)c.LevelMat.m_LevelUpMaterial.m_tier, (int)c.LevelMat.m_LevelUpMaterial.m_color ) )
                                                                         .Select(c => new { Key = c.Key, total = -(long)c.Count() } ) 
                                                                         .ToDictionary(itm => itm.Key, itm => itm.total);


                NorneRex.m_WcInstance.SpendMoney(NorneRex.eCurrency.Cash, upgradeCost, _character.m_eNames + "_" + _character.CharacterRarity + "_LevelUp_" + ((int)_character.ProjectedLevel + 1),
					1, OnAttemptLevelUp, consumableItemDictionary);
			}
		}
	}

	/// <summary>
	/// Plays a rewarded video. On a successful request that releases the reward, it adds param_1
	/// tier-1 colourless materials, logs each one, saves and reports. The rows are refreshed and
	/// the sound and particles played whatever the outcome.
	/// </summary>
	private void OnButton_Free()
	{
		if (InTransition)
			return;

		RGAdSupportManager.ShowVideoRewardAd("FreeUpgrade", (AdRequestInfo callBackObj) =>
		{
			RGAdSupportManager.ResumeAudio();

			if (callBackObj.IsRequestSuccessfull && callBackObj.ShouldReleaseReward)
			{
				var freeUpgradeMon = AdMonetizationVariables.Instance.GetAdMonetizationItem("FreeUpgrade");
				for (int i = 0; i < freeUpgradeMon.param_1; i++)
				{
					GameManager.Instance.MyPlayerData.MyPlayerInventory.AddLevelUpMaterial(eTierType.TIER_1, eCharacterColors.TRANSPERENT);
					if (RGGameOfWhalesManager.IsGameOfWhalesEnable)
					{
						RGGameOfWhalesManager.Converting("shop", Utility.GetProductId(eItemCategory.CHAR_LEVELUP_MATERIAL, 1, 0), 1, "REWARD_AD", -1);
					}
				}
				GameManager.Instance.MySaveData.Save();
				RGA.On_Ad_Clicked(eItemCategory.CHAR_LEVELUP_MATERIAL.ToString(), new RewardItem(eItemCategory.CHAR_LEVELUP_MATERIAL, 1, 0, (int)freeUpgradeMon.param_1));
			}

			RefreshLevelUp();

			if (AudioManager.Instance != null)
			{
				AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Upgrade_Level", false);
			}

			if (vfxFree != null)
			{
				vfxFree.PlayParticle();
			}
		});
	}

	/// <summary>
	/// Runs after the rank-up payment. It is ignored during a transition or on failure.
	/// CheckAndUpgradeCharacterRank performs the rank change; only if it succeeds are the
	/// analytics, progression and panelInfo sequence run.
	/// </summary>
	private void OnAttemptRankUp(bool success)
	{
		if (InTransition)
			return;

		if (success)
		{
			panelInfo.panelLevelUp.SetLevelUp(_character, true);

			if (_character.CharacterRarity > eRarity.COMMON)
			{
				panelInfo.panelUnlock.SetUnlock(ScriptLocalization.Get("k_RANK_UP"), ScriptLocalization.Get("k_SQUAD_ABILITY_UPGRADE"), "IconAbilities", 1.1f);
			}

			if (_character.CheckAndUpgradeCharacterRank())
			{
				// Adds up the requirement quantities of the rank that is current after the
				// upgrade, for the analytics call.
				int mattsCount = 0;
				for (int i = 0; i < _character.CharRankList[(int)_character.CurrentRank].RankUpReq.Count; i++)
				{
					mattsCount += (int)_character.CharRankList[(int)_character.CurrentRank].RankUpReq[i].Quantity;
				}

				RGA.OnSuperstars_Info(_character, "RankUp");
				RGA.OnSuperStarUpgrade(_character, true, 0, mattsCount, NorneRex.eCurrency.Cash, upgradeCost, 0, string.Empty);
				ManageUpgradeRGA();

				GameManager.Instance.UpdateProgression(eItemCategory.MAX,(int)eRarity.COMMON, 1f);

				stateLevelUp = true;
				panelInfo.AttemptRankUp(_character, upgradeCost);
			}
		}
	}

	/// <summary>
	/// Raises the character directly: one more level, or, at the rank's max level, the next rank at
	/// level 0. At the final rank's max level the level and rank stay as they are. It then
	/// recalculates stats, redraws, and fires the maxed-out achievement on the last level of the
	/// last rank.
	/// </summary>
	private void OnButton_Cheat()
	{
		if (_character.CurrentLevel == _character.CharRankList[(int)_character.CurrentRank].MaxLevel)
		{
			if (_character.CurrentRank < _character.CharRankList.Count - 1)
			{
				_character.CurrentRank++;
				_character.CurrentLevel = 0;
				_character.ProjectedLevel = 0;
				_character.ProjectedRank = _character.CurrentRank;
			}
		}
		else
		{
			_character.CurrentLevel++;
			_character.ProjectedLevel = _character.CurrentLevel;
		}

		_character.CalculateCharStatsForCurrentRankLevel(true, 0);
		_character.CalculateProjectedCharStats((int)_character.CurrentRank, (int)_character.ProjectedLevel);
		RefreshCharacter();

		if (GameManager.Instance.AchivementManager.m_OnCharMaxedOut != null)
		{
			if (_character.CurrentRank == _character.CharRankList.Count - 1 && _character.CurrentLevel == _character.CharRankList[(int)_character.CurrentRank].LevelList.Count - 1)
			{
				GameManager.Instance.AchivementManager.m_OnCharMaxedOut(_character);
			}
		}

		ManageUpgradeRGA();
	}

	/// <summary>
	/// Runs after the level-up payment. StopAllCoroutines also stops any tally still running before
	/// the sequence starts again.
	/// </summary>
	private void OnAttemptLevelUp(bool success)
	{
		if (success)
		{
			StopAllCoroutines();
			StartCoroutine("DelayedAttemptLevelUp");
		}
	}

	/// <summary>
	/// Animates a paid level-up. It blocks input, consumes the selected materials, shows the
	/// pre-upgrade stats, then applies the XP and flies the selected rows into the XP bar while the
	/// bar counts up. The old level and XP are captured first so the tally can start from them.
	/// </summary>
	private IEnumerator DelayedAttemptLevelUp()
	{
		UIManager.Instance.ShowBlocker();

		int level = _character.CurrentLevel;
		int xp = _character.CurrentXp;

		if (playLevelUp)
		{
			panelInfo.panelLevelUp.SetLevelUp(_character);
		}
		stateLevelUp = playLevelUp;

		// Consume mats
		List<OwnedLevelUpMaterial> selectedMats = new List<OwnedLevelUpMaterial>();

		// Unselected rows are turned off so that only the consumed materials stay visible during
		// the animation.
		for (int i = 0; i < upgradeObjects.Count; i++)
		{
			if (upgradeObjects[i].Selected)
			{
				selectedMats.Add(upgradeObjects[i].LevelMat);
			}
			else
			{
				upgradeObjects[i].DisableUpgrade();
			}
		}

		GameManager.Instance.MyPlayerData.MyPlayerInventory.ConsumeLevelUpMaterials(selectedMats);

		// Show
		string htmlText = (_character.CharacterRarity != eRarity.COMMON && _character.OverDriveLevel > 0) ? CharacterDetails.ColorHTMLOverDriveText : "[-]";
		// Read before UpgradeLevel, so the labels below show the character's stats before the XP
		// is applied.
		float maxExperience = (int)_character.CharRankList[(int)_character.CurrentRank].LevelList[(int)_character.CurrentLevel].UpgradeXp;
		labelLevel.text = ((level + 1) + " / " + _character.CharRankList[(int)_character.CurrentRank].LevelList.Count);
		labelRating.text = htmlText + Mathf.CeilToInt(_character.CharRating);
		labelHealth.text = htmlText + Mathf.CeilToInt(_character.Health);
		labelFight.text = htmlText + Mathf.CeilToInt(_character.Damage);
		labelLevel.text = (_character.CurrentLevel + 1) + " / " + _character.CharRankList[(int)_character.CurrentRank].LevelList.Count;
		labelExperience.text = _character.CurrentXp + " / " + maxExperience;
		barExperience.Set(_character.CurrentXp / maxExperience, false);
		barExperienceProj.Set(0f, false);
		objExperienceUp.SetActive(false);

		// After this call, CurrentLevel and CurrentXp hold the new values that are passed to the
		// tally as its end point.
		_character.UpgradeLevel(upgradeExperience);

		yield return new WaitForEndOfFrame();

		if (TutorialManager.Tutorial == eTutorial.UPGRADE_1)
		{
			string itemIdentifier = eCharacterColors.TRANSPERENT.ToString() + "|" + eTierType.TIER_1.ToString() + "|1";
			RGA.On_FTUE_Upgrade_LevelUp("Superstars_Upgrade", "Level_Up", itemIdentifier, upgradeCost);
		}

		RGA.OnSuperstars_Info(_character, "LevelUp");
		RGA.OnSuperStarUpgrade(_character, false, selectedMats.Count, 0, NorneRex.eCurrency.Cash, upgradeCost, upgradeExperience, string.Empty);
		GameManager.Instance.UpdateProgression(eItemCategory.MAX,(int)eRarity.COMMON, 0.5f);

		if (GameManager.Instance.AchivementManager.m_OnCharMaxedOut != null)
		{
			if (_character.CurrentRank == _character.CharRankList.Count - 1 && _character.CurrentLevel == _character.CharRankList[(int)_character.CurrentRank].LevelList.Count - 1)
			{
				GameManager.Instance.AchivementManager.m_OnCharMaxedOut(_character);
			}
		}

		yield return new WaitForSeconds(0.25f);

		gridLevelUp.enabled = true;
		gridLevelUp.Reposition();
		scrollLevelUp.ResetPosition();
		scrollLevelUp.SetDragAmount(0f, 0f, true);

		panelLevelUp.cachedGameObject.SetActive(true);
		Vector3 targetPos = barExperience.transform.position;
		Vector3 targetScale = Vector3.one * 0.15f;

		List<PanelMenuSquadInfoUpgradeObject> selectedObjects = upgradeObjects.FindAll(x => x.Selected);

		// Tally duration grows with the selection. Example: 4 selected rows give 0.25 + 0.05*4 =
		// 0.45 seconds after the tally's own half-second pause.
		StartCoroutine(DelayedTallyLevelUp(level, _character.CurrentLevel, xp, _character.CurrentXp, (0.25f + 0.05f * selectedObjects.Count)));

		if (selectedObjects.Count > 0)
		{
			// Rows fly in order of their list index, one every 0.05 seconds, each shrinking to
			// 0.15 scale over 0.5 seconds toward the XP bar.
			selectedObjects = selectedObjects.OrderBy(x => x.Index).ToList();
		}

		for (int i = 0; i < selectedObjects.Count; i++)
		{
			// Each row moves under the overlay panel so it draws above the grid while it flies.
			// MarkParentAsChanged tells NGUI to update it for the new parent.
			selectedObjects[i].transform.parent = panelLevelUp.cachedTransform;
			NGUITools.MarkParentAsChanged(selectedObjects[i].gameObject);

			selectedObjects[i].ClaimUpgrade(targetPos, targetScale, 0.5f, OnTallyLevelUp);
			yield return (new WaitForSeconds(0.05f));

			// The grid is laid out again at indexes 0, maxPerLine, 2*maxPerLine and so on, as rows
			// leave it.
			if (i % gridLevelUp.maxPerLine == 0)
			{
				gridLevelUp.Reposition();
			}
		}

		// Waits until DelayedTallyLevelUp clears tallyLevelUp before the rows go back to the grid.
		while (tallyLevelUp)
			yield return 0;

		for (int i = 0; i < selectedObjects.Count; i++)
		{
			selectedObjects[i].transform.parent = gridLevelUp.transform;
			NGUITools.MarkParentAsChanged(selectedObjects[i].gameObject);

			selectedObjects[i].ResetUpgrade();
		}

		panelLevelUp.cachedGameObject.SetActive(false);

		// On a level change, panelInfo takes over the next step. Otherwise everything here is
		// refreshed and the input blocker is removed.
		if (playLevelUp)
		{
			panelInfo.AttemptLevelUp(_character);
		}
		else
		{
			RefreshLevelUp();
			RefreshCharacter();
			RefreshUpgradeProjected(false);
			UIManager.Instance.HideBlocker();
		}

		if (TutorialManager.Active)
		{
			UIManager.Instance.HideBlocker();
		}
	}

	/// <summary>
	/// Passed to ClaimUpgrade for each flying row. It triggers haptic feedback and plays the
	/// level-up particles.
	/// </summary>
	private void OnTallyLevelUp()
	{
		iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.Failure);
		vfxLevelUp.PlayParticle();
	}

	/// <summary>
	/// Counts the XP text and bar up from the old XP. If the level rose, it fills to that old
	/// level's cap; otherwise it stops at the new XP. The step is chosen so the climb takes about
	/// `time` seconds after a half-second pause.
	/// </summary>
	private IEnumerator DelayedTallyLevelUp(int level, int levelNew, int xp, int xpNew, float time)
	{
		float xpMax = (int)_character.CharRankList[(int)_character.CurrentRank].LevelList[level].UpgradeXp;
		float xpTarget = (level < levelNew) ? xpMax : xpNew;
		float xpDisplay = xp;
		// Example: XP 200 rising to 500 in the same level, with a cap of 1000 and a time of 0.45,
		// gives a step of about 667 per second. If the target is not above the start, the loop is
		// skipped.
		float step = (xpTarget - xpDisplay) / time;

		xpDisplay = xp;

		tallyLevelUp = true;
		yield return new WaitForSeconds(0.5f);
		while (xpDisplay < xpTarget)
		{
			float dt = Time.deltaTime;
			xpDisplay += step * dt;

			labelExperience.text = (Mathf.CeilToInt(xpDisplay) + " / " + Mathf.CeilToInt(xpMax));
			barExperience.Set(xpDisplay / xpMax, false);
			yield return 0;
		}
		// Sets the exact target at the end, because the last frame's step can overshoot it.
		labelExperience.text = (Mathf.CeilToInt(xpTarget) + " / " + Mathf.CeilToInt(xpMax));
		barExperience.Set(xpTarget / xpMax, false);
		tallyLevelUp = false;
	}

	/// <summary>
	/// Press and release turn the preview model's auto-rotation off and on, and dragging rotates it
	/// by hand. Nothing happens until OnUnitPreview has supplied a model.
	/// </summary>
	private void OnPress_Unit()
	{
		if (characterBase != null)
		{
			characterBase.EnableRotation(false);
		}
	}

	private void OnRelease_Unit()
	{
		if (characterBase != null)
		{
			characterBase.EnableRotation(true);
		}
	}

	private void OnDrag_Unit(Vector2 drag)
	{
		if (characterBase != null)
		{
			characterBase.SetRotation(drag);
		}
	}

	/// <summary>
	/// The Synergy, Abilities and Moves buttons each open a popup for the current character and
	/// report which one was opened. They do nothing when no character is set.
	/// </summary>
	private void OnButton_Synergy()
	{
		if (_character == null)
			return;

		var popUp = PopupManager.GetInstance.ActivatePopUp<PanelPopupSynergy>("PanelPopupSynergy");
		popUp.ShowPopup(_character);
		RGA.OnSuperstars_Info(_character, "Synergy");
	}

	private void OnButton_Abilities()
	{
		if (_character == null)
			return;

		var popUp = PopupManager.GetInstance.ActivatePopUp<PanelPopUpAbility>("PanelPopupAbility");
		popUp.ShowPopup(_character);
		RGA.OnSuperstars_Info(_character, "Abilities");
	}

	private void OnButton_Moves()
	{
		if (_character == null)
			return;

		var popUp = PopupManager.GetInstance.ActivatePopUp<PanelPopupMoves>("PanelPopupMoves");
		popUp.ShowPopup(_character);
		RGA.OnSuperstars_Info(_character, "Moves");
	}

	#endregion Callbacks

	#region RGA
	/// <summary>
	/// Reports to analytics only when the character is marked as fully upgraded.
	/// </summary>
	void ManageUpgradeRGA()
	{
		if (upgradeMaxed)
		{
			RGA.OnSuperstars_MaxUpgradePlayer(_character);
		}
	}
	#endregion
}
