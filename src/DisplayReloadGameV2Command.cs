/*
 * Rebuilds a game from server reload data and brings the screen back to that game's state.
 * CreateGameFromAddtionalData creates a fresh game from the stored type, id, turn time, players,
 * setup rule and random seed, and StartGame runs it with a dummy message manager. Each reload
 * message handed in goes to a ReloadMessageManager that is created lazily on the first message.
 * AdditionalStartGameAnimations returns a promise that resolves once the scene fits the game: a
 * HUD refresh for map placement, the opening depot and dice animation, or a plain view of the
 * local player. DisplayReloadedGame snapshots the game into LastStadium and shows either the end
 * screen or castle placement or the current player's turn.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Commands;
using GalleLix.Util;
using ddNet.Logic.Base.ddNetMessaging;
using ddNet.BaseLogic.Mechanics.Dice;
using ddNet.Logic.BVB.Controller;
using ddNet.Logic.BVB.Model;
using UnityEngine;
using _DDNetLibs;
using Newtonsoft.Json.Converters;

/// <summary>
/// Creates a new game for the server reload data and starts it.
/// </summary>
public class DisplayReloadGameV2Command : DisplayReloadGameV2CommandBase<Game, Player, Statistics>
{
    /// <summary>
    /// The game arrives as object and is cast to Game, so any other type throws
    /// InvalidCastException here.
    /// </summary>
    public DisplayReloadGameV2Command(object game, bool isLocal)
        : base((Game)game, isLocal)
    {
    }
    protected override void HandleReloadMessageManagerMessage(ddNetMessageBase action)
    {
        // The manager is created only on the first message and bound to this command's game, so
        // later messages reuse the same manager and its state.
        if (this.ReloadMessageManager == null)
        {
            this.ReloadMessageManager = new ReloadMessageManager(true)
            {
                Game = this.game,
            };
        }

        this.ReloadMessageManager.HandleMessage(action);
    }

    protected override Game CreateGameFromAddtionalData(Game game)
    {
        // The cast assumes the network infos carry BVBAdditionalData. The new game is built only
        // from these stored values, including the random seed, and no other state of the passed
        // game is carried over.
        var bvbAdditionalData         = (BVBAdditionalData)game.NetworkGameInfos.AdditionalGameData;
        return GameLogicController.CreateNewGame(bvbAdditionalData.GameType, bvbAdditionalData.GameId, bvbAdditionalData.TurnTimeInMinutes, bvbAdditionalData.SortedPlayerNamePairs, bvbAdditionalData.SetupRule, bvbAdditionalData.RandomSeed);
    }

    protected override void StartGame(Game game)
    {
        var gameLogic = new GameLogicController();
        // BVBDummyMessageManager is passed here instead of the MessageManager singleton that the
        // rest of this command uses.
        gameLogic.StartGame(game, new BVBDummyMessageManager());
    }
    protected override void AdditonalSetup() {
        ((MenuManager)MenuManager.Instance).AdditionalBackgrounds.SetActive(false);
    }
    protected override Promises.Promise AdditionalStartGameAnimations() {
        // def is resolved from inside the callbacks of whichever branch runs, and the setup branch
        // returns its promise early.
        var def  = new Promises.Deferred();
        var game = GameHolder._.GetCurrentGameData().Data;
        Db.LogWarning("START ANIM!");
        // Setup branch: a setup rule is set, the game is at phase 0 or earlier and round 1 or
        // earlier, and the active player has no map yet. Only the HUD is refreshed here, and
        // castle placement is left to DisplayReloadedGame, which checks the same condition.
        if (game.SetupRule != SetupRule.None && game.CurrentPhaseIndex <= 0 && game.CurrentRoundIndex <= 1 && zfMonoBehaviourSingleton<MainGameScreenManager>._.ActivePlayer.Map == null) {
            zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.UpdateHUDInfos().Done(() => {
                def.Resolve();
            });
            return def.Promise();
        }
        // Opening-replay branch: the WatchReplay preference reads 1 (1 is passed as the default),
        // the game is at phase 0 of round 1, and the active player stands at or after the current
        // player in PlayerOrder. Example: with PlayerOrder [A, B, C] and B current, A (index 0)
        // skips the replay while B and C see it.
        if (PPrefs.GetInt("WatchReplay", 1) == 1 &&
            game.CurrentPhaseIndex == 0 &&
            game.CurrentRoundIndex == 1 &&
            game.PlayerOrder.IndexOf(zfMonoBehaviourSingleton<MainGameScreenManager>._.ActivePlayer.Id) >= game.PlayerOrder.IndexOf(game.CurrentPlayer)) {
            // Each step waits for the previous promise. The scene is set up and the depots and
            // black tiles are cleared, then trade goods, depots and black tiles are filled before
            // any dice are shown.
            zfMonoBehaviourSingleton<MainGameScreenManager>._.SetupScene(false).Done(() => {
                zfMonoBehaviourSingleton<DepotsManager>._.ClearDepots().Done(() => {
                    zfMonoBehaviourSingleton<BlackTilesManager>._.Clear().Done(() => {
                        zfMonoBehaviourSingleton<RoundInfoManager>._.FillTradeGoods().Done(() => {
                            Db.LogWarning("Fill Depots");
                            zfMonoBehaviourSingleton<DepotsManager>._.FillDepots().Done(() => {
                                Db.LogWarning("Fill BlackDepot");
                                zfMonoBehaviourSingleton<BlackTilesManager>._.Fill().Done(() => {
                                    zfMonoBehaviourSingleton<PlayerInfoController>._.UpdatePlayers(game.Players);
                                    // duration builds up the delay at which each roll starts, so
                                    // the rolls play one after another. depotIndex stays -1 unless
                                    // some player has a third die.
                                    float duration   = 0;
                                    int depotIndex   = -1;
                                    for (var i = 0; i < game.PlayerOrder.Count; i++) {
                                        var player = game.Players[game.PlayerOrder[i]];
                                        var dice   = new List<int>();
                                        dice.AddRange(player.Dice);
                                        // A third die other than -1 gives the depot that gets the
                                        // round's first good at the end. A later player in order
                                        // overwrites the value from an earlier one.
                                        if (dice.Count == 3 && dice[2] != -1) { depotIndex = dice[2]; }
                                        // Other players roll on their info panel, which moves
                                        // duration forward through the ref argument. The current
                                        // player's roll is scheduled in 3D space at the present
                                        // delay and adds a fixed 2.4 seconds.
                                        if (zfMonoBehaviourSingleton<PlayerInfoController>._.currentPlayer != game.PlayerOrder[i]) { zfMonoBehaviourSingleton<PlayerInfoController>._.GetPlayerInfo(game.PlayerOrder[i]).RollDice(dice, ref duration); }
                                        else {
                                            Run.After(duration, () => zfMonoBehaviourSingleton<Player3DSpaceDataManager>._.RollDice(dice, zfMonoBehaviourSingleton<PlayerInfoController>._.currentPlayer));
                                            duration += 2.4f;
                                        }
                                    }

                                    // After all rolls have had their time, a tile is removed from
                                    // the round info and the first round good is added to
                                    // depotIndex. Only then does the promise resolve.
                                    Run.After(duration, () => zfMonoBehaviourSingleton<RoundInfoManager>._.RemoveTile().Done(() => zfMonoBehaviourSingleton<DepotsManager>._.AddGoodToDepot(depotIndex, game.RoundGoods[0]).Done(() => def.Resolve())));
                                });
                            });
                        });
                    });
                });
            });
        } else {
            // When no local viewer is set, the first player in PlayerGuidsSorted becomes the
            // viewer, because the steps below read ActiveLocalPlayer.Id.
            if (zfMonoBehaviourSingleton<MainGameScreenManager>._.ActiveLocalPlayer == null) { zfMonoBehaviourSingleton<MainGameScreenManager>._.ActiveLocalPlayer = game.Players[game.PlayerGuidsSorted[0]]; }

            // Default branch: refresh the HUD, set up the scene, switch to the local player's view
            // and show their dice, in that order, and then resolve.
            zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.UpdateHUDInfos(false).Done(() => {
                                                                                               zfMonoBehaviourSingleton<MainGameScreenManager>._.SetupScene().Done(() => {
                                                                                                                                                                      zfMonoBehaviourSingleton<PlayerInfoController>._.SwitchToPlayer(zfMonoBehaviourSingleton<MainGameScreenManager>._.ActiveLocalPlayer.Id, game, false).Done(() => {
                                                                                                                                                                                                                                                                                                                     zfMonoBehaviourSingleton<Player3DSpaceDataManager>._.ShowDice(zfMonoBehaviourSingleton<MainGameScreenManager>._.ActiveLocalPlayer);
                                                                                                                                                                                                                                                                                                                     def.Resolve();
                                                                                                                                                                                                                                                                                                                 });
                                                                                                                                                                  });
                                                                                           });
        }
        // The replay and default branches resolve def later, so callers must wait on this promise
        // and not treat the scene as ready on return.
        return def.Promise();
    }


    protected override void InitAI(int index)
    {
        // Passes true as the third argument, as DisplayStartGameCommand does for each AI player.
        AIHolder._.InitAI(index, this.game, true);
    }
    protected override void DisplayReloadedGame()
    {
        // Server messages still queued are dropped before the reloaded state is shown.
        MessageManager._.QueuedServerMessages.Clear();

        if (AIHolder._.AlwaysAI) { AIHolder._.InitAIs(this.game); }

        // LastStadium holds a copy made with the Game copy constructor. Copy is then set to false
        // and the Id matched to the game.
        zfMonoBehaviourSingleton<MainGameScreenManager>._.LastStadium    = new Game(this.game);
        zfMonoBehaviourSingleton<MainGameScreenManager>._.LastStadium.Copy = false;
        zfMonoBehaviourSingleton<MainGameScreenManager>._.LastStadium.Id = game.Id;

        // A finished game goes to the score screen. ScoresManager is set up only when an instance
        // exists, while DisplayEndGame below calls it without that check.
        if (this.game.MetaGameInfos.GameEnded)
        {
            if (zfMonoBehaviourSingleton<ScoresManager>._ != null)
            {
                zfMonoBehaviourSingleton<ScoresManager>._.Init(this.game);
            }

            zfMonoBehaviourSingleton<MainGameScreenManager>._.DisplayEndGame();
            zfMonoBehaviourSingleton<MainGameScreenManager>._.MenuTweener.StartTransition("Exit");
        }
        else
        {
            EndTurnButton._.Deactivate();

            // A pending ActionToComplete cannot be handled on reload, so any non-null value stops
            // with an exception naming its type.
            if (this.game.RoundDescription.ActionToComplete != null)
            {
                throw new Exception("Cant handle: " + this.game.RoundDescription.ActionToComplete.Type);
            }


            // This is the same setup condition as in AdditionalStartGameAnimations. Castle
            // placement is asked of the current player in auto single-player games and of the
            // local player otherwise. In every other case the current player's turn begins.
            if (game.SetupRule != SetupRule.None && game.CurrentPhaseIndex <= 0 && game.CurrentRoundIndex <= 1 && zfMonoBehaviourSingleton<MainGameScreenManager>._.ActivePlayer.Map == null)
            {
                MessageManager._.InteractionChooseMapPlaceCastle(game.MetaGameInfos.GameType == ddNet.BaseLogic.BaseModel.GameType.BvBAutoSinglePlayer ? game.CurrentPlayer : zfMonoBehaviourSingleton<MainGameScreenManager>._.ActiveLocalPlayer.Id, game.Players[game.CurrentPlayer].OptionalMapID);
            }else
            MessageManager._.InteractionPlayerTurn(this.game.CurrentPlayer);
        }


    }

    protected override void DisplayEndGame()
    {
        zfMonoBehaviourSingleton<ScoresManager>._.Init(this.game);
        zfMonoBehaviourSingleton<MainGameScreenManager>._.DisplayEndGame();
        zfMonoBehaviourSingleton<MainGameScreenManager>._.MenuTweener.StartTransition("Exit");
    }
}
