/*
 * Shows short-lived text over each side, driven by four static events that InitializePanel
 * subscribes and DestroyPanel removes. Each update writes a label and, while the panel is active
 * in the hierarchy, starts a coroutine that clears the label after the given time unless newer
 * text has replaced it. The ability category shown on each side is remembered, so a removal clears
 * the label only when it matches.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The fight's call-outs over each side: actions, damage and healing numbers, and the abilities
/// running on a side.
/// </summary>
public class PanelGameNotification : PanelBase
{
    /// <summary>
    /// Player 1 selects the P1 labels; any other number selects the P2 labels.
    /// </summary>
    public static Action<int, string, float> OnUpdateActionEvent;
    public static Action<int, int, bool, bool> OnUpdateDamageEvent;
    public static Action<int, eCharacterAbility, eAbilityCategoryType, float> OnUpdateAbilityEvent;
    public static Action<int, eAbilityCategoryType> OnRemoveAbilityEvent;

    public UILabel labelActionP1;
    public UILabel labelActionP2;
    public UILabel labelDamageP1;
    public UILabel labelDamageP2;
    public UILabel labelAbilityP1;
    public UILabel labelAbilityP2;

    /// <summary>
    /// Index 0 holds player 1's shown category and index 1 the other side's.
    /// </summary>
    private eAbilityCategoryType[] _abilityType = { eAbilityCategoryType.NONE, eAbilityCategoryType.NONE };

    public override void InitializePanel()
    {
        OnUpdateActionEvent += OnUpdateAction;
        OnUpdateDamageEvent += OnUpdateDamage;
        OnUpdateAbilityEvent += OnUpdateAbility;
        OnRemoveAbilityEvent += OnRemoveAbility;
    }

    public override void DestroyPanel()
    {
        OnUpdateActionEvent -= OnUpdateAction;
        OnUpdateDamageEvent -= OnUpdateDamage;
        OnUpdateAbilityEvent -= OnUpdateAbility;
        OnRemoveAbilityEvent -= OnRemoveAbility;
    }

    public override void PrepareEnablePanel(bool instant)
    {
        foreach (UILabel l in new UILabel[] { labelActionP1, labelActionP2, labelDamageP1, labelDamageP2, labelAbilityP1, labelAbilityP2 })
            l.text = string.Empty;
        _abilityType[0] = _abilityType[1] = eAbilityCategoryType.NONE;
    }

    void Show(UILabel label, string text, float time)
    {
        label.text = text;
        // On an inactive panel no timer starts, so the text stays until it is overwritten or
        // PrepareEnablePanel clears it.
        if (gameObject.activeInHierarchy) StartCoroutine(DelayedClear(label, text, time));
    }

    IEnumerator DelayedClear(UILabel label, string text, float time)
    {
        yield return new WaitForSeconds(time);
        // Comparing with its own text stops an old timer from erasing newer text: if "+5" is shown
        // for 1 s and "+7" replaces it at 0.5 s, the first timer finds "+7" and leaves it.
        if (label.text == text) label.text = string.Empty;
    }

    void OnUpdateAction(int player, string action, float time)
    {
        Show(player == 1 ? labelActionP1 : labelActionP2, action, time);
    }

    void OnUpdateDamage(int player, int amount, bool critical, bool special)
    {
        // 12 with critical gives "+12!", -3 gives "-3" and 0 gives "0".
        string text = (amount > 0 ? "+" : string.Empty) + amount + (critical ? "!" : string.Empty);
        Show(player == 1 ? labelDamageP1 : labelDamageP2, text, 1f);
    }

    void OnUpdateAbility(int player, eCharacterAbility ability, eAbilityCategoryType type, float time)
    {
        _abilityType[player == 1 ? 0 : 1] = type;
        Show(player == 1 ? labelAbilityP1 : labelAbilityP2, ability.ToString(), time);
    }

    /// <summary>
    /// NONE and MAX remove whatever ability is shown on that side.
    /// </summary>
    void OnRemoveAbility(int player, eAbilityCategoryType type)
    {
        int i = player == 1 ? 0 : 1;
        // A specific category that differs from the one on show is ignored; NONE or MAX clear
        // whatever is shown.
        if (type != eAbilityCategoryType.NONE && type != eAbilityCategoryType.MAX && type != _abilityType[i]) return;
        _abilityType[i] = eAbilityCategoryType.NONE;
        (player == 1 ? labelAbilityP1 : labelAbilityP2).text = string.Empty;
    }
}
