/*
 * Shows the central depot's tile slots, each pairing a static sprite renderer with an overlay
 * renderer used for animation. Only the first Players.Count * 2 slots are active. An empty slot
 * shows DepletedTiles2D[6] with TileInfoButton id -1 and its first child hidden; a filled one
 * shows Tiles2D[id] with that id and its child shown. Init prepares the slots, Fill animates tiles
 * in one after another, TakeTile and Clear shrink tiles away, and UpdateData sets every slot to a
 * game state without animation. The animated methods return promises that a timer resolves after
 * the scheduled tweens.
 */
using System.Collections.Generic;
using ddNet.Logic.BVB.Model;
using Promises;
using UnityEngine;

public class BlackTilesManager : zfMonoBehaviourSingleton<BlackTilesManager>
{
    [SerializeField]
    private SpriteRenderer[] blackTileSpriteRenderers;
    [SerializeField]
    private SpriteRenderer[] animSpriteRenderers;
    [SerializeField]
    private Color showColor;
    [SerializeField]
    private Color hideColor;
    /// <summary>
    /// Copy of CentralDepot.TileIDs; Clear loops over its length, so both renderer arrays need at
    /// least that many entries.
    /// </summary>
    private int[] TileIds;

    public void Init()
    {
        var data = GameHolderBase<Game, Player, Statistics>._.GetCurrentGameData().Data;
        for (int i = 0; i < blackTileSpriteRenderers.Length; ++i)
        {
            // With 2 players, slots 0 to 3 are shown empty and every later slot is hidden.
            if (i >= data.Players.Count * 2)
            {
                blackTileSpriteRenderers[i].gameObject.SetActive(false);
            }
            else
            {
                blackTileSpriteRenderers[i].gameObject.SetActive(true);                
                blackTileSpriteRenderers[i].sprite = Prefabholder._.DepletedTiles2D[6];
                blackTileSpriteRenderers[i].GetComponent<TileInfoButton>().Setup(-1);
                blackTileSpriteRenderers[i].transform.GetChild(0).gameObject.SetActive(false);

            }
            animSpriteRenderers[i].transform.localScale = Vector3.zero;
        }
        // Only sized here; the ids stay zero until Fill or UpdateData copies them.
        TileIds = new int[data.CentralDepot.TileIDs.Length];

    }

    /// <summary>
    /// All shrink tweens run at once, so the promise resolves after a single animation length, half
    /// of GUIMovementDuration.
    /// </summary>
    public Promise Clear()
    {
        var def = new Deferred();
        var data = GameHolderBase<Game, Player, Statistics>._.GetCurrentGameData().Data;
        float animDuration = ParameterHolder._.GUIMovementDuration * 0.5f;
        for (int i = 0; i < TileIds.Length; ++i)
        {
            // Empty slots are recognised by the sprite reference and skipped.
            if (blackTileSpriteRenderers[i].sprite == Prefabholder._.DepletedTiles2D[6])
            {
                continue;
            }
            animSpriteRenderers[i].sprite = blackTileSpriteRenderers[i].sprite;
            animSpriteRenderers[i].transform.localScale = Vector3.one;

            blackTileSpriteRenderers[i].sprite = Prefabholder._.DepletedTiles2D[6];
            blackTileSpriteRenderers[i].GetComponent<TileInfoButton>().Setup(-1);

            
            // A for loop's variable is shared by every closure, so the tween callback needs this
            // copy to reach its own slot.
            int index = i;
            Go.to(animSpriteRenderers[i].transform, animDuration, new GoTweenConfig().scale(0, false).setEaseType(GoEaseType.CubicInOut).onComplete(a => {
                animSpriteRenderers[index].transform.localScale = Vector3.zero;
                blackTileSpriteRenderers[index].transform.GetChild(0).gameObject.SetActive(false);
            }));            
        }
        
        Run.After(animDuration, () => {
            def.Resolve();
        });

        return def.Promise();
    }

    /// <summary>
    /// Starts at the given delay and adds one animation length to it through the ref parameter, so
    /// calls in a row play one after another. With delay 0 and a length of 0.25, the first starts
    /// at 0 and the next at 0.25. Each promise resolves when its own tween ends.
    /// </summary>
    public Promise TakeTile(int tileId, int slotId, ref float delay)
    {
        var def = new Deferred();

        float animDuration = ParameterHolder._.GUIMovementDuration * 0.5f;
        Run.After(delay, () => {
            // The overlay takes the tile's sprite at full size while the slot beneath turns empty
            // at once, so the tile seems to shrink out of its slot.
            animSpriteRenderers[slotId].sprite = Prefabholder._.Tiles2D[tileId];
            animSpriteRenderers[slotId].transform.localScale = Vector3.one;

            blackTileSpriteRenderers[slotId].sprite = Prefabholder._.DepletedTiles2D[6];
            blackTileSpriteRenderers[slotId].GetComponent<TileInfoButton>().Setup(-1);

            Go.to(animSpriteRenderers[slotId].transform, animDuration, new GoTweenConfig().scale(0, false).setEaseType(GoEaseType.CubicInOut).onComplete(a => {
                animSpriteRenderers[slotId].transform.localScale = Vector3.zero;
                blackTileSpriteRenderers[slotId].transform.GetChild(0).gameObject.SetActive(false);
            }));

        });
        delay += animDuration;
        Run.After(delay, () => {
            def.Resolve();
        });

        return def.Promise();
    }    

    /// <summary>
    /// Staggers only the filled active slots. With ids 3, -1, 5 and a length d of 0.6 *
    /// GUIMovementDuration, slot 0 starts at 0, slot 2 starts at d, and the promise resolves at 2d.
    /// </summary>
    public Promise Fill()
    {
        var def = new Deferred();
        var game = GameHolderBase<Game, Player, Statistics>._.GetCurrentGameData().Data;
        TileIds = new int[game.CentralDepot.TileIDs.Length];
        for (int i = 0; i < TileIds.Length; ++i)
        {
            TileIds[i] = game.CentralDepot.TileIDs[i];
        }

        float delay = 0;
        for (int i = 0; i < blackTileSpriteRenderers.Length; ++i)
        {
            // Reads CentralDepot.TileIDs at index i for each active slot, so that array needs at
            // least Players.Count * 2 entries.
            if (i < game.Players.Count * 2)
            {
                int slotId = i;
                float animDuration = ParameterHolder._.GUIMovementDuration * 0.6f;
                if (game.CentralDepot.TileIDs[i] != -1)
                {
                    Run.After(delay, () => {
                        // The timer reads the game's TileIDs when it fires, not the TileIds copy.
                        animSpriteRenderers[slotId].sprite = Prefabholder._.Tiles2D[game.CentralDepot.TileIDs[slotId]];
                        animSpriteRenderers[slotId].transform.localScale = Vector3.zero;
                        SoundManager.Instance.Play("TilePlace");

                        Go.to(animSpriteRenderers[slotId].transform, animDuration, new GoTweenConfig().scale(1, false).setEaseType(GoEaseType.CubicInOut).onComplete(a => {
                            // Only when the grow tween ends does the slot get its real sprite and
                            // tile id; the overlay is left at full size on top.
                            blackTileSpriteRenderers[slotId].sprite = Prefabholder._.Tiles2D[game.CentralDepot.TileIDs[slotId]];
                            blackTileSpriteRenderers[slotId].GetComponent<TileInfoButton>().Setup(game.CentralDepot.TileIDs[slotId]);
                            animSpriteRenderers[slotId].transform.localScale = Vector3.one;
                            blackTileSpriteRenderers[slotId].transform.GetChild(0).gameObject.SetActive(true);
                        }));
                    });

                    delay += animDuration;
                }
            }
        }
        
        Run.After(delay, () => {
            def.Resolve();
        });
        return def.Promise();
    }

    /// <summary>
    /// Unlike Init, hidden slots here also get DepletedTiles2D[7] and id -1, and every overlay is
    /// collapsed first.
    /// </summary>
    public void UpdateData(Game game)
    {
        TileIds = new int[game.CentralDepot.TileIDs.Length];
        for (int i = 0; i < TileIds.Length; ++i)
        {
            TileIds[i] = game.CentralDepot.TileIDs[i];
        }

        for (int i = 0; i < blackTileSpriteRenderers.Length; ++i)
        {
            animSpriteRenderers[i].transform.localScale = Vector3.zero;
            if (i >= game.Players.Count * 2)
            {
                blackTileSpriteRenderers[i].gameObject.SetActive(false);
                blackTileSpriteRenderers[i].sprite = Prefabholder._.DepletedTiles2D[7];
                blackTileSpriteRenderers[i].GetComponent<TileInfoButton>().Setup(-1);
            }
            else if (game.CentralDepot.TileIDs[i] == -1)
            {
                blackTileSpriteRenderers[i].gameObject.SetActive(true);                
                blackTileSpriteRenderers[i].sprite = Prefabholder._.DepletedTiles2D[6];
                blackTileSpriteRenderers[i].GetComponent<TileInfoButton>().Setup(-1);
                blackTileSpriteRenderers[i].transform.GetChild(0).gameObject.SetActive(false);
            }
            else
            {
                blackTileSpriteRenderers[i].gameObject.SetActive(true);                
                blackTileSpriteRenderers[i].sprite = Prefabholder._.Tiles2D[game.CentralDepot.TileIDs[i]];
                blackTileSpriteRenderers[i].GetComponent<TileInfoButton>().Setup(game.CentralDepot.TileIDs[i]);
                blackTileSpriteRenderers[i].transform.GetChild(0).gameObject.SetActive(true);
            }
        }
    }

    public void Pulse()
    {
        TutorialManager._.Pulse(new List<Transform>() { transform.GetChild(0) }, 2.052096f, 2.3f);        
    }
}
