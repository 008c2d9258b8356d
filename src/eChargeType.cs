/// <summary>
/// Charge moves are grab, punch and kick, numbered 1 to 3; NONE is 0.
/// </summary>
public enum eChargeType
{
    NONE = 0,
    CHARGE_GRAB = 1,
    CHARGE_PUNCH = 2,
    CHARGE_KICK = 3,
    MAX
}
