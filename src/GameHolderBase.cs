using System;
using System.Collections.Generic;

/// <summary>
/// Holds every game the client knows by id, and which of them is on screen (Guid.Empty: none).
/// </summary>
public class GameHolderBase<TGame, TPlayer, TStatistics> : zfMonoBehaviourSingleton<GameHolderBase<TGame, TPlayer, TStatistics>>
{
    public Dictionary<Guid, GameData<TGame, TPlayer, TStatistics>> Games = new Dictionary<Guid, GameData<TGame, TPlayer, TStatistics>>();

    public Guid CurrentGameGuid { get; set; }

    /// <summary>
    /// The game on screen, or null when no game is open.
    /// </summary>
    public GameData<TGame, TPlayer, TStatistics> GetCurrentGameData()
    {
        GameData<TGame, TPlayer, TStatistics> data;
        return Games.TryGetValue(CurrentGameGuid, out data) ? data : null;
    }
}
