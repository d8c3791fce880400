/*
 * Records a player's map choice together with the castle field chosen, building a
 * RequestMapChoiceAndPlaceCastleSignal for the current game. Execute queues the signal for the
 * server only when the game is not local, resolves the promise immediately and passes the same
 * values to MessageManager for display. The queued signal leaves the client only when
 * RequestEndTurnCommand sends the batch.
 */
using System;
using Assets.Scripts.Commands;

namespace Assets.Scripts.Commands
{
  public class RequestMapChoiceAndPlaceCastleCommand : ICommand
  {
    private ddNet.Logic.BVB.Messages.Signals.RequestMapChoiceAndPlaceCastleSignal signal;
    /// <summary>
    /// Each argument is stored twice, on the command for the display call and on the signal for the
    /// server, so both carry identical values.
    /// </summary>
    public RequestMapChoiceAndPlaceCastleCommand(Guid playerId, bool optionalMap, int castlefieldId)
    {
      this.signal = new ddNet.Logic.BVB.Messages.Signals.RequestMapChoiceAndPlaceCastleSignal();
      this.signal.GameId = GameHolder.Instance.CurrentGameGuid;
      this.PlayerId = playerId;
      this.OptionalMap = optionalMap;
      this.signal.OptionalMap = optionalMap;
      this.CastlefieldId = castlefieldId;
      this.signal.CastlefieldId = castlefieldId;
    }
    private Guid PlayerId { get; set; }
    private bool OptionalMap { get; set; }
    private int CastlefieldId { get; set; }
    public Promises.Promise<Exception> Execute()
    {
      Promises.Deferred<Exception> deferred = new Promises.Deferred<Exception>();
      try
      {
        // A local game sends nothing; the display call alone carries the choice.
        if (!GameHolder.Instance.GetCurrentGameData().IsLocal)
        {
          MessageManager.Instance.QueuedServerMessages.Add(this.signal);
        }
        deferred.Resolve();
        MessageManager.Instance.DisplayRequestMapChoiceAndPlaceCastle(this.PlayerId, this.OptionalMap, this.CastlefieldId);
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
