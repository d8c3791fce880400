using System;
using System.Collections.Generic;
using System.Linq;
using _DDNetLibs;
using ddNet.BaseLogic.BaseModel;
using ddNet.BaseLogic.ddNetMessaging;
using ddNet.Logic.Base.ddNetMessaging;
using ddNet.BaseLogic.MatchMaking;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main menu: one panel per tab, of which only the current tab's panel is shown. The menu
/// starts local games from the new-game screen and shows games chosen from the lists.
/// </summary>
public abstract class MenuScreenManagerBase<TGame, TPlayer, TStatistics> : zfMonoBehaviourSingleton<MenuScreenManagerBase<TGame, TPlayer, TStatistics>>
    where TGame : IBaseGame<TGame, TPlayer, TStatistics>
    where TPlayer : IBasePlayer<TPlayer, TStatistics>
    where TStatistics : IGameStatistics
{
    /// <summary>
    /// The order matters: Profile and the tabs after it form the right-hand group.
    /// </summary>
    public enum MenuTab
    {
        NewGame1,
        NewGame2,
        NewGame3,
        RunningGames,
        Tutorial,
        Options,
        DLC,
        Credits,
        Profile,
        Messages,
        MoreGames,
        NordadexMoreGames
    }

    public GameObject NewGame1Panel;
    public GameObject NewGame2Panel;
    public GameObject NewGame3Panel;
    public GameObject RunningGamesPanel;
    public GameObject TutorialPanel;
    public GameObject OptionsPanel;
    public GameObject DLCPanel;
    public GameObject CreditsPanel;
    public GameObject ProfilePanel;
    public GameObject MessagesPanel;
    public GameObject MoreGamesPanel;
    public GameObject NordadexMoreGamesPanel;

    public GameObject NewChatMessageIndicator;
    public Text RunningOnlineGamesText;

    /// <summary>
    /// Turn time of games started from this menu.
    /// </summary>
    public int TurnTimeMinutes = 60 * 24;

    private MenuTab tab;

    public MenuTab Tab
    {
        get { return tab; }
        set
        {
            // In a controller build the focus held on the tab before (on its panel or a screen that
            // the tabs open) goes with it; the new panel's first selectable, or the play tab's ranked
            // button, takes it, as the screens that the tabs open do for their own.
            if (InputTypeHelper.Controller)
            {
                var focus = zfMonoBehaviourSingleton<FocusManager>.Instance;
                focus.RevokeAllFocusInChildren(Panel(tab));
                foreach (var screen in new Component[] { zfMonoBehaviourSingleton<NewGameManager>.Instance, zfMonoBehaviourSingleton<OnlinePlayManagerBase<TGame, TPlayer, TStatistics>>.Instance,
                    zfMonoBehaviourSingleton<DLCManagerBase<TGame, TPlayer, TStatistics>>.Instance, zfMonoBehaviourSingleton<ProfileManagerBase>.Instance, zfMonoBehaviourSingleton<ChatThreadsManager>.Instance })
                    focus.RevokeAllFocus(screen.gameObject);
            }
            tab = value;
            Db.Log("Menu tab " + value);
            ShowPanels(true);
            var first = Panel(tab).GetComponentInChildren<ControllerSelectable>(false);
            if (InputTypeHelper.Controller && first)
                first.RequestFocus();
            if (tab == MenuTab.NewGame1)
                zfMonoBehaviourSingleton<NewGameManager>.Instance.SetFocus();
        }
    }

    protected abstract void AdditionalSetup();

    protected abstract IAdditionalGameData CreateAdditionalGameData(bool stripped);

    protected abstract void LocalOrCustomGameStartedAnalytics(IAdditionalGameData addData, GameType gameType);

    protected virtual void Start()
    {
        // Nothing of the menu shows before the intro hands over.
        ShowPanels(false);
        NewChatMessageIndicator.SetActive(false);
        RunningOnlineGamesText.gameObject.SetActive(false);
        foreach (var newGame in FindObjectsOfType<NewGameManager>(true))
        {
            newGame.StartLocalPlayAction = StartLocalGame;
            newGame.StartCustomGameAction = StartCustomGame;
        }
        zfMonoBehaviourSingleton<MatchMakingManagerBase<TGame, TPlayer, TStatistics>>.Instance.SetCallBacks(MatchMakedGameCreated, id => RunningClicked(id));
        zfMonoBehaviourSingleton<ProfileManagerBase>.Instance.OnLogout = PlayClicked;
        zfMonoBehaviourSingleton<ChatThreadsManager>.Instance.CustomGameClicked = (row, message, showButtons) => row.GetComponent<GameInviteNotificationBase<TGame, TPlayer, TStatistics>>().Init(message, showButtons);
        AdditionalSetup();
    }

    private GameObject Panel(MenuTab menuTab)
    {
        switch (menuTab)
        {
            case MenuTab.NewGame1: return NewGame1Panel;
            case MenuTab.NewGame2: return NewGame2Panel;
            case MenuTab.NewGame3: return NewGame3Panel;
            case MenuTab.RunningGames: return RunningGamesPanel;
            case MenuTab.Tutorial: return TutorialPanel;
            case MenuTab.Options: return OptionsPanel;
            case MenuTab.DLC: return DLCPanel;
            case MenuTab.Credits: return CreditsPanel;
            case MenuTab.Profile: return ProfilePanel;
            case MenuTab.Messages: return MessagesPanel;
            case MenuTab.MoreGames: return MoreGamesPanel;
            default: return NordadexMoreGamesPanel;
        }
    }

    private void ShowPanels(bool showCurrent)
    {
        foreach (MenuTab menuTab in Enum.GetValues(typeof(MenuTab)))
        {
            Panel(menuTab).SetActive(showCurrent && menuTab == tab);
        }
    }

    /// <summary>
    /// A ranked game was found: with no game on screen, the running games open on it.
    /// </summary>
    private void MatchMakedGameCreated(ddNetMessageBase message)
    {
        var created = message as MatchMakedGameCreatedStreamMessage;
        if (created != null && GameHolderBase<TGame, TPlayer, TStatistics>.Instance.CurrentGameGuid == Guid.Empty)
            RunningClicked(created.GameId);
    }

    /// <summary>
    /// The menu is back (after the intro or a game): it is shown again, on the main tab when
    /// asked.
    /// </summary>
    public void FullyLoaded(bool toMainMenu)
    {
        gameObject.SetActive(true);
        if (toMainMenu)
            Tab = MenuTab.NewGame1;
        else
            ShowPanels(true);
    }

    public void PlayClicked()
    {
        zfMonoBehaviourSingleton<SoundManager>.Instance.Play("Click");
        Tab = MenuTab.NewGame1;
    }

    public void RunningClicked()
    {
        RunningClicked(Guid.Empty);
    }

    /// <summary>
    /// Opens the running games list and loads it, with focusId (if any) in focus.
    /// </summary>
    public void RunningClicked(Guid focusId)
    {
        zfMonoBehaviourSingleton<SoundManager>.Instance.Play("Click");
        gameObject.SetActive(true);
        Tab = MenuTab.RunningGames;
        if (!CheckNetworkConnection())
            return;
        zfMonoBehaviourSingleton<OnlinePlayManagerBase<TGame, TPlayer, TStatistics>>.Instance.GetOnlineGames(focusId);
    }

    public void TutorialClicked()
    {
        zfMonoBehaviourSingleton<SoundManager>.Instance.Play("Click");
        Tab = MenuTab.Tutorial;
    }

    public void OptionsClicked()
    {
        zfMonoBehaviourSingleton<SoundManager>.Instance.Play("Click");
        Tab = MenuTab.Options;
    }

    public void DLCClicked()
    {
        zfMonoBehaviourSingleton<SoundManager>.Instance.Play("Click");
        Tab = MenuTab.DLC;
        zfMonoBehaviourSingleton<DLCManagerBase<TGame, TPlayer, TStatistics>>.Instance.Init();
    }

    public void CreditsClicked()
    {
        zfMonoBehaviourSingleton<SoundManager>.Instance.Play("Click");
        Tab = MenuTab.Credits;
    }

    public void ProfileClicked()
    {
        zfMonoBehaviourSingleton<SoundManager>.Instance.Play("Click");
        Tab = MenuTab.Profile;
        if (CheckNetworkConnection())
            zfMonoBehaviourSingleton<ProfileManagerBase>.Instance.LoadOwnProfile();
    }

    public void MessagesClicked()
    {
        zfMonoBehaviourSingleton<SoundManager>.Instance.Play("Click");
        Tab = MenuTab.Messages;
        NewChatMessageIndicator.SetActive(false);
        if (CheckNetworkConnection())
            zfMonoBehaviourSingleton<ChatThreadsManager>.Instance.LoadMyMessages();
    }

    public void MoreGamesClicked()
    {
        zfMonoBehaviourSingleton<SoundManager>.Instance.Play("Click");
        Tab = MenuTab.MoreGames;
    }

    /// <summary>
    /// False (and the player is told) when the device is offline.
    /// </summary>
    public bool CheckNetworkConnection()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
            return true;
        Db.LogWarning("No network connection");
        var blocker = zfMonoBehaviourSingleton<LoadingBlockerManager>.Instance;
        blocker.ShowBlock(ScriptLocalization.Get("No Connection"), ScriptLocalization.Get("Ok"), () => blocker.HideBlock());
        return false;
    }

    /// <summary>
    /// A game in the lists changed in the background: its entry is refreshed.
    /// </summary>
    public void UpdateGame(Guid gameId)
    {
        zfMonoBehaviourSingleton<OnlinePlayManagerBase<TGame, TPlayer, TStatistics>>.Instance.UpdateGame(gameId);
    }

    /// <summary>
    /// Puts a game sent by the server on screen.
    /// </summary>
    public void ReloadGame(TGame game)
    {
        var holder = GameHolderBase<TGame, TPlayer, TStatistics>.Instance;
        GameData<TGame, TPlayer, TStatistics> data;
        bool isLocal = holder.Games.TryGetValue(game.Id, out data) && data.IsLocal;
        MessageManager.Instance.EmptyQueues();
        MessageManager.Instance.DisplayReloadGameV2((ddNet.Logic.BVB.Model.Game)(object)game, isLocal);
    }

    /// <summary>
    /// Starts a game on this device with the players seated on the new-game screen; AI seats play
    /// with the AI of their level.
    /// </summary>
    public void StartLocalGame(MenuPlayer[] players)
    {
        var seated = players.ToList();
        if (PPrefs.GetInt("Shuffle", 0) == 1)
            seated = seated.OrderBy(p => UnityEngine.Random.value).ToList();

        var gameId = Guid.NewGuid();
        var pics = new List<PlayerIdNamePic>();
        var aiPlayers = new List<Guid>();
        var localPlayers = new List<Guid>();
        var aiHolder = zfMonoBehaviourSingleton<AIHolder>.Instance;
        for (var i = 0; i < seated.Count; i++)
        {
            var id = Guid.NewGuid();
            pics.Add(new PlayerIdNamePic { Id = id, Name = seated[i].Name, ImageUrl = seated[i].ImageUrl });
            if (seated[i].AI)
            {
                aiPlayers.Add(id);
                if (i < aiHolder.SelectedAIIndex.Length)
                    aiHolder.SelectedAIIndex[i] = seated[i].AILevel;
            }
            else
                localPlayers.Add(id);
        }

        var gameType = aiPlayers.Count > 0 ? GameType.AgainstAi : localPlayers.Count > 1 ? GameType.HotseatMultiplayer : GameType.LocalGame;
        var addData = CreateAdditionalGameData(false);
        LocalOrCustomGameStartedAnalytics(addData, gameType);
        Db.Log("Starting local game " + gameId + " with " + seated.Count + " players");
        MessageManager.Instance.DisplayStartGame(true, gameType, aiPlayers.ToArray(), pics, localPlayers.ToArray(), gameId, TurnTimeMinutes, addData);
    }

    /// <summary>
    /// Invites the seated friends to an online game; the server tells them, and the game starts
    /// when they accept.
    /// </summary>
    public void StartCustomGame(MenuPlayer[] players)
    {
        var invited = players.Where(p => !p.Local && !p.AI && p.FriendInfo != null).Select(p => p.FriendInfo.ddNetAccountID).ToList();
        var addData = CreateAdditionalGameData(true);
        LocalOrCustomGameStartedAnalytics(addData, GameType.SimpleCustom);
        MessageManager.GameHub.CreateCustomGame(new ddNet.BaseLogic.ddNetMessaging.Signals.Matchmaking.CustomGameSignal
        {
            InvitedPlayers = invited,
            TurnTimeInMinutes = TurnTimeMinutes,
            AdditionalGameData = addData
        }).Done(reply =>
        {
            Db.Log("Custom game " + reply.GameId + " created, waiting for " + invited.Count + " invited players");
            RunningClicked(reply.GameId);
        }).Fail(reply => Db.LogWarning("Custom game not created: " + (reply != null ? reply.Error : null)));
    }
}
