/*
 * Requests taking a tile from the tile depot with a die and putting it into a slot of the player's
 * tile storage. All five indices plus the tile id go into a RequestTakeTileSignal for the current
 * game. Execute queues that signal for non-local games, resolves immediately and passes the same
 * six values, player id first, to MessageManager for display; the queue is flushed by
 * RequestEndTurnCommand.
 */
using System;
using Assets.Scripts.Commands;

namespace Assets.Scripts.Commands
{
  public class RequestTakeTileCommand : ICommand
  {
    private ddNet.Logic.BVB.Messages.Signals.RequestTakeTileSignal signal;
    /// <summary>
    /// The tile id is sent alongside the depot index, so both the depot position and the tile
    /// itself reach the signal and the display call.
    /// </summary>
    public RequestTakeTileCommand(Guid playerId, int dieIndex, int tileDepotIndex, int tileId, int playerTileStorageIndex, int tileSlotIndex)
    {
      this.signal = new ddNet.Logic.BVB.Messages.Signals.RequestTakeTileSignal();
      // Taken from the current game at construction time, not when Execute runs.
      this.signal.GameId = GameHolder.Instance.CurrentGameGuid;
      this.PlayerId = playerId;
      this.DieIndex = dieIndex;
      this.signal.DieIndex = dieIndex;
      this.TileDepotIndex = tileDepotIndex;
      this.signal.TileDepotIndex = tileDepotIndex;
      this.TileId = tileId;
      this.signal.TileId = tileId;
      this.PlayerTileStorageIndex = playerTileStorageIndex;
      this.signal.PlayerTileStorageIndex = playerTileStorageIndex;
      this.TileSlotIndex = tileSlotIndex;
      this.signal.TileSlotIndex = tileSlotIndex;
    }
    private Guid PlayerId { get; set; }
    private int DieIndex { get; set; }
    private int TileDepotIndex { get; set; }
    private int TileId { get; set; }
    private int PlayerTileStorageIndex { get; set; }
    private int TileSlotIndex { get; set; }
    public Promises.Promise<Exception> Execute()
    {
      Promises.Deferred<Exception> deferred = new Promises.Deferred<Exception>();
      try
      {
        // Local games send no signal; the display call carries the whole action.
        if (!GameHolder.Instance.GetCurrentGameData().IsLocal)
        {
          MessageManager.Instance.QueuedServerMessages.Add(this.signal);
        }
        deferred.Resolve();
        MessageManager.Instance.DisplayRequestTakeTile(this.PlayerId, this.DieIndex, this.TileDepotIndex, this.TileId, this.PlayerTileStorageIndex, this.TileSlotIndex);
      }
      catch (Exception e)
      {
        deferred.Reject(e);
      }
      return deferred.Promise();
    }

    /// <summary>
    /// Returns an empty string; the command builds no text form of its signal.
    /// </summary>
    public string MessageAsString()
    {
      return string.Empty;
    }
  }
}
