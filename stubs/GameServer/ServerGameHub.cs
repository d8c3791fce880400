// Stand-in for the game's server: the game hub (games, turns, moves, queue, chat in a game, statistics, ranking).
using System;
using System.Collections.Generic;
using System.Linq;
using ddNet.BaseLogic.BaseModel;
using ddNet.BaseLogic.ddNetMessaging;
using ddNet.BaseLogic.ddNetMessaging.MatchMaking;
using ddNet.BaseLogic.ddNetMessaging.Signals;
using ddNet.BaseLogic.ddNetMessaging.Signals.Chat;
using ddNet.BaseLogic.ddNetMessaging.Signals.Games;
using ddNet.BaseLogic.ddNetMessaging.Signals.Interactions;
using ddNet.BaseLogic.ddNetMessaging.Signals.Matchmaking;
using ddNet.BaseLogic.ddNetMessaging.Signals.Statistics;
using ddNet.BaseLogic.MatchMaking;
using ddNet.Logic.Base;
using ddNet.Logic.Base.ddNetMessaging;
using ddNet.Logic.BVB.Controller;
using ddNet.Logic.BVB.Messages;
using ddNet.Logic.BVB.Messages.Messages;
using ddNet.Logic.BVB.Messaging;
using ddNet.Logic.BVB.Messaging.Responses;
using ddNet.Logic.BVB.Model;

namespace GameServer
{
    public class ServerGameHub
    {
        /// <summary>The turn length of ranked games: a day, or the minutes of the setting GAME_TURN_MINUTES (read as each game is made).</summary>
        public static int TurnTimeInMinutes { get { return int.TryParse(Environment.GetEnvironmentVariable("GAME_TURN_MINUTES"), out var minutes) ? minutes : 24 * 60; } }
        private const int EloFactor = 32;
        private readonly ServerState state;

        public ServerGameHub(ServerState state)
        {
            this.state = state;
        }

        public object Handle(string method, object signal, ServerAccount me, string prefix)
        {
            switch (method)
            {
                case "Game":
                    return new GameReplySignal<Game> { Game = Mine(me, ((GameSignal)signal).GameId).Game };
                case "MyGames":
                    return new MyGamesReplySignal<Game> { Games = GamesOf(me).Where(g => !me.Archived.Contains(g.Id)).Select(g => g.Game).ToList() };
                case "MyGamesAsTurnSteps":
                    return MyGamesAsTurnSteps(me);
                case "MyRunningGamesWithMyTurnCount":
                    return new IntegerSignal(GamesOf(me).Count(g => !g.IsEnded && g.Game.AwaitingInputFromPlayers.Contains(me.Id)));
                case "ArchiveGame":
                    return new BoolSignal(me.Archived.Add(((GuidSignal)signal).Guid));
                case "EndGameBecauseOfDueTime":
                    return EndBecauseOfDueTime(Mine(me, ((GuidSignal)signal).Guid));
                case "Surrender":
                    var surrender = (SurrenderSignal)signal;
                    var surrendered = Mine(me, surrender.GameId);
                    if (surrender.PlayerId != me.Id || surrendered.IsEnded) throw new ServerException("Cannot surrender this seat");
                    TakeOver(surrendered, me.Id);
                    return new GameCommandReplySignal { GameId = surrendered.Id, Success = true };
                case "CreateCustomGame":
                    return CreateCustomGame(me, prefix, (CustomGameSignal)signal);
                case "CustomGameReply":
                    return CustomGameReply(me, (CustomGameReplySignal)signal);
                case "JoinQueue":
                    Enqueue(me, prefix, Math.Max(1, ((JoinQueueSignal)signal).GameRequestCount));
                    return new BoolSignal(true);
                case "FastQueue":
                    if (((BoolSignal)signal).Value) Enqueue(me, prefix, 1);
                    else LeaveQueue(me, prefix);
                    return new BoolSignal(((BoolSignal)signal).Value);
                case "ChatInGame":
                    var chat = (ChatInGameSignal)signal;
                    var chatGame = Mine(me, chat.GameId);
                    var line = new ChatThreadMessage { ChatThreadId = chatGame.Chat.ChatThreadId, Sender = me.Id, Message = chat.ChatThreadMessage == null ? string.Empty : chat.ChatThreadMessage.Message, TimeUTC = DateTime.UtcNow };
                    chatGame.Chat.ChatMessages.Add(line);
                    foreach (var player in chatGame.Players)
                        if (player != me.Id) state.Push(player, new NotifyNewGameChatMessage { GameId = chatGame.Id, PlayerId = me.Id, Msg = line });
                    return new BoolSignal(true);
                case "RequestChatThreadForGame":
                    return new ChatThreadSignal { ChatThread = Mine(me, ((GuidSignal)signal).Guid).Chat };
                case "Statistics":
                    var stats = StatisticsOf(((GuidSignal)signal).Guid, prefix);
                    return new StatisticsReplySignal
                    {
                        GameStatistics = new Statistics
                        {
                            CurrentELOScore = stats.Elo, PlayedMatches = stats.Played, WonMatches = stats.Won, LostMatches = stats.Lost,
                            PlayedFriendlyMatches = stats.FriendlyPlayed, WonFriendlyMatches = stats.FriendlyWon, LostFriendlyMatches = stats.FriendlyLost
                        }
                    };
                case "Ranking":
                    return Ranking(((GuidSignal)signal).Guid, prefix);
                case "EndTurn":
                    var endTurn = (EndTurnSignal)signal;
                    var moves = endTurn.Signals.ToList();
                    moves.Add(endTurn);
                    return Play(me, endTurn.GameId, moves);
                case "RequestBuyTile":
                case "RequestCompleteInteger":
                case "RequestCompleteIntegerList":
                case "RequestMapChoiceAndPlaceCastle":
                case "RequestPlaceTile":
                case "RequestSellGoods":
                case "RequestTakeTile":
                case "RequestTakeWorker":
                    var move = (BVBGameSignal)signal;
                    return Play(me, move.GameId, new List<IddNetSignal> { move });
            }
            throw new ServerException("Unknown method " + method);
        }

        private IEnumerable<ServerGame> GamesOf(ServerAccount me)
        {
            return state.Games.Values.Where(g => g.Started && g.Players.Contains(me.Id));
        }

        private ServerGame Mine(ServerAccount me, Guid gameId)
        {
            ServerGame game;
            if (!state.Games.TryGetValue(gameId, out game) || !game.Players.Contains(me.Id)) throw new ServerException("Unknown game");
            return game;
        }

        private MyGamesAsTurnStepsReply MyGamesAsTurnSteps(ServerAccount me)
        {
            var reply = new MyGamesAsTurnStepsReply { ServerTime = DateTime.UtcNow, UserId = me.Id };
            foreach (var game in GamesOf(me).Where(g => !me.Archived.Contains(g.Id)).OrderBy(g => g.Created))
            {
                var steps = new GameAsTurnSteps { GameId = game.Id, AdditionalGameData = game.AdditionalData, TurnSteps = game.TurnSteps.ToList() };
                if (game.IsEnded) reply.UnarchivedEndedGames.Add(steps);
                else if (game.AiPlayers.Contains(me.Id)) reply.GamesWithPlayerIsAi.Add(steps);
                else reply.Games.Add(steps);
            }
            return reply;
        }

        /// <summary>Applies the moves to a copy of the game; only when all of them are accepted it becomes the game and goes to the other players.</summary>
        private GameCommandReplySignal Play(ServerAccount me, Guid gameId, List<IddNetSignal> moves)
        {
            var game = Mine(me, gameId);
            if (game.IsEnded) throw new ServerException("The game has ended");
            if (!game.Game.AwaitingInputFromPlayers.Contains(me.Id)) throw new ServerException("It is not your turn");
            var work = new Game(game.Game) { Copy = game.Game.Copy };
            var messages = new List<GameMessageBase>();
            foreach (var move in moves)
            {
                var message = SignalToMessage.Convert(move, game.Id, me.Id);
                message.GamePrefix = game.Prefix;
                try
                {
                    MessageApplier.Apply(work, message, new BVBDummyMessageManager());
                }
                catch (Exception e)
                {
                    throw new ServerException("Move " + message.GetType().Name + " refused: " + e.Message);
                }
                messages.Add(message);
            }
            game.Game = work;
            foreach (var message in messages) Record(game, message, me.Id);
            AfterMoves(game);
            return new GameCommandReplySignal { GameId = game.Id, Success = true };
        }

        private void Record(ServerGame game, GameMessageBase message, Guid from)
        {
            game.TurnSteps.Add(message);
            foreach (var player in game.Players)
                if (player != from) state.Push(player, message);
        }

        /// <summary>Plays the seats the AI has taken over while it is their turn, starts the turn clock of each player whose turn has just begun, and ends the game when the rules did.</summary>
        private void AfterMoves(ServerGame game)
        {
            PlayAiSeats(game);
            var meta = game.Game.MetaGameInfos;
            var now = DateTime.UtcNow;
            foreach (var player in game.Game.AwaitingInputFromPlayers)
                if (!game.Awaited.Contains(player)) meta.PlayerDueTimes[player] = now.AddMinutes(game.AdditionalData.TurnTimeInMinutes);
            game.Awaited.Clear();
            game.Awaited.UnionWith(game.Game.AwaitingInputFromPlayers);
            meta.NextTurnDueTime = game.Game.AwaitingInputFromPlayers.Count == 0 ? DateTime.MaxValue : game.Game.AwaitingInputFromPlayers.Min(p => meta.PlayerDueTimes[p]);
            game.AdditionalData.PlayerDueTimes = new Dictionary<Guid, DateTime>(meta.PlayerDueTimes);
            if (game.IsEnded && game.Ended == default(DateTime)) Finish(game);
        }

        /// <summary>The AI seat's moves go to every player, the seat's own included, as a player's moves do to the others.</summary>
        private void PlayAiSeats(ServerGame game)
        {
            var seat = new ServerAiSeat();
            while (!game.IsEnded && game.AiPlayers.Contains(game.Game.CurrentPlayer) && game.Game.AwaitingInputFromPlayers.Contains(game.Game.CurrentPlayer))
            {
                var move = seat.NextMove(game.Game);
                if (move == null) return;
                move.GamePrefix = game.Prefix;
                MessageApplier.Apply(game.Game, move, new BVBDummyMessageManager());
                Record(game, move, Guid.Empty);
            }
        }

        private GameCommandReplySignal EndBecauseOfDueTime(ServerGame game)
        {
            var now = DateTime.UtcNow;
            var late = game.IsEnded ? null : game.Game.AwaitingInputFromPlayers
                .Where(p => !game.AiPlayers.Contains(p) && game.Game.MetaGameInfos.PlayerDueTimes.ContainsKey(p) && game.Game.MetaGameInfos.PlayerDueTimes[p] < now).ToList();
            if (late == null || late.Count == 0) return new GameCommandReplySignal { GameId = game.Id, Success = false, Error = "No player is over time" };
            foreach (var player in late) TakeOver(game, player);
            return new GameCommandReplySignal { GameId = game.Id, Success = true };
        }

        /// <summary>The AI plays the seat from now on; every player of the game is told.</summary>
        private void TakeOver(ServerGame game, Guid player)
        {
            var message = new NotifyAiTakeOverMessage { GameId = game.Id, PlayerId = player, GamePrefix = game.Prefix };
            MessageApplier.Apply(game.Game, message, new BVBDummyMessageManager());
            game.AiPlayers.Add(player);
            Record(game, message, Guid.Empty);
            AfterMoves(game);
        }

        /// <summary>A game of the sender and the invited players; each of them is told, and it starts when they accept.</summary>
        private GameCommandReplySignal CreateCustomGame(ServerAccount me, string prefix, CustomGameSignal signal)
        {
            var invited = signal.InvitedPlayers.Distinct().Where(p => p != me.Id).Select(p => state.Account(p)).ToList();
            if (invited.Count == 0) throw new ServerException("Nobody is invited");
            var game = Create(prefix, new[] { me.Id }.Concat(invited.Select(a => a.Id)).ToList(), GameType.SimpleCustom);
            game.InvitedBy = me.Id;
            var asked = signal.AdditionalGameData as BVBAdditionalData;
            if (asked != null) game.AdditionalData.SetupRule = asked.SetupRule;
            if (signal.TurnTimeInMinutes > 0) game.AdditionalData.TurnTimeInMinutes = signal.TurnTimeInMinutes;
            foreach (var account in invited)
            {
                var note = new NotifyCustomTwoPlayerGameCreated { GameId = game.Id, CreatorID = me.Id, CreatorName = me.DisplayName, CreatorPicture = me.ProfilePicUrl, AdditionalGameData = game.AdditionalData, GamePrefix = prefix };
                state.Persist(state.NotificationsOf(account.Id), me.Id, note);
                state.Persist(state.ThreadOf(me.Id, account.Id), me.Id, note);
                state.Push(account.Id, note);
            }
            Server.Log("custom game " + game.Id + " of " + me.DisplayName + " waits for " + string.Join(", ", invited.Select(a => a.DisplayName)));
            return new GameCommandReplySignal { GameId = game.Id, Success = true };
        }

        private GameCommandReplySignal CustomGameReply(ServerAccount me, CustomGameReplySignal reply)
        {
            ServerGame game;
            if (!state.Games.TryGetValue(reply.GameId, out game) || game.Started || !game.Players.Contains(me.Id) || game.InvitedBy == me.Id)
                return new GameCommandReplySignal { GameId = reply.GameId, Success = false, Error = "No invitation to this game" };
            if (reply.Accept)
            {
                Start(game);
                foreach (var player in game.Players) state.Push(player, new StartGameStreamMessage { GameId = game.Id, GamePrefix = game.Prefix });
            }
            else
            {
                state.Games.Remove(game.Id);
            }
            return new GameCommandReplySignal { GameId = game.Id, Success = true };
        }

        private void Enqueue(ServerAccount me, string prefix, int count)
        {
            int requested;
            me.QueueRequests.TryGetValue(prefix, out requested);
            me.QueueRequests[prefix] = requested + count;
            List<Guid> queue;
            if (!state.Queue.TryGetValue(prefix, out queue)) state.Queue[prefix] = queue = new List<Guid>();
            for (int i = 0; i < count; i++) queue.Add(me.Id);
            state.Push(me.Id, new MatchMakingQueueJoinedStreamMessage { ServerTime = DateTime.UtcNow, GamePrefix = prefix });
            Match(prefix);
        }

        private void LeaveQueue(ServerAccount me, string prefix)
        {
            List<Guid> queue;
            if (state.Queue.TryGetValue(prefix, out queue) && queue.RemoveAll(id => id == me.Id) > 0)
                state.Push(me.Id, new MatchmakingCanceledStreamMessage { GamePrefix = prefix });
            me.QueueRequests[prefix] = 0;
        }

        /// <summary>Pairs the two longest waiting accounts of the queue, as long as there are two different ones.</summary>
        private void Match(string prefix)
        {
            var queue = state.Queue[prefix];
            while (true)
            {
                if (queue.Count == 0) return;
                var first = queue[0];
                int second = queue.FindIndex(id => id != first);
                if (second < 0) return;
                var players = new List<Guid> { first, queue[second] };
                queue.RemoveAt(second);
                queue.RemoveAt(0);
                foreach (var id in players) state.Accounts[id].QueueRequests[prefix] = Math.Max(0, state.Accounts[id].QueueRequests[prefix] - 1);
                var game = Create(prefix, players, GameType.ServersideMultiplayer);
                Start(game);
                foreach (var id in players)
                {
                    state.Push(id, new MatchMakedGameCreatedStreamMessage { GameId = game.Id, GamePrefix = prefix });
                    state.Push(id, new StartGameStreamMessage { GameId = game.Id, GamePrefix = prefix });
                }
            }
        }

        public ServerGame Create(string prefix, List<Guid> players, GameType type)
        {
            var id = Guid.NewGuid();
            var game = new ServerGame
            {
                Id = id,
                Prefix = prefix,
                AdditionalData = new BVBAdditionalData
                {
                    GameId = id,
                    GameType = type,
                    SetupRule = SetupRule.Random,
                    RandomSeed = state.Random.Next(),
                    TurnTimeInMinutes = TurnTimeInMinutes,
                    SortedPlayerNamePairs = players.Select(p => new PlayerIdNamePic { Id = p, Name = state.Accounts[p].DisplayName, ImageUrl = state.Accounts[p].ProfilePicUrl }).ToList(),
                    PlayerDueTimes = new Dictionary<Guid, DateTime>()
                }
            };
            game.Players.AddRange(players);
            game.Chat.ChatThreadId = id.ToString();
            game.Chat.Users.AddRange(players);
            state.Games[id] = game;
            return game;
        }

        /// <summary>Sets the game up the way every client does from the same data, then starts it.</summary>
        public void Start(ServerGame game)
        {
            var data = game.AdditionalData;
            game.Game = GameLogicController.CreateNewGame(data.GameType, data.GameId, data.TurnTimeInMinutes, data.SortedPlayerNamePairs, data.SetupRule, data.RandomSeed);
            game.Game.NetworkGameInfos = new NetworkGameInfos { Version = 1, AdditionalGameData = data };
            new GameLogicController().StartGame(game.Game, new BVBDummyMessageManager());
            game.Started = true;
            game.Created = DateTime.UtcNow;
            // Every seat has a turn clock from the start; it is set anew each time the seat's turn begins.
            foreach (var player in game.Players) game.Game.MetaGameInfos.PlayerDueTimes[player] = game.Created.AddMinutes(data.TurnTimeInMinutes);
            AfterMoves(game);
            Server.Log("game " + game.Id + " started for " + string.Join(", ", game.Players.Select(p => state.Accounts[p].DisplayName)));
        }

        /// <summary>Results, ratings, achievements and the replay of an ended game.</summary>
        private void Finish(ServerGame game)
        {
            game.Ended = DateTime.UtcNow;
            // A seat that was given up (played on by the AI) counts as lost, whatever its score.
            var best = game.Game.Players.Values.Where(p => !p.DroppedOut).Select(p => p.Score).DefaultIfEmpty().Max();
            Func<Guid, bool> wins = p => game.Game.Players.ContainsKey(p) && !game.Game.Players[p].DroppedOut && game.Game.Players[p].Score >= best;
            var ranked = game.AdditionalData.GameType != GameType.Contest;
            var elo = game.Players.ToDictionary(p => p, p => state.Accounts.ContainsKey(p) ? state.Accounts[p].StatisticsFor(game.Prefix).Elo : 1000);
            foreach (var id in game.Players)
            {
                ServerAccount account;
                if (!state.Accounts.TryGetValue(id, out account)) continue;
                var stats = account.StatisticsFor(game.Prefix);
                bool won = wins(id);
                if (ranked)
                {
                    stats.Played++;
                    if (won) stats.Won++; else stats.Lost++;
                    foreach (var other in game.Players.Where(o => o != id))
                    {
                        double expected = 1.0 / (1.0 + Math.Pow(10, (elo[other] - elo[id]) / 400.0));
                        bool otherWon = wins(other);
                        double result = won == otherWon ? 0.5 : (won ? 1 : 0);
                        stats.Elo += (int)Math.Round(EloFactor * (result - expected));
                    }
                }
                else
                {
                    stats.FriendlyPlayed++;
                    if (won) stats.FriendlyWon++; else stats.FriendlyLost++;
                }
                state.Award(account, game.Prefix, "PlayOnlineGame");
                if (won) state.Award(account, game.Prefix, "WinOnlineGame");
                account.Replays.Add(game.Id);
            }
            var replay = new GameReplayData
            {
                GameId = game.Id,
                Version = 1,
                PlayerOrder = game.AdditionalData.SortedPlayerNamePairs.Select(p => p.Id).ToList(),
                GameStartTime = game.Created,
                GameEndTime = game.Ended,
                AdditionalGameData = game.AdditionalData,
                TurnSteps = game.TurnSteps.ToList()
            };
            foreach (var player in game.AdditionalData.SortedPlayerNamePairs)
                replay.PlayerDict[player.Id] = new GameReplayData.ReplayPlayer { Name = player.Name, ProfilePic = player.ImageUrl };
            state.Replays[game.Id] = replay;
            Server.Log("game " + game.Id + " ended");
        }

        /// <summary>An account's record; an id that no account carries (a local game's seat) has played no games, so it has a new record.</summary>
        private ServerStatistics StatisticsOf(Guid id, string prefix)
        {
            ServerAccount account;
            return state.Accounts.TryGetValue(id, out account) ? account.StatisticsFor(prefix) : new ServerStatistics();
        }

        private RankingReplySignal Ranking(Guid id, string prefix)
        {
            var order = state.Accounts.Values.OrderByDescending(a => a.StatisticsFor(prefix).Elo).ThenBy(a => a.DisplayName).ToList();
            var entries = order.Select((a, i) => new RankingEntry { Rank = i + 1, EloScore = a.StatisticsFor(prefix).Elo, DisplayName = a.DisplayName, AccountId = a.Id }).ToList();
            int mine = order.FindIndex(a => a.Id == id);
            int elo = StatisticsOf(id, prefix).Elo;
            return new RankingReplySignal
            {
                RankingInfo = new RankingInfo
                {
                    MyRankName = "rank" + Math.Max(0, Math.Min(9, (elo - 900) / 100)),
                    Top10 = entries.Take(10).ToList(),
                    MySegment = entries.Skip(Math.Max(0, mine - 2)).Take(5).ToList()
                }
            };
        }
    }
}
