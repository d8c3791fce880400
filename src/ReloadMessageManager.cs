using System;
using System.Collections.Generic;
using System.Linq;
using _DDNetLibs;
using Assets._DDNetSharedScripts.MessageManagerNamespace;
using ddNet.Logic.Base;
using ddNet.Logic.BVB.Controller;
using ddNet.Logic.BVB.Messaging.Responses;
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
        var move = concreteStreamMessage as GameMessageBase;
        if (move != null)
            MessageApplier.Apply(Game, move, Target);
        else
            Db.LogWarning("Reload: no handling for " + concreteStreamMessage.GetType().Name);
    }
}
