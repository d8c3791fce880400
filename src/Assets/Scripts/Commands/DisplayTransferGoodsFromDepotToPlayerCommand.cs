/*
 * Animates goods moving from a depot to a player. After the view switches, the take-goods
 * indicator plays, the depot manager removes the listed goods from the depot, and the player's
 * market display adds the same goods. Each step waits for the previous one, so Execute's promise
 * resolves only after the goods appear in the player's market; an exception during setup rejects
 * it.
 */
using ddNet.Logic.BVB.Model;
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Commands
{
    public class DisplayTransferGoodsFromDepotToPlayerCommand : ICommand
    {
        public DisplayTransferGoodsFromDepotToPlayerCommand(Guid playerId, int depotIndex, List<int> addedGoods)
        {
            PlayerId = playerId;
            DepotIndex = depotIndex;
            AddedGoods = addedGoods;
        }

        Guid PlayerId { get; set; }
        int DepotIndex { get; set; }
        /// <summary>
        /// The same list reference is passed both to the depot removal and to the player addition,
        /// so both animations work from one set of values.
        /// </summary>
        List<int> AddedGoods { get; set; }

        public Promises.Promise<Exception> Execute()
        {
            var def = new Promises.Deferred<Exception>();
            try
            {
                DoExecute(def);
            }
            catch (Exception ex)
            {
                def.Reject(ex);
            }
            return def.Promise();
        }

        private void DoExecute(Promises.Deferred<Exception> def)
        {
            Game currentGame = GameHolderBase<Game, Player, Statistics>._.GetCurrentGameData().Data;
            PlayerInfoController._.SwitchToPlayer(PlayerId, currentGame).Done(delegate
                   {
                       // No die is used for this action, unlike selling goods or taking a tile.
                       ActionIndicationController._.PlayAction(InteractionState.TakeGoods).Done(delegate
                                              {
                                                  DepotsManager._.TakeGoodsFromDepot(DepotIndex, AddedGoods).Done(delegate
                                                                       {
                                                                           PlayerMarketManager._.AddGoods(PlayerId, DepotIndex, AddedGoods).Done(delegate
                                                                                              {
                                                                                                  def.Resolve();
                                                                                              });
                                                                       });
                                              });
                   });
        }


        public string MessageAsString()
        {
            return string.Empty;
        }
    }
} 
