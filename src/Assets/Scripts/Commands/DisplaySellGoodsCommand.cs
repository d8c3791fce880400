/*
 * Animates a player selling goods. The view switches to the player, the chosen die is used up, the
 * sell-goods action indicator plays, and the goods are sold from the given storage slot in the
 * player's market display. Each step waits for the previous one's promise, so the four animations
 * run one after another in that order. Execute's promise resolves only after the sale animation
 * completes; an exception while starting the chain rejects it instead.
 */
using ddNet.Logic.BVB.Model;
using System;

namespace Assets.Scripts.Commands
{
    public class DisplaySellGoodsCommand : ICommand
    {
        public DisplaySellGoodsCommand(Guid playerId, int goodsStorageIndex, int dieIndex)
        {
            PlayerId = playerId;
            GoodsStorageIndex = goodsStorageIndex;
            DieIndex = dieIndex;
        }

        Guid PlayerId { get; set; }
        int GoodsStorageIndex { get; set; }
        int DieIndex { get; set; }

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
                      // The die is used before the action indicator plays, and the goods are sold
                      // only after both.
                      Player3DSpaceDataManager._.UseDice(DieIndex).Done(delegate
                                             {
                                                 ActionIndicationController._.PlayAction(InteractionState.SellGoods).Done(delegate
                                                                      {
                                                                          PlayerMarketManager._.SellGoods(GoodsStorageIndex).Done(delegate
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
