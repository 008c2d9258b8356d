using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's header over the menu: name, level, currencies, the energy of the mode being played
/// and the inbox and store badges.
/// Rewards earned while the tally is toggled off (as a grant begins) are held back from the figures
/// until their popup counts them in or the tally is toggled on again (as the popup closes).
/// </summary>
public class PanelMenuPlayer : PanelBase
{
    public static Action<bool> OnToggleTallyEvent;
    public static Action<bool, bool, int> OnSoftCurrencyToggleEvent;
    public static Action<bool, bool, int> OnHardCurrencyToggleEvent;
    public static Action<bool, bool> OnExperienceToggleEvent;
    public static Action<int> OnInboxRefreshEvent;
    public static Action OnStoreBadgeEvent;
    public static Action<bool> OnStoreOfferEvent;
    public static Action<string, string> OnCharacterBestEvent;
    public static Action<int, eEnergyMode> OnEnergyConsumeEvent;
    public static Action OnEnergyEffectEvent;

    private static bool _tallyOff;
    private static long _softHeld;
    private static long _hardHeld;

    public UILabel labelName;
    public UILabel labelLevel;
    public UILabel labelSoftCurrency;
    public UILabel labelHardCurrency;
    public UILabel labelInbox;
    public UISprite spriteCurrencySoft;
    public UISprite spriteCurrencyHard;
    public UIProgressBar barExperience;
    public UISprite spriteCharacter;
    public UISprite spriteFrame;
    public GameObject objStoreOffer;
    public GameObject objEnergy;
    public UILabel labelEnergy;
    public UILabel labelEnergyTimer;

    /// <summary>
    /// Holds back the currencies just granted while the tally is off, so that the header shows them as
    /// they are counted in.
    /// </summary>
    public static void CacheEarnedRewards(List<RewardItem> rewards)
    {
        if (rewards == null || !_tallyOff) return;
        foreach (RewardItem item in rewards)
        {
            if (item.ItemCat != eItemCategory.CURRENCY) continue;
            if (item.SubType1 == (int)eCurrencyType.GOLD) _softHeld += item.Quantity;
            else _hardHeld += item.Quantity;
        }
    }

    public override void InitializePanel()
    {
        OnToggleTallyEvent += OnToggleTally;
        OnSoftCurrencyToggleEvent += OnSoftCurrencyToggle;
        OnHardCurrencyToggleEvent += OnHardCurrencyToggle;
        OnExperienceToggleEvent += OnExperienceToggle;
        OnInboxRefreshEvent += OnInboxRefresh;
        OnStoreOfferEvent += OnStoreOffer;
        OnCharacterBestEvent += OnCharacterBest;
        OnEnergyConsumeEvent += OnEnergyConsume;
        OnEnergyEffectEvent += OnEnergyEffect;
        ModeSpecificEnergy.OnPlayerEnergyTimerChangeEvent += OnEnergyTimerChange;
        labelInbox.text = string.Empty;
        objStoreOffer.SetActive(false);
    }

    public override void DestroyPanel()
    {
        OnToggleTallyEvent -= OnToggleTally;
        OnSoftCurrencyToggleEvent -= OnSoftCurrencyToggle;
        OnHardCurrencyToggleEvent -= OnHardCurrencyToggle;
        OnExperienceToggleEvent -= OnExperienceToggle;
        OnInboxRefreshEvent -= OnInboxRefresh;
        OnStoreOfferEvent -= OnStoreOffer;
        OnCharacterBestEvent -= OnCharacterBest;
        OnEnergyConsumeEvent -= OnEnergyConsume;
        OnEnergyEffectEvent -= OnEnergyEffect;
        ModeSpecificEnergy.OnPlayerEnergyTimerChangeEvent -= OnEnergyTimerChange;
    }

    public override void PrepareEnablePanel(bool instant)
    {
        Refresh();
        RefreshEnergy();
    }

    void Update()
    {
        Refresh();
    }

    /// <summary>
    /// The figures of the saved player, less what the tally still holds back.
    /// </summary>
    void Refresh()
    {
        GameManager gm = GameManager.Instance;
        if (gm == null || gm.MyPlayerData == null) return;
        labelName.text = AsyncGameManager.GetInstance != null ? AsyncGameManager.GetInstance.GetUserName() : string.Empty;
        labelLevel.text = gm.MyPlayerData.MyXpLevels.GetCurrentXpLevel().ToString();
        labelSoftCurrency.text = string.Format("{0:n0}", Math.Max(0, (long)gm.MyPlayerData.MyWallet.Gold - _softHeld));
        labelHardCurrency.text = string.Format("{0:n0}", Math.Max(0, (long)gm.MyPlayerData.MyWallet.Cash - _hardHeld));
    }

    // Off (false) as rewards are about to be granted, on (true) as their popup closes with them in hand.
    void OnToggleTally(bool on)
    {
        _softHeld = _hardHeld = 0;
        _tallyOff = !on;
        Refresh();
    }

    void OnSoftCurrencyToggle(bool show, bool animate, int amount)
    {
        _softHeld = Math.Max(0, _softHeld - amount);
        Refresh();
    }

    void OnHardCurrencyToggle(bool show, bool animate, int amount)
    {
        _hardHeld = Math.Max(0, _hardHeld - amount);
        Refresh();
    }

    void OnExperienceToggle(bool show, bool animate)
    {
        Refresh();
    }

    /// <summary>
    /// The energy of the mode being played where it has energy (story and events), as amount / max;
    /// none in the other modes.
    /// </summary>
    ModeSpecificEnergy RefreshEnergy()
    {
        eGameMode mode = GameManager.Instance.CurrentMode;
        ModeSpecificEnergy energy = null;
        if (mode == eGameMode.STORY_MODE || mode == eGameMode.PVE_EVENT || mode == eGameMode.ALLIANCE_EVENT)
            energy = GameManager.Instance.MyPlayerData.PlayerModeEnergy.GetModeSpecificEnergy(mode);
        objEnergy.SetActive(energy != null);
        if (energy != null)
            labelEnergy.text = string.Format("{0} / {1}", (int)energy.EnergyLevel, (int)energy.MaxEnergyLevel);
        return energy;
    }

    void OnEnergyConsume(int cost, eEnergyMode mode)
    {
        RefreshEnergy();
    }

    void OnEnergyEffect()
    {
        RefreshEnergy();
    }

    /// <summary>
    /// Each mode's pool tells its refill timer every frame (empty when full); the header shows the
    /// shown mode's.
    /// </summary>
    void OnEnergyTimerChange(eEnergyMode mode, string time)
    {
        ModeSpecificEnergy energy = RefreshEnergy();
        if (energy != null && energy.m_eModeType == mode) labelEnergyTimer.text = time;
    }

    void OnInboxRefresh(int count)
    {
        labelInbox.text = count > 0 ? count.ToString() : string.Empty;
    }

    // The header's settings and inbox buttons.
    void OnButton_Settings() { UIManager.OnMenuUITransitionEvent(UIManager.MenuState.SETTINGS); }

    void OnButton_Inbox()
    {
        PanelMenuSocial.OnSocialAttemptChangeStateEvent(eSocialState.INBOX);
        UIManager.OnMenuUITransitionEvent(UIManager.MenuState.SOCIAL);
    }

    void OnStoreOffer(bool active)
    {
        objStoreOffer.SetActive(active);
    }

    void OnCharacterBest(string icon, string frame)
    {
        spriteCharacter.spriteName = icon;
        spriteFrame.spriteName = frame;
    }
}
