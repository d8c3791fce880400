using System;
using System.Linq;
using Assets.Scripts.AIBehaveRuntime;
using ddNet.BaseLogic.BaseModel;
using ddNet.Logic.BVB.Model;
using UnityEngine.UI;
using Xunit;

public class TutorialsTests : Play
{
    static string Text(string name)
    {
        return Scene.Find(name).GetComponent<Text>().text;
    }

    /// <summary>A field of the game screen's manager.</summary>
    static T GameScreen<T>(string field)
    {
        var screen = Scene.FindComponent("MainGameScreenManager");
        return (T)screen.GetType().GetField(field).GetValue(screen);
    }

    static void StartTutorial(int entry)
    {
        Scene.Wait(5);
        Do("call MenuManager.TutorialClicked");
        Do("click Tutorial" + entry);
        Scene.Wait(10);
    }

    static void Next(int times)
    {
        for (int i = 0; i < times; i++)
        {
            Do("click TutorialManager.NextButton");
            Scene.Wait(2);
        }
    }

    [Fact]
    public void TheFirstTutorialLeadsThroughItsStepsAndCanBeLeftToTheMenu()
    {
        StartTutorial(1);
        var game = GameHolder.Instance.GetCurrentGameData();
        Assert.Equal(GameType.TUTORIAL, game.Data.MetaGameInfos.GameType);
        Assert.Equal(2, game.AiPlayers.Count);
        Assert.Equal("Tutorial_000", Text("TutorialManager.TopLeftText"));
        Assert.True(Shown("TutorialManager.SkipButton"));

        Next(7);
        Assert.Equal("Tutorial_008", Text("TutorialManager.BotRightText"));
        Assert.False(Shown("TutorialManager.NextButton"));
        // The step waits for the take-tile action: another action is refused, this one goes on.
        Do("call MainGameScreenManager.InitPlaceTile");
        Assert.Equal(InteractionState.Default, InteractionScreenManager.Instance.interactionState);
        Do("call MainGameScreenManager.InitTakeTile");
        Scene.Wait(1);
        Assert.Equal(InteractionState.TakeTile, InteractionScreenManager.Instance.interactionState);
        Assert.Equal("Tutorial_009", Text("TutorialManager.TopRightText"));

        Do("call TutorialManager.EndOfTutorial");
        Scene.Wait(5);
        Assert.True(Shown("MenuManager.NewGame1Panel"));
        Assert.Equal(Guid.Empty, GameHolder.Instance.CurrentGameGuid);
    }

    [Fact]
    public void TheSecondAndThirdTutorialsStartOnTheirFirstStep()
    {
        StartTutorial(2);
        Assert.Equal("Tutorial_100", Text("TutorialManager.TopLeftText"));
        Do("click TutorialManager.SkipButton");
        Scene.Wait(5);
        Assert.True(Shown("MenuManager.NewGame1Panel"));
        Do("call MenuManager.TutorialClicked");
        Do("click Tutorial3");
        Scene.Wait(10);
        Assert.Equal("Tutorial_200", Text("TutorialManager.TopLeftText"));
    }

    [Fact]
    public void TheGameSetupWaitsForTheTutorialToMoveOn()
    {
        StartTutorial(1);
        var game = GameHolder.Instance.GetCurrentGameData().Data;
        Assert.Empty(MapGenerator.Instance.Fields);
        Next(1);
        Assert.NotEmpty(MapGenerator.Instance.Fields);
        Assert.Equal(GamePhase.Running, game.GamePhase);
    }

    /// <summary>A hot-seat game of two players seated on the new-game screen.</summary>
    static Game StartHotSeat()
    {
        Scene.Wait(5);
        var seats = new[] { "Anna", "Ben" }.Select(name =>
        {
            var seat = new UnityEngine.GameObject(name).AddComponent<MenuPlayer>();
            seat.Init(true, false, 0, name, null, "pic");
            return seat;
        }).ToArray();
        MenuManager.Instance.StartLocalGame(seats);
        Scene.Wait(15);
        return GameHolder.Instance.GetCurrentGameData().Data;
    }

    static string SavePath(Game game)
    {
        return System.IO.Path.Combine(UnityEngine.Application.persistentDataPath, "games", game.Id + ".gam");
    }

    /// <summary>Each seat takes the standard map with its castle in the centre.</summary>
    static void ChooseMaps(Game game)
    {
        for (int i = 0; i < game.Players.Count; i++)
        {
            Do("call MapSelectionController.SelectField 24");
            Do("call MapSelectionController.Confirm");
            Scene.Wait(5);
            Do("call EndTurnButton.EndTurn");
            Scene.Wait(5);
        }
    }

    [Fact]
    public void ALocalGameIsSavedWhenLeftAndReopensFromTheRunningGames()
    {
        var game = StartHotSeat();
        ChooseMaps(game);
        Scene.Wait(20);
        Assert.Equal(GamePhase.Running, game.GamePhase);
        Do("focus off");
        Assert.True(System.IO.File.Exists(SavePath(game)));
        System.IO.File.Delete(SavePath(game));
        Do("call MainGameScreenManager.ToMainMenuClicked");
        Scene.Wait(5);
        Assert.True(System.IO.File.Exists(SavePath(game)));

        Do("call MenuManager.RunningClicked");
        Scene.Wait(5);
        Assert.Equal(game.Id, UnityEngine.Object.FindObjectOfType<RunningGame>().game.Id);
        Do("call OnlinePlayManager.ToggleReplay false");
        Do("call RunningGame.Clicked");
        Scene.Wait(15);
        var reloaded = GameHolder.Instance.GetCurrentGameData().Data;
        Assert.NotSame(game, reloaded);
        Assert.Equal(game.Id, reloaded.Id);
        Assert.Equal(0, reloaded.Players[reloaded.CurrentPlayer].Map.Fields[24].TileId);
        Assert.Contains(MapGenerator.Instance.Fields, f => f.FieldId == 24);
        Assert.False(Shown("MenuManager"));
        // Play goes on: the player whose turn it is may act.
        Assert.True(GameScreen<bool>("MyTurn"));
        Assert.False(GameScreen<bool>("BlockInteraction"));
    }

    /// <summary>A hot-seat game still in its map choice, saved on leaving, as the running games list holds it.</summary>
    static Game SavedInMapChoice()
    {
        StartHotSeat();
        Do("call MainGameScreenManager.ToMainMenuClicked");
        Scene.Wait(5);
        Do("call MenuManager.RunningClicked");
        Scene.Wait(5);
        return UnityEngine.Object.FindObjectOfType<RunningGame>().game;
    }

    [Fact]
    public void AReloadBeforeTheMapIsChosenAsksForTheMapChoiceAgain()
    {
        var saved = SavedInMapChoice();
        Assert.Null(saved.Players[saved.CurrentPlayer].Map);
        Do("call RunningGame.Clicked");
        Scene.Wait(10);
        Assert.True(MapSelectionController.Instance.Active);
        Assert.Contains(saved.CurrentPlayer, saved.AwaitingInputFromPlayers);
    }

    [Fact]
    public void AReloadThatWaitsOnAnOpenActionStopsWithItsError()
    {
        var saved = SavedInMapChoice();
        saved.RoundDescription.ActionToComplete = new ddNet.Logic.BVB.Model.Actions.GameAction(ddNet.Logic.BVB.Model.Actions.ActionType.TakeGoods);
        Exception error = null;
        new DisplayReloadGameV2Command(saved, true).Execute().Fail(ex => error = ex);
        Scene.Wait(10);
        Assert.Equal("Cant handle: TakeGoods", error.Message);
        Assert.False(MapSelectionController.Instance.Active);
    }

    [Fact]
    public void AHotSeatSaveIsDeletedWhenItsGameEnds()
    {
        var saved = SavedInMapChoice();
        Do("call RunningGame.Clicked");
        Scene.Wait(10);
        Do("call EndGameScreenController.QuitClicked");
        Scene.Wait(5);
        Assert.False(System.IO.File.Exists(SavePath(saved)));
        Assert.False(GameHolder.Instance.Games.ContainsKey(saved.Id));
        Assert.True(Shown("MenuManager.NewGame1Panel"));
    }
}
