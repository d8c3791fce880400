/*
 * Animates a board display of five trade-good tiles and a rotating phase indicator, and returns
 * promises that resolve when each animation ends so callers can chain them. FillTradeGoods and
 * RemoveTile read the current game from the game holder and stagger tweens with Run.After, adding
 * to a running delay offset. Both first record the tiles' local positions and angles and treat
 * that record as the slot layout. UpdateData applies the same state without animation, and
 * RemoveTile ends by calling it.
 */
using UnityEngine;
using I2.Loc;
using System.Collections.Generic;
using ddNet.Logic.BVB.Model;
using Promises;


public class RoundInfoManager : zfMonoBehaviourSingleton<RoundInfoManager>
{
    [SerializeField]
    Transform phaseIndicator;
    [SerializeField]
    SpriteRenderer[] tradeGoods;
    [SerializeField]
    SpriteRenderer[] tradeGoodShadows;
    [SerializeField]
    Transform tradeGoodHolder;
    [SerializeField]
    Transform phaseInfoHolder;

    /// <summary>
    /// Hides every trade good and its shadow and puts the indicator at its phase-zero angle;
    /// tradeGoodShadows must be at least as long as tradeGoods.
    /// </summary>
    public void Init()
    {
        for (int i = 0; i < tradeGoods.Length; i++)
        {
            tradeGoods[i].enabled = false;
            tradeGoodShadows[i].enabled = false;
        }
        phaseIndicator.localEulerAngles = Vector3.up * 334;
    }

    /// <summary>
    /// The resolve time is the sum of both loops' delays: with GUIMovementDuration D, the tiles are
    /// stacked by 1.25D and the promise resolves at 1.25D + 1.25 seconds.
    /// </summary>
    public Promise FillTradeGoods()
    {
        Deferred def = new Deferred();

        Game game = GameHolderBase<Game, Player, Statistics>._.GetCurrentGameData().Data;

        // Recorded before any delayed step runs, so the later spread returns each tile to its
        // layout slot even though the first loop moves every tile onto slot 0.
        Vector3[] goodPositions = new Vector3[5];
        Vector3[] goodAngles = new Vector3[5];

        float offset = 0;
        for (int i = 0; i < 5; i++)
        {
            // A per-iteration copy, so each delayed lambda keeps its own slot instead of the loop
            // variable's final value.
            int index = i;

            goodPositions[index] = tradeGoods[index].transform.localPosition;
            goodAngles[index] = tradeGoods[index].transform.localEulerAngles;
            Run.After(offset, () => 
            {
                SoundManager.Instance.Play("TilePlace");
                tradeGoods[index].enabled = true;
                tradeGoodShadows[index].enabled = true;
                tradeGoods[index].transform.localScale = Vector3.zero;
                Go.to(tradeGoods[index].transform, ParameterHolder._.GUIMovementDuration * 0.25f, new GoTweenConfig().scale(6));

                // A round good of -1 leaves the tile's current sprite in place.
                if (game.RoundGoods[index] != -1)
                {
                    tradeGoods[index].sprite = Prefabholder._.TradeGoods2D[game.RoundGoods[index]];
                }
                // Stacks every tile on slot 0's position, each 0.2 units above the last, e.g.
                // index 3 sits 0.6 up.
                tradeGoods[index].transform.localPosition = goodPositions[0] + Vector3.up * (index * 0.2f);
                tradeGoods[index].transform.localEulerAngles = goodAngles[0];
            });
            offset += ParameterHolder._.GUIMovementDuration * 0.25f;

        }



        // Spreads from the top of the stack down, 0.25 s apart; tile 4 gets the longest move (0.75
        // s) and tile 0 the shortest (0.15 s), which ends before the promise resolves.
        for (int i = 4; i >= 0; i--)
        {
            int index = i;

            Run.After(offset, () =>
            {
                if (index > 0)
                {
                    SoundManager.Instance.Play("TileShuffle");
                }
                Go.to(tradeGoods[index].transform, 0.15f * (index+1), new GoTweenConfig().localPosition(goodPositions[index]).localEulerAngles(goodAngles[index]).setEaseType(GoEaseType.CircOut));
            });
            offset += 0.25f;
        }

        Run.After(offset, () =>
        {
            def.Resolve();
        });

        return def.Promise();
    }
	
    /// <summary>
    /// Rotates to 334 - 3.5 × PhaseIndex degrees on Y, e.g. phase 2 gives 327; UpdateData uses the
    /// same formula.
    /// </summary>
    public Promise SetPhase(int PhaseIndex)
    {
        Deferred def = new Deferred();

        Go.to(phaseIndicator, ParameterHolder._.GUIMovementDuration * 0.5f, new GoTweenConfig().localEulerAngles(Vector3.up * (334 + -3.5f*PhaseIndex)).onComplete((tween) => {
            def.Resolve();
        }));

        return def.Promise();
    }

    /// <summary>
    /// The promise resolves once the grow to 1.03 ends; the shrink back to 1 is still running at
    /// that point.
    /// </summary>
    public Promise HighlightPhase()
    {
        Deferred def = new Deferred();

        Go.to(phaseIndicator, ParameterHolder._.GUIMovementDuration * 0.5f, new GoTweenConfig().scale(1.03f).onComplete((tween) => {
            Go.to(phaseIndicator, ParameterHolder._.GUIMovementDuration * 0.5f, new GoTweenConfig().scale(1));
            def.Resolve();
        }));

        return def.Promise();
    }

    /// <summary>
    /// Shrinks the front tile, slides each following tile into the slot in front of it, then snaps
    /// all tiles back to their recorded slots and re-sprites them so the remaining goods start at
    /// slot 0.
    /// </summary>
    public Promise RemoveTile()
    {
        Deferred def = new Deferred();

        Game game = GameHolderBase<Game, Player, Statistics>._.GetCurrentGameData().Data;
        Vector3[] goodPositions = new Vector3[5];
        Vector3[] goodAngles = new Vector3[5];

        for (int i = 0; i < 5; i++)
        {
            goodPositions[i] = tradeGoods[i].transform.localPosition;
            goodAngles[i] = tradeGoods[i].transform.localEulerAngles;
        }

        float offset = 0;
        // Iterates 5 - CurrentRoundIndex + 1 times, e.g. round 2 gives tiles 0 to 3.
        for (int i = 0; i < 5 - game.CurrentRoundIndex + 1; i++)
        {
            int index = i;

            if (i == 0)
            {
                SoundManager.Instance.Play("TileShuffle");

                Go.to(tradeGoods[index].transform, ParameterHolder._.GUIMovementDuration * 0.5f, new GoTweenConfig().scale(0).setEaseType(GoEaseType.CircOut));
                offset += ParameterHolder._.GUIMovementDuration * 0.5f;
            }
            else
            {
                Run.After(offset, () => 
                {
                    Go.to(tradeGoods[index].transform, ParameterHolder._.GUIMovementDuration * 0.5f, new GoTweenConfig().localPosition(goodPositions[index-1]).localEulerAngles(goodAngles[index-1]).setEaseType(GoEaseType.CircOut));
                });

                // Following tiles start 0.1D apart, all after the 0.5D shrink of the front tile.
                offset += ParameterHolder._.GUIMovementDuration * 0.1f;
            }
        }

        // Waits for the last slide to finish before resetting the tiles.
        offset += ParameterHolder._.GUIMovementDuration * 0.5f;
        Run.After(offset, () => 
        {
            int lastIndex = 0;
            for (int i = 0; i < 5; i++)
            {
                tradeGoods[i].transform.localPosition = goodPositions[i];
                tradeGoods[i].transform.localEulerAngles = goodAngles[i];
                // Only the first 5 - CurrentRoundIndex slots stay visible, e.g. three in round 2.
                tradeGoods[i].enabled = i < 5 - game.CurrentRoundIndex;
                tradeGoodShadows[i].enabled = i < 5 - game.CurrentRoundIndex;
                tradeGoods[i].transform.localScale = Vector3.one * 6;

                // Compacts the goods of the current and later rounds into the front slots: in
                // round 2, goods 2, 3 and 4 go to slots 0, 1 and 2; a -1 good still uses up a
                // slot.
                if (game.CurrentRoundIndex <= i)
                {
                    if (game.RoundGoods[i] != -1)
                    {
                        tradeGoods[lastIndex].sprite = Prefabholder._.TradeGoods2D[game.RoundGoods[i]];
                    }
                    lastIndex++;
                }

            }

            UpdateData(game);
        
            def.Resolve();
        });
        return def.Promise();
    }

    /// <summary>
    /// Sets the indicator angle, tile visibility, scale and sprites straight from the game without
    /// tweening; tile positions are left as they are.
    /// </summary>
    public void UpdateData(Game game)
    {
        phaseIndicator.localEulerAngles = Vector3.up * (334 + -3.5f * game.CurrentPhaseIndex);
        int lastIndex = 0;
        for (int i = 0; i < 5; i++)
        {
            tradeGoods[i].enabled = i < 5 - game.CurrentRoundIndex;
            tradeGoodShadows[i].enabled = i < 5 - game.CurrentRoundIndex;
            tradeGoods[i].transform.localScale = Vector3.one * 6;

            if (game.CurrentRoundIndex <= i)
            {
                if (game.RoundGoods[i] != -1)
                {
                    tradeGoods[lastIndex].sprite = Prefabholder._.TradeGoods2D[game.RoundGoods[i]];
                }
                lastIndex++;
            }

        }
    }

    /// <summary>
    /// Hands the holder to the tutorial manager's pulse effect with the values shown.
    /// </summary>
    public void PulseTradeGoods()
    {
        TutorialManager._.Pulse(new List<Transform> { tradeGoodHolder }, 1f, 1.1f);
    }

    public void PulsePhaseInfo()
    {
        TutorialManager._.Pulse(new List<Transform> { phaseInfoHolder }, 1f, 1.15f);
    }
}
