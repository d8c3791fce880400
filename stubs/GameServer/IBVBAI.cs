// Stand-in for the game server's AI: the interface through which an AI seat is asked to act.
using System;
using System.Collections.Generic;
using ddNet.Logic.BVB.Controller;
using ddNet.Logic.BVB.Model;

namespace ddNet.Logic.BVB.AI
{
    /// <summary>
    /// An AI seat. Each Do* call answers one Interaction* of the controller by sending the chosen
    /// move through the message manager's Request* calls.
    /// </summary>
    public interface IBVBAI
    {
        void DoChooseMapPlaceCastle(Game game, IBVBMessageManager mm, Guid playerId, int optionalBoardId);
        void DoThrowDice(Game game, IBVBMessageManager mm, Guid playerId, int dieAmount);
        void DoPlayerTurn(Game game, IBVBMessageManager mm, Guid playerId);
        void DoCastleBonusAction(Game game, IBVBMessageManager mm, Guid playerId);
        void DoTakeTileFreely(Game game, IBVBMessageManager mm, Guid playerId, List<FieldColor> allowedColors);
        void DoPlaceTileFreely(Game game, IBVBMessageManager mm, Guid playerId);
        void DoSellGoodsFreely(Game game, IBVBMessageManager mm, Guid playerId);
        void DoTakeGoods(Game game, IBVBMessageManager mm, Guid playerId, bool limited, int previousDepot);
        void DoSelectGoodsToIgnore(Game game, IBVBMessageManager mm, Guid playerId, int depotIndex, int amountToIgnore);
        void DoEndTurn(Game game, IBVBMessageManager mm, Guid playerId);
    }
}
