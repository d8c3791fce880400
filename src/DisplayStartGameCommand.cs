/*
 * Creates a new game from the start parameters and starts its AI players. CreateGameData builds
 * the game with the setup rule and random seed read from the additional data and leaves the AI and
 * local lists empty. InitAIs reads the AI list of the stored game and sets up one AI for each
 * entry.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Commands;
using ddNet.BaseLogic.BaseModel;
using ddNet.BaseLogic.MatchMaking;
using ddNet.Logic.BVB.Controller;
using ddNet.Logic.BVB.Model;


public class DisplayStartGameCommand : DisplayStartGameCommandBase<Game, Player, Statistics>
{
    public DisplayStartGameCommand(bool local, GameType gameType, Guid[] aiplayers, List<PlayerIdNamePic> playerIdNamePics, Guid[] localplayers, Guid gameid, int turntimeminutes, IAdditionalGameData additionalGameData) : base(local, gameType, aiplayers, playerIdNamePics, localplayers, gameid, turntimeminutes, additionalGameData) { }

    protected override GameData<Game, Player, Statistics> CreateGameData()
    {
        // The cast assumes the additional data is BVBAdditionalData; any other type throws here.
        var bvbAdditionalData = (BVBAdditionalData)additionalGameData;
        return new GameData<Game, Player, Statistics>()
        {
            Data         = GameLogicController.CreateNewGame(gameType, gameId, turntimeminutes, this.PlayerIdNamePics, bvbAdditionalData.SetupRule, bvbAdditionalData.RandomSeed),
            IsLocal      = local,
            AiPlayers    = new List<Guid>(),
            LocalPlayers = new List<Guid>()
        };
    }

    protected override void InitAIs(Guid gameID) {
        var gd = GameHolder._.Games[gameID];
        // Each AI is set up by its index in PlayerGuidsSorted, and an AI id that is not in that
        // list gives index -1.
        foreach (var curAIPlayer in gd.AiPlayers) { AIHolder._.InitAI(gd.Data.PlayerGuidsSorted.IndexOf(curAIPlayer), gd.Data, true); }
    }
}
