/*
 * Runs the loot menu panel, which switches between four sections: a main gacha tab, a shards gacha
 * tab, an item inventory and a stash. It tracks a section state and, for the two gacha tabs, a
 * sub-state of either a scrolling list or a claim list. InitializePanel builds pooled row and cell
 * objects for every section and subscribes handlers to a set of static Action events, and
 * DestroyPanel removes them again. Other screens raise those events to ask for info, claims, chest
 * drags, stash selection and tab changes. Each Load method reads player data, sorts and filters it
 * into the pooled objects, and the Wrap callbacks refill those objects as the lists scroll.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Both gacha tabs share panelGacha, so panelGacha, panelInventory and panelStash are otherwise
/// enabled one at a time by ChangeState.
/// </summary>
public class PanelMenuLoot : PanelBase
{
    [Header("Gacha")]
    public PanelBase panelGacha;
    /// <summary>
    /// The GameObject of this list container is active only while the gacha sub-state is LIST.
    /// panelGachaClaim is its CLAIM counterpart, and ChangeGachaState shows one and hides the
    /// other.
    /// </summary>
    public UIPanel panelGachaList;
    public UIPanel panelGachaScroll;
    /// <summary>
    /// This horizontal wrapped list gets one more pooled gacha object from InitGacha than fits
    /// across the width. It calls WrapGachaList whenever a pooled object scrolls into a new data
    /// slot.
    /// </summary>
    public UIListWrap wrapGachaList;
    public UIScrollBarWrap scrollbarGacha;
    public UIWidget widgetDragGacha;

    public UIPanel panelGachaClaim;
    /// <summary>
    /// Tweens slide this widget between posScrollOn and posScrollOff to show or hide the claim
    /// list. OnAttemptLootDrag also fades it to alpha 0 while a chest is being dragged.
    /// </summary>
    public UIWidget widgetGachaClaim;
    /// <summary>
    /// OnShowTapToStop turns this on and off. DelayedLootDrag turns it on after it starts opening a
    /// dropped chest.
    /// </summary>
    public UIWidget tapToStop;
    public UIPanel panelGachaClaimScroll;
    public UIGrid gridGachaClaim;
    public GameObject buttonGachaClaimAll;
    public UILabel labelGachaClaimAll;
    /// <summary>
    /// DelayedLootDrag converts the pointer position into this transform's local space, then
    /// compares its x with a fixed offset to decide whether the chest has left the claim list.
    /// </summary>
    public GameObject objDragBase;
    /// <summary>
    /// Open, opened-item and reset requests arriving on the static loot-open events are forwarded
    /// to this component along with the current gacha sub-state.
    /// </summary>
    public PanelMenuLootOpen panelGachaOpen;

    [Header("Inventory")]
    public PanelBase panelInventory;
    public GameObject objInventoryScroll;
    public UISprite spriteInventoryScroll;
    public UIPanel panelInventoryScroll;
    /// <summary>
    /// This wrapped grid holds five rows of pooled item objects, sized by InitInventory.
    /// WrapInventory refills one row at a time as the grid scrolls.
    /// </summary>
    public UIGridWrap gridInventory;
    public GameObject objScrollbarInventory;
    public UIWidget widgetDragInventory;

    [Header("Stash")]
    public PanelBase panelStash;
    public GameObject objStashScroll;
    public UISprite spriteStashScroll;
    public UIPanel panelStashScroll;
    /// <summary>
    /// This wrapped grid holds five rows of pooled stash objects, sized by InitStash. WrapStash
    /// refills one row at a time and restores each cell's selection and validity marks.
    /// </summary>
    public UIGridWrap gridStash;
    /// <summary>
    /// OnLootStashSelect shows or hides the sell, claim and invalid-claim buttons to match the
    /// current selection, and LoadStash hides all three.
    /// </summary>
    public GameObject objButtonStashSell;
    public UISprite spriteStashSell;
    public UILabel labelStashSell;
    public GameObject objButtonStashClaim;
    public GameObject objButtonStashClaimInvalid;
    public GameObject objScrollbarStash;
    public UIWidget widgetDragStash;

    /// <summary>
    /// This is created only when UIManager.ResolutionX is true and is null otherwise, so every use
    /// of it sits behind the same flag.
    /// </summary>
    private PanelMenuEdgeObject edgeObject;

    /// <summary>
    /// This is the number of seconds between UpdateContents refreshes of the gacha list objects.
    /// gachaTimer counts down from it in DelayedUpdateGacha.
    /// </summary>
    private const float TIME_CONTENTS = 3.5f;
    private float gachaTimer = TIME_CONTENTS;
    /// <summary>
    /// A dragged chest counts as dropped into the world once it passes this many units from the
    /// left screen edge. For example, with a relative width of 1920, worldOffset is -960 + 384 =
    /// -576.
    /// </summary>
    private const float WIDTH_LOOT = 384f;

    /// <summary>
    /// InitializePanel adds this instance's handlers to these static hooks and DestroyPanel removes
    /// them. Invoking one directly while it has no subscribers throws, because the delegate is
    /// null.
    /// </summary>
    public static Action OnLootBackEvent;
    public static Action<UIManager.MenuState> OnLootBackOverrideEvent;
    public static Action<GachaType, int> OnAttemptLootInfoEvent;
    public static Action<GachaType, bool> OnAttemptLootClaimEvent;
    public static Action<PanelMenuLootSelectObject, bool> OnAttemptLootDragEvent;
    public static Action<int, int> OnLootStashSelectEvent;

    /// <summary>
    /// Each of these carries either a loot section state or a gacha type, so other screens can
    /// switch tabs or refresh a single gacha and its badge.
    /// </summary>
    public static Action<eLootState, bool> OnLootSubStateChangeEvent;
    public static Action<GachaType> OnLootGachaUpdateEvent;
    public static Action<eLootState> OnLootBadgeUpdateEvent;

    /// <summary>
    /// These forward the loot-open view's show and hide, opened items and reset to panelGachaOpen.
    /// </summary>
    public static Action<bool, bool> OnLootOpenedToggleEvent;
    public static Action<GachaItem> OnLootOpenedEvent;
    public static Action OnLootOpenedResetEvent;

    public static Action<bool> OnShowTapToStopEvent;

    /// <summary>
    /// This is true while a chest is being dragged out of the claim list. DelayedLootDrag keeps
    /// looping while it holds, and OnLootBack ignores back presses.
    /// </summary>
    private bool lootDragActive;
    /// <summary>
    /// OnLootOpenToggle sets this field. While it is true, back only shows a toast and the info,
    /// claim and button handlers return early. It is separate from the StateLoot property, which
    /// reads MenuManager instead.
    /// </summary>
    private bool stateLoot;
    /// <summary>
    /// This records whether EnableSubNavigation last showed the tab bar. OnStateChange uses it to
    /// skip re-sending tabs for the non-gacha sections.
    /// </summary>
    private bool subNavActive;
    public static Action<List<GachaItem>> ShowOfferOnLootOpenEvent;

    /// <summary>
    /// InitGachaLoot sets the on and off positions of the claim list. InitGacha assigns the left
    /// and right pairs below only when ResolutionX is set.
    /// </summary>
    private Vector3 posScrollOn;
    private Vector3 posScrollOff;
    private Vector3 posLeftOn;
    private Vector3 posLeftOff;
    private Vector3 posRightOn;
    private Vector3 posRightOff;

    /// <summary>
    /// There is one claim row per gacha in the warehouse collection, in the sorted order set by
    /// InitGachaLoot. Rows are never added or removed afterwards, only enabled or disabled.
    /// </summary>
    private List<PanelMenuLootSelectObject> lootObjects;
    /// <summary>
    /// This is the gacha the claim list should scroll to on its next load. GachaType.MAX means no
    /// target, and LoadGachaLoot resets the field to MAX after it scrolls.
    /// </summary>
    private GachaType gachaClaim;
    /// <summary>
    /// This is the tab that was last loaded into the list or claim view. OnLootGachaUpdate and
    /// Claim All read it.
    /// </summary>
    private eGachaTabType gachaTab;
    /// <summary>
    /// When this is false, LoadGachaLoot hides gachas that still have upgrades left. LootClaim sets
    /// it to true only when a claim is confirmed through the early-open popup.
    /// </summary>
    private bool gachaClaimAll;
    private List<Gacha> gachaList;
    private List<PanelMenuLootGachaObject> gachaObjects;

    /// <summary>
    /// This holds the filtered and sorted items. WrapInventory reads it at row * maxPerLine, so it
    /// must stay in sync with the last Reposition count.
    /// </summary>
    private List<ItemInfo> inventoryItems;
    private List<PanelMenuItemObject> inventoryObjects;
    /// <summary>
    /// This caps how many pooled objects LoadInventory fills. OnInventoryFilterToggle lowers it
    /// while the filter is open and restores it to the pool size when the filter closes.
    /// </summary>
    private int inventoryItemMax = 999;

    /// <summary>
    /// This is the running sum of CheckSellStashItem values for the selected stash entries. It goes
    /// up on select and down on deselect, and LoadStash resets it to zero.
    /// </summary>
    private int stashItemSellTotal;
    private List<StashItemInfo> stashItems;
    private List<PanelMenuLootStashObject> stashObjects;
    /// <summary>
    /// This holds stash indices (each cell's IndexStash), not pool slots, so a selection survives
    /// cells being rewrapped to other slots.
    /// </summary>
    private List<int> stashSelected;
    /// <summary>
    /// This holds one entry per distinct selected item, and its Quantity counts how many selected
    /// stash entries match that item. The list is passed to CheckClaimStashItems.
    /// </summary>
    private List<ItemInfo> stashSelectedInfo;
    /// <summary>
    /// CheckClaimStashItems reports these items as unclaimable. WrapStash marks any cell whose info
    /// is in this list as invalid.
    /// </summary>
    private List<ItemInfo> stashSelectedInvalid;
    private int stashItemMax = 999;

    private PanelMenuFilterObject filterInventoryObj;
    private PanelMenuFilterObject filterStashObj;
    /// <summary>
    /// Only the first entry flagged Active, in enumeration order, is used. With none active, the
    /// Load methods fall back to RATING with direction 1.
    /// </summary>
    private Dictionary<eFilterSort, FilterSortInfo> filterSortInventory;
    private Dictionary<eFilterSort, FilterSortInfo> filterSortStash;
    /// <summary>
    /// Each key is a filter group and its list holds the allowed int values. An absent key means
    /// that group does not filter at all.
    /// </summary>
    private Dictionary<eFilterType, List<int>> filterTypesInventory;
    private Dictionary<eFilterType, List<int>> filterTypesStash;

    /// <summary>
    /// OnLootBackOverride stores the menu state to return to when the claim view is left. NULL
    /// means no override, and both users reset it to NULL after transitioning.
    /// </summary>
    private UIManager.MenuState _stateMenu;

    #region States
    /// <summary>
    /// This stays NONE until the first PrepareEnablePanel, which moves it to GACHA.
    /// </summary>
    private eLootState _state = eLootState.NONE;
    /// <summary>
    /// The setter passes instant = !Active, so state changes made while the panel is inactive skip
    /// panel animations.
    /// </summary>
    public eLootState State
    {
        get
        {
            return _state;
        }
        set
        {
            ChangeState(value, !Active);
        }
    }
    private eLootGachaState _stateGacha = eLootGachaState.NONE;
    /// <summary>
    /// The setter passes disable = false, so OnStateChange always runs after the sub-state switch.
    /// </summary>
    public eLootGachaState StateGacha
    {
        get
        {
            return _stateGacha;
        }
        set
        {
            ChangeGachaState(value, false);
        }
    }
    #endregion
    public bool DragActive
    {
        get
        {
            return lootDragActive;
        }
    }
    public bool StateLoot
        => MenuManager.Instance.LootActive;

    #region Constructor

    /// <summary>
    /// This sets up every section from the relative UI width. It must run before any Load method,
    /// because those use the pooled objects, filter objects and filter dictionaries created here.
    /// </summary>
    public override void InitializePanel()
    {
        float width = UIManager.RelativeSize.x;

        InitGacha(width);
        InitGachaLoot(width);
        InitInventory(width);
        InitStash(width);
        InitFilters();

        if (UIManager.ResolutionX)
        {
            edgeObject = NGUITools.AddChild(gameObject, Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuEdgeObject")).GetComponent<PanelMenuEdgeObject>();
            edgeObject.InitEdge(width);
        }

        // All three section panels start disabled, so the first ChangeState from NONE only has to
        // enable its target.
        panelGacha.Disable(true);
        panelInventory.Disable(true);
        panelStash.Disable(true);

        // Both gacha sub-panels start hidden, and ChangeGachaState activates whichever matches the
        // sub-state.
        panelGachaList.cachedGameObject.SetActive(false);
        panelGachaClaim.cachedGameObject.SetActive(false);

        panelGachaOpen.InitLootOpen(width);

        // Timed gacha is set up here so that later calls to UpdateTimeGacha in DelayedUpdateGacha
        // have state to work on.
        GameManager.Instance.TimedGachaManager.SetTimedGacha();

        OnLootBackEvent += OnLootBack;
        OnLootBackOverrideEvent += OnLootBackOverride;
        OnAttemptLootInfoEvent += OnAttemptLootInfo;
        OnAttemptLootClaimEvent += OnAttemptLootClaim;
        OnAttemptLootDragEvent += OnAttemptLootDrag;
        OnLootStashSelectEvent += OnLootStashSelect;
        OnShowTapToStopEvent += OnShowTapToStop;
        OnLootOpenedToggleEvent += OnLootOpenToggle;
        OnLootOpenedEvent += OnLootOpened;
        OnLootOpenedResetEvent += OnLootOpenedReset;
        OnLootSubStateChangeEvent += OnLootSubStateChange;
        OnLootGachaUpdateEvent += OnLootGachaUpdate;
        OnLootBadgeUpdateEvent += OnLootBadgeUpdate;
        PlayerInventory.OnStashChangedEvent += OnStashChanged;
        ShowOfferOnLootOpenEvent += ShowOfferOnLootOpen;
    }
    /// <summary>
    /// This removes exactly the handlers InitializePanel added, including the PlayerInventory stash
    /// hook, so static events keep no reference to a destroyed panel.
    /// </summary>
    public override void DestroyPanel()
    {
        OnLootBackEvent -= OnLootBack;
        OnLootBackOverrideEvent -= OnLootBackOverride;
        OnAttemptLootInfoEvent -= OnAttemptLootInfo;
        OnAttemptLootClaimEvent -= OnAttemptLootClaim;
        OnAttemptLootDragEvent -= OnAttemptLootDrag;
        OnLootStashSelectEvent -= OnLootStashSelect;
        OnShowTapToStopEvent -= OnShowTapToStop;
        OnLootOpenedToggleEvent -= OnLootOpenToggle;
        OnLootOpenedEvent -= OnLootOpened;
        OnLootOpenedResetEvent -= OnLootOpenedReset;
        OnLootSubStateChangeEvent -= OnLootSubStateChange;
        OnLootGachaUpdateEvent -= OnLootGachaUpdate;
        OnLootBadgeUpdateEvent -= OnLootBadgeUpdate;
        PlayerInventory.OnStashChangedEvent -= OnStashChanged;
        ShowOfferOnLootOpenEvent -= ShowOfferOnLootOpen;
    }
    /// <summary>
    /// On the first enable this enters GACHA, which sets the LIST sub-state and loads it. On later
    /// enables it reloads the current section, because its data may have changed while hidden, and
    /// then reapplies camera, background and tab bar through OnStateChange.
    /// </summary>
    public override void PrepareEnablePanel(bool instant)
    {
        if (_state == eLootState.NONE)
        {
            ChangeState(eLootState.GACHA, false);
        }
        else
        {
            switch (_state)
            {
                case eLootState.GACHA:
                case eLootState.GACHA_SHARDS:
                    switch (_stateGacha)
                    {
                        case eLootGachaState.LIST:
                            LoadGachaList(_state);
                            break;
                        case eLootGachaState.CLAIM:
                            LoadGachaLoot(_state);
                            break;
                    }
                    break;
                case eLootState.INVENTORY:
                    LoadInventory();
                    break;

                case eLootState.STASH:
                    LoadStash();
                    break;
            }
            OnStateChange((int) _state);
        }

        // RGA.OnLootSectionTab is called with the section shown on every enable, whether it was
        // newly chosen or restored.
        RGA.OnLootSectionTab(_state);

        // The claim view hides the tab bar in OnStateChange, so the bar is only re-sent for the
        // other sub-states.
        if (_stateGacha != eLootGachaState.CLAIM)
        {
            EnableSubNavigation(true);
        }

        // Stopping by name before starting keeps a single DelayedUpdateGacha running across
        // repeated enables. A string-based StopCoroutine only stops coroutines started with the
        // same string.
        StopCoroutine("DelayedUpdateGacha");
        StartCoroutine("DelayedUpdateGacha");

        // Badge slots 0, 1 and 3 match the main tab, shard tab and stash entries in
        // GetSubNavigation. The items tab at slot 2 gets no badge.
        PanelMenuSubNavigation.OnRefreshSubNavigationBadgeCount(0,
            GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.GetAllGachaClaimStateQuantity(eGachaTabType.MAIN));
        PanelMenuSubNavigation.OnRefreshSubNavigationBadgeCount(1,
            GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.GetAllGachaClaimStateQuantity(eGachaTabType.SHARDS));
        PanelMenuSubNavigation.OnRefreshSubNavigationBadgeCount(3,
            GameManager.Instance.MyPlayerData.MyPlayerInventory.MyStashInventory.GetStashList().Count);

        // RGAdSupportManager.ShowInterstitialAd_Delay is called with the "loot" key and a
        // one-second delay on every enable.
        RGAdSupportManager.ShowInterstitialAd_Delay("loot", 1f);
    }
    /// <summary>
    /// Duration 0 snaps the claim list off screen at once, so it does not slide while the panel is
    /// closing.
    /// </summary>
    public override void PrepareDisablePanel(bool instant)
    {
        if (_stateGacha == eLootGachaState.CLAIM)
        {
            TweenPosition.Begin(widgetGachaClaim.cachedGameObject, 0f, posScrollOff).method = UITweener.Method.EaseInOut;
        }
    }
    /// <summary>
    /// A panel closed in claim view returns to the list. Passing disable = true skips
    /// OnStateChange, so no camera or tab bar changes fire while the panel goes away.
    /// </summary>
    public override void CompleteDisablePanel()
    {
        if (_stateGacha == eLootGachaState.CLAIM)
        {
            ChangeGachaState(eLootGachaState.LIST, true);
        }
    }
    #endregion
    #region State

    /// <summary>
    /// This closes the old section's panel and opens the new one. Moving between GACHA and
    /// GACHA_SHARDS keeps panelGacha up and only reloads content. For example, GACHA to
    /// GACHA_SHARDS skips both Disable and Enable, and with sub-state LIST it calls
    /// LoadGachaList(GACHA_SHARDS), which loads the SHARDS tab.
    /// </summary>
    private void ChangeState(eLootState newState, bool instant)
    {
        // Re-selecting the current section returns at once without reloading or refreshing badges.
        if (_state == newState)
            return;

        switch (_state)
        {
            case eLootState.GACHA:
                if (newState != eLootState.GACHA_SHARDS)
                    panelGacha.Disable(instant);
                break;
            case eLootState.GACHA_SHARDS:
                if (newState != eLootState.GACHA)
                    panelGacha.Disable(instant);
                break;
            case eLootState.INVENTORY:
                panelInventory.Disable(instant);
                break;
            case eLootState.STASH:
                panelStash.Disable(instant);
                break;
        }

        // The loads below pass newState explicitly because _state still holds the old section
        // until after this switch.
        switch (newState)
        {
            case eLootState.GACHA:
            case eLootState.GACHA_SHARDS:
                if (_state != eLootState.GACHA && _state != eLootState.GACHA_SHARDS)
                    panelGacha.Enable(instant);
                // Setting StateGacha goes through ChangeGachaState, which activates the list panel
                // and loads it.
                if (_stateGacha == eLootGachaState.NONE)
                {
                    StateGacha = eLootGachaState.LIST;
                }
                else
                {
                    switch (_stateGacha)
                    {
                        case eLootGachaState.LIST:
                            LoadGachaList(newState);
                            break;
                        case eLootGachaState.CLAIM:
                            LoadGachaLoot(newState);
                            break;
                    }
                }
                break;

            case eLootState.INVENTORY:
                panelInventory.Enable(instant);
                LoadInventory();
                break;

            case eLootState.STASH:
                panelStash.Enable(instant);
                LoadStash();
                break;
        }

        // _state is updated only after the panels and data are switched, and then OnStateChange
        // applies camera, background and tab bar for it.
        _state = newState;
        OnStateChange((int) newState);

        PanelMenuSubNavigation.OnRefreshSubNavigationBadgeCount(0,
            GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.GetAllGachaClaimStateQuantity(eGachaTabType.MAIN));
        PanelMenuSubNavigation.OnRefreshSubNavigationBadgeCount(1,
            GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.GetAllGachaClaimStateQuantity(eGachaTabType.SHARDS));
        PanelMenuSubNavigation.OnRefreshSubNavigationBadgeCount(3,
            GameManager.Instance.MyPlayerData.MyPlayerInventory.MyStashInventory.GetStashList().Count);
    }
    /// <summary>
    /// This hides the old sub-panel, clears MenuManager's loot list with null when leaving CLAIM,
    /// then shows and loads the new sub-panel for the current tab. With disable = true it skips
    /// OnStateChange.
    /// </summary>
    private void ChangeGachaState(eLootGachaState newState, bool disable)
    {
        if (_stateGacha == newState)
            return;

        switch (_stateGacha)
        {
            case eLootGachaState.LIST:
                panelGachaList.cachedGameObject.SetActive(false);
                break;
            case eLootGachaState.CLAIM:
                panelGachaClaim.cachedGameObject.SetActive(false);
                MenuManager.OnLootLoadEvent(null);
                break;
        }
        // This is assigned before loading, so that if LoadGachaLoot finds nothing and sets
        // StateGacha to LIST, the nested call sees CLAIM as current and performs the CLAIM-to-LIST
        // switch.
        _stateGacha = newState;

        switch (newState)
        {
            case eLootGachaState.LIST:
                panelGachaList.cachedGameObject.SetActive(true);
                LoadGachaList(_state);
                break;
            case eLootGachaState.CLAIM:
                panelGachaClaim.cachedGameObject.SetActive(true);
                LoadGachaLoot(_state);
                break;
        }
        if (!disable)
            OnStateChange((int) _state);
    }
    /// <summary>
    /// This applies the view for a section and sub-state. The list view gets background and blur
    /// on, the tab bar, the claim list sliding off over 0.25 s and refreshed badges. The claim view
    /// gets background and blur off, no tab bar, and the claim list sliding on over 0.5 s.
    /// Inventory and stash get background and blur, and the tab bar is re-sent only if it is
    /// hidden.
    /// </summary>
    private void OnStateChange(int state)
    {
        eLootState lootState = (eLootState)state;
        switch (lootState)
        {
            case eLootState.GACHA:
            case eLootState.GACHA_SHARDS:
                switch (_stateGacha)
                {
                    // default covers LIST and also NONE, which occurs when a gacha tab is active
                    // before a sub-state has been set.
                    default:
                        UIManager.OnMenuSubstateChangeEvent(0);
                        UIManager.Instance.ToggleCamera(MenuManager.CameraState.LOOT);
                        UIManager.Instance.ToggleBackground(true, true);
                        MenuManager.OnCameraBlurEvent(true);

                        EnableSubNavigation(true);

                        TweenPosition.Begin(widgetGachaClaim.cachedGameObject, 0.25f, posScrollOff).method = UITweener.Method.EaseInOut;

                        PanelMenuSubNavigation.OnRefreshSubNavigationBadgeCount(0,
                            GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.GetAllGachaClaimStateQuantity(eGachaTabType.MAIN));
                        PanelMenuSubNavigation.OnRefreshSubNavigationBadgeCount(1,
                            GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.GetAllGachaClaimStateQuantity(eGachaTabType.SHARDS));
                        PanelMenuSubNavigation.OnRefreshSubNavigationBadgeCount(3,
                            GameManager.Instance.MyPlayerData.MyPlayerInventory.MyStashInventory.GetStashList().Count);
                        break;
                    case eLootGachaState.CLAIM:
                        UIManager.OnMenuSubstateChangeEvent(1);
                        UIManager.Instance.ToggleCamera(MenuManager.CameraState.LOOT);
                        UIManager.Instance.ToggleBackground(false, false);
                        MenuManager.OnCameraBlurEvent(false);

                        EnableSubNavigation(false);

                        TweenPosition.Begin(widgetGachaClaim.cachedGameObject, 0.5f, posScrollOn).method = UITweener.Method.EaseInOut;
                        break;
                }
                break;
            default:
                UIManager.OnMenuSubstateChangeEvent(0);
                UIManager.Instance.ToggleCamera(MenuManager.CameraState.LOOT);
                UIManager.Instance.ToggleBackground(true, true);
                MenuManager.OnCameraBlurEvent(true);
                if (!subNavActive)
                    EnableSubNavigation(true);
                break;
        }

        // The edge object is shown only on a gacha list, and is hidden for the claim view and for
        // inventory and stash.
        if (UIManager.ResolutionX)
        {
            if ((lootState == eLootState.GACHA || lootState == eLootState.GACHA_SHARDS) && _stateGacha == eLootGachaState.LIST)
                edgeObject.EnableEdge(delayOn);
            else
                edgeObject.DisableEdge(delayOff);
        }
    }
    /// <summary>
    /// When enabling, this sends the current state as the selected tab index, along with the tab
    /// labels and OnAttemptSubNavigation as the callback. When disabling, it sends -1 and nulls.
    /// </summary>
    private void EnableSubNavigation(bool enable)
    {
        if (enable)
        {
            PanelMenuSubNavigation.OnSubNavigationNavEvent((int)_state, GetSubNavigation(), OnAttemptSubNavigation);
        }
        else
        {
            PanelMenuSubNavigation.OnSubNavigationNavEvent(-1, null, null);
        }

        subNavActive = enable;
    }
    #endregion
    #region Gacha

    /// <summary>
    /// This sizes the horizontal gacha list and creates its pool. For example, with widthGacha 1920
    /// and a cellSize of 320, count is ceil(6) + 1 = 7 objects and the wrap is initialized with 6.
    /// If the prefab fails to load, it logs an error and leaves gachaObjects null.
    /// </summary>
    private void InitGacha(float width)
    {
        float widthGacha = width;
        float heightGacha = 748f;
        float heightGachaScroll = 682f;

        //-----------------------------//

        UnityEngine.Object loot = Resources.Load("03_UI_Assets/Prefabs/Menu/PanelMenuLootGachaObject", typeof(GameObject));
        if (loot == null)
        {
            Debug.LogError("No LootGacha object!");
            return;
        }

        gachaObjects = new List<PanelMenuLootGachaObject>();

        // On ResolutionX screens the list loses 176 units of width and 48 of height, and the
        // scrollbar and drag area move up to match.
        if (UIManager.ResolutionX)
        {
            widthGacha -= 176f;
            heightGacha -= 48f;

            Vector3 posScroll = scrollbarGacha.transform.localPosition;
            posScroll.y += 36f;
            scrollbarGacha.transform.localPosition = posScroll;

            posScroll = widgetDragGacha.cachedTransform.localPosition;
            posScroll.y += 48f;
            widgetDragGacha.cachedTransform.localPosition = posScroll;

            // The side positions sit on the screen edges, with their off versions 512 units
            // further out.
            posLeftOn = posLeftOff = new Vector3(-width / 2f, 0f);
            posRightOn = posRightOff = new Vector3(width / 2f, 0f);
            posLeftOff.x -= 512;
            posRightOff.x += 512;
        }

        // The extra object beyond ceil(width / cellSize) covers the partly visible cell at each
        // end while scrolling.
        int i, count = Mathf.CeilToInt(widthGacha / wrapGachaList.cellSize) + 1;
        GameObject objGacha;
        for (i = 0; i < count; i++)
        {
            objGacha = NGUITools.AddChild(wrapGachaList.gameObject, loot as GameObject);
            objGacha.name = "Gacha_" + i.ToString("00");
            gachaObjects.Add(objGacha.GetComponent<PanelMenuLootGachaObject>());
            gachaObjects[i].InitGacha();
        }

        // The first cell's center is placed 64 units in from the left edge of the list area, plus
        // half a cell.
        wrapGachaList.transform.localPosition = new Vector3(-widthGacha / 2f + 64f + wrapGachaList.cellSize / 2f, 0f);
        wrapGachaList.Init(count - 1, widthGacha, WrapGachaList);

        panelGachaScroll.SetRect(0f, 0f, widthGacha, heightGachaScroll);

        widgetDragGacha.width = (int)widthGacha;
        widgetDragGacha.height = (int)heightGacha;
        widgetDragGacha.MarkAsChanged();

        scrollbarGacha.widgetForeground.height = (int)widthGacha - 92;
        scrollbarGacha.widgetBackground.height = (int)widthGacha - 92;
    }
    /// <summary>
    /// Only GACHA_SHARDS maps to the SHARDS tab. Every other state, including NONE and INVENTORY,
    /// loads MAIN.
    /// </summary>
    private void LoadGachaList(eLootState s)
    {
        switch (s)
        {
            default:
                LoadGachaList(eGachaTabType.MAIN);
                break;
            case eLootState.GACHA_SHARDS:
                LoadGachaList(eGachaTabType.SHARDS);
                break;
        }
    }
    /// <summary>
    /// This fills the first min(pool, list) objects and disables the rest. Reposition gets the full
    /// gacha count, so the scroll range covers every entry. For example, with a pool of 7 and 10
    /// gachas, objects 0 to 6 show gachas 0 to 6 and WrapGachaList supplies the other three as the
    /// list scrolls.
    /// </summary>
    private void LoadGachaList(eGachaTabType tab)
    {
        int i, count = gachaObjects.Count;
        int countGacha = count;

        gachaList = GameManager.Instance.MyWareHouse.MyGachaWarehouse.GetGachaList(tab);

        gachaTab = tab;
        countGacha = gachaList.Count;

        for (i = 0; i < count; i++)
        {
            if (i < countGacha)
            {
                gachaObjects[i].EnableGacha(gachaList[i]);
            }
            else
            {
                gachaObjects[i].DisableGacha();
            }
        }

        wrapGachaList.Reposition(countGacha);
        panelGachaScroll.GetComponent<UIScrollView>().ResetPosition();
    }
    /// <summary>
    /// The wrap calls this with a pool slot and the data index now under it. Indexes past the end
    /// of gachaList disable the slot instead.
    /// </summary>
    private void WrapGachaList(int wrapIndex, int realIndex)
    {
        if (realIndex < gachaList.Count)
        {
            gachaObjects[wrapIndex].EnableGacha(gachaList[realIndex]);
        }
        else
        {
            gachaObjects[wrapIndex].DisableGacha();
        }
    }
    /// <summary>
    /// This runs every frame while the coroutine lives. It always ticks timed gacha, but counts
    /// down gachaTimer only on a gacha list. For example, at 60 fps it refreshes every pooled
    /// object's contents about every 210 frames.
    /// </summary>
    private System.Collections.IEnumerator DelayedUpdateGacha()
    {
        GameManager manager = GameManager.Instance;
        while (true)
        {
            manager.TimedGachaManager.UpdateTimeGacha();
            switch (_state)
            {
                case eLootState.GACHA:
                case eLootState.GACHA_SHARDS:
                    switch (_stateGacha)
                    {
                        case eLootGachaState.LIST:
                            gachaTimer -= Time.deltaTime;
                            if (gachaTimer <= 0f)
                            {
                                gachaTimer = TIME_CONTENTS;
                                for (int i = 0; i < gachaObjects.Count; i++)
                                {
                                    gachaObjects[i].UpdateContents();
                                }
                            }
                            break;
                    }
                    break;
            }
            // Yielding null resumes the loop on the next frame.
            yield return null;
        }
    }

    /// <summary>
    /// This creates one claim row per gacha in the warehouse collection and sets the claim list's
    /// on and off positions. List.Sort reorders the warehouse's shared list in place, so other
    /// readers of m_GachaCollectionList see the same order.
    /// </summary>
    private void InitGachaLoot(float width)
    {
        //-----------------------------//

        UnityEngine.Object loot = Resources.Load("03_UI_Assets/Prefabs/Menu/PanelMenuLootClaimObject", typeof(GameObject));
        UIScrollView scrollView = panelGachaClaimScroll.GetComponent<UIScrollView>();
        if (loot == null)
        {
            Debug.LogError("No loot object!");
            return;
        }

        lootObjects = new List<PanelMenuLootSelectObject>();

        List<Gacha> chestCollection = GameManager.Instance.MyWareHouse.MyGachaWarehouse.m_GachaCollection.m_GachaCollectionList;

        int i, count = chestCollection.Count;
        // Comparing y to x sorts by Gacha.GetOrder from highest to lowest.
        chestCollection.Sort((x, y) => Gacha.GetOrder(y.m_eGachaCollectionType).CompareTo(Gacha.GetOrder(x.m_eGachaCollectionType)));

        int index = 0;
        GameObject objLoot;
        for (i = 0; i < count; i++)
        {
            index = i;
            objLoot = NGUITools.AddChild(gridGachaClaim.gameObject, loot as GameObject);
            objLoot.name = "Chest_" + index.ToString("000");
            lootObjects.Add(objLoot.GetComponent<PanelMenuLootSelectObject>());
            lootObjects[i].InitLoot(i, chestCollection[i].m_eGachaCollectionType, scrollView);
        }

        // For example, with width 1920, the on position is (-768, -42) and the off position is
        // (-1728, 42). ResolutionX moves the on position's x to -680.
        posScrollOn = new Vector3(-width / 2f + 192f, -42f);
        posScrollOff = new Vector3(-width / 2f - 768f, 42f);
        if (UIManager.ResolutionX)
        {
            posScrollOn.x += 88f;
        }

        // Duration 0 starts the claim list hidden off screen.
        TweenPosition.Begin(widgetGachaClaim.cachedGameObject, 0f, posScrollOff).method = UITweener.Method.EaseInOut;
    }
    private void LoadGachaLoot(eLootState s)
    {
        switch (s)
        {
            default:
                LoadGachaLoot(eGachaTabType.MAIN);
                break;
            case eLootState.GACHA_SHARDS:
                LoadGachaLoot(eGachaTabType.SHARDS);
                break;
        }
    }
    /// <summary>
    /// This counts the available quantity for each claim row. The count is zero when the gacha has
    /// no reference, is not valid for the tab, still has upgrades left (unless this is a
    /// claim-all), or has an open time that is negative or still in the future. Rows with a count
    /// above zero are enabled and collected, the rest are disabled, and the counts are summed into
    /// total.
    /// </summary>
    public void LoadGachaLoot(eGachaTabType tab)
    {
        int count;
        int total = 0;
        int chestIndex = -1;

        GachaType gacha = GachaType.HOURLY;
        int available;

        List<PanelMenuLootSelectObject> lootOpened = new List<PanelMenuLootSelectObject>();

        Gacha gachaRef = null;

        if (gachaTab != tab)
            gachaTab = tab;

        for (count = 0; count < lootObjects.Count; count++)
        {
            gacha = lootObjects[count].ID;
            // HOURLY and DAILY take their quantity from TimedGachaInventory when they have an
            // entry there. Otherwise they fall back to GetGachaQuantity like every other gacha.
            if ((gacha == GachaType.HOURLY || gacha == GachaType.DAILY) &&
                GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.TimedGachaInventory.ContainsKey(gacha))
            {
                available = GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.TimedGachaInventory[gacha].Quantity;
            }
            else
            {
                available = GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.GetGachaQuantity(gacha);

            }

            gachaRef = GameManager.Instance.MyWareHouse.MyGachaWarehouse.GetGachaReference(gacha);
            if (gachaRef != null && gachaRef.ValidTab(tab))
            {
                if (!gachaClaimAll && gachaRef.m_UpgradesLeft > 0)
                {
                    available = 0;
                }

                if (gachaRef.m_OpenEpocTime < 0 || gachaRef.m_OpenEpocTime > GameManager.TimeInSeconds)
                {
                    available = 0;
                }
            }
            else
            {
                available = 0;
            }

            total += available;
            // This remembers the row for the gacha to scroll to, even if that row ends up with a
            // count of zero.
            if (gacha == gachaClaim)
                chestIndex = count;

            if (available > 0)
            {
                lootObjects[count].EnableLoot(available);
                lootOpened.Add(lootObjects[count]);
            }
            else
            {
                lootObjects[count].DisableChest();
            }

        }

        // With nothing to claim outside the LOOT_1 tutorial, this leaves the claim view. It
        // returns to a saved menu state other than LOOT, or otherwise drops to the list. It
        // returns early, so OnLootLoadEvent is not sent.
        if (total <= 0 && TutorialManager.Tutorial != eTutorial.LOOT_1)
        {
            //Change stated if there are no boxes in the tab
            if (_stateMenu != UIManager.MenuState.NULL && _stateMenu != UIManager.MenuState.LOOT )
            {
                UIManager.OnMenuUITransitionEvent(_stateMenu);
                _stateMenu = UIManager.MenuState.NULL;
            }
            else
            {
                StateGacha = eLootGachaState.LIST;
            }
            return;
          
        }
        else
        {
            // The Claim All button appears only when no tutorial is running. Its label shows
            // min(total, LootOpenAllCount), so a total of 12 with a cap of 10 reads 10.
            buttonGachaClaimAll.SetActive(total > 0 && TutorialManager.Tutorial == eTutorial.NONE);
            labelGachaClaimAll.text = string.Format(I2.Loc.ScriptLocalization.Get("k_BUTTON_OPEN_C"), Mathf.Min(total, GameManager.Instance.LootOpenAllCount));

            // Rows were just enabled or disabled, so the grid has to lay out again before the
            // scroll is reset.
            gridGachaClaim.repositionNow = true;
            gridGachaClaim.Reposition();

            panelGachaClaimScroll.GetComponent<UIScrollView>().ResetPosition();
            if (gachaClaim != GachaType.MAX)
            {
                // For example, a row at local y -640 gives pos 576. With total 10 and cellHeight
                // 128, top is 1280 and the upper bound is 1280 - 810 = 470, so the panel springs
                // to 470.
                if (chestIndex >= 0)
                {
                    float pos = -lootObjects[chestIndex].transform.localPosition.y - 64f;
                    float top = total * gridGachaClaim.cellHeight;

                    pos = Mathf.Clamp(pos, 0f, Mathf.Max(0f, top - 682f - 128f));
                    SpringPanel.Begin(panelGachaClaimScroll.cachedGameObject, new Vector3(0f, pos), 8f);
                }

                // This is cleared so later reloads, such as after an open, do not jump back to
                // this gacha.
                gachaClaim = GachaType.MAX;
            }
        }

        // MenuManager receives only the enabled rows.
        MenuManager.OnLootLoadEvent(lootOpened);
    }

    /// <summary>
    /// This returns the first row for the gacha that has a Count above zero. List.Find returns null
    /// when there is none.
    /// </summary>
    public PanelMenuLootSelectObject GetLootSelectObject(GachaType gacha)
    {
        return lootObjects.Find(x => (x.ID == gacha && x.Count > 0));
    }
    #endregion
    #region Inventory

    /// <summary>
    /// This sizes the inventory grid and creates five rows of pooled cells. For example, with
    /// widthInv 1920 and cellWidth 200, maxPerLine is 9, the grid starts at x = (9 - 1) * -200 / 2
    /// = -800, and 45 cells are made.
    /// </summary>
    private void InitInventory(float width)
    {
        float widthInv = width;
        float heightInv = 666;

        float widthOffset = 24;
        float heightOffset = 192f;

        // ResolutionX shrinks the grid and moves it 24 units up, and raises the scroll frame and
        // shortens the scrollbar by 48.
        if (UIManager.ResolutionX)
        {
            widthInv -= 176;
            heightInv -= 48f;
            heightOffset -= 24f;

            Vector3 posScroll = objInventoryScroll.transform.localPosition;
            posScroll.y += 24f;
            objInventoryScroll.transform.localPosition = posScroll;

            posScroll = spriteInventoryScroll.cachedTransform.localPosition;
            posScroll.y += 48f;
            spriteInventoryScroll.cachedTransform.localPosition = posScroll;

            UIScrollBarWrap scroll = objScrollbarInventory.GetComponent<UIScrollBarWrap>();
            scroll.widgetForeground.height -= 48;
            scroll.widgetBackground.height -= 48;
        }

        widgetDragInventory.width = (int)widthInv;
        widgetDragInventory.height = (int)heightInv;
        widgetDragInventory.MarkAsChanged();

        gridInventory.maxPerLine = Mathf.FloorToInt(widthInv / gridInventory.cellWidth);

        gridInventory.transform.localPosition = new Vector3((gridInventory.maxPerLine - 1) * -gridInventory.cellWidth / 2f, heightOffset);
        gridInventory.Init(5, heightInv, WrapInventory);

        panelInventoryScroll.SetRect(0f, 0f, widthInv, heightInv);

        // The scrollbar sits 24 units in from the grid's right edge.
        objScrollbarInventory.transform.localPosition = new Vector3(widthInv / 2f - widthOffset, 0f);

        //-----------------------------//

        int i, count = 5 * gridInventory.maxPerLine;

        GameObject objInventory;
        // The prefab is loaded after sizing. If it is missing, the method logs an error and leaves
        // inventoryObjects null.
        GameObject goInventoryObject = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuItemObject");
        if (goInventoryObject == null)
        {
            Debug.LogError("No InventoryObject!");
            return;
        }

        inventoryObjects = new List<PanelMenuItemObject>();

        for (i = 0; i < count; i++)
        {
            objInventory = NGUITools.AddChild(gridInventory.gameObject, goInventoryObject);
            objInventory.name = "Inv_" + i.ToString("00");
            inventoryObjects.Add(objInventory.GetComponent<PanelMenuItemObject>());
            inventoryObjects[i].InitItem(true);
        }
    }
    /// <summary>
    /// This gathers items from nine categories in a fixed order, sorts them by the active sort,
    /// applies the type, tier and class filters into inventoryItems, and fills the pool up to
    /// inventoryItemMax.
    /// </summary>
    private void LoadInventory()
    {
        int j, i, virtualCount;
        int count = 0;
        int direction = 1;

        ItemInventory items = GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory;
        List<ItemInfo> listItems = new List<ItemInfo>();
        listItems.AddRange(items.GetLevelUpItems());
        listItems.AddRange(items.GetRankUpItems());
        listItems.AddRange(items.GetBoostItems());
        listItems.AddRange(items.GetHealReviveItems());
        listItems.AddRange(items.GetEnergyRefillItems());
        listItems.AddRange(items.GetOverDriveMaterialItems());
        listItems.AddRange(items.GetSmashingSkillMaterialItems());
        listItems.AddRange(items.GetStealSkillMaterialItems());
        listItems.AddRange(items.GetAutoWinTicketItems());

        // If no sort is active this stays RATING, which has no case below, so items keep their
        // gathering order.
        eFilterSort sortSelected = eFilterSort.RATING;
        foreach (KeyValuePair<eFilterSort, FilterSortInfo> kvp in filterSortInventory)
        {
            if (kvp.Value.Active)
            {
                sortSelected = kvp.Key;
                direction = kvp.Value.Direction;
                break;
            }
        }

        // A negative direction sorts ascending and any other value sorts descending. OrderBy is
        // stable, so equal keys keep their gathering order.
        switch(sortSelected)
        {
            case eFilterSort.TIER:
                if (direction < 0)
                {
                    listItems = listItems.OrderBy(x => x.Tier).ToList();
                }
                else
                {
                    listItems = listItems.OrderByDescending(x => x.Tier).ToList();
                }
                break;
            case eFilterSort.TYPE:
                if (direction < 0)
                {
                    listItems = listItems.OrderBy(x => ItemBase.GetItemOrder(x.Item)).ToList(); ;
                }
                else
                {
                    listItems = listItems.OrderByDescending(x => ItemBase.GetItemOrder(x.Item)).ToList();
                }
                break;
        }

        // The list is cleared and reused rather than replaced, and WrapInventory reads the same
        // field.
        if (inventoryItems == null)
        {
            inventoryItems = new List<ItemInfo>();
        }
        else
        {
            inventoryItems.Clear();
        }

        virtualCount = listItems.Count;
        for (j = 0; j < virtualCount; ++j)
        {
            // Rank-up materials and the three skill materials are each tested against a single
            // filter value. Every other category is tested against its own category number.
            if (filterTypesInventory.ContainsKey(eFilterType.TYPE))
            {
                switch (listItems[j].Item)
                {
                    case eItemCategory.CHAR_RANKUP_MATERIAL:
                        if (!filterTypesInventory[eFilterType.TYPE].Contains((int)eFilterRankUpItemType.ITEM))
                            continue;
                        break;
                    case eItemCategory.SKILL_MATERIAL_SMASH:
                    case eItemCategory.SKILL_MATERIAL_STYLE:
                    case eItemCategory.SKILL_MATERIAL_STEAL:
                        if (!filterTypesInventory[eFilterType.TYPE].Contains((int)eFilterSkillMaterialItemType.ITEM))
                            continue;
                        break;
                    default:
                        if (!filterTypesInventory[eFilterType.TYPE].Contains((int)listItems[j].Item))
                            continue;
                        break;
                }
            }
            if (filterTypesInventory.ContainsKey(eFilterType.TIER))
            {
                if (!filterTypesInventory[eFilterType.TIER].Contains(listItems[j].Tier))
                    continue;
            }
            // Materials are tested by Subtype2. Rank-up materials subtract one when positive, so
            // Subtype2 3 is tested as 2 and 0 stays 0. Boosts map Subtype1 through
            // BoostCollection.GetBoostClass. Any other category passes only if the NONE class is
            // selected.
            if (filterTypesInventory.ContainsKey(eFilterType.CLASS))
            {
                switch(listItems[j].Item)
                {
                    case eItemCategory.OVERDRIVE_MATERIAL:
                    case eItemCategory.SKILL_MATERIAL_SMASH:
                    case eItemCategory.SKILL_MATERIAL_STYLE:
                    case eItemCategory.SKILL_MATERIAL_STEAL:
                    case eItemCategory.CHAR_LEVELUP_MATERIAL:
                        if (!filterTypesInventory[eFilterType.CLASS].Contains(listItems[j].Subtype2))
                            continue;
                        break;
                    case eItemCategory.CHAR_RANKUP_MATERIAL:
                        if (!filterTypesInventory[eFilterType.CLASS].Contains((listItems[j].Subtype2 > 0) ? listItems[j].Subtype2 - 1 : listItems[j].Subtype2))
                            continue;
                        break;
                    case eItemCategory.BOOSTS:
                        if (!filterTypesInventory[eFilterType.CLASS].Contains(BoostCollection.GetBoostClass((eBoostID)listItems[j].Subtype1)))
                            continue;
                        break;
                    default:
                        if (!filterTypesInventory[eFilterType.CLASS].Contains((int)eFilterClassType.NONE))
                            continue;
                        break;
                }
            }

            inventoryItems.Add(listItems[j]);
        }

        // For example, with a pool of 45, 20 filtered items and a cap of 999, 20 cells are filled
        // and the remaining 25 are disabled below.
        virtualCount = Mathf.Min(
            inventoryObjects.Count,
            inventoryItems.Count,
            inventoryItemMax);

        for (i = 0; i < virtualCount; i++)
        {
            inventoryObjects[i].EnableItem(inventoryItems[i]);
            count++;
        }

        for (i = count; i < inventoryObjects.Count; i++)
        {
            inventoryObjects[i].DisableItem();
        }

        // FilterTotal receives the full filtered count, not the number of cells shown.
        filterInventoryObj.FilterTotal(inventoryItems.Count);

        // Reposition gets the full item count, so the scroll range covers every row, and
        // WrapInventory fills rows beyond the pool.
        gridInventory.Reposition(inventoryItems.Count, 0);
        gridInventory.GetComponentInParent<UIScrollView>().ResetPosition();
    }
    /// <summary>
    /// index is the first pool slot of a line and row is the data row now shown there. For example,
    /// with maxPerLine 9, row 7 at index 18 puts items 63 to 71 into slots 18 to 26. Slots past the
    /// data end are disabled, and n is clamped to the pool size.
    /// </summary>
    private void WrapInventory(int index, int row)
    {
        int maxPerLine = gridInventory.maxPerLine;
        int n = Mathf.Clamp(index + maxPerLine, 0, inventoryObjects.Count);

        int j = row * maxPerLine;
        int virtualCount = inventoryItems.Count;

        for (int i = index; i < n; ++i)
        {
            if (j < virtualCount)
            {
                inventoryObjects[i].EnableItem(inventoryItems[j]);
            }
            else
            {
                inventoryObjects[i].DisableItem();
            }
            ++j;
        }
    }

    #endregion
    #region Stash

    /// <summary>
    /// This sizes the stash grid the same way as InitInventory and also moves the sell and claim
    /// buttons up on ResolutionX screens. Each stash cell is given the item prefab. Only a missing
    /// stash prefab stops creation.
    /// </summary>
    private void InitStash(float width)
    {
        float widthStash = width;
        float heightStash = 666f;
        float widthOffset = 24f;
        float heightOffset = 192f;

        if (UIManager.ResolutionX)
        {
            widthStash -= 176f;
            heightStash -= 48f;
            heightOffset -= 24f;

            Vector3 posScroll = objStashScroll.transform.localPosition;
            posScroll.y += 24f;
            objStashScroll.transform.localPosition = posScroll;

            posScroll = spriteStashScroll.cachedTransform.localPosition;
            posScroll.y += 48f;
            spriteStashScroll.cachedTransform.localPosition = posScroll;

            UIScrollBarWrap scroll = objScrollbarStash.GetComponent<UIScrollBarWrap>();
            scroll.widgetForeground.height -= 48;
            scroll.widgetBackground.height -= 48;

            posScroll = objButtonStashSell.transform.localPosition;
            posScroll.y += 48f;
            objButtonStashSell.transform.localPosition = posScroll;

            posScroll = objButtonStashClaim.transform.localPosition;
            posScroll.y += 48f;
            objButtonStashClaim.transform.localPosition = posScroll;
        }

        widgetDragStash.width = (int)widthStash;
        widgetDragStash.height = (int)heightStash;
        widgetDragStash.MarkAsChanged();

        gridStash.maxPerLine = Mathf.FloorToInt(widthStash / gridStash.cellWidth);

        gridStash.transform.localPosition = new Vector3((gridStash.maxPerLine - 1) * -gridStash.cellWidth / 2f, heightOffset);
        gridStash.Init(5, heightStash, WrapStash);

        panelStashScroll.SetRect(0f, 0f, widthStash, heightStash);

        objScrollbarStash.transform.localPosition = new Vector3(widthStash / 2f - widthOffset, 0f);

        //-----------------------------//

        int i, count = 5 * gridStash.maxPerLine;

        GameObject objStash;

        GameObject goStashObject = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuLootStashObject");
        GameObject goInventoryObject = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuItemObject");
        if (goStashObject == null)
        {
            Debug.LogError("No StashObject!");
            return;
        }

        stashObjects = new List<PanelMenuLootStashObject>();

        for (i = 0; i < count; i++)
        {
            objStash = NGUITools.AddChild(gridStash.gameObject, goStashObject);
            objStash.name = "Stash_" + i.ToString("00");
            stashObjects.Add(objStash.GetComponent<PanelMenuLootStashObject>());
            stashObjects[i].InitStash(goInventoryObject);
        }
    }
    /// <summary>
    /// This reads the stash list, sorts and filters it the same way as LoadInventory but through
    /// each entry's Info, fills the pool, and then clears the whole selection.
    /// </summary>
    private void LoadStash()
    {
        int i, count = 0;
        int direction = 1;

        List<StashItemInfo> listItems = GameManager.Instance.MyPlayerData.MyPlayerInventory.GetStashListInfo();
        ItemInfo nextItem = null;

        eFilterSort sortSelected = eFilterSort.RATING;
        foreach (KeyValuePair<eFilterSort, FilterSortInfo> kvp in filterSortStash)
        {
            if (kvp.Value.Active)
            {
                sortSelected = kvp.Key;
                direction = kvp.Value.Direction;
                break;
            }
        }

        switch (sortSelected)
        {
            case eFilterSort.TIER:
                if (direction < 0)
                {
                    listItems = listItems.OrderBy(x => x.Info.Tier).ToList();
                }
                else
                {
                    listItems = listItems.OrderByDescending(x => x.Info.Tier).ToList();
                }
                break;
            case eFilterSort.TYPE:
                if (direction < 0)
                {
                    listItems = listItems.OrderBy(x => ItemBase.GetItemOrder(x.Item.m_eCategory)).ToList(); ;
                }
                else
                {
                    listItems = listItems.OrderByDescending(x => ItemBase.GetItemOrder(x.Item.m_eCategory)).ToList();
                }
                break;
        }

        if (stashItems == null)
        {
            stashItems = new List<StashItemInfo>();
        }
        else
        {
            stashItems.Clear();
        }

        for (i = 0; i < listItems.Count; ++i)
        {
            nextItem = listItems[i].Info;

            if (filterTypesStash.ContainsKey(eFilterType.TYPE))
            {
                switch (nextItem.Item)
                {
                    case eItemCategory.CHAR_RANKUP_MATERIAL:
                        if (!filterTypesStash[eFilterType.TYPE].Contains((int)eFilterRankUpItemType.ITEM))
                            continue;
                        break;
                    case eItemCategory.SKILL_MATERIAL_SMASH:
                    case eItemCategory.SKILL_MATERIAL_STYLE:
                    case eItemCategory.SKILL_MATERIAL_STEAL:
                        if (!filterTypesStash[eFilterType.TYPE].Contains((int)eFilterSkillMaterialItemType.ITEM))
                            continue;
                        break;
                    default:
                        if (!filterTypesStash[eFilterType.TYPE].Contains((int)nextItem.Item))
                            continue;
                        break;
                }
            }
            if (filterTypesStash.ContainsKey(eFilterType.TIER))
            {
                if (!filterTypesStash[eFilterType.TIER].Contains(nextItem.Tier))
                    continue;
            }
            if (filterTypesStash.ContainsKey(eFilterType.CLASS))
            {
                switch (nextItem.Item)
                {
                    case eItemCategory.CHAR_LEVELUP_MATERIAL:
                    case eItemCategory.OVERDRIVE_MATERIAL:
                    case eItemCategory.SKILL_MATERIAL_SMASH:
                    case eItemCategory.SKILL_MATERIAL_STYLE:
                        if (!filterTypesStash[eFilterType.CLASS].Contains(nextItem.Subtype2))
                            continue;
                        break;
                    case eItemCategory.CHAR_RANKUP_MATERIAL:
                        if (!filterTypesStash[eFilterType.CLASS].Contains((nextItem.Subtype2 > 0) ? nextItem.Subtype2 - 1 : nextItem.Subtype2))
                            continue;
                        break;
                    case eItemCategory.BOOSTS:
                        if (!filterTypesStash[eFilterType.CLASS].Contains(BoostCollection.GetBoostClass((eBoostID)nextItem.Subtype1)))
                            continue;
                        break;
                    default:
                        if (!filterTypesStash[eFilterType.CLASS].Contains((int)eFilterClassType.NONE))
                            continue;
                        break;
                }
            }

            stashItems.Add(listItems[i]);
        }

        int virtualCount = Mathf.Min(
            stashObjects.Count, 
            stashItems.Count, 
            stashItemMax);

        for (i = 0; i < virtualCount; i++)
        {
            // Each cell gets its pool slot, its stash index for selection tracking, the item and
            // its info, and starts marked valid.
            stashObjects[count].EnableStash(count, stashItems[i].Index, stashItems[i].Item, stashItems[i].Info);
            stashObjects[count].ValidStash(true, true);
            count++;
        }

        for (i = count; i < stashObjects.Count; i++)
        {
            stashObjects[i].DisableStash();
        }

        filterStashObj.FilterTotal(stashItems.Count);

        gridStash.Reposition(stashItems.Count, 0);
        gridStash.GetComponentInParent<UIScrollView>().ResetPosition();

        // Every reload, including a filter change or a stash change, drops the current selection,
        // the selected info, the invalid list and the sell total, and hides all three action
        // buttons.
        if (stashSelected == null)
        {
            stashSelected = new List<int>();
        }
        else
        {
            stashSelected.Clear();
        }

        if (stashSelectedInfo == null)
        {
            stashSelectedInfo = new List<ItemInfo>();
        }
        else
        {
            stashSelectedInfo.Clear();
        }

        if (stashSelectedInvalid == null)
        {
            stashSelectedInvalid = new List<ItemInfo>();
        }
        else
        {
            stashSelectedInvalid.Clear();
        }
        stashItemSellTotal = 0;

        objButtonStashClaim.SetActive(false);
        objButtonStashClaimInvalid.SetActive(false);
        objButtonStashSell.SetActive(false);
    }
    /// <summary>
    /// This works like WrapInventory, but also restores each cell's selected mark by its stash
    /// index and marks it invalid if its info is in stashSelectedInvalid.
    /// </summary>
    private void WrapStash(int index, int row)
    {
        int maxPerLine = gridStash.maxPerLine;
        int n = Mathf.Clamp(index + maxPerLine, 0, stashObjects.Count);

        int j = row * maxPerLine;
        int virtualCount = stashItems.Count ;

        ItemInfo nextInfo = null;

        for (int i = index; i < n; ++i)
        {
            if (j < virtualCount)
            {
                nextInfo = stashItems[j].Info;
                stashObjects[i].EnableStash(i, stashItems[j].Index, stashItems[j].Item, nextInfo);
                stashObjects[i].SelectStash(stashSelected.Contains(stashObjects[i].IndexStash), true);
                stashObjects[i].ValidStash(!stashSelectedInvalid.Contains(nextInfo), true);
            }
            else
            {
                stashObjects[i].DisableStash();
            }
            ++j;
        }
    }

    #endregion
    #region Filters

    /// <summary>
    /// This adds one filter object to the inventory panel and one to the stash panel. Both start
    /// with TYPE as the active sort at direction 1, which sorts descending, and with empty type
    /// filters, which show everything. The filter object reports changes through the toggle and
    /// filter callbacks.
    /// </summary>
    private void InitFilters()
    {
        GameObject filterObjPrefab = Resources.Load("03_UI_Assets/Prefabs/Menu/PanelMenuFilterObject") as GameObject;

        GameObject filterObj = NGUITools.AddChild(panelInventory.gameObject, filterObjPrefab);
        filterSortInventory = new Dictionary<eFilterSort, FilterSortInfo>();
        filterSortInventory.Add(eFilterSort.TYPE, new FilterSortInfo(true, 1));

        filterTypesInventory = new Dictionary<eFilterType, List<int>>();

        filterInventoryObj = filterObj.GetComponent<PanelMenuFilterObject>();
        filterInventoryObj.InitFilters(
            eFilterMode.INVENTORY,
            filterSortInventory, filterTypesInventory,
            panelInventoryScroll.GetComponent<UIScrollView>(), gridInventory, null,
            OnInventoryFilterToggle, OnInventoryFilter);

        filterObj = NGUITools.AddChild(panelStash.gameObject, filterObjPrefab);
        filterSortStash = new Dictionary<eFilterSort, FilterSortInfo>();
        filterSortStash.Add(eFilterSort.TYPE, new FilterSortInfo(true, 1));

        filterTypesStash = new Dictionary<eFilterType, List<int>>();

        filterStashObj = filterObj.GetComponent<PanelMenuFilterObject>();
        filterStashObj.InitFilters(
            eFilterMode.INVENTORY,
            filterSortStash, filterTypesStash,
            panelStashScroll.GetComponent<UIScrollView>(), gridStash, null,
            OnStashFilterToggle, OnStashFilter);
    }
    /// <summary>
    /// When the filter opens, this caps filled cells to a whole multiple of gridMax. For example,
    /// with 45 cells and gridMax 20, integer division gives 2, so the cap is 40 and cells 40 to 44
    /// are disabled. Closing the filter restores the cap to the pool size.
    /// </summary>
    private void OnInventoryFilterToggle(bool toggle, int gridMax, float time)
    {
        if (toggle)
        {
            //Case 1:   One page max
            //Case 2:   Less then gridMax
            //Case 3:   More then gridMax
            inventoryItemMax = Mathf.FloorToInt(inventoryObjects.Count / gridMax) * gridMax;

            int i, count = inventoryObjects.Count;
            for (i = inventoryItemMax; i < count; i++)
            {
                inventoryObjects[i].DisableItem();
            }
        }
        else
        {
            inventoryItemMax = inventoryObjects.Count;
        }
    }
    /// <summary>
    /// This replaces both dictionaries with the filter object's versions and rebuilds the list.
    /// </summary>
    private void OnInventoryFilter(Dictionary<eFilterSort, FilterSortInfo> sort, Dictionary<eFilterType, List<int>> types)
    {
        filterSortInventory = sort;
        filterTypesInventory = types;

        LoadInventory();
    }
    /// <summary>
    /// This follows the same rule as OnInventoryFilterToggle, applied to the stash pool and
    /// stashItemMax.
    /// </summary>
    private void OnStashFilterToggle(bool toggle, int gridMax, float time)
    {
        if (toggle)
        {
            //Case 1:   One page max
            //Case 2:   Less then gridMax
            //Case 3:   More then gridMax
            stashItemMax = Mathf.FloorToInt(stashObjects.Count / gridMax) * gridMax;

            int i, count = stashObjects.Count;
            for (i = stashItemMax; i < count; i++)
            {
                stashObjects[i].DisableStash();
            }
        }
        else
        {
            stashItemMax = stashObjects.Count;
        }
    }
    private void OnStashFilter(Dictionary<eFilterSort, FilterSortInfo> sort, Dictionary<eFilterType, List<int>> types)
    {
        filterSortStash = sort;
        filterTypesStash = types;

        LoadStash();
    }
    #endregion

    #region Sub-Navigation
    /// <summary>
    /// The tab index is cast straight to eLootState, so the order in GetSubNavigation must match
    /// the enum numbering. It returns true when the panel ends in the requested state, including
    /// when it was already there.
    /// </summary>
    private bool OnAttemptSubNavigation(int index)
    {
        eLootState state = (eLootState) index;
        State = state;
        RGA.OnLootSectionTab(state);
        return _state == state;
    }

    /// <summary>
    /// These four labels give tab indices 0 to 3, which the badge refreshes and state casts
    /// elsewhere rely on.
    /// </summary>
    private static List<string> GetSubNavigation()
    {
        return new List<string>
        {
            I2.Loc.ScriptLocalization.Get("k_LOOT_NAV_CASE_MAIN"),
            I2.Loc.ScriptLocalization.Get("k_LOOT_NAV_CASE_SHARD"),
            I2.Loc.ScriptLocalization.Get("k_ITEMS"),
            I2.Loc.ScriptLocalization.Get("k_STASH"),
        };
    }
    
    #endregion

    #region Events
    /// <summary>
    /// While active, this goes through the sub-navigation so the tab bar and the state stay in
    /// step. While inactive, it changes state directly without a tab bar.
    /// </summary>
    private void OnLootSubStateChange(eLootState state, bool instant)
    {
        if (Active)
        {
            PanelMenuSubNavigation.OnAttemptSubNavigationEvent((int)state);
        }
        else if (_state != state)
        {
            ChangeState(state, instant);
        }
    }
    /// <summary>
    /// This refreshes a single gacha, but only while the panel is active. A gacha on the current
    /// tab updates its pooled object, or reloads the whole list if no object holds it. Its tab
    /// badges are then refreshed, and a gacha on the ALL tab refreshes both.
    /// </summary>
    private void OnLootGachaUpdate(GachaType type)
    {
        if (!Active) return;

        Gacha refGacha = GameManager.Instance.MyWareHouse.MyGachaWarehouse.GetGachaReference(type);
        if (refGacha == null)
        {
            return;
        }

        if (refGacha.ValidTab(gachaTab))
        {
            PanelMenuLootGachaObject loot = gachaObjects.Find(x => x.Type == type);
            if (loot != null)
            {
                loot.EnableGacha(refGacha);
            }
            else
            {
                LoadGachaList(gachaTab);
            }
        }
        if (refGacha.m_eGachaTab == eGachaTabType.ALL || refGacha.m_eGachaTab == eGachaTabType.MAIN)
            OnLootBadgeUpdate(eLootState.GACHA);
        if (refGacha.m_eGachaTab == eGachaTabType.ALL || refGacha.m_eGachaTab == eGachaTabType.SHARDS)
            OnLootBadgeUpdate(eLootState.GACHA_SHARDS);
    }
    /// <summary>
    /// Only GACHA, GACHA_SHARDS and STASH have badges. Other states are ignored.
    /// </summary>
    private void OnLootBadgeUpdate(eLootState state)
    {
        switch (state)
        {
            case eLootState.GACHA:
                PanelMenuSubNavigation.OnRefreshSubNavigationBadgeCount(0,
                    GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.GetAllGachaClaimStateQuantity(eGachaTabType.MAIN));
                break;
            case eLootState.GACHA_SHARDS:
                PanelMenuSubNavigation.OnRefreshSubNavigationBadgeCount(1,
                    GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.GetAllGachaClaimStateQuantity(eGachaTabType.SHARDS));
                break;
            case eLootState.STASH:
                PanelMenuSubNavigation.OnRefreshSubNavigationBadgeCount(3,
                    GameManager.Instance.MyPlayerData.MyPlayerInventory.MyStashInventory.GetStashList().Count);
                break;
        }
    }
    #endregion
    #region Clicks
    /// <summary>
    /// Back is ignored during a transition or a drag, and only shows a toast while the open view is
    /// up. In claim view it returns to a saved menu state or to the list. In inventory and stash it
    /// first closes an open filter. Everywhere else it shows the quit popup.
    /// </summary>
    private void OnLootBack()
    {
        if (InTransition || lootDragActive)
            return;

        if (stateLoot)
        {
            UIManager.OnMenuShowToastEvent();
        }
        else
        {
            switch (_state)
            {
                case eLootState.GACHA:
                case eLootState.GACHA_SHARDS:
                    switch (_stateGacha)
                    {
                        default:
                            UIManager.OnMenuQuitPopupEvent();
                            break;
                        case eLootGachaState.CLAIM:
                            if (_stateMenu != UIManager.MenuState.NULL)
                            {
                                UIManager.OnMenuUITransitionEvent(_stateMenu);
                                _stateMenu = UIManager.MenuState.NULL;
                            }
                            else
                            {
                                StateGacha = eLootGachaState.LIST;
                            }
                            break;
                    }
                    break;
                case eLootState.INVENTORY:
                    if (filterInventoryObj.FilterActive)
                    {
                        filterInventoryObj.FilterToggle(false);
                    }
                    else
                    {
                        UIManager.OnMenuQuitPopupEvent();
                    }
                    break;
                case eLootState.STASH:
                    if (filterStashObj.FilterActive)
                    {
                        filterStashObj.FilterToggle(false);
                    }
                    else
                    {
                        UIManager.OnMenuQuitPopupEvent();
                    }
                    break;
                default:
                    UIManager.OnMenuQuitPopupEvent();
                    break;
            }
        }
    }

    /// <summary>
    /// OnLootBack and LoadGachaLoot read this stored state when leaving the claim view.
    /// </summary>
    private void OnLootBackOverride(UIManager.MenuState stateOverride)
    {
        _stateMenu = stateOverride;
    }

    /// <summary>
    /// This builds a gacha ItemInfo. If the store has a valid entry for it, it shows the purchase
    /// popup with the discounted or regular cost. Otherwise it shows the plain item info popup.
    /// </summary>
    private void OnAttemptLootInfo(GachaType gacha, int quantity)
    {
        if (InTransition || stateLoot)
            return;

        ItemInfo info = new ItemInfo(
            eItemCategory.GACHA,
            (int)gacha,
            0, 0, 0);

        StoreDataItem storeInfo = GameManager.Instance.MyStoreDataManager.GetStoreDataItem(info);

        if ((storeInfo != null) && storeInfo.GetItemValid(false, true))
        {
            PanelPopupStoreItemInfo popup = PopupManager.GetInstance.ActivatePopUp<PanelPopupStoreItemInfo>("PanelPopupStoreItemInfo");
            popup.ShowPopup(storeInfo, storeInfo.GetItemCost(storeInfo.m_bPriceDiscountActive));
        }
        else
        {
            PanelPopupItemInfo popup = PopupManager.GetInstance.ActivatePopUp<PanelPopupItemInfo>("PanelPopupItemInfo");
            popup.ShowPopup(info);
        }
    }
    /// <summary>
    /// instant = true lets a claim go through during a transition. A gacha with upgrades left asks
    /// first, and confirming claims it with all = true so LoadGachaLoot does not hide it.
    /// GachaType.MAX without a reference opens the main tab claim view with no scroll target.
    /// </summary>
    private void OnAttemptLootClaim(GachaType gacha, bool instant)
    {
        if (stateLoot)
            return;

        if (InTransition && !instant)
            return;

        Gacha refGacha = GameManager.Instance.MyWareHouse.MyGachaWarehouse.GetGachaReference(gacha);

        if (refGacha != null)
        {
            if (refGacha.m_UpgradesLeft > 0)
            {
                PopupManager.GetInstance.ActivatePopUp<PanelPopupItemGachaEarly>("PanelPopupItemGachaEarly", string.Empty,
                    (tag, button, obj) =>
                    {
                        switch (button)
                        {
                            case PopupButtonClick.CloseButtonClick:
                                break;
                            case PopupButtonClick.RightButtonClick:
                                LootClaim(gacha, refGacha.m_eGachaTab, true);
                                (obj as PopUpBase).ClosePopup(true);
                                break;
                            default:
                                (obj as PopUpBase).ClosePopup(true);
                                break;
                        }
                    }).ShowPopup(refGacha);
            }
            else
            {
                LootClaim(gacha, refGacha.m_eGachaTab,  false);
            }
        }
        else if (gacha == GachaType.MAX)
        {
            LootClaim(GachaType.MAX, eGachaTabType.MAIN, false);
        }
    }
    /// <summary>
    /// This first moves to the section matching the gacha's tab, instantly, and keeps either gacha
    /// tab for any other tab value. It then enters the claim view only if not already there.
    /// gachaClaim and gachaClaimAll are set before the switch because LoadGachaLoot reads both.
    /// </summary>
    private void LootClaim(GachaType gacha, eGachaTabType tab, bool all)
    {
        switch (tab)
        {
            case eGachaTabType.MAIN:
                if (_state != eLootState.GACHA)
                {
                    ChangeState(eLootState.GACHA, true);
                }
                break;
            case eGachaTabType.SHARDS:
                if (_state != eLootState.GACHA_SHARDS)
                {
                    ChangeState(eLootState.GACHA_SHARDS, true);
                }
                break;
            default:
                if (_state != eLootState.GACHA && _state != eLootState.GACHA_SHARDS)
                {
                    ChangeState(eLootState.GACHA, true);
                }
                break;
        }

        if (_stateGacha != eLootGachaState.CLAIM)
        {
            gachaClaim = gacha;
            gachaClaimAll = all;
            ChangeGachaState(eLootGachaState.CLAIM, false);
        }
    }

    /// <summary>
    /// A second drag start while one is active is ignored. Ending a drag clears the flag, which
    /// lets DelayedLootDrag leave its loop and decide whether to open the chest.
    /// </summary>
    private void OnAttemptLootDrag(PanelMenuLootSelectObject lootObj, bool active)
    {
        if (InTransition)
            return;

        if (active && lootDragActive)
            return;

        // The claim list fades out while a chest is dragged and back in when the drag ends.
        TweenAlpha.Begin(widgetGachaClaim.cachedGameObject, 0.25f, active ? 0f : 1f, 0f);

        lootDragActive = active;

        if (lootObj != null)
            lootObj.Drag = active;

        if (active)
        {
            StartCoroutine("DelayedLootDrag", lootObj);
        }
    }
    /// <summary>
    /// Each frame this moves the dragged chest to the pointer. When the pointer crosses worldOffset
    /// in objDragBase's space, it flips lootObj.World and notifies MenuManager only on a change.
    /// For example, with worldOffset -576, local x -500 turns World on. After release over the
    /// world side, it opens the chest if the network is up, or otherwise tells MenuManager the drag
    /// left the world.
    /// </summary>
    private System.Collections.IEnumerator DelayedLootDrag(PanelMenuLootSelectObject lootObj)
    {
        Camera _camera = UICamera.mainCamera;
        Transform dragBase = objDragBase.transform;

        bool world = false, newWorld = false;
        float worldOffset = -UIManager.RelativeSize.x / 2f + WIDTH_LOOT;
        while (lootDragActive)
        {
            // z is zeroed so the chest stays on the UI plane.
            Vector3 touchPos = _camera.ScreenToWorldPoint(UICamera.lastEventPosition);
            touchPos.z = 0f;
            Vector3 newPos = touchPos;
            Vector3 localPos = dragBase.InverseTransformPoint(touchPos);

            lootObj.DragPosition = newPos;
            if (world && localPos.x <= worldOffset)
                newWorld = lootObj.World = false;
            else if (!world && localPos.x > worldOffset)
                newWorld = lootObj.World = true;

            if (world != newWorld)
            {
                MenuManager.OnLootDragEvent(newWorld);
                world = newWorld;
            }
            yield return null;
        }

        if (world)
        {
            if (AsyncGameManager.GetInstance.CheckNetworkAvailable())
            {
                MenuManager.OnLootOpenEvent(new List<GachaType>() { lootObj.ID }, false);
                OnShowTapToStopEvent(true);
            }
            else
            {
                MenuManager.OnLootDragEvent(false);
            }
        }
    }

    /// <summary>
    /// This toggles one stash entry in the selection, keeps the per-item counts and sell total in
    /// step, re-checks whether the selection can be claimed, and updates the validity marks, the
    /// sell label and the buttons.
    /// </summary>
    private void OnLootStashSelect(int index, int indexStash)
    {
        if (panelStash.InTransition)
        {
            return;
        }

        // A negative index, a negative stash index, or a slot past the pool end is ignored.
        if (index < 0 || indexStash < 0 
            || index >= stashObjects.Count)
        {
            return;
        }

        bool validClaim = false;
        bool validClaimInvalid = false;

        ItemInfo addInfo = null;

        ItemInfo checkItem = stashObjects[index].StashItem.Info;
        if (stashSelected.Contains(indexStash))
        {
            stashSelected.Remove(indexStash);
            stashObjects[index].SelectStash(false, false);

            // Deselecting lowers the matching entry's Quantity, or removes the entry when it would
            // drop below one.
            addInfo = stashSelectedInfo.Find(x => x.Equals(checkItem));
            if (addInfo != null)
            {
                if (addInfo.Quantity <= 1)
                {
                    stashSelectedInfo.Remove(addInfo);
                }
                else
                {
                    addInfo.Quantity--;
                }
            }

            stashItemSellTotal -= GameManager.Instance.MyPlayerData.MyPlayerInventory.CheckSellStashItem(stashObjects[index].StashItem);
        }
        else
        {
            stashSelected.Add(indexStash);
            stashObjects[index].SelectStash(true, false);
            
            // The first selection of an item adds its info. Later selections of an equal item
            // raise that entry's Quantity.
            addInfo = stashSelectedInfo.Find(x => x.Equals(checkItem));
            if (addInfo != null)
            {
                addInfo.Quantity++;
            }
            else
            {
                stashSelectedInfo.Add(checkItem);
            }

            stashItemSellTotal += GameManager.Instance.MyPlayerData.MyPlayerInventory.CheckSellStashItem(stashObjects[index].StashItem);
        }

        stashSelectedInvalid = GameManager.Instance.MyPlayerData.MyPlayerInventory.CheckClaimStashItems(stashSelectedInfo);
        if (stashSelectedInvalid.Count > 0)
        {
            int i, j;
            List<PanelMenuLootStashObject> invalidStash = null;

            // All cells are reset to valid first, then every cell whose info equals an invalid
            // item is marked, so duplicates of one item share the mark.
            for (i = 0; i < stashObjects.Count; i++)
            {
                stashObjects[i].ValidStash(true, false);
            }

            for (i = 0; i < stashSelectedInvalid.Count; i++)
            {
                invalidStash = stashObjects.FindAll(x => x.StashItem != null &&
                    x.StashItem.Info.Equals(stashSelectedInvalid[i]));
                for (j = 0; j < invalidStash.Count; j++)
                {
                    invalidStash[j].ValidStash(false, false);
                }
            }

            // Any invalid item shows only the invalid-claim button. Otherwise the claim button
            // shows when at least one entry is selected.
            validClaim = false;
            validClaimInvalid = true;
        }
        else
        {
            for (int i = 0; i < stashObjects.Count; i++)
            {
                stashObjects[i].ValidStash(true, false);
            }

            validClaim = (stashSelected.Count > 0);
            validClaimInvalid = false;
        }

        labelStashSell.text = string.Format("+{0}", stashItemSellTotal);
        // This centers the icon and the label as a pair. For example, a printed width of 60 with a
        // 40-wide sprite at scale 0.5 gives an offset of 90, so the icon parent sits at -45 and
        // the label at 45.
        float labelOffset = labelStashSell.printedSize.x + spriteStashSell.width * spriteStashSell.cachedTransform.parent.localScale.x + 10f;
        spriteStashSell.cachedTransform.parent.localPosition = new Vector3(-labelOffset / 2f, 0f);
        labelStashSell.cachedTransform.localPosition = new Vector3(labelOffset / 2f, 0f);

        objButtonStashClaim.SetActive(validClaim);
        objButtonStashClaimInvalid.SetActive(validClaimInvalid);
        objButtonStashSell.SetActive((stashItemSellTotal > 0));
    }

    private void OnShowTapToStop(bool status)
    {
        tapToStop.gameObject.SetActive(status);
    }

    /// <summary>
    /// This closes the popup that called back, whichever button was pressed.
    /// </summary>
    void OnPopupOk(string tag, PopupButtonClick button, object obj)
    {
        (obj as PopUpBase).ClosePopup(true);
    }

    /// <summary>
    /// When the open view is shown, the claim list snaps off screen. When it is hidden, the list
    /// snaps back and reloads, since claim counts may have changed. stateLoot is updated last.
    /// </summary>
    void OnLootOpenToggle(bool toggle, bool instant)
    {
        TweenPosition.Begin(widgetGachaClaim.cachedGameObject, 0f, toggle ? posScrollOff : posScrollOn).method = UITweener.Method.EaseInOut;

        if (!toggle)
            LoadGachaLoot(_state);

        panelGachaOpen.LootOpenToggle(toggle, instant, _stateGacha);

        stateLoot = toggle;
    }
    void OnLootOpened(GachaItem item)
    {
        panelGachaOpen.LootOpened(item);
    }
    void OnLootOpenedReset()
    {
        panelGachaOpen.LootOpenedReset();
    }
    /// <summary>
    /// This reloads only when the panel is active and showing the stash, so the current selection
    /// is cleared by the reload.
    /// </summary>
    private void OnStashChanged()
    {
        if (!Active) return;

        if (_state != eLootState.STASH) return;

        LoadStash();

        OnLootBadgeUpdate(eLootState.STASH);
    }
    /// <summary>
    /// This asks MenuManager to open up to LootOpenAllCount owned gacha from the current tab,
    /// passing gachaClaimAll through. Without a network connection it does nothing.
    /// </summary>
    void OnButton_GachaClaimAll()
    {
        if (InTransition || stateLoot) return;
        if (AsyncGameManager.GetInstance.CheckNetworkAvailable())
        {
            MenuManager.OnLootOpenEvent(GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.GetOwnedGacha(
                GameManager.Instance.LootOpenAllCount, gachaTab, gachaClaimAll), true);
        }
    }
    /// <summary>
    /// This goes to the store menu unless the panel is transitioning or the open view is up.
    /// </summary>
    void OnButton_GachaStore()
    {
        if (InTransition || stateLoot) return;

        UIManager.OnMenuUITransitionEvent(UIManager.MenuState.STORE);
    }

    /// <summary>
    /// This sells the selected stash entries, then shows a reward popup with the returned currency
    /// and amount, built as a CURRENCY ItemInfo. OnToggleTallyEvent(false) is raised before the
    /// sale.
    /// </summary>
    void OnButton_StashSell()
    {
        if (InTransition || stateLoot) return;

        if (stashSelected.Count > 0)
        {
            PanelMenuPlayer.OnToggleTallyEvent(false);
            var norneRex = GameManager.Instance.MyPlayerData.MyPlayerInventory.SellStashItems(stashSelected);
            ItemInfo itemInfo = new ItemInfo(eItemCategory.CURRENCY, (int)norneRex.Currency, 0, (int)norneRex.Amount, 0);
            PanelPopupItemReward rewardPopup = PopupManager.GetInstance.ActivatePopUp<PanelPopupItemReward>("PanelPopupItemReward");
            rewardPopup.ShowPopup(I2.Loc.ScriptLocalization.Get("k_INVENTORY_STASH_SELL"), new List<ItemInfo>() { itemInfo });
        }
    }
    /// <summary>
    /// This passes the selected stash indices to ClaimStashItems.
    /// </summary>
    void OnButton_StashClaim()
    {
        if (InTransition || stateLoot) return;

        if (stashSelected.Count > 0)
        {
            GameManager.Instance.MyPlayerData.MyPlayerInventory.ClaimStashItems(stashSelected);
        }
    }
    /// <summary>
    /// This button appears only when the selection contains unclaimable items. It shows the
    /// inventory-full popup, which closes through OnPopupOk.
    /// </summary>
    void OnButton_StashClaimInvalid()
    {
        PanelPopupOk popup = PopupManager.GetInstance.ActivatePopUp<PanelPopupOk>("PanelPopupOk", string.Empty, OnPopupOk);
        popup.ShowPopup(I2.Loc.ScriptLocalization.Get("k_INVENTORY_FULL_LABEL"), I2.Loc.ScriptLocalization.Get("k_INVENTORY_FULL_DESC"), false);
    }
    #endregion

    #region Update
    /// <summary>
    /// For each opened character, while in-game offers are enabled, this looks up a VAULT offer by
    /// the value cast to eRarity and the character's color, and collects the offer's store items.
    /// An offer is shown only when exactly one list was collected and CanShowOfferPopup allows it.
    /// One item opens the store info popup and two open a bundle choice.
    /// </summary>
    private void ShowOfferOnLootOpen(List<GachaItem> a_gachaItems)
    {
        List<List<StoreDataItem>> activeOfferItems = new List<List<StoreDataItem>>();
        foreach(GachaItem d in a_gachaItems)
        {
            if (d.ItemCat == eItemCategory.CHARACTERS && OfferManager.Instance.isIngameOfferEnable)
            {
                CharacterDetails details = GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetCharacter((eCharacterNames)d.SubType1, (eRarity)d.SubType2, true);
                ActiveIngameOfferItem foundOffer = OfferManager.Instance.GetIngameOffer(
                    eIngameOfferPlacement.VAULT,
                    new VaultOfferCondition(d.SubType2, (int)details.CharacterColor));
                if (foundOffer != null)
                {
                    List<StoreDataItem> offerStoreItems = OfferManager.Instance.GetStoreDataItem(foundOffer, GameManager.Instance.MyStoreDataManager.m_ItemCollection);
                    if (offerStoreItems != null)
                        activeOfferItems.Add(offerStoreItems);
                }
            }
        }

        //Just show the FIRST valid offer here, as you can only open 1 loot box at a time here
        if (activeOfferItems.Count == 1)
        {
            if (activeOfferItems[0].Count == 1 && OfferManager.Instance.CanShowOfferPopup())
            {
                PanelMenuStore.OnStoreAttemptInfoEvent(activeOfferItems[0][0], true, string.Empty);
            }
            else if (activeOfferItems[0].Count == 2 && OfferManager.Instance.CanShowOfferPopup())
            {
                PanelMenuStore.OnStoreBundleChoiceEvent(activeOfferItems[0][0], activeOfferItems[0][1], string.Empty);
            }
        }
    }
    #endregion

}
