/*
 * Keeps the on-screen player panels in step with the game: one local panel for the player whose
 * board is shown, and a pool of opponent panels filled in seat order from PlayerGuidsSorted.
 * UpdateData, UpdatePlayers, UpdatePlayer, UseDice and ResetStoredDice maintain a cache of Player
 * objects. SwitchToPlayer and GetPlayer read that cache in preference to the game's own players,
 * so its dice state is what they see. SwitchToPlayer hides the other board managers, rebuilds
 * everything inside an iris transition, and resolves its promise when that transition completes.
 * Init hides the panels and sets currentPlayer, so it should run before the others.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using ddNet.Logic.BVB.Model;
using ddNet.Logic.BVB;
using Promises;

public class PlayerInfoController : zfMonoBehaviourSingleton<PlayerInfoController>
{
    /// <summary>
    /// Indexed by seat position in PlayerGuidsSorted, not by panel slot, so it needs one entry per
    /// player.
    /// </summary>
    [SerializeField]
    private Sprite[] playerBackground;
    /// <summary>
    /// Opponent panels; slots fill from 0 in seat order, skipping the shown player, and slots left
    /// over are deactivated.
    /// </summary>
    [SerializeField]
    private PlayerInfo[] playerInfo;
    /// <summary>
    /// Indexed by seat position, the same index GetActivePlayerColor derives from
    /// PlayerGuidsSorted.
    /// </summary>
    [SerializeField]
    private Color[] playerColor;
    [SerializeField]
    private PlayerInfo localPlayerInfo;

    /// <summary>
    /// Set by ShowLocalPlayer; ShowViewPlayer reads it and clears it once a matching panel is
    /// shown.
    /// </summary>
    private System.Guid viewPlayerId;

    /// <summary>
    /// Player whose board is on screen; SwitchToPlayer compares against it to skip a rebuild, and
    /// UseDice edits this player's cached dice.
    /// </summary>
    public System.Guid currentPlayer { get; private set; }

    public bool ViewOtherPlayer { get; set; }

    /// <summary>
    /// Null until UpdateData, UpdatePlayers or UpdatePlayer runs; while null, SwitchToPlayer falls
    /// back to game.Players and GetPlayer returns null.
    /// </summary>
    private Dictionary<System.Guid, Player> storedPlayers;

    public void Init(Game game)
    {
        for (int i = 0; i < playerInfo.Length; ++i)
        {
            playerInfo[i].Hide();
            playerInfo[i].gameObject.SetActive(false);
        }

        // An x of -150 is the local panel's resting position; ShowLocalPlayer moves the panel away
        // from it and HideLocalPlayer tweens it back.
        localPlayerInfo.GetComponent<RectTransform>().anchoredPosition = new Vector2(-150, 0);

        currentPlayer = zfMonoBehaviourSingleton<MainGameScreenManager>._.ActivePlayer.Id;
    }

    public void HideSmallInfos(System.Guid except)
    {
        for (int i = 0; i < playerInfo.Length; ++i)
        {
            if (playerInfo[i].PlayerId != except)
            {
                playerInfo[i].HideSmallInfo();
            }
        }

        if (localPlayerInfo.PlayerId != except)
        {
            localPlayerInfo.HideSmallInfo();
        }
    }

    /// <summary>
    /// Replaces the cache with a new dictionary, dropping entries from earlier calls, and lays
    /// panels out around MainGameScreenManager's active player rather than currentPlayer. For
    /// example, with sorted [A,B,C] and B active, A goes to panel 0 with background 0, B to the
    /// local panel with background 1, and C to panel 1 with background 2. Panels 2 onward are then
    /// deactivated.
    /// </summary>
    public void UpdateData(Game game)
    {
        // panelIndex counts opponent panels filled, so it lags i by one once the active player has
        // been passed; backgrounds still use i so each player keeps the same seat background.
        int panelIndex = 0;

        currentPlayer = zfMonoBehaviourSingleton<MainGameScreenManager>._.ActivePlayer.Id;

        storedPlayers = new Dictionary<System.Guid, Player>();
        for (int i = 0; i < game.PlayerGuidsSorted.Count; ++i)
        {
            storedPlayers[game.PlayerGuidsSorted[i]] = new Player(game.Players[game.PlayerGuidsSorted[i]]);

            if (game.PlayerGuidsSorted[i] != zfMonoBehaviourSingleton<MainGameScreenManager>._.ActivePlayer.Id)
            {
                playerInfo[panelIndex].gameObject.SetActive(true);
                playerInfo[panelIndex].UpdateData(game.Players[game.PlayerGuidsSorted[i]], playerBackground[i], false);
                ++panelIndex;
            }
            else
            {
                localPlayerInfo.UpdateData(zfMonoBehaviourSingleton<MainGameScreenManager>._.ActivePlayer, playerBackground[i], false);
                localPlayerInfo.GetComponent<RectTransform>().anchoredPosition = new Vector2(-150, 0);
            }
        }

        // panelIndex now equals the number of opponents, so every slot from there on is unused.
        for (int i = panelIndex; i < playerInfo.Length; ++i)
        {
            playerInfo[i].gameObject.SetActive(false);
        }
    }

    public Promise SwitchToPlayer(System.Guid playerId, Game game, bool setDice = false)
    {
        var def = new Deferred();
        // When the cache exists, the dictionary indexer throws for an id it lacks; game.Players is
        // only consulted when there is no cache at all.
        Player player = storedPlayers != null ? storedPlayers[playerId] : game.Players[playerId];

        HideSmallInfos(System.Guid.Empty);

        // Switching to the player already shown skips the whole rebuild and transition.
        if (currentPlayer == player.Id)
        {
            if (setDice)
            {
                zfMonoBehaviourSingleton<Player3DSpaceDataManager>._.HideDice();
                // Waits 1.2 seconds after hiding the dice before the caller continues.
                Run.After(1.2f, () =>
                {
                    def.Resolve();
                });
            }
            else
            {
                def.Resolve();
            }
            return def.Promise();
        }

        // Set before the transition starts, so another call for the same player during it takes
        // the early-return path.
        currentPlayer = player.Id;
        for (int i = 0; i < playerInfo.Length; ++i)
        {
            playerInfo[i].Hide();
        }

        // All board managers hide first; their show calls only run inside the iris callback below.
        zfMonoBehaviourSingleton<Player3DSpaceDataManager>._.HideDice();
        zfMonoBehaviourSingleton<PlayerMarketManager>._.HideTradeGoods();
        zfMonoBehaviourSingleton<PlayerTileStorageManager>._.HideStorage();
        zfMonoBehaviourSingleton<PlayerKnowledgeManager>._.HideKnowledge();
        zfMonoBehaviourSingleton<AwardManager>._.HideAwards();

        // Local and starting at 0; only ShowTradeGoods receives it by ref.
        float delay = 0;

        // The layout here mirrors UpdateData but centres on the target player instead of the
        // active player, and it reads from the cache when one exists. def resolves when the
        // promise returned by Activate completes.
        zfMonoBehaviourSingleton<IrisController>._.Activate(() =>
        {
            int panelIndex = 0;
            for (int i = 0; i < game.PlayerGuidsSorted.Count; ++i)
            {
                if (game.PlayerGuidsSorted[i] != player.Id)
                {

                    playerInfo[panelIndex].gameObject.SetActive(true);
                    playerInfo[panelIndex].UpdateData(storedPlayers != null ? storedPlayers[game.PlayerGuidsSorted[i]] : game.Players[game.PlayerGuidsSorted[i]], playerBackground[i], false);
                    playerInfo[panelIndex].AnimIn();
                    ++panelIndex;
                }
                else
                {
                    localPlayerInfo.UpdateData(player, playerBackground[i], false);
                    localPlayerInfo.GetComponent<RectTransform>().anchoredPosition = new Vector2(-150, 0);
                }
            }

            zfMonoBehaviourSingleton<Player3DSpaceDataManager>._.UpdateData(player, game);
            zfMonoBehaviourSingleton<MapGenerator>._.Generate(player, null);
            // Each show call animates its content in, and the UpdateData that runs on completion
            // then sets that manager's final state.
            zfMonoBehaviourSingleton<PlayerKnowledgeManager>._.ShowKnowledge(player).Done(() =>
            {
                zfMonoBehaviourSingleton<PlayerKnowledgeManager>._.UpdateData(player);
            });
            zfMonoBehaviourSingleton<PlayerTileStorageManager>._.ShowStorage(player).Done(() =>
            {
                zfMonoBehaviourSingleton<PlayerTileStorageManager>._.UpdateData(player);
            });
            zfMonoBehaviourSingleton<AwardManager>._.ShowAwards(player, game).Done(() =>
            {
                zfMonoBehaviourSingleton<AwardManager>._.UpdateData(player, game);
            });

            zfMonoBehaviourSingleton<PlayerMarketManager>._.ShowTradeGoods(player, ref delay).Done(() => {
                zfMonoBehaviourSingleton<PlayerMarketManager>._.UpdateData(player);
            });

            // With setDice true the dice stay hidden after the switch.
            if (!setDice)
            {
                zfMonoBehaviourSingleton<Player3DSpaceDataManager>._.ShowDice(player);
            }
        }).Done(() =>
        {
            def.Resolve();
        });

        return def.Promise();
    }

    /// <summary>
    /// Snaps the local panel to its resting x at the target's height, so the tween below only moves
    /// it sideways over half of GUIMovementDuration.
    /// </summary>
    public void ShowLocalPlayer(Vector2 targetPos, System.Guid viewPlayer)
    {
        ViewOtherPlayer = true;
        localPlayerInfo.GetComponent<RectTransform>().anchoredPosition = new Vector2(-150, targetPos.y);
        viewPlayerId = viewPlayer;
        Go.to(localPlayerInfo.GetComponent<RectTransform>(), zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration * 0.5f,
            new GoTweenConfig().vector2Prop("anchoredPosition", targetPos));
    }

    /// <summary>
    /// Returns the panel to x -150 while keeping its current y.
    /// </summary>
    public void HideLocalPlayer()
    {
        Go.to(localPlayerInfo.GetComponent<RectTransform>(), zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration * 0.5f,
            new GoTweenConfig().vector2Prop("anchoredPosition", new Vector2(-150, localPlayerInfo.GetComponent<RectTransform>().anchoredPosition.y)));
    }

    /// <summary>
    /// Only a call with endOfAnim true ends the viewing mode; the panel is shown either way.
    /// </summary>
    public void ShowViewPlayer(bool endOfAnim)
    {
        if (endOfAnim)
        {
            ViewOtherPlayer = false;
        }

        for (int i = 0; i < playerInfo.Length; ++i)
        {
            if (playerInfo[i].PlayerId == viewPlayerId)
            {
                playerInfo[i].Show();
                // Cleared here, so a later call finds no match until ShowLocalPlayer sets a new
                // id.
                viewPlayerId = System.Guid.Empty;
            }
        }
    }

    /// <summary>
    /// Uses the same slot mapping as UpdateData and refreshes the matching panel after the current
    /// delay. It then adds half of GUIMovementDuration to the ref delay, so successive calls are
    /// staggered. With a GUIMovementDuration of 1, two calls starting at delay 0 refresh at 0 and
    /// 0.5, resolve at 0.5 and 1.0, and leave delay at 1.0.
    /// </summary>
    public Promise ShowPlayer(Player player, Game game, ref float delay)
    {
        var def = new Deferred();
        int panelIndex = 0;

        // panelIndex follows the same opponent-slot mapping as UpdateData, skipping the active
        // player, so the matching panel is the one already assigned to this player.
        for (int j = 0; j < game.PlayerGuidsSorted.Count; ++j)
        {
            if (game.PlayerGuidsSorted[j] == player.Id)
            {
                playerInfo[panelIndex].gameObject.SetActive(true);

                // Copies are needed because the lambda runs later, after j and panelIndex have
                // moved on.
                int infoIndex = panelIndex;
                int playerIndex = j;

                Run.After(delay, () =>
                {
                    playerInfo[infoIndex].UpdateData(game.Players[game.PlayerGuidsSorted[playerIndex]], playerBackground[playerIndex], true);
                });
            }

            if (game.PlayerGuidsSorted[j] != zfMonoBehaviourSingleton<MainGameScreenManager>._.ActivePlayer.Id)
            {
                ++panelIndex;
            }
        }

        delay += zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration * 0.5f;

        Run.After(delay, () =>
        {
            def.Resolve();
        });

        return def.Promise();
    }

    public Color GetColor(int index)
    {
        return playerColor[index];
    }

    /// <summary>
    /// Finds the active player's seat position in the current game data and returns the colour at
    /// that index.
    /// </summary>
    public Color GetActivePlayerColor()
    {
        var gameData = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.GetCurrentGameData().Data;
        for (int i = 0; i < gameData.PlayerGuidsSorted.Count; ++i)
        {
            if (gameData.PlayerGuidsSorted[i] == zfMonoBehaviourSingleton<MainGameScreenManager>._.ActivePlayer.Id)
            {
                return playerColor[i];
            }
        }

        // Magenta is returned when the active player is not in PlayerGuidsSorted.
        return Color.magenta;
    }

    /// <summary>
    /// Searches only the opponent panels; the local panel is never returned, and the result is null
    /// when no panel has this id.
    /// </summary>
    public PlayerInfo GetPlayerInfo(System.Guid playerId)
    {
        for (int i = 0; i < playerInfo.Length; ++i)
        {
            if (playerInfo[i].PlayerId == playerId)
            {
                return playerInfo[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Replaces each listed entry with a new Player, then copies DiceAvailable element by element
    /// from the source. Entries not in players are left untouched.
    /// </summary>
    public void UpdatePlayers(Dictionary<System.Guid, Player> players)
    {
        if (storedPlayers == null)
        {
            storedPlayers = new Dictionary<System.Guid, Player>();
        }
        
        foreach (var p in players)
        {
            storedPlayers[p.Key] = new Player(p.Value);

            // The loop runs over the new entry's length, so the source array must be at least as
            // long.
            for (int i = 0; i < storedPlayers[p.Key].DiceAvailable.Length; ++i)
            {
                storedPlayers[p.Key].DiceAvailable[i] = p.Value.DiceAvailable[i];
            }
        }
    }

    /// <summary>
    /// Marks every die of every cached player unavailable; does nothing when there is no cache.
    /// </summary>
    public void ResetStoredDice()
    {
        if (storedPlayers == null)
        {
            return;
        }

        foreach (var p in storedPlayers)
        {
            for (int i = 0; i < storedPlayers[p.Key].DiceAvailable.Length; ++i)
            {
                storedPlayers[p.Key].DiceAvailable[i] = false;
            }
        }
    }

    /// <summary>
    /// Edits the cached entry of currentPlayer. A newValue of -1 keeps the die's old value but
    /// still marks the die unavailable.
    /// </summary>
    public void UseDice(int index, int newValue)
    {
        if (storedPlayers == null)
        {
            return;
        }

        if (newValue != -1)
        {
            storedPlayers[currentPlayer].Dice[index] = newValue;
        }

        storedPlayers[currentPlayer].DiceAvailable[index] = false;
    }

    /// <summary>
    /// Unlike UpdatePlayers, this marks every die of the new entry available, whatever the source
    /// says.
    /// </summary>
    public void UpdatePlayer(Player player)
    {
        if (storedPlayers == null)
        {
            storedPlayers = new Dictionary<System.Guid, Player>();
        }

        storedPlayers[player.Id] = new Player(player);

        for (int i = 0; i < storedPlayers[player.Id].DiceAvailable.Length; ++i)
        {
            storedPlayers[player.Id].DiceAvailable[i] = true;
        }
    }

    /// <summary>
    /// Returns null only while no cache exists; with a cache, an unknown id makes the indexer
    /// throw.
    /// </summary>
    public Player GetPlayer(System.Guid id)
    {
        if (storedPlayers == null)
        {
            return null;
        }
        return storedPlayers[id];
    }
}
