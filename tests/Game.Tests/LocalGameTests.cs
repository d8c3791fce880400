/*
 * Exercises the new-game screen for local games: seating the local profile and computer seats,
 * starting with a chosen map mode, placing the castle, and reopening a running game from the list,
 * including after NewScene rebuilds the scene. SeatLocalAndAI seats the local profile and roster
 * entry 1; StartGame adds a map mode and presses Play. The checks read the model through
 * GameHolder and the board through MapGenerator's field components.
 */
using System;
using System.Linq;
using ddNet.Logic.BVB.AI;
using ddNet.Logic.BVB.Model;
using UnityEngine.UI;
using Xunit;

public class LocalGameTests : Play
{
    static Button PlayButton { get { return BVBNewGameManager.Instance.PlayButton; } }

    /// <summary>The new-game screen with the local profile seated; then an AI seated beside it.</summary>
    static void SeatLocalAndAI()
    {
        Scene.Wait(5);
        Do("call BVBNewGameManager.LocalClicked");
        Scene.Wait(1);
        Do("click BVBNewGameManager.PlayerContainer/1");
        Scene.Wait(1);
    }

    static void StartGame(int mapMode)
    {
        SeatLocalAndAI();
        // The map mode is passed as a number; mode 2 leads to the Choice setup rule, as the first
        // test checks.
        Do("call BVBNewGameManager.SetCustomMap " + mapMode);
        Do("call BVBNewGameManager.PlayClicked");
        Scene.Wait(3);
    }

    static FieldComponent BoardField(int id)
    {
        // Single throws when no board field, or more than one, has the id, so the test fails.
        return MapGenerator.Instance.Fields.Single(f => f.FieldId == id);
    }

    [Fact]
    public void ALocalAndAnAISeatStartAGameAndItsBoardIsBuilt()
    {
        StartGame(2);
        var data = GameHolder.Instance.GetCurrentGameData();
        Assert.True(data.IsLocal);
        Assert.Equal(SetupRule.Choice, data.Data.SetupRule);
        Assert.Equal(2, data.Data.Players.Count);
        Assert.Single(data.AiPlayers);
        Assert.Single(data.LocalPlayers);
        // Roster entry 1 is the easy computer, and its seat index in PlayerGuidsSorted selects a
        // TreeSearchAI.
        Assert.Equal("Computer Easy", data.Data.Players[data.AiPlayers[0]].Name);
        Assert.IsType<TreeSearchAI>(AIHolder.Instance.SelectedAI(data.Data.PlayerGuidsSorted.IndexOf(data.AiPlayers[0])).AI);
        Assert.False(Shown("MenuManager"));
        Assert.True(Shown("MainGameScreenManager"));
        Assert.False(LoadingBlockerManager.Instance.Shown);
        // The depots hold a slot per player; the local player sees the standard map to choose from.
        Assert.True(Shown("DepotComponent.Slots.1"));
        Assert.False(Shown("DepotComponent.Slots.2"));
        Assert.True(MapSelectionController.Instance.Active);
        Assert.Equal(37, MapGenerator.Instance.Fields.Count);
        Assert.Equal(FieldColor.Castle, BoardField(0).field.FieldColor);
    }

    [Fact]
    public void AMapChoiceReachesTheModelAndTheBoardAndTheAIChoosesItsOwn()
    {
        StartGame(2);
        Do("call MapSelectionController.SelectMap false");
        Scene.Wait(3);
        Do("call MapSelectionController.SelectField 24");
        Do("call MapSelectionController.Confirm");
        Scene.Wait(5);
        var data = GameHolder.Instance.GetCurrentGameData();
        var local = data.Data.Players[data.LocalPlayers[0]];
        // The map the player chose becomes the player's map, and the castle is tile 0 on field 24.
        Assert.Equal(local.OptionalMapID, local.Map.Id);
        Assert.Equal(0, local.Map.Fields[24].TileId);
        // Once the castle sits on field 24, board field 0 shows as a knowledge field.
        Assert.Equal(FieldColor.Knowledge, BoardField(0).field.FieldColor);
        // Child 1 of a board field holds the model of the placed tile.
        Assert.Equal("Tile0 Castle(Clone)", BoardField(24).transform.GetChild(1).name);

        // The local setup turn ends; the AI seat chooses through its AI and the first phase begins.
        Do("call EndTurnButton.EndTurn");
        Scene.Wait(10);
        // The AI chooses off the loop thread, so WaitFor polls until the game is running.
        WaitFor(() => data.Data.GamePhase == GamePhase.Running);
        var ai = data.Data.Players[data.AiPlayers[0]];
        Assert.NotNull(ai.Map);
        // The AI put exactly one castle, tile 0, on its map.
        Assert.Single(ai.Map.Fields, f => f != null && f.TileId == 0);
        Assert.Equal(GamePhase.Running, data.Data.GamePhase);
        Assert.Equal("Tile0 Castle(Clone)", BoardField(24).transform.GetChild(1).name);
    }

    [Fact]
    public void PlayStaysDisabledWithOneSeat()
    {
        Scene.Wait(5);
        Do("click BVBNewGameManager.PlayButton");
        Assert.Equal(Guid.Empty, GameHolder.Instance.CurrentGameGuid);
        Do("call BVBNewGameManager.LocalClicked");
        Scene.Wait(1);
        // With only the local seat, Play is disabled, and calling PlayClicked directly still
        // starts no game.
        Assert.False(PlayButton.interactable);
        Do("call BVBNewGameManager.PlayClicked");
        Assert.Equal(Guid.Empty, GameHolder.Instance.CurrentGameGuid);

        Do("click BVBNewGameManager.PlayerContainer/1");
        Scene.Wait(1);
        Assert.True(PlayButton.interactable);
        // A click on the seated AI unseats it.
        Do("click BVBNewGameManager.DropHandlers1/1");
        Scene.Wait(1);
        Assert.False(PlayButton.interactable);
    }

    [Fact]
    public void AGameAgainstTheComputerComesBackWithItsComputerSeatInTheSameRunAndAfterARestart()
    {
        StartGame(0);
        var data = GameHolder.Instance.GetCurrentGameData();
        // Single also checks that there is exactly one AI seat and one local seat.
        Guid ai = data.AiPlayers.Single(), local = data.LocalPlayers.Single();
        // The castle is placed and the turn handed to the computer, which is left before it chooses.
        Do("call MapSelectionController.SelectMap false");
        Scene.Wait(3);
        Do("call MapSelectionController.SelectField 24");
        Do("call MapSelectionController.Confirm");
        Scene.Wait(2);
        Do("call EndTurnButton.EndTurn");
        Do("call MainGameScreenManager.ToMainMenuClicked");
        var log = new System.IO.StringWriter();
        var stdout = Console.Out;
        Console.SetOut(log);
        try
        {
            // The computer's move that comes once the game is left (made on its thread) is dropped.
            Scene.Wait(5);
            // A late move for the AI seat, sent after the game was left, must be dropped with no
            // "refused" and no exception in the log.
            Do("call MessageManager.RequestPlaceTile " + ai + " 0 0 17");
            // The same checks run first in this run and then after NewScene rebuilds the scene.
            foreach (var restart in new[] { false, true })
            {
                if (restart) NewScene();
                Scene.Wait(5);
                Do("call MenuManager.RunningClicked");
                Scene.Wait(3);
                // A local game is given up in the game, not from the list.
                Assert.False(Shown("RunningGame.SurrenderButton"));
                Assert.Equal(data.Data.Players[ai].Name, Text("RunningGame.OppenentName"));
                Do("click RunningGame(Clone)#1");
                Scene.Wait(10);
                data = GameHolder.Instance.GetCurrentGameData();
                // The AI's map is set on its own thread after reopening, so the test waits for it.
                WaitFor(() => data.Data.Players[ai].Map != null);
                Assert.Equal(new[] { ai }, data.AiPlayers);
                Assert.Equal(new[] { local }, data.LocalPlayers);
                // The reopened AI seat keeps the easy difficulty.
                Assert.Equal(TreeSearchAI.DIFFICULTY_LEVEL.EASY, ((EasyAI)AIHolder.Instance.SelectedAI(data.Data.PlayerGuidsSorted.IndexOf(ai))).DifficultyLevel);
                Assert.NotNull(data.Data.Players[ai].Map);
                Do("call MainGameScreenManager.ToMainMenuClicked");
            }
        }
        finally
        {
            Console.SetOut(stdout);
        }
        Assert.DoesNotContain("refused", log.ToString());
        Assert.DoesNotContain("Exception", log.ToString());
    }

    [Fact]
    public void AFinishedGameAgainstTheComputerDoesNotComeBack()
    {
        StartGame(0);
        var id = GameHolder.Instance.CurrentGameGuid;
        Do("call MainGameScreenManager.SurrenderClicked");
        Do("call YesNoActionPanelManager.DoAction1");
        // Surrendering and confirming ends the game; thirty seconds lets the ending run its
        // course.
        Scene.Wait(30);
        Assert.True(GameHolder.Instance.Games[id].Data.MetaGameInfos.GameEnded);
        Do("call EndGameScreenController.QuitClicked");
        Scene.Wait(5);
        Do("call MenuManager.RunningClicked");
        Scene.Wait(3);
        // GetIndex returns -1 when the list has no entry for the game.
        Assert.Equal(-1, OnlinePlayManager.Instance.GetIndex(id));
    }

    [Fact]
    public void PlayTheShuffleToggleAndTheMapDropdownTakeClicksAndTheChoicesAreKept()
    {
        SeatLocalAndAI();
        // The toggle and the dropdown are set through their controls, and both values must still
        // hold after returning to the menu.
        Do("click BVBNewGameManager.SuffleToggle");
        Do("type BVBNewGameManager.CustomMapDropdown 2");
        Do("click BVBNewGameManager.PlayButton");
        Scene.Wait(3);
        Assert.Equal(SetupRule.Choice, GameHolder.Instance.GetCurrentGameData().Data.SetupRule);
        Do("call MainGameScreenManager.ToMainMenuClicked");
        Scene.Wait(5);
        Do("call BVBNewGameManager.LocalClicked");
        Scene.Wait(1);
        Assert.True(BVBNewGameManager.Instance.SuffleToggle.isOn);
        Assert.Equal(2, ((BVBNewGameManager)BVBNewGameManager.Instance).CustomMapDropdown.value);
    }

    [Fact]
    public void ARosterEntryDraggedOntoAnEmptySeatTakesItAndOntoATakenSeatSendsItsPlayerBack()
    {
        Scene.Wait(5);
        Do("call BVBNewGameManager.LocalClicked");
        Scene.Wait(1);
        // Dragging roster entry 2 onto the empty seat 1 seats Computer Normal and enables Play.
        Do("drag BVBNewGameManager.PlayerContainer/2 BVBNewGameManager.DropHandlers1");
        Assert.True(PlayButton.interactable);
        Assert.Equal("Computer Normal", Scene.Find("BVBNewGameManager.DropHandlers1").GetComponentInChildren<MenuPlayer>(false).Name);
        // Dropping entry 1 onto the local seat 0 replaces that seat's player, and the displaced
        // player returns to the roster as a draggable entry.
        Do("drag BVBNewGameManager.PlayerContainer/1 BVBNewGameManager.DropHandlers0");
        Assert.Equal("Computer Easy", Scene.Find("BVBNewGameManager.DropHandlers0").GetComponentInChildren<MenuPlayer>(false).Name);
        Assert.NotNull(BVBNewGameManager.Instance.PlayerContainer.GetComponentInChildren<PlayerDragHandler>());
    }

    [Fact]
    public void WithTheParentalLockOnlyTheRightAnswerOpensTheCustomGame()
    {
        Environment.SetEnvironmentVariable("GAME_PARENTAL_LOCK", "1");
        NewScene();
        // The variable is cleared right after NewScene, and the scene built with it keeps the lock
        // on for this test.
        Environment.SetEnvironmentVariable("GAME_PARENTAL_LOCK", null);
        Scene.Wait(5);
        foreach (int wrong in new[] { 1, 0 })
        {
            Do("call BVBNewGameManager.CustomClicked");
            // The question's first and third words are summed; the loop adds 1 for the wrong
            // answer first, then 0 for the right one.
            var question = Text("ParentalLockManager.QuestionText").Split(' ');
            Do("type ParentalLockManager.AnswerField " + (int.Parse(question[0]) + int.Parse(question[2]) + wrong));
            Scene.Wait(1);
            Assert.False(Shown("ParentalLockManager"));
            // The lock closes on either answer, but only the right answer opens the custom game
            // and fills seat 0.
            Assert.Equal(wrong == 0, BVBNewGameManager.Instance.DropHandlers[0].Content != null);
        }
    }
}
