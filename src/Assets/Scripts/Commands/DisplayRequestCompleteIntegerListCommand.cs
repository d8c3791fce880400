/*
 * Sends a player's list of integers to GameLogicController.RequestCompleteIntegerList for the
 * current game and settles the promise from that call: resolved when it returns, rejected if it
 * throws.
 */
using ddNet.Logic.BVB.Controller;
using ddNet.Logic.BVB.Model;
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Commands
{
    public class DisplayRequestCompleteIntegerListCommand : ICommand
    {
        public DisplayRequestCompleteIntegerListCommand(Guid playerId, List<int> list)
        {
            PlayerId = playerId;
            // The list reference given to the constructor is stored and later handed to the
            // controller, so changes the caller makes to that list before Execute runs are what
            // the controller sees.
            List = list;
        }

        Guid PlayerId { get; set; }

        List<int> List { get; set; }

        public Promises.Promise<Exception> Execute()
        {
            var def = new Promises.Deferred<Exception>();
            try
            {
                GameLogicController.RequestCompleteIntegerList(GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData().Data, PlayerId, MessageManager.Instance, List);

                def.Resolve();
            }
            catch (Exception ex)
            {
                def.Reject(ex);
            }
            return def.Promise();
        }


        public string MessageAsString()
        {
            return string.Empty;
        }
    }
} 
