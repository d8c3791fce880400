/*
 * Shows the start of a phase. For phase 0, it may first rewrite game data for a tutorial, then
 * runs three TutorialManager hold promises in a fixed order and rebuilds the scene with
 * SetupScene(false) before resolving. Any other phase index only updates the round info display
 * through SetPhase. The tutorial 2 branch edits the active player's map, history, ship track and
 * goods, so the scene is then built from that prepared game state.
 */
using _DDNetLibs;
using ddNet.Logic.BVB.Controller;
using ddNet.Logic.BVB.Model;
using ddNet.Logic.BVB.Shared;
using Promises;
using System;

namespace Assets.Scripts.Commands
{
	using System.Collections.Generic;

	public class DisplayNewPhaseCommand : ICommand
	{
		public DisplayNewPhaseCommand(int phaseindex)
		{
			this.Phaseindex = phaseindex;
		}

		private int Phaseindex
		{
			get;
			set;
		}

		public Promise<Exception> Execute()
		{
			var def = new Deferred<Exception>();
            try
            {
                this.DoExecute(def);
            }
            catch (Exception ex)
            {
                def.Reject(ex);

            }
			return def.Promise();
		}

		private void DoExecute(Deferred<Exception> def)
		{
		    // Phase 0 always takes the hold-and-setup chain below, tutorial or not; only the data
		    // edits depend on Tutorial.
		    if (Phaseindex == 0)
		    {
		        if (zfMonoBehaviourSingleton<MainGameScreenManager>._.Tutorial > -1)
		        {
		            var gameData = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.GetCurrentGameData().Data;
		            var player = gameData.Players[zfMonoBehaviourSingleton<MainGameScreenManager>._.ActivePlayer.Id];
                    // Replaces both trade-good arrays with fixed contents. Slots 0 to 2 are
                    // written, so GameSize.GoodsSlots must be at least 3, and slot 2 gets type -1
                    // with amount 0.
                    if (zfMonoBehaviourSingleton<MainGameScreenManager>._.Tutorial >= 0)
                    {
                        player.TradegoodsTypes = new int[GameSize.GoodsSlots];
                        player.TradegoodsAmounts = new int[GameSize.GoodsSlots];
                        player.TradegoodsTypes[0] = 4;
                        player.TradegoodsAmounts[0] = 2;
                        player.TradegoodsTypes[1] = 0;
                        player.TradegoodsAmounts[1] = 1;
                        player.TradegoodsTypes[2] = -1;
                        player.TradegoodsAmounts[2] = 0;
                    }
                    if (zfMonoBehaviourSingleton<MainGameScreenManager>._.Tutorial == 2)
                    {
                        // Tutorial 2 moves both the game data and the round display to phase index
                        // 1 before the prepared state is built.
                        gameData.CurrentPhaseIndex = 1;
                        zfMonoBehaviourSingleton<RoundInfoManager>._.SetPhase(1);
                        // Histories are cleared for the active player and for PlayerGuidsSorted[1]
                        // and [2], so at least three sorted players are required.
                        player.HistoryList.Clear();
                        gameData.Players[gameData.PlayerGuidsSorted[1]].HistoryList.Clear();
                        gameData.Players[gameData.PlayerGuidsSorted[2]].HistoryList.Clear();

                        // One History object per player is created here and appended again after
                        // each placement below, so each list ends up holding the same instance
                        // several times.
                        var hist1 = new History(player, gameData);
                        var hist2 = new History(gameData.Players[gameData.PlayerGuidsSorted[1]], gameData);
                        var hist3 = new History(gameData.Players[gameData.PlayerGuidsSorted[2]], gameData);

                        // Each placement sets a tile id and the round index it was placed in on
                        // one map field of the active player.
                        player.Map.Fields[16].TileId = 4;
                        player.Map.Fields[16].PlacedRoundIndex = 1;
                        player.HistoryList.Add(hist1);
                        gameData.Players[gameData.PlayerGuidsSorted[1]].HistoryList.Add(hist2);
                        gameData.Players[gameData.PlayerGuidsSorted[2]].HistoryList.Add(hist3);


                        player.Map.Fields[17].TileId = 12;
                        player.Map.Fields[17].PlacedRoundIndex = 2;
                        player.HistoryList.Add(hist1);
                        gameData.Players[gameData.PlayerGuidsSorted[1]].HistoryList.Add(hist2);
                        gameData.Players[gameData.PlayerGuidsSorted[2]].HistoryList.Add(hist3);

                        player.CollectedKnowledge.Add(13);

                        player.Map.Fields[32].TileId = 34;
                        player.Map.Fields[32].PlacedRoundIndex = 3;
                        player.HistoryList.Add(hist1);
                        gameData.Players[gameData.PlayerGuidsSorted[1]].HistoryList.Add(hist2);
                        gameData.Players[gameData.PlayerGuidsSorted[2]].HistoryList.Add(hist3);

                        player.Map.Fields[39].TileId = 0;
                        player.Map.Fields[39].PlacedRoundIndex = 4;
                        player.HistoryList.Add(hist1);
                        gameData.Players[gameData.PlayerGuidsSorted[1]].HistoryList.Add(hist2);
                        gameData.Players[gameData.PlayerGuidsSorted[2]].HistoryList.Add(hist3);

                        player.Map.Fields[38].TileId = 52;
                        player.Map.Fields[38].PlacedRoundIndex = 4;
                        player.HistoryList.Add(hist1);
                        gameData.Players[gameData.PlayerGuidsSorted[1]].HistoryList.Add(hist2);
                        gameData.Players[gameData.PlayerGuidsSorted[2]].HistoryList.Add(hist3);
                        // Moves the active player's id from the list at ShipTrack[0] to the one at
                        // ShipTrack[1], and raises trade-good slot 0 from 2 to 3.
                        gameData.ShipTrack[0].Remove(player.Id);
                        gameData.ShipTrack[1].Add(player.Id);
                        player.TradegoodsAmounts[0] = 3;

                        player.Map.Fields[25].TileId = 2;
                        player.Map.Fields[25].PlacedRoundIndex = 5;
                        // Only here is a fresh History created for the active player, after the
                        // ship track and goods changes; the other two players again get their
                        // earlier instances.
                        player.HistoryList.Add(new History(player, gameData));
                        gameData.Players[gameData.PlayerGuidsSorted[1]].HistoryList.Add(hist2);
                        gameData.Players[gameData.PlayerGuidsSorted[2]].HistoryList.Add(hist3);

                    }
                }
                // Each HoldPromise starts only when the previous one completes, so the order
                // (2,1), then (1,1), then (0) is kept, and SetupScene runs last.
                zfMonoBehaviourSingleton<TutorialManager>._
                    .HoldPromise(2, 1)
                    .Done(() =>
                        zfMonoBehaviourSingleton<TutorialManager>._.HoldPromise(1, 1)
                            .Done(
                                () => zfMonoBehaviourSingleton<TutorialManager>._
                                    .HoldPromise(0)
                                    .Done(
                                        () => zfMonoBehaviourSingleton<MainGameScreenManager>._.SetupScene(false)
                                            .Done(
                                                () => def.Resolve()))));
            }
		    else
                zfMonoBehaviourSingleton<RoundInfoManager>._.SetPhase(Phaseindex).Done(() => def.Resolve());
		}

		public string MessageAsString()
		{
			return string.Empty;
		}
	}
}
