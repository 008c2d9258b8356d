/// <summary>
/// Four load styles 0 to 3; LOAD_ASYNC_ADDITIVE's 3 equals LOAD_ASYNC | LOAD_ADDITIVE.
/// </summary>
public enum eSceneLoadStyle
{
    LOAD_DIRECT = 0,
    LOAD_ASYNC = 1,
    LOAD_ADDITIVE = 2,
    LOAD_ASYNC_ADDITIVE = 3,
    MAX
};
