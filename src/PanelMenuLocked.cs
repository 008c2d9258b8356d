/*
 * Shows an overlay through static events. OnShowLocked fills in the title and the required level
 * and hides the login button. OnShowLogin shows the guest-login text and the button and keeps a
 * callback. OnHideLocked drops the callback and closes the overlay. The login button hands that
 * callback to AsyncGameManager's login check.
 */
using System;
using UnityEngine;

/// <summary>
/// The overlay over a section that the player can't use yet: locked until a level, or until
/// the player signs in (then its button opens the login and reports the result).
/// </summary>
public class PanelMenuLocked : PanelBase
{
    public static Action<PanelMenuNavigation.NavigationState, bool> OnShowLockedEvent;
    public static Action<PanelMenuNavigation.NavigationState, bool, Action<bool>> OnShowLoginEvent;
    public static Action<bool> OnHideLockedEvent;

    public UILabel labelTitle;
    public UILabel labelInfo;
    public GameObject buttonLogin;

    /// <summary>
    /// Null for level locks; only OnShowLogin sets it.
    /// </summary>
    private Action<bool> _loginCallback;

    public override void InitializePanel()
    {
        OnShowLockedEvent += OnShowLocked;
        OnShowLoginEvent += OnShowLogin;
        OnHideLockedEvent += OnHideLocked;
    }

    public override void DestroyPanel()
    {
        OnShowLockedEvent -= OnShowLocked;
        OnShowLoginEvent -= OnShowLogin;
        OnHideLockedEvent -= OnHideLocked;
    }

    static int GetUnlockLevel(PanelMenuNavigation.NavigationState state)
    {
        GameVariables vars = GameManager.Instance.m_gameVariables;
        switch (state)
        {
            case PanelMenuNavigation.NavigationState.VERSUS: return vars.VersusUnlockLevel;
            case PanelMenuNavigation.NavigationState.EVENTS: return vars.PvEEventUnlockLevel;
            case PanelMenuNavigation.NavigationState.ALLIANCE: return vars.AllianceUnlockLevel;
        }
        // Any other state gives 0, and the info text then shows level 0.
        return 0;
    }

    void OnShowLocked(PanelMenuNavigation.NavigationState state, bool instant)
    {
        _loginCallback = null;
        labelTitle.text = PanelMenuNavigation.GetNavigationText(state);
        // The localized text fills its {0} with the level.
        labelInfo.text = string.Format(I2.Loc.ScriptLocalization.Get("k_EVENT_UNLOCKED_LEVEL"), GetUnlockLevel(state));
        buttonLogin.SetActive(false);
        Enable(instant);
    }

    void OnShowLogin(PanelMenuNavigation.NavigationState state, bool instant, Action<bool> callback)
    {
        _loginCallback = callback;
        labelTitle.text = PanelMenuNavigation.GetNavigationText(state);
        labelInfo.text = I2.Loc.ScriptLocalization.Get("k_POP_LOGIN_GUEST");
        buttonLogin.SetActive(true);
        Enable(instant);
    }

    void OnHideLocked(bool instant)
    {
        _loginCallback = null;
        if (Active) Disable(instant);
    }

    void OnButton_Login()
    {
        if (InTransition || AsyncGameManager.GetInstance == null) return;
        // Copied to a local so the lambda keeps this callback even if a later show or hide
        // replaces or clears the field.
        Action<bool> callback = _loginCallback;
        // When IsLoginCreated returns true the callback runs at once with true; otherwise it runs
        // only if the check later calls the lambda.
        if (AsyncGameManager.GetInstance.IsLoginCreated(() => { if (callback != null) callback(true); }))
        {
            if (callback != null) callback(true);
        }
    }
}
