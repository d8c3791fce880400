/*
 * Animates a player taking a tile from a depot with a die. The view switches to the player, the
 * die is used, the take-tile action indicator plays, and the depot manager runs its take
 * animation. Each step begins in the previous step's Done callback, so the steps run one at a
 * time. The promise Execute returns resolves only after the depot animation finishes.
 */
using ddNet.Logic.BVB.Model;
using System;

namespace Assets.Scripts.Commands
{
    public class DisplayTakeTileCommand : ICommand
    {
        public DisplayTakeTileCommand(Guid playerId, int dieIndex, int playerTileStorageIndex, int tileDepotIndex, int tileId, int tileSlotIndex)
        {
            PlayerId = playerId;
            DieIndex = dieIndex;
            PlayerTileStorageIndex = playerTileStorageIndex;
            TileDepotIndex = tileDepotIndex;
            TileId = tileId;
            TileSlotIndex = tileSlotIndex;
        }

        Guid PlayerId { get; set; }
        int DieIndex { get; set; }
        int PlayerTileStorageIndex { get; set; }
        int TileDepotIndex { get; set; }
        int TileId { get; set; }
        int TileSlotIndex { get; set; }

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
            // The game data is fetched once and used for the player switch.
            Game currentGame = GameHolderBase<Game, Player, Statistics>._.GetCurrentGameData().Data;
            PlayerInfoController._.SwitchToPlayer(PlayerId, currentGame).Done(delegate
                  {
                      Player3DSpaceDataManager._.UseDice(DieIndex).Done(delegate
                                              {
                                                  ActionIndicationController._.PlayAction(InteractionState.TakeTile).Done(delegate
                                                                      {
                                                                          // The depot index, tile id and slot index are passed
                                                                          // to the depot manager in that order.
                                                                          DepotsManager._.TakeTileFromDepot(TileDepotIndex, TileId, TileSlotIndex).Done(delegate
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
