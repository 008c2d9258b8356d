    /// <summary>
    /// Three gacha tabs with implicit numbers: MAIN 0, SHARDS 1 and ALL 2.
    /// </summary>
    public enum eGachaTabType
    {
        MAIN ,
        SHARDS,
        ALL
    }
