using System;
using System.Collections.Generic;

/// <summary>
/// One game the client knows: its state and which seats this device plays or the AI plays.
/// </summary>
public class GameData<TGame, TPlayer, TStatistics>
{
    public TGame Data { get; set; }

    /// <summary>
    /// True for games that run on this device only (no server).
    /// </summary>
    public bool IsLocal { get; set; }

    public List<Guid> LocalPlayers { get; set; } = new List<Guid>();

    public List<Guid> AiPlayers { get; set; } = new List<Guid>();
}
