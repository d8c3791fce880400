/*
 * Builds a local replay game from recorded replay data. CreateGameData turns the recorded player
 * order and profiles into the player list and recreates the game under the Replay type with the
 * recorded id, setup rule and random seed. It then stamps the recorded version on it. The start
 * animation is only a HUD refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Commands;
using GalleLix.Util;
using ddNet.BaseLogic.BaseModel;
using ddNet.BaseLogic.MatchMaking;
using ddNet.Logic.BVB.Controller;
using ddNet.Logic.BVB.Model;

/// <summary>
/// Creates a new local game from the replay data and starts it.
/// </summary>
public class DisplayReplayGameCommand : DisplayReplayGameCommandBase<Game, Player, Statistics>
{
    public DisplayReplayGameCommand(GameReplayData data)
        : base(data)
    {
    }

    protected override Promises.Promise AdditionalStartGameAnimations()
    {
        //Call the same callbacks as the original game does
        return MainGameScreenManager.Instance.UpdateHUDInfos(false);
    }

    protected override GameData<Game, Player, Statistics> CreateGameData()
    {
        var pids = new List<PlayerIdNamePic>();
        // Players are added in the recorded PlayerOrder, and an id missing from PlayerDict throws
        // KeyNotFoundException.
        foreach (Guid id in this.data.PlayerOrder)
        {
            pids.Add(new PlayerIdNamePic
            {
                Id       = id,
                ImageUrl = this.data.PlayerDict[id].ProfilePic,
                Name     = this.data.PlayerDict[id].Name
            });
        }
        var bvbAdditionalData = (BVBAdditionalData)this.data.AdditionalGameData;
        // The turn time is fixed at 30, and the AI and local player lists start empty.
        var gameData = new GameData<Game, Player, Statistics>()
        {
            Data = GameLogicController.CreateNewGame(GameType.Replay, this.data.GameId, 30, pids, bvbAdditionalData.SetupRule, bvbAdditionalData.RandomSeed), //local + seed
            IsLocal      = true,
            AiPlayers    = new List<Guid>(),
            LocalPlayers = new List<Guid>()
        };

        // The network infos are replaced by a new object that holds only the recorded version.
        gameData.Data.NetworkGameInfos = new NetworkGameInfos
        {
            Version = this.data.Version
        };
        return gameData;
    }
}
