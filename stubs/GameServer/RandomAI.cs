// Stand-in for the game server's AI: an AI seat that plays a random allowed move.
using System;
using System.Collections.Generic;
using _DDNetLibs;
using ddNet.Logic.BVB.AI.Move;
using ddNet.Logic.BVB.AI.Move.BVB_Moves;
using ddNet.Logic.BVB.Controller;
using ddNet.Logic.BVB.Model;

namespace ddNet.Logic.BVB.AI
{
    /// <summary>
    /// Answers each question with one of the moves the rules allow, picked at random; every
    /// answer is sent through the message manager's Request* calls as a player's would be.
    /// </summary>
    public class RandomAI : IBVBAI
    {
        protected readonly Random random = new Random();

        public void DoChooseMapPlaceCastle(Game game, IBVBMessageManager mm, Guid playerId, int optionalBoardId)
        {
            Play(game, mm, playerId, MoveGenerator.MapMoves(game, game.Players[playerId]));
        }

        /// <summary>
        /// The rules roll the dice; nothing is left to choose.
        /// </summary>
        public void DoThrowDice(Game game, IBVBMessageManager mm, Guid playerId, int dieAmount)
        {
        }

        /// <summary>
        /// A turn in the map phase (a game reloaded there asks for a turn) is the map choice.
        /// </summary>
        public void DoPlayerTurn(Game game, IBVBMessageManager mm, Guid playerId)
        {
            Play(game, mm, playerId, game.GamePhase == GamePhase.ChooseMap ? MoveGenerator.MapMoves(game, game.Players[playerId]) : MoveGenerator.TurnMoves(game, game.Players[playerId], false));
        }

        public void DoCastleBonusAction(Game game, IBVBMessageManager mm, Guid playerId)
        {
            Play(game, mm, playerId, MoveGenerator.TurnMoves(game, game.Players[playerId], true));
        }

        public void DoTakeTileFreely(Game game, IBVBMessageManager mm, Guid playerId, List<FieldColor> allowedColors)
        {
            Play(game, mm, playerId, MoveGenerator.TakeTileFreelyMoves(game, game.Players[playerId], allowedColors));
        }

        public void DoPlaceTileFreely(Game game, IBVBMessageManager mm, Guid playerId)
        {
            Play(game, mm, playerId, MoveGenerator.PlaceTileFreelyMoves(game, game.Players[playerId]));
        }

        public void DoSellGoodsFreely(Game game, IBVBMessageManager mm, Guid playerId)
        {
            Play(game, mm, playerId, MoveGenerator.SellGoodsFreelyMoves(game.Players[playerId]));
        }

        public void DoTakeGoods(Game game, IBVBMessageManager mm, Guid playerId, bool limited, int previousDepot)
        {
            Play(game, mm, playerId, MoveGenerator.TakeGoodsMoves(game, game.Players[playerId], limited, previousDepot));
        }

        public void DoSelectGoodsToIgnore(Game game, IBVBMessageManager mm, Guid playerId, int depotIndex, int amountToIgnore)
        {
            Play(game, mm, playerId, MoveGenerator.GoodsToIgnoreMoves(game, game.Players[playerId], depotIndex, amountToIgnore));
        }

        public void DoEndTurn(Game game, IBVBMessageManager mm, Guid playerId)
        {
            if (game.CurrentPlayer == playerId)
                mm.RequestEndTurn(playerId);
        }

        void Play(Game game, IBVBMessageManager mm, Guid playerId, List<BVBMove> moves)
        {
            if (game.CurrentPlayer != playerId || game.MetaGameInfos.GameEnded)
                return;
            if (moves.Count == 0)
            {
                Db.LogWarning("AI " + game.Players[playerId].Name + " finds no move and ends the turn");
                mm.RequestEndTurn(playerId);
                return;
            }
            Choose(game, playerId, moves).Send(mm, playerId);
        }

        protected virtual BVBMove Choose(Game game, Guid playerId, List<BVBMove> moves)
        {
            return moves[random.Next(moves.Count)];
        }
    }
}
