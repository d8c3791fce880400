/*
 * Shows one player's market area: three held trade-good slots, each with a sprite and an amount
 * text, plus six sold markers and a total-sold text in tradegoodTexts[3]. Init and UpdateData set
 * the display and the types and amounts arrays directly. ShowTradeGoods, HideTradeGoods, SellGoods
 * and AddGoods animate changes and return promises that resolve when their timed steps finish.
 * Those animations use animSprites as a temporary overlay that grows over, or shrinks away from,
 * the slot sprite, which is swapped at the start or end of that tween. Among the animated methods
 * only AddGoods changes types and amounts, while HideTradeGoods and SellGoods read amounts to pick
 * which slots to animate.
 */
using System.Collections.Generic;
using ddNet.Logic.BVB.Model;
using Promises;
using UnityEngine;


public class PlayerMarketManager : zfMonoBehaviourSingleton<PlayerMarketManager>
{

    /// <summary>
    /// Static sprite for each of the three slots. Init, UpdateData for slots with no goods, and
    /// every emptying animation put index 6 of TradeGoods2D here.
    /// </summary>
    [SerializeField] private SpriteRenderer[] tradegoodSprites;
    /// <summary>
    /// Overlay sprites, one per slot, held at scale zero except while a tween is running.
    /// </summary>
    [SerializeField] private SpriteRenderer[] animSprites;
    /// <summary>
    /// Six markers, one per sold-goods entry. Only those with a positive amount are shown, packed
    /// left to right.
    /// </summary>
    [SerializeField] private RectTransform[] soldMarkers;
    /// <summary>
    /// Indices 0 to 2 are the slot amounts, and index 3 holds the total of all sold goods.
    /// </summary>
    [SerializeField] private TMPro.TextMeshPro[] tradegoodTexts;

    /// <summary>
    /// Good type and count per slot. AddGoods treats a type of -1 as a free slot, and UpdateData
    /// copies both arrays from the player.
    /// </summary>
    int[] types; //3
    int[] amounts;

    /// <summary>
    /// Resets the display to three empty slots, with all sold markers hidden and a total of "0".
    /// types and amounts become all zeros.
    /// </summary>
    public void Init()
    {
        for (int i = 0; i < 3; i++)
        {
            animSprites[i].transform.localScale = Vector3.zero;
            tradegoodSprites[i].sprite = Prefabholder._.TradeGoods2D[6];
            tradegoodTexts[i].gameObject.SetActive(false);
        }

        types = new int[3];
        amounts = new int[3];

        tradegoodTexts[3].text = "0";

        for (int i = 0; i < 6; i++)
        {
            soldMarkers[i].gameObject.SetActive(false);
        }
    }





    /// <summary>
    /// Shrinks away every slot with a positive amount, and the total text, over half a movement
    /// duration. The promise is resolved before returning, so callers chaining on it do not wait
    /// for the tweens. amounts is left unchanged.
    /// </summary>
    public Promise HideTradeGoods()
    {

        var def = new Deferred();

        for (int i = 0; i < 3; i++)
        {
            if (amounts[i] > 0)
            {
                int index = i;
                // The slot's current sprite is copied onto the full-size overlay and the slot is
                // switched to index 6, so the shrinking overlay is what the player sees leaving.
                animSprites[index].sprite = tradegoodSprites[index].sprite;
                animSprites[index].transform.localScale = Vector3.one;
                tradegoodSprites[index].sprite = Prefabholder._.TradeGoods2D[6];

                Go.to(tradegoodTexts[index].transform, ParameterHolder._.GUIMovementDuration * 0.5f, new GoTweenConfig().scale(0f));

                // The completion handler pins the overlay at zero scale, the state every other
                // method expects between tweens.
                Go.to(animSprites[index].transform, ParameterHolder._.GUIMovementDuration * 0.5f, new GoTweenConfig().scale(0f).onComplete(a=>{
                    animSprites[index].transform.localScale = Vector3.zero;
                }));

            }
        }

        Go.to(tradegoodTexts[3].transform, ParameterHolder._.GUIMovementDuration * 0.5f, new GoTweenConfig().scale(0f));

        SoundManager.Instance.Play("TileShuffle");

        def.Resolve();

        return def.Promise();
    }

    /// <summary>
    /// Pops in each held good of player and then the sold total, one after another starting at
    /// delay. delay is advanced by 0.6 movement durations per shown good and 0.5 for the total, and
    /// the promise resolves when that point is reached. For example, with a duration of 1, delay 0
    /// and two goods, the pops start at 0 and 0.6, the total at 1.2, and delay returns as 1.7.
    /// Slots with a zero amount are left as they are.
    /// </summary>
    public Promise ShowTradeGoods(Player player, ref float delay)
    {


        var def = new Deferred();



        for (int i = 0; i < 3; i++)
        {
            if (player.TradegoodsAmounts[i] > 0)
            {

                tradegoodTexts[i].gameObject.SetActive(true);
                tradegoodTexts[i].transform.localScale = Vector3.zero;
                tradegoodTexts[i].text = player.TradegoodsAmounts[i].ToString();

                // The overlay carries the new sprite while it grows. On completion it is hidden
                // again and the slot sprite takes over, so the slot shows the good only after the
                // pop.
                animSprites[i].sprite = Prefabholder._.TradeGoods2D[player.TradegoodsTypes[i]];
                animSprites[i].transform.localScale = Vector3.zero;

                // Copy of i for the delayed closures, since all iterations share the loop variable
                // i and the closures would otherwise see its final value.
                int index = i;

                Run.After(delay, () => {

                    SoundManager.Instance.Play("TilePlace");

                    Go.to(tradegoodTexts[index].transform, ParameterHolder._.GUIMovementDuration * 0.5f, new GoTweenConfig().scale(1f));

                    Go.to(animSprites[index].transform, ParameterHolder._.GUIMovementDuration * 0.5f, new GoTweenConfig().scale(1f).onComplete(a => {
                        animSprites[index].transform.localScale = Vector3.zero;
                        tradegoodSprites[index].sprite = Prefabholder._.TradeGoods2D[player.TradegoodsTypes[index]];
                    }));

                });

                delay += ParameterHolder._.GUIMovementDuration * 0.6f;

            }
        }


        int total = 0;
        int shownMarkers = 0;

        // For example, sold amounts {0,2,0,1,0,0} show markers 1 and 3 at x 0.38 and 0.55 and give
        // a total of 3.
        for (int i = 0; i < 6; i++)
        {
            total += player.SoldgoodsAmounts[i];
            soldMarkers[i].gameObject.SetActive(player.SoldgoodsAmounts[i] > 0);

            if (player.SoldgoodsAmounts[i] > 0)
            {
                soldMarkers[i].anchoredPosition = new Vector2(0.38f + 0.17f * shownMarkers, -0.04f);
                shownMarkers++;
            }
        }

        this.tradegoodTexts[3].text = total.ToString();

        // The total text grows to scale 7, the same size UpdateData sets without animation.
        Run.After(delay, () => {
            Go.to(tradegoodTexts[3].transform, ParameterHolder._.GUIMovementDuration * 0.5f, new GoTweenConfig().scale(7f));
        });
        delay += ParameterHolder._.GUIMovementDuration * 0.5f;

        Run.After(delay, () => {

            def.Resolve();

        });



        return def.Promise();
    }



    /// <summary>
    /// Shrinks away the slot at tradeGoodIndex over 0.75 movement durations and resolves when the
    /// overlay tween completes. An empty slot resolves at once with no animation. amounts and types
    /// stay unchanged.
    /// </summary>
    public Promise SellGoods(int tradeGoodIndex)
    {
        var def = new Deferred();


        if (amounts[tradeGoodIndex] == 0)
        {
            def.Resolve();
            return def.Promise();
        }

        animSprites[tradeGoodIndex].sprite = tradegoodSprites[tradeGoodIndex].sprite;
        animSprites[tradeGoodIndex].transform.localScale = Vector3.one;
        tradegoodSprites[tradeGoodIndex].sprite = Prefabholder._.TradeGoods2D[6];

        SoundManager.Instance.Play("TileShuffle");

        Go.to(tradegoodTexts[tradeGoodIndex].transform, ParameterHolder._.GUIMovementDuration * 0.75f, new GoTweenConfig().scale(0f));

        Go.to(animSprites[tradeGoodIndex].transform, ParameterHolder._.GUIMovementDuration * 0.75f, new GoTweenConfig().scale(0f).onComplete(a => {
            animSprites[tradeGoodIndex].transform.localScale = Vector3.zero;
            def.Resolve();
        }));

        return def.Promise();
    }


    /// <summary>
    /// Places each good in goods into the slots, taking one timed step of half a movement duration
    /// per placement, and resolves after the last step. A good whose type is already in a slot
    /// raises that count and punches its text. Otherwise it takes the first slot whose type is -1
    /// and pops in with amount 1; if no slot has -1, it is neither counted nor shown. Example with
    /// duration 1, types {3,-1,-1} and goods [3,5]: slot 0 goes to 2 at time 0, slot 1 gets type 5
    /// at 0.5, and the promise resolves at 1.
    /// </summary>
    public Promise AddGoods(System.Guid playerId, int depotIndex, List<int> goods)
    {
        var def = new Deferred();

        var curGame = GameHolder._.GetCurrentGameData().Data;

        var curPlayer = curGame.Players[playerId];


        float delay = 0;


        for (int i = 0; i < goods.Count; i++)
        {
            bool found = false;

            for (int j = 0; j < 3; j++)
            {
                if (types[j] == goods[i])
                {

                    found = true;

                    amounts[j]++;
                    // newAmount is captured now, so each delayed step shows the count reached at
                    // that point in the list rather than the final count.
                    int newAmount = amounts[j];
                    int k = j;

                    Run.After(delay, () => {
                        SoundManager.Instance.Play("TilePlace");
                        this.tradegoodTexts[k].text = newAmount.ToString();
                        Go.to(tradegoodTexts[k].transform, ParameterHolder._.GUIMovementDuration * 0.5f, new GoTweenConfig().scale(2f).setEaseType(GoEaseType.Punch));
                    });

                    delay += ParameterHolder._.GUIMovementDuration * 0.5f;

                }
            }

            if (!found)
            {
                bool inserted = false;

                for (int j = 0; j < 3; j++)
                {
                    // inserted stops the loop from filling a second free slot with the same good.
                    if (types[j] == -1 && !inserted)
                    {
                        inserted = true;
                        types[j] = goods[i];
                        amounts[j]++;

                        tradegoodTexts[j].gameObject.SetActive(true);
                        tradegoodTexts[j].transform.localScale = Vector3.zero;
                        tradegoodTexts[j].text = "1";

                        animSprites[j].sprite = Prefabholder._.TradeGoods2D[goods[i]];
                        animSprites[j].transform.localScale = Vector3.zero;

                        int index = j;
                        int goodType = goods[i];

                        Run.After(delay, () => {
                      
                            SoundManager.Instance.Play("TilePlace");
                            Go.to(tradegoodTexts[index].transform, ParameterHolder._.GUIMovementDuration * 0.5f, new GoTweenConfig().scale(1f));

                            Go.to(animSprites[index].transform, ParameterHolder._.GUIMovementDuration * 0.5f, new GoTweenConfig().scale(1f).onComplete(a => {
                                animSprites[index].transform.localScale = Vector3.zero;
                                tradegoodSprites[index].sprite = Prefabholder._.TradeGoods2D[goodType];
                            }));

                        });
                        delay += ParameterHolder._.GUIMovementDuration * 0.5f;

                    }
                }
            }



        }

        Run.After(delay, () => {
            def.Resolve();
        });



        return def.Promise();
    }





    /// <summary>
    /// Sets slots, amounts, sold markers and the total straight from player with no animation,
    /// leaving every overlay hidden. Slots with an amount of zero or less are shown empty, whatever
    /// their type.
    /// </summary>
    public void UpdateData(Player player)
    {
        types = new int[3];
        amounts = new int[3];

        for (int i = 0; i < 3; i++)
        {
            animSprites[i].transform.localScale = Vector3.zero;
            types[i] = player.TradegoodsTypes[i];
            amounts[i] = player.TradegoodsAmounts[i];

            if (player.TradegoodsAmounts[i] <= 0) {
                tradegoodTexts[i].gameObject.SetActive(false);
                tradegoodSprites[i].sprite = Prefabholder._.TradeGoods2D[6];
            }
            else {
                tradegoodTexts[i].gameObject.SetActive(true);
                tradegoodTexts[i].transform.localScale = Vector3.one;
                tradegoodTexts[i].text = player.TradegoodsAmounts[i].ToString();

                tradegoodSprites[i].sprite = Prefabholder._.TradeGoods2D[player.TradegoodsTypes[i]];
            }


        }

        int total = 0;
        int shownMarkers = 0;

        for (int i = 0; i < 6; i++)
        {
            total += player.SoldgoodsAmounts[i];
            soldMarkers[i].gameObject.SetActive(player.SoldgoodsAmounts[i] > 0);

            if (player.SoldgoodsAmounts[i] > 0)
            {
                soldMarkers[i].anchoredPosition = new Vector2(0.38f + 0.17f * shownMarkers, -0.04f);
                shownMarkers++;
            }
        }

        this.tradegoodTexts[3].transform.localScale = Vector3.one * 7;
        this.tradegoodTexts[3].text = total.ToString();
    }





    /// <summary>
    /// Asks TutorialManager to pulse child 0 of this object with the values 1 and 1.2.
    /// PulseSellInfo does the same for child 1 with 7 and 8.
    /// </summary>
    public void PulseTradeGoods()
    {
        zfMonoBehaviourSingleton<TutorialManager>._.Pulse(new List<Transform>() { transform.GetChild(0) },1f,1.2f);
    }

    public void PulseSellInfo()
    {
        zfMonoBehaviourSingleton<TutorialManager>._.Pulse(new List<Transform>() { transform.GetChild(1) },7f,8f);
    }


}
