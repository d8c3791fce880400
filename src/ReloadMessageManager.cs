using System;
using System.Collections.Generic;
using System.Linq;
using _DDNetLibs;
using Assets._DDNetSharedScripts.MessageManagerNamespace;
using ddNet.Logic.BVB.Controller;
using ddNet.Logic.BVB.Messages.Messages;
using ddNet.Logic.BVB.Model;

/// <summary>
/// Applies stored server messages (the moves of a game) to Game through the rules, to rebuild a
/// game's state. Nothing is shown unless Target is set to a manager that shows it.
/// </summary>
public class ReloadMessageManager : ReloadMessageManagerBase<Game>
{
    private readonly bool logMessages;

    /// <summary>
    /// Where the rules report the applied moves.
    /// </summary>
    public IBVBMessageManager Target { get; set; } = new BVBDummyMessageManager();

    public ReloadMessageManager()
    {
    }

    /// <param name="logMessages">Logs each message handled.</param>
    public ReloadMessageManager(bool logMessages)
    {
        this.logMessages = logMessages;
    }

    /// <summary>
    /// Gives Game the turn clock of the stored game (see RequestSetTurnTimeInfo) and the due time
    /// of its next turn.
    /// </summary>
    public void SetTurnTimeInfo(Dictionary<Guid, DateTime> dueTimes, Dictionary<Guid, TimeSpan> quotas)
    {
        RequestSetTurnTimeInfo(dueTimes, quotas);
        // The next turn is due at the earliest due time of the players whose turn it is.
        var due = Game.AwaitingInputFromPlayers.Where(dueTimes.ContainsKey).Select(p => dueTimes[p]).ToList();
        Game.MetaGameInfos.NextTurnDueTime = due.Count == 0 ? DateTime.MaxValue : due.Min();
    }

    public override void HandleMessage(object concreteStreamMessage)
    {
        if (logMessages)
            Db.Log("Reload: " + concreteStreamMessage.GetType().Name);
        switch (concreteStreamMessage)
        {
            case RequestBuyTileMessage m:
                GameLogicController.RequestBuyTile(Game, m.PlayerId, Target, m.TileId, m.PlayerTileStorageIndex, m.TileStorageIndex, m.TileSlotIndex);
                break;
            case RequestCompleteIntegerMessage m:
                GameLogicController.RequestCompleteInteger(Game, m.PlayerId, Target, m.Integer);
                break;
            case RequestCompleteIntegerListMessage m:
                GameLogicController.RequestCompleteIntegerList(Game, m.PlayerId, Target, m.List);
                break;
            case RequestEndTurnMessage m:
                GameLogicController.RequestEndTurn(Game, m.PlayerId, Target);
                break;
            case RequestMapChoiceAndPlaceCastleMessage m:
                GameLogicController.RequestMapChoiceAndPlaceCastle(Game, m.PlayerId, Target, m.OptionalMap, m.CastlefieldId);
                break;
            case RequestPlaceTileMessage m:
                GameLogicController.RequestPlaceTile(Game, m.PlayerId, Target, m.DieIndex, m.PlayerTileStorageIndex, m.TargetFieldId);
                break;
            case RequestSellGoodsMessage m:
                GameLogicController.RequestSellGoods(Game, m.PlayerId, Target, m.DieIndex, m.GoodsStorageIndex);
                break;
            case RequestTakeTileMessage m:
                GameLogicController.RequestTakeTile(Game, m.PlayerId, Target, m.DieIndex, m.TileDepotIndex, m.TileId, m.PlayerTileStorageIndex, m.TileSlotIndex);
                break;
            case RequestTakeWorkerMessage m:
                GameLogicController.RequestTakeWorker(Game, m.PlayerId, Target, m.DieIndex);
                break;
            case NotifyAiTakeOverMessage m:
                GameLogicController.AITakeOver(Game, m.PlayerId, Target);
                break;
            default:
                Db.LogWarning("Reload: no handling for " + concreteStreamMessage.GetType().Name);
                break;
        }
    }
}
