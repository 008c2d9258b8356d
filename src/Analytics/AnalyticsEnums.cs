/*
 * Declares three plain enums for event recording outcomes, log verbosity and user gender, each
 * starting at 0.
 */
namespace Analytics
{
    public enum EventRecordStatus
    {
        Failed = 0,
        Recorded,
        UniqueCountExceeded,
        ParamsCountExceeded,
        LogCountExceeded,
        LoggingDelayed
    }

    public enum LogLevel
    {
        None = 0,
        CriticalOnly,
        Debug,
        All
    }

    public enum UserGender
    {
        None = 0,
        Male,
        Female
    }
}
