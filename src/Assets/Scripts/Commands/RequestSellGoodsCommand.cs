/*
 * Sells goods from the player's storage using a die, by filling a RequestSellGoodsSignal with the
 * die and goods indices and the current game id. When executed, the signal joins MessageManager's
 * server queue unless the game is local, the promise resolves without waiting for any reply, and
 * MessageManager displays the sale for the player. The queued signal is sent only when
 * RequestEndTurnCommand flushes the queue.
 */
using System;
using ddNet.BaseLogic;
using ddNet.Logic.BVB;

namespace Assets.Scripts.Commands
{
  /// <summary>
  /// Command to sell goods at market
  /// </summary>
  public class RequestSellGoodsCommand : ICommand
  {
    /// <summary>
    /// Built once in the constructor and reused; executing the command twice queues the same signal
    /// object twice.
    /// </summary>
    private ddNet.Logic.BVB.Messages.Signals.RequestSellGoodsSignal signal;
    /// <summary>
    /// Creates the command
    /// </summary>
    /// <param name="playerId">Current Player ID</param>
    /// <param name="dieIndex">Index of die on the WorkerDepot</param>
    /// <param name="goodsStorageIndex">Index of goods in player board</param>
    public RequestSellGoodsCommand(Guid playerId, int dieIndex, int goodsStorageIndex)
    {
      this.signal = new ddNet.Logic.BVB.Messages.Signals.RequestSellGoodsSignal();
      this.signal.GameId = GameHolder.Instance.CurrentGameGuid;
      this.PlayerId = playerId;
      this.DieIndex = dieIndex;
      this.signal.DieIndex = dieIndex;
      this.GoodsStorageIndex = goodsStorageIndex;
      this.signal.GoodsStorageIndex = goodsStorageIndex;
    }
    private Guid PlayerId { get; set; }
    private int DieIndex { get; set; }
    private int GoodsStorageIndex { get; set; }
    public Promises.Promise<Exception> Execute()
    {
      Promises.Deferred<Exception> deferred = new Promises.Deferred<Exception>();
      try
      {
        // For a local game nothing is queued, so the sale is shown only through the display call
        // below.
        if (!GameHolder.Instance.GetCurrentGameData().IsLocal)
        {
          MessageManager.Instance.QueuedServerMessages.Add(this.signal);
        }
        // Resolution happens before the display call, so callers chained on the promise are not
        // told if that call later throws.
        deferred.Resolve();
        MessageManager.Instance.DisplayRequestSellGoods(this.PlayerId, this.DieIndex, this.GoodsStorageIndex);
      }
      catch (Exception e)
      {
        deferred.Reject(e);
      }
      return deferred.Promise();
    }
    public string MessageAsString()
    {
      return string.Empty;
    }
  }
}
