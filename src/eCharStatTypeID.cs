/// <summary>
/// Six character stats numbered 0 to 5, with None at -1 and Max at 6.
/// </summary>
public enum eCharStatTypeID
{
    None             = -1,
    Health           = 0,
    Damage           = 1,
    CriticalPerc     = 2,
    CriticalDamage   = 3,
    EnergyGain       = 4,
    BlockPrevent     = 5,
    Max,

}
