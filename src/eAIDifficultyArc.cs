public enum eAIDifficultyArc
{
    /// <summary>
    /// Just normal classic one 
    /// </summary>
    Classic = 0,

    /// <summary>
    /// should take huge damage in the beginning, linear curve decreasing over time, if the player is dominanting or realtively easy
    /// </summary>
    Linear_AI_Health,

    /// <summary>
    /// should take no damage in the beginning, linear curve increasing over time, if the player is struggling or realtively HARD
    /// </summary>
    Linear_Inv_AI_Health,

    /// <summary>
    /// decrease AI health to compensate
    /// </summary>
    Linear_Opp_Health,

    /// <summary>
    /// increase AI health to compensate
    /// </summary>
    Linear_Inv_Opp_Health,

    /// <summary>
    /// Normal -> Perfect 
    /// </summary>
    BecomePerfect,

    /// <summary>
    /// try to win but failt to hit player just before the end 
    /// </summary>
    DynamicDifficulty,
    /// <summary>
    /// MAX is 7, the count of arcs, because only Classic is pinned to zero and the rest count up.
    /// </summary>
    MAX
}
