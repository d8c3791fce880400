/*
 * Exposes each turn action of the BVB game as a method that forwards a typed signal to the server
 * hub and returns a promise of the server's GameCommandReplySignal. Every method makes the same
 * one-line call into ddNetSignalRHubRunner.Execute. That call passes this hub, the remote method
 * name as a string, the signal, and a Guid generated for that call, so two sends of the same
 * action never share an id. The class keeps no fields of its own; connection and reply handling
 * sit in GameHubBase and the runner.
 */
using Assets._DDNetLibs.Net.SignalRHubs;
using ddNet.BaseLogic.ddNetMessaging.Signals.Games;
using ddNet.Logic.BVB.Model;
using Promises;
using System.Collections.Concurrent;

namespace Assets.Scripts.BVBHubs
{
    public class ddNetGameBVBHub : GameHubBase<Game, Statistics, BVBAdditionalData>
    {
        /// <summary>
        /// The hub name is passed as a literal, so it stays the same even if this class is renamed.
        /// </summary>
        public ddNetGameBVBHub() : base("ddNetGameBVBHub")
        {
        }


        public Promise<GameCommandReplySignal> RequestBuyTile(ddNet.Logic.BVB.Messages.Signals.RequestBuyTileSignal signal)
        {
            // The remote method name is a plain string, so a mismatch with the hub's method is not
            // caught at compile time; the new Guid tags only this one request.
            return ddNetSignalRHubRunner.Execute<GameCommandReplySignal, ddNet.Logic.BVB.Messages.Signals.RequestBuyTileSignal>(this, "RequestBuyTile", signal, System.Guid.NewGuid());
        }

        public Promise<GameCommandReplySignal> RequestCompleteInteger(ddNet.Logic.BVB.Messages.Signals.RequestCompleteIntegerSignal signal)
        {
            return ddNetSignalRHubRunner.Execute<GameCommandReplySignal, ddNet.Logic.BVB.Messages.Signals.RequestCompleteIntegerSignal>(this, "RequestCompleteInteger", signal, System.Guid.NewGuid());
        }

        public Promise<GameCommandReplySignal> RequestCompleteIntegerList(ddNet.Logic.BVB.Messages.Signals.RequestCompleteIntegerListSignal signal)
        {
            return ddNetSignalRHubRunner.Execute<GameCommandReplySignal, ddNet.Logic.BVB.Messages.Signals.RequestCompleteIntegerListSignal>(this, "RequestCompleteIntegerList", signal, System.Guid.NewGuid());
        }

        public Promise<GameCommandReplySignal> RequestEndTurn(ddNet.BaseLogic.ddNetMessaging.Signals.EndTurnSignal signal)
        {
            // The remote name here is "EndTurn", not the C# method's own name, and the signal type
            // comes from the base messaging namespace rather than the BVB one.
            return ddNetSignalRHubRunner.Execute<GameCommandReplySignal, ddNet.BaseLogic.ddNetMessaging.Signals.EndTurnSignal>(this, "EndTurn", signal, System.Guid.NewGuid());
        }

        public Promise<GameCommandReplySignal> RequestMapChoiceAndPlaceCastle(ddNet.Logic.BVB.Messages.Signals.RequestMapChoiceAndPlaceCastleSignal signal)
        {
            return ddNetSignalRHubRunner.Execute<GameCommandReplySignal, ddNet.Logic.BVB.Messages.Signals.RequestMapChoiceAndPlaceCastleSignal>(this, "RequestMapChoiceAndPlaceCastle", signal, System.Guid.NewGuid());
        }

        public Promise<GameCommandReplySignal> RequestPlaceTile(ddNet.Logic.BVB.Messages.Signals.RequestPlaceTileSignal signal)
        {
            return ddNetSignalRHubRunner.Execute<GameCommandReplySignal, ddNet.Logic.BVB.Messages.Signals.RequestPlaceTileSignal>(this, "RequestPlaceTile", signal, System.Guid.NewGuid());
        }

        public Promise<GameCommandReplySignal> RequestSellGoods(ddNet.Logic.BVB.Messages.Signals.RequestSellGoodsSignal signal)
        {
            return ddNetSignalRHubRunner.Execute<GameCommandReplySignal, ddNet.Logic.BVB.Messages.Signals.RequestSellGoodsSignal>(this, "RequestSellGoods", signal, System.Guid.NewGuid());
        }

        public Promise<GameCommandReplySignal> RequestTakeTile(ddNet.Logic.BVB.Messages.Signals.RequestTakeTileSignal signal)
        {
            return ddNetSignalRHubRunner.Execute<GameCommandReplySignal, ddNet.Logic.BVB.Messages.Signals.RequestTakeTileSignal>(this, "RequestTakeTile", signal, System.Guid.NewGuid());
        }

        public Promise<GameCommandReplySignal> RequestTakeWorker(ddNet.Logic.BVB.Messages.Signals.RequestTakeWorkerSignal signal)
        {
            return ddNetSignalRHubRunner.Execute<GameCommandReplySignal, ddNet.Logic.BVB.Messages.Signals.RequestTakeWorkerSignal>(this, "RequestTakeWorker", signal, System.Guid.NewGuid());
        }
    }
}
