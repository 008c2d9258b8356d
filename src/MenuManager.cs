/*
 * Runs the menu stage as a singleton that Awake registers. Awake also creates any missing cameras
 * and attaches its private handlers to the static events that panels raise. SetCamera is the one
 * place that switches cameras and the loot flags; the preview and loot events go through it. A
 * loot-open event starts the OpenLoot coroutine, which claims each case from the player's
 * inventory, feeds the items to PanelMenuLoot and clears the open flag at the end. OnDestroy
 * detaches the handlers only when this object is still Instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The menu scene's stage: its camera state and the events the menu panels send to it (blur,
/// stage, unit previews, loot). The panels read back whether its loot view is active or open.
/// </summary>
public class MenuManager : MonoBehaviour
{
    /// <summary>
    /// SetCamera maps these states to camera indexes: LOOT uses camera 1, SQUAD and SQUAD_UPGRADE
    /// use camera 2, and every state keeps camera 0 on.
    /// </summary>
    public enum CameraState { NONE, HOME, SQUAD, SQUAD_UPGRADE, LOOT, FIGHT }
    public static class MENU_UI_STATES { public const UIManager.MenuState MENU_PVP = UIManager.MenuState.VERSUS; }

    public delegate void CameraBlurDelegate(bool v);
    /// <summary>
    /// These are static, so any script can raise them; the handlers below are attached only between
    /// Awake and OnDestroy of the registered instance.
    /// </summary>
    public static CameraBlurDelegate OnCameraBlurEvent;
    public static Action<string> OnStageAnimEvent;
    public static Action<eGameMode> OnStageBackgroundEvent;
    public static Action<eArenaType> OnStageArenaEvent;
    public delegate void UnitPreviewDelegate(SquadInfo info, CameraState state, Action<MenuCharacterBase> callback = null);
    public static UnitPreviewDelegate OnUnitPlayerPreviewEvent;
    public static UnitPreviewDelegate OnUnitOpponentPreviewEvent;
    public static Action<SquadInfo, string, Action<MenuCharacterBase>> OnUnitOutfitPreviewEvent;
    public static Action<MenuCharacterController.eCharAnimStates> OnUnitAnimEvent;
    public static Action<LockerRoomController.eLockerRoomVFX> OnLockerRoomVFXEvent;
    public static Action<List<PanelMenuLootSelectObject>> OnLootLoadEvent;
    public static Action<bool> OnLootDragEvent;
    public static Action<List<GachaType>, bool> OnLootOpenEvent;

    public static MenuManager Instance { get; private set; }

    /// <summary>
    /// The inspector can set the length; the default is three, and indexes of 3 or more are always
    /// disabled by SetCamera.
    /// </summary>
    public Camera[] cameraComponent = new Camera[3];
    public MenuCharacterController UnitPlayer;
    public MenuCharacterController UnitOpponent;

    private CameraState _camera = CameraState.NONE;
    /// <summary>
    /// Backing flags for LootActive and LootOpen; SetCamera clears _lootOpen whenever the state
    /// leaves LOOT.
    /// </summary>
    private bool _lootActive;
    private bool _lootOpen;

    public bool LootActive { get { return _lootActive; } }
    public bool LootOpen { get { return _lootOpen; } }

    void Awake()
    {
        // The latest Awake takes Instance, and OnDestroy checks against it.
        Instance = this;
        // Only null slots are filled, each with a new child camera, so cameras set in the
        // inspector stay and every slot is non-null afterwards.
        for (int i = 0; i < cameraComponent.Length; i++)
        {
            if (cameraComponent[i] == null)
            {
                GameObject go = new GameObject("MenuCamera" + i);
                go.transform.parent = transform;
                cameraComponent[i] = go.AddComponent<Camera>();
            }
        }
        OnCameraBlurEvent += OnCameraBlur;
        OnUnitPlayerPreviewEvent += OnUnitPlayerPreview;
        OnUnitOpponentPreviewEvent += OnUnitOpponentPreview;
        OnLootLoadEvent += OnLootLoad;
        OnLootOpenEvent += OnLootOpened;
        OnStageAnimEvent += OnStageAnim;
        OnStageBackgroundEvent += OnStageBackground;
        OnStageArenaEvent += OnStageArena;
        OnUnitAnimEvent += OnUnitAnim;
        OnLockerRoomVFXEvent += OnLockerRoomVFX;
        OnLootDragEvent += OnLootDrag;
        OnUnitOutfitPreviewEvent += OnUnitOutfitPreview;
    }

    void Start()
    {
        // Start runs after Awake, so the cameras exist; HOME leaves only camera 0 enabled.
        SetCamera(CameraState.HOME);
    }

    void OnDestroy()
    {
        if (Instance != this) return;
        OnCameraBlurEvent -= OnCameraBlur;
        OnUnitPlayerPreviewEvent -= OnUnitPlayerPreview;
        OnUnitOpponentPreviewEvent -= OnUnitOpponentPreview;
        OnLootLoadEvent -= OnLootLoad;
        OnLootOpenEvent -= OnLootOpened;
        OnStageAnimEvent -= OnStageAnim;
        OnStageBackgroundEvent -= OnStageBackground;
        OnStageArenaEvent -= OnStageArena;
        OnUnitAnimEvent -= OnUnitAnim;
        OnLockerRoomVFXEvent -= OnLockerRoomVFX;
        OnLootDragEvent -= OnLootDrag;
        OnUnitOutfitPreviewEvent -= OnUnitOutfitPreview;
        Instance = null;
    }

    public void SetCamera(CameraState state)
    {
        _camera = state;
        // Example: LOOT gives cameras 0 and 1 on and 2 off; SQUAD gives 0 and 2 on; HOME, NONE and
        // FIGHT give only 0 on.
        for (int i = 0; i < cameraComponent.Length; i++)
            if (cameraComponent[i] != null) cameraComponent[i].enabled = (i == 0) || (state == CameraState.LOOT && i == 1) || ((state == CameraState.SQUAD || state == CameraState.SQUAD_UPGRADE) && i == 2);
        _lootActive = (state == CameraState.LOOT);
        // After this, LootOpen can't stay true once SetCamera has left LOOT.
        if (!_lootActive) _lootOpen = false;
    }

    /// <summary>
    /// Leaving the menu scene for a restart: the stage goes with it.
    /// </summary>
    public void DestroyMenu()
    {
        // Destroying the GameObject triggers OnDestroy, which detaches the static handlers and
        // clears Instance.
        Destroy(gameObject);
    }

    /// <summary>
    /// These handlers accept their events and do nothing with them.
    /// </summary>
    void OnCameraBlur(bool blur) { }
    void OnStageAnim(string anim) { }
    void OnStageBackground(eGameMode mode) { }
    void OnStageArena(eArenaType arena) { }
    void OnLockerRoomVFX(LockerRoomController.eLockerRoomVFX vfx) { }
    void OnLootDrag(bool world) { }

    void OnUnitAnim(MenuCharacterController.eCharAnimStates anim)
    {
        // Both checks are needed: a missing controller or a missing animator both skip the
        // animation.
        if (UnitPlayer != null && UnitPlayer.m_animator != null) UnitPlayer.AnimUnit(anim);
    }

    void OnUnitOutfitPreview(SquadInfo info, string mesh, Action<MenuCharacterBase> callback)
    {
        // Makes sure UnitPlayer exists, creating it if needed.
        UnitPlayer = GetUnit(UnitPlayer, "UnitPlayer");
    }

    void OnUnitPlayerPreview(SquadInfo info, CameraState state, Action<MenuCharacterBase> callback)
    {
        UnitPlayer = GetUnit(UnitPlayer, "UnitPlayer");
        // Unlike the opponent preview, the player preview also switches the camera to the state it
        // was given.
        SetCamera(state);
    }

    void OnUnitOpponentPreview(SquadInfo info, CameraState state, Action<MenuCharacterBase> callback)
    {
        UnitOpponent = GetUnit(UnitOpponent, "UnitOpponent");
    }

    MenuCharacterController GetUnit(MenuCharacterController unit, string name)
    {
        // Unity's null check also treats a destroyed controller as null, so a destroyed unit is
        // replaced by a fresh child object.
        if (unit != null) return unit;
        GameObject go = new GameObject(name);
        go.transform.parent = transform;
        return go.AddComponent<MenuCharacterController>();
    }

    void OnLootLoad(List<PanelMenuLootSelectObject> loot)
    {
        // A non-empty list switches to LOOT; a null or empty one returns to HOME only from LOOT
        // and leaves every other state as it is.
        if (loot != null && loot.Count > 0) SetCamera(CameraState.LOOT);
        else if (_camera == CameraState.LOOT) SetCamera(CameraState.HOME);
    }

    void OnLootOpened(List<GachaType> gachas, bool instant)
    {
        // A null or empty list sets LootOpen to false and starts nothing.
        _lootOpen = gachas != null && gachas.Count > 0;
        if (_lootOpen) StartCoroutine(OpenLoot(gachas, instant));
    }

    // Opens the cases one after another: each is claimed from the inventory and its items come
    // out onto the loot panel; then the opening view closes and the claim list reloads.
    IEnumerator OpenLoot(List<GachaType> gachas, bool instant)
    {
        ItemInventory inv = GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory;
        // True when more than one case type is opened together; it is passed to every claim call.
        bool all = gachas.Count > 1;
        List<GachaItem> opened = new List<GachaItem>();
        PanelMenuLoot.OnLootOpenedToggleEvent(true, instant);
        foreach (GachaType type in gachas)
        {
            TimedGacha timed = inv.GetTimedGacha(type);
            OwnedGacha owned = inv.GetGacha(type);
            List<GachaItem> items;
            // A timed case with stock wins over an owned one; when neither exists the type is
            // skipped and shows nothing.
            if (timed != null && timed.Quantity > 0)
            {
                items = inv.ClaimTimedGacha(timed, all);
                inv.DelayClaimTimedGacha(items, type, all);
            }
            else if (owned != null)
            {
                items = inv.ClaimGacha(owned, all);
                inv.DelayedClaimGacha(items, type, all);
            }
            else continue;
            foreach (GachaItem item in items)
            {
                opened.Add(item);
                PanelMenuLoot.OnLootOpenedEvent(item);
                // Example: two types with three items each, not instant, take about 6 s before the
                // 3 s hold; when instant, all items appear in the same frame.
                if (!instant) yield return new WaitForSeconds(1f);
            }
        }
        // The quest callback gets the full requested list, skipped types included.
        if (GameManager.Instance.QuestCallbackSystem.m_OnGachaOpen != null) GameManager.Instance.QuestCallbackSystem.m_OnGachaOpen(gachas);
        PanelMenuLoot.OnShowTapToStopEvent(false);
        PanelMenuLoot.ShowOfferOnLootOpenEvent(opened);
        // The 3 s hold applies even when instant is true.
        yield return new WaitForSeconds(3f);
        PanelMenuLoot.OnLootOpenedToggleEvent(false, instant);
        // If the GameObject is destroyed or deactivated first, Unity stops the coroutine and this
        // line never runs.
        _lootOpen = false;
    }
}
