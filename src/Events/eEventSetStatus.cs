
namespace Events
{
    /// <summary>
    /// a status of the Event
    /// </summary>
    public enum eEventSetStatus
    {
        /// <summary>
        /// NONE is 0, so a default-initialized status reads as having no state.
        /// </summary>
        NONE = 0,
        /// <summary>
        /// When it's requested for download from the Client - Fresh new event
        /// It's energy state Type will be switched to *DEFAULT* at the moment of entry into the Gameplay chapters
        /// </summary>
        INITIALIZED = 1,
        /// <summary>
        /// Event is Valid for entry - Accessible and not completed yet
        /// </summary>
        CAN_ENTER = 2,
        /// <summary>
        /// Event requires a Post entry for tracking purpose - For Entry count limitation
        /// Mainly for JR tournaments and UltimateSurvivor with entry fee
        /// </summary>
        RESTRECTED_ENTRY = 3,
        /// <summary>
        /// Event Set is completed - Valid for 24 Hours
        /// </summary>
        COMPLETED = 4,
        /// <summary>
        /// Event Completion Validity Expired - No Longer Accessible Forever!!
        /// </summary>
        EXPIRED = 5,
        /// <summary>
        /// MAX resolves to 6, one past EXPIRED at 5.
        /// </summary>
        MAX
    }
}
