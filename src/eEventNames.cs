/// <summary>
/// Names gameplay events such as reversal, pin, tag, taunt and weapon steps; value 2 is skipped, so
/// OnPinCheck is 4 and each later name counts up by one to MAX at 28.
/// </summary>
public enum eEventNames
{
    NONE  = 0,
    ReversalResponseWindow_Start = 1,
    ReversalWindow_Reverse_Start = 3,
    OnPinCheck,
    OnReverseEnd,
    PinDownQTE_Start,
    PinDownQTE_End,
    OnSetRopeAnimation,
    OnRopeAnimation_Reset,
    OnForceConnectSP,
    TagPlayerOut,
    SetRendererVisibility,
    ApplyCustomStun,
    CheckGameEnd,
    OnPossibleLoopBypass,
    OnChargeLoop,
    OnModifierObjectOFF,
    OnWeaponON,
    OnWeaponOFF,
    OnTriggerAbility,
    OnTauntStart,
    OnTauntEnd,
    OnTagPlayerInDone,
    OnForceTagTandem,
    OnTagJumbotron,
    OnForceGameEnd,
    OnWeaponOFF_ALL,
    MAX
}
