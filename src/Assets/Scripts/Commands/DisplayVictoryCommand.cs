/*
 * Ends a game on screen: stores a new Game built from the current game data in LastStadium, then
 * hands the final score order to the end-game screen and resolves the promise when GameOver
 * completes.
 */
using ddNet.Logic.BVB.Model;
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Commands
{
    public class DisplayVictoryCommand : ICommand
    {
        public DisplayVictoryCommand(List<Guid> scoreorder)
        {
            Scoreorder = scoreorder;
        }

        /// <summary>
        /// The list of player ids is passed to GameOver unchanged.
        /// </summary>
        List<Guid> Scoreorder { get; set; }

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
            // A local game is saved as it ended, so that it is not offered again.
            MainGameScreenManager._.LastStadium = new Game(GameHolder._.GetCurrentGameData().Data);
            // LastStadium is set synchronously, before GameOver starts.
            EndGameScreenController._.GameOver(Scoreorder).Done(delegate
                        {
                            def.Resolve();
                        });
        }


        public string MessageAsString()
        {
            return string.Empty;
        }
    }
} 
