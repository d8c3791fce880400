/*
 * Drives the client through Do commands and Scene waits, while a loopback server holds the
 * authoritative state. Tests read that state through Server.State and change it through OnServer
 * calls made with another account's session token. Most tests begin with RankedGame, which signs
 * in through OpenRunningGames, makes a rival account, keeps its token in the rival field and
 * matches the two accounts. Later calls for the other seat use that token. Assertions compare the
 * server's game with the client's copy in GameHolder and with what the list and panels show. The
 * waits between an action and its checks let the client process the server's replies before they
 * are asserted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ddNet.BaseLogic.ddNetMessaging.Signals;
using ddNet.BaseLogic.ddNetMessaging.Signals.Matchmaking;
using ddNet.BaseLogic.Messaging.ddNetMessaging.Signals;
using ddNet.BaseLogic.Net;
using ddNet.BaseLogic.Profile;
using ddNet.BaseLogic.ddNetMessaging.Signals.Social;
using ddNet.BaseLogic.ddNetMessaging.Signals.Interactions;
using ddNet.BaseLogic.ddNetMessaging;
using ddNetMessaging.Signals.Admin;
using ddNet.BaseLogic.Shared;
using ddNet.BaseLogic.Signals;
using ddNet.Logic.BVB.AI.Move.BVB_Moves;
using ddNet.Logic.BVB.BaseData;
using ddNet.Logic.BVB.Controller;
using ddNet.Logic.BVB.Model;
using ddNet.Logic.BVB.Messages.Messages;
using ddNet.Logic.BVB.Messages.Signals;
using GameServer;
using UnityEngine.UI;
using Xunit;

/// <summary>Online play against the server stand-in on loopback; a second client plays the other seat.</summary>
public class OnlineTests : Play
{
    /// <summary>
    /// Session token of the rival account made by RankedGame. Tests that move or surrender for the
    /// other seat send their OnServer calls with it, so it is only set once RankedGame has run.
    /// </summary>
    string rival;

    /// <summary>Opens the running games once the intro is over, which signs in.</summary>
    static void OpenRunningGames()
    {
        // The first wait lets the intro end before RunningClicked is called; the second lets the
        // list fill before callers assert on it.
        Scene.Wait(5);
        Do("call MenuManager.RunningClicked");
        Scene.Wait(2);
    }

    /// <summary>Opens the running games (signing in), then another client's and the player's queue requests make a ranked game.</summary>
    Guid RankedGame(bool rivalFirst = true, bool signIn = true)
    {
        // Pass signIn false for a second game in the same test, when the player is already signed
        // in and the list is open.
        if (signIn) OpenRunningGames();
        // Each call makes a new Rival account and overwrites the field, so after two calls it
        // holds the later game's rival.
        rival = AccountOnServer("Rival").Token;
        // With rivalFirst true the server awaits the rival first. With false it awaits the player,
        // who then picks the castle through the client.
        return RankedGameWith(rival, rivalFirst);
    }

    /// <summary>
    /// Reads the tint of an Image under TopPanelManager; the light tests compare it with Unity's
    /// green, red and white.
    /// </summary>
    static UnityEngine.Color Light(string name)
    {
        return Scene.Find("TopPanelManager." + name).GetComponent<Image>().color;
    }

    [Fact]
    public void RegisterLogOutAndLogInAgainByEmail()
    {
        // The wait lets the intro end before the register panel is used.
        Scene.Wait(5);
        Do("call RegisterPanel.Show");
        Do("type RegisterPanel.EmailField ann@example.org");
        Do("type RegisterPanel.PasswordField secret");
        Do("type RegisterPanel.RepeatField secret");
        Do("call RegisterPanel.RegisterClicked");
        Scene.Wait(1);
        // Registering gives a non-empty identity. It is kept to prove that the later login returns
        // to the same account rather than making a new one.
        var id = ddNetIdentityManager.Instance.ddNetId;
        Assert.NotEqual(Guid.Empty, id);
        // The privacy signer's tweener entering shows that registration moves on to the privacy
        // step.
        Assert.Equal("Enter", Scene.Get<PrivacySignerManager>().GetComponent<zfUGUITweener>().CurrentTransition);

        Do("call ProfileManager.LogoutClicked");
        Assert.Null(ServerConnection.Token);
        Assert.True(Shown("MenuManager.NewGame1Panel"));

        Do("call LoginPanel.Show");
        Do("type LoginPanel.EmailField ann@example.org");
        Do("type LoginPanel.PasswordField secret");
        Do("call LoginPanel.LoginClicked");
        Scene.Wait(1);
        // The same ddNetId after logging in by email and password shows that the existing account
        // was found. The closed panel shows the login succeeded.
        Assert.Equal(id, ddNetIdentityManager.Instance.ddNetId);
        Assert.False(LoginPanel.Instance.Shown);
    }

    [Fact]
    public void ARefusedLoginShowsWhyAndLeavesThePlayerSignedOut()
    {
        // Registers the account on the server directly with no session, so the client meets it
        // only through the wrong-password login that follows.
        OnServer(null, "account", "Login", new LoginSignal { Email = "bob@example.org", Password = "right", Register = true });
        Scene.Wait(5);
        Do("call LoginPanel.Show");
        Do("type LoginPanel.EmailField bob@example.org");
        Do("type LoginPanel.PasswordField wrong");
        Do("call LoginPanel.LoginClicked");
        Scene.Wait(1);
        Assert.Null(ServerConnection.Token);
        Assert.True(LoginPanel.Instance.Shown);
        // Compares the exact English error text; changing that string fails this check.
        Assert.Equal("Wrong e-mail address or password", Text("LoginPanel.ErrorText"));
    }

    [Fact]
    public void RankedQueueFindsAGameThatTheRunningGamesListShows()
    {
        var id = RankedGame();
        Assert.True(Shown("MenuManager.RunningGamesPanel"));
        // GetIndex gives the game's position in the running list; 0 means it is the first row.
        Assert.Equal(0, OnlinePlayManager.Instance.GetIndex(id));
        Assert.StartsWith("Rival", Text("RunningGame.OppenentName"));
        // The rival moves first by default, so the row shows Waiting rather than Your Turn.
        Assert.Equal("Waiting", Text("RunningGame.ActionPending"));
        Do("click RunningGame(Clone)");
        Scene.Wait(2);
        // Clicking the row opens the game and makes it GameHolder's current game.
        Assert.Equal(id, GameHolder.Instance.CurrentGameGuid);
    }

    [Fact]
    public void ReloadingTheListKeepsOneEntryPerGameAndTheReplayToggleIsStored()
    {
        var id = RankedGame();
        Do("click OnlinePlayManager.ReloadOnlineGamesButton");
        Scene.Wait(2);
        // After a reload the content still has one child, so reloading replaces rows rather than
        // appending duplicates.
        Assert.Equal(1, OnlinePlayManager.Instance.RunningGamesContent.childCount);
        Assert.Equal(0, OnlinePlayManager.Instance.GetIndex(id));
        Do("click OnlinePlayManager.ReplayToggle");
        // The read defaults to 1, so the check passes only if the toggle actually wrote 0 under
        // WatchReplay.
        Assert.Equal(0, PPrefs.GetInt("WatchReplay", 1));
    }

    [Fact]
    public void TheOtherSidesMoveIsAppliedToTheGameInTheBackground()
    {
        var id = RankedGame();
        // The server's copy of the game; its awaiting list names the rival, because rivalFirst
        // defaults to true.
        var served = Server.State.Games[id];
        var other = served.Game.AwaitingInputFromPlayers.Single();
        Assert.NotEqual(ddNetIdentityManager.Instance.ddNetId, other);
        // Takes the first castle placement MoveGenerator offers the rival. An Args[0] of 1 sets
        // OptionalMap, and Args[1] is the castle field.
        var move = MoveGenerator.MapMoves(served.Game, served.Game.Players[other])[0];
        var castle = new RequestMapChoiceAndPlaceCastleSignal { GameId = id, OptionalMap = move.Args[0] == 1, CastlefieldId = move.Args[1] };
        // The rival ends its turn through the game hub with the placement as the turn's only
        // signal. The client takes no part in this call.
        OnServer(rival, "ddNetGameBVBHub", "EndTurn", new EndTurnSignal { GameId = id, Signals = { castle } });
        Scene.Wait(2);
        // The client's awaiting list matches the server's without the game being opened, so the
        // move reached the game in the background.
        Assert.Equal(served.Game.AwaitingInputFromPlayers, GameHolder.Instance.Games[id].Data.AwaitingInputFromPlayers);
        Assert.Equal("Your Turn", Text("RunningGame.ActionPending"));
    }

    [Fact]
    public void AGameOpenedInItsFirstRoundShowsTheRoundsStartAgain()
    {
        var id = RankedGame();
        var served = Server.State.Games[id];
        // Both castles are placed, so the first round begins.
        foreach (var session in new[] { rival, ServerConnection.Token })
        {
            // The awaited player is looked up afresh each pass. The first pass places the rival's
            // castle and the second the player's, which relies on the rival being awaited first.
            var move = MoveGenerator.MapMoves(served.Game, served.Game.Players[served.Game.AwaitingInputFromPlayers.Single()])[0];
            OnServer(session, "ddNetGameBVBHub", "EndTurn", new EndTurnSignal { GameId = id, Signals = { new RequestMapChoiceAndPlaceCastleSignal { GameId = id, OptionalMap = move.Args[0] == 1, CastlefieldId = move.Args[1] } } });
        }
        Do("click OnlinePlayManager.ReloadOnlineGamesButton");
        Scene.Wait(3);
        Do("click RunningGame(Clone)");
        // The long wait covers the round-start sequence described below before errors and the
        // timer are checked.
        Scene.Wait(20);
        // No engine errors may be logged during that whole sequence.
        Assert.Empty(UnityEngine.EngineLoop.Errors);
        // The dice, the round tile and the round's good into the white die's depot are shown; then the turn clock runs.
        Assert.StartsWith("23:", Text("TopPanelManager.timer"));
    }

    [Fact]
    public void AMessageForAGameTheClientDoesNotHoldIsLoggedAndDropped()
    {
        // The only game the client holds; the check at the end shows it is still the only one.
        var id = RankedGame();
        var log = new StringWriter();
        var stdout = Console.Out;
        // Console output is redirected to capture the client's log line, and it is restored in
        // finally so later output goes to the real console.
        Console.SetOut(log);
        try
        {
            // Pushes a message for a random game id straight into the player's server queue, under
            // a lock on State.
            lock (Server.State) Server.State.Push(ddNetIdentityManager.Instance.ddNetId, new RequestEndTurnMessage { GameId = Guid.NewGuid(), PlayerId = Guid.NewGuid() });
            Scene.Wait(2);
        }
        finally
        {
            Console.SetOut(stdout);
        }
        Assert.Contains("Message Received for game that does not exist on client", log.ToString());
        // GameHolder still holds only the real game, so the unknown message did not create an
        // entry.
        Assert.Equal(new[] { id }, GameHolder.Instance.Games.Keys.ToArray());
    }

    [Fact]
    public void APushNotificationWithoutAGameOpensTheRunningGames()
    {
        Scene.Wait(5);
        // A push with no game id.
        Do("push");
        Scene.Wait(2);
        Assert.True(Shown("MenuManager.RunningGamesPanel"));
        // A token being present shows that the push also signed the player in.
        Assert.NotNull(ServerConnection.Token);
    }

    [Fact]
    public void TheTurnsMovesAreQueuedAndSentAtItsEnd()
    {
        // With rivalFirst false the player is awaited first, so the castle is chosen through the
        // client's map selection screens.
        var id = RankedGame(rivalFirst: false);
        var me = ddNetIdentityManager.Instance.ddNetId;
        var served = Server.State.Games[id];
        Assert.Equal(me, served.Game.AwaitingInputFromPlayers.Single());
        Do("click RunningGame(Clone)");
        Scene.Wait(3);
        Do("call MapSelectionController.SelectMap false");
        Scene.Wait(3);
        Do("call MapSelectionController.SelectField 24");
        Do("call MapSelectionController.Confirm");
        Scene.Wait(3);
        // After Confirm, the choice sits in the client's queue and the server has no turn steps
        // yet: moves are held until the turn ends.
        Assert.Single(MessageManager.Instance.QueuedServerMessages);
        Assert.Empty(served.TurnSteps);
        Do("call EndTurnButton.EndTurn");
        Scene.Wait(2);
        Assert.Empty(MessageManager.Instance.QueuedServerMessages);
        Assert.DoesNotContain(me, served.Game.AwaitingInputFromPlayers);
        // EndTurn sends the queue, after which the server has recorded two turn steps and no
        // longer awaits the player.
        Assert.Equal(2, served.TurnSteps.Count);

        // After the rival's castle, this first turn places a stored tile (knowledge or pasture: no bonus action follows) on a
        // field clicked on the board, takes a worker with the other die and sends both at its end.
        var castle = MoveGenerator.MapMoves(served.Game, served.Game.Players[served.Game.AwaitingInputFromPlayers.Single()])[0];
        // The rival places its castle the same way, which starts the first round for both.
        OnServer(rival, "ddNetGameBVBHub", "EndTurn", new EndTurnSignal { GameId = id, Signals = { new RequestMapChoiceAndPlaceCastleSignal { GameId = id, OptionalMap = castle.Args[0] == 1, CastlefieldId = castle.Args[1] } } });
        // The long wait lets the round start on the client before the turn is played.
        Scene.Wait(20);
        // Picks the first board tile with a colour of Knowledge or above that can be placed
        // somewhere on the player's map.
        var tile = BoardData.Tiles.First(t => t.Color >= FieldColor.Knowledge && GameComponentController.PlaceableFields(served.Game.Players[me], t.Id).Any()).Id;
        var field = GameComponentController.PlaceableFields(served.Game.Players[me], tile)[0];
        // Slot 0 of storage and the worker count are set on both the server's and the client's
        // player objects, so that the two copies agree.
        foreach (var player in new[] { served.Game.Players[me], GameHolder.Instance.Games[id].Data.Players[me] }) { player.TileIDsStorage[0] = tile; player.Workers = 6; }
        Do("call MainGameScreenManager.InitPlaceTile");
        Do("call InteractionScreenManager.SelectPlayerStorageIndex 0");
        // Clicks the board object of the chosen field, found by its sibling index under
        // MapGenerator.
        Do("click MapGenerator/" + MapGenerator.Instance.Fields.Single(f => f.FieldId == field).transform.GetSiblingIndex() + "/0/0");
        Do("call InteractionScreenManager.Confirm");
        Scene.Wait(10);
        Do("click InteractionScreenManager.TakeWorkerHighlight");
        Do("call InteractionScreenManager.Confirm");
        Scene.Wait(10);
        Do("call EndTurnButton.EndTurn");
        Scene.Wait(3);
        // The player's server map holds the tile on that field only once the turn has been sent.
        Assert.Equal(tile, served.Game.Players[me].Map.Fields[field].TileId);
    }

    [Fact]
    public void StartingACustomGameWithAFriendInvitesThem()
    {
        // The menus in this test are driven by key commands, as the comments below describe.
        NewControllerScene();
        OpenRunningGames();
        var friend = AccountOnServer("Friend").Token;
        var friendId = Server.State.Sessions[friend];
        // The friend sends a request and the player accepts it, which puts the friend in the
        // player's roster.
        OnServer(friend, "social", "PublishFriendRequest", new FriendInfoSignal(new FriendInfo { ddNetAccountID = ddNetIdentityManager.Instance.ddNetId }));
        OnServer(ServerConnection.Token, "social", "AnswerFriendRequest", new AnswerFriendRequestSignal(true, false, friendId));
        // A controller build: the right trigger goes back to the play tab, down to the casual game and A opens its screen.
        foreach (var line in new[] { "key RightTrigger", "wait 0.2", "key Down", "wait 0.2", "key JoystickButton0", "wait 2" })
            Do(line);
        Assert.Equal(MenuManager.MenuTab.NewGame3, MenuManager.Instance.Tab);
        // A goes to the roster, A seats the friend and the right trigger plays.
        foreach (var line in new[] { "key JoystickButton0", "wait 0.2", "key JoystickButton0", "wait 1", "key RightTrigger", "wait 1" })
            Do(line);
        // Exactly one server game may name the player as InvitedBy.
        var game = Server.State.Games.Values.Single(g => g.InvitedBy == ddNetIdentityManager.Instance.ddNetId);
        // The invited custom game has not started, since the friend has not answered.
        Assert.False(game.Started);
        Assert.Equal(new[] { ddNetIdentityManager.Instance.ddNetId, friendId }, game.Players);
        // Polling the feed with the friend's session returns the messages queued for them. One
        // must be NotifyCustomTwoPlayerGameCreated, matched by its full type name.
        var told = (PollReply)OnServer(friend, "feed", "Poll", new EmptySignal());
        Assert.Contains(told.Messages, m => m.Type == typeof(NotifyCustomTwoPlayerGameCreated).FullName);
    }

    [Fact]
    public void WithEverySeatOfACustomGameTakenAFriendClickedReplacesAFriendAndNotTheOwnSeat()
    {
        OpenRunningGames();
        var me = ddNetIdentityManager.Instance.ddNetId;
        // Four friends are made, one more than the free seats once the player's own seat is
        // counted.
        for (int i = 0; i < 4; i++)
        {
            var friend = AccountOnServer("Friend").Token;
            OnServer(friend, "social", "PublishFriendRequest", new FriendInfoSignal(new FriendInfo { ddNetAccountID = me }));
            OnServer(ServerConnection.Token, "social", "AnswerFriendRequest", new AnswerFriendRequestSignal(true, false, Server.State.Sessions[friend]));
        }
        Do("call BVBNewGameManager.CustomClicked");
        Scene.Wait(2);
        // Three friends take the free seats, the fourth is clicked with every seat taken.
        foreach (var line in new[] { "click BVBNewGameManager.PlayerContainer/0", "wait 1", "click BVBNewGameManager.PlayerContainer/0", "wait 1", "click BVBNewGameManager.PlayerContainer/0", "wait 1", "click BVBNewGameManager.PlayerContainer/0", "wait 1" })
            Do(line);
        // Reads the friend account id of each seat's MenuPlayer, in drop-handler order.
        var seated = BVBNewGameManager.Instance.DropHandlers.Select(d => d.Content.GetComponent<MenuPlayer>().FriendInfo.ddNetAccountID).ToList();
        Assert.Equal(me, seated[0]);
        // The player is still in the first seat and all four ids differ, so the last click
        // replaced a friend.
        Assert.Equal(4, seated.Distinct().Count());
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void AnInvitationInTheListIsAcceptedOrRejected(bool accept)
    {
        OpenRunningGames();
        var creator = AccountOnServer("Host").Token;
        // The host creates a custom game that invites the player; the reply's GameId identifies
        // it.
        var id = ((ddNet.BaseLogic.ddNetMessaging.Signals.Games.GameCommandReplySignal)OnServer(creator, "bvb", "CreateCustomGame", new CustomGameSignal { InvitedPlayers = { ddNetIdentityManager.Instance.ddNetId } })).GameId;
        Do("click OnlinePlayManager.ReloadOnlineGamesButton");
        Scene.Wait(2);
        Assert.Equal("Invited", Text("RunningGame.ActionPending"));
        Assert.StartsWith("Host", Text("RunningGame.OppenentName"));
        Do(accept ? "click RunningGame.AcceptButton" : "click RunningGame.RejectButton");
        Scene.Wait(3);
        // After a reject, a game that is removed or a game left unstarted both read as false here.
        Assert.Equal(accept, Server.State.Games.ContainsKey(id) && Server.State.Games[id].Started);
        Assert.Equal(accept, GameHolder.Instance.Games.ContainsKey(id));
        // GetIndex returns -1 for a game that is not in the list.
        Assert.Equal(accept ? 0 : -1, OnlinePlayManager.Instance.GetIndex(id));
    }

    [Fact]
    public void SurrenderingEndsTheGameOnScreenAndQuittingItsEndScreenArchivesIt()
    {
        var id = RankedGame(rivalFirst: false);
        Do("click RunningGame(Clone)");
        Scene.Wait(3);
        Do("call MainGameScreenManager.SurrenderClicked");
        Do("call YesNoActionPanelManager.DoAction1");
        // Waits up to thirty one-second steps for the end screen to fill in the winner's name.
        for (int i = 0; i < 30 && Text("EndGamePlayer.PlayerName") == ""; i++) Scene.Wait(1);
        Assert.StartsWith("Rival", Text("EndGamePlayer.PlayerName"));
        Do("call EndGameScreenController.QuitClicked");
        Scene.Wait(1);
        // Quitting the end screen adds the game to the account's Archived list on the server and
        // drops it from GameHolder.
        Assert.Contains(id, Server.State.Accounts[ddNetIdentityManager.Instance.ddNetId].Archived);
        Assert.False(GameHolder.Instance.Games.ContainsKey(id));
        Do("call MenuManager.RunningClicked");
        Scene.Wait(2);
        // The reopened running list no longer shows the archived game.
        Assert.Equal(-1, OnlinePlayManager.Instance.GetIndex(id));
    }

    [Fact]
    public void WhenTheOtherSideSurrendersTheServersAiPlaysItsSeatAndTheListShowsTheOwnTurn()
    {
        var id = RankedGame();
        var served = Server.State.Games[id];
        // The rival surrenders with its own player id, found through its session.
        OnServer(rival, "bvb", "Surrender", new SurrenderSignal { GameId = id, PlayerId = Server.State.Sessions[rival] });
        Scene.Wait(2);
        // After the surrender only the player is awaited, on both server and client.
        Assert.Equal(new[] { ddNetIdentityManager.Instance.ddNetId }, served.Game.AwaitingInputFromPlayers);
        Assert.Equal(served.Game.AwaitingInputFromPlayers, GameHolder.Instance.Games[id].Data.AwaitingInputFromPlayers);
        Assert.Equal("Your Turn", Text("RunningGame.ActionPending"));
    }

    [Fact]
    public void TheTopPanelLightsShowTheConnectionAndTheQueue()
    {
        OpenRunningGames();
        // Green once signed in.
        Assert.Equal(UnityEngine.Color.green, Light("connectivityImage"));
        Do("call ProfileManager.LogoutClicked");
        Scene.Wait(1);
        // Logging out turns the connection light red.
        Assert.Equal(UnityEngine.Color.red, Light("connectivityImage"));
        Do("call MenuManager.RunningClicked");
        Scene.Wait(2);
        Do("call MatchmakingManager.JoinMatchMakingQueue");
        Scene.Wait(2);
        // While the player waits in the queue the matchmaker light is green and the exit button
        // shows.
        Assert.Equal(UnityEngine.Color.green, Light("matchmakerImage"));
        Assert.True(Scene.Find("BVBNewGameManager.ExitRankedGameButton").activeSelf);
        // A second account joining with one game request makes the match.
        OnServer(AccountOnServer("Rival").Token, "bvb", "JoinQueue", new JoinQueueSignal { GameRequestCount = 1 });
        Scene.Wait(3);
        // Once matched, the light goes back to white and the enter button returns.
        Assert.Equal(UnityEngine.Color.white, Light("matchmakerImage"));
        Assert.True(Scene.Find("BVBNewGameManager.EnterRankedGameButton").activeSelf);
    }

    [Fact]
    public void TheTopPanelCountsDownTheTurnOfTheGameOnScreen()
    {
        RankedGame(rivalFirst: false);
        Do("click RunningGame(Clone)");
        Scene.Wait(3);
        var timer = Scene.Find("TopPanelManager.timer").GetComponent<Text>();
        // A fresh turn shows 23:59 on a yellow clock; going back to the main menu hides the timer.
        Assert.StartsWith("23:59:", timer.text);
        Assert.Equal(UnityEngine.Color.yellow, timer.color);
        Do("call MainGameScreenManager.ToMainMenuClicked");
        Scene.Wait(3);
        Assert.False(Shown("TopPanelManager.timer"));
    }

    [Fact]
    public void VictoryIsOfferedAndClaimedWhenTheOpponentsTimeIsUp()
    {
        // With turns of no minutes (the setting GAME_TURN_MINUTES), the other side's turn is over as soon as it begins.
        Environment.SetEnvironmentVariable("GAME_TURN_MINUTES", "0");
        Guid id;
        // The variable is cleared in finally, so later tests get normal turn lengths even if
        // creating the game throws.
        try
        {
            id = RankedGame();
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_TURN_MINUTES", null);
        }
        Do("click RunningGame(Clone)");
        Scene.Wait(3);
        var served = Server.State.Games[id];
        var other = served.Game.AwaitingInputFromPlayers.Single();
        // The rival's zero-minute turn is already over when the game opens, so the timer reads Out
        // of time and the victory button enters.
        Assert.Equal("Out of time", Text("TopPanelManager.timer"));
        Assert.Equal("Enter", TopPanelManager.Instance.VictoryButton.GetComponent<zfUGUITweener>().CurrentTransition);
        Do("click TopPanelManager.VictoryButton");
        Scene.Wait(2);
        // Claiming victory hands the timed-out seat to the server's AI and hides the button.
        Assert.Contains(other, served.AiPlayers);
        Assert.True(TopPanelManager.Instance.HideVictory);
        // The AI takeover message of the game on screen is handled.
        Assert.Equal("time_up", GameScreen<string>("End_Reason"));
    }

    [Fact]
    public void APushNotificationOfAGameOpensIt()
    {
        var id = RankedGame(rivalFirst: false);
        // Options is opened first, so the push has to leave another screen to reach the game.
        Do("call MenuManager.OptionsClicked");
        Do("push " + id);
        Scene.Wait(3);
        Assert.Equal(id, GameHolder.Instance.CurrentGameGuid);
        // The map selection screen showing the player's name means the game opened at the player's
        // castle choice.
        Assert.StartsWith("Player", Text("MapSelectionController.playerName"));
    }

    [Fact]
    public void APushNotificationTappedBeforeTheIntroEndsSignsInAndOpensItsGame()
    {
        // With no token, the client starts signed out.
        ServerConnection.Token = null;
        var me = AccountOnServer("Player");
        // Storing the account's UserKey under GalterixUser lets the client sign in as this account
        // when it starts.
        PPrefs.SetString("GalterixUser", me.UserKey);
        // Both accounts queue on the server, so a game exists before the client ever sees it.
        OnServer(me.Token, "bvb", "JoinQueue", new JoinQueueSignal { GameRequestCount = 1 });
        OnServer(AccountOnServer("Rival").Token, "bvb", "JoinQueue", new JoinQueueSignal { GameRequestCount = 1 });
        // The last game that includes the account, in case it has several.
        var id = Server.State.Games.Values.Last(g => g.Players.Contains(me.AccountId)).Id;
        Do("push " + id);
        // Eight seconds cover the intro and the sign-in before the opened game is checked.
        Scene.Wait(8);
        Assert.Equal(id, GameHolder.Instance.CurrentGameGuid);
        Assert.StartsWith("Player", Text("MapSelectionController.playerName"));
    }

    [Fact]
    public void AfterLeavingTheFastQueueNoGameIsMade()
    {
        OpenRunningGames();
        var me = ddNetIdentityManager.Instance.ddNetId;
        Do("key JoinFastQueue");
        Scene.Wait(1);
        // Joining puts the player's id in the server's bvb queue.
        Assert.Contains(me, Server.State.Queue["bvb"]);
        Do("key LeaveFastQueue");
        Scene.Wait(1);
        var other = AccountOnServer("Rival").Token;
        // A rival joining after the player has left finds no partner.
        OnServer(other, "bvb", "JoinQueue", new JoinQueueSignal { GameRequestCount = 1 });
        Scene.Wait(2);
        OnServer(other, "bvb", "FastQueue", new BoolSignal(false));
        // No server game includes the player, and the client holds none.
        Assert.DoesNotContain(Server.State.Games.Values, g => g.Players.Contains(me));
        Assert.Empty(GameHolder.Instance.Games);
    }

    [Fact]
    public void AnInvitationInTheChatWithTheFriendIsAccepted()
    {
        OpenRunningGames();
        var me = ddNetIdentityManager.Instance.ddNetId;
        var host = AccountOnServer("Host").Token;
        var hostId = Server.State.Sessions[host];
        OnServer(host, "social", "PublishFriendRequest", new FriendInfoSignal(new FriendInfo { ddNetAccountID = me }));
        OnServer(ServerConnection.Token, "social", "AnswerFriendRequest", new AnswerFriendRequestSignal(true, false, hostId));
        var id = ((ddNet.BaseLogic.ddNetMessaging.Signals.Games.GameCommandReplySignal)OnServer(host, "bvb", "CreateCustomGame", new CustomGameSignal { InvitedPlayers = { me } })).GameId;
        // The invitation appears in the chat thread with the host, with the host's name in its
        // text.
        Do("call MenuManager.MessagesClicked");
        Scene.Wait(1);
        Do("click ChatThreadInfoObject(Clone)");
        Scene.Wait(1);
        Assert.Contains("Host", Text("GameInviteNotification.ContentText"));
        Do("click GameInviteNotification.AcceptButton");
        Scene.Wait(3);
        Assert.True(Server.State.Games[id].Started);
        Assert.True(Shown("MenuManager.RunningGamesPanel"));
        // Accepting there starts the game, opens the running list and places the game first in it.
        Assert.Equal(0, OnlinePlayManager.Instance.GetIndex(id));
    }

    [Fact]
    public void TheNextGameWaitingForMeIsOfferedAndOpensAndTheEndScreenRowsWaitForTheEnd()
    {
        // In the first game the player moves first; in the second the rival does, and that call
        // skips signing in again.
        var current = RankedGame(rivalFirst: false);
        var waiting = RankedGame(signIn: false);
        Do("click RunningGame(Clone)");
        Scene.Wait(3);
        Assert.Equal(current, GameHolder.Instance.CurrentGameGuid);
        // Click returns false: the end-screen row button does not respond while the game is still
        // running.
        Assert.False(UnityEngine.EventSystems.EventSystem.Click(Scene.Find("EndGamePlayer.ShowMapButton")));
        Assert.False(Shown("GoToNextGameManager"));
        // The other side's castle in the other game makes that game wait for this player.
        var served = Server.State.Games[waiting];
        var move = MoveGenerator.MapMoves(served.Game, served.Game.Players[served.Game.AwaitingInputFromPlayers.Single()])[0];
        // The rival's castle in the second game makes it wait for the player, which brings up the
        // next-game offer with the rival's name.
        OnServer(rival, "ddNetGameBVBHub", "EndTurn", new EndTurnSignal { GameId = waiting, Signals = { new RequestMapChoiceAndPlaceCastleSignal { GameId = waiting, OptionalMap = move.Args[0] == 1, CastlefieldId = move.Args[1] } } });
        Scene.Wait(2);
        Assert.True(Shown("GoToNextGameManager.Holder"));
        Assert.StartsWith("Rival", Text("GoToNextGameManager.title"));
        Do("click GoToNextGameManager");
        Scene.Wait(5);
        // Clicking the offer switches the current game to the waiting one.
        Assert.Equal(waiting, GameHolder.Instance.CurrentGameGuid);
    }

    [Fact]
    public void RejectingThePrivacyPolicyCancelsTheRegistration()
    {
        Scene.Wait(5);
        Do("call RegisterPanel.Show");
        Do("type RegisterPanel.EmailField rita@example.org");
        Do("type RegisterPanel.PasswordField secret");
        Do("type RegisterPanel.RepeatField secret");
        Do("call RegisterPanel.RegisterClicked");
        Scene.Wait(1);
        // The identity given at registration, before the policy is answered.
        var rejected = ddNetIdentityManager.Instance.ddNetId;
        Do("call PrivacySignerManager.RejectClicked");
        // Rejecting the policy leaves no session token.
        Assert.Null(ServerConnection.Token);
        Do("call MenuManager.ProfileClicked");
        Scene.Wait(2);
        Assert.NotEqual(Guid.Empty, ddNetIdentityManager.Instance.ddNetId);
        // Opening the profile afterwards gives a new non-empty identity, not the rejected one.
        Assert.NotEqual(rejected, ddNetIdentityManager.Instance.ddNetId);
    }
}
