/*
 * Four explicitly numbered difficulty levels, from EASY at 0 to INSANE at 3.
 */
namespace Events
{
    public enum eDifficulty
    {
        EASY   = 0,
        MEDIUM = 1,
        HARD   = 2,
        INSANE = 3,
    }
}
