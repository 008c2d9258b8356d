/// <summary>
/// TIME is the only objective, at 0; NONE is -1 and MAX is 1.
/// </summary>
public enum eGameObjective
{
    NONE = -1,
    TIME = 0,
    MAX = 1,
} ;
