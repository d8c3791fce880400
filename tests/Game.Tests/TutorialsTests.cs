using System;
using System.Linq;
using Assets.Scripts.AIBehaveRuntime;
using ddNet.BaseLogic.BaseModel;
using ddNet.Logic.BVB.Model;
using UnityEngine.UI;
using Xunit;

public class TutorialsTests : Play
{
    static void StartTutorial(int entry)
    {
        Scene.Wait(5);
        Do("call MenuManager.TutorialClicked");
        Do("click Tutorial" + entry);
        Scene.Wait(10);
    }

    static void Next(int times, float wait = 2)
    {
        for (int i = 0; i < times; i++)
        {
            Do("click TutorialManager.NextButton");
            Scene.Wait(wait);
        }
    }

    [Fact]
    public void TheFirstTutorialLeadsThroughItsStepsToItsEnd()
    {
        StartTutorial(1);
        var game = GameHolder.Instance.GetCurrentGameData();
        var me = game.Data.Players[game.LocalPlayers[0]];
        Assert.Equal(GameType.TUTORIAL, game.Data.MetaGameInfos.GameType);
        Assert.Equal(2, game.AiPlayers.Count);
        // The AI seats play with the AI selected for them, made on the main thread before their first move.
        Assert.Equal(2, AIHolder.Instance.transform.childCount);
        Assert.NotNull(AIHolder.Instance.SelectedAI(game.Data.PlayerGuidsSorted.IndexOf(game.AiPlayers[0])).AI);
        Assert.Equal("Tutorial_000", Text("TutorialManager.TopLeftText"));
        Assert.True(Shown("TutorialManager.SkipButton"));

        // The game's setup waits for the tutorial to move on; the texts stay until nothing is held.
        Assert.Empty(MapGenerator.Instance.Fields);
        Next(1, 30);
        Assert.NotEmpty(MapGenerator.Instance.Fields);
        Assert.Equal(GamePhase.Running, game.Data.GamePhase);
        Assert.Equal("Tutorial_001", TutorialManager.Instance.CurrentTerm);
        // The round's good goes to its depot, then the dice show the tutorial's roll.
        Next(1, 3);
        Assert.Equal(new[] { 1, 3 }, me.Dice.Take(2));
        Assert.Equal("Tutorial_001", TutorialManager.Instance.CurrentTerm);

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
        // The bank of the second depot's third slot, taken with the die of 1, goes on field 17 with the die of 3.
        Next(2);
        Do("call InteractionScreenManager.ChangeDepot true");
        Do("call InteractionScreenManager.SelectTile 2");
        Do("call InteractionScreenManager.Confirm");
        Scene.Wait(10);
        Assert.Equal("Tutorial_012", TutorialManager.Instance.CurrentTerm);
        Next(1);
        Do("call InteractionScreenManager.SelectPlayerStorageIndex 0");
        Scene.Wait(2);
        Next(1);
        Assert.Equal("Tutorial_015", TutorialManager.Instance.CurrentTerm);
        Do("call InteractionScreenManager.SelectEmptyField 17");
        Do("call InteractionScreenManager.Confirm");
        Scene.Wait(10);
        Assert.Equal(10, me.Map.Fields[17].TileId);
        Assert.Equal("Tutorial_016", TutorialManager.Instance.CurrentTerm);
        // The bank's silverlings buy the black market's fourth tile; the turn ends.
        Next(2);
        int black = game.Data.CentralDepot.TileIDs[3];
        Do("call InteractionScreenManager.SelectBuyTile 3");
        Do("call InteractionScreenManager.Confirm");
        Scene.Wait(10);
        Assert.Equal(black, me.TileIDsStorage[0]);
        Assert.Equal("Tutorial_019", TutorialManager.Instance.CurrentTerm);
        Do("call EndTurnButton.EndTurn");
        Scene.Wait(90);
        // The next round: its good is not held, the first die shows 4; the goods of 4 are sold, workers taken.
        Assert.Equal("Tutorial_021", TutorialManager.Instance.CurrentTerm);
        Assert.Equal(4, me.Dice[0]);
        Next(1);
        Do("call MainGameScreenManager.InitSellGoods");
        Do("call InteractionScreenManager.SelectGood 0");
        Do("call InteractionScreenManager.Confirm");
        Scene.Wait(10);
        Assert.Equal(0, me.TradegoodsAmounts[0]);
        Next(2);
        Assert.Equal("Tutorial_025", TutorialManager.Instance.CurrentTerm);
        Do("call MainGameScreenManager.InitTakeWorker");
        Do("call InteractionScreenManager.Confirm");
        Scene.Wait(10);
        Assert.Equal("Tutorial_026", TutorialManager.Instance.CurrentTerm);
        Do("call EndTurnButton.EndTurn");
        Scene.Wait(10);
        Assert.True(Shown("MenuManager.NewGame1Panel"));
        Assert.Equal(Guid.Empty, GameHolder.Instance.CurrentGameGuid);
    }

    [Fact]
    public void TheThirdTutorialCanBeSkippedAndWaitsForTheBannersTheSecondForTheTileInfoToItsEnd()
    {
        StartTutorial(3);
        Assert.Equal("Tutorial_200", Text("TutorialManager.TopLeftText"));
        // Skipped at its first text, its held setup is dropped with the game: nothing runs on into the menu.
        Do("click TutorialManager.SkipButton");
        Scene.Wait(10);
        Assert.True(Shown("MenuManager.NewGame1Panel"));
        Assert.Equal(Guid.Empty, GameHolder.Instance.CurrentGameGuid);
        Assert.Empty(UnityEngine.EngineLoop.Errors);

        StartTutorial(3);
        Next(1, 30);
        Assert.Equal("Tutorial_201", TutorialManager.Instance.CurrentTerm);
        // This step goes on only once the banners are switched on and off again.
        Do("click MapGenerator.toggle");
        Scene.Wait(2);
        Assert.Null(TutorialManager.Instance.CurrentTerm);
        Do("click MapGenerator.toggle");
        Scene.Wait(2);
        Assert.Equal("Tutorial_202", TutorialManager.Instance.CurrentTerm);
        Do("call MainGameScreenManager.ToMainMenuClicked");
        Scene.Wait(5);

        StartTutorial(2);
        Assert.Equal("Tutorial_100", Text("TutorialManager.TopLeftText"));
        // Its next step comes with the player's first turn.
        Next(1, 60);
        Assert.Equal("Tutorial_101", TutorialManager.Instance.CurrentTerm);
        Next(2, 4);
        Assert.Equal("Tutorial_103", TutorialManager.Instance.CurrentTerm);
        Assert.False(Shown("TutorialManager.NextButton"));
        for (int i = 0; i < 2; i++)
        {
            Do("call TileInfoController.ShowTileInfo 4");
            Scene.Wait(1);
            Do("call TileInfoController.Hide");
            Scene.Wait(4);
        }
        Assert.Equal("Tutorial_105", TutorialManager.Instance.CurrentTerm);
        Next(7, 4);
        Assert.Equal("Tutorial_112", TutorialManager.Instance.CurrentTerm);
        Next(1);
        Scene.Wait(5);
        Assert.True(Shown("MenuManager.NewGame1Panel"));
        Assert.Equal(Guid.Empty, GameHolder.Instance.CurrentGameGuid);
    }

    [Fact]
    public void ATutorialLeftDuringItsStartAnimationStartsBeforeItIsLeft()
    {
        Scene.Wait(5);
        Do("call MenuManager.TutorialClicked");
        Do("click Tutorial1");
        Scene.Wait(1);
        Do("call MainGameScreenManager.ToMainMenuClicked");
        Scene.Wait(15);
        // The leave waits for the game's start, so no seat or step of the game runs on into the menu.
        Assert.True(Shown("MenuManager.NewGame1Panel"));
        Assert.Equal(Guid.Empty, GameHolder.Instance.CurrentGameGuid);
        Assert.Equal(0, AIHolder.Instance.transform.childCount);
    }

    /// <summary>A hot-seat game of the local player and a guest, seated on the new-game screen.</summary>
    static Game StartHotSeat()
    {
        Scene.Wait(5);
        Do("call BVBNewGameManager.LocalClicked");
        Do("click MenuPlayerCopyDrag(Clone)");
        Scene.Wait(2);
        Do("call BVBNewGameManager.PlayClicked");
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
        Assert.Equal(Guid.Empty, GameHolder.Instance.CurrentGameGuid);
        Assert.True(Shown("MenuManager.NewGame1Panel"));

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

    [Fact]
    public void AReloadBeforeTheMapIsChosenAsksForTheMapChoiceAgain()
    {
        StartHotSeat();
        Do("call MainGameScreenManager.ToMainMenuClicked");
        Scene.Wait(5);
        Do("call MenuManager.RunningClicked");
        Scene.Wait(5);
        var saved = UnityEngine.Object.FindObjectOfType<RunningGame>().game;
        Assert.Null(saved.Players[saved.CurrentPlayer].Map);
        Do("call RunningGame.Clicked");
        Scene.Wait(10);
        Assert.True(MapSelectionController.Instance.Active);
        Assert.Contains(saved.CurrentPlayer, saved.AwaitingInputFromPlayers);
    }

    [Fact]
    public void AHotSeatSaveIsDeletedWhenItsGameEnds()
    {
        // Saved when the program loses focus; the seat whose turn it is gives up, which ends the game.
        var game = StartHotSeat();
        Do("focus off");
        Assert.True(System.IO.File.Exists(SavePath(game)));
        Do("call MainGameScreenManager.SurrenderClicked");
        Do("call YesNoActionPanelManager.DoAction1");
        for (int i = 0; i < 30 && !game.MetaGameInfos.GameEnded; i++) Scene.Wait(1);
        Assert.True(game.MetaGameInfos.GameEnded);
        Do("call EndGameScreenController.QuitClicked");
        Scene.Wait(5);
        Assert.False(System.IO.File.Exists(SavePath(game)));
        Assert.False(GameHolder.Instance.Games.ContainsKey(game.Id));
        Assert.True(Shown("MenuManager.NewGame1Panel"));
    }

    [Fact]
    public void AnUnreadableSaveIsDeletedWhenTheRunningGamesAreRead()
    {
        var path = System.IO.Path.Combine(UnityEngine.Application.persistentDataPath, "games", "broken.gam");
        System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
        System.IO.File.WriteAllText(path, "{");
        Scene.Wait(5);
        Do("call MenuManager.RunningClicked");
        Scene.Wait(5);
        Assert.False(System.IO.File.Exists(path));
        Assert.Empty(UnityEngine.EngineLoop.Errors);
    }
}
