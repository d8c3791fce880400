/*
 * Wraps a request to complete an integer in a signal for the current game and, when run, queues
 * that signal for the server unless the game is local, then reports the request to MessageManager
 * for display. The signal stays in QueuedServerMessages until RequestEndTurnCommand copies that
 * queue into its EndTurnSignal and clears it.
 */
using System;



namespace Assets.Scripts.Commands
{
  public class RequestCompleteIntegerCommand : ICommand
  {
    private ddNet.Logic.BVB.Messages.Signals.RequestCompleteIntegerSignal signal;
    public RequestCompleteIntegerCommand(Guid playerId, int integer)
    {
      this.signal = new ddNet.Logic.BVB.Messages.Signals.RequestCompleteIntegerSignal();
      // The game id is read here, at construction, so a command executed after the current game
      // changes still carries the earlier game's id.
      this.signal.GameId = GameHolder.Instance.CurrentGameGuid;
      this.PlayerId = playerId;
      this.Integer = integer;
      this.signal.Integer = integer;
    }
    private Guid PlayerId { get; set; }
    private int Integer { get; set; }
    public Promises.Promise<Exception> Execute()
    {
      Promises.Deferred<Exception> deferred = new Promises.Deferred<Exception>();
      try
      {
        if (!GameHolder.Instance.GetCurrentGameData().IsLocal)
        {
          MessageManager.Instance.QueuedServerMessages.Add(this.signal);
        }
        // Resolving does not wait for any server reply, because queued signals are only sent later
        // with the end-turn request.
        deferred.Resolve();
        MessageManager.Instance.DisplayRequestCompleteInteger(this.PlayerId, this.Integer);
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
