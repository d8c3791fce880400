/*
 * Builds and maintains a scroll list of running-game entries from three sources: a batched stream
 * of online games that arrives off the main thread, the lists handed to Fill, and game files read
 * from disk. AddSerializedGame runs on the thread pool and only queues games into three concurrent
 * queues, keyed by a stream id and by per-category counts announced with each message. Update, on
 * the main thread, drains those queues one entry per frame in the order unseen-ended, my-turn,
 * other-turn, and retires the stream id once all three are empty. GetOnlineGames resets that
 * shared state, logs in and then starts a new request. With controller input, each add or rebuild
 * rewires ControllerSelectable links so the replay toggle and reload button lead to the first
 * entry and the entries chain to one another.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using _DDNetLibs;
using _DDNetSharedScripts.Helpers;
using Assets._DDNetSharedScripts;
using Assets._DDNetSharedScripts.BaseInterfaces;
using ddNet.BaseLogic.BaseModel;
using ddNet.BaseLogic.ddNetMessaging;
using ddNet.BaseLogic.ddNetMessaging.Messages;
using ddNet.BaseLogic.Helpers;
using UnityEngine;
using UnityEngine.UI;
using Promises;

public abstract partial class OnlinePlayManagerBase<T, Q, R> : zfMonoBehaviourSingleton<OnlinePlayManagerBase<T, Q, R>>, IOnlinePlayManagerBase
    where T : IBaseGame<T, Q, R> where Q : IBasePlayer<Q, R> where R : IGameStatistics
{
    /// <summary>
    /// Games keyed by Guid; Init refits every value here, and Clear leaves this dictionary
    /// untouched.
    /// </summary>
    protected Dictionary<Guid, T> allgames = new Dictionary<Guid, T>();
    /// <summary>
    /// Emptied by Clear.
    /// </summary>
    private List<T> games = new List<T>();
    public GameObject RunningGamePrefab;
    public Transform RunningGamesContent;
    public ScrollRect RunningGamesRect;
    /// <summary>
    /// Ids of streams that were finished or replaced, sized 10; AddSerializedGame drops any message
    /// carrying one of them, so late batches from an earlier request never reach the queues.
    /// </summary>
    private LogRingBuffer<Guid> oldStreamIds = new LogRingBuffer<Guid>(10);

    public Toggle ReplayToggle;
    public Button ReloadOnlineGamesButton;
    
    public GameObject LoadingWheel;

    /// <summary>
    /// Id of the stream being filled; Guid.Empty means none, which both stops Update from draining
    /// and lets the next stream's first message claim the slot.
    /// </summary>
    private Guid cgnGuid = Guid.Empty;
    /// <summary>
    /// Announced number of my-turn games not yet added; it is lowered on each dequeue, so once all
    /// of them have arrived it equals the queue length.
    /// </summary>
    private int cgnMyTurnCount;

    private ConcurrentQueue<T> gamesMyTurnToAdd = new ConcurrentQueue<T>();
    private int cgnOtherTurnCount;

    private ConcurrentQueue<T> gamesOtherTurnToAdd = new ConcurrentQueue<T>();
    private int cgnUnseenEndedCount;

    private ConcurrentQueue<T> gamesUnseenEndedToAdd = new ConcurrentQueue<T>();
    /// <summary>
    /// Which queue Update drains next; it returns to UnseenEndedGame when a stream completes.
    /// </summary>
    private NotifyGameType cgnFillPhase = NotifyGameType.UnseenEndedGame;

    protected OnlinePlayManagerBase()
    {
    }

    /// <summary>
    /// Draining waits per category until the queue holds the full announced count. Example: 0
    /// unseen, 2 my-turn, 1 other-turn announced; the unseen phase sees 0 == 0 and moves on,
    /// my-turn waits for 2 queued games, adds one per frame (2→1→0), then other-turn adds its
    /// single game and the stream is retired.
    /// </summary>
    protected void Update()
    {
        if (cgnGuid != Guid.Empty)
        {
            switch (cgnFillPhase)
            {
                case NotifyGameType.UnseenEndedGame:
                    T g;
                    if (cgnUnseenEndedCount == gamesUnseenEndedToAdd.Count)
                    {
                        if (gamesUnseenEndedToAdd.TryDequeue(out g))
                        {
                            AddGame(g, Guid.Empty);
                            cgnUnseenEndedCount--;
                        }
                        // Checked outside the dequeue so a category announced with zero games (0
                        // == 0, nothing to dequeue) is passed over in the same frame.
                        if (gamesUnseenEndedToAdd.Count == 0) cgnFillPhase = NotifyGameType.MyTurnGame;
                    }
                    break;
                case NotifyGameType.MyTurnGame:
                    if (cgnMyTurnCount == gamesMyTurnToAdd.Count)
                    {
                        if (gamesMyTurnToAdd.TryDequeue(out g))
                        {
                            AddGame(g, Guid.Empty);
                            cgnMyTurnCount--;
                        }
                        if (gamesMyTurnToAdd.Count == 0) cgnFillPhase = NotifyGameType.OtherTurnGame;
                    }
                    break;
                case NotifyGameType.OtherTurnGame:
                    if (cgnOtherTurnCount == gamesOtherTurnToAdd.Count)
                    {
                        if (gamesOtherTurnToAdd.TryDequeue(out g))
                        {
                            AddGame(g, Guid.Empty);
                            cgnOtherTurnCount--;
                        }
                        if (gamesOtherTurnToAdd.Count == 0)
                        {
                            // Retiring the id and clearing cgnGuid lets the next stream's first
                            // message set fresh counts.
                            oldStreamIds.Enqueue(cgnGuid);
                            cgnFillPhase = NotifyGameType.UnseenEndedGame;
                            if (LoadingWheel != null)
                                LoadingWheel.SetActive(false);
                            cgnGuid = Guid.Empty;
                        }
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            // Runs every frame while a stream is active, so the toggle and reload button keep
            // pointing at whatever entry is first after each addition.
            if (InputTypeHelper.Controller)
                if (RunningGamesContent.childCount > 0)
                {
                    var game = RunningGamesContent.GetChild(0);
                    if (game.GetComponent<Selectable>())
                    {
                        var tgl = ReplayToggle.GetComponent<ControllerSelectable>();
                        var gam = game.GetComponent<ControllerSelectable>();
                        var right = game.GetComponent<ControllerSelectable>();
                        // The toggle gets the first entry in its first and third slots; the reload
                        // button below uses the first and fourth, the same slots Clear later
                        // removes.
                        tgl.ReplaceNavigation(gam, null, right, null);

                        var rgao = ReloadOnlineGamesButton.GetComponent<ControllerSelectable>();
                        right = game.GetComponent<ControllerSelectable>();
                        gam = game.GetComponent<ControllerSelectable>();
                        rgao.ReplaceNavigation(right, null, null, gam);
                    }
                }
        }
    }

    public abstract void MyGamesAPICall(Guid focusid);

    /// <summary>
    /// Refits every stored game, yielding one frame after each.
    /// </summary>
    public IEnumerator Init(Guid focusid)
    {
        foreach (var game in allgames.Values)
        {
            RefitGame(game);
            yield return null;
        }
    }

    public void ToggleReplayToggle()
    {
        ReplayToggle.isOn = !ReplayToggle.isOn;
    }

    /// <summary>
    /// Stores 1 or 0 under "WatchReplay".
    /// </summary>
    public void ToggleReplay(bool value)
    {
        if (value)
            PPrefs.SetInt("WatchReplay", 1);
        else
            PPrefs.SetInt("WatchReplay", 0);
    }

    /// <summary>
    /// Does nothing without controller input. An out-of-range index falls back to the first entry:
    /// index 5 with three entries focuses child 0; with no entries the reload button gets focus.
    /// </summary>
    public void SelectGame(int index, bool onlyIfNoneSelected = false, bool updateLinks = true)
    {
        if (!InputTypeHelper.Controller)
            return;
        if (onlyIfNoneSelected)
            if (zfMonoBehaviourSingleton<InputTypeHelper>.Instance.GetCurrentSelectedGameObject() != null)
                return;

        if (RunningGamesContent.childCount == 0)
            zfMonoBehaviourSingleton<FocusManager>.Instance.RequestFocus(ReloadOnlineGamesButton.gameObject);
        else
        if (index >= 0 && index < RunningGamesContent.childCount)
            zfMonoBehaviourSingleton<FocusManager>.Instance.RequestFocus(RunningGamesContent.GetChild(index).gameObject);
        else
            zfMonoBehaviourSingleton<FocusManager>.Instance.RequestFocus(RunningGamesContent.GetChild(0).gameObject);
        if(updateLinks)
            UpdateNavigation();
    }

    /// <summary>
    /// Starts a fresh stream request: the current stream id is retired first, so messages still
    /// arriving for it are ignored rather than mixed into the new list.
    /// </summary>
    public void GetOnlineGames(Guid focusid)
    {
        if (cgnGuid != Guid.Empty) oldStreamIds.Enqueue(cgnGuid);
        cgnGuid = Guid.Empty;
        cgnMyTurnCount = 0;
        cgnOtherTurnCount = 0;
        cgnUnseenEndedCount = 0;
        cgnFillPhase = NotifyGameType.UnseenEndedGame;
        // The queues, counts and phase are reset before the new request is made, so the first
        // message of the new stream starts from empty.
        gamesUnseenEndedToAdd.Clear();
        gamesMyTurnToAdd.Clear();
        gamesOtherTurnToAdd.Clear();
        // Cancelling either login step hides the blocker and logs the profile out.
        zfMonoBehaviourSingleton<LoadingBlockerManager>.Instance.ShowBlock(I2.Loc.ScriptLocalization.Get("Login"), "Cancel", () =>
        {
            zfMonoBehaviourSingleton<LoadingBlockerManager>.Instance.HideBlock();
            zfMonoBehaviourSingleton<ProfileManagerBase>._.LogoutClicked();
        });
        zfMonoBehaviourSingleton<ddNetIdentityManager>.Instance.RegisterOrLogin().Done(() =>
        {
            zfMonoBehaviourSingleton<LoadingBlockerManager>.Instance.ShowBlock(I2.Loc.ScriptLocalization.Get("Login"), "Cancel", () =>
            {
                zfMonoBehaviourSingleton<LoadingBlockerManager>.Instance.HideBlock();
                zfMonoBehaviourSingleton<ProfileManagerBase>._.LogoutClicked();
            });
            // Identity registration or login must succeed before LPManager login runs; only after
            // both are the games requested.
            zfMonoBehaviourSingleton<LPManager>._.Login().Done(s2 =>
            {
                zfMonoBehaviourSingleton<LoadingBlockerManager>.Instance.ShowBlock(I2.Loc.ScriptLocalization.Get("Loading running games"), I2.Loc.ScriptLocalization.Get("Cancel"), () =>
                {
                    zfMonoBehaviourSingleton<ddNetIdentityManager>.Instance.Logout();
                    zfMonoBehaviourSingleton<MenuScreenManagerBase<T, Q, R>>.Instance.PlayClicked();
                });

                if (LoadingWheel != null)
                    LoadingWheel.SetActive(true);
                // The loading wheel is shown before the request; Update or AddSerializedGame hides
                // it once the stream completes or announces nothing.
                MyGamesAPICall(focusid);
                NetHelpers.CheckForOpenGamesWhereItIsMyTurn();
            }).Fail(s1 =>
            {
                zfMonoBehaviourSingleton<ddNetIdentityManager>.Instance.Logout();
                zfMonoBehaviourSingleton<MenuScreenManagerBase<T , Q, R>>.Instance.PlayClicked();
            });
        });
    }

    /// <summary>
    /// Set while a reload is in progress; cleared 2 seconds later.
    /// </summary>
    private bool getOnlineBlock;

    /// <summary>
    /// Handler for the reload button: plays a click, quits if there is no network, and ignores
    /// repeat presses within 2 seconds of the last accepted one.
    /// </summary>
    public void GetOnlineGames()
    {
        zfMonoBehaviourSingleton<SoundManager>.Instance.Play("Click");

        if (!zfMonoBehaviourSingleton<MenuScreenManagerBase<T, Q, R>>.Instance.CheckNetworkConnection())
        {
            return;
        }
        if (!getOnlineBlock)
        {
            getOnlineBlock = true;
            GetOnlineGames(Guid.Empty);
            Run.After(2f, () => getOnlineBlock = false);
        }
    }

    /// <summary>
    /// Entries are added in this order: online games, invitations, offline games, AI games, games
    /// saved on this device. One entry is added per frame so a long list does not stall a single
    /// frame.
    /// </summary>
    public IEnumerator Fill(List<T> onlinegames, List<T> offlinegames, List<T> aigames, List<NotifyCustomTwoPlayerGameCreated> invitenotifications, Guid focusguid)
    {
        // Clear removes every existing entry, so Fill always rebuilds the list from nothing.
        Clear();

        foreach (var game in onlinegames)
        {
            AddGame(game, focusguid);
            yield return null;
        }
        foreach (var invitenotification in invitenotifications)
        {
            AddNotification(invitenotification);

            yield return null;
        }
        foreach (var game in offlinegames)
        {
            AddGame(game, focusguid);
            yield return null;
        }
        foreach (var game in aigames)
        {
            AddGame(game, focusguid);
            yield return null;
        }
        // Disk games are read last, through ReadAllGames, still one file per frame.
        yield return ReadAllGames();

        // In ScrollRect normalized coordinates (1, 1) is the right and top edge; it is set 0.1
        // seconds later.
        Run.After(0.1f, () => RunningGamesRect.normalizedPosition = new Vector2(1, 1));
        if (InputTypeHelper.Controller)
        {
            if (RunningGamesContent.childCount > 0)
            {
                var game = RunningGamesContent.GetChild(0);
                if (game.GetComponent<ControllerSelectable>())
                {
                    var tgl = ReplayToggle.GetComponent<ControllerSelectable>();
                    var gam = game.GetComponent<ControllerSelectable>();
                    var right = game.GetComponent<ControllerSelectable>();
                    tgl.ReplaceNavigation(gam, null, right, null);

                    var rgao = ReloadOnlineGamesButton.GetComponent<ControllerSelectable>();
                    right = game.GetComponent<ControllerSelectable>();
                    gam = game.GetComponent<ControllerSelectable>();
                    rgao.ReplaceNavigation(right, null, null, gam);
                }
            }

            // Focus is moved only when the running-games tab is the one showing.
            if (zfMonoBehaviourSingleton<MenuScreenManagerBase<T, Q, R>>.Instance.Tab == MenuScreenManagerBase<T, Q, R>.MenuTab.RunningGames)
                UpdateSelectedGameObject();
        }
    }

    /// <summary>
    /// Creates one entry for a game invitation and appends it to the list, linking it into
    /// controller navigation.
    /// </summary>
    private void AddNotification(NotifyCustomTwoPlayerGameCreated invitenotification)
    {
        var gameObject = Instantiate(RunningGamePrefab);
        var co = gameObject.GetComponent<RunningGameBase<T, Q, R>>();

        co.Init(invitenotification);
        if (InputTypeHelper.Controller)
        {
            // The new entry is not yet parented, so childCount still excludes it and the last
            // child is the entry before it.
            if (RunningGamesContent.childCount > 0)
            {
                var game = RunningGamesContent.GetChild(RunningGamesContent.childCount - 1);
                if (co.GetComponent<ControllerSelectable>() && game.GetComponent<ControllerSelectable>())
                {
                    // Two-way link: the previous entry's second slot points to the new one, and
                    // the new one's first slot points back.
                    game.GetComponent<ControllerSelectable>().ReplaceNavigation(null, co.GetComponent<ControllerSelectable>(), null, null);
                    co.GetComponent<ControllerSelectable>().ReplaceNavigation(game.GetComponent<ControllerSelectable>(), null, null, null);
                }
            }
            else
            {
                if (co.GetComponent<ControllerSelectable>())
                {
                    var tgl = ReplayToggle.GetComponent<ControllerSelectable>();
                    var gam = co.GetComponent<ControllerSelectable>();
                    var right = co.GetComponent<ControllerSelectable>();
                    tgl.ReplaceNavigation(gam, null, right, null);

                    var rgao = ReloadOnlineGamesButton.GetComponent<ControllerSelectable>();
                    right = co.GetComponent<ControllerSelectable>();
                    gam = co.GetComponent<ControllerSelectable>();
                    rgao.ReplaceNavigation(right, null, null, gam);
                }
            }

            // Every entry's third and fourth slots lead out to the toggle and the reload button.
            if (co.GetComponent<ControllerSelectable>())
            {
                var cot = co.GetComponent<ControllerSelectable>();
                var tgl = ReplayToggle.GetComponent<ControllerSelectable>();
                var rgao = ReloadOnlineGamesButton.GetComponent<ControllerSelectable>();
                cot.ReplaceNavigation(null, null, tgl, rgao);
            }
        }

        // Parenting comes after the navigation wiring above; scale and local position are then
        // reset to identity and zero.
        gameObject.transform.SetParent(RunningGamesContent);
        gameObject.transform.localScale = new Vector3(1, 1, 1);
        gameObject.transform.localPosition = new Vector3();
        // Scrolls to (0, 0), the left and bottom edge, 0.1 seconds later.
        Run.After(0.1f, () => RunningGamesRect.normalizedPosition = new Vector2(0, 0));
    }

    /// <summary>
    /// Loads each file under "/games" one per frame; LoadGameFromDisk can add a file name to
    /// todelete.
    /// </summary>
    private IEnumerator ReadAllGames()
    {
        var files = UnifiedIO.Directory.EnumerateFiles("/games");
        var todelete = new List<string>();
        foreach (var gf in files)
        {
            Db.Log("File: " + gf);
            var ser = UnifiedIO.File.ReadText("/games/" + gf);
            LoadGameFromDisk(ser, todelete, gf);
            yield return null;
        }

        // Deletion waits until the listing has been walked, so no file is removed during
        // enumeration. The delete path is built from Application.persistentDataPath, unlike the
        // read path.
        foreach (var file in todelete)
        {
            string newPath = Application.persistentDataPath + "/games/";

            UnifiedIO.File.Delete(newPath + file);
        }
    }

    protected abstract void RefitGame(T g);

    /// <summary>
    /// Removes all list entries and the toggle and reload links into the list; the online-stream
    /// queues are not touched.
    /// </summary>
    public void Clear()
    {
        games.Clear();
        var rmts = new List<GameObject>();
        // Children are copied into a list first because despawning changes the transform's
        // children during the loop.
        foreach (Transform child in RunningGamesContent)
        {
            rmts.Add(child.gameObject);
        }
        foreach (var rmt in rmts)
        {
            TrashMan.despawn(rmt);
        }
        if (InputTypeHelper.Controller)
        {
            // The true flags match the slots set by ReplaceNavigation: first and third for the
            // toggle, first and fourth for the reload button.
            ReplayToggle.GetComponent<ControllerSelectable>().RemoveNavigation(true, false, true, false);
            ReloadOnlineGamesButton.GetComponent<ControllerSelectable>().RemoveNavigation(true, false, false, true);
        }
    }

    /// <summary>
    /// Rebuilds controller navigation for every entry in child order. Entry i clears its own links
    /// before linking to i-1; entry i-1 was cleared in the previous pass, so its forward link to i
    /// survives.
    /// </summary>
    public void UpdateNavigation()
    {
        if (InputTypeHelper.Controller)
        {
            for (var i = 0; i < RunningGamesContent.childCount; i++)
            {
                var game = RunningGamesContent.GetChild(i).GetComponent<RunningGameBase<T, Q, R>>();
                game.GetComponent<ControllerSelectable>().RemoveNavigation();
                if (i > 0)
                {
                    var gamePrevious = RunningGamesContent.GetChild(i - 1);
                    if (game.GetComponent<ControllerSelectable>() && gamePrevious.GetComponent<ControllerSelectable>())
                    {
                        gamePrevious.GetComponent<ControllerSelectable>().ReplaceNavigation(null, game.GetComponent<ControllerSelectable>(), null, null);
                        game.GetComponent<ControllerSelectable>().ReplaceNavigation(gamePrevious.GetComponent<ControllerSelectable>(), null, null, null);
                    }
                }
                else
                {
                    if (game.GetComponent<ControllerSelectable>())
                    {
                        var tgl = ReplayToggle.GetComponent<ControllerSelectable>();
                        var gam = game.GetComponent<ControllerSelectable>();
                        var right = game.GetComponent<ControllerSelectable>();
                        tgl.ReplaceNavigation(gam, null, right, null);

                        var rgao = ReloadOnlineGamesButton.GetComponent<ControllerSelectable>();
                        right = game.GetComponent<ControllerSelectable>();
                        gam = game.GetComponent<ControllerSelectable>();
                        rgao.ReplaceNavigation(right, null, null, gam);
                    }
                }
                if (game.GetComponent<ControllerSelectable>())
                {
                    var gam = game.GetComponent<ControllerSelectable>();
                    var tgl = ReplayToggle.GetComponent<ControllerSelectable>();
                    var rgao = ReloadOnlineGamesButton.GetComponent<ControllerSelectable>();
                    gam.ReplaceNavigation(null, null, tgl, rgao);
                }
            }
            // Repeats the first-entry wiring of the toggle and reload button after the loop.
            if (RunningGamesContent.childCount > 0)
            {
                var game = RunningGamesContent.GetChild(0);
                if (game.GetComponent<ControllerSelectable>())
                {
                    var tgl = ReplayToggle.GetComponent<ControllerSelectable>();
                    var gam = game.GetComponent<ControllerSelectable>();
                    var right = game.GetComponent<ControllerSelectable>();
                    tgl.ReplaceNavigation(gam, null, right, null);

                    var rgao = ReloadOnlineGamesButton.GetComponent<ControllerSelectable>();
                    right = game.GetComponent<ControllerSelectable>();
                    gam = game.GetComponent<ControllerSelectable>();
                    rgao.ReplaceNavigation(right, null, null, gam);
                }
            }
        }
    }

    /// <summary>
    /// Scrolls to the right and top edge, the same position Fill ends on.
    /// </summary>
    public void GoToLastGame()
    {
        RunningGamesRect.normalizedPosition = new Vector2(1, 1);
    }

    /// <summary>
    /// Zero hides the running-games counter text; any other value shows it with the number.
    /// </summary>
    public void SetOpenOnlineGames(long number)
    {
        if (number == 0)
        {
            // The menu singleton is resolved with these fixed model types, not this class's T, Q
            // and R.
            zfMonoBehaviourSingleton<MenuScreenManagerBase<ddNet.Logic.BVB.Model.Game, ddNet.Logic.BVB.Model.Player, ddNet.Logic.BVB.Model.Statistics>>.Instance.RunningOnlineGamesText.gameObject.SetActive(false);
        }
        else
        {
            zfMonoBehaviourSingleton<MenuScreenManagerBase<ddNet.Logic.BVB.Model.Game, ddNet.Logic.BVB.Model.Player, ddNet.Logic.BVB.Model.Statistics>>.Instance.RunningOnlineGamesText.gameObject.SetActive(true);
            zfMonoBehaviourSingleton<MenuScreenManagerBase<ddNet.Logic.BVB.Model.Game, ddNet.Logic.BVB.Model.Player, ddNet.Logic.BVB.Model.Statistics>>.Instance.RunningOnlineGamesText.text = number.ToString();
        }
    }

    /// <summary>
    /// Called per message of a games stream; each message carries the stream id, one game, its
    /// category and the counts for all three categories.
    /// </summary>
    public void AddSerializedGame(Guid streamId, NotifyGameType type, int myTurnCount, int otherTurnCount, int unseenCount, IBaseGameBase game)
    {
        // When the stream announces no games at all, the wheel is hidden and nothing is queued.
        if (myTurnCount == 0 && otherTurnCount == 0 && unseenCount == 0)
        {
            if (LoadingWheel != null)
                LoadingWheel.SetActive(false);
            return;
        }
        // Queuing happens on the thread pool; only Update, on the main thread, touches the UI.
        ThreadPool.QueueUserWorkItem(o =>
        {
            try
            {
                if (!oldStreamIds.Contains(streamId))
                {
                    // While a stream is being filled, messages from any other non-retired stream
                    // are dropped.
                    if (cgnGuid == Guid.Empty || cgnGuid == streamId)
                    {
                        if (cgnGuid == Guid.Empty)
                        {
                            cgnMyTurnCount = myTurnCount;
                            cgnOtherTurnCount = otherTurnCount;
                            cgnUnseenEndedCount = unseenCount;
                            // Set last: Update drains only once the id is set, and then sees the counts.
                            cgnGuid = streamId;
                        }
                        // The cast to T or an unknown category throws here; the catch below logs
                        // it and the game is not queued.
                        var g = (T)game;
                        switch (type)
                        {
                            case NotifyGameType.UnseenEndedGame:
                                gamesUnseenEndedToAdd.Enqueue(g);
                                break;
                            case NotifyGameType.MyTurnGame:
                                gamesMyTurnToAdd.Enqueue(g);
                                break;
                            case NotifyGameType.OtherTurnGame:
                                gamesOtherTurnToAdd.Enqueue(g);
                                break;
                            default:
                                throw new ArgumentOutOfRangeException(nameof(type), type, null);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, so a failed message leaves the announced count higher
                // than the queue and that phase keeps waiting.
                Debug.LogError("AddSerializedGame: " + ex);
            }
        });
    }

    /// <summary>
    /// Clears focus on this object, then focuses the first entry, or the reload button when the
    /// list is empty.
    /// </summary>
    public virtual void UpdateSelectedGameObject()
    {
        zfMonoBehaviourSingleton<FocusManager>.Instance.RevokeAllFocus(gameObject);
        if (RunningGamesContent.childCount > 0)
        {
            if (RunningGamesContent.GetChild(0).GetComponent<ControllerSelectable>())
                zfMonoBehaviourSingleton<FocusManager>.Instance.RequestFocus(RunningGamesContent.GetChild(0).GetComponent<ControllerSelectable>().gameObject);
        }
        else if (ReloadOnlineGamesButton)
        {
            zfMonoBehaviourSingleton<FocusManager>.Instance.RequestFocus(ReloadOnlineGamesButton.gameObject);
        }
    }
}
