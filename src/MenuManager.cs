using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The menu scene's stage: its camera state and the events the menu panels send to it (blur,
/// stage, unit previews, loot). It keeps what the panels asked for so that they can read it back.
/// </summary>
public class MenuManager : MonoBehaviour
{
    public enum CameraState { NONE, HOME, SQUAD, SQUAD_UPGRADE, LOOT, FIGHT }
    public static class MENU_UI_STATES { public const UIManager.MenuState MENU_PVP = UIManager.MenuState.VERSUS; }

    public static Action<bool> OnCameraBlurEvent;
    public static Action<string> OnStageAnimEvent;
    public static Action<eGameMode> OnStageBackgroundEvent;
    public static Action<eArenaType> OnStageArenaEvent;
    public static Action<SquadInfo, CameraState, Action<MenuCharacterBase>> OnUnitPlayerPreviewEvent;
    public static Action<SquadInfo, CameraState, Action<MenuCharacterBase>> OnUnitOpponentPreviewEvent;
    public static Action<SquadInfo, string, Action<MenuCharacterBase>> OnUnitOutfitPreviewEvent;
    public static Action<MenuCharacterController.eCharAnimStates> OnUnitAnimEvent;
    public static Action<LockerRoomController.eLockerRoomVFX> OnLockerRoomVFXEvent;
    public static Action<List<PanelMenuLootSelectObject>> OnLootLoadEvent;
    public static Action<bool> OnLootDragEvent;
    public static Action<List<GachaType>, bool> OnLootOpenEvent;

    public static MenuManager Instance { get; private set; }

    public Camera[] cameraComponent = new Camera[3];
    public MenuCharacterController UnitPlayer;
    public MenuCharacterController UnitOpponent;

    private CameraState _camera = CameraState.NONE;
    private bool _blur;
    private bool _lootActive;
    private bool _lootOpen;

    public CameraState CurrentCamera { get { return _camera; } }
    public bool Blur { get { return _blur; } }
    public bool LootActive { get { return _lootActive; } }
    public bool LootOpen { get { return _lootOpen; } }

    void Awake()
    {
        Instance = this;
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
    }

    void Start()
    {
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
        Instance = null;
    }

    public void SetCamera(CameraState state)
    {
        _camera = state;
        for (int i = 0; i < cameraComponent.Length; i++)
            if (cameraComponent[i] != null) cameraComponent[i].enabled = (i == 0) || (state == CameraState.LOOT && i == 1) || ((state == CameraState.SQUAD || state == CameraState.SQUAD_UPGRADE) && i == 2);
        _lootActive = (state == CameraState.LOOT);
        if (!_lootActive) _lootOpen = false;
    }

    /// <summary>
    /// Leaving the menu scene for a restart: the stage goes with it.
    /// </summary>
    public void DestroyMenu()
    {
        Destroy(gameObject);
    }

    void OnCameraBlur(bool blur) { _blur = blur; }

    void OnUnitPlayerPreview(SquadInfo info, CameraState state, Action<MenuCharacterBase> callback)
    {
        UnitPlayer = GetUnit(UnitPlayer, "UnitPlayer");
        SetCamera(state);
    }

    void OnUnitOpponentPreview(SquadInfo info, CameraState state, Action<MenuCharacterBase> callback)
    {
        UnitOpponent = GetUnit(UnitOpponent, "UnitOpponent");
    }

    MenuCharacterController GetUnit(MenuCharacterController unit, string name)
    {
        if (unit != null) return unit;
        GameObject go = new GameObject(name);
        go.transform.parent = transform;
        return go.AddComponent<MenuCharacterController>();
    }

    void OnLootLoad(List<PanelMenuLootSelectObject> loot)
    {
        if (loot != null) SetCamera(CameraState.LOOT);
        else if (_camera == CameraState.LOOT) SetCamera(CameraState.HOME);
    }

    void OnLootOpened(List<GachaType> gachas, bool instant)
    {
        _lootOpen = gachas != null && gachas.Count > 0;
    }
}
