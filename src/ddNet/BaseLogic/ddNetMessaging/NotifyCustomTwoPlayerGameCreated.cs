/*
 * Announces a custom two-player game with its id and the creator's id, name and picture.
 */
using System;
using ddNet.BaseLogic.BaseModel;
using ddNet.Logic.Base.ddNetMessaging;

namespace ddNet.BaseLogic.ddNetMessaging
{
    public class NotifyCustomTwoPlayerGameCreated : ddNetMessageBase
    {
        public Guid GameId { get; set; }
        public Guid CreatorID { get; set; }
        public string CreatorName { get; set; }
        public string CreatorPicture { get; set; }
        /// <summary>
        /// Typed as an interface, so the concrete data type varies by game.
        /// </summary>
        public IAdditionalGameData AdditionalGameData { get; set; }
    }
}
