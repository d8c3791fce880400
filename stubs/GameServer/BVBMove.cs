// Stand-in for the game server's AI: one move an AI seat may send.
using System;
using System.Collections.Generic;
using System.Linq;
using ddNet.Logic.BVB.Controller;
using ddNet.Logic.BVB.Model;

namespace ddNet.Logic.BVB.AI.Move
{
    /// <summary>
    /// A move as the Request* call that makes it, with the arguments in that call's order and a
    /// plain estimate of its worth.
    /// </summary>
    public class BVBMove
    {
        public enum MoveType { MapChoice, TakeWorker, SellGoods, TakeTile, PlaceTile, BuyTile, CompleteInteger, CompleteIntegerList, EndTurn }

        public MoveType Type { get; private set; }
        public int[] Args { get; private set; }
        public float Value { get; set; }

        public BVBMove(MoveType type, float value, params int[] args)
        {
            Type = type;
            Value = value;
            Args = args;
        }

        /// <summary>
        /// Sends the move the way a player does, through the message manager.
        /// </summary>
        public void Send(IBVBMessageManager mm, Guid playerId)
        {
            var a = Args;
            switch (Type)
            {
                case MoveType.MapChoice: mm.RequestMapChoiceAndPlaceCastle(playerId, a[0] == 1, a[1]); break;
                case MoveType.TakeWorker: mm.RequestTakeWorker(playerId, a[0]); break;
                case MoveType.SellGoods: mm.RequestSellGoods(playerId, a[0], a[1]); break;
                case MoveType.TakeTile: mm.RequestTakeTile(playerId, a[0], a[1], a[2], a[3], a[4]); break;
                case MoveType.PlaceTile: mm.RequestPlaceTile(playerId, a[0], a[1], a[2]); break;
                case MoveType.BuyTile: mm.RequestBuyTile(playerId, a[0], a[1], a[2], a[3]); break;
                case MoveType.CompleteInteger: mm.RequestCompleteInteger(playerId, a[0]); break;
                case MoveType.CompleteIntegerList: mm.RequestCompleteIntegerList(playerId, a.ToList()); break;
                default: mm.RequestEndTurn(playerId); break;
            }
        }

        /// <summary>
        /// Applies the move straight to a game (a copy, when the AI looks ahead).
        /// </summary>
        public void Apply(Game game, Guid playerId, IBVBMessageManager mm)
        {
            var a = Args;
            switch (Type)
            {
                case MoveType.MapChoice: GameLogicController.RequestMapChoiceAndPlaceCastle(game, playerId, mm, a[0] == 1, a[1]); break;
                case MoveType.TakeWorker: GameLogicController.RequestTakeWorker(game, playerId, mm, a[0]); break;
                case MoveType.SellGoods: GameLogicController.RequestSellGoods(game, playerId, mm, a[0], a[1]); break;
                case MoveType.TakeTile: GameLogicController.RequestTakeTile(game, playerId, mm, a[0], a[1], a[2], a[3], a[4]); break;
                case MoveType.PlaceTile: GameLogicController.RequestPlaceTile(game, playerId, mm, a[0], a[1], a[2]); break;
                case MoveType.BuyTile: GameLogicController.RequestBuyTile(game, playerId, mm, a[0], a[1], a[2], a[3]); break;
                case MoveType.CompleteInteger: GameLogicController.RequestCompleteInteger(game, playerId, mm, a[0]); break;
                case MoveType.CompleteIntegerList: GameLogicController.RequestCompleteIntegerList(game, playerId, mm, new List<int>(a)); break;
                default: GameLogicController.RequestEndTurn(game, playerId, mm); break;
            }
        }

        public override string ToString()
        {
            return Type + "(" + string.Join(",", Args) + ")";
        }
    }
}
