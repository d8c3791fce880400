/*
 * Opens the take-tile bonus action for a player, restricted to a list of field colours. After
 * SetActiveLocalPlayer and ResetInteraction complete, an AI-controlled seat receives
 * DoTakeTileFreely with AllowedColors on a thread-pool thread, and the deferred resolves right
 * away. A local human gets the player panel and HUD refreshed, then the interaction screen is set
 * to TakeTile with those colours, tile taking is initialised and the building tile is marked on
 * the map. Any other player only has interaction started.
 */
using _DDNetLibs;
using ddNet.Logic.BVB.Model;
using Model = ddNet.Logic.BVB.Model;
using Newtonsoft.Json;
using Promises;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Commands
{
    public class InteractionTakeTileFreelyCommand : ICommand
    {

        public InteractionTakeTileFreelyCommand(Guid playerId, List<Model.FieldColor> allowedColors, int buildingTile)
        {
            PlayerId = playerId;
            AllowedColors = allowedColors;
            BuildingTile = buildingTile;
        }

        private Guid PlayerId { get; set; }
        /// <summary>
        /// Passed to both the AI call and SetupBonusAction, so both paths work from the same
        /// allowed colours.
        /// </summary>
        private List<ddNet.Logic.BVB.Model.FieldColor> AllowedColors { get; set; }
        /// <summary>
        /// Used only for the human player's map marker; the AI is not given it.
        /// </summary>
        private int BuildingTile { get; set; }

        public Promises.Promise<Exception> Execute()
        {
            Deferred<Exception> result = new Deferred<Exception>();
            try
            {
                DoExecute(result);
            }
            catch (Exception ex)
            {
                // Only exceptions that propagate out of DoExecute during this call reject the
                // promise.
                result.Reject(ex);
            }

            return result.Promise();
        }

        private void DoExecute(Deferred<Exception> def)
        {
            var game = GameHolder.Instance.GetCurrentGameData();
            MainGameScreenManager._.SetActiveLocalPlayer(game.Data.Players[PlayerId], true, false).Done(() =>
            {
                MainGameScreenManager._.ResetInteraction(PlayerId).Done(() =>
                {
                    // Grouped as (local game and AI seat) or (AlwaysAI and local seat), because &&
                    // binds tighter than ||.
                    if ((game.IsLocal && game.AiPlayers.Contains(PlayerId)) || AIHolder.Instance.AlwaysAI && game.LocalPlayers.Contains(PlayerId))
                    {

                        // The seat's index in PlayerGuidsSorted picks the configured AI.
                        int playernumber = game.Data.PlayerGuidsSorted.IndexOf(PlayerId);
                        System.Threading.ThreadPool.QueueUserWorkItem(o =>
                        {
                            try
                            {
                                // Fetches current game data when the work item runs. Exceptions
                                // are only logged, never passed to the deferred.
                                AIHolder.Instance.SelectedAI(playernumber).AI.DoTakeTileFreely(GameHolder.Instance.GetCurrentGameData().Data,
                                    MessageManager.Instance, PlayerId, AllowedColors);
                            }
                            catch (Exception ex)
                            {
                                Db.LogException(ex.Message, ex);
                            }
                        });

                        // Interaction starts and the command resolves without waiting for the AI.
                        MainGameScreenManager.Instance.StartInteraction(PlayerId);
                        def.Resolve();
                    }
                    else
                    {
                        if (game.LocalPlayers.Contains(PlayerId))
                        {
                            PlayerInfoController.Instance.SwitchToPlayer(PlayerId, game.Data, false).Done(() =>
                            {
                                MainGameScreenManager._.UpdateHUDInfos(false).Done(() =>
                                {
                                    MainGameScreenManager.Instance.StartInteraction(PlayerId);

                                    // The colour list is given to the interaction screen before
                                    // InitTakeTile runs.
                                    InteractionScreenManager.Instance.SetupBonusAction(InteractionScreenManager.BonusAction.TakeTile, AllowedColors);
                                    MainGameScreenManager.Instance.InitTakeTile(0);
                                    MapGenerator.Instance.ShowMapmarker(BuildingTile);

                                    def.Resolve();
                                });
                            });
                        }
                        else
                        {
                            // A player who is neither AI-driven nor local only has interaction
                            // started.
                            MainGameScreenManager.Instance.StartInteraction(PlayerId);
                            def.Resolve();
                        }
                    }
                });
            });
        }

        public string MessageAsString()
        {
            return string.Empty;
        }

    }
}
