namespace ddNet.BaseLogic.Mechanics.ELO_Rating
{
    /// <summary>
    /// The rating change of a rated match (EndGameScreenManager.UpdateRanking).
    /// </summary>
    public class ELOMatchResult
    {
    }
}
