/*
 * End-to-end tests drive the game client's password reset, profile, friends, ranking, chat,
 * controller navigation, privacy prompt, merge info, in-game chat, awards and replay screens
 * through the command strings that Do takes ("call", "click", "type", "key", "wait"), then check
 * both the scene and the in-process server state under Server.State. Scene.Wait advances the
 * client so that server replies are applied before the asserts, which is why almost every action
 * is followed by a wait. The helpers share process-wide state: As swaps ServerConnection.Token for
 * another player's session, Offline repoints GAME_SERVER_URL, and the controller test sets
 * GAME_CONTROLLER. Each test makes fresh addresses and names from Guids, so accounts left on the
 * server by earlier tests never collide with new ones.
 */
using System;
using System.Linq;
using ddNet.BaseLogic.Messaging.ddNetMessaging.Signals;
using ddNet.BaseLogic.Shared;
using ddNet.BaseLogic.ddNetMessaging.Signals;
using ddNet.BaseLogic.ddNetMessaging.Signals.Chat;
using ddNet.BaseLogic.ddNetMessaging.Signals.Social;
using ddNet.BaseLogic.Net;
using ddNet.Logic.Base.ddNetMessaging;
using ddNetAccountServices;
using GameServer;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class AccountTests : Play
{
    static string NewEmail()
    {
        return "p" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@mail.com";
    }

    /// <summary>Registers an account with an e-mail address and password; resolves with the server's reply.</summary>
    static SessionInfo SignIn(string email, string password)
    {
        SessionInfo session = null;
        // Register is always true, yet the tests call this again for an address that already
        // exists and expect the old password to give null and the current one a session. Null also
        // results when no reply is applied within the 0.1 s wait, because session is only set
        // inside the Done callback.
        AccountService.Login(new LoginSignal { Email = email, Password = password, DisplayName = "Mailer", Register = true }).Done(s => session = s);
        Scene.Wait(0.1f);
        return session;
    }

    /// <summary>The login panel's forgot-password button opens the reset.</summary>
    static void OpenReset()
    {
        // The forgot-password button sits on the login panel, so the panel is shown before it is
        // clicked.
        Do("call LoginPanel.Show");
        Do("click LoginPanel.ForgotPasswordButton");
    }

    static void TypeAddress(string email)
    {
        var parts = email.Split('@', '.');
        Do("type ResetPasswordManager.EmailTextField1 " + parts[0]);
        Do("type ResetPasswordManager.EmailTextField2 " + parts[1]);
        Do("type ResetPasswordManager.EmailTextField3 " + parts[2]);
    }

    static void TypeCode(string code, string password, string repeat)
    {
        Do("type ResetPasswordManager.CodeTextField " + code);
        Do("type ResetPasswordManager.PasswordTextField " + password);
        Do("type ResetPasswordManager.RepeatTextField " + repeat);
    }

    static bool Red(string label)
    {
        // The label counts as marked only when its colour is exactly Color.red; any other colour
        // counts as not marked.
        return Scene.Find(label).GetComponent<Text>().color == Color.red;
    }

    [Fact]
    public void AForgottenPasswordIsResetWithTheMailedCode()
    {
        var email = NewEmail();
        SignIn(email, "old");
        OpenReset();
        // Opening the reset hides the login panel at once, before any server call.
        Assert.False(LoginPanel.Instance.Shown);
        TypeAddress(email);
        Do("call ResetPasswordManager.RequestCode");
        Scene.Wait(0.5f);
        Assert.True(ResetPasswordManager.Instance.Shown);
        // Each answer takes the block away.
        Assert.False(LoadingBlockerManager.Instance.Shown);
        // The mailed code is taken as the last space-separated word of the newest mail held for
        // this address on the server.
        var code = GameServer.Server.State.Mailbox[email].Last().Split(' ').Last();
        TypeCode(code, "new", "new");
        Do("call ResetPasswordManager.ResetPassword");
        Scene.Wait(0.5f);
        Assert.True(LoginPanel.Instance.Shown);
        Assert.False(LoadingBlockerManager.Instance.Shown);
        // A null session means the server refused the sign-in, so the old password no longer works
        // after the reset.
        Assert.Null(SignIn(email, "old"));
        Assert.NotNull(SignIn(email, "new"));
    }

    [Fact]
    public void AMalformedAddressIsMarkedAndNoCodeIsRequested()
    {
        OpenReset();
        // The whole malformed address goes into the first field, so the check fails on the client,
        // the label turns red and the blocker never appears because no request is sent.
        Do("type ResetPasswordManager.EmailTextField1 a@b");
        Do("call ResetPasswordManager.RequestCode");
        Scene.Wait(0.5f);
        Assert.True(Red("ResetPasswordManager.EmailLabel"));
        Assert.True(ResetPasswordManager.Instance.Shown);
        Assert.False(LoadingBlockerManager.Instance.Shown);
    }

    [Fact]
    public void AnEmptyCodeAndPasswordsThatDifferAreMarked()
    {
        OpenReset();
        TypeAddress(NewEmail());
        // With an empty code and different passwords, the test expects the code and repeat labels
        // marked and the first password label left unmarked.
        TypeCode("", "one", "two");
        Do("call ResetPasswordManager.ResetPassword");
        Assert.True(Red("ResetPasswordManager.CodeLabel"));
        Assert.False(Red("ResetPasswordManager.PasswordLabel"));
        Assert.True(Red("ResetPasswordManager.RepeatLabel"));
        Assert.True(ResetPasswordManager.Instance.Shown);
    }

    [Fact]
    public void AWrongCodeIsRefusedByTheServer()
    {
        var email = NewEmail();
        SignIn(email, "old");
        OpenReset();
        TypeAddress(email);
        Do("call ResetPasswordManager.RequestCode");
        Scene.Wait(0.5f);
        var code = GameServer.Server.State.Mailbox[email].Last().Split(' ').Last();
        // The typed code always differs from the real one: if the mailed code happens to be
        // 123456, 654321 is typed instead.
        TypeCode(code == "123456" ? "654321" : "123456", "new", "new");
        Do("call ResetPasswordManager.ResetPassword");
        Scene.Wait(0.5f);
        Assert.Equal("The code is not valid.", LoadingBlockerManager.Instance.MessageText.text);
        // Closing the error returns to step two of the reset, and the old password still signs in.
        Do("click LoadingBlockerManager.Button");
        Assert.True(ResetPasswordManager.Instance.Shown);
        Assert.NotNull(SignIn(email, "old"));
    }

    /// <summary>Runs the action, and the loop for its answers, with the server address on a closed port (no network).</summary>
    static void Offline(Action action)
    {
        var url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
        // Program.FreePort supplies a port on the loopback address, so the request cannot be
        // completed.
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + Program.FreePort() + "/");
        // The wait runs inside the try so that the failed replies are handled while the address
        // still points nowhere; finally restores the old value, and a null url removes the
        // variable again.
        try { action(); Scene.Wait(0.5f); }
        finally { Environment.SetEnvironmentVariable("GAME_SERVER_URL", url); }
    }

    [Fact]
    public void AResetThatCannotReachTheServerShowsTheErrorAndThenStepTwoAgain()
    {
        OpenReset();
        TypeAddress(NewEmail());
        TypeCode("123456", "new", "new");
        Offline(() => Do("call ResetPasswordManager.ResetPassword"));
        Assert.Equal("The request could not be completed.", LoadingBlockerManager.Instance.MessageText.text);
        Do("click LoadingBlockerManager.Button");
        Assert.True(ResetPasswordManager.Instance.Shown);
    }

    // ---- profile, friends, ranking ----

    static string NewName(string start)
    {
        // Six hex digits from a new Guid make the name unique, for example "Neo" becomes
        // "Neo1a2b3c".
        return start + Guid.NewGuid().ToString("N").Substring(0, 6);
    }

    /// <summary>Sends the calls that the action makes with the other player's session.</summary>
    static void As(SessionInfo other, Action action)
    {
        var mine = ServerConnection.Token;
        // Only the calls made while the action runs carry the other session's token. The token is
        // put back before the wait, so whatever the client sends during the wait goes out as this
        // player again.
        ServerConnection.Token = other.Token;
        action();
        ServerConnection.Token = mine;
        Scene.Wait(0.2f);
    }

    /// <summary>The other player asks this (signed-in) player to be friends.</summary>
    static void AsksMe(SessionInfo other)
    {
        var me = Me().Id;
        // The request names only this player's account id as the friend, and it is sent under the
        // other player's session.
        As(other, () => Assets._DDNetLibs.Net.Net.Social.PublishFriendRequest(new FriendInfoSignal(new ddNet.BaseLogic.Profile.FriendInfo { ddNetAccountID = me })));
    }

    static ServerAccount Me()
    {
        // The server-side record of the player the client holds as signed in, looked up by the id
        // in AccountInformationHolder.
        return Server.State.Accounts[AccountInformationHolder.Instance.Id];
    }

    static void OpenProfile()
    {
        // The first wait gives the scene time to start before the profile is opened; the second
        // lets the profile data arrive.
        Scene.Wait(3);
        Do("call MenuManager.ProfileClicked");
        Scene.Wait(1);
    }

    static string Input(string name)
    {
        return Scene.Find(name).GetComponent<InputField>().text;
    }

    [Fact]
    public void TheOwnProfileShowsItsStatisticsAndRating()
    {
        OpenProfile();
        var stats = Me().StatisticsFor("bvb");
        // The server record is changed directly before the statistics and ranking tabs are opened,
        // so the client shows the values it loads then.
        stats.Elo = 1234; stats.Played = 5; stats.Won = 3; stats.Lost = 2;
        Do("call ProfileManager.StatisticsClicked");
        Do("call ProfileManager.RankingClicked");
        Scene.Wait(0.5f);
        Assert.Equal(Me().DisplayName, Input("ProfileManager.NameInputField"));
        Assert.Equal("1234", Text("ProfileManager.ELOText"));
        Assert.Equal("3", Text("ProfileManager.GamesWonText"));
        Assert.Equal("5", BVBStatisticsManager.Instance.Statistics.PlayedMatches.ToString());
        Assert.Equal("Online now", Text("ProfileManager.LastOnlineData"));
        // For a rating of 1234 the test expects the third rank image shown and the first one
        // hidden.
        Assert.True(Shown("ProfileManager.RankImages3"));
        Assert.False(Shown("ProfileManager.RankImages1"));
    }

    [Fact]
    public void TheNameAndPictureAreChanged()
    {
        OpenProfile();
        var name = NewName("Neo");
        Do("type ProfileManager.NameInputField " + name);
        // The picture is chosen by its name, and the same name is expected as the server's picture
        // url and as the texture name in the profile.
        Do("call ProfileManager.ImageChosen bvb_3");
        Scene.Wait(0.5f);
        Assert.Equal(name, Me().DisplayName);
        Assert.Equal("bvb_3", Me().ProfilePicUrl);
        Assert.Equal("bvb_3", ProfileManager.Instance.ProfileImage.texture.name);
        Assert.False(LoadingBlockerManager.Instance.Shown);
    }

    [Fact]
    public void ANameAlreadyTakenIsRefused()
    {
        var taken = AccountOnServer(NewName("Taken")).DisplayName;
        OpenProfile();
        var mine = Me().DisplayName;
        Do("type ProfileManager.NameInputField " + taken);
        Scene.Wait(0.5f);
        Assert.Equal("This name is already taken.", LoadingBlockerManager.Instance.MessageText.text);
        // After the refusal the field shows the player's own name again and the server name is
        // unchanged.
        Assert.Equal(mine, Input("ProfileManager.NameInputField"));
        Assert.Equal(mine, Me().DisplayName);
    }

    [Fact]
    public void TheProfileIsDeletedAfterTwoConfirmations()
    {
        OpenProfile();
        var id = Me().Id;
        Do("call ProfileManager.DeleteProfile");
        // The first confirmation leaves the account on the server; only the second deletes it and
        // clears the client's token.
        Do("call YesNoActionPanelManager.DoAction1");
        Scene.Wait(0.5f);
        Assert.True(Server.State.Accounts.ContainsKey(id));
        Do("call YesNoActionPanelManager.DoAction1");
        Scene.Wait(0.5f);
        Assert.False(Server.State.Accounts.ContainsKey(id));
        Assert.Null(ServerConnection.Token);
    }

    [Fact]
    public void ALeaderboardRowOpensThatPlayersProfile()
    {
        var best = AccountOnServer(NewName("Best"));
        // The rating is 9000 plus the number of accounts, so each newer "Best" account outranks
        // any made earlier on the same server state: with 12 accounts it gets 9012, and a later
        // run with 13 gets 9013.
        Server.State.Accounts[best.AccountId].StatisticsFor("bvb").Elo = 9000 + Server.State.Accounts.Count;
        OpenProfile();
        Do("call ProfileManager.RankingClicked");
        Scene.Wait(0.5f);
        // Row 0 of the top ten is the highest rating, so it must be the account just given the top
        // rating.
        Assert.Equal(best.DisplayName, Scene.Find("RankingManager.Top10Ranks0").GetComponent<RankData>().NameText.text);
        Do("click RankingManager.Top10Ranks0");
        Scene.Wait(0.5f);
        Assert.Equal(best.AccountId, ProfileManager.Instance.ID);
        Assert.Equal(best.DisplayName, Input("ProfileManager.NameInputField"));
        // The add button shows because the opened profile belongs to a player who is not yet a
        // friend.
        Assert.True(Shown("ProfileManager.AddButton"));
    }

    [Fact]
    public void AFoundPlayerIsAddedAndAcceptsAndThenRemovesTheFriendship()
    {
        var friend = AccountOnServer(NewName("Pal"));
        OpenProfile();
        Do("type ProfileManager.SearchInputField " + friend.DisplayName);
        Scene.Wait(0.5f);
        // The search for a unique display name yields one result button, which is clicked to open
        // that player's profile.
        Do("click ProfileSmallButton(Clone)");
        Scene.Wait(0.5f);
        Assert.Equal(friend.AccountId, ProfileManager.Instance.ID);
        Do("call ProfileManager.AddFriendClicked");
        Scene.Wait(0.5f);
        // Until the other player answers, the friend's entry carries the " (Pending Reply)"
        // suffix.
        Assert.Equal(friend.DisplayName + " (Pending Reply)", Scene.Find("ProfileSmallButton(Clone)").GetComponent<ProfileSmallButton>().Name.text);
        var me = Me().Id;
        As(friend, () => Assets._DDNetLibs.Net.Net.Social.AnswerFriendRequest(new AnswerFriendRequestSignal(true, false, me)));
        Scene.Wait(1);
        Assert.Equal(friend.DisplayName, Scene.Find("ProfileSmallButton(Clone)").GetComponent<ProfileSmallButton>().Name.text);
        // When the friend removes the friendship, the server list empties and the profile shows
        // its no-friends info.
        As(friend, () => Assets._DDNetLibs.Net.Net.Social.RemoveFriend(new GuidSignal(me)));
        Scene.Wait(1);
        Assert.Empty(Me().Friends);
        Assert.True(Shown("ProfileManager.InfoFriends"));
    }

    [Fact]
    public void AFriendRequestIsAcceptedOrRejected()
    {
        var first = AccountOnServer(NewName("Ann"));
        var second = AccountOnServer(NewName("Bob"));
        OpenProfile();
        foreach (var other in new[] { first, second })
            AsksMe(other);
        Do("call MenuManager.ProfileClicked");
        Scene.Wait(0.5f);
        // Which of the two requests appears first is not fixed by the test, so the opened
        // profile's ID is read back and the other id becomes rest.
        Do("click ProfileSmallButton(Clone)");
        Scene.Wait(0.5f);
        Assert.True(Shown("ProfileManager.AcceptButton"));
        var asked = ProfileManager.Instance.ID;
        Do("call ProfileManager.AcceptFriendship");
        Scene.Wait(0.5f);
        Assert.True(Me().Friends[asked].AcceptedSelf && Me().Friends[asked].AcceptedOther);
        var rest = asked == first.AccountId ? second.AccountId : first.AccountId;
        // The answer reloads the own profile, where the other request is still first.
        Do("click ProfileSmallButton(Clone)");
        Scene.Wait(0.5f);
        Do("call ProfileManager.RejectFriendship");
        Scene.Wait(0.5f);
        Assert.False(Me().Friends.ContainsKey(rest));
        // The rejection must reach the asker as a message in their outbox whose type name is
        // NotifyFriendRequestAnswer.
        Assert.Contains(Server.State.Accounts[rest].Outbox, m => m.Type == typeof(NotifyFriendRequestAnswer).FullName);
    }

    [Fact]
    public void ARequestAcceptedOnAPlayersCardIsKeptAcceptedForWhenTheServerCannotBeReached()
    {
        var asker = AccountOnServer(NewName("Asker"));
        OpenProfile();
        AsksMe(asker);
        foreach (var card in new[] { "BVBSmallProfileManager", "SmallProfileIndependent" })
        {
            // Both card types are opened for the asker with the same Init arguments and accept the
            // request in turn.
            Do("call " + card + ".Init false false " + asker.AccountId + " " + asker.DisplayName + " bvb_1 false false true");
            Do("call " + card + ".AcceptFriendship");
            Scene.Wait(0.5f);
            ddNet.BaseLogic.Profile.FriendInfo kept = null;
            // The friends list is read while the server cannot be reached, so it must come from
            // what the client kept after accepting; if the callback never runs, kept stays null
            // and the next line fails with a NullReferenceException.
            Offline(() => ProfileRepo.Instance.MyFriends.Done(friends => kept = friends[asker.AccountId]));
            Assert.True(kept.AcceptedSelf && kept.AcceptedOther);
        }
    }

    // ---- chat ----

    static void Say(SessionInfo from, Guid to, string text)
    {
        // The message is sent as the other player to this player's account id.
        As(from, () => Assets._DDNetLibs.Net.Net.Social.ChatToUser(new ChatToUserSignal(to, new ChatThreadMessage { Message = text })));
    }

    static string[] Lines()
    {
        // The texts of the chat elements under the thread's content, in hierarchy order.
        return ChatThreadsManager.Instance.MessagesContent.GetComponentsInChildren<ChatElement>().Select(e => e.MessageText.text).ToArray();
    }

    [Fact]
    public void AChatWithAFriendIsReadAnsweredAndKeptUpToDate()
    {
        var friend = AccountOnServer(NewName("Chatty"));
        OpenProfile();
        var me = Me().Id;
        Say(friend, me, "hi");
        Scene.Wait(1);
        // A message that arrives while the profile is open shows a notification before the
        // messages screen is visited.
        Assert.Equal("New message", NotificationsManager.Instance.Text.text);
        Do("call MenuManager.MessagesClicked");
        Scene.Wait(0.5f);
        Assert.True(Shown("ChatThreadInfoObject.NewMessagesIndicator"));
        Assert.True(Shown("MenuManager.NewChatMessageIndicator"));
        Do("click ChatThreadInfoObject(Clone)");
        Scene.Wait(0.5f);
        Assert.False(Shown("ChatThreadInfoObject.NewMessagesIndicator"));
        Assert.Equal(new[] { "hi" }, Lines());
        // Typing into the message field is enough to send the line; no separate send call is made.
        Do("type ChatThreadsManager.MessageInputField hello");
        Scene.Wait(0.5f);
        Say(friend, me, "how are you");
        Scene.Wait(1);
        Assert.Equal(new[] { "hi", "hello", "how are you" }, Lines());
        var thread = Server.State.ThreadOf(me, friend.AccountId);
        Assert.Equal(3, thread.ChatMessages.Count);
        // Three messages are on the server, yet the test expects a read count of 2: the line that
        // arrives after the thread was opened is not counted as read.
        Assert.Equal(2, Me().ReadCounts[thread.ChatThreadId]);
    }

    [Fact]
    public void AFriendRequestInTheThreadIsAcceptedAndTheNextMessageShowsAsUnread()
    {
        var friend = AccountOnServer(NewName("Asker"));
        OpenProfile();
        var me = Me().Id;
        AsksMe(friend);
        Do("call MenuManager.MessagesClicked");
        Scene.Wait(0.5f);
        Do("click ChatThreadInfoObject(Clone)");
        Scene.Wait(0.5f);
        // The pending request shows inside the thread as a notification naming the asker.
        Assert.Equal(friend.DisplayName + " wants to be your friend", Text("FriendNotification.MessageText"));
        Do("click FriendNotification.AcceptButton");
        Scene.Wait(0.5f);
        Assert.True(Me().Friends[friend.AccountId].AcceptedSelf);
        // Accepting sets this player's side on both accounts: accepted by self here, accepted by
        // the other on the asker's record.
        Assert.True(Server.State.Accounts[friend.AccountId].Friends[me].AcceptedOther);
        // The answered request leaves the thread; the next message shows as unread.
        Say(friend, me, "thanks");
        // Leaving through the play screen and coming back reloads the thread list, so the unread
        // mark reflects the new message.
        Do("call MenuManager.PlayClicked");
        Do("call MenuManager.MessagesClicked");
        Scene.Wait(0.5f);
        Assert.True(Shown("ChatThreadInfoObject.NewMessagesIndicator"));
    }

    // ---- a controller build ----

    /// <summary>Typed lines as the start runs them, a key followed by the frames that move the focus.</summary>
    static void Walk(params string[] lines)
    {
        foreach (var line in lines)
        {
            Do(line);
            // Only key lines get the extra 0.2 s for the focus to move; wait, type and call lines
            // run as they are.
            if (line.StartsWith("key")) Scene.Wait(0.2f);
        }
    }

    // A controller build with no pointer input: the stick, A, B and the bumpers change the picture, accept a friend
    // request, find and add a friend (A closes a short search's message block), write in a thread, register and accept
    // the privacy prompt, reset the password from the login panel (A closes a wrong code's block) and sign in with it,
    // with no exception; the profile panel has the focus back after the prompt and the sign-in.
    [Fact]
    public void AControllerWalksTheAccountScreens()
    {
        // JoystickButton0 and JoystickButton1 act as the controller's A and B buttons.
        const string A = "key JoystickButton0", B = "key JoystickButton1";
        // The variable is set before NewScene, so the new scene starts as a controller build;
        // finally removes it again so later tests run without it.
        Environment.SetEnvironmentVariable("GAME_CONTROLLER", "1");
        try
        {
            NewScene();
            Walk("wait 5", "key Down", "key LeftBumper", "wait 2", A, A, "wait 1", "key Down", "key Right", A, "wait 1", B);
            // After the first walk the picture chosen with the stick and A is "bvb_1".
            Assert.Equal("bvb_1", Me().ProfilePicUrl);
            var asker = AccountOnServer(NewName("Asker"));
            AsksMe(asker);
            Walk("key RightBumper", "key LeftBumper", "wait 2", "key Down", A, A, "wait 1", A, A, "wait 1");
            Assert.True(Me().Friends[asker.AccountId].AcceptedSelf);
            var pal = AccountOnServer(NewName("Pal"));
            Walk("key Down", A, "key Right", A, "type ProfileManager.SearchInputField ab", "wait 1", A);
            // After the short search "ab", A has closed the message block and the focus is back on
            // the search field.
            Assert.False(LoadingBlockerManager.Instance.Shown);
            Assert.Equal(ProfileManager.Instance.SearchInputField.gameObject, EventSystem.current.currentSelectedGameObject);
            Walk("type ProfileManager.SearchInputField " + pal.DisplayName, "wait 1", A, "wait 1", A, A, "wait 1");
            Assert.True(Me().Friends[pal.AccountId].AcceptedSelf);
            Walk("key LeftBumper", "wait 1", A, "wait 1", "key Right", "key Down", A, "type ChatThreadsManager.MessageInputField hello", "wait 1");
            Assert.Contains("hello", Lines());
            var email = NewEmail();
            Walk("key RightBumper", "key LeftBumper", "wait 2", "key Right", A, "type RegisterPanel.EmailField " + email, "key Down", "type RegisterPanel.PasswordField old",
                "key Down", "type RegisterPanel.RepeatField old", "key Down", A, "wait 1", A, "key Down", A, "key Down", A, "key Down", A, "wait 1");
            // Single throws unless exactly one server account has this address, so registering
            // twice would also fail the test.
            Assert.True(Server.State.Accounts.Values.Single(a => a.Email == email).PrivacySigned);
            var parts = email.Split('@', '.');
            Walk("key Left", A, "key Down", "key Down", "key Down", A, A, "type ResetPasswordManager.EmailTextField1 " + parts[0], "key Right",
                "type ResetPasswordManager.EmailTextField2 " + parts[1], "key Right", "type ResetPasswordManager.EmailTextField3 " + parts[2], "key Right", A, "wait 1");
            var code = Server.State.Mailbox[email].Last().Split(' ').Last();
            // A wrong code is typed first; the final A closes the error block, and the reset is
            // then repeated with the mailed code.
            Walk("type ResetPasswordManager.CodeTextField " + (code == "123456" ? "654321" : "123456"), "type ResetPasswordManager.PasswordTextField new",
                "type ResetPasswordManager.RepeatTextField new", "key Down", "key Down", "key Down", A, "wait 1", A);
            Assert.False(LoadingBlockerManager.Instance.Shown);
            Walk("type ResetPasswordManager.CodeTextField " + code, "key Down", "type ResetPasswordManager.PasswordTextField new", "key Down",
                "type ResetPasswordManager.RepeatTextField new", "key Down", A, "wait 1");
            Assert.True(LoginPanel.Instance.Shown);
            Walk("type LoginPanel.EmailField " + email, "type LoginPanel.PasswordField new", "key Up", A, "wait 1");
            Assert.Equal(email, Me().Email);
            // After signing in, the profile panel holds the focus again.
            Assert.Equal(ProfileManager.Instance.ProfilePanel.gameObject, EventSystem.current.currentSelectedGameObject);
            // No errors were logged by the engine loop during the whole walk.
            Assert.Empty(EngineLoop.Errors);
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_CONTROLLER", null);
        }
    }

    // Up and down on a controller walk the search results in turn, the middle one included.
    [Fact]
    public void AControllerWalksEachSearchResult()
    {
        var name = NewName("Trio");
        // Three accounts share one prefix and differ only in the last letter, so one search finds
        // all three.
        foreach (var end in new[] { "a", "b", "c" }) AccountOnServer(name + end);
        NewControllerScene();
        Walk("wait 5", "key Down", "key LeftBumper", "wait 2", "key Down", "key JoystickButton0", "key JoystickButton0",
            "type ProfileManager.SearchInputField " + name, "wait 1");
        // "wait 0" checks the first selection without moving, then Up twice and Down once select
        // b, c and b again, so the middle result is reached from both sides.
        foreach (var (key, end) in new[] { ("wait 0", "a"), ("key Up", "b"), ("key Up", "c"), ("key Down", "b") })
        {
            Walk(key);
            Assert.Equal(name + end, EventSystem.current.currentSelectedGameObject.GetComponent<ProfileSmallButton>().Name.text);
        }
    }

    // ---- privacy, achievements, account merge ----

    [Fact]
    public void ThePrivacyPolicyEulaAndTermsAreSignedOnceAllAreTicked()
    {
        // Registering opens the prompt.
        var email = NewEmail();
        Scene.Wait(5);
        Do("call RegisterPanel.Show");
        Do("type RegisterPanel.EmailField " + email);
        Do("type RegisterPanel.PasswordField secret");
        Do("type RegisterPanel.RepeatField secret");
        Do("call RegisterPanel.RegisterClicked");
        Scene.Wait(1);
        // The account is looked up by address, because the test only knows the e-mail it
        // registered with.
        var account = Server.State.Accounts.Values.Single(a => a.Email == email);
        Do("click PrivacySignerManager.EulaToggle");
        Do("click PrivacySignerManager.PrivacyToggle");
        Do("click PrivacySignerManager.AcceptButton");
        Scene.Wait(0.5f);
        // With only two of the three boxes ticked, Accept leaves the prompt on its "Enter"
        // transition and nothing is signed.
        Assert.Equal("Enter", Scene.Get<PrivacySignerManager>().GetComponent<zfUGUITweener>().CurrentTransition);
        Do("click PrivacySignerManager.TermsOfUseToggle");
        Do("click PrivacySignerManager.AcceptButton");
        Scene.Wait(0.5f);
        Assert.True(account.PrivacySigned);
    }

    [Fact]
    public void TheAccountMergeInfoNamesTheAccountAndItsKey()
    {
        OpenProfile();
        Do("key Get Merge Infos");
        Scene.Wait(0.5f);
        // The message joins the display name and merge key in exactly this format.
        Assert.Equal("AccName: " + Me().DisplayName + " / Key: " + Me().MergeKey, LoadingBlockerManager.Instance.MessageText.text);
    }

    [Fact]
    public void InGameChatHistoryLoadsOnEnteringAndNewLinesAreSent()
    {
        var other = AccountOnServer(NewName("Rival"));
        OpenProfile();
        var me = Me();
        var game = Server.State.Games[RankedGameWith(other.Token)];
        // The line is sent before this player enters the game, so it can only appear through the
        // history loaded on entering.
        As(other, () => MessageManager.GameHub.ChatInGame(new ChatInGameSignal { GameId = game.Id, ChatThreadMessage = new ChatThreadMessage { Sender = other.AccountId, ChatThreadId = game.Id.ToString(), Message = "hf" } }));
        Do("call MenuManager.RunningClicked");
        Scene.Wait(1);
        Do("click RunningGame(Clone)");
        Scene.Wait(3);
        Do("type GameChatManager.InputField gg");
        Scene.Wait(0.5f);
        Assert.Equal("gg", game.Chat.ChatMessages.Last().Message);
        var lines = GameChatManager.Instance.ContentTransform.GetComponentsInChildren<GameChatElement>().Select(e => e.ContentText.text).ToArray();
        // Each line shows the sender's display name, a colon and the message, oldest first.
        Assert.Equal(new[] { other.DisplayName + ": hf", me.DisplayName + ": gg" }, lines);
    }

    [Fact]
    public void AColourWonByAnotherPlayerShowsItsSmallAwardStillOpen()
    {
        var players = new System.Collections.Generic.List<ddNet.Logic.BVB.Model.Player> { new ddNet.Logic.BVB.Model.Player(Guid.NewGuid(), "A", null), new ddNet.Logic.BVB.Model.Player(Guid.NewGuid(), "B", null) };
        var game = new ddNet.Logic.BVB.Model.Game(Guid.NewGuid(), ddNet.BaseLogic.BaseModel.GameType.LocalGame, 60, players, ddNet.Logic.BVB.Model.SetupRule.STD, 1);
        // Award 0 is won only by the first player; award 1 is won by both.
        game.CompletionBonuses[0].Add(game.PlayerGuidsSorted[0]);
        game.CompletionBonuses[1].Add(game.PlayerGuidsSorted[0]);
        game.CompletionBonuses[1].Add(game.PlayerGuidsSorted[1]);
        AwardManager.Instance.Init();
        // The awards are shown for the second player, who won none of them alone.
        AwardManager.Instance.UpdateData(game.Players[game.PlayerGuidsSorted[1]], game);
        // Award 0, won only by the other player, takes the first slot with its small sprite.
        Assert.Same(AwardManager.Instance.smallAwardSprites[0], Scene.Find("AwardManager.awardSlots0").GetComponent<SpriteRenderer>().sprite);
        // A colour won twice takes no slot, so the next colour moves up.
        Assert.Same(AwardManager.Instance.bigAwardSprites[2], Scene.Find("AwardManager.awardSlots1").GetComponent<SpriteRenderer>().sprite);
        // Slot 5 stays hidden for this game.
        Assert.False(Shown("AwardManager.awardSlots5"));
    }

    [Fact]
    public void ThePlayersCardInAGameShowsTheirStatisticsAndSendsAFriendRequest()
    {
        var other = AccountOnServer(NewName("Card"));
        Server.State.Accounts[other.AccountId].StatisticsFor("bvb").Won = 4;
        OpenProfile();
        // The card is opened for the other account with fixed Init arguments, and its won count
        // comes from the server record set above.
        Do("call BVBSmallProfileManager.Init false false " + other.AccountId + " " + other.DisplayName + " bvb_1 false true false");
        Scene.Wait(0.5f);
        Assert.Equal("4", Text("BVBSmallProfileManager.GamesWonText"));
        Assert.True(Shown("BVBSmallProfileManager.RankImages1"));
        Assert.True(Shown("BVBSmallProfileManager.AddButtonIcon"));
        Do("call BVBSmallProfileManager.AddFriendClicked");
        Scene.Wait(0.5f);
        // Sending the request from the card sets this player's side of the friendship on the
        // server.
        Assert.True(Me().Friends[other.AccountId].AcceptedSelf);
    }

    [Fact]
    public void TheCardsOfAnOnlineGameShowEachPlayer()
    {
        var other = AccountOnServer(NewName("Seat"));
        Server.State.Accounts[other.AccountId].StatisticsFor("bvb").Played = 7;
        OpenProfile();
        var me = Me();
        var players = new System.Collections.Generic.List<ddNet.Logic.BVB.Model.Player> { new ddNet.Logic.BVB.Model.Player(me.Id, me.DisplayName, null), new ddNet.Logic.BVB.Model.Player(other.AccountId, other.DisplayName, "bvb_4") };
        var game = new ddNet.Logic.BVB.Model.Game(Guid.NewGuid(), ddNet.BaseLogic.BaseModel.GameType.ServersideMultiplayer, 60, players, ddNet.Logic.BVB.Model.SetupRule.STD, 1);
        // The game is registered with this player as its only local player and made current, so
        // the cards are built from its two seats.
        GameHolder.Instance.Games[game.Id] = new GameData<ddNet.Logic.BVB.Model.Game, ddNet.Logic.BVB.Model.Player, ddNet.Logic.BVB.Model.Statistics> { Data = game, LocalPlayers = { me.Id } };
        GameHolder.Instance.CurrentGameGuid = game.Id;
        Do("call AllSmallProfilesManager.UpdateData");
        Scene.Wait(0.5f);
        var card = AllSmallProfilesManager.Instance.SmallProfiles[1];
        Assert.Equal(other.DisplayName, card.Name.text);
        Assert.Equal("7", card.GamesPlayedText.text);
        Assert.Equal("bvb_4", card.ProfileImage.texture.name);
        // Only the other player's card can send a friend request; this player's own card cannot.
        Assert.True(card.AddButton.interactable);
        Assert.False(AllSmallProfilesManager.Instance.SmallProfiles[0].AddButton.interactable);
        // With two players the third card stays hidden.
        Assert.False(Shown("AllSmallProfilesManager.SmallProfiles2"));
    }

    // Both seats give up, so the server's AI plays the game to its end: leaving the end screen announces the achievements
    // (a seat that was given up counts as lost), and the replay that the end screen's toggle keeps is listed, played,
    // paused, stepped, played to its end and deleted.
    [Fact]
    public void AnOnlineGameGivenUpByBothSeatsAnnouncesItsAchievementsAndKeepsItsReplay()
    {
        var other = AccountOnServer(NewName("Rival"));
        OpenProfile();
        var me = Me();
        var game = Server.State.Games[RankedGameWith(other.Token, false)];
        // The other seat gives up first, under its own session.
        As(other, () => MessageManager.GameHub.Surrender(new ddNet.BaseLogic.ddNetMessaging.Signals.Interactions.SurrenderSignal { GameId = game.Id, PlayerId = other.AccountId }));
        Do("call OptionsManager.SetSpeed 1");
        Do("click RunningGame(Clone)");
        Scene.Wait(3);
        Do("call MainGameScreenManager.SurrenderClicked");
        Do("call YesNoActionPanelManager.DoAction1");
        // Polls for up to 30 seconds until the end screen shows a player name.
        for (int i = 0; i < 30 && Text("EndGamePlayer.PlayerName") == ""; i++) Scene.Wait(1);
        Do("click EndGameScreenController.ReplayToggle");
        Do("call EndGameScreenController.QuitClicked");
        Scene.Wait(3);
        Assert.True(Shown("NotificationsManager"));
        Assert.StartsWith("Achievement unlocked", NotificationsManager.Instance.Text.text);
        Assert.True(Shown("Achievement.PlayOnlineGame.Unlocked"));
        Assert.False(Shown("Achievement.PlayOnlineGame.Locked"));
        Assert.False(Shown("Achievement.WinOnlineGame.Unlocked"));
        Assert.True(Shown("Achievement.WinOnlineGame.Locked"));
        // Both seats count one lost game, including this one that gave up second.
        Assert.All(new[] { me.Id, other.AccountId }, id => Assert.Equal(1, Server.State.Accounts[id].StatisticsFor("bvb").Lost));

        Do("call MenuManager.ProfileClicked");
        Scene.Wait(1);
        Do("call ProfileManager.ReplayClicked");
        Scene.Wait(3);
        // The replay list must hold exactly the entry for this game.
        var entry = UnityEngine.Object.FindObjectOfType<Replay>();
        Assert.Equal(game.Id, entry.ReplayId);
        Assert.Equal(game.AdditionalData.SortedPlayerNamePairs[1].Name, entry.Player2Name.text);
        Do("call Replay.Clicked");
        Scene.Wait(1);
        Do("click ReplayManager.PauseButton");
        Scene.Wait(10);
        Assert.Equal(game.Id, GameHolder.Instance.CurrentGameGuid);
        Assert.Equal(ddNet.BaseLogic.BaseModel.GameType.Replay, GameHolder.Instance.GetCurrentGameData().Data.MetaGameInfos.GameType);
        Assert.True(Shown("ReplayManager.StepButton"));
        // The replay is paused, so one step must move the action index by exactly one.
        int paused = ReplayManager.Instance.ActionIndex;
        Do("click ReplayManager.StepButton");
        Scene.Wait(5);
        Assert.Equal(paused + 1, ReplayManager.Instance.ActionIndex);
        Do("click ReplayManager.PlayButton");
        // Polls for up to 900 seconds until the pause button goes away at the replay's end.
        for (int i = 0; i < 900 && Shown("ReplayManager.PauseButton"); i++) Scene.Wait(1);
        // Played to its end: the controls go away, and each seat has the game's score.
        Assert.Equal(Server.State.Replays[game.Id].TurnSteps.Count, ReplayManager.Instance.ActionIndex);
        Assert.False(Shown("ReplayManager.PauseButton"));
        var replayed = GameHolder.Instance.GetCurrentGameData().Data;
        // game.Players gives the seat ids compared here, and each seat's replayed score must equal
        // the final score on the server.
        Assert.All(game.Players, id => Assert.Equal(game.Game.Players[id].Score, replayed.Players[id].Score));

        Do("call MainGameScreenManager.ToMainMenuClicked");
        Scene.Wait(5);
        Do("call MenuManager.ProfileClicked");
        Scene.Wait(3);
        Do("call ProfileManager.ReplayClicked");
        Scene.Wait(3);
        Do("call Replay.DeleteClicked");
        Scene.Wait(3);
        Assert.Null(UnityEngine.Object.FindObjectOfType<Replay>());
        // Deleting removes the entry from the list and the game id from the server's replay list
        // for this account.
        Assert.DoesNotContain(game.Id, me.Replays);
    }

    [Fact]
    public void AnInGameChatLineReachesTheOtherPlayersOpenGameMarked()
    {
        var other = AccountOnServer(NewName("Rival"));
        OpenProfile();
        var game = Server.State.Games[RankedGameWith(other.Token)];
        Do("click RunningGame(Clone)");
        Scene.Wait(3);
        // The line is sent as the other player while this player has the game open, so it arrives
        // live instead of with the history.
        As(other, () => MessageManager.GameHub.ChatInGame(new ChatInGameSignal { GameId = game.Id, ChatThreadMessage = new ChatThreadMessage { Message = "hf" } }));
        Scene.Wait(1);
        Assert.Equal(other.DisplayName + ": hf", GameChatManager.Instance.ContentTransform.GetComponentsInChildren<GameChatElement>().Last().ContentText.text);
        // A line that arrives while the chat is closed turns on the new-message mark.
        Assert.True(Shown("GameChatManager.AvailableCharMessageImage"));
        // The chat button (narrow screens) opens the chat, which takes the mark away.
        Do("click GameChatManager.ChatButton");
        Assert.True(GameChatManager.Instance.Shown);
        Assert.False(Shown("GameChatManager.AvailableCharMessageImage"));
    }
}
