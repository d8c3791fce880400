/*
 * Ends the player's turn. For a remote game it gathers every signal other commands have queued
 * into one EndTurnSignal, clears the queue and sends the batch through GameHub, settling the
 * returned promise from the hub's reply. For a local game it resolves at once; in both cases
 * MessageManager then displays the end-turn request.
 */
using System;
using System.Collections.Generic;
using ddNet.BaseLogic;
using ddNet.BaseLogic.ddNetMessaging.Signals;
using ddNet.Logic.BVB;
using ddNet.Logic.BVB.Model;
using ddNet.Logic.BVB.Messages.Signals;

namespace Assets.Scripts.Commands
{
  public class RequestEndTurnCommand : ICommand
  {
    private EndTurnSignal signal;
    public RequestEndTurnCommand(Guid playerId)
    {
      // This signal is only used for local games; remote games replace it in Execute so the batch
      // reflects the queue at that moment.
      this.signal = new EndTurnSignal();
      this.signal.GameId = GameHolder.Instance.CurrentGameGuid;
      PlayerId = playerId;
    }
    private Guid PlayerId { get; set; }
    public Promises.Promise<Exception> Execute()
    {
      Promises.Deferred<Exception> deferred = new Promises.Deferred<Exception>();
      try
      {
        if (!GameHolder.Instance.GetCurrentGameData().IsLocal)
        {
          // The queued signals are copied into a new list, so clearing the shared queue next does
          // not empty the batch being sent.
          this.signal = new EndTurnSignal()
          {
            GameId = GameHolder.Instance.CurrentGameGuid,
            Signals = new List<IddNetSignal>(MessageManager.Instance.QueuedServerMessages)
          };

          // Clearing after the copy keeps these signals from being sent again with the next
          // end-turn request.
          MessageManager.Instance.QueuedServerMessages.Clear();

          // Unlike the other request commands, this promise settles only when the hub call
          // succeeds or fails; a failure rejects without an exception.
          MessageManager.GameHub.RequestEndTurn(this.signal)
            .Done(() => { deferred.Resolve(); })
            .Fail(() => { deferred.Reject(); });
        }
        else
        {

          deferred.Resolve();
        }
        // The display call runs right away, without waiting for the hub's reply.
        MessageManager.Instance.DisplayRequestEndTurn(this.PlayerId);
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
