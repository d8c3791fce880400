/*
 * Plays the animal scoring for a region. After the view switches to the scoring player, the map
 * runs ScoreAnimals for the region and animal type, and the promise from Execute resolves when
 * that animation's promise completes. An exception thrown while the chain is being set up becomes
 * a rejection.
 */
using ddNet.Logic.BVB.Model;
using System;

namespace Assets.Scripts.Commands
{
    public class DisplayScoreAnimalsCommand : ICommand
    {
        public DisplayScoreAnimalsCommand(Guid playerId, AnimalType animalType, int regionId)
        {
            PlayerId = playerId;
            AnimalType = animalType;
            RegionId = regionId;
        }

        Guid PlayerId { get; set; }
        AnimalType AnimalType { get; set; }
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
            // currentGame is read before the switch, so the view change uses whichever game is
            // current when the command runs.
            PlayerInfoController._.SwitchToPlayer(PlayerId, currentGame).Done(delegate
                   {
                       MapGenerator._.ScoreAnimals(RegionId, AnimalType).Done(delegate
                                           {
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
