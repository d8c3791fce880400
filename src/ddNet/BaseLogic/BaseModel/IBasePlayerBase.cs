/*
 * Identity shared by all players: an id, a name and an image URL.
 */
using System;

namespace ddNet.BaseLogic.BaseModel
{
    public interface IBasePlayerBase
    {
        Guid Id { get; set; }
        string Name { get; set; }
        string ImageUrl { get; set; }
    }
}
