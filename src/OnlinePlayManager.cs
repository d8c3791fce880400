/*
 * Loads the player's games from the server, rebuilds them as local Game objects for the menu
 * lists, and refreshes single games on request. MyGamesAPICall chains the steps: login or
 * registration, then the games-as-turn-steps request, then the user's notification thread, then
 * FillLists. FillLists replays the turn steps of ended and running games, creates AI games without
 * replay, and reuses contest games already in allgames. It also picks custom-game invites from the
 * chat thread before handing everything to the Fill coroutine. UpdateGame refetches one game
 * already held in GameHolder.Games and stores the reply. RefitGame is an empty hook here.
 */
using _DDNetLibs;
using Assets._DDNetLibs.Net;
using Assets.Scripts.BVBHubs;
using ddNet.BaseLogic.ddNetMessaging;
using ddNet.BaseLogic.ddNetMessaging.Signals.Games;
using ddNet.Logic.BVB.Model;
using I2.Loc;
using Promises;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class OnlinePlayManager : OnlinePlayManagerBase<Game, Player, Statistics>
{
    public override void UpdateGame(Guid gameid)
    {
        if (!GameHolder.Instance.Games.ContainsKey(gameid))
        {
            Db.LogError("OnlinePlayManagerBase::UpdateGame with GameId that is not in gameslist.");
            return;
        }

        MessageManager.GameHub.Game(
                new GameSignal()
                {
                    GameId = gameid
                }
            )
            .Done(
                delegate(GameReplySignal<Game> reply)
                {
                    // Checked again in the reply because the entry can be removed while the
                    // request is pending.
                    if (!GameHolder.Instance.Games.ContainsKey(gameid))
                    {
                        Db.LogError("OnlinePlayManagerBase::UpdateGame::MessageManager.GameHub.Game::Done with GameId that is not in gameslist.");
                        return;
                    }

                    // Order matters: the game is refitted and stored before base.UpdateGame runs,
                    // so the base works on the new data.
                    RefitGame(reply.Game);
                    GameHolder.Instance.Games[gameid].Data = reply.Game;
                    base.UpdateGame(gameid);
                    // The next-game panel is refreshed only while a game is open.
                    if (GameHolder.Instance.CurrentGameGuid != Guid.Empty)
                    {
                        GoToNextGameManager.Instance.UpdateData();
                    }
                }
            );
    }

    public override void MyGamesAPICall(Guid focusid)
    {
        ddNetIdentityManager.Instance.RegisterOrLogin()
            .Done(
                delegate
                {
                    // The Cancel button on this blocker restarts the app instead of just hiding
                    // the blocker.
                    LoadingBlockerManager.Instance.ShowBlock(LocalizationManager.GetTermTranslation("Loading running games"), LocalizationManager.GetTermTranslation("Cancel"), delegate{ MessageManager._.RestartApp(); }, 7.0f);
                    // Always is attached to the games request, so the blocker hides when that
                    // reply arrives, before the notification thread is fetched. It also hides if
                    // the request fails.
                    MessageManager.GameHub.MyGamesAsTurnSteps(new ddNet.BaseLogic.ddNetMessaging.Signals.EmptySignal())
                        .Done(
                            mygamessignal =>
                            {
                                // FillLists runs only if both requests succeed; a failure in
                                // either leaves the lists unchanged.
                                Net.Social.RequestNotificationsThreadForUser(new ddNet.BaseLogic.ddNetMessaging.Signals.StringSignal(ddNetIdentityManager.Instance.GamePrefix))
                                        .Done(
                                            chatThreadSignal =>
                                            {
                                                FillLists(focusid, mygamessignal, chatThreadSignal);
                                            }
                                        );
                            }
                        )
                        .Always(() => { LoadingBlockerManager.Instance.HideBlock(); });
                }
            );
    }

    protected override void RefitGame(Game g)
    {

    }


    /// <summary>
    /// focusid is passed through unchanged to Fill.
    /// </summary>
    void FillLists(Guid focusid, MyGamesAsTurnStepsReply mygamessignal, ddNet.BaseLogic.ddNetMessaging.Signals.Chat.ChatThreadSignal chatThreadSignal)
    {
        var endedgames = new List<Game>();
        var runningandmygames = new List<Game>();
        var aggames = new List<Game>();

        // One dummy manager and one controller are shared by every replay below.
        var dummymngr = new BVBDummyMessageManager();
        var glc = new ddNet.Logic.BVB.Controller.GameLogicController();

        foreach (var tuple in mygamessignal.UnarchivedEndedGames)
        {
            // A game whose data fails to cast or replay is logged and skipped, so one bad entry
            // does not drop the remaining games.
            try
            {
                var gamedata = (BVBAdditionalData)tuple.AdditionalGameData;
                var game = ddNet.Logic.BVB.Controller.GameLogicController.CreateNewGame(gamedata.GameType, gamedata.GameId, gamedata.TurnTimeInMinutes, gamedata.SortedPlayerNamePairs, gamedata.SetupRule, gamedata.RandomSeed);
                var dummymsgmngr = new ReloadMessageManager { Game = game };
                RepopulateGameByTurnsteps(glc, game, dummymngr, tuple, dummymsgmngr, gamedata.PlayerDueTimes);
                endedgames.Add(game);
            }
            catch (Exception ex)
            {
                Db.LogException(ex.Message, exception: ex);
            }
        }
        foreach (var tuple in mygamessignal.Games)
        {
            try
            {
                var gamedata = (BVBAdditionalData)tuple.AdditionalGameData;
                var game = ddNet.Logic.BVB.Controller.GameLogicController.CreateNewGame(gamedata.GameType, gamedata.GameId, gamedata.TurnTimeInMinutes, gamedata.SortedPlayerNamePairs, gamedata.SetupRule, gamedata.RandomSeed);
                var dummymsgmngr = new ReloadMessageManager { Game = game };
                RepopulateGameByTurnsteps(glc, game, dummymngr, tuple, dummymsgmngr, gamedata.PlayerDueTimes);
                runningandmygames.Add(game);

            }
            catch (Exception ex)
            {
                Db.LogException(ex.Message, exception: ex);
            }
        }
        // These games are built from their setup data only, with no turn-step replay and no
        // try/catch, so an exception here aborts FillLists.
        foreach (var tuple in mygamessignal.GamesWithPlayerIsAi)
        {
            var gamedata = (BVBAdditionalData)tuple.AdditionalGameData;
            var game = ddNet.Logic.BVB.Controller.GameLogicController.CreateNewGame(gamedata.GameType, gamedata.GameId, gamedata.TurnTimeInMinutes, gamedata.SortedPlayerNamePairs, gamedata.SetupRule, gamedata.RandomSeed);
            game.MetaGameInfos.GameType = ddNet.BaseLogic.BaseModel.GameType.VsAi;
            aggames.Add(game);
        }

        // Server time is stored in UTC.
        zfMonoBehaviourSingleton<ServerTimeHolder>.Instance.Time = mygamessignal.ServerTime.ToUniversalTime();
        zfMonoBehaviourSingleton<AccountInformationHolder>.Instance.Id = mygamessignal.UserId;


        var me = ddNetIdentityManager.Instance.ddNetId;
        // Ended games are dropped, and games awaiting this player's input move to the front.
        // OrderByDescending on a bool puts true first and keeps server order within each group, so
        // [A waiting on others, B waiting on me] becomes [B, A].
        var runninggames = runningandmygames.Where(game => !game.MetaGameInfos.GameEnded).OrderByDescending(game => game.AwaitingInputFromPlayers.Contains(me)).ToList();

        var friendlygames = new List<Game>();
        // Contest games are read from allgames before this call's games are merged in, so only
        // entries stored by earlier calls are found.
        foreach (var g in allgames.Values)
            if (g.MetaGameInfos.GameType == ddNet.BaseLogic.BaseModel.GameType.Contest)
            {
                friendlygames.Add(g);
            }

        // Ended games come first, then the sorted running games.
        var logicgames = new List<Game>(endedgames.Concat(runninggames));

        foreach (var game in logicgames)
        {
            RefitGame(game);
            // Entries are keyed by game id, so a game already stored is overwritten with its
            // rebuilt version.
            allgames[game.Id] = game;
        }

        var cgames = new List<NotifyCustomTwoPlayerGameCreated>();
        foreach (var chatmsg in chatThreadSignal.ChatThread.ChatMessages)
        {
            // Only notifications whose MessageType string equals the full type name of
            // NotifyCustomTwoPlayerGameCreated are kept.
            if (chatmsg.Notification == null || chatmsg.Notification.MessageType != typeof(NotifyCustomTwoPlayerGameCreated).ToString())
                continue;

            var customgamemessage = chatmsg.Notification as NotifyCustomTwoPlayerGameCreated;

            // Invites for another game prefix are skipped.
            if (customgamemessage.GamePrefix != ParameterHolder.Instance.Prefix)
                continue;
            cgames.Add(customgamemessage);
        }

        StartCoroutine(Fill(logicgames, offlinegames: friendlygames, aigames: aggames, invitenotifications: cgames, focusguid: focusid));
    }
}
