// Stand-in for the game server's AI: an AI seat that looks one move ahead and plays the best.
using System;
using System.Collections.Generic;
using System.Linq;
using ddNet.Logic.BVB.AI.Move;
using ddNet.Logic.BVB.Model;

namespace ddNet.Logic.BVB.AI
{
    /// <summary>
    /// Tries every allowed move on a copy of the game and plays the one that leaves the seat best
    /// off (score, resources, tiles). Lower difficulty levels add more chance to the choice.
    /// </summary>
    public class TreeSearchAI : RandomAI
    {
        public enum DIFFICULTY_LEVEL
        {
            EASY,
            MEDIUM,
            HARD
        }

        readonly DIFFICULTY_LEVEL difficultyLevel;

        public TreeSearchAI(bool fast, DIFFICULTY_LEVEL difficultyLevel)
        {
            this.difficultyLevel = difficultyLevel;
        }

        protected override BVBMove Choose(Game game, Guid playerId, List<BVBMove> moves)
        {
            if (moves.Count == 1)
                return moves[0];
            float chance = difficultyLevel == DIFFICULTY_LEVEL.EASY ? 6f : difficultyLevel == DIFFICULTY_LEVEL.MEDIUM ? 2f : 0f;
            BVBMove best = null;
            float bestValue = float.MinValue;
            foreach (var move in moves)
            {
                float value = LookAhead(game, playerId, move) + (float)random.NextDouble() * chance;
                if (value > bestValue)
                {
                    best = move;
                    bestValue = value;
                }
            }
            return best;
        }

        static float LookAhead(Game game, Guid playerId, BVBMove move)
        {
            var copy = new Game(game);
            move.Apply(copy, playerId, new BVBDummyMessageManager());
            return Evaluate(copy, copy.Players[playerId]) + move.Value * 0.1f;
        }

        static float Evaluate(Game game, Player player)
        {
            int placed = player.Map == null ? 0 : player.Map.Fields.Count(f => f != null && f.TileId != -1);
            int stored = player.TileIDsStorage.Count(t => t != -1);
            int ship = Enumerable.Range(0, game.ShipTrack.Count).FirstOrDefault(level => game.ShipTrack[level].Contains(player.Id));
            bool bonus = game.CurrentPlayer == player.Id && game.RoundDescription.ActionToComplete != null;
            return player.Score + 0.8f * player.Silverlings + 0.4f * player.Workers + 0.7f * player.TradegoodsAmounts.Sum()
                + 1.2f * stored + 1.5f * placed + 0.5f * ship + 0.3f * player.CollectedKnowledge.Count + (bonus ? 2f : 0f);
        }
    }
}
