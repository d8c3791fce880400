/*
 * Carries a request to sell goods as a command. Execute calls the game logic controller with the
 * current game data, the player id, the message manager, the die index and the goods storage
 * index. It then resolves the returned promise, or rejects it with whatever the call threw.
 */
using Assets.Scripts;
using Assets.Scripts.Commands;
using ddNet.CoreModel;
using ddNet.Logic.BVB;
using ddNet.Logic.BVB.Controller;
using ddNet.Logic.BVB.Model;
using Promises;
using System;
using UnityEngine;

namespace Assets.Scripts.Commands
{
    public class DisplayRequestSellGoodsCommand : ICommand
    {
        public DisplayRequestSellGoodsCommand(Guid playerId, int dieIndex, int goodsStorageIndex)
        {
            this.PlayerId = playerId;
            this.DieIndex = dieIndex;
            this.GoodsStorageIndex = goodsStorageIndex;
        }

        private Guid PlayerId { get; set; }

        private int DieIndex { get; set; }

        private int GoodsStorageIndex { get; set; }

        public Promise<Exception> Execute()
        {
            var def = new Deferred<Exception>();
            try
            {
                GameLogicController.RequestSellGoods(GameHolder.Instance.GetCurrentGameData().Data, this.PlayerId, MessageManager.Instance, this.DieIndex, this.GoodsStorageIndex);
                // Reached only when the controller call returned without throwing.
                def.Resolve();
            }
            catch (Exception e)
            {
                def.Reject(e);
            }
            return def.Promise();
        }

        public string MessageAsString()
        {
            return string.Empty;
        }
    }
}
