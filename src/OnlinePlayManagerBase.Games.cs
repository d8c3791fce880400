using System;
using System.Collections.Generic;
using _DDNetLibs;
using ddNet.BaseLogic.BaseModel;
using ddNet.BaseLogic.ddNetMessaging;
using ddNet.Logic.BVB.Controller;
using UnityEngine;

/// <summary>
/// The list entries: adding a game, finding and refreshing its entry, games saved on this device,
/// and rebuilding an online game from its moves.
/// </summary>
public abstract partial class OnlinePlayManagerBase<T, Q, R>
{
    /// <summary>
    /// Adds the game's entry at the end of the list and makes the game known to the holder.
    /// </summary>
    protected void AddGame(T game, Guid focusid)
    {
        games.Add(game);
        allgames[game.Id] = game;
        var holder = GameHolderBase<T, Q, R>.Instance;
        GameData<T, Q, R> data;
        if (!holder.Games.TryGetValue(game.Id, out data))
        {
            data = new GameData<T, Q, R>();
            holder.Games[game.Id] = data;
            var me = AccountInformationHolder.Instance.Id;
            if (game.Players.ContainsKey(me))
                data.LocalPlayers.Add(me);
        }
        data.Data = game;

        var gameObject = Instantiate(RunningGamePrefab);
        var co = gameObject.GetComponent<RunningGameBase<T, Q, R>>();
        co.Init(game, game.Id == focusid);

        if (InputTypeHelper.Controller && co.GetComponent<ControllerSelectable>())
        {
            var cot = co.GetComponent<ControllerSelectable>();
            if (RunningGamesContent.childCount > 0)
            {
                var last = RunningGamesContent.GetChild(RunningGamesContent.childCount - 1).GetComponent<ControllerSelectable>();
                if (last)
                {
                    last.ReplaceNavigation(null, cot, null, null);
                    cot.ReplaceNavigation(last, null, null, null);
                }
            }
            cot.ReplaceNavigation(null, null, ReplayToggle.GetComponent<ControllerSelectable>(), ReloadOnlineGamesButton.GetComponent<ControllerSelectable>());
        }

        gameObject.transform.SetParent(RunningGamesContent);
        gameObject.transform.localScale = new Vector3(1, 1, 1);
        gameObject.transform.localPosition = new Vector3();
        if (focusid != Guid.Empty && game.Id == focusid)
            SelectGame(RunningGamesContent.childCount - 1);
    }

    /// <summary>
    /// Position of the entry (game or invitation) with that game id in the list; -1 when none.
    /// </summary>
    public int GetIndex(Guid gameId)
    {
        for (var i = 0; i < RunningGamesContent.childCount; i++)
        {
            var entry = RunningGamesContent.GetChild(i).GetComponent<RunningGameBase<T, Q, R>>();
            if (entry == null)
                continue;
            if ((entry.game != null && entry.game.Id == gameId) || (entry.notification != null && entry.notification.GameId == gameId))
                return i;
        }
        return -1;
    }

    /// <summary>
    /// Shows the holder's current state of the game in its entry.
    /// </summary>
    public virtual void UpdateGame(Guid gameid)
    {
        GameData<T, Q, R> data;
        if (!GameHolderBase<T, Q, R>.Instance.Games.TryGetValue(gameid, out data))
            return;
        allgames[gameid] = data.Data;
        for (var i = 0; i < games.Count; i++)
            if (games[i].Id == gameid)
                games[i] = data.Data;
        var index = GetIndex(gameid);
        if (index < 0)
            return;
        var entry = RunningGamesContent.GetChild(index).GetComponent<RunningGameBase<T, Q, R>>();
        entry.Init(data.Data, false);
    }

    /// <summary>
    /// Adds a game saved on this device (see MainGameScreenManager.SaveLocalGame): the seats that it
    /// names as computer seats are the AI's, the others are played here. Files that do not hold a
    /// game, and games that have ended, are marked for deletion.
    /// </summary>
    private void LoadGameFromDisk(string serialized, List<string> todelete, string filename)
    {
        T game;
        try
        {
            game = JsonHelper.Deserialize<T>(serialized);
        }
        catch (Exception ex)
        {
            Db.LogException("Saved game " + filename + " could not be read", ex);
            todelete.Add(filename);
            return;
        }
        if (game == null || game.MetaGameInfos == null || game.MetaGameInfos.GameEnded)
        {
            todelete.Add(filename);
            return;
        }
        var data = new GameData<T, Q, R> { Data = game, IsLocal = true };
        foreach (var id in game.Players.Keys)
            (game.MetaGameInfos.AiLevels.ContainsKey(id) ? data.AiPlayers : data.LocalPlayers).Add(id);
        GameHolderBase<T, Q, R>.Instance.Games[game.Id] = data;
        AddGame(game, Guid.Empty);
    }

    /// <summary>
    /// Brings a newly created online game to its current state: the game is started, then each
    /// stored move is applied in order, and the game gets the stored turn clock.
    /// </summary>
    protected void RepopulateGameByTurnsteps(GameLogicController glc, ddNet.Logic.BVB.Model.Game game, IBVBMessageManager messageManager, GameAsTurnSteps turnSteps, ReloadMessageManager reloadMessageManager, Dictionary<Guid, DateTime> dueTimes)
    {
        if (game.NetworkGameInfos == null)
            game.NetworkGameInfos = new NetworkGameInfos { AdditionalGameData = turnSteps.AdditionalGameData };
        glc.StartGame(game, messageManager);
        reloadMessageManager.Game = game;
        reloadMessageManager.Target = messageManager;
        foreach (var message in turnSteps.TurnSteps)
            reloadMessageManager.HandleMessage(message);
        if (dueTimes != null)
            reloadMessageManager.SetTurnTimeInfo(dueTimes, game.MetaGameInfos.PlayerTurnTimeQuotas);
    }
}
