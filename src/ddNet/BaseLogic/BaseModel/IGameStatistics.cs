namespace ddNet.BaseLogic.BaseModel
{
    /// <summary>
    /// A player's match record for one game, as the statistics reply carries it.
    /// </summary>
    public interface IGameStatistics
    {
        int CurrentELOScore { get; set; }
        int PlayedMatches { get; set; }
        int WonMatches { get; set; }
        int LostMatches { get; set; }
        int PlayedFriendlyMatches { get; set; }
        int WonFriendlyMatches { get; set; }
        int LostFriendlyMatches { get; set; }
    }
}
