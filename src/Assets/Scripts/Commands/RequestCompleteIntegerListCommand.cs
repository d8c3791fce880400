/*
 * Carries a player's chosen list of integers to the game in a RequestCompleteIntegerListSignal. On
 * Execute the signal is added to MessageManager's server queue for non-local games, the promise
 * resolves at once, and MessageManager is asked to display the request for the player.
 * RequestEndTurnCommand later sends the queued signals as one batch.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Commands;

namespace Assets.Scripts.Commands
{
  public class RequestCompleteIntegerListCommand : ICommand
  {
    private ddNet.Logic.BVB.Messages.Signals.RequestCompleteIntegerListSignal signal;
    public RequestCompleteIntegerListCommand(Guid playerId, List<int> list)
    {
      this.signal = new ddNet.Logic.BVB.Messages.Signals.RequestCompleteIntegerListSignal();
      this.signal.GameId = GameHolder.Instance.CurrentGameGuid;
      this.PlayerId = playerId;
      this.List = list;
      // The command and the signal hold the same List instance, so any change the caller makes to
      // the list before the batch is sent shows up in both.
      this.signal.List = list;
    }
    private Guid PlayerId { get; set; }
    private List<int> List { get; set; }
    public Promises.Promise<Exception> Execute()
    {
      Promises.Deferred<Exception> deferred = new Promises.Deferred<Exception>();
      try
      {
        // Local games skip the queue entirely and rely only on the display call below.
        if (!GameHolder.Instance.GetCurrentGameData().IsLocal)
        {
          MessageManager.Instance.QueuedServerMessages.Add(this.signal);
        }
        deferred.Resolve();
        MessageManager.Instance.DisplayRequestCompleteIntegerList(this.PlayerId, this.List);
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
