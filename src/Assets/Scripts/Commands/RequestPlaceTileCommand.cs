/*
 * Requests placing a tile from the player's tile storage onto a target field using a die. The
 * constructor copies the die index, storage index and target field id into a
 * RequestPlaceTileSignal tagged with the current game. Execute adds that signal to the shared
 * server queue for non-local games, resolves without waiting and forwards the same indices to
 * MessageManager for display.
 */
using System;
using Assets.Scripts.Commands;

namespace Assets.Scripts.Commands
{
  public class RequestPlaceTileCommand : ICommand
  {
    private ddNet.Logic.BVB.Messages.Signals.RequestPlaceTileSignal signal;
    /// <summary>
    /// No argument is checked here; whatever indices are passed go unchanged into both the signal
    /// and the display call.
    /// </summary>
    public RequestPlaceTileCommand(Guid playerId, int dieIndex, int playerTileStorageIndex, int targetFieldId)
    {
      this.signal = new ddNet.Logic.BVB.Messages.Signals.RequestPlaceTileSignal();
      this.signal.GameId = GameHolder.Instance.CurrentGameGuid;
      this.PlayerId = playerId;
      this.DieIndex = dieIndex;
      this.signal.DieIndex = dieIndex;
      this.PlayerTileStorageIndex = playerTileStorageIndex;
      this.signal.PlayerTileStorageIndex = playerTileStorageIndex;
      this.TargetFieldId = targetFieldId;
      this.signal.TargetFieldId = targetFieldId;
    }
    private Guid PlayerId { get; set; }
    private int DieIndex { get; set; }
    private int PlayerTileStorageIndex { get; set; }
    private int TargetFieldId { get; set; }
    public Promises.Promise<Exception> Execute()
    {
      Promises.Deferred<Exception> deferred = new Promises.Deferred<Exception>();
      try
      {
        // The signal is only queued here, not sent; RequestEndTurnCommand sends the whole queue
        // later.
        if (!GameHolder.Instance.GetCurrentGameData().IsLocal)
        {
          MessageManager.Instance.QueuedServerMessages.Add(this.signal);
        }
        deferred.Resolve();
        // An exception thrown by the display call is caught below and passed to Reject after the
        // promise was already resolved.
        MessageManager.Instance.DisplayRequestPlaceTile(this.PlayerId, this.DieIndex, this.PlayerTileStorageIndex, this.TargetFieldId);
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
