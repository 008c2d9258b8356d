using System.Xml.Serialization;

/// <summary>
/// This class manages the progression flow in BattleGroup involving difficulties cleared and bonus progression.
/// </summary>
public class BattleGroupEpisodeProgressionData : EpisodeProgressionData
{
    #region Override Method(s)
    #region Init Method(s)
    public BattleGroupEpisodeProgressionData() {}
    /// <summary>
    /// Adds nothing to the base initialisation.
    /// </summary>
    public override void InitFromSO(EpisodeData epData,eGameMode a_gameMode)
    {
        base.InitFromSO(epData, a_gameMode);
    }
    #endregion Init Method(s)
    #endregion Override Method(s)
}
