/*
 * Shows a completed region on screen. The view switches to the given player, the map runs its
 * region-completion animation with the number of completed tiles, and the round phase is then
 * highlighted. Each step starts in the Done callback of the one before, so the promise Execute
 * returns resolves only when the whole sequence has run.
 */
using ddNet.Logic.BVB.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Commands
{
    public class DisplayRegionCompletedCommand : ICommand
    {
        public DisplayRegionCompletedCommand(Guid playerId, List<int> tileIds, int regionId)
        {
            PlayerId = playerId;
            TileIds = tileIds;
            RegionId = regionId;
        }

        Guid PlayerId { get; set; }
        List<int> TileIds { get; set; }
        int RegionId { get; set; }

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
                       // Only the count of TileIds is passed on, not the ids themselves; an empty
                       // list passes 0.
                       MapGenerator._.CompleteRegion(RegionId, TileIds.Count).Done(delegate
                                           {
                                               RoundInfoManager._.HighlightPhase();
                                               def.Resolve();
                                           });
                   });
        }


        public string MessageAsString()
        {
            return string.Empty;
        }
    }
} 
