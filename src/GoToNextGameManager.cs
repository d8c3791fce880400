/*
 * Shows a shortcut to the online game that most urgently needs the local player's input and
 * switches to that game on click. UpdateData hides the parent object when offline. Otherwise it
 * fetches the player's games from the server, adds unknown ones to GameHolder and picks, among the
 * eligible games, the one with the earliest next turn due time. It then shows an opponent's
 * picture and name and stores the game id, which Clicked uses to ask for a game change, archiving
 * the current game first if it has ended.
 */
using System;
using System.Linq;
using GalleLix.Util;
using ddNet.Logic.BVB.Model;
using ddNet.BaseLogic.ddNetMessaging.Signals;
using ddNet.BaseLogic.ddNetMessaging.Signals.Games;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GoToNextGameManager : zfMonoBehaviourSingleton<GoToNextGameManager>, IPointerClickHandler
{
    [SerializeField]
    private RawImage profilePic;

    [SerializeField]
    private Text title;

    [SerializeField]
    private SpriteRenderer profileSprite;

    [SerializeField]
    private bool spriteMode;
    private Guid         chosenGameGuid;

    public void UpdateData()
    {
        if (!SRManager.Instance.IsOnline)
        {
            this.gameObject.transform.parent.gameObject.SetActive(false);
            return;
        }

        Game nextgame = null;

        // The selection runs in the reply callback, so the display and chosenGameGuid change only
        // after the server answers.
        MessageManager.GameHub.MyGames(new EmptySignal()).Done((MyGamesReplySignal<Game> signal) =>
            {
                foreach (Game varGame in signal.Games)
                {
                    // Games already held keep their data. Only new ids are added, each with a
                    // GameData holding just the received game.
                    if (GameHolder.Instance.Games.ContainsKey(varGame.Id) == false)
                    {
                        GameHolder.Instance.Games[varGame.Id] = new GameData<Game, Player, Statistics>();
                        GameHolder.Instance.Games[varGame.Id].Data = varGame;
                    }
                }

                foreach (var kvp in GameHolder.Instance.Games)
                {
                    // Skipped are local games, auto single-player games, the game now open, games
                    // not waiting on this player, every game while the tutorial runs, and finished
                    // games.
                    if (kvp.Value.IsLocal) continue;
                    if (kvp.Value.Data.MetaGameInfos.GameType == ddNet.BaseLogic.BaseModel.GameType.BvBAutoSinglePlayer) continue;
                    if (kvp.Key == GameHolder.Instance.CurrentGameGuid) continue;

                    if (kvp.Value.Data.AwaitingInputFromPlayers.Contains(ddNetIdentityManager.Instance.ddNetId) == false) continue;
                    if (MainGameScreenManager.Instance.InTutorial) continue;
                    if (kvp.Value.Data.MetaGameInfos.GameEnded) continue;

                    // The game with the earliest NextTurnDueTime is kept, and on a tie the one
                    // found first stays.
                    if (nextgame == null)
                    {
                        nextgame = kvp.Value.Data;
                    }else if (nextgame.MetaGameInfos.NextTurnDueTime > kvp.Value.Data.MetaGameInfos.NextTurnDueTime)
                    {
                        nextgame = kvp.Value.Data;
                    }
                }


                if (nextgame == null)
                {
                    // With no eligible game the whole shortcut is hidden, and chosenGameGuid keeps
                    // its previous value.
                    this.gameObject.transform.parent.gameObject.SetActive(false);

                    return;
                }

                this.gameObject.transform.parent.gameObject.SetActive(true);

                // Shows the first player whose id differs from the local player's. First throws
                // InvalidOperationException if no such player exists.
                Player player = nextgame.Players.Values.First((Player player1) => player1.Id != ddNetIdentityManager.Instance.ddNetId);

                ProfilePicsRepo.Instance.GetProfilePic(player.ImageUrl).Done((GalleLix.Util.zfTuple<string, Texture2D> tuple) =>
                    {
                        // spriteMode chooses between setting a UI RawImage texture and building a
                        // sprite over the whole texture with a centred pivot.
                        if (!spriteMode)
                        {
                            this.profilePic.texture = tuple.Item2;

                        }
                        else
                        {
                            profileSprite.sprite = Sprite.Create(tuple.Item2, new Rect(0f, 0f, tuple.Item2.width, tuple.Item2.height), new Vector2(0.5f, 0.5f));
                        }
                    });

                if (this.title != null)
                {
                    this.title.text = player.Name;
                }
                this.chosenGameGuid = nextgame.Id;
            }
        );
    }

    public void Clicked()
    {
        var gamedata = GameHolder.Instance.GetCurrentGameData();
            
        if (gamedata.Data.MetaGameInfos.GameEnded)
        {
            // A finished current game is archived on the server and removed from GameHolder before
            // the change is requested.
            MessageManager.GameHub.ArchiveGame(new GuidSignal(GameHolder.Instance.CurrentGameGuid));
            GameHolder.Instance.Games.Remove(GameHolder.Instance.CurrentGameGuid);
        }

        MessageManager.Instance.RequestChangeGame(this.chosenGameGuid);
    }


    public void OnPointerClick(PointerEventData eventData)
    {
        // Pointer clicks act only in sprite mode; otherwise a pointer click does nothing.
        if (spriteMode)
        {
            Clicked();
        }
    }
}
