using System;
using Promises;

namespace Assets.Scripts.Commands
{
    /// <summary>
    /// Opens play of the game on screen: the game's own setup, the opening animation, then the
    /// start of the rules, whose first displays queue up behind this command.
    /// </summary>
    public abstract class DisplayReadyToPlayCommandBase : ICommand
    {
        protected Guid gameId;

        protected DisplayReadyToPlayCommandBase(Guid gameid)
        {
            gameId = gameid;
        }

        protected abstract Promise StartGameAnimation();

        protected abstract void AdditionalSetup();

        protected abstract Promise StartGame();

        public Promise<Exception> Execute()
        {
            var def = new Deferred<Exception>();
            try
            {
                AdditionalSetup();
                StartGameAnimation().Done(() =>
                {
                    try
                    {
                        StartGame().Done(() => def.Resolve()).Fail(() => def.Reject());
                    }
                    catch (Exception ex)
                    {
                        def.Reject(ex);
                    }
                }).Fail(() => def.Reject());
            }
            catch (Exception ex)
            {
                def.Reject(ex);
            }
            return def.Promise();
        }
    }
}
