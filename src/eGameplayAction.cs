/// <summary>
/// Ten gameplay actions numbered 0 to 9 starting from CHARGE_BLOCKED, with NONE at -1.
/// </summary>
public enum eGameplayAction
{
    NONE = -1,
    CHARGE_BLOCKED = 0,
    CHARGE_INTERRUPT,
    SPECIAL_BLOCKED,
    SPECIAL_INTERRUPT,
    TAUNT_INIT,
    TAUNT_INTERRUPT,
    PARRY,
    REVERSAL,
    DODGE,
    ABILITY_RESIST
}
