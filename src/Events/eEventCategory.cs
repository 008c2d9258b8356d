namespace Events
{
    /// <summary>
    /// Type of the Event
    /// </summary>
    public enum eEventCategory
    {
        /// <summary>
        /// NONE is -1 so SPECIAL_PPV sits at 0; the EASY here is unrelated to the difficulty enums.
        /// </summary>
        NONE = -1,
        SPECIAL_PPV = 0,
        EASY = 1,
        DAILY = 2,
        SHOWS = 3,
        ITEMS = 4,
        PRO = 5,
        COOP = 6,
        VIP = 7,
    }
}
