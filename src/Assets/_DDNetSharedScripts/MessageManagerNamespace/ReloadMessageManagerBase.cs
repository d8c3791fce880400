using System;
using System.Collections.Generic;
using ddNet.BaseLogic.BaseModel;
using ddNet.BaseLogic.ddNetMessaging.Signals.Admin;
using ddNetMessaging.Signals;
using ddNetMessaging.Signals.Admin;

namespace Assets._DDNetSharedScripts.MessageManagerNamespace
{
    /// <summary>
    /// Any (static) UnityEngine is prohibited
    /// </summary>

    public abstract class ReloadMessageManagerBase<T> where T : IBaseGameBase
    {

        /// <summary>
        /// Set by the owner before any message is handled; the helpers below read it without a null
        /// check.
        /// </summary>
        public T Game { get; set; }


        /// <summary>
        /// Handles a message by deeply looking into the object and calling the correct method.
        /// Only the outer stream message is casted to the concrete type.
        /// </summary>
        /// <param name="concreteStreamMessage"></param>

        public abstract void HandleMessage(object concreteStreamMessage);


        /// <summary>
        /// Replaces both dictionaries by reference on the game's meta infos, so later changes by
        /// the caller to these dictionaries show in the game. Game must be set before this is
        /// called.
        /// </summary>
        protected void RequestSetTurnTimeInfo(Dictionary<Guid, DateTime> dueTimes, Dictionary<Guid, TimeSpan> quotas)
        {
            Game.MetaGameInfos.PlayerDueTimes = dueTimes;
            Game.MetaGameInfos.PlayerTurnTimeQuotas = quotas;
        }

    }
}
