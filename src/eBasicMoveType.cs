/// <summary>
/// Type of the Basic moves. can be used as category for basic moves
/// </summary>
public enum eBasicMoveType
{
    NONE,//0
    T2T_ATTACK_TAP,//1
    T2T_ATTACK_SWIPE,//2
    TRANSITION,//3
    TAG_TRANSITION_OUT,//4
    CHARGE,//5
    TAUNT,//6
    TAG_TRANSITION_IN,//7
    /// <summary>
    /// MAX is 8, one past TAG_TRANSITION_IN.
    /// </summary>
    MAX
}
