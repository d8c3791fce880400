/*
 * Generic game contract that ties the game, player and statistics types together and keeps players
 * by Guid.
 */
using System;
using System.Collections.Generic;

namespace ddNet.BaseLogic.BaseModel
{
    public interface IBaseGame<T, P, S> : IBaseGameBase where T : IBaseGame<T, P, S> where P : IBasePlayer<P, S> where S : IGameStatistics
    {
        Dictionary<Guid, P> Players { get; set; }
    }
}
