/*
 * One HUD slot that mirrors a running ability: an icon and colours chosen by category, a fill that
 * tracks the ability's remaining time, and a hold indicator. EnableAbility binds an AbilityBase,
 * styles the slot, plays a positive or negative burst and starts a per-frame coroutine. When the
 * ability stops being active, the coroutine calls DisableAbility, which unbinds, hides the slot
 * and raises PanelGamePlayer.OnAbilityRefreshEvent so the owning grid re-sorts. The static lookups
 * map a category to a sprite name, a frame colour and a fill colour, and both colour lookups use
 * the same category groups.
 */
using UnityEngine;
using System.Collections;

public class PanelGamePlayerAbilityObject : MonoBehaviour
{
    [Header("Base")]
    public UISprite spriteFill;
    public UISprite spriteCenter;
    public UISprite spriteIcon;

    public UIWidget widgetHolding;
    public UISprite spriteHoldFill;
    public UISprite spriteHoldGlow;
    
    [Header("VFX")]
    public ParticleSpawnner vfxActivePositive;
    public ParticleSpawnner vfxActiveNegative;

    /// <summary>
    /// _active and _ability are set together by EnableAbility and cleared together by
    /// DisableAbility, so an active slot has an ability bound, which Timer relies on.
    /// </summary>
    private bool _active;
    /// <summary>
    /// Side number supplied by the panel, 1 for the player; it is not reset on disable, so the
    /// refresh event goes to the side the slot last served, or 0 if it was never enabled.
    /// </summary>
    private int _num;
    private AbilityBase _ability;

    public int Num { get { return _num; } }
    public bool Active { get { return _active; } }
    /// <summary>
    /// Reads the bound ability directly, so it is only meaningful while the slot is active.
    /// </summary>
    public float Timer { get { return _ability.Timer; } }
    /// <summary>
    /// Returns NONE for an empty slot, so the panel's lookups by ability id can run over every slot
    /// without reading a null ability.
    /// </summary>
    public eCharacterAbility Ability { get { if (_ability != null) return _ability.m_eAbility; else return eCharacterAbility.NONE; } }

    /// <summary>
    /// Prepares both particle spawners; passing true also hides the slot straight away.
    /// </summary>
    public void InitAbility(bool disable)
    {
        vfxActivePositive.InitParticle();
        vfxActiveNegative.InitParticle();

        if (disable) DisableAbility();
    }

    public void EnableAbility(AbilityBase ability, int num, bool positive)
    {
        _ability = ability;
        _num = num;
        _active = true;
       
        // All three visuals come from the ability's category, and the same colour is applied to
        // the timer fill, the hold fill and the hold glow.
        spriteCenter.color = GetAbilityFrameColor(ability.m_eAbilityType);
        spriteIcon.spriteName =  GetAbilitySprite(ability.m_eAbilityType);
        spriteFill.color = spriteHoldFill.color = spriteHoldGlow.color = GetAbilityFillColor(ability.m_eAbilityType);
        spriteIcon.MakePixelPerfect();

        // The hold indicator starts hidden; the coroutine shows it once the ability reports
        // holding.
        widgetHolding.alpha = 0f;

        // The GameObject must be active before StartCoroutine below, since Unity cannot start a
        // coroutine on an inactive object.
        if (!gameObject.activeSelf) gameObject.SetActive(true);

        if (positive) vfxActivePositive.PlayParticle();
        else vfxActiveNegative.PlayParticle();

        // Stops any loop left from a previous ability on this reused slot, so only one update loop
        // runs.
        StopAllCoroutines();
        StartCoroutine("DelayedUpdateAbility");
    }

    /// <summary>
    /// The fill follows TimerFactor every frame, and holdActive remembers the shown state so the
    /// hold alpha is only changed on transitions.
    /// </summary>
    private IEnumerator DelayedUpdateAbility()
    {
        bool holdActive = false;
        while (_ability.IsActive)
        {
            if (_ability.IsHolding && !holdActive)
            {
                widgetHolding.alpha = 1;
                holdActive = true;
            }
            else if (holdActive && !_ability.IsHolding)
            {
                widgetHolding.alpha = 0;
                holdActive = false;
            }

            spriteFill.fillAmount = _ability.TimerFactor;
            yield return 0;
        }

        // Reached once the ability is no longer active, returning the slot to the pool.
        DisableAbility();
    }

    public void DisableAbility()
    {
        _ability = null;
        _active = false;

        // In Unity, deactivating the GameObject also stops its running coroutines.
        if (gameObject.activeSelf) gameObject.SetActive(false);

        // Checked for null because no handler may be subscribed, as when the panel disables its
        // slots in InitAbilities before subscribing.
        if (PanelGamePlayer.OnAbilityRefreshEvent != null) PanelGamePlayer.OnAbilityRefreshEvent(_num);
    }

    private void OnDestroy()
    {
        _ability = null;
    }

    /// <summary>
    /// Maps each category to a sprite name in the atlas; categories not listed return string.Empty.
    /// </summary>
    public static string GetAbilitySprite(eAbilityCategoryType abilityType)
    {
        switch (abilityType)
        {
            case eAbilityCategoryType.AUTO_REVERSE_ALL:
                return "AbilityAutoReverse";

            case eAbilityCategoryType.CHARGE_UNBLOCKABLE:
                return "AbilityChargeUnblock";

            case eAbilityCategoryType.CRITICAL_ALL:
                return "AbilityCriticalAll";

            case eAbilityCategoryType.CRITICAL_DAMAGE:
                return "AbilityCriticalDamage";

            case eAbilityCategoryType.CRITICAL_RATE:
                return "AbilityCriticalRate";

            case eAbilityCategoryType.DAMAGE:
                return "AbilityDamage";

            case eAbilityCategoryType.DAMAGE_CHARGE:
                return "AbilityDamageCharge";

            case eAbilityCategoryType.DAMAGE_SIGNATURE:
                return "AbilityDamageSignature";

            case eAbilityCategoryType.DAMAGE_SPECIAL:
                return "AbilityDamageSpecial";

            case eAbilityCategoryType.DAMAGE_T2T:
                return "AbilityDamageT2Tn";

            case eAbilityCategoryType.ENERGY_BLEED:
                return "AbilityEnergyGainDown";

            case eAbilityCategoryType.ENERGY_GAIN:
                return "AbilityEnergyGainUp";

            case eAbilityCategoryType.ENERGY_STEAL:
                return "AbilityEnergySteal";

            case eAbilityCategoryType.HEALTH_BLEED:
                return "AbilityHealthStop";

            case eAbilityCategoryType.HEALTH_REGEN:
                return "AbilityHealthRegen";

            case eAbilityCategoryType.HEALTH_STEAL:
                return "AbilityHealthSteal";

            case eAbilityCategoryType.HOT_TAG:
                return "AbilityTag";

            case eAbilityCategoryType.NO_DEBUFFS:
                return "AbilityNoDebuff";

            case eAbilityCategoryType.NO_ENERGY_BLEED:
                return "AbilityNoEnergyBleed";

            case eAbilityCategoryType.NO_HEALTH_BLEED:
                return "AbilityNoHealthBleed";

            case eAbilityCategoryType.NO_oBUFFS:
                return "AbilityNoBuff";

            case eAbilityCategoryType.NO_REDUCE_DAMAGE:
                return "AbilityNoReduceDamage";

            case eAbilityCategoryType.NO_REVERSE_ALL:
                return "AbilityNoReverseAll";

            case eAbilityCategoryType.NO_REVERSE_CHARGE:
                return "AbilityNoReverseCharge";

            case eAbilityCategoryType.NO_REVERSE_SIGNATURE:
                return "AbilityNoReverseSignature";

            case eAbilityCategoryType.NO_REVERSE_SPECIAL:
                return "AbilityNoReverseSpecial";

            case eAbilityCategoryType.NO_STUN:
                return "AbilityNoStun";

            case eAbilityCategoryType.PIN_2_LAST_CHANCE:
                return "AbilityPin2LastChance";

            case eAbilityCategoryType.PIN_EARLY:
                return "AbilityPinEarly";

            case eAbilityCategoryType.PIN_EASY:
                return "AbilityPinEasy";

            case eAbilityCategoryType.PIN_NO_LAST_CHANCE:
                return "AbilityPinNoLastChance";

            case eAbilityCategoryType.RANDOM_BUFF:
                return "AbilityRandomBuff";

            case eAbilityCategoryType.RANDOM_DEBUFF:
                return "AbilityRandomDebuff";

            case eAbilityCategoryType.REDUCE_BLOCK:
                return "AbilityReduceBlock";

            case eAbilityCategoryType.REDUCE_CRITICAL_ALL:
                return "AbilityReduceCriticalAll";

            case eAbilityCategoryType.REDUCE_CRITICAL_DAMAGE:
                return "AbilityReduceCriticalDamage";

            case eAbilityCategoryType.REDUCE_CRITICAL_RATE:
                return "AbilityReduceCriticalRate";

            case eAbilityCategoryType.REDUCE_DAMAGE:
                return "AbilityReduceDamage";

            case eAbilityCategoryType.STUN:
                return "AbilityStun";

            default:
                return string.Empty;
        }
    }
    /// <summary>
    /// Frame colour by category group; categories in no group, such as STUN or REDUCE_DAMAGE, get
    /// Color.red.
    /// </summary>
    public static Color GetAbilityFrameColor(eAbilityCategoryType abilityType)
    {
        switch (abilityType)
        {
            case eAbilityCategoryType.NO_STUN:
            case eAbilityCategoryType.NO_REDUCE_DAMAGE:
            case eAbilityCategoryType.NO_ENERGY_BLEED:
            case eAbilityCategoryType.NO_HEALTH_BLEED:
            case eAbilityCategoryType.NO_DEBUFFS:
            case eAbilityCategoryType.PIN_2_LAST_CHANCE:
            case eAbilityCategoryType.AUTO_REVERSE_ALL:
            case eAbilityCategoryType.HEALTH_REGEN:
                return Color.green;

            case eAbilityCategoryType.ENERGY_GAIN:
                return Utility.ColorConvert(0f, 158f, 255f);

            case eAbilityCategoryType.DAMAGE:
            case eAbilityCategoryType.DAMAGE_T2T:
            case eAbilityCategoryType.DAMAGE_CHARGE:
            case eAbilityCategoryType.DAMAGE_SPECIAL:
            case eAbilityCategoryType.DAMAGE_SIGNATURE:
                return Utility.ColorConvert(255f, 128f, 0f);

            case eAbilityCategoryType.CRITICAL_RATE:
            case eAbilityCategoryType.CRITICAL_DAMAGE:
            case eAbilityCategoryType.CRITICAL_ALL:
                return Utility.ColorConvert(136f, 0f, 255f);

            case eAbilityCategoryType.RANDOM_BUFF:
            case eAbilityCategoryType.CHARGE_UNBLOCKABLE:
            case eAbilityCategoryType.HOT_TAG:
                return Utility.ColorConvert(255f, 255f, 0f);

            default:
                return Color.red;
        }
    }
    /// <summary>
    /// Uses the same groups as GetAbilityFrameColor so frame and fill match; categories in no group
    /// get the last ColorConvert value.
    /// </summary>
    public static Color GetAbilityFillColor(eAbilityCategoryType abilityType)
    {
        switch (abilityType)
        {
            case eAbilityCategoryType.NO_STUN:
            case eAbilityCategoryType.NO_REDUCE_DAMAGE:
            case eAbilityCategoryType.NO_ENERGY_BLEED:
            case eAbilityCategoryType.NO_HEALTH_BLEED:
            case eAbilityCategoryType.NO_DEBUFFS:
            case eAbilityCategoryType.PIN_2_LAST_CHANCE:
            case eAbilityCategoryType.AUTO_REVERSE_ALL:
            case eAbilityCategoryType.HEALTH_REGEN:
                return Utility.ColorConvert(64f, 255f, 128f);

            case eAbilityCategoryType.ENERGY_GAIN:
                return Utility.ColorConvert(88f, 172f, 255f);

            case eAbilityCategoryType.DAMAGE:
            case eAbilityCategoryType.DAMAGE_T2T:
            case eAbilityCategoryType.DAMAGE_CHARGE:
            case eAbilityCategoryType.DAMAGE_SPECIAL:
            case eAbilityCategoryType.DAMAGE_SIGNATURE:
                return Utility.ColorConvert(255f, 153f, 0f);

            case eAbilityCategoryType.CRITICAL_RATE:
            case eAbilityCategoryType.CRITICAL_DAMAGE:
            case eAbilityCategoryType.CRITICAL_ALL:
                return Utility.ColorConvert(175f, 84f, 255f);

            case eAbilityCategoryType.RANDOM_BUFF:
            case eAbilityCategoryType.CHARGE_UNBLOCKABLE:
            case eAbilityCategoryType.HOT_TAG:
                return Utility.ColorConvert(255f, 255f, 94f);

            default:
                return Utility.ColorConvert(255f, 71f, 71f);
        }
    }
}
