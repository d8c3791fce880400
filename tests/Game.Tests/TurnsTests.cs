using System;
using System.Linq;
using ddNet.Logic.BVB.BaseData;
using ddNet.Logic.BVB.Controller;
using ddNet.Logic.BVB.Model;
using Xunit;

/// <summary>Playing turns to the end of a game: the new-game screen starts it, the typed lines play it.</summary>
public class TurnsTests : Play
{
    static GameData<Game, Player, Statistics> Current { get { return GameHolder.Instance.GetCurrentGameData(); } }

    /// <summary>A local game from the new-game screen: the own profile against the first computer level, or two computers.</summary>
    static void StartLocalGame(bool withLocalPlayer)
    {
        Scene.Wait(5);
        Do("call OptionsManager.SetSpeed 1");
        Do("call NewGameManager.LocalClicked");
        Scene.Wait(1);
        if (!withLocalPlayer)
        {
            Do("click MenuPlayerDrag(Clone)");
            Scene.Wait(1);
            Do("click MenuPlayerCopyDrag(Clone)#2");
            Scene.Wait(1);
        }
        Do("click MenuPlayerCopyDrag(Clone)#2");
        Scene.Wait(1);
        Do("call NewGameManager.PlayClicked");
        Scene.Wait(5);
        if (withLocalPlayer)
        {
            // The castle goes on the centre of the standard map, then the map choice ends the turn.
            Do("call MapSelectionController.SelectField 24");
            Do("call MapSelectionController.Confirm");
            Scene.Wait(3);
            Do("call EndTurnButton.EndTurn");
            WaitForLocalTurn();
        }
    }

    static Player Me { get { return Current.Data.Players[Current.LocalPlayers[0]]; } }

    /// <summary>A field or property of the game screen (its class is internal to the scripts).</summary>
    static T Screen<T>(string name)
    {
        var main = Scene.FindComponent("MainGameScreenManager");
        var f = main.GetType().GetField(name);
        return (T)(f != null ? f.GetValue(main) : main.GetType().GetProperty(name).GetValue(main));
    }

    static void WaitForLocalTurn()
    {
        for (int i = 0; i < 300 && !(Current.Data.CurrentPlayer == Me.Id && Screen<bool>("MyTurn") && !Screen<bool>("BlockInteraction")); i++)
            Scene.Wait(1);
        Assert.Equal(Me.Id, Current.Data.CurrentPlayer);
    }

    static void WaitForEnd()
    {
        for (int i = 0; i < 120 && !Current.Data.MetaGameInfos.GameEnded; i++)
            Scene.Wait(10);
        Scene.Wait(10);
    }

    [Fact]
    public void AGameOfComputerSeatsRunsToItsEndScreen()
    {
        StartLocalGame(false);
        Assert.Empty(Current.LocalPlayers);
        Assert.Equal(2, Current.AiPlayers.Count);
        WaitForEnd();
        Assert.Equal(GamePhase.Ended, Current.Data.GamePhase);
        // The end screen ranks both seats with their final scores.
        var shown = Scene.Show(Scene.Find("EndGameScreenController"));
        foreach (var player in Current.Data.Players.Values)
            Assert.Contains("Score [active] text=\"" + player.Score + "\"", shown);
        Assert.False(Shown("EndGameScreenController.players.2"));
        Assert.Equal(1f, Scene.Find("EndGameScreenController.mainWindow").GetComponent<UnityEngine.CanvasGroup>().alpha);
    }

    static int Dice(int die) { return Me.Dice[die]; }

    /// <summary>A depot slot holding a tile that die 0 reaches with the player's workers (the exact depot first).</summary>
    static (int depot, int slot) ReachableTile()
    {
        var game = Current.Data;
        return Enumerable.Range(0, 6).OrderBy(d => GameComponentController.DieSteps(Dice(0), d))
            .SelectMany(d => Enumerable.Range(0, game.TileDepots[d].TileIDs.Length).Select(s => (d, s)))
            .First(x => game.TileDepots[x.Item1].TileIDs[x.Item2] != -1);
    }

    [Fact]
    public void TheDiceOfTheRoundAreThrownAndShown()
    {
        StartLocalGame(true);
        Assert.True(Me.DiceAvailable.All(a => a));
        Do("call MainGameScreenManager.InitTakeWorker");
        Scene.Wait(1);
        Assert.Equal("Prefabholder.Dice2D." + Dice(0), Scene.Find("InteractionScreen.diceImage.0").GetComponent<UnityEngine.UI.Image>().sprite.name);
        Assert.Equal("Prefabholder.Dice2D." + Dice(1), Scene.Find("InteractionScreen.diceImage.1").GetComponent<UnityEngine.UI.Image>().sprite.name);
    }

    [Fact]
    public void ATileIsTakenFromADepotIntoStorage()
    {
        StartLocalGame(true);
        Me.Workers = 3;
        var (depot, slot) = ReachableTile();
        int tile = Current.Data.TileDepots[depot].TileIDs[slot];
        Do("call MainGameScreenManager.InitTakeTile " + depot);
        Do("call InteractionScreenManager.SelectTile " + slot);
        Do("call InteractionScreenManager.Confirm");
        Scene.Wait(3);
        Assert.Equal(tile, Me.TileIDsStorage[0]);
        Assert.Equal(-1, Current.Data.TileDepots[depot].TileIDs[slot]);
        Assert.Equal("Prefabholder.Tiles2D." + tile, Scene.Find("PlayerTileStorageManager.tileImages.0").GetComponent<UnityEngine.UI.Image>().sprite.name);
    }

    [Fact]
    public void TheTurnEndsAndPassesOnUntilTheNextRound()
    {
        StartLocalGame(true);
        int round = Current.Data.CurrentRoundIndex;
        Do("call MainGameScreenManager.InitTakeWorker");
        Do("call InteractionScreenManager.Confirm");
        Scene.Wait(3);
        Do("call MainGameScreenManager.InitTakeWorker");
        Do("call InteractionScreenManager.Confirm");
        Scene.Wait(3);
        Assert.True(EndTurnButton.Instance.Active);
        Do("call EndTurnButton.EndTurn");
        WaitForLocalTurn();
        Assert.NotEqual(round, Current.Data.CurrentRoundIndex);
        Assert.True(Me.DiceAvailable.All(a => a));
    }

    [Fact]
    public void AnActionIsRefusedWhileInteractionIsBlockedOrOnAnotherPlayersTurn()
    {
        StartLocalGame(true);
        int workers = Me.Workers;
        var main = Scene.FindComponent("MainGameScreenManager");
        main.GetType().GetField("BlockInteraction").SetValue(main, true);
        Do("call MainGameScreenManager.InitTakeWorker");
        Assert.Equal(InteractionState.Default, InteractionScreenManager.Instance.interactionState);
        main.GetType().GetField("BlockInteraction").SetValue(main, false);
        main.GetType().GetField("MyTurn").SetValue(main, false);
        Do("call MainGameScreenManager.InitTakeWorker");
        Assert.Equal(InteractionState.Default, InteractionScreenManager.Instance.interactionState);
        // The rules refuse a move of a player whose turn it is not, and ask the current player again.
        GameLogicController.RequestTakeWorker(Current.Data, Current.AiPlayers[0], MessageManager.Instance, 0);
        Scene.Wait(2);
        Assert.Equal(workers, Me.Workers);
        Assert.Equal(Me.Id, Current.Data.CurrentPlayer);
    }
}
