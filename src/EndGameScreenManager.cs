/*
 * Singleton end-game screen component with an UpdateRanking entry point for ELO match results.
 */
using System.Collections.Generic;
using ddNet.BaseLogic.Mechanics.ELO_Rating;

public class EndGameScreenManager : zfMonoBehaviourSingleton<EndGameScreenManager>
{
    public void UpdateRanking(List<ELOMatchResult> eloRanks) { }
}
