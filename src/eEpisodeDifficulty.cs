/// <summary>
/// Thirteen difficulties from EASY at 0 to INSANE_10 at 12; MAX is 13, their count.
/// </summary>
public enum eEpisodeDifficulty
{
    EASY = 0, 
    MEDIUM, 
    HARD,
    INSANE_1, 
    INSANE_2, 
    INSANE_3, 
    INSANE_4, 
    INSANE_5, 
    INSANE_6, 
    INSANE_7, 
    INSANE_8, 
    INSANE_9, 
    INSANE_10,
    MAX
}
