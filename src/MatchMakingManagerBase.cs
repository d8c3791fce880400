/*
 * Generic singleton base that listens for four matchmaking stream messages on the LPManager feed.
 * Queue-joined stores the server time as UTC and rechecks the ranked queue. Game-created calls the
 * callback set by SetCallBacks and checks for games where it is the player's turn. Cancel rechecks
 * the queue. Start-game opens the online play view after one second if it is visible, posts a
 * notification and rechecks the queue. Start registers the listeners, OnDisable removes every
 * recorded one, and a later OnEnable registers them again.
 */
using System;
using System.Collections.Generic;
using ddNet.BaseLogic.BaseModel;
using ddNet.Logic.Base.ddNetMessaging;
using UnityEngine;
using SuperStarfighter;

public abstract class MatchMakingManagerBase<T, Q, R> : zfMonoBehaviourSingleton<MatchMakingManagerBase<T, Q, R>> where T : IBaseGame<T, Q, R> where Q : IBasePlayer<Q, R> where R : IGameStatistics
{
    /// <summary>
    /// This callback is invoked without a null check when a game-created message arrives, so
    /// SetCallBacks must be called before then.
    /// </summary>
    protected Action<ddNetMessageBase> gameFoundCallbackAction = null;
    protected Action<Guid> gameCancelCallbackAction = null;

    // Use this for initialization
    void Start()
    {
        RegisterStreamListeners();
    }

    /// <summary>
    /// The flag starts true because OnEnable runs before Start on the first enable; otherwise the
    /// listeners would be registered twice.
    /// </summary>
    private bool listenersInitialized = true;

    void OnEnable()
    {
        if (listenersInitialized == false)
        {
            RegisterStreamListeners();
            listenersInitialized = true;
        }
    }

    /// <summary>The listeners registered with the message feed, removed again on disable.</summary>
    private readonly List<KeyValuePair<Type, EventHandler<LPMessageEventArgs>>> listeners = new List<KeyValuePair<Type, EventHandler<LPMessageEventArgs>>>();

    void OnDisable()
    {
        // The listeners are removed, so the next enable registers the one set again.
        if (LPManager.Instance != null)
            foreach (var listener in listeners) LPManager.Instance.RemoveListener(listener.Key, listener.Value);
        // Clearing the list means it only ever holds the handlers registered now.
        listeners.Clear();
        listenersInitialized = false;
    }

    /// <summary>
    /// The exact delegate is stored because each lambda is a new object, and removal needs the same
    /// reference.
    /// </summary>
    private void AddListener(Type messageType, EventHandler<LPMessageEventArgs> handler)
    {
        listeners.Add(new KeyValuePair<Type, EventHandler<LPMessageEventArgs>>(messageType, handler));
        LPManager.Instance.AddListener(messageType, handler);
    }

    public void JoinMatchMakingQueue()
    {
        // Asks for exactly one game.
        MessageManager.GameHub.JoinQueue(new ddNet.BaseLogic.ddNetMessaging.Signals.Matchmaking.JoinQueueSignal()
        {
            GameRequestCount = 1
        });
    }

    public abstract void InvitePlayerForGame(string playerid);

    public void SetCallBacks(Action<ddNetMessageBase> callbackActionGameCreated, Action<Guid> cancelCallback)
    {
        gameFoundCallbackAction = callbackActionGameCreated;
        gameCancelCallbackAction = cancelCallback;
    }

    protected void RegisterStreamListeners()
    {
        AddListener(typeof(ddNet.BaseLogic.ddNetMessaging.MatchMakingQueueJoinedStreamMessage),
            (sender, msg) =>
            {
                var msgDevolved = msg.Message as ddNet.BaseLogic.ddNetMessaging.MatchMakingQueueJoinedStreamMessage;
                ServerTimeHolder.Instance.Time = msgDevolved.ServerTime.ToUniversalTime();
                _DDNetSharedScripts.Helpers.NetHelpers.CheckIfUserIsInRankedQueue(
                    SuperStarfighter.ddNetIdentityManager._.GamePrefix
                );
            }
        );

        AddListener(typeof(ddNet.BaseLogic.ddNetMessaging.MatchMakedGameCreatedStreamMessage),
            (sender, msg) =>
            {
                var msgDevolved =
                    msg.Message as ddNet.BaseLogic.ddNetMessaging.MatchMakedGameCreatedStreamMessage;

                gameFoundCallbackAction(msgDevolved);

                _DDNetSharedScripts.Helpers.NetHelpers.CheckForOpenGamesWhereItIsMyTurn();
            }
        );

        AddListener(typeof(ddNet.BaseLogic.ddNetMessaging.MatchMaking.MatchmakingCanceledStreamMessage),
            (sender, msg) =>
            {
                _DDNetSharedScripts.Helpers.NetHelpers.CheckIfUserIsInRankedQueue(
                    SuperStarfighter.ddNetIdentityManager._.GamePrefix
                );
            }
        );

        AddListener(typeof(ddNet.BaseLogic.ddNetMessaging.MatchMaking.StartGameStreamMessage),
            (sender, msg) =>
            {
                var message = (ddNet.BaseLogic.ddNetMessaging.MatchMaking.StartGameStreamMessage) msg.Message;

                // Init starts only while the online play view's CanvasGroup is visible, one second
                // later, as a coroutine on this object.
                if (OnlinePlayManagerBase<T, Q, R>.Instance.gameObject.GetComponent<CanvasGroup>().alpha > 0)
                {
                    Run.After(1f, () => { StartCoroutine(OnlinePlayManagerBase<T, Q, R>.Instance.Init(message.GameId)); });
                }

                // Clicking the notification opens the started game through the menu's running-game
                // handler.
                NotificationsManager._.NewNotification("New Game started!", () =>
                {
                    MenuScreenManagerBase<T, Q, R>.Instance.RunningClicked(message.GameId);
                });

                // The queue recheck is also delayed one second, like the Init call above.
                Run.After(1f, () =>
                {
                    _DDNetSharedScripts.Helpers.NetHelpers.CheckIfUserIsInRankedQueue(
                        SuperStarfighter.ddNetIdentityManager._.GamePrefix
                    );
                });
            }
        );
    }
}
