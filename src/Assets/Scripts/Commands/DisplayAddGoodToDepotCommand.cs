/*
 * Plays a depot animation as a command. Execute creates a Deferred, starts DoExecute and returns
 * the promise; an exception thrown while starting the chain becomes a rejection. DoExecute waits
 * for the tutorial hold, removes a tile from the round display, then adds the good to the given
 * depot. It resolves only after that last step has finished.
 */
using Promises;
using System;

namespace Assets.Scripts.Commands
{
    public class DisplayAddGoodToDepotCommand : ICommand
    {
        public DisplayAddGoodToDepotCommand(int roundindex, int depotindex, int goodtype)
        {
            Roundindex = roundindex;
            Depotindex = depotindex;
            Goodtype = goodtype;
        }

        private void DoExecute(Deferred<Exception> def)
        {
            TutorialManager._.HoldPromise(0, 1).Done(() => {
                RoundInfoManager._.RemoveTile().Done(() => {
                    DepotsManager._.AddGoodToDepot(Depotindex, Goodtype).Done(() => {
                        def.Resolve();
                    });
                });
            });
        }

        public string MessageAsString()
        {
            return string.Empty;
        }

        private int Roundindex { get; set; }
        private int Depotindex { get; set; }
        private int Goodtype { get; set; }


        public Promises.Promise<Exception> Execute()
        {
            Deferred<Exception> def = new Deferred<Exception>();

            try
            {
                DoExecute(def);
            }
            catch (Exception e)
            {
                def.Reject(e);
            }

            return def.Promise();
        }
    }
}
