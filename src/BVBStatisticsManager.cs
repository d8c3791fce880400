using ddNet.Logic.BVB.Model;

/// <summary>
/// The statistics page for this game's statistics type (the scene holds this one).
/// </summary>
public class BVBStatisticsManager : StatisticsManager<Statistics>
{
}
