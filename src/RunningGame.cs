using System;
using System.Collections.Generic;
using System.Linq;
using ddNet.BaseLogic.BaseModel;
using ddNet.BaseLogic.ddNetMessaging.Signals;
using ddNet.BaseLogic.ddNetMessaging.Signals.Interactions;
using ddNet.Logic.BVB.Model;
using I2.Loc;
using UnityEngine;

/// <summary>
/// One game in the running games list: the opponent, the kind of game, the round, whose turn it
/// is and the time left for it. Clicking the entry opens the game.
/// </summary>
public class RunningGame : RunningGameBase<Game, Player, Statistics>
{
    private bool local;

    public override void Init(Game g, bool infocus)
    {
        game = g;
        notification = null;
        GameData<Game, Player, Statistics> data;
        local = GameHolder.Instance.Games.TryGetValue(g.Id, out data) && data.IsLocal;
        // A local game's own seats are its local ones (none when computers play each other); an online game's, the account's.
        var mine = local && data.LocalPlayers.Count > 0 ? data.LocalPlayers : new List<Guid> { AccountInformationHolder.Instance.Id };
        opponent = g.PlayerGuidsSorted.Where(id => id != mine[0]).Select(id => g.Players[id]).FirstOrDefault();

        AcceptButton.gameObject.SetActive(false);
        RejectButton.gameObject.SetActive(false);
        Focus.SetActive(infocus);
        Gametype.text = LocalizationManager.GetTermTranslation(g.MetaGameInfos.GameType.ToString());
        OppenentName.text = opponent != null ? opponent.Name : string.Empty;
        if (opponent != null)
            ProfileManagerBase.GetProfileImage(opponent.ImageUrl).Done(texture => { OpponentRawImage.texture = texture; });

        var ended = g.MetaGameInfos.GameEnded;
        var myTurn = !ended && g.AwaitingInputFromPlayers.Any(mine.Contains);
        ActionPending.text = ScriptLocalization.Get(ended ? "Game Over" : myTurn ? "Your Turn" : "Waiting");
        ActionPending.color = myTurn ? Color.green : Color.white;
        Turn.text = ScriptLocalization.Get("Round") + " " + g.CurrentRoundIndex;
        VictoryButton.gameObject.SetActive(ended);
        SurrenderButton.gameObject.SetActive(!ended && !local);
        TimeLeft.gameObject.SetActive(!ended);
        updatetime = !ended;
        UpdateTimeLeft();

        SetVisibilityAdditionalElements(true);
        AddAdditionalInfo(g.NetworkGameInfos != null ? g.NetworkGameInfos.AdditionalGameData : null);
    }

    private void Update()
    {
        if (updatetime)
            UpdateTimeLeft();
    }

    /// <summary>
    /// Time until the due time of the player whose turn it is.
    /// </summary>
    private void UpdateTimeLeft()
    {
        DateTime due;
        if (game == null || game.MetaGameInfos.PlayerDueTimes == null || !game.MetaGameInfos.PlayerDueTimes.TryGetValue(game.CurrentPlayer, out due))
        {
            TimeLeft.text = string.Empty;
            return;
        }
        var left = due - ServerTimeHolder.Instance.Time;
        if (left < TimeSpan.Zero)
            left = TimeSpan.Zero;
        TimeLeft.text = left.Days > 0 ? string.Format("{0}d {1}h", left.Days, left.Hours) : string.Format("{0:00}:{1:00}", left.Hours, left.Minutes);
    }

    /// <summary>
    /// The map mode the game was set up with, after the kind of game.
    /// </summary>
    protected override void AddAdditionalInfo(IAdditionalGameData additionalGameData)
    {
        var data = additionalGameData as BVBAdditionalData;
        if (data == null)
            return;
        var mode = data.SetupRule == SetupRule.Random ? "MapModeRandom" : data.SetupRule == SetupRule.Choice ? "MapModeChoice" : "MapModeStandard";
        Gametype.text += " (" + ScriptLocalization.Get(mode) + ")";
    }

    protected override void SetVisibilityAdditionalElements(bool visible)
    {
        Turn.gameObject.SetActive(visible);
    }

    protected override void RemoveNotes()
    {
        ActionPending.text = string.Empty;
    }

    /// <summary>
    /// Opens the game.
    /// </summary>
    public void Clicked()
    {
        if (game == null)
            return;
        MenuManager.Instance.ReloadGame(game);
    }

    /// <summary>
    /// Only an online game is given up from the list (the server is told); a local game is given
    /// up in the game, whose screen ends it.
    /// </summary>
    public void SurrenderClicked()
    {
        if (local)
            return;
        var me = AccountInformationHolder.Instance.Id;
        zfMonoBehaviourSingleton<YesNoActionPanelManager>.Instance.Init(ScriptLocalization.Get("Surrender Popup"), () =>
        {
            MessageManager.GameHub.Surrender(new SurrenderSignal { GameId = game.Id, PlayerId = me }).Done(() =>
            {
                RemoveNotes();
                MenuManager.Instance.UpdateGame(game.Id);
            });
        }, () => { });
    }

    /// <summary>
    /// An ended game is taken off the list once seen.
    /// </summary>
    public void VictoryClicked()
    {
        MessageManager.GameHub.ArchiveGame(new GuidSignal(game.Id)).Done(() =>
        {
            GameHolder.Instance.Games.Remove(game.Id);
            Destroy(gameObject);
        });
    }
}
