/*
 * Runs a menu panel with two item views, boosts and heal/revive kits, beside a row of team slots.
 * InitializePanel builds every item widget once from Resources prefabs and subscribes the panel to
 * static events. Item widgets and other panels raise those events, so buying, using, picking an
 * amount and picking a team member all arrive through the handlers at the end of the class.
 * SetItems must run before a view opens, because it stores the team list, the selected slot and
 * whole-team mode that the loaders and UseItem read. Using or buying changes inventory or team
 * health, raises OnItemsRefreshEvent to reload the open view, and then saves.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using NorneRex;

using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// A PanelBase whose three child panels (team, boosts, heal/revive) are shown or hidden as a group
/// by State and by the enable and disable hooks.
/// </summary>
public class PanelMenuItems : PanelBase
{
    /// <summary>
    /// Team row. InitTeam fills gridTeam with five slot objects, whichever view is open.
    /// </summary>
    public PanelBase panelTeam;
    public UIGrid gridTeam;

    /// <summary>
    /// Boost view. panelBoostsScroll and widgetDragBoosts are sized in InitBoosts to the usable
    /// screen width.
    /// </summary>
    public PanelBase panelBoosts;
    public UIPanel panelBoostsScroll;
    public UIWidget widgetDragBoosts;
    public UIGrid gridBoostsActive, gridBoosts;

    /// <summary>
    /// Heal/revive view. labelHealInvalid shows only when no kit fits the selected wrestler or
    /// team.
    /// </summary>
    public PanelBase panelHealRevives;
    public UIWidget widgetDragHealRevives;
    public UILabel labelHealInvalid;
    public UIScrollView panelHealRevivesScroll;
    public UIGrid gridHealRevives;

    /// <summary>
    /// selectIndex is the list position of the item whose amount is being edited, or -1 for none.
    /// itemCount is the number of kits last laid out, so recentring can be skipped when it is
    /// unchanged. teamIndex is the selected slot, or -1. teamCount is the number of non-null team
    /// members.
    /// </summary>
    private int selectIndex = -1, itemCount, teamIndex = -1, teamCount;
    /// <summary>
    /// teamActive means kits apply to the whole team, not one slot. It is set by SetItems and by
    /// the sub-navigation tab.
    /// </summary>
    private bool healActive, teamActive;

    /// <summary>
    /// The view currently open. NONE until SetItems or State assigns one.
    /// </summary>
    private eItemsState _state = eItemsState.NONE;
    /// <summary>
    /// Setting State switches views through ChangeState. The switch is instant whenever the panel's
    /// Active is false, so a hidden panel does not animate.
    /// </summary>
    public eItemsState State
    {
        get
        {
            return _state;
        }
        set
        {
            ChangeState(value, !Active || (!Active && false));
        }
    }

    /// <summary>
    /// Item whose amount was changed last. OnAttemptBuy reads its Amount and Info when a charge
    /// succeeds.
    /// </summary>
    private PanelMenuItemSelectObject selectCurrent;
    /// <summary>
    /// The caller's list, held by reference. UseItem writes new health into these entries and
    /// mirrors it to CurrentTeam by slot index.
    /// </summary>
    private List<CharacterDetails> teamDetails;
    private List<PanelMenuItemSelectBoostObject> boostActiveObjects;
    private List<PanelMenuItemSelectObject> boostObjects;
    private List<PanelMenuItemTeamObject> teamObjects;
    private List<PanelMenuItemSelectObject> healObjects;

    /// <summary>
    /// Created only when UIManager.ResolutionX is true. Every use of it is guarded by that same
    /// flag.
    /// </summary>
    private PanelMenuEdgeObject edgeObject;

    /// <summary>
    /// Static hooks raised from outside this class. Handlers are attached in InitializePanel and
    /// detached in DestroyPanel, so only one live instance should be subscribed at a time.
    /// </summary>
    public static Action<PanelMenuItemSelectObject, int, NorneRex.dm> OnAttemptItemBuyEvent;
    public static Action<PanelMenuItemSelectObject, int> OnAttemptItemUseEvent;
    public static Action<PanelMenuItemSelectObject, int, bool> OnItemsAmountChangeEvent;
    public static Action<int> OnItemsTeamSelectEvent;
    /// <summary>
    /// The bool asks the handler to also reload the team row after reloading the view.
    /// </summary>
    public static Action<eItemsState, bool> OnItemsRefreshEvent;
    public static Action OnItemsBackEvent;

    /// <summary>
    /// Audio identifiers used with AudioManager.PlayAudio for purchases and for heal or revive use.
    /// </summary>
    public string buySFXIdentifier = "Purchased";
    public eAudioSource buyAudioSource = eAudioSource.UI_STATE;

    public string healingSFXIdentifier = "Healing";
    public eAudioSource healingAudioSource = eAudioSource.UI_STATE;
    /// <summary>
    /// Menu to return to on back. ALLIANCE also switches the loaders to alliance kit types.
    /// </summary>
    private UIManager.MenuState _stateMenu;
    /// <summary>
    /// Cost kept from OnAttemptItemBuy so that OnAttemptBuy, which only receives a success flag,
    /// can report it.
    /// </summary>
    private NorneRex.dm currCost;

    /// <summary>
    /// Builds every widget up front, so later loads only enable, disable or refill existing
    /// objects. All three lists must exist before any event can fire.
    /// </summary>
    public override void InitializePanel()
    {
        float width = UIManager.RelativeSize.x;

        InitTeam();
        InitBoosts(width);
        InitHealRevives(width);

        // The edge object exists only at this resolution. The 176 px taken from the panel width in
        // the init methods appear to leave room for it.
        if (UIManager.ResolutionX)
        {
            edgeObject = NGUITools.AddChild(base.gameObject,
                Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuEdgeObject")).GetComponent<PanelMenuEdgeObject>();
            edgeObject.InitEdge(width);
        }

        // Initializes the child panels only after their grids are filled, so they start with their
        // content in place.
        panelTeam.Initialize(true);
        panelBoosts.Initialize(true);
        panelHealRevives.Initialize(true);

        // Subscribes to the static events last, after the widget lists exist, so no handler can
        // run against an empty list.
        OnAttemptItemBuyEvent += OnAttemptItemBuy;
        OnAttemptItemUseEvent += OnAttemptItemUse;
        OnItemsAmountChangeEvent += OnItemsAmountChange;
        OnItemsTeamSelectEvent += OnItemsTeamSelect;
        OnItemsRefreshEvent += OnItemsRefresh;
        OnItemsBackEvent += OnItemsBack;
    }
    /// <summary>
    /// Detaches exactly the handlers that InitializePanel attached. If this is skipped, the static
    /// events keep a reference to a destroyed panel.
    /// </summary>
    public override void DestroyPanel()
    {
        OnAttemptItemBuyEvent -= OnAttemptItemBuy;
        OnAttemptItemUseEvent -= OnAttemptItemUse;
        OnItemsAmountChangeEvent -= OnItemsAmountChange;
        OnItemsTeamSelectEvent -= OnItemsTeamSelect;
        OnItemsRefreshEvent -= OnItemsRefresh;
        OnItemsBackEvent -= OnItemsBack;
    }

    /// <summary>
    /// Shows the child panels for the current state, sets up sub-navigation, then reloads the
    /// content. Expects _state to have been set by SetItems first.
    /// </summary>
    public override void PrepareEnablePanel(bool instant)
    {
        switch (_state)
        {
            case eItemsState.BOOST:
                panelBoosts.Enable(instant);
                PanelMenuSubNavigation.OnSubNavigationNavEvent(-1, null, null);
                break;
            case eItemsState.HEAL_REVIVE:
                panelHealRevives.Enable(instant);
                panelTeam.Enable(instant);

                // The wrestler/team tabs appear only when there are at least two members. Tab 1 is
                // preselected in whole-team mode. With one member the sub-navigation is cleared
                // with -1.
                if (teamCount > 1)
                    PanelMenuSubNavigation.OnSubNavigationNavEvent(teamActive ? 1 : 0, GetSubNavigation(), OnAttemptSubNavigation);
                else
                    PanelMenuSubNavigation.OnSubNavigationNavEvent(-1, null, null);
                break;
        }

        // When instant, the edge shows with no delay. Otherwise it uses the panel's own delayOn.
        if (UIManager.ResolutionX)
            edgeObject.EnableEdge(instant ? 0f : this.delayOn);

        // Reloads without the team row, because SetItems has already laid out the team.
        OnItemsRefresh(_state, false);

        UIManager.OnMenuSubstateChangeEvent(1);
        UIManager.Instance.ToggleBackground(true, false);

        MenuManager.OnCameraBlurEvent(true);
    }

    /// <summary>
    /// Hides the team panel in both views, including BOOST, where ChangeState had already disabled
    /// it.
    /// </summary>
    public override void PrepareDisablePanel(bool instant)
    {
        switch (_state)
        {
            case eItemsState.BOOST:
                panelBoosts.Disable(instant);
                panelTeam.Disable(instant);
                break;
            case eItemsState.HEAL_REVIVE:
                panelHealRevives.Disable(instant);
                panelTeam.Disable(instant);
                break;
        }

        if (UIManager.ResolutionX)
            edgeObject.DisableEdge(instant ? 0f : this.delayOff);
    }

    /// <summary>
    /// Disables the old view's panel, enables the new one and loads its data. _state is assigned
    /// only at the end, so the loaders still see the previous state.
    /// </summary>
    private void ChangeState(eItemsState newState, bool instant)
    {
        // Same state does nothing: no reload, and the selection is kept.
        if (_state == newState)
            return;

        // Clears the selection because indices from the old list mean nothing in the new one.
        selectIndex = -1;

        // Leaving BOOST hides only the boost panel. The team panel stays as it is until the new
        // state decides.
        switch (_state)
        {
            case eItemsState.BOOST:
                panelBoosts.Disable(instant);
                break;
            case eItemsState.HEAL_REVIVE:
                panelHealRevives.Disable(instant);
                break;
        }

        // BOOST hides the team row because boosts are not tied to a member. HEAL_REVIVE shows it
        // and loads kits that match the current health of the team.
        switch (newState)
        {
            case eItemsState.BOOST:
                panelBoosts.Enable(instant);
                panelTeam.Disable(instant);

                LoadBoosts();
                break;
            case eItemsState.HEAL_REVIVE:
                panelHealRevives.Enable(instant);
                panelTeam.Enable(instant);

                // Alliance menus list alliance kit types, except during the heal and revive
                // tutorials (see LoadAllianceHealRevives).
                if (_stateMenu == UIManager.MenuState.ALLIANCE)
                    LoadAllianceHealRevives();
                else
                    LoadHealRevives();
                break;
        }
        // Set after loading. Any handler that reads _state during the load still sees the old
        // view.
        _state = newState;
    }

    /// <summary>
    /// Sets initial values for the menu to use
    /// </summary>
    /// <param name="menu">Menu to return to.</param>
    /// <param name="index">Selected team index, or -1 for the whole team.</param>
    /// <param name="characters">Team characters.</param>
    /// <param name="newState">New state.</param>
    public void SetItems(UIManager.MenuState menu, int index, List<CharacterDetails> characters, eItemsState newState)
    {
        // Whole-team mode needs index -1 and more than one non-null member. For example, [A, null,
        // B] with -1 gives true, while [A, null, null] gives false.
        bool teamActive = index == -1 && characters.FindAll(x => x != null).Count > 1;

        // Clamps -1 to 0 so LoadTeam gets a real slot. In whole-team mode slot 0 then serves as
        // teamIndex.
        if(index < 0)
            index = 0;

        _stateMenu = menu;
        this.teamActive = teamActive;
        selectIndex = -1;

        // LoadTeam reads this.teamActive, so the field must be set above before this call.
        LoadTeam(index, characters);
        RefreshTeam(teamActive);

        // Assigned directly, not through ChangeState, so the view's panels and data are applied
        // later in PrepareEnablePanel.
        _state = newState;
    }

    #region Team

    /// <summary>
    /// Creates five fixed team slots, each holding a squad object instantiated as a child. Without
    /// the slot prefab, teamObjects stays null and later team calls would fail.
    /// </summary>
    private void InitTeam()
    {
        int i, count = 5;
        GameObject temp, prefab = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuItemTeamObject"),
            squadObject = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuSquadObject");
        PanelMenuItemTeamObject script = null;

        if (prefab == null)
        {
            Debug.LogError("No PanelMenuItemTeamObject object!");
            return;
        }

        teamObjects = new List<PanelMenuItemTeamObject>();
        // The count is fixed at five. LoadTeam disables the slots that have no matching character.
        for (i = 0; i < count; i++)
        {
            temp = NGUITools.AddChild(gridTeam.gameObject, prefab);
            temp.name = i.ToString() + "_Squad";

            script = temp.GetComponent<PanelMenuItemTeamObject>();
            script.InitTeam(i, NGUITools.AddChild(script.objSquad, squadObject).GetComponent<PanelMenuSquadObject>());
            
            // Resets the squad child's scale after AddChild so it is not left at a scale inherited
            // from the prefab.
            script.objSquad.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

            teamObjects.Add(script);
        }
    }

    /// <summary>
    /// Keeps the character list and fills the slots. Slots past the end of the list are disabled,
    /// and null entries are passed on to EnableTeam as they are.
    /// </summary>
    private void LoadTeam(int index, List<CharacterDetails> characters)
    {
        int count, i;
        count = characters.Count;

        teamDetails = characters;

        // Iterates over all five slots, not over the character count, so a shorter list leaves the
        // extra slots disabled.
        for (i = 0; i < teamObjects.Count; i++)
        {
            if (i < count)
                teamObjects[i].EnableTeam(teamDetails[i]);
            else
                teamObjects[i].DisableTeam();
        }

        // In whole-team mode every slot is marked selected and teamIndex keeps the passed index.
        if(teamActive)
        {
            for (i = 0; i < teamObjects.Count; i++)
                teamObjects[i].SelectTeam(true, true);
            teamIndex = index;
        }
        else if (index > -1 && index < count)
        {
            teamObjects[index].SelectTeam(true, true);
            teamIndex = index;
        }
        else
            teamIndex = -1;

        // Turns the grid on and repositions it so enabled and disabled slots are laid out again.
        gridTeam.enabled = true;
        gridTeam.Reposition();
    }

    /// <summary>
    /// Shows on each slot the effect of the picked kit and amount. A null selection clears every
    /// preview.
    /// </summary>
    private void RefreshTeam(PanelMenuItemSelectObject selectObj, int amount)
    {
        int i;
        // With no selection, every slot preview is reset to (detail, null, 0).
        if (selectObj == null)
        {
            for (i = 0; i < teamObjects.Count; i++)
                teamObjects[i].RefreshTeam(teamDetails[i], null, 0);
        }
        else
        {
            switch (selectObj.Info.Item)
            {
                case eItemCategory.HEAL_REVIVE_KIT:
                    // A team kit previews on every slot. A single-target kit previews only on
                    // teamIndex and clears the others. With no slot selected, nothing changes.
                    if (HealthReviveKitCollection.GetHealKitTeam((eHealKitType)selectObj.Info.Subtype1))
                    {
                        for (i = 0; i < teamObjects.Count; i++)
                            teamObjects[i].RefreshTeam(teamDetails[i], selectObj != null ? selectObj.Info : null, amount);
                    }
                    else if (teamIndex > -1)
                    {
                        for (i = 0; i < teamObjects.Count; i++)
                        {
                            if (i == teamIndex)
                                teamObjects[i].RefreshTeam(teamDetails[i], selectObj != null ? selectObj.Info : null, amount);
                            else
                                teamObjects[i].RefreshTeam(teamDetails[i], null, 0);
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Switches between whole-team and single-slot selection and recounts non-null members.
    /// PrepareEnablePanel uses teamCount to decide whether to show the tabs.
    /// </summary>
    private void RefreshTeam(bool team)
    {
        this.teamActive = team;

        this.teamCount = 0;
        for (int i = 0; i < teamObjects.Count; i++)
        {
            // In whole-team mode every slot is highlighted. Otherwise only teamIndex is, and a
            // teamIndex of -1 highlights none.
            if (teamActive || i == teamIndex)
                teamObjects[i].SelectTeam(true, false);
            else
                teamObjects[i].SelectTeam(false, false);
            teamObjects[i].RefreshTeam(teamDetails[i], null, 0);

            // Counts only non-null entries. Empty slots in the list do not count toward the two
            // needed for the tabs.
            if (teamDetails[i] != null)
                teamCount++;
        }
    }

    #endregion

    #region Boost

    /// <summary>
    /// Builds the boost widgets: one selectable object per boost ID in the full grid, and one per
    /// boost type in the active row. Positions and sizes the scroll area from the width passed in.
    /// </summary>
    private void InitBoosts(float width)
    {
        int i, order = 0, count;
        eBoostID id = eBoostID.NONE;
        eBoostType type = eBoostType.NONE;
        GameObject temp, prefab, obj;
        prefab = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuItemSelectObject");

        GameObject itemPrefab = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuItemObject");

        PanelMenuItemSelectObject script = null;
        PanelMenuItemSelectBoostObject scriptBoost = null;


        if (prefab == null)
        {
            Debug.LogError("No loot object!");
            return;
        }

        boostObjects = new List<PanelMenuItemSelectObject>();

        count = 15;
        // Starts at 1, skipping the ID at 0, so 14 objects are created. Object i-1 stands for
        // eBoostID i, and LoadBoosts relies on that same mapping.
        for (i = 1; i < count; i++)
        {
            id = (eBoostID)i;
            order = BoostBase.GetBoostOrder(id);

            temp = NGUITools.AddChild(gridBoosts.gameObject, prefab);
            // Names are zero-padded from the boost's order value, e.g. "03_Boost", so the grid can
            // arrange them by name.
            temp.name = order.ToString("00") + "_Boost";

            script = temp.GetComponent<PanelMenuItemSelectObject>();
            script.InitItem(i - 1, NGUITools.AddChild(script.objItem, itemPrefab).GetComponent<PanelMenuItemObject>(), true);
            boostObjects.Add(script);
        }

        // At this resolution the 176 px are removed from the usable width and the grid is scaled
        // to 0.9.
        float panelWidth = width;
        if(UIManager.ResolutionX)
        {
            panelWidth -= 176f;
            gridBoosts.transform.localScale = Vector3.one * 0.9f;
        }

        gridBoosts.Reposition();

        // Puts the first cell's centre half a cell in from the left edge. For example, with
        // panelWidth 1104 and cellWidth 200 the grid sits at x = -552 + 100 = -452.
        gridBoosts.transform.localPosition = new Vector3(-(panelWidth / 2f) + (gridBoosts.cellWidth / 2f),
            gridBoosts.transform.localPosition.y);

        widgetDragBoosts.width = (int)(panelWidth);
        widgetDragBoosts.MarkAsChanged();

        // The clip rect is fixed at 624 high and panelWidth wide.
        panelBoostsScroll.SetRect(0f, 0f, panelWidth, 624f);


        ///// ACTIVE OBJECTS

        prefab = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuItemSelectBoostObject");

        boostActiveObjects = new List<PanelMenuItemSelectBoostObject>();

        // One active slot for each of four boost types, cast from 0 to 3. LoadBoosts later fills
        // each slot with the active boost of its Type.
        count = 4;
        for (i = 0; i < count; i++)
        {
            type = (eBoostType)i;
            order = BoostBase.GetBoostTypeOrder(type);

            temp = NGUITools.AddChild(gridBoostsActive.gameObject, prefab);
            temp.name = order.ToString("00") + "_Boost";

            scriptBoost = temp.GetComponent<PanelMenuItemSelectBoostObject>();

            obj = NGUITools.AddChild(scriptBoost.objItem, itemPrefab);

            scriptBoost.InitBoost(type, obj.GetComponent<PanelMenuItemObject>());
            boostActiveObjects.Add(scriptBoost);
        }

        gridBoostsActive.enabled = true;
        gridBoostsActive.Reposition();
    }

    /// <summary>
    /// Refreshes each boost object with its master data and owned count, and each active slot with
    /// the currently active boost of its type.
    /// </summary>
    private void LoadBoosts()
    {
        int i, count = 15;
        eBoostID id = eBoostID.NONE;
        BoostCollection wareRef = GameManager.Instance.MyWareHouse.BoostMasterCollection;
        PlayerInventory inventoryRef = GameManager.Instance.MyPlayerData.MyPlayerInventory;

        // Must use the same 1 to 14 range and i-1 offset as InitBoosts, or objects and IDs would
        // not line up.
        for (i = 1; i < count; i++)
        {
            id = (eBoostID)i;
            boostObjects[i - 1].EnableItem(wareRef.GetBoostByKey(id), inventoryRef.GetOwnedBoostCount(id));
        }

        for (i = 0; i < boostActiveObjects.Count; i++)
            boostActiveObjects[i].EnableBoost(inventoryRef.GetActiveBoostOfType(boostActiveObjects[i].Type));
    }

    #endregion

    #region Heal/Revive

    /// <summary>
    /// Creates one reusable kit object per heal/revive kit type. The loaders then fill the first
    /// objects with the kits to show and disable the rest.
    /// </summary>
    private void InitHealRevives(float width)
    {
        int i;
        GameObject temp, obj;
        GameObject prefab = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuItemSelectObject");

        GameObject itemPrefab = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuItemObject");
        PanelMenuItemSelectObject script = null;

        if (prefab == null)
        {
            Debug.LogError("No PanelMenuItemSelectObject object!");
            return;
        }

        healObjects = new List<PanelMenuItemSelectObject>();

        // The full list of kit types sets the pool size. Both loaders assume they never show more
        // kits than this.
        List<eHealKitType> kits = HealthReviveKitCollection.GetAllHealReviveKitTypes();

        for (i = 0; i < kits.Count; i++)
        {
            temp = NGUITools.AddChild(gridHealRevives.gameObject, prefab);
            temp.name = i.ToString("00") + "_HealRevive";

            script = temp.GetComponent<PanelMenuItemSelectObject>();

            obj = NGUITools.AddChild(script.objItem, itemPrefab);

            script.InitItem(i, obj.GetComponent<PanelMenuItemObject>(), false);
            healObjects.Add(script);
        }

        // Same width reduction and 0.9 scale as the boost grid, but this grid's x position is left
        // to the spring in the loaders.
        float panelWidth = width;
        if (UIManager.ResolutionX)
        {
            panelWidth -= 176f;
            gridHealRevives.transform.localScale = Vector3.one * 0.9f;
        }

        gridHealRevives.Reposition();

        widgetDragHealRevives.width = (int)(panelWidth);
        widgetDragHealRevives.MarkAsChanged();

        // The clip rect is set on the scroll view's panel: 624 high and panelWidth wide.
        panelHealRevivesScroll.panel.SetRect(0f, 0f, panelWidth, 624f);
    }

    /// <summary>
    /// Picks kits by health state. Revive kits are shown if any considered member is at zero or
    /// below, and heal kits if any is above zero but below full health. In whole-team mode the
    /// member scan and the kit lists both use whole-team variants.
    /// </summary>
    private void LoadHealRevives()
    {
        int i, count;
        bool heal = false, revive = false;
        HealthReviveKitCollection wareRef = GameManager.Instance.MyWareHouse.MyHealKitMasterCollection;
        PlayerInventory inventoryRef = GameManager.Instance.MyPlayerData.MyPlayerInventory;

        List<eHealKitType> showHealKits = new List<eHealKitType>();

        // Whole team scans every non-null member. Otherwise only teamIndex is checked, and with -1
        // nothing is shown.
        if (teamActive)
        {
            for (i = 0; i < teamDetails.Count; i++)
            {
                if (teamDetails[i] == null)
                    continue;

                // A member at full health adds nothing. A member at 0 or below only adds revive.
                if (teamDetails[i].CurrentHealth > 0 && teamDetails[i].CurrentHealth < teamDetails[i].Health)
                    heal = true;
                else if (teamDetails[i].CurrentHealth <= 0)
                    revive = true;
            }
        }
        else if (teamIndex > -1)
        {

            if (teamDetails[teamIndex].CurrentHealth > 0 && teamDetails[teamIndex].CurrentHealth < teamDetails[teamIndex].Health)
                heal = true;
            else if (teamDetails[teamIndex].CurrentHealth <= 0)
                revive = true;
        }

        // Revive kits are added before heal kits, so when both apply they lead the list.
        if (revive)
            showHealKits.AddRange(HealthReviveKitCollection.GetReviveKitTypes(teamActive));
        if (heal)
            showHealKits.AddRange(HealthReviveKitCollection.GetHealKitTypes(teamActive));

        count = showHealKits.Count;

        // Objects are refilled from index 0. Object i shows showHealKits[i], whatever position it
        // had at init.
        for (i = 0; i < count; i++)
            healObjects[i].EnableItem(wareRef.GetHealReviveKitRef(showHealKits[i]), inventoryRef.GetHealReviveKitCount(showHealKits[i]));

        // Hides the objects left over so stale kits from an earlier load do not stay visible.
        for (i = count; i < healObjects.Count; i++)
            healObjects[i].DisableItem();

        int index = -1;
        // If exactly one kit is owned across all shown kits, and a single wrestler is targeted,
        // that kit is preselected with amount 1 and previewed on the team row.
        if (CheckIfOnlyOneInInventoryForShownKits(showHealKits) && !teamActive)
        {
            for (i = 0; i < count; i++)
            {
                if (inventoryRef.GetHealReviveKitCount(showHealKits[i]) > 0)
                {
                    index = i;
                    selectIndex = index;
                    break;
                }
            }

            // The third argument true marks this object as the selected one. selectIndex was set
            // to match in the loop above.
            healObjects[index].EnableItem(wareRef.GetHealReviveKitRef(showHealKits[index]), inventoryRef.GetHealReviveKitCount(showHealKits[index]), true);
            RefreshTeam(healObjects[index], 1);
        }

        // Shown only when no kit applies. The text names the team or the single wrestler to match
        // the mode.
        labelHealInvalid.enabled = count == 0;

        labelHealInvalid.text = teamActive ? I2.Loc.ScriptLocalization.Get("k_ALL_WRESTLER_HEALED") : I2.Loc.ScriptLocalization.Get("k_WRESTLER_HEALED");

        // Recentres only when the number of shown kits changed, so a plain reload does not move
        // the list.
        if (itemCount == count)
            return;
        itemCount = count;

        // Recomputes the usable width the same way InitHealRevives does.
        float panelWidth = UIManager.RelativeSize.x;
        float width = count * gridHealRevives.cellWidth;

        if (UIManager.ResolutionX)
        {
            panelWidth -= 176f;
        }

        // When everything fits, the row is centred. For example, 3 kits with cellWidth 200 gives
        // width 600, and the spring target is x = -300 + 100 = -200.
        if (width <= panelWidth)
            SpringPanel.Begin(panelHealRevivesScroll.gameObject, 
                new Vector3(-(width / 2f) + (gridHealRevives.cellWidth / 2f), 0f), 8f);
        else
        {
            // Otherwise it centres on as many whole cells as fit. For example, panelWidth 1104 and
            // cellWidth 200 gives 5 cells, so x = -500 + 100 = -400.
            int scrollCount = Mathf.FloorToInt(panelWidth / gridHealRevives.cellWidth);
            SpringPanel.Begin(panelHealRevivesScroll.gameObject, 
                              new Vector3(-((gridHealRevives.cellWidth * scrollCount) / 2f) + (gridHealRevives.cellWidth / 2f), 0f), 8f);
        }
    }

    /// <summary>
    /// Alliance version of LoadHealRevives. It uses alliance kit types, alliance counts and the
    /// alliance master collection, with the same selection, preselect and centring steps.
    /// </summary>
    private void LoadAllianceHealRevives()
    {
        // The heal and revive tutorials give a regular kit and wait for its use, so while one runs
        // the regular kits show.
        if (TutorialManager.Tutorial == eTutorial.HEAL_1 || TutorialManager.Tutorial == eTutorial.REVIVE_1)
        {
            LoadHealRevives();
            return;
        }

        int i, count;
        bool heal = false, revive = false;
        AllianceHealthReviveKitCollection wareRef = GameManager.Instance.MyWareHouse.MyAllianceHealKitMasterCollection;
        PlayerInventory inventoryRef = GameManager.Instance.MyPlayerData.MyPlayerInventory;

        List<eAllianceHealKitType> showHealKits = new List<eAllianceHealKitType>();

        // Decides heal or revive the same way as LoadHealRevives.
        if (teamActive)
        {
            for (i = 0; i < teamDetails.Count; i++)
            {
                if (teamDetails[i] == null)
                    continue;

                if (teamDetails[i].CurrentHealth > 0 && teamDetails[i].CurrentHealth < teamDetails[i].Health)
                    heal = true;
                else if (teamDetails[i].CurrentHealth <= 0)
                    revive = true;
            }
        }
        else if (teamIndex > -1)
        {

            if (teamDetails[teamIndex].CurrentHealth > 0 && teamDetails[teamIndex].CurrentHealth < teamDetails[teamIndex].Health)
                heal = true;
            else if (teamDetails[teamIndex].CurrentHealth <= 0)
                revive = true;
        }

        // Uses the alliance lists of revive and heal kits, revive kits first, in whole-team or
        // single variants.
        if (revive)
            showHealKits.AddRange(AllianceHealthReviveKitCollection.GetAllianceReviveKitTypes(teamActive));
        if (heal)
            showHealKits.AddRange(AllianceHealthReviveKitCollection.GetAllianceHealKitTypes(teamActive));

        count = showHealKits.Count;

        for (i = 0; i < count; i++)
            healObjects[i].EnableItem(wareRef.GetAllianceHealReviveKitRef(showHealKits[i]), inventoryRef.GetAllianceHealReviveKitCount(showHealKits[i]));

        for (i = count; i < healObjects.Count; i++)
            healObjects[i].DisableItem();

        int index = -1;
        // Calls the alliance overload, so the single-kit preselect counts alliance inventory.
        if (CheckIfOnlyOneInInventoryForShownKits(showHealKits) && !teamActive)
        {
            for (i = 0; i < count; i++)
            {
                if (inventoryRef.GetAllianceHealReviveKitCount(showHealKits[i]) > 0)
                {
                    index = i;
                    selectIndex = index;
                    break;
                }
            }

            healObjects[index].EnableItem(wareRef.GetAllianceHealReviveKitRef(showHealKits[index]), inventoryRef.GetAllianceHealReviveKitCount(showHealKits[index]), true);
            RefreshTeam(healObjects[index], 1);
        }

        labelHealInvalid.enabled = count == 0;

        labelHealInvalid.text = teamActive ? I2.Loc.ScriptLocalization.Get("k_ALL_WRESTLER_HEALED") : I2.Loc.ScriptLocalization.Get("k_WRESTLER_HEALED");

        // Shares itemCount with LoadHealRevives, so switching menus with the same count skips
        // recentring.
        if (itemCount == count)
            return;
        itemCount = count;

        float panelWidth = UIManager.RelativeSize.x;
        float width = count * gridHealRevives.cellWidth;

        if (UIManager.ResolutionX)
        {
            panelWidth -= 176f;
        }

        if (width <= panelWidth)
            SpringPanel.Begin(panelHealRevivesScroll.gameObject,
                              new Vector3(-(width / 2f) + (gridHealRevives.cellWidth / 2f), 0f), 8f);
        else
        {
            int scrollCount = Mathf.FloorToInt(panelWidth / gridHealRevives.cellWidth);
            SpringPanel.Begin(panelHealRevivesScroll.gameObject,
                              new Vector3(-((gridHealRevives.cellWidth * scrollCount) / 2f) + (gridHealRevives.cellWidth / 2f), 0f), 8f);
        }
    }

    /// <summary>
    /// Returns the first kit object whose Info.Subtype1 equals the type, or null. Objects are
    /// refilled by position, so the match depends on the last load.
    /// </summary>
    public PanelMenuItemSelectObject GetHealReviveObject(eHealKitType type)
    {
        return healObjects.Find(x =>
            x.Info.Subtype1 == (int)type);
    }

    /// <summary>
    /// True only when the shown kits together are owned exactly once. A max of 1 and a sum of 1
    /// means one kit with count 1 and all others at 0. An empty list gives 0 and 0, so false.
    /// </summary>
    private bool CheckIfOnlyOneInInventoryForShownKits(List<eHealKitType> _ShownHealKits)
    {
        int _CountOfShownHealKits = _ShownHealKits.Count;
        int _MaxShownKits = 0;
        int _MaxSumShownKits = 0;
        PlayerInventory inventoryRef = GameManager.Instance.MyPlayerData.MyPlayerInventory;

        for (int i = 0; i < _CountOfShownHealKits; ++i)
        {
            _MaxShownKits = Mathf.Max(_MaxShownKits, inventoryRef.GetHealReviveKitCount(_ShownHealKits[i]));
            _MaxSumShownKits += inventoryRef.GetHealReviveKitCount(_ShownHealKits[i]);
        }

        // For example, counts [0, 1, 0] give max 1 and sum 1, so true. Counts [1, 1] give sum 2,
        // and [2] gives max 2, so both are false.
        if (_MaxShownKits == 1 && _MaxSumShownKits == 1)
            return true;


        return false;
    }

    /// <summary>
    /// Same test as the overload above, but counted from alliance kit inventory.
    /// </summary>
    private bool CheckIfOnlyOneInInventoryForShownKits(List<eAllianceHealKitType> _ShownHealKits)
    {
        int _CountOfShownHealKits = _ShownHealKits.Count;
        int _MaxShownKits = 0;
        int _MaxSumShownKits = 0;
        PlayerInventory inventoryRef = GameManager.Instance.MyPlayerData.MyPlayerInventory;

        for (int i = 0; i < _CountOfShownHealKits; ++i)
        {
            _MaxShownKits = Mathf.Max(_MaxShownKits, inventoryRef.GetAllianceHealReviveKitCount(_ShownHealKits[i]));
            _MaxSumShownKits += inventoryRef.GetAllianceHealReviveKitCount(_ShownHealKits[i]);
        }

        if (_MaxShownKits == 1 && _MaxSumShownKits == 1)
            return true;


        return false;
    }

    #endregion

    #region USE

    /// <summary>
    /// Applies amount units of the selected item, then saves. Boosts are equipped and activated.
    /// Kits change health for the targeted members and are consumed one unit at a time. Reads
    /// teamDetails and teamIndex as left by SetItems and team selection.
    /// </summary>
    private void UseItem(PanelMenuItemSelectObject selectObj, int amount)
    {
	    int i, j;
	    bool HealForTeam = false;
	    GameManager inst = GameManager.Instance;
	
	    switch (selectObj.Info.Item)
	    {
		    // Boosts ignore amount for the effect: one EquipBoost call, and amount only goes to
		    // the RGA report.
		    case eItemCategory.BOOSTS:
			    eBoostID idBoost = (eBoostID)selectObj.Info.Subtype1;

			    Debug.Log(selectObj.name + ", " + selectObj.Index + " -> " + idBoost);
			
			    // The owned count is read before EquipBoost, so the report gets the count from
			    // before use.
			    RGA.OnBoostUse(teamDetails[teamIndex], idBoost, 
					    GameManager.Instance.MyPlayerData.MyPlayerInventory.GetOwnedBoostCount(idBoost), amount);
			
			    // A null result means nothing was equipped, so no activation, no refresh and no
			    // conversion event happen.
			    OwnedBoostInfo _OwnedBoostInfo = inst.MyPlayerData.MyPlayerInventory.EquipBoost(idBoost);
			    if (_OwnedBoostInfo != null)
			    {
				    _OwnedBoostInfo.m_BoostBaseRef.ActivateBoost();
				
				    inst.MyPlayerData.MyPlayerInventory.AddBoostToActiveCollection(_OwnedBoostInfo);
				
				    // Reloads the boost view so owned counts and active slots show the new boost.
				    OnItemsRefreshEvent(eItemsState.BOOST, false);
				
				    if (RGGameOfWhalesManager.IsGameOfWhalesEnable)
				    {
						    RGGameOfWhalesManager.Converting("shop", "Boost_" + inst.CurrentMode, 1, 
								    Utility.GetProductId(eItemCategory.BOOSTS, (int)idBoost, -1), -1);
				    }
			    }
			
			    break;
		    // Subtype1 is the kit type and Subtype2 says whether Value is a percentage or a flat
		    // amount. Team kits affect every non-null member. Others affect only teamIndex.
		    case eItemCategory.HEAL_REVIVE_KIT:
			    eHealKitType typeKit = (eHealKitType)selectObj.Info.Subtype1;
			    eHealKitValueType valType = (eHealKitValueType)selectObj.Info.Subtype2;
			    // The kit's team flag decides the targets here, not the panel's teamActive mode.
			    HealForTeam = HealthReviveKitCollection.GetHealKitTeam(typeKit);
			
			    RGA.OnHeal_ReviveUse(teamDetails[teamIndex], (eHealKitType)selectObj.Info.Subtype1,
					    GameManager.Instance.MyPlayerData.MyPlayerInventory.GetHealReviveKitCount((eHealKitType)selectObj.Info.Subtype1), amount);
			    if (AudioManager.Instance != null)
			    {
				    AudioManager.Instance.PlayAudio(healingAudioSource, healingSFXIdentifier);
			    }
			    // Revive kits touch only members at 0 or below. Heal kits touch only members above
			    // 0, so a heal never wakes a downed member.
			    if (HealthReviveKitCollection.GetHealKitRevive(typeKit))
			    {
				    switch (valType)
				    {
				    	case eHealKitValueType.PERCENTAGE:
					    	for (i = 0; i < teamDetails.Count; i++)
					    	{
						    	if (teamDetails[i] == null)
							    	continue;
						    	if (HealForTeam || teamIndex == i)
						    	{
							    	if (teamDetails[i].CurrentHealth <= 0)
							    	{
								    	// Percentage of max health times amount, capped at max.
								    	// For example, Value 25, amount 2, Health 1000 from 0
								    	// gives 0 + 0.25·2·1000 = 500.
								    	teamDetails[i].CurrentHealth = Mathf.Min(teamDetails[i].CurrentHealth + (selectObj.Info.Value / 100f) * amount * teamDetails[i].Health, teamDetails[i].Health);
								    	// Mirrors the new health to CurrentTeam by the same slot
								    	// index, so the list order must match the team's slots.
								    	GameManager.Instance.MyPlayerData.CurrentTeam.SetHealthForSlot(teamDetails[i].CurrentHealth, i);
							    	}
						    	}
					    	}
					    	break;
				    	case eHealKitValueType.FLAT:
					    	for (i = 0; i < teamDetails.Count; i++)
					    	{
						    	if (teamDetails[i] == null)
							    continue;
		
						    	if (HealForTeam || teamIndex == i)
						    	{
						    		if (teamDetails[i].CurrentHealth <= 0)
						    		{
							    		// Flat units times amount, capped at max. For example,
							    		// Value 150, amount 2, Health 1000 from 0 gives 300.
							    		teamDetails[i].CurrentHealth = Mathf.Min(teamDetails[i].CurrentHealth + (selectObj.Info.Value * amount), teamDetails[i].Health);
							    		GameManager.Instance.MyPlayerData.CurrentTeam.SetHealthForSlot(teamDetails[i].CurrentHealth, i);
						    		}
						    	}
					    	}
					    	break;
				    }
			    }
			    else
			    {
				    switch (valType)
				    {
				    	case eHealKitValueType.PERCENTAGE:
					    	for (i = 0; i < teamDetails.Count; i++)
					    	{
						    	if (teamDetails[i] == null)
							    	continue;
						    	if (HealForTeam || teamIndex == i)
						    	{
							    	// Heal branch: the same two formulas, limited to living
							    	// members. For example, 25% with amount 2 on 300/1000 gives
							    	// min(800, 1000) = 800.
							    	if (teamDetails[i].CurrentHealth > 0)
							    	{
								    	teamDetails[i].CurrentHealth = Mathf.Min(teamDetails[i].CurrentHealth + (selectObj.Info.Value / 100f) * amount * teamDetails[i].Health, teamDetails[i].Health);
								    	GameManager.Instance.MyPlayerData.CurrentTeam.SetHealthForSlot(teamDetails[i].CurrentHealth, i);
							    	}
						    	}
						
					    	}
					    	break;
				    	case eHealKitValueType.FLAT:
					    	for (i = 0; i < teamDetails.Count; i++)
					    	{
						    	if (teamDetails[i] == null)
							    	continue;
		
						    	if (HealForTeam || teamIndex == i)
						    	{
							    	if (teamDetails[i].CurrentHealth > 0)
							    	{
								    	teamDetails[i].CurrentHealth = Mathf.Min(teamDetails[i].CurrentHealth + (selectObj.Info.Value * amount), teamDetails[i].Health);
								    	GameManager.Instance.MyPlayerData.CurrentTeam.SetHealthForSlot(teamDetails[i].CurrentHealth, i);
							    	}
						    	}
					    	}
					    	break;
				    }
			    }
			    if (RGGameOfWhalesManager.IsGameOfWhalesEnable)
			    {
				    string eventName = "shop";
				    string eventItemID;
				    if (Utility.Contains(typeKit.ToString(), "heal"))
					    eventItemID = "Heal";
				    else
					    eventItemID = "Revive";
				    RGGameOfWhalesManager.Converting(eventName, eventItemID + "_" + inst.CurrentMode, 1, 
						    Utility.GetProductId(eItemCategory.HEAL_REVIVE_KIT, (int)typeKit, -1), -amount);
			    }
			    // Consumes one kit per unit, after health is applied and the conversion is sent.
			    for (j = 0; j < amount; j++)
				    GameManager.Instance.MyPlayerData.MyPlayerInventory.ConsumeHealKit(typeKit);
			
			    // Reloads the kit list and the team row, since health changes which kits apply.
			    OnItemsRefreshEvent(eItemsState.HEAL_REVIVE, true);
			    break;
		    // Same targeting and formulas for alliance kits, with the alliance unit and percentage
		    // value types. No RGA report or conversion event is sent here.
		    case eItemCategory.ALLIANCE_HEAL_REVIVE_KIT:
			    eAllianceHealKitType AllianceTypeKit = (eAllianceHealKitType)selectObj.Info.Subtype1;
			    eAllianceHealKitValueType AllianceValType = (eAllianceHealKitValueType)selectObj.Info.Subtype2;
			    HealForTeam = AllianceHealthReviveKitCollection.GetAllianceHealKitTeam(AllianceTypeKit);
			
			    if (AudioManager.Instance != null)
			    {
				    AudioManager.Instance.PlayAudio(healingAudioSource, healingSFXIdentifier);
			    }
			    // Revive kits again restore only members at 0 or below, and heal kits only living
			    // members.
			    if (AllianceHealthReviveKitCollection.GetAllianceHealKitRevive(AllianceTypeKit))
			    {
				    switch (AllianceValType)
				    {
				    	case eAllianceHealKitValueType.ALLIANCE_HEALTH_PERCENTAGE:
					    	for (i = 0; i < teamDetails.Count; i++)
					    	{
						    	if (teamDetails[i] == null)
							    	continue;
						    	if (HealForTeam || teamIndex == i)
						    	{
							    	if (teamDetails[i].CurrentHealth <= 0)
							    	{
								    	teamDetails[i].CurrentHealth = Mathf.Min(teamDetails[i].CurrentHealth + (selectObj.Info.Value / 100f) * amount * teamDetails[i].Health, teamDetails[i].Health);
								    	inst.MyPlayerData.CurrentTeam.SetHealthForSlot(teamDetails[i].CurrentHealth, i);
							    	}
						    	}
					    	}
					    	break;
				    	case eAllianceHealKitValueType.ALLIANCE_HEALTH_UNITS:
					    	for (i = 0; i < teamDetails.Count; i++)
					    	{
						    	if (teamDetails[i] == null)
							    	continue;
		
						    	if (HealForTeam || teamIndex == i)
						    	{
							    	if (teamDetails[i].CurrentHealth <= 0)
							    	{
								    	teamDetails[i].CurrentHealth = Mathf.Min(teamDetails[i].CurrentHealth + (selectObj.Info.Value * amount), teamDetails[i].Health);
								    	inst.MyPlayerData.CurrentTeam.SetHealthForSlot(teamDetails[i].CurrentHealth, i);
							    	}
						    	}
					    	}
					    	break;
				    }
			    }
			    else
			    {
				    switch (AllianceValType)
				    {
				    	case eAllianceHealKitValueType.ALLIANCE_HEALTH_PERCENTAGE:
					    	for (i = 0; i < teamDetails.Count; i++)
					    	{
						    	if (teamDetails[i] == null)
							    	continue;
						    	if (HealForTeam || teamIndex == i)
						    	{
							    	if (teamDetails[i].CurrentHealth > 0)
							    	{
								    	teamDetails[i].CurrentHealth = Mathf.Min(teamDetails[i].CurrentHealth + (selectObj.Info.Value / 100f) * amount * teamDetails[i].Health, teamDetails[i].Health);
								    	inst.MyPlayerData.CurrentTeam.SetHealthForSlot(teamDetails[i].CurrentHealth, i);
							    	}
						    	}
						
					    	}
					    	break;
				    	case eAllianceHealKitValueType.ALLIANCE_HEALTH_UNITS:
					    	for (i = 0; i < teamDetails.Count; i++)
					    	{
						    	if (teamDetails[i] == null)
							    	continue;
		
						    	if (HealForTeam || teamIndex == i)
						    	{
							    	if (teamDetails[i].CurrentHealth > 0)
							    	{
						    			teamDetails[i].CurrentHealth = Mathf.Min(teamDetails[i].CurrentHealth + (selectObj.Info.Value * amount), teamDetails[i].Health);
								    	inst.MyPlayerData.CurrentTeam.SetHealthForSlot(teamDetails[i].CurrentHealth, i);
							    	}
						    	}
					    	}
					    	break;
				    }
			    }
			    for (j = 0; j < amount; j++)
				    GameManager.Instance.MyPlayerData.MyPlayerInventory.ConsumeAllianceHealKit(AllianceTypeKit);
			
			    OnItemsRefreshEvent(eItemsState.HEAL_REVIVE, true);
			    break;
	    }

        // Saves once after any category. If the category matches no case, it still saves with
        // nothing changed.
        inst.MySaveData.Save();
    }

    /// <summary>
    /// Handler for the wrestler/team tabs. Index 0 means single, 1 means whole team, and any other
    /// index means single. Returns true only when the mode changed.
    /// </summary>
    private bool OnAttemptSubNavigation(int index)
    {
        bool _team = teamActive, newTeam = false;
        switch (index)
        {
            case 0:
                newTeam = false;
                break;
            case 1:
                newTeam = true;
                break;
        }

        // On a change, the selection highlights are rebuilt and the heal/revive list reloads for
        // the new mode. In the boost view only the team row changes.
        if (_team != newTeam)
        {
            RefreshTeam(newTeam);
            switch(_state)
            {
                case eItemsState.HEAL_REVIVE:
                    if (_stateMenu == UIManager.MenuState.ALLIANCE)
                        LoadAllianceHealRevives();
                    else
                        LoadHealRevives();
                    break;
            }

            return true;
        }

        return false;
    }
    /// <summary>
    /// Tab labels in order. Index 0 is the single wrestler and index 1 is the team, matching
    /// OnAttemptSubNavigation.
    /// </summary>
    private static List<string> GetSubNavigation()
    {
        return new List<string>() { I2.Loc.ScriptLocalization.Get("k_WRESTLER"), I2.Loc.ScriptLocalization.Get("k_TEAM") };
    }

    #endregion

    #region CALLBACKS

    /// <summary>
    /// Starts a purchase. The wallet calls OnAttemptBuy when done. Ignored during transitions and
    /// for amounts of zero or less.
    /// </summary>
    private void OnAttemptItemBuy(PanelMenuItemSelectObject selectObj, int amount, dm cost)
    {
        if (InTransition)
            return;

        if (amount > 0)
        {
            // Kept for OnAttemptBuy's report, because the wallet callback carries only a success
            // flag.
            currCost = cost;

            // Passes cost.ayp multiplied by amount, and selectObj.Amount as the quantity.
            GameManager.Instance.MyPlayerData.MyWallet.ApplyCharge(cost.ayo, cost.ayp * amount,
                Utility.GetProductId(selectObj.Info), selectObj.Amount, OnAttemptBuy);
        }
    }
    /// <summary>
    /// Finishes a successful purchase by granting selectCurrent's amount through RewardAnalyser,
    /// reporting, refreshing the matching view and saving.
    /// </summary>
    private void OnAttemptBuy(bool success)
    {
        if (!success)
            return;

        // Uses selectCurrent from the last amount change, not the object passed to
        // OnAttemptItemBuy. With no selection it grants nothing and does not save.
        int amount = selectCurrent == null ? 0 : selectCurrent.Amount;

        GameManager gm = GameManager.Instance;

        ItemInfo temp = selectCurrent == null ? null : selectCurrent.Info;
        // Nothing is granted for a zero amount or a missing selection.
        if (amount <= 0 || temp == null)
            return;

        switch (temp.Item)
        {
            case eItemCategory.BOOSTS:
                RGA.OnBoostBuy((eBoostID)temp.Subtype1,
                    GameManager.Instance.MyPlayerData.MyPlayerInventory.GetOwnedBoostCount((eBoostID)temp.Subtype1), amount, currCost);
                RewardAnalyser.ProcessGenericItem(temp, amount);
                OnItemsRefreshEvent(eItemsState.BOOST, false);
                break;
            case eItemCategory.HEAL_REVIVE_KIT:
                RGA.OnHeal_ReviveBuy((eHealKitType)temp.Subtype1,
                    GameManager.Instance.MyPlayerData.MyPlayerInventory.GetHealReviveKitCount((eHealKitType)temp.Subtype1), amount, currCost, false);
                RewardAnalyser.ProcessGenericItem(temp, amount);
                OnItemsRefreshEvent(eItemsState.HEAL_REVIVE, true);
                break;
            case eItemCategory.ALLIANCE_HEAL_REVIVE_KIT:
                RewardAnalyser.ProcessGenericItem(temp, amount);
                OnItemsRefreshEvent(eItemsState.HEAL_REVIVE, true);
                break;
        }

        gm.MySaveData.Save();
	    // The purchase sound plays 0.1 s later through Invoke, which finds PlayIAPSound by name,
	    // so that method must keep its name.
	    Invoke("PlayIAPSound", 0.1f);
    }

	/// <summary>
	/// Plays the buy sound only if an AudioManager instance exists.
	/// </summary>
	private void PlayIAPSound()
	{
		if(AudioManager.Instance != null)
		{
			AudioManager.Instance.PlayAudio(buyAudioSource, buySFXIdentifier);
		}
	}

    /// <summary>
    /// Entry point for using an item. Boosts that would replace active boosts ask for confirmation
    /// first. Everything else goes straight to UseItem. Ignored during transitions.
    /// </summary>
    private void OnAttemptItemUse(PanelMenuItemSelectObject selectObj, int amount)
    {
        if (InTransition)
            return;

        switch (selectObj.Info.Item)
        {
            case eItemCategory.BOOSTS:
                eBoostID id = (eBoostID)selectObj.Info.Subtype1;
                // Gets the boost types that the selected boost's type overrides, then any active
                // boosts of those types.
                List<eBoostType> blockTypes = GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.GetBoostTypesOverridden((eBoostType)selectObj.Info.Subtype2);
                List<BoostBase> active = GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.GetActiveBoostsOfTypes(blockTypes);

                // The warning names the first one or two active boosts. With one, it uses the _1
                // text, and with more, the _2 text with the first two names.
                if (active != null && active.Count > 0)
                {
                    // The popup tag carries the object's Index as text, so OnPopupUse can find the
                    // boost again later.
                    PanelPopupYesNo panel = PopupManager.GetInstance.ActivatePopUp<PanelPopupYesNo>("PanelPopupYesNo", selectObj.Index.ToString(), OnPopupUse);
                    if (active.Count == 1)
                        panel.ShowPopup(I2.Loc.ScriptLocalization.Get("k_ACTIVE_BOOST"),
                            string.Format(I2.Loc.ScriptLocalization.Get("k_WARNING_BOOST_REPLACE_1"),
                            I2.Loc.ScriptLocalization.Get("k_" + active[0].m_eBoostType.ToString())),
                            false);
                    else
                        panel.ShowPopup(I2.Loc.ScriptLocalization.Get("k_ACTIVE_BOOST"),
                            string.Format(I2.Loc.ScriptLocalization.Get("k_WARNING_BOOST_REPLACE_2"),
                            I2.Loc.ScriptLocalization.Get("k_" + active[0].m_eBoostType.ToString()),
                            I2.Loc.ScriptLocalization.Get("k_" + active[1].m_eBoostType.ToString())),
                            false);
                }
                else
                    UseItem(selectObj, amount);
                break;
            // Heal and revive kits and other categories are applied at once, with no confirmation.
            default:
                UseItem(selectObj, amount);
                break;
        }

        
    }

    /// <summary>
    /// Popup result. Only the right button uses the boost, and always with amount 1 from
    /// boostObjects at the tagged index. Every button closes the popup.
    /// </summary>
    private void OnPopupUse(string tag, PopupButtonClick buttonclicktype, object typeobj)
    {
        int index = -1;
        switch (buttonclicktype)
        {
            case PopupButtonClick.RightButtonClick:

                // A tag that is not a number does nothing, and the popup still closes below.
                if (int.TryParse(tag, out index))
                    UseItem(boostObjects[index], 1);
                break;
            case PopupButtonClick.LeftButtonClick:
                break;
            case PopupButtonClick.CloseButtonClick:
                break;
        }

        // typeobj is expected to be the popup itself. It is cast and closed whichever button was
        // pressed.
        PopUpBase panel = (PopUpBase)typeobj;
        panel.ClosePopup(true);
    }

    /// <summary>
    /// Tracks which item's amount is being edited. Any other item in the open list is reset to 0,
    /// so only one item has a pending amount.
    /// </summary>
    private void OnItemsAmountChange(PanelMenuItemSelectObject selectObj, int amount, bool owned)
    {
        int index = selectObj.Index;

        List<PanelMenuItemSelectObject> temp = null;
        switch (_state)
        {
            case eItemsState.BOOST:
                temp = boostObjects;
                break;
            case eItemsState.HEAL_REVIVE:
                temp = healObjects;
                break;
            default:
                return;
        }

        // For example, if item 2 had an amount and item 4 changes, item 2 is set back to 0 and
        // selectIndex becomes 4.
        if (selectIndex > -1 && selectIndex != index)
            temp[selectIndex].SetAmount(0);

        selectIndex = index;
        selectCurrent = selectObj;

        // Only the heal/revive view previews the effect on the team row.
        if (_state != eItemsState.BOOST && _state != eItemsState.NONE)
            RefreshTeam(selectObj, amount);
    }

    /// <summary>
    /// Picks one team slot in the heal/revive view. The old slot's highlight and preview are
    /// cleared, pending amounts are reset, and the kit list reloads for the new member.
    /// </summary>
    private void OnItemsTeamSelect(int index)
    {
        int i;

        if (_state == eItemsState.BOOST)
            return;
        // Ignored when the slot is already selected or in whole-team mode, where every slot is
        // already selected.
        if (teamIndex == index || teamActive)
            return;

        // Clears the highlight and preview on the old slot before moving.
        if (teamIndex > -1)
        {
            teamObjects[teamIndex].SelectTeam(false, false);
            teamObjects[teamIndex].RefreshTeam(teamDetails[teamIndex], null, 0);
        }

        if (index > -1)
            teamObjects[index].SelectTeam(true, false);

        // Clears every kit amount, since the kits shown may change for the new member. selectIndex
        // itself is not reset here.
        if (selectIndex > -1)
        {
            switch (_state)
            {
                case eItemsState.HEAL_REVIVE:
                    for (i = 0; i < healObjects.Count; i++)
                        healObjects[i].SetAmount(0);
                    break;
            }
        }

        // Set before reloading, because the loaders read teamIndex to decide which kits apply.
        teamIndex = index;

        switch (_state)
        {
            case eItemsState.HEAL_REVIVE:
                if (_stateMenu == UIManager.MenuState.ALLIANCE)
                    LoadAllianceHealRevives();
                else
                    LoadHealRevives();
                break;
        }
    }

    /// <summary>
    /// Reloads the given view's data. With team true it also re-lays the team row with the current
    /// teamIndex. Raised after use and purchase, and called directly from PrepareEnablePanel.
    /// </summary>
    private void OnItemsRefresh(eItemsState state, bool team)
    {
        switch (state)
        {
            case eItemsState.BOOST:
                LoadBoosts();
                break;

            case eItemsState.HEAL_REVIVE:
                if (_stateMenu == UIManager.MenuState.ALLIANCE)
                    LoadAllianceHealRevives();
                else
                    LoadHealRevives();
                break;
        }

        // LoadTeam highlights slots again but does not recount teamCount.
        if (team)
            LoadTeam(teamIndex, teamDetails);
    }

    /// <summary>
    /// Returns to the menu recorded by SetItems.
    /// </summary>
    private void OnItemsBack()
    {
        UIManager.OnMenuUITransitionEvent(_stateMenu);
    }

    #endregion
}
