using System;
using System.Collections.Generic;
using _DDNetLibs;
using ddNet.BaseLogic.ddNetMessaging.Signals;
using ddNet.BaseLogic.Messaging;
using ddNetMessaging.Signals;
using ddNetMessaging.Signals.Admin;
using Assets._DDNetLibs.Net.SignalRHubs;
using Promises;
using UnityEngine;

/// <summary>
/// The message feed: after Login it asks the server for the messages queued for the account every
/// PollInterval seconds, resolves each by its type name in the messages assembly of the connection
/// and hands it to the listeners registered for that type.
/// </summary>
public class LPManager : zfMonoBehaviourSingleton<LPManager>
{
    public float PollInterval = 0.5f;

    private readonly Dictionary<Type, List<EventHandler<LPMessageEventArgs>>> listeners = new Dictionary<Type, List<EventHandler<LPMessageEventArgs>>>();
    private bool polling;
    private bool pollInFlight;
    private float nextPoll;

    /// <summary>The game the player is in; Guid.Empty while in the menus.</summary>
    public Guid CurrentGameID
    {
        get { return GameHolder.Instance.CurrentGameGuid; }
    }

    /// <summary>Version stamped on games made by this client.</summary>
    public int CurrentBundleVersion
    {
        get { return 1; }
    }

    public void AddListener(Type messageType, EventHandler<LPMessageEventArgs> handler)
    {
        List<EventHandler<LPMessageEventArgs>> list;
        if (!listeners.TryGetValue(messageType, out list)) listeners[messageType] = list = new List<EventHandler<LPMessageEventArgs>>();
        list.Add(handler);
    }

    public void RemoveListener(Type messageType, EventHandler<LPMessageEventArgs> handler)
    {
        List<EventHandler<LPMessageEventArgs>> list;
        if (listeners.TryGetValue(messageType, out list)) list.Remove(handler);
    }

    /// <summary>Signs in (if needed) and starts the feed; resolves with the session.</summary>
    public Promise<string> Login()
    {
        return zfMonoBehaviourSingleton<ddNetIdentityManager>.Instance.RegisterOrLogin().Done((string session) =>
        {
            polling = true;
            nextPoll = 0;
        });
    }

    public void StopPolling()
    {
        polling = false;
    }

    private void Update()
    {
        if (!polling || pollInFlight || Time.unscaledTime < nextPoll || ddNet.BaseLogic.Net.ServerConnection.Token == null) return;
        pollInFlight = true;
        nextPoll = Time.unscaledTime + PollInterval;
        ddNetSignalRHubRunner.Execute<PollReply, EmptySignal>("feed", "Poll", new EmptySignal(), Guid.NewGuid())
            .Done((PollReply reply) =>
            {
                pollInFlight = false;
                zfMonoBehaviourSingleton<ServerTimeHolder>.Instance.Time = reply.ServerTime.ToUniversalTime();
                foreach (var envelope in reply.Messages) Dispatch(envelope);
            })
            .Fail(() => pollInFlight = false);
    }

    private void Dispatch(StreamMessageEnvelope envelope)
    {
        var type = (SRManager.MessagesAssembly ?? typeof(LPManager).Assembly).GetType(envelope.Type);
        if (type == null)
        {
            Db.LogWarning("Unknown message type from server: " + envelope.Type);
            return;
        }
        List<EventHandler<LPMessageEventArgs>> list;
        if (!listeners.TryGetValue(type, out list) || list.Count == 0) return;
        var args = new LPMessageEventArgs(MessageJson.Deserialize(envelope.Json, type), envelope.Priority);
        foreach (var handler in list.ToArray())
        {
            try
            {
                handler(this, args);
            }
            catch (Exception e)
            {
                Db.LogException("Listener for " + type.Name + " failed", e);
            }
        }
    }
}
