/*
 * Requests taking a worker with the die at the given index. The constructor wraps the die index in
 * a RequestTakeWorkerSignal for the current game; Execute queues it for the server unless the game
 * is local, resolves at once and has MessageManager display the request. The queued signal is sent
 * later with the end-turn batch.
 */
using System;
using Assets.Scripts.Commands;

namespace Assets.Scripts.Commands
{
  public class RequestTakeWorkerCommand : ICommand
  {
    private ddNet.Logic.BVB.Messages.Signals.RequestTakeWorkerSignal signal;
    /// <summary>
    /// The die index is not checked here and goes unchanged into both the signal and the display
    /// call.
    /// </summary>
    public RequestTakeWorkerCommand(Guid playerId, int dieIndex)
    {
      this.signal = new ddNet.Logic.BVB.Messages.Signals.RequestTakeWorkerSignal();
      this.signal.GameId = GameHolder.Instance.CurrentGameGuid;
      this.PlayerId = playerId;
      this.DieIndex = dieIndex;
      this.signal.DieIndex = dieIndex;
    }
    private Guid PlayerId { get; set; }
    private int DieIndex { get; set; }
    public Promises.Promise<Exception> Execute()
    {
      Promises.Deferred<Exception> deferred = new Promises.Deferred<Exception>();
      try
      {
        // Only remote games queue the signal; local ones rely only on the display call.
        if (!GameHolder.Instance.GetCurrentGameData().IsLocal)
        {
          MessageManager.Instance.QueuedServerMessages.Add(this.signal);
        }
        deferred.Resolve();
        MessageManager.Instance.DisplayRequestTakeWorker(this.PlayerId, this.DieIndex);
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
