/*
 * Drives the game scene through the Play base's command strings (call, click, key, drag, type,
 * wait) and the Scene helpers, then checks the menu, focus, board, tile-information and prompt
 * state on the singletons those commands reach. Most tests first wait several seconds of loop time
 * before the first command, and the controller tests build their scene with NewControllerScene.
 * Tests that change process-wide state, such as the language, the screen size, the console output
 * or an environment variable, put it back in finally blocks so that later tests start from the
 * defaults. StartLocalGame is the shared setup that plays a local game against the computer up to
 * the local player's first action.
 */
using System.Linq;
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class BoardTests : Play
{
    // The options: language, animation speed, sound and music, quit.
    [Fact]
    public void OptionsSetLanguageSpeedSoundAndQuit()
    {
        Scene.Wait(5);
        Do("call MenuManager.OptionsClicked");
        Assert.True(Shown("MenuManager.OptionsPanel"));
        Assert.False(Shown("MenuManager.NewGame1Panel"));
        // The language is process-wide, so the finally puts English back even when an assertion
        // fails, and later tests' text lookups still see English.
        try
        {
            Do("click SetLanguage.German");
            // The German text for Cancel shows that the localization manager itself switched, not
            // only the toggle.
            Assert.Equal("Abbrechen", ScriptLocalization.Get("Cancel"));
            // The language toggles act as a group: turning German on turns English off.
            Assert.False(Scene.Find("SetLanguage.English").GetComponent<UnityEngine.UI.Toggle>().isOn);
            // Scene.Show renders an object's state as text, and here it shows that the toggle
            // click played the Click sound.
            Assert.Contains("playing=Click", Scene.Show(Scene.Find("SoundManager")));
        }
        finally
        {
            LocalizationManager.CurrentLanguage = "English";
        }
        Do("click SpeedFast");
        Assert.Equal(OptionsManager._.FastMovementDuration, ParameterHolder._.GUIMovementDuration);
        Do("click MainGameScreenManager.GameFxToggle");
        Do("click MainGameScreenManager.GameMusicToggle");
        Assert.False(SoundManager._.SoundOn);
        Assert.False(SoundManager._.MusicOn);
        // With both switches off, the sound manager reports that nothing is playing.
        Assert.Contains("playing=none", Scene.Show(Scene.Find("SoundManager")));
        // Quitting goes through a yes/no prompt: the exit button opens it and DoAction1 is the
        // confirming answer, and the waits let the prompt appear and the action run.
        Do("call ExitGameButton.OnClick");
        Scene.Wait(1);
        Do("call YesNoActionPanelManager.DoAction1");
        Scene.Wait(1);
        Assert.True(Application.QuitRequested);
    }

    [Fact]
    public void TheSavedSpeedAndSwitchesComeBackInANewScene()
    {
        Scene.Wait(1);
        OptionsManager._.SetSpeed(1);
        SoundManager._.ToggleSound(false);
        // NewScene rebuilds the scene, so the speed and the switches can only come from what was
        // saved.
        NewScene();
        // With the sound off, the new scene's setup plays nothing.
        Assert.Contains("playing=none", Scene.Show(Scene.Find("SoundManager")));
        // The duration is first overwritten with 1, and SetSpeed(-1) then brings back the fast
        // duration, so -1 applies the speed saved by SetSpeed(1) instead of choosing a new one.
        ParameterHolder._.GUIMovementDuration = 1f;
        OptionsManager._.SetSpeed(-1);
        Assert.Equal(OptionsManager._.FastMovementDuration, ParameterHolder._.GUIMovementDuration);
        Assert.False(SoundManager._.SoundOn);
    }

    /// <summary>
    /// A control counts as focused only when its Focus highlight is shown and the event system also
    /// has it selected.
    /// </summary>
    static bool Focused(string name)
    {
        return Shown(name + ".Focus") && EventSystem.current.currentSelectedGameObject == Scene.Find(name);
    }

    // A controller build: stick, A, B and bumpers in the menu; A on the ranked button joins the queue and the focus moves
    // to the leave button that takes its place.
    [Fact]
    public void AControllerMovesFocusThroughTheOptionsSelectsAndLeaves()
    {
        NewControllerScene();
        Scene.Wait(5);
        Do("click OptionsTab");
        Assert.True(Shown("MenuManager.OptionsPanel"));
        // The first stick press switches the menu to controller mode: the tooltip appears,
        // pointer-only elements hide and focus lands on the first speed toggle.
        Do("key Down");
        Scene.Wait(0.2f);
        Assert.True(Shown("ControllerTooltip"));
        Assert.False(Shown("HideWithController"));
        Assert.True(Focused("SpeedNormal"));
        Do("key Right");
        Scene.Wait(0.2f);
        Assert.True(Focused("SpeedFast"));
        Assert.False(Shown("SpeedNormal.Focus"));
        // JoystickButton0 (A) selects the focused toggle; JoystickButton1 (B) then goes back to
        // the new-game panel and selects the ranked button.
        Do("key JoystickButton0");
        Assert.True(Scene.Find("SpeedFast").GetComponent<Toggle>().isOn);
        Assert.Equal(OptionsManager._.FastMovementDuration, ParameterHolder._.GUIMovementDuration);
        Do("key JoystickButton1");
        Scene.Wait(0.2f);
        Assert.True(Shown("MenuManager.NewGame1Panel"));
        Assert.Equal(NewGameManager._.EnterRankedGameButton, EventSystem.current.currentSelectedGameObject);
        Do("key JoystickButton0");
        Scene.Wait(1);
        // Joining swaps the enter button for the leave button, and focus follows it, so a second A
        // leaves the queue.
        Assert.Equal(NewGameManager._.ExitRankedGameButton, EventSystem.current.currentSelectedGameObject);
        Do("key JoystickButton0");
        Scene.Wait(1);
        // The leave button took the account out of the server's queue, and the buttons follow the server.
        Assert.DoesNotContain(ddNetIdentityManager.Instance.ddNetId, GameServer.Server.State.Queue["bvb"]);
        Assert.True(NewGameManager._.EnterRankedGameButton.activeSelf);
        // The right bumper steps to the next tab, which is the running games list.
        Do("key RightBumper");
        Assert.True(Shown("MenuManager.RunningGamesPanel"));
    }

    [Fact]
    public void AHigherPriorityRequestKeepsFocusUntilRevoked()
    {
        Scene.Wait(1);
        var low = Scene.Find("SpeedNormal");
        var high = Scene.Find("SetLanguage.German");
        // The request with priority 1 outranks the later request made without a priority, so the
        // order of requests does not decide the winner. Revoking the high request at its own
        // priority hands focus back to the lower one.
        FocusManager._.RequestFocus(high, 1);
        FocusManager._.RequestFocus(low);
        Assert.Equal(high, FocusManager._.GetPrioritisedGameObject());
        FocusManager._.RevokeFocus(high, 1);
        Assert.Equal(low, FocusManager._.GetPrioritisedGameObject());
    }

    [Fact]
    public void InPointerModeTabWalksTheTogglesAndTheStickTakesOver()
    {
        Scene.Wait(5);
        // A scene built without the controller setup starts in pointer mode.
        Assert.True(InputTypeHelper._.PointerActive);
        Do("call MenuManager.OptionsClicked");
        Do("click SetLanguage.English");
        // Tab moves the selection from the clicked English toggle to the next one, German, even in
        // pointer mode.
        Do("key Tab");
        Assert.Equal(Scene.Find("SetLanguage.German"), EventSystem.current.currentSelectedGameObject);
        // A stick press leaves pointer mode within a tenth of a second and shows the controller
        // tooltip.
        Do("key Down");
        Scene.Wait(0.1f);
        Assert.False(InputTypeHelper._.PointerActive);
        Assert.True(Shown("ControllerTooltip"));
    }

    /// <summary>
    /// Reads the map's local yaw, which Unity reports in the range 0 to 360, so a counter-clockwise
    /// step shows as 300 rather than -60.
    /// </summary>
    static float MapAngle { get { return Scene.Find("RotateMapController.mapTransform").transform.localEulerAngles.y; } }

    // The board turns one step each way and back; cameras and layers follow the screen.
    [Fact]
    public void TheBoardTurnsResetsAndTheViewsFollowTheScreen()
    {
        Scene.Wait(5);
        // The label over the board shrinks with the camera's distance to it.
        Assert.Equal(50f / Vector3.Distance(Camera.main.transform.position, Vector3.zero), Scene.Find("Follow3dObject").transform.localScale.x, 3);
        Do("click RotateMapButton.CW");
        Scene.Wait(3);
        // One clockwise step is 60 degrees, and MapGenerator's own yaw turns along with the map
        // transform.
        Assert.Equal(60f, MapAngle, 1);
        Assert.Equal(60f, Scene.Find("MapGenerator").transform.eulerAngles.y, 1);
        Do("click RotateMapButton.CCW");
        Scene.Wait(3);
        Do("click RotateMapButton.CCW");
        Scene.Wait(3);
        // Starting from 60, two counter-clockwise steps give 60 - 120 = -60, which reads as 300.
        Assert.Equal(300f, MapAngle, 1);
        Do("click RotateMapButton.Reset");
        Scene.Wait(3);
        // DeltaAngle compares the reset angle with 0, so a reading of 360 also passes.
        Assert.Equal(0f, Mathf.DeltaAngle(0f, MapAngle), 1);
        Do("call OrthographicCameraController.Zoom 0.5");
        var map = Scene.Find("OrthographicCameraController").GetComponent<Camera>();
        // The orthographic size scales with height / width and with the zoom. At 1920x1080 and a
        // zoom of 0.5 that is 17.76846 × 0.5625 × 0.5 ≈ 4.997.
        Assert.Equal(17.76846f * 1080 / 1920 * 0.5f, map.orthographicSize, 3);
        // The screen size is process-wide, so the finally puts back 1920x1080 for the tests that
        // follow.
        try
        {
            Screen.width = 1024;
            Screen.height = 768;
            Scene.Wait(0.1f);
            Assert.Equal(new Vector3(56, 157, -170), Camera.main.transform.localPosition);
            // At 1024x768 the same formula gives 17.76846 × 0.75 × 0.5 ≈ 6.663.
            Assert.Equal(17.76846f * 768 / 1024 * 0.5f, map.orthographicSize, 3);
            // The full-screen UI scales with the aspect ratio: 1.333 / 2.8 ≈ 0.476.
            Assert.Equal(1024f / 768 / 2.8f, Scene.Find("FullScreenUI").transform.localScale.x, 3);
            // The helper's depth is divided by the aspect ratio: -258 / 1.333 ≈ -193.5.
            Assert.Equal(-258f / (1024f / 768), Scene.Find("ScaleAxisHelper").transform.localPosition.z, 2);
        }
        finally
        {
            Screen.width = 1920;
            Screen.height = 1080;
        }
    }

    [Fact]
    public void ThePointerDragsTheBoardOnItsPlane()
    {
        Scene.Wait(5);
        var board = Scene.Find("MapGenerator").transform;
        // The board origin's screen point is where the drag grabs, and the drag moves it 100
        // pixels right and 50 down in screen y.
        var from = Camera.main.WorldToScreenPoint(board.position);
        Do(System.FormattableString.Invariant($"drag {from.x} {from.y} {from.x + 100} {from.y - 50}"));
        // The board stays on its y = 0 plane, and its origin ends up exactly under the drag's end
        // point.
        Assert.Equal(0f, board.position.y, 3);
        var to = Camera.main.WorldToScreenPoint(board.position);
        Assert.Equal(from.x + 100, to.x, 1);
        Assert.Equal(from.y - 50, to.y, 1);
        // Beside the board the pointer grabs nothing.
        var moved = board.position;
        Do("drag 10 10 500 500");
        Assert.Equal(moved, board.position);
    }

    [Fact]
    public void AClickIsRefusedWhileTheBoardStillTurns()
    {
        Scene.Wait(5);
        Do("click RotateMapButton.CW");
        Scene.Wait(0.5f);
        // Half a second in, the 60-degree turn is still running.
        Assert.True(RotateMapController._.Rotating);
        Do("click RotateMapButton.CW");
        Scene.Wait(3);
        // The second click during the turn was dropped: after three more seconds the angle is 60,
        // not 120.
        Assert.Equal(60f, MapAngle, 1);
    }

    /// <summary>A local game against the computer, up to the local player's first action.</summary>
    static GameData<ddNet.Logic.BVB.Model.Game, ddNet.Logic.BVB.Model.Player, ddNet.Logic.BVB.Model.Statistics> StartLocalGame()
    {
        Scene.Wait(5);
        // Sets the fast speed, seats the local profile and roster entry 1, starts the game,
        // chooses a map, puts the castle on field 24, confirms, and ends the setup turn so the
        // computer seat takes its turn.
        foreach (var line in new[] { "call OptionsManager.SetSpeed 1", "call BVBNewGameManager.LocalClicked", "wait 1", "click BVBNewGameManager.PlayerContainer/1", "wait 1",
            "call BVBNewGameManager.PlayClicked", "wait 3", "call MapSelectionController.SelectMap false", "wait 3", "call MapSelectionController.SelectField 24",
            "call MapSelectionController.Confirm", "wait 3", "call EndTurnButton.EndTurn" })
            Do(line);
        var game = GameHolder.Instance.GetCurrentGameData();
        // The computer seat chooses its castle on a pool thread, which loop time does not wait for.
        WaitFor(() => GameScreen<bool>("AllowGameAction"));
        // The failure message lists the phase, the current player, the local players and the loop
        // errors, so a failed wait shows where the game stopped.
        Assert.True(GameScreen<bool>("AllowGameAction"), game.Data.GamePhase + " " + game.Data.CurrentPlayer + " " + string.Join(",", game.LocalPlayers) + " " + string.Join("; ", EngineLoop.Errors.Select(e => e.Message)));
        return game;
    }

    // Another player's board and back.
    [Fact]
    public void APlayersPanelShowsTheirBoardAndTheOwnPanelComesBack()
    {
        var game = StartLocalGame();
        // Picks the first player in the game who is not the local seat.
        var other = game.Data.Players.Values.First(p => p.Id != game.LocalPlayers[0]);
        Do("click PlayerInfoController.playerInfo.0");
        Scene.Wait(3);
        Assert.True(PlayerInfoController._.ViewOtherPlayer);
        // Looking at another player's board blocks game actions until the own panel is clicked
        // again.
        Assert.False(GameScreen<bool>("AllowGameAction"));
        Assert.Equal(other.Name, Text("CallToActionController.callToActionText"));
        Do("click PlayerInfoController.localPlayerInfo");
        Scene.Wait(3);
        Assert.False(PlayerInfoController._.ViewOtherPlayer);
        Assert.True(GameScreen<bool>("AllowGameAction"));
        // SwitchToPlayer switches directly by id; afterwards the local-info panel shows the other
        // player's name, marked active.
        PlayerInfoController._.SwitchToPlayer(other.Id, game.Data);
        Scene.Wait(3);
        Assert.Equal(other.Id, PlayerInfoController._.currentPlayer);
        Assert.Contains("PlayerName [active] text=\"" + other.Name, Scene.Show(Scene.Find("PlayerInfoController.localPlayerInfo")));
    }

    // A tile's information with the copies left, the glossary, the help overlay.
    [Fact]
    public void TileInformationShowsCopiesLeftAndTheGlossaryLeadsOn()
    {
        var game = StartLocalGame();
        Do("call TileInfoController.ShowTileInfo 6");
        Scene.Wait(1);
        // The title is a localization key built from the tile's color and building type.
        Assert.Equal("TileTitle_" + game.Data.AllTiles[6].Color + "_" + game.Data.AllTiles[6].BuildingType, Text("TileInfoController.Title"));
        // Each counter is a plain count of the copies of one tile id still left in a pool.
        Assert.Equal(game.Data.BuildingTilePool.Count(t => t == 6).ToString(), Text("TileInfoController.ressourceText"));
        Assert.Equal(game.Data.BlackTilePool.Count(t => t == 14).ToString(), Text("TileInfoController.blackRessourceText"));
        // Glossary entry 55 hides the building counters and shows animal pool counts instead, here
        // the copies of tile 58 in the pasture pool.
        Do("click TileInfoButton.Glossary.55");
        Scene.Wait(1);
        Assert.False(Shown("TileInfoController.ressourceText"));
        Assert.Equal(game.Data.PastureTilePool.Count(t => t == 58).ToString(), Text("AnimalPool.Cow.pool3"));
        Do("click TileInfoController.Close");
        Scene.Wait(1);
        // After closing, the canvas is no longer interactable; from here on, blocksRaycasts tells
        // whether tile information is open.
        var canvas = Scene.Find("TileInfoController.canvas").GetComponent<CanvasGroup>();
        Assert.False(canvas.interactable);
        // Outside the glossary a first click only arms the double click; a right click opens at once, a press held for a second too.
        var tile = new GameObject("TileInfoButton.Board").AddComponent<TileInfoButton>();
        // A standalone TileInfoButton set up for tile 6 tests the board's click rules, which apply
        // outside the glossary.
        tile.Setup(6);
        Do("click TileInfoButton.Board");
        // A gap of 0.6 seconds is too long for a double click, so the second click only arms it
        // again and the third, right after, completes it.
        Scene.Wait(0.6f);
        Do("click TileInfoButton.Board");
        Assert.False(canvas.blocksRaycasts);
        Do("click TileInfoButton.Board");
        Assert.True(canvas.blocksRaycasts);
        Do("click TileInfoController.Close");
        Scene.Wait(1);
        EventSystem.Click(tile.gameObject, PointerEventData.InputButton.Right);
        Assert.True(canvas.blocksRaycasts);
        Do("click TileInfoController.Close");
        Scene.Wait(1);
        // A press with no release: at 0.9 seconds nothing is open, and by 1.1 seconds the panel
        // is.
        tile.OnPointerDown(null);
        Scene.Wait(0.9f);
        Assert.False(canvas.blocksRaycasts);
        Scene.Wait(0.2f);
        Assert.True(canvas.blocksRaycasts);
        Do("click MainGameScreenManager.helpOverlayButton");
        Scene.Wait(1);
        // The help overlay has fully faded in within one second.
        Assert.Equal(1f, Scene.Find("HelpOverlay.canvas").GetComponent<CanvasGroup>().alpha);
    }

    [Fact]
    public void ATileClickIsRefusedWhileTheBoardTurnsUnlessTheTutorialAsksForIt()
    {
        StartLocalGame();
        Do("click RotateMapButton.CW");
        // The same call that opens tile information is ignored while the turn started above is
        // still running, so the title stays empty.
        Do("call TileInfoController.ShowTileInfo 6");
        Scene.Wait(0.5f);
        Assert.Equal("", Text("TileInfoController.Title"));
        // With the game screen's Tutorial set to 1 and TutorialStep set to 4, the call is let
        // through even during the turn.
        SetGameScreen("Tutorial", 1);
        SetGameScreen("TutorialStep", 4);
        Do("call TileInfoController.ShowTileInfo 6");
        Assert.NotEqual("", Text("TileInfoController.Title"));
    }

    // The round history and the region banners.
    [Fact]
    public void TheHistoryShowsEachSeatAtTheChosenRound()
    {
        var game = StartLocalGame();
        Do("click MetaButtonTrigger.History");
        Scene.Wait(1);
        Assert.True(HistoryManager._.Shown);
        Assert.Equal("1", Text("HistoryManager.roundText"));
        // The history rows list the seat names in PlayerGuidsSorted order; with two players a
        // third row is hidden.
        Assert.Equal(game.Data.PlayerGuidsSorted.Select(id => game.Data.Players[id].Name), new[] { 0, 1 }.Select(i => Scene.Find("HistoryManager.playerInfos." + i).GetComponentsInChildren<Text>().First(t => t.name == "PlayerInfo.PlayerName").text));
        Assert.False(Shown("HistoryManager.playerInfos.2"));
        Do("click HistoryManager.Close");
        Assert.False(HistoryManager._.Shown);
        var flag = Scene.Find("BannerToggle.toggleOn").GetComponent<SpriteRenderer>();
        bool banners = flag.enabled;
        // The map toggle flips the banners, and the check compares against whatever state they
        // started in.
        Do("click MapGenerator.toggle");
        Scene.Wait(1);
        Assert.NotEqual(banners, flag.enabled);
    }

    [Fact]
    public void AControllerAnswersTheQuitPromptWithBAndA()
    {
        NewControllerScene();
        Scene.Wait(5);
        // A stick press puts the scene into controller mode before Escape opens the quit prompt.
        Do("key Down");
        Do("key Escape");
        Scene.Wait(0.5f);
        Assert.True(YesNoActionPanelManager._.Active);
        // The prompt itself takes the selection, so A and B answer it.
        Assert.Equal(YesNoActionPanelManager._.gameObject, EventSystem.current.currentSelectedGameObject);
        // B dismisses the prompt without quitting; A on the reopened prompt confirms.
        Do("key JoystickButton1");
        Scene.Wait(1);
        Assert.False(YesNoActionPanelManager._.Active);
        Assert.False(Application.QuitRequested);
        Do("key Escape");
        Scene.Wait(0.5f);
        Do("key JoystickButton0");
        Scene.Wait(1);
        Assert.True(Application.QuitRequested);
    }

    // A prompt opened while the answered one leaves stays up: the answer runs the answered prompt's callback.
    [Fact]
    public void APromptOpenedWhileTheAnsweredOneLeavesStaysUp()
    {
        Scene.Wait(5);
        Do("key Escape");
        Scene.Wait(0.5f);
        // DoAction2 answers no and starts the prompt's leaving transition, and the delete-profile
        // prompt opens while that transition runs.
        Do("call YesNoActionPanelManager.DoAction2");
        Do("call MenuManager.ProfileClicked");
        Do("call ProfileManager.DeleteProfile");
        Scene.Wait(1);
        // The delete prompt's no would have hidden it.
        Assert.Equal("Enter", YesNoActionPanelManager._.GetComponent<zfUGUITweener>().CurrentTransition);
        Assert.True(YesNoActionPanelManager._.Active);
    }

    // The skip button comes in two seconds into a calculation, not after one that ended sooner.
    [Fact]
    public void TheSkipButtonStaysOutAfterAShortCalculation()
    {
        Scene.Wait(5);
        Do("call TopPanelManager.ChangeState Calculation");
        Do("call TopPanelManager.ChangeState InMenu");
        // Three seconds passes the two-second mark, so a pending show would already have fired.
        Scene.Wait(3);
        Assert.Equal("Exit", TopPanelManager.Instance.SkipButton.GetComponent<zfUGUITweener>().CurrentTransition);
    }

    [Fact]
    public void TheCreditsScrollByThemselvesUntilTheStickTakesOver()
    {
        NewControllerScene();
        Scene.Wait(5);
        Do("key Down");
        Do("click CreditsTab");
        Scene.Wait(2);
        var scroll = AutoScroll._.GetComponent<ScrollRect>();
        var content = scroll.content;
        Assert.True(Shown("MenuManager.CreditsPanel"));
        Assert.Equal(AutoScroll._.gameObject, EventSystem.current.currentSelectedGameObject);
        // Two seconds after opening, the credits have already scrolled away from the top, where
        // normalized y is 1.
        Assert.True(scroll.normalizedPosition.y < 1f);
        // A stick press stops the automatic scroll: the content stays put for the following
        // second.
        Do("key Down");
        var moved = content.localPosition;
        Scene.Wait(1);
        Assert.Equal(moved, content.localPosition);
    }

    // A controller build with no pointer input (the stick takes over first): a game's "back to the menu?" prompt answers
    // to A, the bumpers open the options past the running list, the stick and A set the language, B goes back, the list
    // shows the saved game.
    [Fact]
    public void AControllerGoesFromAGameThroughTheTabsWithoutThePointer()
    {
        NewControllerScene();
        Scene.Wait(5);
        // The same setup as a local game, but in the game Escape and then A answer the
        // back-to-the-menu prompt, which returns to the new-game panel.
        foreach (var line in new[] { "key Down", "call BVBNewGameManager.LocalClicked", "wait 1", "click BVBNewGameManager.PlayerContainer/1", "wait 1",
            "call BVBNewGameManager.PlayClicked", "wait 3", "call MapSelectionController.SelectMap false", "wait 3", "key Escape", "wait 0.5", "key JoystickButton0", "wait 5" })
            Do(line);
        Assert.True(Shown("MenuManager.NewGame1Panel"));
        try
        {
            foreach (var line in new[] { "key RightBumper", "wait 2", "key RightBumper", "key RightBumper", "key Right", "wait 0.2", "key JoystickButton0" })
                Do(line);
            Assert.Equal("German", LocalizationManager.CurrentLanguage);
        }
        finally
        {
            LocalizationManager.CurrentLanguage = "English";
        }
        Do("key JoystickButton1");
        Scene.Wait(0.2f);
        Do("key RightBumper");
        Scene.Wait(2);
        // The running list holds exactly one entry, the game left above.
        Assert.Equal(1, Scene.Find("OnlinePlayManager.RunningGamesContent").transform.childCount);
        // EngineLoop.Errors must stay empty through the whole walk.
        Assert.Empty(EngineLoop.Errors);
    }

    // A controller build with only gamepad keys: the play tab's local game against the computer, the running list's entry
    // (X the replay toggle, B no surrender for a local game, Y reload, the stick to the toggle, A opens the game), the
    // store's Buy on a row and Restore below the rows, with no exception.
    [Fact]
    public void AControllerStartsAndOpensALocalGameAndBuysAndRestoresInTheStore()
    {
        // The variable is set before NewScene builds the scene and cleared in the finally.
        System.Environment.SetEnvironmentVariable("GAME_CONTROLLER", "1");
        // With no receipts, Buy reports the item as not purchased and Restore finds nothing.
        Billing.Store.ClearReceipts();
        var log = new System.IO.StringWriter();
        var stdout = System.Console.Out;
        try
        {
            NewScene();
            // Console output is captured only after the scene is built, and the finally gives
            // stdout back.
            System.Console.SetOut(log);
            foreach (var line in new[] { "wait 5", "key Down", "wait 0.2", "key Down", "wait 0.2", "key JoystickButton0", "wait 1", "key JoystickButton0", "wait 0.2",
                "key Down", "wait 0.2", "key JoystickButton0", "wait 1", "key RightTrigger", "wait 5", "key Down", "wait 0.2", "key JoystickButton0", "wait 1" })
                Do(line);
            var game = GameHolder.Instance.CurrentGameGuid;
            // Exactly one AI seat shows that the game against the computer was started.
            Assert.Single(GameHolder.Instance.Games[game].AiPlayers);
            // The keys in the game left the new-game screen's seats as they were.
            Assert.Null(NewGameManager._.DropHandlers[2].Content);
            foreach (var line in new[] { "key Escape", "wait 0.5", "key JoystickButton0", "wait 5", "key RightBumper", "wait 3", "key XButton", "key JoystickButton1", "wait 0.5" })
                Do(line);
            Assert.False(OnlinePlayManager._.ReplayToggle.isOn);
            // B falls back to the entry's surrender, which a local game does not offer.
            Assert.False(YesNoActionPanelManager._.Active);
            foreach (var line in new[] { "key YButton", "wait 3", "key Left", "wait 0.2" })
                Do(line);
            // Y reloaded the list and left no game open, and Left moved the selection to the
            // replay toggle.
            Assert.Equal(OnlinePlayManager._.ReplayToggle.gameObject, EventSystem.current.currentSelectedGameObject);
            Assert.Equal(System.Guid.Empty, GameHolder.Instance.CurrentGameGuid);
            foreach (var line in new[] { "key Up", "wait 0.2", "key JoystickButton0", "wait 5" })
                Do(line);
            // Up and A opened the same game again.
            Assert.Equal(game, GameHolder.Instance.CurrentGameGuid);
            // Leaves the game through its prompt, steps right through the tabs to the store,
            // presses Buy on a row and then Restore below the rows.
            foreach (var line in new[] { "key JoystickButton0", "key Escape", "wait 0.5", "key JoystickButton0", "wait 5", "key RightBumper", "wait 2", "key RightBumper", "key RightBumper", "key RightBumper",
                "wait 2", "key Up", "wait 0.2", "key JoystickButton0", "wait 1", "key Down", "wait 0.2", "key JoystickButton0", "wait 2" })
                Do(line);
        }
        finally
        {
            System.Console.SetOut(stdout);
            System.Environment.SetEnvironmentVariable("GAME_CONTROLLER", null);
        }
        // The store writes these lines to the console, and the captured log holds them.
        Assert.Contains("Not purchased: bvb.tileset", log.ToString());
        Assert.Contains("Nothing to restore", log.ToString());
        Assert.Empty(EngineLoop.Errors);
    }

    // A depot tile opens no tile information (nothing gives it an id); a knowledge tile's names its type and counts its
    // own copies; a castle tile's shows no knowledge counters, and the castle went on its grey field.
    [Fact]
    public void DepotKnowledgeAndCastleTilesShowTheirOwnInformation()
    {
        var game = StartLocalGame();
        Do("click DepotComponent.Tiles.0");
        Do("click DepotComponent.Tiles.0");
        Scene.Wait(1);
        Assert.Equal("", Text("TileInfoController.Title"));
        Do("call TileInfoController.ShowTileInfo 30");
        Scene.Wait(1);
        Assert.Equal("TileInfo_Knowledge_" + game.Data.AllTiles[30].KnowledgeType, Text("TileInfoController.Info"));
        Assert.True(Shown("TileInfoController.ressourceText"));
        Assert.Equal(game.Data.KnowledgeTilePool.Count(t => t == 30).ToString(), Text("TileInfoController.ressourceText"));
        Assert.False(Shown("TileInfoController.blackRessourceText"));
        Do("click TileInfoController.Close");
        Scene.Wait(1);
        Do("call TileInfoController.ShowTileInfo 0");
        Scene.Wait(1);
        Assert.Equal("TileInfo_Castle", Text("TileInfoController.Info"));
        Assert.False(Shown("TileInfoController.ressourceText"));
        Assert.Equal(0, game.Data.Players[game.LocalPlayers[0]].Map.Fields[24].TileId);
    }
}
