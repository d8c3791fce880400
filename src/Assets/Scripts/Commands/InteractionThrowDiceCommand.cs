/*
 * Lets an AI-controlled player throw dice and does nothing for anyone else. Unlike the other
 * interaction commands, it skips SetActiveLocalPlayer and ResetInteraction and resolves
 * synchronously in both branches, queuing the AI call on a thread-pool thread when one applies.
 */
using _DDNetLibs;
using ddNet.Logic.BVB.Model;
using Newtonsoft.Json;
using Promises;
using System;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Commands
{
    public class InteractionThrowDiceCommand : ICommand
    {

        public InteractionThrowDiceCommand(Guid playerId, int dieamount)
        {
            PlayerId = playerId;
            Dieamount = dieamount;
        }

        private Guid PlayerId { get; set; }

        /// <summary>
        /// The number of dice is passed only to the AI.
        /// </summary>
        private int Dieamount { get; set; }

        public Promises.Promise<Exception> Execute()
        {
            Deferred<Exception> result = new Deferred<Exception>();
            try
            {
                DoExecute(result);
            }
            catch (Exception ex)
            {
                result.Reject(ex);
            }

            return result.Promise();
        }

        private void DoExecute(Deferred<Exception> def)
        {
            var game = GameHolder.Instance.GetCurrentGameData();
            // Grouped as (local game and AI seat) or (AlwaysAI and local seat).
            if ((game.IsLocal && game.AiPlayers.Contains(PlayerId)) || AIHolder.Instance.AlwaysAI && game.LocalPlayers.Contains(PlayerId))
            {
                int playernumber = game.Data.PlayerGuidsSorted.IndexOf(PlayerId);
                System.Threading.ThreadPool.QueueUserWorkItem(o =>
                {
                    try
                    {
                        // Reads fresh game data when the work item runs; exceptions are only
                        // logged.
                        AIHolder.Instance.SelectedAI(playernumber).AI.DoThrowDice(GameHolder.Instance.GetCurrentGameData().Data,
                                 MessageManager.Instance, PlayerId, Dieamount);
                    }
                    catch (Exception ex)
                    {
                        Db.LogException(ex.Message, ex);
                    }
                });
                def.Resolve();

            }
            else
            {
                // A human or remote player gets no prompt from this command.
                def.Resolve();
            }
        }

        public string MessageAsString()
        {
            return string.Empty;
        }

    }
}
