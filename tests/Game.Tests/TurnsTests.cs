using System;
using System.Linq;
using ddNet.Logic.BVB.Controller;
using ddNet.Logic.BVB.Model;
using Xunit;

/// <summary>Playing turns to the end of a game: the new-game screen starts it, the typed lines play it.</summary>
public class TurnsTests : Play
{
    static GameData<Game, Player, Statistics> Current { get { return GameHolder.Instance.GetCurrentGameData(); } }

    /// <summary>Clicks the first live player entry of the new-game screen that matches, seated or in the roster.</summary>
    static void ClickEntry(bool seated, bool ai)
    {
        var entry = UnityEngine.Object.FindObjectsOfType<MenuPlayer>()
            .First(p => p.AI == ai && (p.transform.parent.GetComponent<PlayerDropHandler>() != null) == seated);
        Assert.True(UnityEngine.EventSystems.EventSystem.Click(entry.gameObject));
        Scene.Wait(1);
    }

    /// <summary>A local game from the new-game screen: the own profile against the first computer level, or two computers.</summary>
    static void StartLocalGame(bool withLocalPlayer)
    {
        Scene.Wait(5);
        Do("call OptionsManager.SetSpeed 1");
        Do("call NewGameManager.LocalClicked");
        Scene.Wait(1);
        if (!withLocalPlayer)
        {
            ClickEntry(true, false);
            ClickEntry(false, true);
        }
        ClickEntry(false, true);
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

    static void WaitForLocalTurn()
    {
        for (int i = 0; i < 300 && !(Current.Data.CurrentPlayer == Me.Id && GameScreen<bool>("MyTurn") && !GameScreen<bool>("BlockInteraction")); i++)
            Scene.Wait(1);
        Assert.Equal(Me.Id, Current.Data.CurrentPlayer);
    }

    static float EndScreenAlpha { get { return Scene.Find("EndGameScreenController.mainWindow").GetComponent<UnityEngine.CanvasGroup>().alpha; } }

    /// <summary>Until the game has ended and its end screen is shown.</summary>
    static void WaitForEnd()
    {
        for (int i = 0; i < 120 && !Current.Data.MetaGameInfos.GameEnded; i++)
            Scene.Wait(10);
        for (int i = 0; i < 60 && EndScreenAlpha < 1f; i++)
            Scene.Wait(1);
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
        Assert.Equal(1f, EndScreenAlpha);
    }

    /// <summary>Puts a tile from storage slot 0 on a field, as the place-tile screen does.</summary>
    static void PlaceFromStorage(int tile, int field)
    {
        Me.TileIDsStorage[0] = tile;
        Me.Workers = 6;
        Do("call MainGameScreenManager.InitPlaceTile");
        Do("call InteractionScreenManager.SelectPlayerStorageIndex 0");
        Do("call InteractionScreenManager.SelectEmptyField " + field);
        Do("call InteractionScreenManager.Confirm");
        Scene.Wait(5);
    }

    static int Dice(int die) { return Me.Dice[die]; }

    /// <summary>A depot slot holding a tile, the depots nearest to die 0 first.</summary>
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
        Assert.Same(Prefabholder.Instance.Dice2D[Dice(0)], Scene.Find("InteractionScreen.diceImage.0").GetComponent<UnityEngine.UI.Image>().sprite);
        Assert.Same(Prefabholder.Instance.Dice2D[Dice(1)], Scene.Find("InteractionScreen.diceImage.1").GetComponent<UnityEngine.UI.Image>().sprite);
    }

    [Fact]
    public void ATileIsTakenFromADepotIntoAFullStorageWithATurnedDie()
    {
        StartLocalGame(true);
        Me.Workers = 3;
        Me.TileIDsStorage = new[] { 4, 4, 4 };
        // Die 0 is one worker away from the depot, die 1 further, so die 0 is the one turned.
        Me.Dice[0] = 0;
        Me.Dice[1] = 3;
        int depot = 1, slot = 0;
        if (Current.Data.TileDepots[depot].TileIDs[slot] == -1) Current.Data.TileDepots[depot].TileIDs[slot] = 2;
        int tile = Current.Data.TileDepots[depot].TileIDs[slot];
        Do("call MainGameScreenManager.InitTakeTile " + depot);
        Do("call InteractionScreenManager.SelectTile " + slot);
        Do("call InteractionScreenManager.Confirm");
        Scene.Wait(3);
        Assert.Equal(tile, Me.TileIDsStorage[0]);
        Assert.Equal(-1, Current.Data.TileDepots[depot].TileIDs[slot]);
        Assert.Equal(depot, Dice(0));
        Assert.Equal(2, Me.Workers);
        Assert.Same(Prefabholder.Instance.Tiles2D[tile], Scene.Find("PlayerTileStorageManager.tileImages.0").GetComponent<UnityEngine.UI.Image>().sprite);
    }

    [Fact]
    public void TheTurnEndsAndPassesOnUntilTheNextRound()
    {
        StartLocalGame(true);
        int round = Current.Data.CurrentRoundIndex;
        Do("click InteractionScreenManager.TakeWorkerHighlight");
        Do("call InteractionScreenManager.Confirm");
        Scene.Wait(3);
        Do("click InteractionScreenManager.TakeWorkerHighlight");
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
        SetGameScreen("BlockInteraction", true);
        Do("call MainGameScreenManager.InitTakeWorker");
        Assert.Equal(InteractionState.Default, InteractionScreenManager.Instance.interactionState);
        SetGameScreen("BlockInteraction", false);
        SetGameScreen("MyTurn", false);
        Do("call MainGameScreenManager.InitTakeWorker");
        Assert.Equal(InteractionState.Default, InteractionScreenManager.Instance.interactionState);
    }

    [Fact]
    public void ATilePlacedOnTheMapCompletesItsRegionAndItsColourEarnsAnAward()
    {
        StartLocalGame(true);
        // Every other mine of the map is built, so the last one completes the colour.
        foreach (var field in Me.Map.Regions.Values.Where(r => r.Color == FieldColor.Mine).SelectMany(r => r.FieldIds).Where(f => f != 16).ToList())
            Me.Map.PlaceTile(field, 4, 0);
        // Field 16 of the standard map is a mine of its own beside the castle; its die on the board is clicked.
        Me.TileIDsStorage[0] = 4;
        Me.Workers = 6;
        Do("call MainGameScreenManager.InitPlaceTile");
        Do("call InteractionScreenManager.SelectPlayerStorageIndex 0");
        var die = MapGenerator.Instance.Fields.Single(f => f.FieldId == 16).DiceHolder.GetChild(0).gameObject;
        Assert.True(UnityEngine.EventSystems.EventSystem.Click(die));
        Do("call InteractionScreenManager.Confirm");
        // Half a movement after the award takes its slot, the slot keeps the size of the others and its text has grown in.
        for (int i = 0; i < 300 && Scene.Find("AwardManager.awardTexts2").GetComponent<TMPro.TextMeshPro>().text != "1"; i++)
            Scene.Wait(UnityEngine.EngineLoop.FrameTime);
        Scene.Wait(0.6f * ParameterHolder.Instance.GUIMovementDuration);
        Assert.Equal(2.5f, Scene.Find("AwardManager.awardSlots2").transform.localScale.x, 3);
        Assert.Equal(0.27f, Scene.Find("AwardManager.awardTexts2").transform.localScale.x, 3);
        Scene.Wait(5);
        Assert.Equal(4, Me.Map.Fields[16].TileId);
        Assert.Equal(-1, Me.TileIDsStorage[0]);
        Assert.True(Me.Score > 0);
        Assert.Equal(Me.Score.ToString(), Scene.Find("Player3DSpaceDataManager.Score").GetComponent<TMPro.TMP_Text>().text);
        Assert.Contains(MapGenerator.Instance.Fields, f => f.FieldId == 16 && f.field.TileId == 4);
        // The first to complete the colour wins its big award, which takes its slot after the pop-up.
        Assert.Equal(new[] { FieldColor.Mine }, Me.BigBonuses);
        Assert.Same(AwardManager.Instance.bigAwardSprites[(int)FieldColor.Mine], Scene.Find("AwardManager.awardSlots2").GetComponent<UnityEngine.SpriteRenderer>().sprite);
        Assert.Equal("1", Scene.Find("AwardManager.awardTexts2").GetComponent<TMPro.TextMeshPro>().text);
    }

    // Two awards in a row: the second pop-up is not faded out by the first one's delayed fade-out.
    [Fact]
    public void ASecondAwardPopUpStaysForItsOwnTime()
    {
        StartLocalGame(true);
        MessageManager.Instance.DisplayCompletionBonusEarned(Me.Id, FieldColor.Mine, 1);
        MessageManager.Instance.DisplayCompletionBonusEarned(Me.Id, FieldColor.Castle, 1);
        // The first pop-up fades out from 2D to 3D, when the second has begun.
        Scene.Wait(3.5f * ParameterHolder.Instance.GUIMovementDuration);
        Assert.Equal(1f, Scene.Find("AwardInfo.main").GetComponent<UnityEngine.CanvasGroup>().alpha);
    }

    [Fact]
    public void GoodsAreSoldWorkersTakenAndABlackMarketTileBought()
    {
        StartLocalGame(true);
        Me.TradegoodsTypes[0] = Dice(0);
        Me.TradegoodsAmounts[0] = 2;
        int silverlings = Me.Silverlings, workers = Me.Workers;
        Do("click PlayerMarketManager.tradegoodSprites.0");
        Do("call InteractionScreenManager.Confirm");
        Scene.Wait(3);
        Assert.Equal(0, Me.TradegoodsAmounts[0]);
        Assert.Equal(silverlings + 1, Me.Silverlings);
        Assert.Equal(2 * 3, (int)Me.Score);
        Do("call MainGameScreenManager.InitTakeWorker");
        Do("call InteractionScreenManager.Confirm");
        Scene.Wait(3);
        Assert.Equal(workers + 2, Me.Workers);
        Me.Silverlings = 2;
        int tile = Current.Data.CentralDepot.TileIDs[0];
        Do("click BlackTilesManager.blackTileSpriteRenderers.0");
        Do("call InteractionScreenManager.Confirm");
        Scene.Wait(3);
        Assert.Equal(tile, Me.TileIDsStorage[0]);
        Assert.Equal(0, Me.Silverlings);
        Assert.True(Me.UsedSilverlings);
        Assert.True(EndTurnButton.Instance.Active);
    }

    [Fact]
    public void BonusActionsOfCastleWarehouseCarpenterCityHallAndShip()
    {
        StartLocalGame(true);
        // Castle (39, reached over a tower on 31): a free action with no die, here workers.
        Me.Map.PlaceTile(31, 13, 0);
        PlaceFromStorage(0, 39);
        Assert.Equal(InteractionScreenManager.BonusAction.Castle, InteractionScreenManager.Instance.bonusInteraction);
        int workers = Me.Workers;
        Do("call MainGameScreenManager.InitTakeWorker");
        Do("call InteractionScreenManager.Confirm");
        Scene.Wait(3);
        Assert.Equal(workers + 2, Me.Workers);
        // Warehouse (17): sell goods freely, answered with a number.
        Me.DiceAvailable = new[] { true, true };
        Me.TradegoodsTypes[1] = 3;
        Me.TradegoodsAmounts[1] = 1;
        PlaceFromStorage(6, 17);
        Assert.Equal(InteractionScreenManager.BonusAction.SellGoods, InteractionScreenManager.Instance.bonusInteraction);
        Do("call InteractionScreenManager.SelectGood 1");
        Do("call InteractionScreenManager.Confirm");
        Scene.Wait(3);
        Assert.Equal(0, Me.TradegoodsAmounts[1]);
        // Carpenter (30, beside the tower): take a building freely, answered with a list.
        Me.DiceAvailable = new[] { true, true };
        Current.Data.TileDepots[2].TileIDs[0] = 8;
        PlaceFromStorage(7, 30);
        Assert.Equal(InteractionScreenManager.BonusAction.TakeTile, InteractionScreenManager.Instance.bonusInteraction);
        Do("call InteractionScreenManager.SelectDepot 2");
        Do("call InteractionScreenManager.SelectTile 0");
        Do("call InteractionScreenManager.Confirm");
        Scene.Wait(3);
        Assert.Contains(8, Me.TileIDsStorage);
        // City hall (37): place a tile freely; the mine goes on 16.
        Me.DiceAvailable = new[] { true, true };
        Me.TileIDsStorage = new[] { -1, 4, -1 };
        PlaceFromStorage(12, 37);
        Assert.Equal(InteractionScreenManager.BonusAction.PlaceTile, InteractionScreenManager.Instance.bonusInteraction);
        Do("call InteractionScreenManager.SelectPlayerStorageIndex 1");
        Do("call InteractionScreenManager.SelectEmptyField 16");
        Do("call InteractionScreenManager.Confirm");
        Scene.Wait(5);
        Assert.Equal(4, Me.Map.Fields[16].TileId);
        // Ship (25): take the goods of a depot; the full storage leaves the new kind behind.
        Me.DiceAvailable = new[] { true, true };
        Current.Data.GoodsDepots = new int[6, 6];
        Current.Data.GoodsDepots[0, 0] = 1;
        Current.Data.GoodsDepots[0, 5] = 2;
        Me.TradegoodsTypes = new[] { 5, 1, 2 };
        Me.TradegoodsAmounts = new[] { 1, 1, 1 };
        PlaceFromStorage(2, 25);
        Scene.Wait(3);
        Assert.Equal(InteractionState.TakeGoods, InteractionScreenManager.Instance.interactionState);
        Do("call InteractionScreenManager.Confirm");
        Scene.Wait(3);
        Assert.Equal(new[] { 3, 1, 1 }, Me.TradegoodsAmounts);
        Assert.Equal("3", Scene.Find("PlayerMarketManager.tradegoodTexts.0").GetComponent<TMPro.TMP_Text>().text);
        Assert.Equal(1, Current.Data.GoodsDepots[0, 0]);
    }

    // The castle bonus's marker stays when the own board comes back while it still shrinks from viewing another.
    [Fact]
    public void TheMarkerStaysWhenTheOwnMapComesBackQuickly()
    {
        StartLocalGame(true);
        Me.Map.PlaceTile(31, 13, 0);
        PlaceFromStorage(0, 39);
        Assert.True(Shown("MapGenerator.mapMarker"));
        var other = Current.Data.Players.Values.First(p => p.Id != Me.Id);
        Do("click PlayerInfoController.playerInfo.0");
        for (int i = 0; i < 300 && MapGenerator.Instance.Fields.All(f => f.field != other.Map.Fields[f.FieldId]); i++)
            Scene.Wait(UnityEngine.EngineLoop.FrameTime);
        Scene.Wait(0.1f);
        Do("click BackToMyMapButton");
        Scene.Wait(3);
        Assert.Equal(InteractionScreenManager.BonusAction.Castle, InteractionScreenManager.Instance.bonusInteraction);
        Assert.True(Shown("MapGenerator.mapMarker"));
    }

    [Fact]
    public void TheTurnIsUndoneAndASurrenderedSeatEndsTheGameWhoseEndScreenLeadsBackToTheMenu()
    {
        StartLocalGame(true);
        int workers = Me.Workers;
        Do("call MainGameScreenManager.InitTakeWorker");
        Do("call InteractionScreenManager.Confirm");
        Scene.Wait(3);
        Assert.Equal(workers + 2, Me.Workers);
        Do("call MainGameScreenManager.RevertToLastStadium");
        Scene.Wait(3);
        Assert.Equal(workers, Me.Workers);
        Assert.True(Me.DiceAvailable.All(a => a));
        Do("call MainGameScreenManager.SurrenderClicked");
        Scene.Wait(1);
        Do("call YesNoActionPanelManager.DoAction1");
        WaitForEnd();
        Assert.True(Me.DroppedOut);
        Assert.Equal(GamePhase.Ended, Current.Data.GamePhase);
        Assert.Equal(Current.AiPlayers[0].ToString(), Current.Data.PlayerGuidsSorted.OrderBy(id => Current.Data.Players[id].DroppedOut).First().ToString());
        Assert.Equal(1f, EndScreenAlpha);
        // Each row shows its player's final board; the end screen leads back to the menu.
        Do("click EndGamePlayer.ShowMapButton#2");
        Scene.Wait(10);
        Assert.Equal(0f, EndScreenAlpha);
        Assert.Equal(Current.Data.PlayerGuidsSorted.Single(id => Current.Data.Players[id].Score == float.Parse(Text("EndGamePlayer.Score#2"))), PlayerInfoController.Instance.currentPlayer);
        Do("click EndGameScreenController.showButton");
        Scene.Wait(3);
        Assert.Equal(1f, EndScreenAlpha);
        Do("call EndGameScreenController.QuitClicked");
        Scene.Wait(5);
        Assert.Equal(Guid.Empty, GameHolder.Instance.CurrentGameGuid);
        Assert.True(Shown("MenuManager.NewGame1Panel"));
    }

    [Fact]
    public void KnowledgeSixKeepsTheDepotsOpenAfterTheDiceAndBuysFromThem()
    {
        StartLocalGame(true);
        Me.DiceAvailable = new[] { false, false };
        SetGameScreen("EndTurn", true);
        Do("call MainGameScreenManager.InitTakeTile 0");
        Assert.Equal(InteractionState.Default, InteractionScreenManager.Instance.interactionState);
        Me.CollectedKnowledge.Add(6);
        Me.Silverlings = 2;
        var (depot, slot) = ReachableTile();
        int tile = Current.Data.TileDepots[depot].TileIDs[slot];
        Do("call MainGameScreenManager.InitTakeTile " + depot);
        Assert.Equal(InteractionState.TakeTile, InteractionScreenManager.Instance.interactionState);
        Assert.True(InteractionScreenManager.Instance.BuyFromDepot);
        Do("call InteractionScreenManager.SelectTile " + slot);
        Do("call InteractionScreenManager.Confirm");
        Scene.Wait(3);
        Assert.Equal(tile, Me.TileIDsStorage[0]);
        Assert.Equal(0, Me.Silverlings);
    }

    // The computer seat uses a knowledge past the six shown: the board switches to it and the queue goes on.
    [Fact]
    public void AKnowledgePastTheSixShownIsPlayedBack()
    {
        StartLocalGame(true);
        var other = Current.Data.Players.Values.First(p => p.Id != Me.Id);
        other.CollectedKnowledge.AddRange(new[] { 3, 4, 5, 7, 8, 9, 6 });
        Me.CollectedKnowledge.Add(6);
        MessageManager.Instance.DisplayUseKnowledge(other.Id, 6);
        MessageManager.Instance.DisplayUseKnowledge(Me.Id, 6);
        Scene.Wait(5);
        Assert.Empty(UnityEngine.EngineLoop.Errors);
        Assert.Equal(Me.Id, PlayerInfoController.Instance.currentPlayer);
    }

    // Left for the running games while the new round is set up: that display ends before the game is cleared.
    [Fact]
    public void LeavingWhileTheRoundIsSetUpGoesToTheRunningGamesCleanly()
    {
        Scene.Wait(5);
        foreach (var line in new[] { "call BVBNewGameManager.LocalClicked", "wait 1", "click BVBNewGameManager.PlayerContainer/1", "wait 1", "call BVBNewGameManager.PlayClicked",
            "wait 3", "call MapSelectionController.SelectMap false", "wait 3", "call MapSelectionController.SelectField 24", "call MapSelectionController.Confirm", "wait 3",
            "call EndTurnButton.EndTurn", "wait 4", "call MainGameScreenManager.ToRunningGamesClicked", "wait 20" })
            Do(line);
        Assert.Empty(UnityEngine.EngineLoop.Errors);
        Assert.Equal(Guid.Empty, GameHolder.Instance.CurrentGameGuid);
        Assert.True(Shown("MenuManager.RunningGamesPanel"));
    }
}
