/*
 * Plays the animation for a player receiving a tile. When the tile comes from the black tiles
 * (depot index -1), that removal is animated first. After the delay that step reports, the view
 * switches to the player and the tile is added to their storage slot. Execute returns a promise
 * that resolves only once the last animation finishes, or is rejected if setting up the chain
 * throws.
 */
using ddNet.Logic.BVB.Model;
using System;

namespace Assets.Scripts.Commands
{
    public class DisplayPlayerTookTileCommand : ICommand
    {
        public DisplayPlayerTookTileCommand(Guid playerId, int depotIndex, int tileId, int targetslot, int tileSlotId)
        {
            PlayerId = playerId;
            DepotIndex = depotIndex;
            TileId = tileId;
            Targetslot = targetslot;
            TileSlotIndex = tileSlotId;
        }

        Guid PlayerId { get; set; }

        int DepotIndex { get; set; }

        int TileId { get; set; }

        int Targetslot { get; set; }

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
            var currentGame = GameHolderBase<Game, Player, Statistics>._.GetCurrentGameData().Data;

            // Stays 0 unless TakeTile raises it through the ref argument, so for any other depot
            // index the remaining steps are scheduled with no delay.
            var timedelay = 0f;

            if (DepotIndex == -1)
            {
                BlackTilesManager._.TakeTile(TileId, TileSlotIndex, ref timedelay);
            }

            Run.After(timedelay, () =>
            {
                PlayerInfoController._.SwitchToPlayer(PlayerId, currentGame).Done(delegate
                {
                    PlayerTileStorageManager._.AddTile(Targetslot, TileId).Done(delegate
                                    {
                                        def.Resolve();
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
