/*
 * End-of-turn display command with no animation: DoExecute resolves the deferred immediately, so
 * the promise from Execute is already resolved when it is returned.
 */
using ddNet.Logic.BVB.Model;
using System;

namespace Assets.Scripts.Commands
{
    public class DisplayPlayerTurnEndedCommand : ICommand
    {
        public DisplayPlayerTurnEndedCommand(Guid playerId)
        {
            PlayerId = playerId;
        }

        Guid PlayerId { get; set; }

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
            def.Resolve();
        }

        /// <summary>
        /// Returns an empty string, as every command in this group does.
        /// </summary>
        public string MessageAsString()
        {
            return string.Empty;
        }
    }
} 
