using System;
using System.Linq;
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
    static T Main<T>(string name)
    {
        var main = Scene.FindComponent("MainGameScreenManager");
        var f = main.GetType().GetField(name);
        return (T)(f != null ? f.GetValue(main) : main.GetType().GetProperty(name).GetValue(main));
    }

    static void WaitForLocalTurn()
    {
        for (int i = 0; i < 300 && !(Current.Data.CurrentPlayer == Me.Id && Main<bool>("MyTurn") && !Main<bool>("BlockInteraction")); i++)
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
}
