using System;
using System.Collections.Generic;

namespace ddNet.BaseLogic.BaseModel
{
    /// <summary>
    /// What every game model offers without its player and statistics types: id, meta and network
    /// infos, seats and whose input is awaited.
    /// </summary>
    public interface IBaseGameBase
    {
        Guid Id { get; set; }
        MetaGameInfos MetaGameInfos { get; set; }
        NetworkGameInfos NetworkGameInfos { get; set; }
        List<Guid> PlayerGuidsSorted { get; set; }
        List<Guid> AwaitingInputFromPlayers { get; set; }
        Guid CurrentPlayer { get; set; }
    }
}
